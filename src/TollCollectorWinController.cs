/*
 * Runs a popup that may show a random collectible reward and lets the player trade a fixed gem
 * cost for another random collectible. Init must be called once to attach click handlers to the
 * trade and close buttons before they respond. Show fills the reward widgets and opens the window
 * through WinMgr, and either button hides it again.
 */
using UnityEngine;

public class TollCollectorWinController : MonoBehaviour
{
    /// <summary>
    /// Gem price of one trade, also shown on the cost label.
    /// </summary>
    public const int purchase_cost = 1;
    public GameObject goldButton;
    public GameObject tradeButton;
    public GameObject closeButton;
    public UISprite iconSprite;
    public UILabel rewardTitleLabel;
    public UILabel rewardAmountLabel;
    public UILabel costAmountLabel;

    public void Init()
    {
        InputHandler tradeHandler = tradeButton.AddComponent("InputHandler") as InputHandler;
        tradeHandler.OnClickEventCallback += clickedTrade;

        InputHandler closeHandler = closeButton.AddComponent("InputHandler") as InputHandler;
        closeHandler.OnClickEventCallback += clickedClose;
    }

    public void Show(EntityController tc, bool first)
    {
        string rewardText = string.Empty;

        // The shared item source is set right before each collectible grant in this class.
        BgAnalysis.BackgroundAnalysis.recordItemSource = BgAnalysis.ChangeReason.MAP_OUTPUT;

        // A collectible is rolled only when first is true; otherwise the tag is 0 and the reward
        // title, amount and icon are hidden.
        TagEnum crewardTag = (TagEnum)(first ? Collectible.GiveRandomCollectible() : 0);
        if (crewardTag != 0)
        {
            rewardText += "1 " + CollectibleConfig.Get(crewardTag).GetDisplayName();
            iconSprite.SetUISpriteNameUsingXmlId(crewardTag.ToString());
            rewardAmountLabel.text = rewardText;
            rewardTitleLabel.gameObject.SetActive(true);
            rewardAmountLabel.gameObject.SetActive(true);
            iconSprite.gameObject.SetActive(true);
        }else{
            rewardTitleLabel.gameObject.SetActive(false);
            rewardAmountLabel.gameObject.SetActive(false);
            iconSprite.gameObject.SetActive(false);
        }

        costAmountLabel.text = purchase_cost + " " + UIMarkup.gemsIcon;

        WinMgr.GetInstance().SetActiveAnimated(gameObject, true, null);
    }

    private void clickedTrade()
    {
        DBG.AddEventHistory("toll_collector_win_trade");

        // With too few gems nothing is granted, and the window stays open behind a localized
        // message.
        if(Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS) >= purchase_cost)
        {
            BgAnalysis.BackgroundAnalysis.recordItemSource = BgAnalysis.ChangeReason.MAP_OUTPUT;
            // The collectible is granted and analytics records the gem count before the cost is
            // subtracted.
            TagEnum allowedCollectibleTag = Collectible.GiveRandomCollectible(true);

            int playerGem = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
            Analytics.Platform.SpendEvent("random", "rare", Tag.GetStringFromTag(allowedCollectibleTag), TagEnum.GEMS, purchase_cost, "merchant", 0, 1, playerGem);

            Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, purchase_cost);
            BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, purchase_cost, TagEnum.none);
            NGUITools.SetActive(gameObject, false);
        }
        else
        {
            GlobalMessage.Add (string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_not_enough"), UIMarkup.GetResourceTextIcon(TagEnum.GEMS)));
        }
    }

    private void clickedClose()
    {
        DBG.AddEventHistory("toll_collector_win_close");
        NGUITools.SetActive(gameObject, false);
    }
}
