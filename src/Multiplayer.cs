using System;
using System.Collections;

/// <summary>
/// Live battle invitations between players. This client has no invitation service, so a check
/// finds none.
/// </summary>
public class Multiplayer
{
    public static readonly Multiplayer instance = new Multiplayer();

    public void ManuallyCheckBattle(Action<Hashtable> onChecked)
    {
        onChecked(new Hashtable());
    }

    public void HandleIncomingBattleInvitations(Hashtable invitations)
    {
        foreach (DictionaryEntry invitation in invitations)
        {
            DBG.Log("Battle invitation " + invitation.Key, DBG.LogSeverity.INFO);
        }
    }
}
