/*
 * Keeps the troops that belong to a camp-like building and lays them out in a grid of rows and
 * columns beside it. Reset empties the list and sets column and row spacing from the building's
 * bounds, and RecalculateSpawnPosition sets the grid origin from the building's position;
 * OnAddedToSimulation runs both, and every formation position depends on them. Adding or donating
 * a troop sets a dirty flag that the next FixedUpdate turns into a MOVE pass over all troops. When
 * the building moves, OnMoveComplete recomputes the origin and rebuilds the formation. The terra
 * cotta army, air barracks, oil barracks and other camps each use their own spacing, columns and
 * origin offsets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VectorN = System.Collections.Generic.Dictionary<string, float>;

[Serializable]
public class TroopCampHelper : IHelper
{
    /// <summary>
    /// Building whose entity id, position and bounds drive the layout.
    /// </summary>
    private readonly EntityController ec;
    /// <summary>
    /// Column spacing in x and row spacing in y, set by Reset.
    /// </summary>
    private Vector3 m_offset;
    private Vector3 m_spawnPosition;
    /// <summary>
    /// Building position at the last rebuild in OnMoveComplete, used to skip rebuilding when the
    /// building has not moved.
    /// </summary>
    private Vector3 m_startLoc;

    // Ordered by row leftmost first
    private List<EntityController> m_troops;

    private bool m_dirty; // Whether or not we should tween troops into formation during next fixedUpdate

    public TroopCampHelper(EntityController troopCamp)
    {
        this.ec = troopCamp;
        this.m_troops = new List<EntityController>();
    }

    public void AddTroopToCamp(EntityController troop)
    {
        this.AddTroopToCamp(troop, true);
    }

    public void AddTroopToCamp(EntityController troop, bool autoMove)
    {
        this.m_troops.Add(troop);
        // With autoMove false the troop is appended without scheduling a formation move.
        if (autoMove) this.m_dirty = true;
    }

    public static bool CanBeSelected()
    {
        return Main.GetInstance().IsAtPeacefulHome() || Main.GetInstance().IsVisiting();
    }

    public void DonateTroop(TagEnum troopType)
    {
        // Outside the peaceful home view nothing happens, not even setting the dirty flag.
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            EntityController targetTroop = null;
            foreach (var troop in this.m_troops)
            {
                if (troop.entityId == troopType)
                {
                    targetTroop = troop;
                    break;
                }
            }

            if (targetTroop != null)
            {
                // Remove troop from the map and from the camp helper
                if (!Util.WalkOffMap(targetTroop))
                {
                    // The troop is removed from the simulation here only when WalkOffMap returns
                    // false; either way it leaves the list, so later troops shift to lower
                    // indices.
                    Main.GetInstance().RemoveFromSimulation(targetTroop);
                }
                this.m_troops.Remove(targetTroop);
            }

            // Set even when no matching troop was found, so the formation is re-laid on the next
            // FixedUpdate.
            this.m_dirty = true;
        }
    }

    public void FixedUpdate()
    {
        if (this.m_dirty)
        {
            // Cleared before the pass, so a troop added during it schedules another pass.
            this.m_dirty = false;
            this.MoveTroopsIntoFormation(TroopCampHelper.MethodToFormation.MOVE); // Hack.  During fixedUpdate, SNAP wouldn't work
        }
    }

    private Vector3 GetFormationPosition(EntityController troop)
    {
        bool isTerraCottaArmy = this.ec.entityId == TagEnum.wonder_terra_cotta_army;
        bool isAirBarracks = this.ec.entityId == TagEnum.air_barracks;
        bool isOilBarracks = ec.entityId == TagEnum.oil_barracks;
        int index = this.m_troops.IndexOf(troop);
        // The terra cotta army keeps rowCount at 0, so its rows stack upward from the origin
        // instead of being reversed.
        int rowCount = 0;
        int maxColumnsPerRow = 0;
        if (isTerraCottaArmy)
        {
            maxColumnsPerRow = 4;
        }
        else if (isAirBarracks)
        {
            maxColumnsPerRow = GlobalVars.AIR_BARRACKS_MAX_COLUMNS_PER_ROW;
            rowCount = (m_troops.Count - 1) / GlobalVars.AIR_BARRACKS_MAX_COLUMNS_PER_ROW;
        }
        else if (isOilBarracks)
        {
            maxColumnsPerRow = GlobalVars.OIL_BARRACKS_MAX_COLUMNS_PER_ROW;
            rowCount = (m_troops.Count - 1) / GlobalVars.OIL_BARRACKS_MAX_COLUMNS_PER_ROW;
        }
        else
        {
            maxColumnsPerRow = GlobalVars.TROOP_CAMP_MAX_COLUMNS_PER_ROW;
            rowCount = (m_troops.Count - 1) / GlobalVars.TROOP_CAMP_MAX_COLUMNS_PER_ROW;
        }

        // Reverse Row order
        int row = rowCount - (index / maxColumnsPerRow);
        int column = index % maxColumnsPerRow;

        Vector3 p = new Vector3(column * this.m_offset.x, -row * this.m_offset.y, 0) + this.m_spawnPosition;
        // Terra cotta columns 2 and 3 are pushed right by 1.1 times the building's x extent,
        // leaving a gap between the two column pairs.
        if (isTerraCottaArmy && column >= 2)
        {
            p.x += 1.1f * this.ec.GetBounds().extents.x;
        }

        return p;
    }

    public List<EntityController> GetTroops()
    {
        // Returns the live list itself, so changes made by callers change the formation.
        return this.m_troops;
    }

    public void MoveTroopsIntoFormation(TroopCampHelper.MethodToFormation method)
    {
        foreach (var troop in this.m_troops)
        {
            this.MoveTroopToFormation(troop, method);
        }
    }

    public void MoveTroopToFormation(EntityController troop, TroopCampHelper.MethodToFormation methodToFormation)
    {
        Vector3 p = this.GetFormationPosition(troop);

        // A troop within 0.1 units of its spot counts as in place: its pathing is cancelled and
        // nothing else is done.
        if (Vector3.Distance(p, troop.isobody.position) <= 0.1)
        {
            troop.CancelPathing();
            return;
        }

        // MOVE and PATH both path to the spot; NULL matches no case and leaves the troop as it is.
        switch (methodToFormation)
        {
            case TroopCampHelper.MethodToFormation.SNAP:
                troop.CancelPathing();
                troop.ForcePosition(p);
                break;

            case TroopCampHelper.MethodToFormation.MOVE:
            case TroopCampHelper.MethodToFormation.PATH:
                troop.PathTo(p);
                break;
        }
    }

    public void OnAddedToSimulation()
    {
        // Both the origin and the spacing must be set before any formation position is computed;
        // Reset also empties the troop list.
        this.RecalculateSpawnPosition();
        this.Reset();
    }

    public void OnMoveComplete(TroopCampHelper.MethodToFormation method = TroopCampHelper.MethodToFormation.MOVE)
    {
        if (!GlobalVars.inMapEditorMode)
        {
            this.RecalculateSpawnPosition();
            // The formation is rebuilt only when the building's position differs from the one at
            // the last rebuild, and that position is then recorded.
            if (m_startLoc != ec.isobody.position)
            {
                this.RebuildTroopFormation(method);
                this.m_startLoc = ec.isobody.position;
            }

            // Air barracks troops hidden in OnMoveStart are shown again here, even when the
            // building ended where it started.
            if (ec.HasTag(TagEnum.air_barracks))
            {
                foreach (var troop in m_troops)
                {
                    troop.display.TryShow();
                }
            }
        }
    }

    public void OnMoveStart()
    {
        if (ec.HasTag(TagEnum.air_barracks))
        {
            foreach (var troop in m_troops)
            {
                troop.display.Hide();
            }
        }
    }

    public void RebuildTroopFormation(TroopCampHelper.MethodToFormation method = TroopCampHelper.MethodToFormation.MOVE)
    {
        // At SD quality, and for air barracks, every method except NULL becomes SNAP, so troops
        // jump into place; NULL is passed through unchanged.
        if (ScalabilityMgr.GetAssetQuality() == AssetQuality.SD)
        {
            this.MoveTroopsIntoFormation(method != TroopCampHelper.MethodToFormation.NULL ? TroopCampHelper.MethodToFormation.SNAP : method);
        }
        else if (ec.HasTag(TagEnum.air_barracks))
        {
            this.MoveTroopsIntoFormation(method != TroopCampHelper.MethodToFormation.NULL ? TroopCampHelper.MethodToFormation.SNAP : method);
        }
        else
        {
            this.MoveTroopsIntoFormation(method);
        }
    }

    public void RecalculateSpawnPosition()
    {
        if (this.ec.entityId == TagEnum.wonder_terra_cotta_army)
        {
            this.m_spawnPosition = ec.isobody.position;
            // The origin sits in from the building's left and bottom edges: with extents 5 by 3.5,
            // x drops by 5 - 1 = 4 and y by 3.5 - 2 = 1.5.
            this.m_spawnPosition.x = this.m_spawnPosition.x - (this.ec.GetBounds().extents.x - this.ec.GetBounds().extents.x / 5);
            this.m_spawnPosition.y = this.m_spawnPosition.y - (this.ec.GetBounds().extents.y - this.ec.GetBounds().extents.y / 1.75f);
        }
        else if (this.ec.entityId == TagEnum.air_barracks)
        {
            this.m_spawnPosition = ec.isobody.position;
            // The other buildings start half the x extent left of their position, then add their
            // own fixed offset.
            this.m_spawnPosition.x -= this.ec.GetBounds().extents.x / 2;
            this.m_spawnPosition += GlobalVars.AIR_BARRACKS_OFFSET;
        }
        else if (this.ec.entityId == TagEnum.oil_barracks)
        {
            this.m_spawnPosition = ec.isobody.position;
            this.m_spawnPosition.x -= this.ec.GetBounds().extents.x / 2;
            this.m_spawnPosition += GlobalVars.OIL_BARRACKS_OFFSET;
        }
        else
        {
            this.m_spawnPosition = ec.isobody.position;
            this.m_spawnPosition.x -= this.ec.GetBounds().extents.x / 2;
            this.m_spawnPosition += GlobalVars.TROOP_CAMP_OFFSET;

            if (this.ec.entityId == TagEnum.mercenary_camp)
            {
                // Mercenary camps are raised by a further half of the building's y extent.
                this.m_spawnPosition.y += this.ec.GetBounds().extents.y / 2;
            }
        }
    }

    public void RemoveAllTroops()
    {
        foreach (var troop in this.m_troops)
        {
            // Every troop leaves the simulation first; Reset then empties the list, so the list is
            // not changed during the loop.
            Main.GetInstance().RemoveFromSimulation(troop);
        }

        this.Reset();
    }

    public void RemoveTroop(TagEnum troopType)
    {
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            EntityController targetTroop = null;
            foreach (var troop in this.m_troops)
            {
                // Matches on the troop's object name against the tag's enum name, unlike
                // DonateTroop, which compares entityId.
                if (troop.name == troopType.ToString())
                {
                    targetTroop = troop;
                    break;
                }
            }

            if (targetTroop != null)
            {
                Main.GetInstance().RemoveFromSimulation(targetTroop);
                this.m_troops.Remove(targetTroop);
                this.RebuildTroopFormation();
            }
        }
    }

    public void RemoveTroopType(TagEnum type)
    {
        // Matches are collected first because removing from m_troops while iterating over it would
        // throw InvalidOperationException.
        List<EntityController> removableTroops = new List<EntityController>();
        foreach (var troop in m_troops)
        {
            if (troop.entityId == type)
            {
                removableTroops.Add(troop);
            }
        }

        // Neither the formation is rebuilt nor the dirty flag set, so the remaining troops keep
        // their spots until something else moves them.
        foreach (var troop in removableTroops)
        {
            this.m_troops.Remove(troop);
            Main.GetInstance().RemoveFromSimulation(troop);
        }
    }

    public void Reset()
    {
        bool isTerraCottaArmy = this.ec.entityId == TagEnum.wonder_terra_cotta_army;
        bool isAirBarracks = this.ec.entityId == TagEnum.air_barracks;
        bool isOilBarracks = ec.entityId == TagEnum.oil_barracks;
        this.m_troops.Clear();

        if (isTerraCottaArmy)
        {
            // The terra cotta army uses fixed cushions; for the others column spacing is x extent
            // / max columns + cushion, e.g. 6 / 4 + 0.5 = 2.
            this.m_offset = new Vector3(GlobalVars.TROOP_CAMP_COLUMN_CUSHION, GlobalVars.TROOP_CAMP_ROW_CUSHION);
        }
        else if (isOilBarracks)
        {
            this.m_offset = new Vector3(ec.GetBounds().extents.x / GlobalVars.OIL_BARRACKS_MAX_COLUMNS_PER_ROW + GlobalVars.OIL_BARRACKS_COLUMN_CUSHION,
                GlobalVars.OIL_BARRACKS_ROW_CUSHION, 0);
        }
        else if (isAirBarracks)
        {
            this.m_offset = new Vector3(ec.GetBounds().extents.x / GlobalVars.AIR_BARRACKS_MAX_COLUMNS_PER_ROW + GlobalVars.AIR_BARRACKS_COLUMN_CUSHION,
                GlobalVars.AIR_BARRACKS_ROW_CUSHION);
        }
        else
        {
            this.m_offset = new Vector3(ec.GetBounds().extents.x / GlobalVars.TROOP_CAMP_MAX_COLUMNS_PER_ROW + GlobalVars.TROOP_CAMP_COLUMN_CUSHION,
                GlobalVars.TROOP_CAMP_ROW_CUSHION);
        }
    }

    public void Select()
    {
        foreach (var troop in this.m_troops)
        {
            // Only troops already within 0.1 units of their formation spot salute; troops still
            // moving are skipped.
            if (Vector3.Distance(GetFormationPosition(troop), troop.isobody.position) <= 0.1)
            {
                troop.Salute(false);
            }
        }
    }

    public enum MethodToFormation
    {
        SNAP = 0,
        MOVE,
        PATH,
        /// <summary>
        /// NULL passed to RebuildTroopFormation is not turned into SNAP, and MoveTroopToFormation
        /// then moves nothing.
        /// </summary>
        NULL
    }
}
