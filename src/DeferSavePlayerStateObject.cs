/*
 * Brackets deferred player-state saving in a using block: construction starts deferral, Dispose
 * ends it.
 */
using System;
using UnityEngine;

public class DeferSavePlayerStateObject : IDisposable
{
    public DeferSavePlayerStateObject()
    {
        Main.GetInstance().StartDeferSavePlayerState();
    }
    public void Dispose()
    {
        Main.GetInstance().EndDeferSavePlayerState();
    }
}
