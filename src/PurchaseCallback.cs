/*
 * Holds the success and failure handlers registered for one store.
 */
using UnityEngine;
using System;

public class PurchaseCallback
{
	public Action<string> onSuccess;
    public Action<bool> onFail;
}
