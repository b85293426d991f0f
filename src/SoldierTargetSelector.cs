/*
 * Chooses an attack target for one troop and builds a waypoint path to it, using flood searches on
 * the world grid that report back through callbacks. A public entry point (Search,
 * FindTargetAndPath, FindPathToTarget or FindPath) stores the completion callback and picks a
 * strategy, which fixes the evaluate callback and grid-cost function to use, then starts a search
 * through FloodSearchManager. The evaluate callbacks chain more searches on the same
 * FloodSearcher, switching the target to walls or other buildings met on the way, until
 * OnPathFoundWithNoWall or an early exit calls SearchDone. SearchDone returns the searcher to its
 * pool and passes a TargetSelectorSearchResult to the stored callback. The private fields hold the
 * state of one search across these callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
///<summary> This class belongs to a single troop and searches a flood of the terrain from the troops position to find a target to attack. </summary>
public class SoldierTargetSelector
{
    private bool m_searchingForCurrentTarget = false;
    private System.Action<TargetSelectorSearchResult> m_onComplete;
    private World m_world;
    /// <summary>
    /// Set nowhere in the shown code.
    /// </summary>
    private Vector3 m_possibleNextDestination;
    public TroopHelper troop;
    public EntityController ec;

    /// <summary>
    /// Grid coordinates of the destination tile. Evaluate callbacks compare node.worldX/worldY
    /// against its integer-cast x and y.
    /// </summary>
    private Vector3 m_targetWorldPosition;
    /// <summary>
    /// Grid coordinates of the search origin. Every follow-up m_searcher.Search starts from here,
    /// so each chained path begins at the troop's tile.
    /// </summary>
    private Vector3 m_startWorldPosition;

    /// <summary>
    /// World position the current search started from, kept as given. It is not moved when the
    /// start tile is shifted off a wall.
    /// </summary>
    private Vector3 m_fromPosition;
    /// <summary>
    /// True from FindPath/FindTargetAndPath until SearchDone or Reset; IsSearching reports it.
    /// </summary>
    private bool m_isSearching;

    /// <summary>
    /// The searcher the current search runs on. It is taken from the callback arguments and used
    /// for all follow-up searches. SearchDone returns it to the pool and nulls it.
    /// </summary>
    private FloodSearcher m_searcher;

    private System.Action<Vector3> m_onFindPathComplete;

    // the target has to be in the final position, otherwise a new target will be chosen
    // e.g. when attacking a moving attack.
    private bool m_forceTarget = false;

    /// <summary>
    /// Targets already rejected by the battering-ram logic. PickPreferredTarget is given this list,
    /// and the ram's last fallback reuses its first entry. Reset clears it.
    /// </summary>
    private List<EntityController> m_buildingsToIgnore;

    private System.Action<System.Action<TargetSelectorSearchResult>> SearchCall;
    /// <summary>
    /// Strategy slot called by EvaluatePathToNewTarget. UseDefaultStrategy/UseBatteringRamStrategy
    /// set it, as do FindPath and FindPathToTarget.
    /// </summary>
    private System.Action<FloodSearcher, FloodNode> EvaluatePathToNewTargetCall;
    /// <summary>
    /// When true, OnPathFoundWithNoWall overwrites the last waypoint with m_finalPosition. Only
    /// FindPath turns it on.
    /// </summary>
    private bool m_forceFinalPosition;
    private Vector3 m_finalPosition;

    /// <summary>
    /// Cost function for the current strategy, called through GetFloodSearchGridCost. It is set in
    /// pairs with EvaluatePathToNewTargetCall.
    /// </summary>
    private System.Func<FloodNode, bool, int> GetFloodSearchGridCostCall;
    /// <summary>
    /// Distance from the troop to the current possible target, measured to its centre if it moves
    /// and to its boundary otherwise. GetWallOrGateCost scales wall cost by it. Values of 1 or less
    /// mean no scaling.
    /// </summary>
    private float m_possibleNextTargetDistance;
    private EntityController m_originalNonWallTarget; //if we're heading towards a wall because a target on the other side is better... but we see someone closer, we should attack that one instead of that wall,
    /// <summary>
    /// The target the current search is heading for. Callbacks replace it with walls or other
    /// buildings found on the path, and SetupPossibleNextTarget keeps the distance field in step
    /// with it.
    /// </summary>
    private EntityController m_possibleNextTarget;

    /// <summary>
    /// Static XLua delegates, one per method. Each method checks its own at entry; when one is
    /// non-null, the call is handed to it with this instance and the original arguments, and the C#
    /// body is skipped.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_EvaluateIfWallOnPath_BatteringRam;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_EvaluateIfWallOnPath_Default;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_EvaluatePathToNewTarget;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_EvaluatePathToNewTarget_BatteringRam;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_EvaluatePathToNewTarget_Default;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_EvaluatePathToPosition;
    private static XLua.__Gen_Hotfix_Delegate161 __Hitfix0_FindPath;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_FindPathToTarget;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_FindTargetAndPath;
    private static XLua.__Gen_Hotfix_Delegate282 __Hitfix1_FindTargetAndPath;
    private static XLua.__Gen_Hotfix_Delegate118 __Hitfix0_GetFloodSearchGridCost;
    private static XLua.__Gen_Hotfix_Delegate118 __Hitfix0_GetFloodSearchGridCost_BatteringRam;
    private static XLua.__Gen_Hotfix_Delegate118 __Hitfix0_GetFloodSearchGridCost_Default;
    private static XLua.__Gen_Hotfix_Delegate474 __Hitfix0_GetWallOrGateCost;
    private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_IsSearching;
    private static XLua.__Gen_Hotfix_Delegate163 __Hitfix0_OnPathFoundWithNoWall;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_Search;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_SearchDone;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_SetupPossibleNextTarget;
    private static XLua.__Gen_Hotfix_Delegate475 __Hitfix0_TargetSelectorNullCheckFail;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UseBatteringRamStrategy;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UseDefaultStrategy;

    public SoldierTargetSelector(TroopHelper troop)
    {
        // World reference used for grid codes and for looking up entities on tiles.
        m_world = Main.GetInstance().GetWorld();
        this.troop = troop;
        this.ec = troop.ec;
        // A distance of 1 keeps GetWallOrGateCost's distance multiplier at its neutral value until
        // a target is set.
        m_possibleNextTargetDistance = 1f;
        m_buildingsToIgnore = new List<EntityController>();
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this, troop);
        }

    }

    #region cheetah_methods

    /// <summary> this method is used to find the next target if this soldiers target is the wall. i.e. the next fo targets are full of walls.</summary>
    private void EvaluateIfWallOnPath_BatteringRam(FloodSearcher searcher, FloodNode targetNode)
    {
        if(__Hitfix0_EvaluateIfWallOnPath_BatteringRam!=null)
        {
            __Hitfix0_EvaluateIfWallOnPath_BatteringRam(this, searcher, targetNode);
            return;
        }
        // A dead troop ends the search with an empty result, so its callback still runs.
        if (ec.IsDead())
        {
            Debug.LogError("bat ram: dead");
            SearchDone(TargetSelectorSearchResult.GetOne());
            return;
        }

        if (m_possibleNextTarget.IsDead())
        {
            SearchDone(TargetSelectorSearchResult.GetOne());
            return;
        }

        // Gather nodes and convert to positions
        List<UnityEngine.Vector3> nodePositions = new List<Vector3>();
        // Follow parent links from the target node back to the start, then reverse, so the list
        // runs start to target.
        List<FloodNode> nodes = new List<FloodNode>();
        for (FloodNode node = targetNode; node != null; node = node.parent)
            nodes.Add(node);
        nodes.Reverse();

        bool foundAWall = false;
        FloodNode nodeWhereWallIsDiscovered = null;
        foreach (FloodNode node in nodes)
        {
            // Index 0 is the start tile, so it is skipped. Every other node has a parent, which
            // the re-search below relies on. The tile must also hold a wall entity.
            if (node.wall && nodes.IndexOf(node) != 0 && m_world.GetBuildsOfType(node.worldX, node.worldY, TagEnum.wall).Count > 0)
            {
                EntityController wall = m_world.GetBuildsOfType(node.worldX, node.worldY, TagEnum.wall)[0];
                if (!wall.IsDead())
                {
                    // Remember the first real target before the wall takes its place, so the
                    // result can still report what the troop was heading for.
                    if (!m_possibleNextTarget.IsWall())
                    {
                        m_originalNonWallTarget = m_possibleNextTarget;
                    }
                    SetupPossibleNextTarget(wall);
                }
                else
                {
                    Debug.LogError("Dead wall target");
                }
                // The break happens even for a dead wall, so the search still backs up to the tile
                // before it.
                foundAWall = true;
                nodeWhereWallIsDiscovered = node;
                break;
            }
            else
            {
                Vector3 node2 = Util.WorldToGame(node.worldX, node.worldY);
                nodePositions.Add(node2);
            }
        }

        if (foundAWall)
        {

            // Re-search to the tile just before the wall with this same callback. The path is
            // checked again, so another wall nearer the start replaces this one, and the loop ends
            // on a wall-free path.
            m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                        nodeWhereWallIsDiscovered.parent.worldX, nodeWhereWallIsDiscovered.parent.worldY, EvaluateIfWallOnPath_BatteringRam, true);
        }
        else
        {
            // The path is clear and the target is already a wall: build the waypoints up to it.
            if (m_possibleNextTarget.IsWall())
            {
                m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                            targetNode.worldX, targetNode.worldY, OnPathFoundWithNoWall, true);
            }
            else
            {
                // A wall-free path to a non-wall target is rejected for the ram. The target goes
                // on the ignore list and another preferred target is tried.
                m_buildingsToIgnore.Add(m_possibleNextTarget);
                SetupPossibleNextTarget(Util.PickPreferredTarget(ec, m_buildingsToIgnore, 15f));
                if (m_possibleNextTarget != null)
                {
                    Vector3 possibleNextDestination = Util.GetWorldCoordinatesOfEntity(m_possibleNextTarget);
                    m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                            (int)possibleNextDestination.x, (int)possibleNextDestination.y, EvaluatePathToNewTarget_BatteringRam, true);
                }
                else
                {
                    // No preferred target is left. Fall back to the first rejected one, with the
                    // default cost function and a fresh searcher state.
                    if (m_buildingsToIgnore.Count > 0)
                    {
                        SetupPossibleNextTarget(m_buildingsToIgnore[0]);
                        Vector3 possibleNextDestination = Util.GetWorldCoordinatesOfPosition(m_possibleNextTarget.isobody.position);
                        // Only the cost function is switched here. EvaluatePathToNewTargetCall
                        // keeps its battering-ram value.
                        GetFloodSearchGridCostCall = GetFloodSearchGridCost_Default;
                        m_searcher.StopSearch();
                        m_searcher.Reset();
                        m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                            (int)possibleNextDestination.x, (int)possibleNextDestination.y, EvaluatePathToNewTarget_Default, true);
                    }
                }
            }
        }
    }

    /// <summary> this method is used to find the next target if this soldiers target is the wall. i.e. the next fo targets are full of walls.</summary>
    private void EvaluateIfWallOnPath_Default(FloodSearcher searcher, FloodNode targetNode)
    {
        if(__Hitfix0_EvaluateIfWallOnPath_Default!=null)
        {
            __Hitfix0_EvaluateIfWallOnPath_Default(this, searcher, targetNode);
            return;
        }
        // A target that died during the search ends it with an empty result.
        if (m_possibleNextTarget != null && m_possibleNextTarget.IsDead())
        {
            Debug.Log("WALL ON PATH DEAD : " + ec.entityId + " t: " + m_possibleNextTarget.entityId + m_possibleNextTarget.debugC + " : " + ec.debugC + " fc: " + Main.GetInstance().GetFixedUpdateCount());
            SearchDone(TargetSelectorSearchResult.GetOne());
            return;
        }

        // Gather nodes
        List<FloodNode> nodes = new List<FloodNode>();
        for (FloodNode node = targetNode; node != null; node = node.parent)
            nodes.Add(node);
        nodes.Reverse();

        bool foundAWall = false;
        FloodNode nodeWhereWallIsDiscovered = null;
        foreach (FloodNode node in nodes)
        {
            bool isLastNode = nodes.IndexOf(node) == nodes.Count - 1;

            // The first node is the start tile, so a wall the troop is standing on is not one in
            // its way, as in EvaluateIfWallOnPath_BatteringRam.
            if(node.wall && nodes.IndexOf(node) != 0)
            {
                // A wall on the last node of the path to a moving target is not treated as
                // blocking. Any other live wall becomes the target.
                if(m_possibleNextTarget==null || !m_possibleNextTarget.Moves() || !isLastNode)
                {
                    // if this wall is on top of the next target... just attack it
                    EntityController wall = m_world.GetBuildsOfType(node.worldX, node.worldY, TagEnum.wall)[0];
                    // Unlike the battering-ram version, a dead wall is passed over and the walk
                    // goes on to later nodes.
                    if(!wall.IsDead())
                    {
                        if(m_possibleNextTarget!=null && !m_possibleNextTarget.IsWall())
                            m_originalNonWallTarget = m_possibleNextTarget;
                        SetupPossibleNextTarget(wall);
                        foundAWall = true;
                        nodeWhereWallIsDiscovered = node;
                        break;
                    }
                }
            }
        }

        if(foundAWall)
        {
            // The path now ends at a wall rather than the requested position, so the exact final
            // position must not replace the last waypoint.
            m_forceFinalPosition = false;
            m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                        nodeWhereWallIsDiscovered.parent.worldX, nodeWhereWallIsDiscovered.parent.worldY, EvaluateIfWallOnPath_Default, true);
        }
        else
        {
            // The path has no live wall in the way, so the waypoints are built from this same
            // node.
            OnPathFoundWithNoWall(searcher, targetNode);
        }
    }

    private void EvaluatePathToNewTarget(FloodSearcher searcher, FloodNode node)
    {
        if(__Hitfix0_EvaluatePathToNewTarget!=null)
        {
            __Hitfix0_EvaluatePathToNewTarget(this, searcher, node);
            return;
        }
        // Forwards to whichever strategy callback was chosen last. Something must have set it
        // before a search reaches here.
        EvaluatePathToNewTargetCall(searcher, node);
    }

    private void EvaluatePathToNewTarget_BatteringRam(FloodSearcher searcher, FloodNode node)
    {
        if(__Hitfix0_EvaluatePathToNewTarget_BatteringRam!=null)
        {
            __Hitfix0_EvaluatePathToNewTarget_BatteringRam(this, searcher, node);
            return;
        }
        // Adopt the searcher this callback runs on, so later Search calls and SearchDone use it.
        m_searcher = searcher;

        // Each check ends the battle and returns when its value is null and the check is enabled.
        // Otherwise the method carries on.
        if (TargetSelectorNullCheckFail(searcher, m_searcher, "searcher") ||
            TargetSelectorNullCheckFail(searcher, ec, "ec")) return;

        if (ec.IsDead())
        {
            SearchDone(TargetSelectorSearchResult.GetOne());
            return;
        }

        if (TargetSelectorNullCheckFail(searcher, m_possibleNextTarget, "m_possibleNextTarget"))
            return;

        if (m_possibleNextTarget.IsDead())
        {
            SearchDone(TargetSelectorSearchResult.GetOne());
            return;
        }

        if (TargetSelectorNullCheckFail(searcher, node, "node")) return;

        // Only a node that a cost function marked as a non-wall building is looked at. Other nodes
        // return without action, and the search is left running.
        if (node.building && !node.wall)
        {
            if (TargetSelectorNullCheckFail(searcher, m_world, "world")) return;
            var building = m_world.GetBuildsOfType(node.worldX, node.worldY, TagEnum.attackable);
            if (TargetSelectorNullCheckFail(searcher, building, "attackables")) return;
            if (building.Count > 0)
            {
                foreach (var b in building)
                {
                    if (TargetSelectorNullCheckFail(searcher, b,"attackable")) break;
                    if (TargetSelectorNullCheckFail(searcher, m_buildingsToIgnore, "m_buildingsToIgnore")) break;
                    // The first attackable on the tile that is not ignored decides the outcome,
                    // and the loop breaks after acting on it.
                    if (!m_buildingsToIgnore.Contains(b))
                    {
                        // A different live, static building lies on the way. It replaces the
                        // current target, which is taken off the ignore list, and a search to this
                        // node runs with this callback again.
                        if (m_possibleNextTarget != b && !b.IsDead() && !b.Moves()) // check if dead
                        {
                            m_buildingsToIgnore.Remove(m_possibleNextTarget);
                            SetupPossibleNextTarget(b);
                            
                            m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                                            node.worldX, node.worldY, EvaluatePathToNewTarget_BatteringRam, true);
                            break;
                        }
                        else if (m_possibleNextTarget == b)
                        {
                            // making sure wall is taken in focus before target. 
                            m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                                                 node.worldX, node.worldY, EvaluateIfWallOnPath_BatteringRam, true);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Default strategy: decides from each reported node whether a path should be built to it, and
    /// which search checks it for walls.
    /// </summary>
    private void EvaluatePathToNewTarget_Default(FloodSearcher searcher, FloodNode node)
    {
        if(__Hitfix0_EvaluatePathToNewTarget_Default!=null)
        {
            __Hitfix0_EvaluatePathToNewTarget_Default(this, searcher, node);
            return;
        }
        m_searcher = searcher;
        // m_possibleNextTarget is used without a null check, so a target must be set before this
        // runs. FindPath, which leaves it null, uses EvaluatePathToPosition instead.
        if(m_possibleNextTarget.IsDead())
        {
            SearchDone(TargetSelectorSearchResult.GetOne());
            return;
        }
        if(node == null)
        {
            Debug.LogError("no path to target: " + m_possibleNextTarget.entityId);
            SearchDone(TargetSelectorSearchResult.GetOne());
            return;
        }

        float distToTargetFromFloodNode;
        float distToTarget;
        Vector3 fromPosition = ec.isobody.position;
        Vector3 toTargetPosition = m_possibleNextTarget.isobody.position;

        // Moving targets are measured to their centre, and static ones to their boundary, so a
        // large building counts as reached at its edge.
        if(m_possibleNextTarget.Moves())
        {
            distToTargetFromFloodNode = Vector3.Distance(toTargetPosition, Util.WorldToGame(node.worldX, node.worldY));
            distToTarget = Vector3.Distance(toTargetPosition, fromPosition);
        }
        else
        {
            distToTargetFromFloodNode = Util.GetDistanceFromObjectBoundry(m_possibleNextTarget, Util.WorldToGame(node.worldX, node.worldY));
            distToTarget = Util.GetDistanceFromObjectBoundry(m_possibleNextTarget, fromPosition);
        }
        bool isInAttackBand = false;
        // In range from where the troop stands. A ranged unit needs nothing more, but a melee unit
        // also needs line of sight.
        if(distToTarget < troop.attackRadius)
        {
            if(ec.IsRangedUnit())
                isInAttackBand = true;
            else if(Util.HasLineOfSight(ec.isobody.position, m_possibleNextTarget))
                isInAttackBand = true;
        }

        if(isInAttackBand)
        {
            // No path is needed; the result carries only the target.
            SearchDone(TargetSelectorSearchResult.GetOne(m_possibleNextTarget));
        }
        else if(ec.IsRangedUnit() && distToTargetFromFloodNode < troop.attackRadius)
        {
            // The returned cost is discarded. The call sets the node's flags (blocked, wall,
            // building and so on) as the cost function does.
            GetFloodSearchGridCost(node, false);
            m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                node.worldX, node.worldY, EvaluateIfWallOnPath_Default, true);
        }
        else if(m_forceTarget && m_possibleNextTarget.Moves() || m_possibleNextTarget.entityId == TagEnum.caravan_loot)
        {
            // Here only the exact destination tile starts a path. Any other node returns, leaving
            // the search running.
            if((int)m_targetWorldPosition.x == node.worldX && (int)m_targetWorldPosition.y == node.worldY)
            {
                GetFloodSearchGridCost(node, false);
                m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                    node.worldX, node.worldY, EvaluateIfWallOnPath_Default, true);
            }
            return;
        }
        else if(node.blocked && !node.wall)
        {
            // A blocked non-wall tile is pathed to only if it holds the live current target.
            var attackable = m_world.GetBuildsOfType(node.worldX, node.worldY, TagEnum.attackable);
            foreach (var p in attackable)
            {
                if (!p.IsDead() && m_possibleNextTarget == p) 
                {
                    GetFloodSearchGridCost(node, false);
                    m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                        node.worldX, node.worldY, EvaluateIfWallOnPath_Default, true);
                    break;
                }
            }
        }
        else if(m_forceTarget && node.wall)
        {
            // A forced wall target: the first wall on the tile is checked, and a path is built
            // only when that wall is the target.
            var buildings = m_world.GetBuildsOfType(node.worldX, node.worldY, TagEnum.wall);
            foreach(var building in buildings)
            {
                if(building.IsWall())
                {
                    EntityController wall = building;
                    if(m_possibleNextTarget == wall)
                        m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                            node.worldX, node.worldY, EvaluateIfWallOnPath_Default, true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Used by FindPath. Nothing happens until the reported node is the destination tile; then a
    /// path to it is searched and checked for walls.
    /// </summary>
    private void EvaluatePathToPosition(FloodSearcher searcher, FloodNode node)
    {
        if(__Hitfix0_EvaluatePathToPosition!=null)
        {
            __Hitfix0_EvaluatePathToPosition(this, searcher, node);
            return;
        }
        m_searcher = searcher;
        if(node.worldX == (int)m_targetWorldPosition.x && node.worldY == (int)m_targetWorldPosition.y)
        {
            m_searcher.Search((int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                node.worldX, node.worldY, EvaluateIfWallOnPath_Default, true); 
        }
    }

    /// <summary> Finds a path to a location...  </summary>
    public void FindPath(Vector3 toPosition, System.Action<TargetSelectorSearchResult> OnComplete)
    {
        if(__Hitfix0_FindPath!=null)
        {
            __Hitfix0_FindPath(this, toPosition, OnComplete);
            return;
        }
        
        // A plain move uses the default strategy and clears the target. OnPathFoundWithNoWall then
        // skips its range checks and keeps every non-wall node.
        EvaluatePathToNewTargetCall = EvaluatePathToNewTarget_Default;
        GetFloodSearchGridCostCall = GetFloodSearchGridCost_Default;
        m_possibleNextTargetDistance = 1f;
        m_possibleNextTarget = null;
        m_forceFinalPosition = false;
        
        m_onComplete = OnComplete;
        m_isSearching = true;
        m_fromPosition = ec.isobody.position;
        m_finalPosition = toPosition;
        // This replaces the false set just above. The last waypoint will be the exact toPosition
        // rather than the centre of its tile.
        m_forceFinalPosition = true;

        m_targetWorldPosition = Util.GetWorldCoordinatesOfPosition(toPosition);
        m_startWorldPosition = Util.GetWorldCoordinatesOfPosition(m_fromPosition);

        FloodSearchManager.Search(ec, (int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
                (int)m_targetWorldPosition.x, (int)m_targetWorldPosition.y, EvaluatePathToPosition);
        
    }

    /// <summary> Finds a path to a specific target. </summary>
    public void FindPathToTarget(EntityController target, System.Action<TargetSelectorSearchResult> OnComplete)
    {
        if(__Hitfix0_FindPathToTarget!=null)
        {
            __Hitfix0_FindPathToTarget(this, target, OnComplete);
            return;
        }
        
        m_forceFinalPosition = false;
        EvaluatePathToNewTargetCall = EvaluatePathToNewTarget_Default;
        GetFloodSearchGridCostCall = GetFloodSearchGridCost_Default;
        SetupPossibleNextTarget(target);
        // Always forced, so EvaluatePathToNewTarget_Default starts a path only from the target's
        // tile when the target moves.
        m_forceTarget = true;
        FindTargetAndPath(ec.isobody.position, target.isobody.position, OnComplete);
    }

    /// <summary>
    /// Unlike FindPathToTarget, this overload leaves the strategy delegates as they are.
    /// </summary>
    public void FindTargetAndPath(EntityController target, System.Action<TargetSelectorSearchResult> OnComplete)
    {
        if(__Hitfix0_FindTargetAndPath!=null)
        {
            __Hitfix0_FindTargetAndPath(this, target, OnComplete);
            return;
        }
        
        m_forceFinalPosition = false;
        SetupPossibleNextTarget(target);
        // Only a moving target is forced, since a static one can be reached from any tile within
        // range.
        if(target.Moves())
        {
            m_forceTarget = true;
        }
        else
        {
            m_forceTarget = false;
        }
        FindTargetAndPath(ec.isobody.position, target.isobody.position, OnComplete);
    }

    /// <summary> Finds a path to a new target between the two positions. </summary>
    public void FindTargetAndPath(Vector3 fromPosition, Vector3 toPosition, System.Action<TargetSelectorSearchResult> OnComplete)
    {
        if(__Hitfix1_FindTargetAndPath!=null)
        {
            __Hitfix1_FindTargetAndPath(this, fromPosition, toPosition, OnComplete);
            return;
        }
        
        m_onComplete = OnComplete;
        m_isSearching = true;
        m_fromPosition = fromPosition;
        m_targetWorldPosition = Util.GetWorldCoordinatesOfPosition(toPosition);
        m_startWorldPosition = Util.GetWorldCoordinatesOfPosition(m_fromPosition);

        // A start tile coded as wall is moved to a neighbour from
        // Util.FindClosestNonDiagonalGridSquare. m_fromPosition keeps the original position.
        if (World.CheckCodeBit(m_world.GetCodes((int)m_startWorldPosition.x, (int)m_startWorldPosition.y), World.GridCode.Wall))
            // If we are standing on a wall the search then only our tile is open!
            m_startWorldPosition = Util.FindClosestNonDiagonalGridSquare(ec, m_startWorldPosition);

        // The flood search runs through FloodSearchManager, keyed by this troop's entity. Reset
        // clears it with ClearEntityRequests.
        FloodSearchManager.Search(ec, (int)m_startWorldPosition.x, (int)m_startWorldPosition.y,
           (int)m_targetWorldPosition.x, (int)m_targetWorldPosition.y, EvaluatePathToNewTarget);
    }

    /// <summary> Returns the exact movement cost of a grid node. </summary>
    public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
    {
        if(__Hitfix0_GetFloodSearchGridCost!=null)
        {
            return __Hitfix0_GetFloodSearchGridCost(this, node, isDiagonal);
        }
        
        // The result depends on the last strategy chosen.
        return GetFloodSearchGridCostCall(node, isDiagonal);
    }

    private int GetFloodSearchGridCost_BatteringRam(FloodNode node, bool isDiagonal)
    {
        if(__Hitfix0_GetFloodSearchGridCost_BatteringRam!=null)
        {
            return __Hitfix0_GetFloodSearchGridCost_BatteringRam(this, node, isDiagonal);
        }
        
        // Battering-ram costs: walls get cheaper as more attackers work on them, and open and
        // partial tiles cost the base.
        int currentCodes = m_world.GetCodes(node.worldX, node.worldY);
        int cost = GlobalVars.BASE_MOVE_COST;

        if (World.CheckCodeBit(currentCodes, World.GridCode.Expansion))
        {
            node.expansion = true;
            // Expansion tiles are checked first, so a tile that is also wall-coded costs ×3 and is
            // not marked as a wall.
            cost *= 3;
        }
        else if (World.CheckCodeBit(currentCodes, World.GridCode.Wall) || World.CheckCodeBit(currentCodes, World.GridCode.Gate))
        {
            // A tile still coded as wall with no wall on it costs the same as open ground, as in
            // GetWallOrGateCost.
            EntityController wall;
            if (m_world.TryGetOneOfType(out wall, node.worldX, node.worldY, TagEnum.wall))
            {
                // we dont want to limit it to 2 attackers. 
                cost *= 5/(wall.wallAttackerCount + 1);
                node.wall = true;
            }
        }
        else if (World.CheckCodeBit(currentCodes, World.GridCode.Building))
        {
            node.building = true;
            EntityController building = m_world.GetBuildsOfType(node.worldX, node.worldY, TagEnum.building)[0];
            // The troop's current target is not a building to avoid. Its tile costs the base and
            // loses the building flag, so EvaluatePathToNewTarget_BatteringRam ignores it.
            if (building == troop.GetCurrentTarget())
            {
                cost *= 1;
                node.building = false;
            }
            else if (World.CheckCodeBit(currentCodes, World.GridCode.PartialBlocked))
            {
                cost *= 1;
                node.partial = true;
            }
            else
            {
                cost *= 10;
            }
        }
        else
        {
            cost *= 1;
        }

        // For example, with a base of 10: a partial tile on a diagonal costs (int)(10×3.1423)=31,
        // and an open diagonal costs 11.
        if (isDiagonal)
        {
            // higher cost for battering ram on diagonal moves.
            if (node.partial)
                return (int)(cost * 3.1423f);
            else
                return (int)(cost * 1.1423f);
        }
        else
        {
            return cost;
        }
    }

    private int GetFloodSearchGridCost_Default(FloodNode node, bool isDiagonal)
    {
        if(__Hitfix0_GetFloodSearchGridCost_Default!=null)
        {
            return __Hitfix0_GetFloodSearchGridCost_Default(this, node, isDiagonal);
        }
        
        int currentCodes = m_world.GetCodes(node.worldX, node.worldY);
        int cost = GlobalVars.BASE_MOVE_COST;

        // The blocked flag is set apart from the cost branches, so it combines with any of them.
        if (World.CheckCodeBit(currentCodes, World.GridCode.Blocked))
        {
            node.blocked = true;
        }

        // Only one branch applies, in the order expansion, gate, wall, building, open. A tile
        // coded as both gate and wall is costed as a gate.
        if (World.CheckCodeBit(currentCodes, World.GridCode.Expansion))
        {
            node.expansion = true;
            cost *= 2;
        }
        else if (World.CheckCodeBit(currentCodes, World.GridCode.Gate))
        {
            node.gate = true;
            cost *= GetWallOrGateCost(node, TagEnum.gate_base);
        }
        else if (World.CheckCodeBit(currentCodes, World.GridCode.Wall))
        {
            cost *= GetWallOrGateCost(node, TagEnum.wall);
        }
        else if (World.CheckCodeBit(currentCodes, World.GridCode.Building))
        {
            node.building = true;
            if (World.CheckCodeBit(currentCodes, World.GridCode.PartialBlocked))
            {
				//make sure space in the middle (between tower and building) is also usable
                if (ec.isobody.box.x < 2 )
                    cost *= 1;
                else
                    cost *= 5;
                node.partial = true;
            }
            else
            {
                // Fully occupied building tiles cost ×10, which steers paths around buildings that
                // are not targeted.
                cost *= 10;
            }
        }
        else
        {
            cost *= 1;
        }

        if (isDiagonal)
        {
            // With a base of 10, a diagonal partial tile costs (int)(10×1.1423×2)=22 for a narrow
            // unit and 114 for a wide one.
            if (node.partial)
                return (int)(cost * 1.1423f * 2);
            else
                return (int)(cost * 1.1423f);
        }
        else
        {
            return cost;
        }
    }

    /// <summary>
    /// Returns a multiplier for a wall or gate tile and marks the node as a wall. If the tile has
    /// no entity of that type, it returns 1 and the tile costs the same as open ground.
    /// </summary>
    private int GetWallOrGateCost(FloodNode node, TagEnum type)
    {
        if(__Hitfix0_GetWallOrGateCost!=null)
        {
            return __Hitfix0_GetWallOrGateCost(this, node, type);
        }
        
        EntityController m_wall = null;
        var cost = 1;
        if (m_world.TryGetOneOfType(out m_wall, node.worldX, node.worldY, type))
        {

            float distanceFromWallMultiplier;
            // The wall's cost grows with the distance to the target and the troop's speed, so a
            // wall is less attractive when the target is far.
            if (m_possibleNextTargetDistance <= 1)
                distanceFromWallMultiplier = 1;
            else
                distanceFromWallMultiplier = UnityEngine.Mathf.Pow(m_possibleNextTargetDistance, .75f) * UnityEngine.Mathf.Sqrt(ec.isobody.speed);

            int wallMultiplier;
            // Example: distance 16 and speed 4 give 16^0.75×√4=16. A ranged unit with no other
            // attackers gets 10×16/1=160, clamped to 15. A melee unit at distance 1 with 3
            // attackers gets max(2, 5/4)=2.
            if (ec.IsRangedUnit())
                wallMultiplier = (int)UnityEngine.Mathf.Max(2, 10 * distanceFromWallMultiplier/(m_wall.wallAttackerCount + 1));
            else
                wallMultiplier = (int)UnityEngine.Mathf.Max(2, 5 * distanceFromWallMultiplier / (m_wall.wallAttackerCount + 1));
            // The result always lies between 2 and 15.
            if (wallMultiplier > 15)
                wallMultiplier = 15;

            cost *= wallMultiplier;
            node.wall = true;
        }
        return cost;
    }

    /// <summary> returns true if soldier is searching for a new target or a target from it's current position... </summary>
    public bool IsSearching()
    {
        if(__Hitfix0_IsSearching!=null)
        {
            return __Hitfix0_IsSearching(this);
        }
        
        
        return m_isSearching;
    }

    /// <summary>
    /// Builds the waypoint list from the start toward the target node. It stops at the first node
    /// from which the target can be attacked, and includes that node.
    /// </summary>
    private void OnPathFoundWithNoWall(FloodSearcher searcher, FloodNode targetNode)
    {
        if(__Hitfix0_OnPathFoundWithNoWall!=null)
        {
            __Hitfix0_OnPathFoundWithNoWall(this, searcher, targetNode);
            return;
        }
        if (m_possibleNextTarget != null && m_possibleNextTarget.IsDead())
        {
            Debug.Log("FINISHED PATH DEAD");
            SearchDone(TargetSelectorSearchResult.GetOne());
            return;
        }

        List<Vector3> nodePositions = new List<Vector3>();
        List<EntityController> gates = new List<EntityController>();
        List<FloodNode> nodes = new List<FloodNode>();
        for (FloodNode node = targetNode; node != null; node = node.parent)
            nodes.Add(node);
        nodes.Reverse();
        foreach(FloodNode node in nodes)
        {
            Vector3 posOfNode = Util.WorldToGame(node.worldX, node.worldY);
            bool isInAttackRange = false;

            // With no target, as after FindPath, nothing is in range, so the whole path is walked.
            if(m_possibleNextTarget!=null)
            {
                float distToTarget;
                if(m_possibleNextTarget.Moves())
                    distToTarget = Vector3.Distance(posOfNode, m_possibleNextTarget.isobody.position);
                else
                    distToTarget = Util.GetDistanceFromObjectBoundry(m_possibleNextTarget.GetBounds().extents.x, m_possibleNextTarget.isobody.position, posOfNode);

                if(distToTarget < troop.attackRadius)
                {
                    if(ec.IsRangedUnit())
                        isInAttackRange = true;
                    else
                    {
                        bool foundLOS;
                        // A melee unit needs line of sight. It is checked to the centre of a
                        // moving target and to the entity itself for a static one.
                        if(m_possibleNextTarget.Moves())
                            foundLOS = Util.HasLineOfSight(posOfNode, m_possibleNextTarget.isobody.position);
                        else
                            foundLOS = Util.HasLineOfSight(posOfNode, m_possibleNextTarget);
                        if
                            (foundLOS)
                            isInAttackRange =  true;
                    }
                }
            }

            // Gates on the path are collected and returned in the result.
            if (node.gate)
                gates.Add(Main.GetInstance().GetWorld().GetBuildsOfType(node.worldX, node.worldY, TagEnum.gate_base)[0]);

            // Wall nodes give no waypoint, but they can still end the loop when in attack range.
            if(!node.wall)
            {
                if(node.partial)
                {
                    float x = 0;
                    float y = 0;     
                    // Partly blocked tiles are shifted by their grid offset, so the waypoint lands
                    // in the open part of the tile.
                    Util.GetPositionOffset(node.worldX, node.worldY, out x, out y);
                    if(x != 0 || y != 0)
                    {
                        posOfNode.x += x;
                        posOfNode.y += y;
                    }
                }
                nodePositions.Add(posOfNode);
            }

            if(isInAttackRange)
            {
                break;
            }

        }

        if(m_forceFinalPosition)
        {
            // FindPath's exact destination replaces the centre of the last tile, which lets the
            // troop stop off the grid centre.
            nodePositions[nodePositions.Count - 1] = m_finalPosition;
        }
        // The result carries the first non-wall target as well as the current one, which may be a
        // wall found on the way.
        SearchDone(TargetSelectorSearchResult.GetOne(m_originalNonWallTarget,
            m_possibleNextTarget, nodePositions, gates));
    }

    /// <summary>
    /// Abandons any search: it clears this troop's queued flood requests and all target state. The
    /// strategy delegates keep their values.
    /// </summary>
    public void Reset()
    {
        if(__Hitfix0_Reset!=null)
        {
            __Hitfix0_Reset(this);
            return;
        }
        
        m_possibleNextTargetDistance = 1;
        m_buildingsToIgnore.Clear();
        m_forceFinalPosition = false;
        FloodSearchManager.ClearEntityRequests(ec);
        m_possibleNextTarget = null;
        m_originalNonWallTarget = null;
        m_isSearching = false;
        m_onComplete = null;
        m_forceTarget = false;
    }

    /// <summary> Start looking for a target. If it finds a result, the action OnComplete is called with the TargetSelectorSearchResult. </summary>
    public void Search(System.Action<TargetSelectorSearchResult> OnComplete)
    {
        if(__Hitfix0_Search!=null)
        {
            __Hitfix0_Search(this, OnComplete);
            return;
        }

        EntityController target = null;

        // Troops preferring defenders skip the preferred-target pick, so they go straight to
        // PickTarget.
        if (ec.GetPreferredTarget() != TagEnum.defender)
        {
            target = Util.PickPreferredTarget(ec);
        }
        
        if(target != null)
        {
            // A battering ram uses the ram strategy only until it has used its skill; after that
            // it paths like any other troop.
            if (ec.entityId == TagEnum.batteringram && !ec.HasUsedBatteringRamSkill())
            {
                UseBatteringRamStrategy();
            }   
            else
            {
                UseDefaultStrategy();
            }
            FindTargetAndPath(target, OnComplete);
        }
        else
        {
            // When no preferred target is found, any target is used, always with the default
            // strategy.
            target = Util.PickTarget(ec);
            // If no target is found at all, no search starts and OnComplete is never called.
            if(target != null)
            {
                UseDefaultStrategy();
                FindTargetAndPath(target, OnComplete);
            }
        }
    }

    private void SearchDone(TargetSelectorSearchResult searchResult)
    {
        if(__Hitfix0_SearchDone!=null)
        {
            __Hitfix0_SearchDone(this, searchResult);
            return;
        }
        // The searcher is stopped, pooled and nulled before the callback runs, so the callback can
        // start a new search on this instance.
        m_isSearching = false;
        m_searcher.StopSearch();
        FloodSearcher.PutOneBack(m_searcher); // put the searcher into the list of available searchers

        m_searcher = null;
        if (m_onComplete != null)
            m_onComplete(searchResult);
    }

    /// <summary>
    /// Sets the current target and, unless it is null, refreshes the distance that
    /// GetWallOrGateCost uses. A null target keeps the previous distance.
    /// </summary>
    void SetupPossibleNextTarget(EntityController nextTarget)
    {
        if(__Hitfix0_SetupPossibleNextTarget!=null)
        {
            __Hitfix0_SetupPossibleNextTarget(this, nextTarget);
            return;
        }
        m_possibleNextTarget = nextTarget;
        if(m_possibleNextTarget != null)
        {
            if(m_possibleNextTarget.Moves())
                m_possibleNextTargetDistance = Vector3.Distance(m_possibleNextTarget.isobody.position, ec.isobody.position);
            else
                m_possibleNextTargetDistance = Util.GetDistanceFromObjectBoundry(m_possibleNextTarget, ec);
        }
    }

    /// <summary>
    /// Returns true when a null was found and the battle was ended, and callers then return or
    /// break. The checks run only when GlobalVars.ENABLE_TARGET_SELECTOR_NULL_CHECK_FAIL is set and
    /// no replay is running; otherwise it returns false and nulls pass through.
    /// </summary>
    bool TargetSelectorNullCheckFail(FloodSearcher searcher, System.Object obj, string misc)
    {
        if(__Hitfix0_TargetSelectorNullCheckFail!=null)
        {
            return __Hitfix0_TargetSelectorNullCheckFail(this, searcher, obj, misc);
        }
        
        if (GlobalVars.ENABLE_TARGET_SELECTOR_NULL_CHECK_FAIL && !Main.GetInstance().IsInReplay())
        {
            if (searcher == null)
            {
                // A null searcher is reported before obj is even looked at.
                DBG.Log("NULL CHECK FAIL (forcing battle end): <searcher>",DBG.LogSeverity.ERROR);
                Main.GetInstance().battleMgr.FinishBattle(true);
                return true;
            }
            else if (obj == null)
            {
                DBG.Log("NULL CHECK FAIL (forcing battle end): " + misc, DBG.LogSeverity.ERROR);
                searcher.StopSearch();
                Main.GetInstance().battleMgr.FinishBattle(true);
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Switches both strategy slots together: battering-ram target evaluation and battering-ram
    /// tile costs.
    /// </summary>
    public void UseBatteringRamStrategy()
    {
        if(__Hitfix0_UseBatteringRamStrategy!=null)
        {
            __Hitfix0_UseBatteringRamStrategy(this);
            return;
        }
        EvaluatePathToNewTargetCall = EvaluatePathToNewTarget_BatteringRam;
        GetFloodSearchGridCostCall = GetFloodSearchGridCost_BatteringRam;
    }

    /// <summary>
    /// Restores both strategy slots to the default pair.
    /// </summary>
    public void UseDefaultStrategy()
    {
        if(__Hitfix0_UseDefaultStrategy!=null)
        {
            __Hitfix0_UseDefaultStrategy(this);
            return;
        }
        
        EvaluatePathToNewTargetCall = EvaluatePathToNewTarget_Default;
        GetFloodSearchGridCostCall = GetFloodSearchGridCost_Default;
    }

    #endregion
}
