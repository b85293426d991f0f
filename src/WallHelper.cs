/*
 * Keeps a wall entity's display state and WallType in step with the walls in the four cells beside
 * it. Neighbour lookups query builds tagged wall one box-size away. _UpdateDisplayWall picks the
 * sprite state from the +X and +Y neighbours and whether they are gates, and the WallType from all
 * four neighbours. Redraws are usually deferred: UpdateDisplay and the delayed coroutine only set
 * m_dirty, and FixedUpdate then redraws at most once per tick, while ForcedUpdateDisplay redraws
 * at once. Moves and kills notify the wall's own cell and its four neighbours so their shapes
 * refresh too. PlacementAllowed refuses a spot when a neighbouring gate already has a wall on
 * either flanking diagonal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallHelper : IHelper
{
    private EntityController ec;
    /// <summary>
    /// Set by UpdateDisplay and _DelayedUpdateDisplay and consumed by FixedUpdate, so several
    /// requests within one tick cause a single redraw.
    /// </summary>
    private bool m_dirty;
    public bool isSouthOfGate;
    /// <summary>
    /// Recorded in OnMoveStart so OnMoveComplete can also refresh the walls around the spot the
    /// entity left.
    /// </summary>
    private Vector3 m_moveStartLocation;
    /// <summary>
    /// Starts as NONE; only _UpdateDisplayWall changes it.
    /// </summary>
    private WallType m_wallType;
    private World m_world;
    /// <summary>
    /// Reused by UpdateWallAt and cleared before each use; query results are copied here before
    /// ReleaseLastList is called.
    /// </summary>
    private List<EntityController> m_tempList;

    public WallHelper(EntityController ec)
    {
        m_wallType = WallType.NONE;
        this.ec = ec;
        m_world = Main.GetInstance().GetWorld();
        m_tempList = new List<EntityController>();
    }

    private IEnumerator _DelayedUpdateDisplay()
    {
        // WaitForSeconds uses scaled time; the wait only marks the wall dirty, and the redraw
        // itself happens on the next FixedUpdate.
        yield return new WaitForSeconds(0.5f);
        m_dirty = true;
        yield break;
    }

    private void _UpdateDisplayWall()
    {
        // A dead wall keeps its last display state and WallType.
        if (ec.IsDead())
        {
            return;
        }
        EntityController wallPlusX = GetAdjacentWall(1, 0);
        EntityController wallPlusY = GetAdjacentWall(0, 1);
        EntityController wallMinusX = GetAdjacentWall(-1, 0);
        EntityController wallMinusY = GetAdjacentWall(0, -1);
        // Only the +X and +Y neighbours shape the sprite, so gates at -X or -Y never change the
        // display state.
        bool gatePlusX = wallPlusX != null && wallPlusX.IsGate();
        bool gatePlusY = wallPlusY != null && wallPlusY.IsGate();
        ec.display.Show();
        // Levels below 1 are clamped, so level 0 gives the prefix "level_1_".
        int level = (ec.GetLevel() < 1) ? 1 : ec.GetLevel();
        string statePrefix = "level_" + level + "_";
        // A +X wall contributes the "ne" segment and a +Y wall the "nw" segment, and a gate
        // suppresses its segment. For example, a plain wall at +X with a gate at +Y gives "ne",
        // and two gates give "none".
        if (wallPlusX != null && wallPlusY != null)
        {
            if (gatePlusX && gatePlusY)
            {
                ec.display.changeState(statePrefix + "none");
            }
            else if (gatePlusX)
            {
                ec.display.changeState(statePrefix + "nw");
            }
            else if (gatePlusY)
            {
                ec.display.changeState(statePrefix + "ne");
            }
            else
            {
                ec.display.changeState(statePrefix + "ne_nw");
            }
            // With both +X and +Y present, all four neighbours give X, adding -X alone gives NW_T,
            // adding -Y alone gives NE_T, and neither gives S.
            if (wallMinusX != null)
            {
                if (wallMinusY != null)
                {
                    m_wallType = WallType.X;
                }
                else
                {
                    m_wallType = WallType.NW_T;
                }
            }
            else if (wallMinusY != null)
            {
                m_wallType = WallType.NE_T;
            }
            else
            {
                m_wallType = WallType.S;
            }
        }
        else if (wallPlusX != null)
        {
            if (gatePlusX)
            {
                ec.display.changeState(statePrefix + "none");
            }
            else
            {
                ec.display.changeState(statePrefix + "ne");
            }
            // With +X but no +Y, -X and -Y together give SE_T, -X alone gives NE, -Y alone gives
            // W, and neither gives NONE.
            if (wallMinusX != null)
            {
                if (wallMinusY != null)
                {
                    m_wallType = WallType.SE_T;
                }
                else
                {
                    m_wallType = WallType.NE;
                }
            }
            else if (wallMinusY != null)
            {
                m_wallType = WallType.W;
            }
            else
            {
                m_wallType = WallType.NONE;
            }
        }
        else if (wallPlusY != null)
        {
            if (gatePlusY)
            {
                ec.display.changeState(statePrefix + "none");
            }
            else
            {
                ec.display.changeState(statePrefix + "nw");
            }
            // With +Y but no +X, -X and -Y together give SW_T, -X alone gives E, -Y alone gives
            // NW, and neither gives NONE.
            if (wallMinusX != null)
            {
                if (wallMinusY != null)
                {
                    m_wallType = WallType.SW_T;
                }
                else
                {
                    m_wallType = WallType.E;
                }
            }
            else if (wallMinusY != null)
            {
                m_wallType = WallType.NW;
            }
            else
            {
                m_wallType = WallType.NONE;
            }
        }
        else
        {
            // Without +X or +Y, only the pair -X and -Y gives N; a single minus neighbour gives
            // NONE. The sprite is always "none" here.
            if (wallMinusX != null && wallMinusY != null)
            {
                m_wallType = WallType.N;
            }
            else
            {
                m_wallType = WallType.NONE;
            }
            ec.display.changeState(statePrefix + "none");
        }
    }

    public void DelayedUpdateDisplay()
    {
        // The coroutine runs on the Main instance. If the wall dies before it fires, the IsDead
        // check makes the later redraw do nothing.
        Main.GetInstance().StartCoroutine(_DelayedUpdateDisplay());
    }

    public void FixedUpdate()
    {
        if (m_dirty)
        {
            // Cleared before redrawing, so a request made during the redraw is kept for the next
            // tick.
            m_dirty = false;
            _UpdateDisplayWall();
        }
    }

    public void ForcedUpdateDisplay(bool updateAdjacentTiles = false)
    {
        _UpdateDisplayWall();
        if (updateAdjacentTiles)
        {
            // Neighbours are redrawn immediately too, instead of on their next tick.
            bool forceUpdate = true;
            UpdateAllAdjacentTiles(forceUpdate);
        }
    }

    private EntityController GetAdjacentWall(int posX, int posY)
    {
        EntityController wall = null;
        Vector3 position = ec.isobody.position;
        // Offsets are in box units from isobody.position, e.g. (1, 0) moves one box width along x.
        position.x += posX * ec.isobody.box.x;
        position.y += posY * ec.isobody.box.y;
        List<EntityController> buildsByTagByLocation = Util.GetBuildsByTagByLocation(TagEnum.wall, position, 0f);
        if (buildsByTagByLocation.Count > 0)
        {
            // Only the first wall found at the spot is used.
            wall = buildsByTagByLocation[0];
        }
        m_world.ReleaseLastList();
        // Dead walls count as absent, so a killed neighbour stops shaping this wall's display and
        // type.
        if (wall != null && Util.IsDead(wall))
        {
            wall = null;
        }
        return wall;
    }

    public WallType GetWallType()
    {
        return m_wallType;
    }

    private bool IsWallAt(int posX, int posY)
    {
        // Diagonal checks start from the base center, while GetAdjacentWall starts from
        // isobody.position.
        return IsWallAt(posX, posY, ec.isobody.GetBaseCenter());
    }

    private bool IsWallAt(int posX, int posY, Vector3 origin)
    {
        Vector3 position = origin;
        position.x += posX * ec.isobody.box.x;
        position.y += posY * ec.isobody.box.y;
        List<EntityController> buildsByTagByLocation = Util.GetBuildsByTagByLocation(TagEnum.wall, position, 0f);
        m_world.ReleaseLastList();
        return buildsByTagByLocation.Count > 0;
    }

    public void OnAddedToSimulation()
    {
        // A newly added wall shows no segments; its real shape comes from a later display update.
        ec.display.changeState("level_" + ((ec.GetLevel() < 1) ? 1 : ec.GetLevel()) + "_none");
    }

    public void OnKilled()
    {
        // Neighbours and self are only marked dirty, so they redraw on their next FixedUpdate,
        // when this wall is no longer found if it counts as dead.
        UpdateAllAdjacentTiles(false);
        UpdateDisplay();
        ec.OnWallDeath();
    }

    public void OnMoveComplete(bool saveEntity)
    {
        // Both the old spot and the new spot get their neighbours refreshed, since the wall has
        // left one group of walls and joined another.
        UpdateAllAdjacentTiles(m_moveStartLocation, false);
        UpdateAllAdjacentTiles(ec.isobody.position, false);
        // In map editor mode, this wall and its new neighbours redraw immediately instead of
        // waiting for FixedUpdate.
        if (GlobalVars.inMapEditorMode)
        {
            ForcedUpdateDisplay(true);
        }
        else
        {
            UpdateDisplay();
        }
        if (saveEntity)
        {
            // The entity is passed to Main.UpdateEntity only when the caller sets saveEntity.
            Main.GetInstance().UpdateEntity(ec);
        }
    }

    public void OnMoveStart()
    {
        ec.display.changeState("level_" + ((ec.GetLevel() < 1) ? 1 : ec.GetLevel()) + "_none");
        // Captured before the move so OnMoveComplete knows the old spot.
        m_moveStartLocation = ec.isobody.position;
    }

    public bool PlacementAllowed()
    {
        EntityController wallPlusX = GetAdjacentWall(1, 0);
        EntityController wallPlusY = GetAdjacentWall(0, 1);
        EntityController wallMinusX = GetAdjacentWall(-1, 0);
        EntityController wallMinusY = GetAdjacentWall(0, -1);
        bool gatePlusX = wallPlusX != null && wallPlusX.IsGate();
        bool gatePlusY = wallPlusY != null && wallPlusY.IsGate();
        bool gateMinusX = wallMinusX != null && wallMinusX.IsGate();
        bool gateMinusY = wallMinusY != null && wallMinusY.IsGate();
        // Only the first gate found, in the order +X, +Y, -X, -Y, is checked. For example, with a
        // gate at +X, a wall at (1, 1) or (1, -1) beside that gate blocks placement.
        if (gatePlusX)
        {
            if (IsWallAt(1, 1) || IsWallAt(1, -1))
            {
                return false;
            }
        }
        else if (gatePlusY)
        {
            if (IsWallAt(1, 1) || IsWallAt(-1, 1))
            {
                return false;
            }
        }
        else if (gateMinusX)
        {
            if (IsWallAt(-1, 1) || IsWallAt(-1, -1))
            {
                return false;
            }
        }
        else if (gateMinusY && (IsWallAt(1, -1) || IsWallAt(-1, -1)))
        {
            return false;
        }
        return true;
    }

    public void StartPurchaseMode()
    {
        // Entering purchase mode does the same as starting a move: it resets the sprite and
        // records the starting spot.
        OnMoveStart();
    }

    public void UpdateAllAdjacentTiles(bool forceUpdate = false)
    {
        UpdateAllAdjacentTiles(ec.isobody.position, forceUpdate);
    }

    private void UpdateAllAdjacentTiles(Vector3 position, bool forceUpdate = false)
    {
        // Covers the cell itself and its four side neighbours; diagonal cells are not refreshed.
        UpdateWallAt(0, 0, position, forceUpdate);
        UpdateWallAt(1, 0, position, forceUpdate);
        UpdateWallAt(0, 1, position, forceUpdate);
        UpdateWallAt(-1, 0, position, forceUpdate);
        UpdateWallAt(0, -1, position, forceUpdate);
    }

    public void UpdateDisplay()
    {
        m_dirty = true;
    }

    private void UpdateWallAt(int posX, int posY)
    {
        UpdateWallAt(posX, posY, ec.isobody.GetBaseCenter(), false);
    }

    private void UpdateWallAt(int posX, int posY, Vector3 origin, bool forceUpdate = false)
    {
        Vector3 position = origin;
        position.x += posX * ec.isobody.box.x;
        position.y += posY * ec.isobody.box.y;
        List<EntityController> buildsByTagByLocation = Util.GetBuildsByTagByLocation(TagEnum.wall, position, 0f);
        m_tempList.Clear();
        m_tempList.AddRange(buildsByTagByLocation);
        m_world.ReleaseLastList();
        for (int i = 0; i < m_tempList.Count; i++)
        {
            // forceUpdate chooses an immediate redraw; otherwise each wall is only marked dirty.
            if (forceUpdate)
            {
                m_tempList[i].ForcedUpdateDisplay();
            }
            else
            {
                m_tempList[i].UpdateDisplay();
            }
        }
    }
}
