/*
 * Builds the upgrade action icons for a road entity and tracks which road, if any, is being
 * upgraded. FillActionIconDataList adds an upgrade icon when the road can level up and no road is
 * mid-upgrade. While the tracked road reports an upgrade in progress, it instead adds a gem-priced
 * finish icon and, depending on RailsMgr, a cancel icon that asks for confirmation before
 * refunding. The private getters and actions all forward to upgradingRoad and fall back to zero, a
 * default value or no action when it is null. FixedUpdate, at peaceful home, clears the upgrading
 * road on every road entity once the tracked upgrade has stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadUpgradeHelper : IHelper {

    /// <summary>
    /// Road entity this helper serves; its next level, upgrade cost and citizen use feed the
    /// upgrade icon.
    /// </summary>
    private EntityController ec;

    /// <summary>
    /// Road whose upgrade job is tracked. It is set through SetUpgradingRoad and cleared by Reset,
    /// and every finish, cancel and refund query forwards to it.
    /// </summary>
    private EntityController upgradingRoad;

    public RoadUpgradeHelper(EntityController ec){
        this.ec = ec;
    }

    private void _FillActionIconDataList(List<ActionIconData> actionIconDataList){

        // Finish and cancel icons exist only while an upgrade is in progress, so they never appear
        // together with the upgrade icon, which requires the opposite.
        if(this.IsUpgrading()){

            ActionIconData actionIconData = new ActionIconData();

            actionIconData.id = "action_finish";
            actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_finish");
            // The gem price is read once, when the list is built; the click handler checks
            // affordability separately at click time.
            actionIconData.cost = this.GetJobBuyThroughCost();
            actionIconData.costType = TagEnum.GEMS;
            actionIconData.icon = "finish";

            actionIconData.action = delegate(){
                if(this.CanBuyThrough()){
                    this.DoBuyThrough();
                }else{
                    WinMgr.GetInstance().NotEnoughCrowns();
                }
            };

            actionIconDataList.Add(actionIconData);

            // The cancel icon is offered only when RailsMgr is disabled or AllowFreeUnderFive
            // returns true.
            if(!RailsMgr.Instance.IsEnabled() || RailsMgr.Instance.AllowFreeUnderFive()){
                ActionIconData actionIconData2 = new ActionIconData();
                actionIconData2.id = "action_cancel";
                actionIconData2.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_cancel");
                actionIconData2.icon = "cancel";
                actionIconData2.action = delegate(){
                    string key = "popup_upgrade_refund_half";
                    // Elapsed upgrade time is the total time minus the time left. For example, a
                    // total of 3600 with 3500 left gives 100, which picks the full-refund text
                    // whenever FREE_CANCEL_BUFFER is above 100.
                    double num = (double)this.GetUpgradeTime() - this.GetJobTimeLeft();
                    if(num < (double)GlobalVars.FREE_CANCEL_BUFFER){
                        key = "popup_upgrade_refund_full";
                    }
                    string withLoc = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_cancel");
                    // Only the wording depends on elapsed time. The amount and resource icon shown
                    // both come from GetRefund.
                    string text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc(key), NumericFormatter.ToDelimitedString(this.GetRefund().Value), UIMarkup.GetResourceTextIcon(this.GetRefund().Key));
                    WinMgr.GetInstance().ShowYesNoPopup(withLoc, text, delegate{
                        // The state is checked again on confirmation because the upgrade may have
                        // ended while the popup was open.
                        if(this.IsUpgrading()){
                            this.CancelUpgrade();
                        }
                    });
                };
                actionIconDataList.Add(actionIconData2);
            }
        }
    }

    private ActionIconData _GetActionIconData(){
        ActionIconData actionIconData = new ActionIconData();
        actionIconData.id = "action_upgrade";
        actionIconData.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_upgrade");
        actionIconData.icon = "upgrade";
        // Unlike the finish icon, this price and type come from this road itself, and clicking
        // opens the upgrade window rather than starting the upgrade.
        actionIconData.costType = this.ec.GetUpgradeType();
        actionIconData.cost = this.ec.GetUpgradeAmount();
        actionIconData.citizensConsumed = this.ec.NumCitizensConsumed();
        actionIconData.action = delegate{
            WinMgr.GetInstance().ShowUpgradeWin(this.ec);
        };
        
        return actionIconData;
    }

    private bool CanBuyThrough(){
        // With no tracked road, buy-through is reported as impossible, so the finish click falls
        // through to the not-enough-crowns window.
        return this.upgradingRoad != null && this.upgradingRoad.CanBuyThrough();
    }

    private void CancelUpgrade(){
        if(this.upgradingRoad != null){
            this.upgradingRoad.CancelUpgrade();
        }
    }

    private void DoBuyThrough(){
        if(this.upgradingRoad != null){
            this.upgradingRoad.DoBuyThrough();
        }
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList){

        // IsOtherRoadUpgrading scans every road-tagged entity, including this one, so the upgrade
        // icon is hidden while any road is upgrading.
        if(this.ec.HasNextUpgradeLevel() && !this.IsUpgrading() && !this.IsOtherRoadUpgrading()){
            ActionIconData actionIconData = this._GetActionIconData();
            actionIconDataList.Add(actionIconData);
        }

        this._FillActionIconDataList(actionIconDataList);
    }

    private void FinishUpgrade(){
        // Clears the upgrading road on each road-tagged entity, not only this one, through their
        // SetUpgradingRoad.
        IEnumerator<EntityController> enumerator = Main.GetInstance().tagQuery.Get(TagEnum.road).GetEnumerator();

        while(enumerator.MoveNext()){
            enumerator.Current.SetUpgradingRoad(null);
        }
    }

    public void FixedUpdate(){

        if(Main.GetInstance().IsAtPeacefulHome()){
            // A road is still tracked but no longer reports upgrading, meaning its job has ended
            // and the shared state can be cleared.
            if(this.upgradingRoad != null && !this.IsUpgrading()){
                this.FinishUpgrade();
            }
        }
    }

    private int GetJobBuyThroughCost(){
        if(this.upgradingRoad != null){
            return this.upgradingRoad.GetJobBuyThroughCost();
        }

        // With no tracked road, the cost is 0, so the finish icon would show a free price.
        return 0;
    }

    private double GetJobTimeLeft(){
        if(this.upgradingRoad != null){
            return this.upgradingRoad.GetJobTimeLeft();
        }

        return 0;
    }

    private KeyValuePair<TagEnum, int> GetRefund(){
        if(this.upgradingRoad != null){
            return this.upgradingRoad.GetRefund();
        }

        // With no tracked road, the pair holds the default TagEnum key and an amount of 0.
        return default(KeyValuePair<TagEnum, int>);
    }

    private float GetUpgradeTime(){
        if(this.upgradingRoad != null){
            return this.upgradingRoad.GetUpgradeTime();
        }

        return 0;
    }

    public EntityController GetUpgradingRoad(){
        return this.upgradingRoad;
    }

    private bool IsOtherRoadUpgrading(){

        IEnumerator<EntityController> enumerator = Main.GetInstance().tagQuery.Get(TagEnum.road).GetEnumerator();

        while(enumerator.MoveNext()){
            EntityController current = enumerator.Current;
            if(current.IsUpgrading()){
                return true;
            }
        }
        return false;
    }

    public bool IsUpgrading(){
        // True only when a road is tracked and that road itself reports an upgrade in progress.
        return this.upgradingRoad != null && this.upgradingRoad.IsRoadUpgrading();
    }

    public void Reset(){
        this.upgradingRoad = null;
    }

    public void SetUpgradingRoad(EntityController road){
        this.upgradingRoad = road;
    }
}
