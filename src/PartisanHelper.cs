/*
 * Turns a killed entity into a source of defenders. OnKilled spawns one defender of the configured
 * type around the entity's edge for each point of the owner's partisan defender stat. Defender
 * level comes from the highest garrison defender level, read from home state or from the battle
 * manager depending on where play is, and stage and equipment come from the owner's hero. The info
 * bar lists the defender type and count only when the stat is positive.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartisanHelper : IHelper
{
    public PartisanHelper(EntityController ec)
    {
        this.ec = ec;
    }

    public PartisanHelperConfig Config()
    {
        return ec.c.partisanHelperConfig;
    }

    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
    {
        int numPartisanDefenders = ec.pm.GetTotalStat(TagEnum.PARTISAN_DEFENDERS);

        if (numPartisanDefenders > 0)
        {
			InfoBarData enumInfoBarData = new InfoBarData
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_defender_type"),
				title = TroopConfig.GetDisplayName(Config().defenderType, ec.GetNation(), GetDefenderLevel()),
				spriteId = "icon_action_defender_type"
			};

			infoBarDataList.Add(enumInfoBarData);

			InfoBarData numPartisanDefendersInfoBarData = new InfoBarData
			{
				subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_partisan_defenders"),
				title = NumericFormatter.ToDelimitedString(numPartisanDefenders),
				spriteId = "icon_action_wave_size"
			};

			infoBarDataList.Add(numPartisanDefendersInfoBarData);
        }
    }

    int GetDefenderLevel()
    {
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            return Util.GetHighestGarrisonDefenderLevel();
        }
        else
        {
            return Main.GetInstance().battleMgr.GetHighestGarrisonDefenderLevel();
        }
    }

    public void OnKilled()
    {
        int numDefenders = ec.pm.GetTotalStat(TagEnum.PARTISAN_DEFENDERS);

        // A stat of zero or less spawns nothing.
        for (int spawnNum = 0; spawnNum < numDefenders; spawnNum++)
        {
            SpawnDefender();
        }
    }

    void SpawnDefender()
    {
        EntityController defender = GameObjectFactory.CreateEntityByConfig(Config().defenderType, ec.pm);

        Bounds spawnRange = ec.isobody.GetBounds();
        // Shrinks the bounds by 0.25 in size before a random point on their edge is picked.
        spawnRange.Expand(-0.25f);
        defender.ForcePosition(Util.GetRandomOnBoundsEdgeForBattle(spawnRange, false));

        List<Equipment> eqStat = null;
        int stage = 0;
        // Stage and equipment are filled in by reference from the hero for the defender type; they
        // start as 0 and null.
        ec.pm.GetHero().GetStageAndEquipment(Config().defenderType, ref stage, ref eqStat);

        defender.SetStage(stage);
        defender.SetEquipMent(eqStat);
        defender.SetLevel(GetDefenderLevel());
        defender.SetAttackMode(true);
        // Links the defender back to this entity as its creator, then adds it to the simulation
        // and counts it in the battle manager.
        defender.SetCreatingFactory(ec);

        Main.GetInstance().AddToSimulation(defender);

        Main.GetInstance().battleMgr.RecordDefenderCreation();
    }

    EntityController ec;
}

public class PartisanHelperConfig
{
    public PartisanHelperConfig(BXmlNode config)
    {
        defenderType = Util.XmlTagEnumNoEdit(config, "defenderType");
    }

    public TagEnum defenderType;
}
