/*
 * Gives an entity troop-zone behaviour. TroopZoneHelperConfig reads size, weight and two flags
 * from XML, and TroopZoneHelper takes that config from its entity. When the entity is added to the
 * simulation, OnAddedToSimulation passes a cube of that size to the world's
 * ProcessTroopZonesWithNegativeWeights.
 */
using UnityEngine;

public class TroopZoneHelper : IHelper
{
    public EntityController ec;
    public TroopZoneHelperConfig config;

    private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;

    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnAddedToSimulation;

    public TroopZoneHelper(EntityController ec)
    {
        this.ec = ec;
        config = ec.c.troopZoneHelperConfig;
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor.Invoke(this, ec);
        }
    }

    public void OnAddedToSimulation()
    {
        if (__Hitfix0_OnAddedToSimulation != null)
        {
            __Hitfix0_OnAddedToSimulation.Invoke(this);
            return;
        }
        bool isAddingNoTroopZone = config.isAddingNoTroopZone;
        // One config size is used for all three axes, so size 4 becomes (4, 4, 4).
        var size = new Vector3(config.size, config.size, config.size);
        int weight = config.weight;
        // The full-map zone entity is moved to the origin before the world processes its zone.
        if (ec.entityId == TagEnum.full_map_no_troop_zone)
        {
            ec.ForcePosition(new Vector3(0, 0, 0));
        }
        
        Main.GetInstance().GetWorld().ProcessTroopZonesWithNegativeWeights(ec, size, isAddingNoTroopZone, weight);
       
        // Only in a single-player attack is an object not marked visible hidden. Otherwise its
        // display is left as it is.
        if (Main.GetInstance().IsInSinglePlayerAttack() && !config.isVisibleObject)
        {
            ec.display.Hide();
        }
    }
}

public class TroopZoneHelperConfig
{
    public int size;
    public bool isAddingNoTroopZone;
    public bool isVisibleObject;
    public int weight;

    private static XLua.__Gen_Hotfix_Delegate84 _c__Hitfix0_ctor;

    /// <summary>
    /// Missing attributes give size 0, weight 0 and both flags false.
    /// </summary>
    public TroopZoneHelperConfig(BXmlNode config)
    {
        size = Util.XmlInt(config, "size", 0);
        isAddingNoTroopZone = Util.XmlBool(config, "isAddingNoTroopZone", false);
        isVisibleObject = Util.XmlBool(config, "isVisibleObject", false);
        weight = Util.XmlInt(config, "weight", 0);
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor.Invoke(this, config);
        }
    }
}
