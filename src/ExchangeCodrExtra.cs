/*
 * Redeems an exchange code: the typed code goes to the server, and each reward string in the reply
 * is split into a resource tag and an amount that is added to the player's total, logged for
 * analytics and saved. OnEnable wires both buttons and registers the window with WinMgr; OnDisable
 * clears the input and unregisters it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExchangeCodrExtra : MonoBehaviour {
    public GameObject btnExchange;
    public GameObject btnClose;
    public UIInput inputLabel;
    public UILabel title;
    public UILabel btnLab;

    private ItemPurchaser itemPurchaser;

    void Awake()
    {
        title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("active_code_title");
        btnLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("active_button_text");
    }

    void OnEnable()
    {
        // Handlers are assigned on every enable, replacing any earlier listener on the
        // same buttons.
        UIEventListener.Get(btnExchange).onClick = delegate(GameObject go)
        {
            SendExchangeCode();
        };

        UIEventListener.Get(btnClose).onClick = delegate(GameObject go)
        {
            OnClose();
        };

        // The action given here lets WinMgr close this window the same way as the close button.
        WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, delegate ()
        {
            OnClose();
        });
    }

    void OnDisable()
    {
        // Clearing on disable means the next opening starts with an empty code field.
        inputLabel.value = string.Empty;
        WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
    }

    void OnClose()
    {
        WinMgr.GetInstance().HideCdKeyWin();
    }

    void SendExchangeCode()
    {
        string code = inputLabel.value;
        // HandleCode receives the server reply for this code.
        Main.GetInstance().GetServer().SendExchangeCodeTransfer(code, HandleCode);
    }

    
    /// <summary>
    /// A null reply does nothing. Otherwise each entry of data["data"] is a "TAG_amount" string;
    /// for example "GOLD_500" gives tag GOLD and amount 500, and the GOLD total becomes the current
    /// total plus 500.
    /// </summary>
    void HandleCode(Dictionary<string, object> data)
    {
        if (data != null)
        {
            object[] objs = data["data"] as object[];
            for (int i = 0; i < objs.Length; i++)
            {
                string codeStr = objs[i] as string;
                string[] listCodr = codeStr.Split(new string[] { "_" }, System.StringSplitOptions.None);

                // GEMS is the fallback when the prefix matches none of the cases below.
                TagEnum tag = TagEnum.GEMS;
                switch (listCodr[0])
                {
                    case "GEMS":
                        tag = TagEnum.GEMS;
                        break;
                    case "GOLD":
                        tag = TagEnum.GOLD;
                        break;
                    case "FOOD":
                        tag = TagEnum.FOOD;
                        break;
                    case "OIL":
                        tag = TagEnum.OIL;
                        break;
                }
                int currentResource = Main.GetInstance().pm.GetTotalStat(tag);
                Main.GetInstance().pm.SetGemsExtra(tag, currentResource + int.Parse(listCodr[1]));

                //--------------------- record Exchange CODE--------------
                BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(tag, int.Parse(listCodr[1]), BgAnalysis.GETRESON.SY_EXCHANGECODE);
                //--------------------------------------------------------

                Main.GetInstance().SavePlayerState();
            }
            // The success message is shown once, after all entries have been applied and saved.
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_exchange_success"));
            Debug.Log("success");
        }
    }


}
