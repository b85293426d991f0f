/*
 * Fills one league reward slot for a given league and division. Init stores the id and division,
 * then reads the division's reward config to build a resource label. It clones a hidden template
 * slot for each season reward and attaches a click handler that opens an info window chosen by
 * reward type. It then asks both grids to reposition and calls UpdateUI, which reads the stored
 * fields to set the league icon, name and rating text, so UpdateUI depends on Init having run
 * first.
 */
using UnityEngine;

public class LeagueRewardSlotController : MonoBehaviour
{
    public UISprite LeagueIcon;
    public UILabel LeagueName;
    public UILabel LeagueRating;
    public GameObject AllRewardsContainer;
    public UILabel ResourceRewardsLabel;
    public GameObject ResourceRewardObject;
    public GameObject LeagueRewardsContainer;
    /// <summary>
    /// Template for one reward entry; it is hidden in Init and cloned into LeagueRewardsContainer
    /// once per season reward.
    /// </summary>
    public GameObject LeagueRewardSlot;

    /// <summary>
    /// Set by Init so that UpdateUI can look up the league and division configs later.
    /// </summary>
    private int leagueId;
    private int leagueDivision;

    public void Init(int id, int division)
    {
        leagueId = id;
        leagueDivision = division;
        var rewardConfig = LeagueDivisionNewRewardConfig.Get(id, division);
        // The resource block appears only when at least one resource is positive; oil counts only
        // while Util.ShouldShowOil() is true, and the same check at the oil step keeps hidden oil
        // out of the string.
        if (rewardConfig.gold > 0 || rewardConfig.food > 0 || (Util.ShouldShowOil() && rewardConfig.oil > 0))
        {
            // Each resource is added as a coloured amount followed by its icon tag. The addedGold
            // and addedFood flags decide whether a newline goes first, so for gold 100, food 0 and
            // oil 50 (oil shown) the text is 100[coin], a newline, then 50[oil], each amount in
            // bonus markup.
            string resourceString = string.Empty;
            bool addedGold = false;
            bool addedFood = false;

            if (rewardConfig.gold > 0)
            {
                addedGold = true;
                resourceString += UIMarkup.bonusColor + rewardConfig.gold + UIMarkup.endMarkup + "[coin]";
            }
            if (rewardConfig.food > 0)
            {
                addedFood = true;
                if (addedGold)
                    resourceString += "\n";
                resourceString += UIMarkup.bonusColor + rewardConfig.food + UIMarkup.endMarkup + "[food]";
            }
            if (Util.ShouldShowOil() && rewardConfig.oil > 0)
            {
                if (addedFood || addedGold)
                    resourceString += "\n";

                resourceString += UIMarkup.bonusColor + rewardConfig.oil + UIMarkup.endMarkup + "[oil]";
            }
            ResourceRewardsLabel.text = resourceString;
            ResourceRewardObject.SetActive(true);
        }
        else
        {
            ResourceRewardObject.SetActive(false);
        }

        var rewards = rewardConfig.seasonRewards;
        // The template is hidden before cloning, so each clone also starts inactive and is only
        // activated once its icon, text and handler are set.
        NGUITools.SetActive(LeagueRewardSlot, false);
        for (int i = 0; i < rewards.Count; i++)
        {
            GameObject rewardObject = NGUITools.AddChild(LeagueRewardsContainer, LeagueRewardSlot);
            // The lookups rely on the template having children named Icon, Name and Number.
            UISprite newRewardIcon = rewardObject.transform.Find("Icon").GetComponent<UISprite>();
            UILabel newRewardName = rewardObject.transform.Find("Name").GetComponent<UILabel>();
            UILabel newRewardNumber = rewardObject.transform.Find("Number").GetComponent<UILabel>();
            LeagueNewRewardConfig config = rewards[i];
            // Icon and name depend on the reward type. Collectibles use their key as the sprite
            // id, equipment is looked up by key and level, and spells and buildings use their
            // entity config. Any other type keeps the template's icon and name.
            if(config.m_type == TagEnum.COLLECTIBLE)
            {
                newRewardIcon.SetUISpriteNameUsingXmlId(config.m_key.ToString());
                CollectibleConfig collectible = Main.gameConfig.collectibles.Find(x => x.tag == config.m_key);
                newRewardName.text = collectible.GetDisplayName();
            }
            else if(config.m_type == TagEnum.equipment)
            {
                Equipment item = EquipmentSystem.EquipmentManger.GetInstance.GetEquipment(config.m_key, config.level);
                newRewardIcon.SetUISpriteNameUsingXmlId(item.IconName());
                newRewardName.text = item.GetName();
            }
            else if(config.m_type == TagEnum.spell || config.m_type == TagEnum.build)
            {
                EntityConfig spellConfig = EntityConfig.Get(config.m_key);
                newRewardIcon.SetUISpriteNameUsingXmlId(config.m_key.ToString());
                newRewardName.text = spellConfig.GetDisplayName();
            }
            // The reward icon uses factor 0.6, while the league icon in UpdateUI uses 0.9.
            WinMgr.MakePixelPerfectTimesPercent(newRewardIcon, 0.6f);

            newRewardNumber.text = config.number + string.Empty;

            // Collectibles show their count instead of a name; every other type shows its name and
            // hides the number.
            newRewardName.gameObject.SetActive(config.m_type != TagEnum.COLLECTIBLE);
            newRewardNumber.gameObject.SetActive(config.m_type == TagEnum.COLLECTIBLE);

            InputHandler inputhandle = rewardObject.AddComponent("InputHandler") as InputHandler;
            // The handler captures config, which is declared inside the loop body, so each clone's
            // click refers to its own reward rather than the last one.
            inputhandle.OnClickEventCallback += () =>
                                                        {
                                                            if (config.m_type == TagEnum.spell)
                                                            {
                                                                // For spells the amount defaults to 1. It is
                                                                // replaced by the amount of the first mercenary camp
                                                                // trade recipe output whose tag matches the reward
                                                                // key, and the loop stops at that first match.
                                                                int showingNumber = 1;
                                                                var recipes = EntityConfig.Get(TagEnum.mercenary_camp).tradeHelperConfig.recipes;
                                                                for (int j = 0; j < recipes.Count; j++)
                                                                {
                                                                    var config2 = recipes[j].outputs.Find(item => item.tag == config.m_key);

                                                                    if (config2 != null)
                                                                    {
                                                                        showingNumber = config2.GetAmount();
                                                                        break;
                                                                    }
                                                                }
                                                                WinMgr.GetInstance().ShowMercInfoWin(TroopConfig.Get(config.m_key), showingNumber, 0, TagEnum.NULL);
                                                            }
                                                            else if(config.m_type == TagEnum.COLLECTIBLE)
                                                            {
                                                                WinMgr.GetInstance().ShowTradeGoodInforWin(config.m_key);
                                                            }
                                                            else if(config.m_type == TagEnum.equipment)
                                                            {
                                                                EquipmentSystem.EquipmentConfig equipmentConfig = EquipmentSystem.EquipmentConfig.GetSingleEquipment(config.m_key);
                                                                // A new Equipment is built from the config and given
                                                                // the reward's level and the equipped state, so the
                                                                // info window gets an item object instead of
                                                                // something from the manager.
                                                                Equipment item = new Equipment(equipmentConfig);
                                                                item.level = config.level;
                                                                item.state = State.equipped;
                                                                WinMgr.GetInstance().ShowEquipmentInfoWin(item);
                                                            }
                                                            else if(config.m_type == TagEnum.build)
                                                            {
                                                                EntityConfig buildConfig = EntityConfig.Get(config.m_key);
                                                                // A building counts as full level only when its
                                                                // config and upgrade helper exist and it has more
                                                                // than two upgrade configs. With three configs the
                                                                // full-level window opens; with two, or with a null
                                                                // config, the simple window opens.
                                                                bool isFullLevel = buildConfig != null && buildConfig.upgradeHelperConfig != null && buildConfig.upgradeHelperConfig.upgradeConfigs.Count > 2;
                                                                if(isFullLevel)
                                                                {
                                                                    WinMgr.GetInstance().ShowInfoWinFullLevel(config.m_key);
                                                                }
                                                                else
                                                                {
                                                                    WinMgr.GetInstance().ShowInfoWinSimple(config.m_key);
                                                                }
                                                            }
                                                                
                                                        };

            NGUITools.SetActive(rewardObject, true);
        }
        // Both grids are flagged to reposition after all clones are added, because the number of
        // rewards changes the layout.
        LeagueRewardsContainer.GetComponent<UIGrid>().repositionNow = true;
        AllRewardsContainer.GetComponent<UIGrid>().repositionNow = true;
        UpdateUI();
    }

    private void UpdateUI()
    {
        var league = LeagueConfig.Get(leagueId);
        var division = league.GetDivision(leagueDivision);
        // The sprite name is built from the league id and the division's own id; for example,
        // league 3 with division id 2 gives League_3_2.
        LeagueIcon.SetUISpriteNameUsingXmlId("League_" + league.id + "_" + division.id);
        WinMgr.MakePixelPerfectTimesPercent(LeagueIcon, 0.9f);
        LeagueName.text = league.GetDisplayName() + " " + division.GetDisplayName() ;
        // When minRating equals maxRating, minRating is formatted into the localized
        // morethan_max_rating message and the label is centered; otherwise a range is shown.
        if (division.minRating == division.maxRating)
        {
            LeagueRating.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("morethan_max_rating"), division.minRating) + "[trophy]";
            LeagueRating.alignment = NGUIText.Alignment.Center;
        }
        else
        {
            // The upper bound is shown as maxRating - 1, so maxRating is exclusive. For example,
            // min 1000 and max 1500 display as 1000 - 1499, after delimiter formatting.
            LeagueRating.text = division.minRating.ToDelimitedString() + " - " + (division.maxRating - 1).ToDelimitedString() + "[trophy]";
        }
    }
}
