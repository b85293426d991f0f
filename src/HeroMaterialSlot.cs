/*
 * One entry in the experience-book list. Init stores the owning window, the book's tag and owned
 * count, and looks up the book's entity config, after which UpdateUI fills the icon, XP bonus and
 * count labels. Press input drives use: a short tap calls the window's SetSlot once, while holding
 * longer than one second repeats it through OnPressCoroutine until a call returns something other
 * than 200. firstPresstime and deltaStart are shared by OnPress and the coroutine, and both are
 * reset to zero on release.
 */
using UnityEngine;
using System.Collections;

public class HeroMaterialSlot : MonoBehaviour
{
    public UISprite iconSp;
    public UILabel experenceLab;
    public UILabel experenceNumLab;
    public UILabel numberLab;

    private SimpleKeyPair item;
    private HeroMaterialUseWin parent;
    private EntityConfig config;

    public void Init(HeroMaterialUseWin _parent, SimpleKeyPair _item)
    {
        parent = _parent;
        item = _item;
        // Null when the tag is missing from gameConfig.entities; UpdateUI then leaves the labels
        // as they were.
        config = GetItemConfig();
    }

    public static int numTest = 10;

    private float firstPresstime;
    private float deltaStart;

    public void UpdateUI()
    {
        if (null != config && null != config.specialDealHelperConfig)
        {
            iconSp.SetUISpriteNameUsingXmlId(item.Key.ToString());
            experenceNumLab.text = "+" + config.specialDealHelperConfig.GetHeroBookExperence().ToString();
            numberLab.text = item.Value.ToString();
        }
    }

    private void OnUse(GameObject obj)
    {
        // Applies one book only while the hero is below max level: XP goes through the player
        // manager and is saved, the same amount is added to the window's current hero, and one
        // copy is subtracted from the list.
        if (parent.GetCurrentHero().Level < TroopConfig.GetMaxLevel(parent.GetCurrentHero().HeroName))
        {
            Main.GetInstance().pm.GetHero().AddHeroXp(parent.GetCurrentHero().HeroName, config.specialDealHelperConfig.GetHeroBookExperence());
            Main.GetInstance().pm.GetHero().SaveHeros(() => {
                Debug.Log("Add xp success");
            });
            parent.GetCurrentHero().Xp += config.specialDealHelperConfig.GetHeroBookExperence();
            parent.SubItem(item.Key, 1);
            parent.UpdateUI(true);
        }
        else
        {
            Debug.Log("你已达到最大等级");
        }
    }

    private int OnClickSlot()
    {
        return parent.SetSlot(this);
    }

    private IEnumerator OnPressCoroutine()
    {
        while (true)
        {
            // Zero means the press has not been timed yet, so the first frame stamps both the
            // press start and the last repeat time.
            if (firstPresstime == 0)
            {
                firstPresstime = Time.realtimeSinceStartup;
                deltaStart = Time.realtimeSinceStartup;
            }

            // Example: a press at t=5.0 fires nothing until t passes 6.0, then fires again each
            // time 0.3 seconds have passed since the previous fire.
            if (Time.realtimeSinceStartup - firstPresstime > 1.0f &&
                Time.realtimeSinceStartup - deltaStart > 0.3f)
            {
                deltaStart = Time.realtimeSinceStartup;

                int stude = OnClickSlot();
                // 200 means a book was used; any other status ends auto-repeat, and only 203 (more
                // selected than owned) posts a message.
                if (stude != 200)
                {
                    if(stude==203)
                    {
                        GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_lack_material"));
                        
                    }
                    break;
                }
            }
            
            yield return null;
        }
    }

    void OnPress(bool press)
    {
        if (press)
        {
            StartCoroutine("OnPressCoroutine");
        }
        else
        {
            // A release within one second counts as a single tap; longer holds have already been
            // applied by the coroutine.
            if (Time.realtimeSinceStartup - firstPresstime < 1.0f)
            {
                int stude=  OnClickSlot();
                
                if(203 == stude )
                {
                    // After a purchase, parent.Init re-reads the owned counts so the slots show
                    // the new totals.
                    WinMgr.GetInstance().ShowPurchaseCrowns(MarketItemCategory.experience_book, false, delegate() {
                        parent.Init(parent.GetParent());
                        parent.UpdateUI(false, false);
                    });
                }
            }

            firstPresstime = 0;
            deltaStart = 0;

            StopCoroutine("OnPressCoroutine");
        }
    }

    private int GetOwnNum()
    {
        return item.Value;
    }

    private EntityConfig GetItemConfig()
    {
        if (Main.gameConfig.entities.ContainsKey(item.Key))
        {
            return Main.gameConfig.entities[item.Key];
        }
        else
        {
            return null;
        }
    }

    public SimpleKeyPair GetData()
    {
        return item;
    }
}
