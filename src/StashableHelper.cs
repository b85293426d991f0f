using System;
using System.Collections.Generic;
public class StoreItem
{
	public string productIdentifier;
    public string title;
    public string description;
    public string price;
    public string currencySymbol;
    public string currencyCode;
    public string formattedPrice;
    public string countryCode;
}

public class StashableHelper : IHelper
{
    private EntityController ec;

    public StashableHelper(EntityController ec)
    {
        this.ec = ec;
    }

    // Called by EntityController's Action Wheel to add stash
    // actionIconDataList could actually be a custom interface
    public void FillActionIconDataList(List<ActionIconData> actionIconDataList) {
        // Should be stashable since this is an Entity
        if (ec.GetLevel() > 0)
        {
            var actionData = new ActionIconData()
            {
                id = "action_stash",
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_stash"),
                icon = "items",
                action = delegate()
                {
                    ec.Stash(true, true);
                }
            };
            actionIconDataList.Add(actionData);
        }
    }

    // Could be called by the ActionWheel or by SimEngine from having 0 hp
    // or when something is downgraded to 0 level
    // saveState should be false if simulation deleted
    // unselect should be false if an item is simulation downgraded and this is part of a cascade
    public void Stash(bool saveState, bool unselect) {
        // Should be stashable since this is an Entity
        ec.pm.AddToStash(ec.name, ec.GetLevel(), saveState);

        if (unselect)
        {
            Main.GetInstance().inputHandler.DoUnselect(false);
        }
        Main.GetInstance().RemoveFromSimulation(ec, true, true);
        Main.GetInstance().DeleteGameObject(ec);
        ec.UpdateAllAdjacentTiles();
    }
}

public class StashableHelperConfig
{
    
}
