/*
 * Drives a two-step account sync dialog: a landing panel shows the account that could be loaded
 * beside the player's current account, and a confirm panel repeats the chosen slot and asks for
 * approval. The caller fills the landing panel through DisplayGameFiles with the other account's
 * data. A landing click copies that slot's label texts into the confirm slot and records the
 * choice in overwrite. Confirming then either logs out or logs in to the stored loadId, and the
 * deny button returns to the landing panel without refilling it. Button clicks only act after Init
 * has attached the handlers.
 */
using UnityEngine;

public class AccountSyncWinController : MonoBehaviour 
{
    #region UI references
    public GameObject confirmWin;

    public GameObject landingWin;

    public AccountSyncSlotController loadGameSlot;

    public AccountSyncSlotController overwriteGameSlot;

    public AccountSyncSlotController confirmGameSlot;

    public GameObject landingOverwriteButton;                
    public UILabel overwriteButtonLabel;        
    public GameObject landingLoadButton;        
    public UILabel loadButtonLabel;            

    public GameObject confirmLoadButton;        
    public UILabel confirmLoadButtonLabel;        

    public GameObject confirmDenyButton;       
    public UILabel confirmDenyButtonLabel;        


    public UILabel landingTitleLabel;            
    public UILabel landingDescLabel;             
    public UILabel confTitleLabel;              
    public UILabel confDescLabel;             
    #endregion

    /// <summary>
    /// Set by DisplayConfirmedGame: true when the confirm panel was reached from the overwrite
    /// button, false when it was reached from the load button. The confirm handler branches on it.
    /// </summary>
    bool overwrite;
    /// <summary>
    /// Account id passed to LoginByID. It stays -1 until the DisplayGameFiles overload that takes a
    /// userId has run.
    /// </summary>
    int loadId = -1;
    public void DisplayConfirmedGame(bool load, string name, string alliance, string age, string medals)
    {
        overwrite = !load;
        landingWin.gameObject.SetActive(false);
        confirmWin.gameObject.SetActive(true);
        confTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_title");

        if (load)
        {
            confDescLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_confirm_load");
        }
        else
        {
            confDescLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_confirm_overwrite");
        }

        confirmGameSlot.SetConfirmSlot(name, alliance, age, medals);
    }

	public void DisplayGameFiles()
	{
        landingWin.gameObject.SetActive(true);
        confirmWin.gameObject.SetActive(false);
	}

    /// <summary>
    /// The load slot gets the other account's values. The overwrite slot is filled from the current
    /// PlayerModel, with its medal count taken from psm.rating cast to int.
    /// </summary>
    public void DisplayGameFiles(int userId, string name, string alliance, int age, int medals)
    {
        loadId = userId;
        PlayerModel p = Main.GetInstance().pm;

        landingWin.gameObject.SetActive(true);
        confirmWin.gameObject.SetActive(false);
        loadGameSlot.SetSelectSlot(true, name, alliance, Age.GetAgeName(age), medals);
        overwriteGameSlot.SetSelectSlot(false, p.id.name, p.GetAllianceName(), Age.GetAgeName(p.GetAge()), (int)(Main.GetInstance().psm.rating));
    }
	
	public void Init()
	{
        landingTitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_title");
        landingDescLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_desc");
        overwriteButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_overwritebutton");
        loadButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_loadbutton");
        confirmLoadButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_confirmbutton");
        confirmDenyButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("account_sync_returnbutton");

        // Handlers are added with +=, so each extra Init call adds another handler per button, and
        // one click would then run its action once per call.
        UIEventListener listener = UIEventListener.Get(landingOverwriteButton);
        listener.onClick += delegate(GameObject go)
        {
            DisplayConfirmedGame(false, overwriteGameSlot.nameLabel.text, overwriteGameSlot.allianceLabel.text, overwriteGameSlot.ageLabel.text, overwriteGameSlot.medalLabel.text);
        };

        listener = UIEventListener.Get(landingLoadButton);
        listener.onClick += delegate(GameObject go)
        {
            DisplayConfirmedGame(true, loadGameSlot.nameLabel.text, loadGameSlot.allianceLabel.text, loadGameSlot.ageLabel.text, loadGameSlot.medalLabel.text);
        };

        listener = UIEventListener.Get(confirmLoadButton);
        listener.onClick += delegate(GameObject go)
        {
            if (overwrite)
            {
                // The window is hidden right after Logout or LoginByID is started, not when their
                // result arrives. The PlayerPrefs flag and the notification reset happen only if
                // the logout callback reports success.
                Main.GetInstance().Logout(delegate(bool success)
                {
                    if (success)
                    {
                        PlayerPrefs.SetInt("SecondLogin", 1);
                        PlayerPrefs.Save();
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            Debug.LogWarning("Restart Local Notifications because the player just changed account.");
                            Notification.NotificationManager.instance.InvalidateLocalNotifications();
                        }
                    }
                });
            }
            else
            {
                Main.GetInstance().LoginByID(loadId, true);
            }

            WinMgr.GetInstance().HideAccountSyncWin();
        };

        listener = UIEventListener.Get(confirmDenyButton);
        listener.onClick += delegate(GameObject go)
        {
            DisplayGameFiles();
        };
	}

    public void ResetSlots()
    {
        loadGameSlot.SetSelectSlot(true, string.Empty, string.Empty, string.Empty, 0);
        overwriteGameSlot.SetSelectSlot(false, string.Empty, string.Empty, string.Empty, 0);
        confirmGameSlot.SetConfirmSlot(string.Empty, string.Empty, string.Empty, string.Empty);
    }
}
