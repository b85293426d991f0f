/*
 * Static world helpers on the partial Util class. They cover building and troop placement tests,
 * combat range and line-of-sight checks, a road connectivity search, random points on edges and in
 * open cells, requirement lookups from upgrade configs, and camera, sprite and effect helpers.
 * Most grid tests turn a map position into a cell with GamePosToWorldPosX/Y, read that cell's
 * codes and entities, and use WorldToGame to map back. SetWorld must run before any method that
 * reads m_world. The requirement lookups share DeltaAmount, FirstLevelAbove and LevelAmount, which
 * sum non-persistent deltas over a list of UpgradeConfig levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public static partial class Util
{
    /// <summary>Sides of an expansion plot: Up is +x, Down -x, Left +y, Right -y in world cells.</summary>
    public enum ExpansionSide
    {
        /// <summary>
        /// GetOpenExpansionSides tests and adds the sides in this order: Up, Left, Down, Right.
        /// </summary>
        Up,
        Left,
        Down,
        Right
    }

    /// <summary>Outcome of a drop test. Spell code names a successful drop CanPlace, input code Success.</summary>
    public enum TroopDropResult
    {
        Success,
        /// <summary>
        /// CanPlace is given Success's value 0, so the two names compare equal. NoTroopZone follows
        /// as 1 and OutOfBounds as 2.
        /// </summary>
        CanPlace = Success,
        NoTroopZone,
        OutOfBounds
    }

    public class LineWalkInfo
    {
    }

    /// <summary>
    /// RandomNoise draws from -0.25 to 0.25, so AddNoiseToPath moves an inner point at most that
    /// far on x and, separately, on y.
    /// </summary>
    private const float PATH_NOISE = 0.25f;
    /// <summary>
    /// Each partial-block code shifts the offset by this much. Opposite codes on one axis cancel to
    /// 0.
    /// </summary>
    private const float PARTIAL_OFFSET = 0.25f;

    /// <summary>
    /// The grid that every placement, range and random-cell helper reads. SetWorld sets it, and all
    /// callers share it.
    /// </summary>
    private static World m_world;
    private static bool m_fixingRoadLevels;
    /// <summary>
    /// A scratch list for BuildingPlacementAllowed. Each call clears it and refills it, so it holds
    /// the last call's entries until the next call.
    /// </summary>
    private static List<EntityController> m_buildingsOfType = new List<EntityController>();
    /// <summary>
    /// The FollowEntity coroutine that is running, or null. CameraFollowEntity stops it before
    /// starting another, and FollowEntity clears it when it ends.
    /// </summary>
    private static Coroutine m_cameraFollow;

    /// <summary>
    /// Builds one entity from a saved dictionary and appends it to list. Data that is null or lacks
    /// entityId is skipped without a log.
    /// </summary>
    private static void AddEntityFromData(List<EntityController> list, Dictionary<string, object> data, PlayerModel pm)
    {
        if (data == null || !data.ContainsKey("entityId"))
        {
            return;
        }
        TagEnum tag = Tag.GetTagFromString((string)data["entityId"]);
        // A tag of 0 means no entity: a warning is logged and nothing is added.
        if (tag == 0)
        {
            DBG.Log("Null object in world data detected", DBG.LogSeverity.WARN);
            return;
        }
        list.Add(GameObjectFactory.CreateEntityByConfig(tag, pm, data));
    }

    /// <summary>
    /// Returns a new list and leaves the input unchanged. forBattle switches to the battle random
    /// functions. A path of two points comes back with both points unmoved; with three points only
    /// the middle one moves.
    /// </summary>
    public static List<Vector3> AddNoiseToPath(List<Vector3> path, bool forBattle = false)
    {
        if (path == null)
        {
            return null;
        }
        List<Vector3> noisy = new List<Vector3>(path.Count);
        for (int i = 0; i < path.Count; i++)
        {
            // Vector3 is a struct, so p is a copy and changing it leaves path[i] as it was.
            Vector3 p = path[i];
            // The ends stay put; the points between move up to a quarter cell, so they stay in
            // the cell the search found.
            if (i > 0 && i < path.Count - 1)
            {
                p.x += RandomNoise(forBattle);
                p.y += RandomNoise(forBattle);
            }
            noisy.Add(p);
        }
        return noisy;
    }

    public static EntityController AddTroopToSimulation(EntityController barracks, TagEnum troop, TroopCampHelper.MethodToFormation methodToFormation, bool addToTroopCamp = true, EntityController spawnPoint = null)
    {
        // Returns null when there is no barracks or when the factory creates nothing. In that case
        // nothing is added to the simulation or the camp.
        if (barracks == null)
        {
            return null;
        }
        EntityController troopEc = GameObjectFactory.CreateEntityByConfig(troop, barracks.pm);
        if (troopEc == null)
        {
            return null;
        }
        // A stored troop level of 0 or less still gives a level 1 troop.
        troopEc.SetLevel(Mathf.Max(1, barracks.pm.GetTroopLevel(troop)));
        // Without a spawn point, bottomHalfOnly true keeps the start on the low-x or low-y edge of
        // the barracks base, drawn from the non-battle random source.
        Vector3 start = spawnPoint != null ? spawnPoint.isobody.GetBaseCenter() : GetRandomOnBoundsEdge(barracks.isobody.GetBaseBounds(), true);
        // The position is set before AddToSimulation, so the troop is already at its start when it
        // joins the simulation.
        troopEc.ForcePosition(start);
        Main.GetInstance().AddToSimulation(troopEc);
        if (addToTroopCamp)
        {
            barracks.AddTroop(troop);
            // SNAP puts the troop into the camp without walking and moves it into formation at
            // once. Any other method passes walk = (method is not NULL) to AddTroopToCamp.
            if (methodToFormation == TroopCampHelper.MethodToFormation.SNAP)
            {
                barracks.AddTroopToCamp(troopEc, false);
                barracks.MoveTroopToFormation(troopEc, methodToFormation);
            }
            else
            {
                // The camp walks the troop into formation on its next fixed update.
                barracks.AddTroopToCamp(troopEc, methodToFormation != TroopCampHelper.MethodToFormation.NULL);
            }
        }
        return troopEc;
    }

    /// <summary>Angle at b between the lines to a and to c, in radians, on the ground plane.</summary>
    public static float AngleBetweenPoints(Vector3 a, Vector3 b, Vector3 c)
    {
        Vector2 ba = new Vector2(a.x - b.x, a.y - b.y);
        Vector2 bc = new Vector2(c.x - b.x, c.y - b.y);
        // If either line has zero length there is no angle, and 0 is returned instead of dividing
        // by zero.
        float magnitudes = ba.magnitude * bc.magnitude;
        if (magnitudes <= 0f)
        {
            return 0f;
        }
        // The clamp stops rounding from pushing the cosine past ±1, where Acos gives NaN. Example:
        // a (1,0), b (0,0), c (0,1) gives a dot product of 0, so the angle is π/2.
        return (float)Math.Acos(Mathf.Clamp(Vector2.Dot(ba, bc) / magnitudes, -1f, 1f));
    }

    public static void ApplyToHierarchy(Transform root, Action<Transform> action)
    {
        // Depth first, each parent before its children, with root first. childCount is read again
        // on each loop, so children that action adds to a node are visited too.
        action(root);
        for (int i = 0; i < root.childCount; i++)
        {
            ApplyToHierarchy(root.GetChild(i), action);
        }
    }

    public static GuitarPickController AttachGuitarpickToGameObject(EntityController entityController, GuitarPick.Icon icon)
    {
        GuitarPick pick = GuitarPick.InstantiateGuitarPick(entityController, icon);
        entityController.GetOverlayComponent().addGuitarPick(pick.GameObject);
        GuitarPickController controller = pick.GameObject.GetComponent<GuitarPickController>();
        // Callers always get a controller back, even when the pick's object came without one.
        if (controller == null)
        {
            controller = pick.GameObject.AddComponent<GuitarPickController>();
        }
        return controller;
    }

    /// <summary>A range circle under the entity; callers scale it by range / 3.5 and show it.</summary>
    public static GameObject AttachRangeRadiusToGameObject(EntityController ec)
    {
        // Without a range_radius image in the config, an empty object is created. Either way it
        // ends up with a tk2dSprite, so callers can scale and tint it the same way.
        GameObject radius = Main.gameConfig.images.ContainsKey("range_radius") ? GameObjectFactory.createSpriteByConfig("range_radius") : new GameObject("range_radius");
        if (radius.GetComponent<tk2dSprite>() == null)
        {
            radius.AddComponent<tk2dSprite>();
        }
        // Parent resets local position, rotation and scale, so the z offset has to be set after
        // it.
        Parent(radius, ec.display.display);
        // Behind the entity's own sprites.
        radius.transform.localPosition = new Vector3(0f, 0f, 10f);
        return radius;
    }

    public static bool AttackerGridRangeCheck(EntityController target, EntityController attacker)
    {
        // The grid variant: range is counted in whole cells, from the attacker's cell to the
        // nearest cell of the target's footprint, using the radius the attacker has against this
        // target.
        return GridRangeCheck(attacker.GetAttackRadius(target), attacker.isobody.position, target);
    }

    /// <summary>
    /// A moving target is in range by centre distance, a standing one by the distance from the
    /// attacker to the edge of its footprint.
    /// </summary>
    public static bool AttackerRangeCheck(EntityController target, EntityController attacker, float attackRadius)
    {
        // A null on either side counts as out of range.
        if (target == null || attacker == null)
        {
            return false;
        }
        // Example: a standing target at (10,10) with half-width 1.5 and an attacker at (13,10)
        // give 3 − 1.5 = 1.5, which is in range for radius 2.
        return DistanceToTarget(target, attacker.isobody.position) <= attackRadius;
    }

    /// <summary>With air set the test is made on the ground plane, so a flyer's height does not count.</summary>
    public static bool AttackerRangeCheck(EntityController target, EntityController attacker, float attackRadius, bool air)
    {
        // Without air this is the plain check. A null entity also goes there, and that check
        // answers false.
        if (!air || target == null || attacker == null)
        {
            return AttackerRangeCheck(target, attacker, attackRadius);
        }
        Vector3 from = V2D(attacker.isobody.position);
        // For a standing target only the attacker needs flattening, because the boundary distance
        // already reads only x and y.
        float distance = target.Moves() ? Vector3.Distance(V2D(target.isobody.position), from) : GetDistanceFromObjectBoundry(target, from);
        return distance <= attackRadius;
    }

    private static TagEnum BlessingParticle(TagEnum boostType)
    {
        // The effect is chosen from substrings of the enum name, tested in order. A name holding
        // both "attack" and "time" gets the troop effect. Example: boost_attack_damage matches
        // "attack"; a name matching none of them, such as boost_league_rewards, gets the economy
        // effect.
        string name = boostType.ToString();
        if (name.Contains("attack"))
        {
            return TagEnum.blessing_troop_activate;
        }
        if (name.Contains("time"))
        {
            return TagEnum.blessing_time_activate;
        }
        if (name.Contains("defen") || name.Contains("hitpoints") || name.Contains("guard"))
        {
            return TagEnum.blessing_defense_activate;
        }
        return TagEnum.blessing_econ_activate;
    }

    public static GameObject BounceArrowOnObject(EntityController ec)
    {
        GameObject prefab = UIAssetMgr.LoadPrefab("arrowSprite", true);
        // If the prefab doesn't load, an empty object is used, so the overlay and bounce still get
        // an object. The arrow is returned so the caller can remove it.
        GameObject arrow = prefab != null ? UnityEngine.Object.Instantiate(prefab) as GameObject : new GameObject("arrowSprite");
        arrow.SetActive(true);
        ec.GetOverlayComponent().addOverlayTopAnchor(arrow);
        FtueArrowBounce(arrow);
        return arrow;
    }

    private static TagEnum BuffParticle(TagEnum buff)
    {
        // ShowBuffEffect and HideBuffEffect both go through this map, so a looped particle is
        // stopped under the same tag it was started with. protection and boost_attack_hitpoints
        // share the health effect, and any unmapped buff is used as its own particle tag.
        switch (buff)
        {
            case TagEnum.empower:
                return TagEnum.empower_buff;
            case TagEnum.invulnerable:
                return TagEnum.invulnerability_buff;
            case TagEnum.quick_march:
                return TagEnum.rally_buff;
            case TagEnum.protection:
            case TagEnum.boost_attack_hitpoints:
                return TagEnum.troop_buff_health;
            case TagEnum.boost_attack_damage:
                return TagEnum.troop_buff_attack;
            case TagEnum.boost_attack_resources:
                return TagEnum.troop_buff_resources;
            default:
                return buff;
        }
    }

    public static bool BuildingPlacementAllowed(EntityController building, HashSet<EntityController> expandedSelection = null)
    {
        bool roadHere;
        bool wallHere;
        bool gateHere;
        // This overload throws the three out flags away.
        return BuildingPlacementAllowed(building, out roadHere, out wallHere, out gateHere, expandedSelection);
    }

    /// <summary>
    /// The footprint must lie in the playable area and touch no other active object, except that
    /// a road may cross a gate; walls and gates also keep their own placement rules. The out flags
    /// tell what lies under the footprint.
    /// </summary>
    public static bool BuildingPlacementAllowed(EntityController building, out bool roadHere, out bool wallHere, out bool gateHere, HashSet<EntityController> expandedSelection)
    {
        // The flags are set before the first return, so each exit leaves them defined.
        // place_anywhere returns before any of them can turn true.
        roadHere = false;
        wallHere = false;
        gateHere = false;
        Tag buildingTag = building.GetTagComponent();
        if (buildingTag != null && buildingTag.HasTag(TagEnum.place_anywhere))
        {
            return true;
        }
        // The radius is box.x / 2 − 0.5. A 3-cell box gives 1, so the cells one step from the
        // centre on each corner are tested; a 1-cell box gives 0, so only the centre cell is
        // tested.
        if (!IsInPlayableArea(building.isobody.box.x / 2f - 0.5f, building.isobody.position))
        {
            return false;
        }
        // The world's result is copied into m_buildingsOfType before ReleaseLastList, so the loop
        // reads its own list and not the one handed back to the world.
        List<EntityController> touched = m_world.GetBuildsInEntityOfType(building, TagEnum.NULL);
        m_buildingsOfType.Clear();
        m_buildingsOfType.AddRange(touched);
        m_world.ReleaseLastList();

        bool allowed = true;
        bool isRoad = buildingTag != null && buildingTag.HasTag(TagEnum.road);
        foreach (EntityController itr in m_buildingsOfType)
        {
            // Objects in expandedSelection are ignored as if absent, and so are the building
            // itself and inactive objects.
            if (itr == building || !itr.gameObject.activeSelf || (expandedSelection != null && expandedSelection.Contains(itr)))
            {
                continue;
            }
            Tag itrTag = itr.GetTagComponent();
            bool itrGate = itr.IsGate();
            if (itrTag != null && itrTag.HasTag(TagEnum.road))
            {
                roadHere = true;
            }
            if (itrTag != null && itrTag.HasTag(TagEnum.wall))
            {
                wallHere = true;
            }
            if (itrGate)
            {
                gateHere = true;
            }
            // Only a road over a gate is tolerated. A road over a wall, or a gate over a road,
            // makes allowed false. The loop doesn't stop there, so the out flags still cover every
            // object under the footprint.
            if (!(isRoad && itrGate))
            {
                allowed = false;
            }
        }
        // A gate may not stand on a corner of walls, nor may a wall make a gate beside it a corner.
        return allowed && (building.IsGate() ? building.IsGatePlacementAllowed() : !building.IsWall() || building.IsWallPlacementAllowed());
    }

    public static void CameraFollowEntity(EntityController ec, float time, Action OnComplete)
    {
        Main main = Main.GetInstance();
        // Only one follow runs at a time. A running follow is stopped here, and its OnComplete
        // then never runs.
        if (m_cameraFollow != null)
        {
            main.StopCoroutine(m_cameraFollow);
        }
        m_cameraFollow = main.StartCoroutine(FollowEntity(ec, time, OnComplete));
    }

    public static void CameraShake(float intensity, float decay)
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        // Inside Util the name CameraShake means this method, so global:: is needed to name the
        // component type. The component is added to the main camera the first time. Without a main
        // camera there is no shake.
        global::CameraShake shake = cam.gameObject.GetComponent<global::CameraShake>();
        if (shake == null)
        {
            shake = cam.gameObject.AddComponent<global::CameraShake>();
        }
        shake.Shake(intensity, decay);
    }

    /// <summary>Spells may be cast anywhere on the map, including over buildings and no troop zones.</summary>
    public static TroopDropResult CanCastSpell(Vector3 origin)
    {
        // The cell is rounded as with CanPlaceTroops when baseOnGrid is set. Buffer strip cells
        // count as droppable here too.
        int x = m_world.GamePosToWorldPosX(origin);
        int y = m_world.GamePosToWorldPosY(origin);
        if (!IsDroppableCell(x, y))
        {
            return TroopDropResult.OutOfBounds;
        }
        return TroopDropResult.CanPlace;
    }

    /// <summary>
    /// Troops drop on the playable area and its buffer strip, outside every no troop zone.
    /// baseOnGrid rounds to the nearest cell; otherwise the position is truncated as the no
    /// troop zone overlay does.
    /// </summary>
    public static TroopDropResult CanPlaceTroops(Vector3 origin, bool baseOnGrid)
    {
        int x;
        int y;
        // Example of the two modes: after the grid offset, a truncated x of 4.7 gives cell 4.
        // Truncation goes toward zero, so −0.3 gives cell 0 as well.
        if (baseOnGrid)
        {
            x = m_world.GamePosToWorldPosX(origin);
            y = m_world.GamePosToWorldPosY(origin);
        }
        else
        {
            Vector3 world = origin + m_world.GetGridWorldOffset();
            x = (int)world.x;
            y = (int)world.y;
        }
        // The bounds test runs first, so an unplayable cell outside the buffer strip reports
        // OutOfBounds whatever other codes it has.
        if (!IsDroppableCell(x, y))
        {
            return TroopDropResult.OutOfBounds;
        }
        if (m_world.IsNoTroopZone(x, y))
        {
            return TroopDropResult.NoTroopZone;
        }
        return TroopDropResult.Success;
    }

    /// <summary>Looks in growing rings of cells around origin for the nearest spot a troop may drop on.</summary>
    public static bool CanPlaceTroopsNearby(Vector3 origin, ref Vector3 newPos)
    {
        // Ring r is the border of a square of side 2r + 1: ring 1 has 8 cells and ring 2 has 16.
        // Origin itself is never tested.
        const int MAX_RING = 2;
        float best = float.MaxValue;
        Vector3 found = origin;
        // The search stops after the first ring that holds a droppable cell. Ring 1 cells lie at
        // most about 1.41 away and ring 2 cells at least 2, so the nearest ring wins anyway.
        for (int ring = 1; ring <= MAX_RING && best == float.MaxValue; ring++)
        {
            for (int dx = -ring; dx <= ring; dx++)
            {
                for (int dy = -ring; dy <= ring; dy++)
                {
                    if (Mathf.Abs(dx) != ring && Mathf.Abs(dy) != ring)
                    {
                        continue;
                    }
                    Vector3 candidate = new Vector3(origin.x + dx, origin.y + dy, origin.z);
                    // Candidates lie whole units from origin and are tested with truncation
                    // (baseOnGrid false), as the no troop zone overlay reads positions.
                    if (CanPlaceTroops(candidate, false) != TroopDropResult.Success)
                    {
                        continue;
                    }
                    // Squared distance is enough to compare. A side neighbour (1,0) scores 1 and a
                    // corner (1,1) scores 2, so within a ring the sides win. Ties keep the first
                    // cell found, scanning dx from low to high, then dy.
                    float distance = (candidate - origin).sqrMagnitude;
                    if (distance < best)
                    {
                        best = distance;
                        found = candidate;
                    }
                }
            }
        }
        if (best == float.MaxValue)
        {
            // newPos is left untouched when no spot is found.
            return false;
        }
        newPos = found;
        return true;
    }

    /// <summary>NGUI anchors of the object and its children are dropped, so it keeps where it is.</summary>
    public static void CancelUIAnchor(GameObject go)
    {
        // Passing true includes inactive children and go itself, so parts shown later lose their
        // anchors too.
        foreach (UIRect rect in go.GetComponentsInChildren<UIRect>(true))
        {
            rect.SetAnchor((Transform)null);
        }
        foreach (UIAnchor anchor in go.GetComponentsInChildren<UIAnchor>(true))
        {
            anchor.enabled = false;
        }
    }

    public static void CenterCameraOnIsoPosition(Vector3 isoPosition, Action OnComplete)
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            // Without a main camera, OnComplete still runs at once, so a caller waiting on it
            // carries on.
            if (OnComplete != null)
            {
                OnComplete();
            }
            return;
        }
        Vector3 screen = IsoTransform.iso2Screen(isoPosition);
        // The camera keeps its own z; only x and y move.
        CenterCameraOnPosition(cam, new Vector3(screen.x, screen.y, cam.transform.position.z), OnComplete);
    }

    public static void CenterCameraOnPosition(Camera camera, Vector3 position, Action OnComplete)
    {
        // Killing the camera's tweens first makes a new centring replace one still running,
        // instead of two tweens pulling at position.
        HOTween.Kill(camera.transform);
        // A half-second tween of the camera's position to the target.
        HOTween.To(camera.transform, 0.5f, new TweenParms().Prop("position", position).OnComplete(delegate()
        {
            if (OnComplete != null)
            {
                OnComplete();
            }
        }));
    }

    public static void ChangeAlpha(GameObject go, float alpha)
    {
        // Sets alpha on every tk2d sprite and NGUI widget in the hierarchy, root included. A node
        // with both kinds of component gets both changed.
        ApplyToHierarchy(go.transform, delegate(Transform node)
        {
            tk2dBaseSprite sprite = node.GetComponent<tk2dBaseSprite>();
            if (sprite != null)
            {
                Color c = sprite.color;
                c.a = alpha;
                sprite.color = c;
            }
            UIWidget widget = node.GetComponent<UIWidget>();
            if (widget != null)
            {
                widget.alpha = alpha;
            }
        });
    }

    /// <summary>Brightness scales the colour channels; 1 is the unaltered look. Alpha is kept.</summary>
    public static void ChangeBrightness(GameObject go, float brightness)
    {
        if (go == null)
        {
            return;
        }
        // Only components on go itself are changed, not those on its children.
        ChangeBrightness(go.GetComponent<UILabel>(), go.GetComponent<tk2dSprite>(), brightness);
    }

    public static void ChangeBrightness(UILabel label, tk2dSprite sprite, float brightness)
    {
        // Either argument may be null. Example: brightness 0.5 gives grey (0.5, 0.5, 0.5) with the
        // old alpha kept.
        if (label != null)
        {
            label.color = new Color(brightness, brightness, brightness, label.color.a);
        }
        if (sprite != null)
        {
            sprite.color = new Color(brightness, brightness, brightness, sprite.color.a);
        }
    }

    public static void ChangeColor(GameObject go, Color color)
    {
        // Unlike ChangeBrightness, this walks the whole hierarchy. Only tk2d sprites change, each
        // keeping its own alpha; NGUI widgets are left alone.
        ApplyToHierarchy(go.transform, delegate(Transform node)
        {
            tk2dBaseSprite sprite = node.GetComponent<tk2dBaseSprite>();
            if (sprite != null)
            {
                sprite.color = new Color(color.r, color.g, color.b, sprite.color.a);
            }
        });
    }

    private static bool CheckPositionByTags(Vector3 pos, List<TagEnum> filterOuts, List<TagEnum> filterIns)
    {
        int x = m_world.GamePosToWorldPosX(pos);
        int y = m_world.GamePosToWorldPosY(pos);
        // Cells off the map or unplayable fail before any entity is looked at.
        if (!m_world.IsValid(x, y) || m_world.HasCode(x, y, World.GridCode.Unplayable))
        {
            return false;
        }
        // A null or empty filterIns counts as met from the start. Otherwise at least one entity on
        // the cell must carry one of its tags.
        bool foundIn = filterIns == null || filterIns.Count == 0;
        foreach (EntityController piece in m_world.GetEntities(x, y))
        {
            Tag pieceTag = piece.GetTagComponent();
            // Entities without a Tag component take part in neither test.
            if (pieceTag == null)
            {
                continue;
            }
            if (filterOuts != null)
            {
                foreach (TagEnum tag in filterOuts)
                {
                    if (pieceTag.HasTag(tag))
                    {
                        // A filter-out match fails at once, even if a filter-in match was found on
                        // an earlier entity.
                        return false;
                    }
                }
            }
            if (!foundIn)
            {
                foreach (TagEnum tag in filterIns)
                {
                    if (pieceTag.HasTag(tag))
                    {
                        foundIn = true;
                        break;
                    }
                }
            }
        }
        return foundIn;
    }

    /// <summary>
    /// Walks the roads joined to start (or touching its footprint) and returns the buildings on
    /// them, start included; the roads walked are added to roads.
    /// </summary>
    private static HashSet<EntityController> ConnectedByRoad(EntityController start, HashSet<EntityController> roads)
    {
        // A breadth-first search over roads. The queue holds roads whose neighbours are still to
        // be visited, and roads.Add returning false keeps a road from being queued twice.
        // Buildings are collected but never expanded, so a building reached only through another
        // building is not found.
        HashSet<EntityController> buildings = new HashSet<EntityController>();
        Queue<EntityController> open = new Queue<EntityController>();
        // A road given as start seeds the queue and goes into roads, not into the building set.
        if (start.HasTag(TagEnum.road))
        {
            roads.Add(start);
            open.Enqueue(start);
        }
        else
        {
            buildings.Add(start);
            int startx, endx, starty, endy;
            m_world.GetEntityExtents(start, out startx, out endx, out starty, out endy);
            for (int i = startx - 1; i <= endx + 1; i++)
            {
                for (int j = starty - 1; j <= endy + 1; j++)
                {
                    // edge is true only where exactly one coordinate lies on the ring one cell
                    // outside the footprint, so the ring's four corners are left out. Example: for
                    // footprint x 2..4, y 2..4, cell (1,3) is tested, but (1,1) and (3,3) are not.
                    bool edge = (i == startx - 1 || i == endx + 1) != (j == starty - 1 || j == endy + 1);
                    if (!edge || !m_world.IsValid(i, j))
                    {
                        continue;
                    }
                    foreach (EntityController road in m_world.GetEntities(i, j))
                    {
                        // IsDead with checkActive false still accepts an inactive road as long as
                        // it isn't dead.
                        if (road.HasTag(TagEnum.road) && !IsDead(road, false) && roads.Add(road))
                        {
                            open.Enqueue(road);
                        }
                    }
                }
            }
        }
        while (open.Count > 0)
        {
            EntityController road = open.Dequeue();
            // The world's surrounding list is copied before ReleaseLastList, so the loop below
            // works on its own list.
            List<EntityController> around = new List<EntityController>(m_world.GetSurroundingBuildsOfType(road.isobody.position, TagEnum.NULL));
            m_world.ReleaseLastList();
            foreach (EntityController next in around)
            {
                if (IsDead(next, false))
                {
                    continue;
                }
                // Objects tagged neither road nor building are passed over and end neither set.
                if (next.HasTag(TagEnum.road))
                {
                    if (roads.Add(next))
                    {
                        open.Enqueue(next);
                    }
                }
                else if (next.HasTag(TagEnum.building))
                {
                    buildings.Add(next);
                }
            }
        }
        return buildings;
    }

    /// <summary>A sprite of a tk2d collection loaded from Resources; it is added to go, or to a new object.</summary>
    public static GameObject CreateAnimatedSprite(string pathToPrefab, string identifier, GameObject gameObject)
    {
        GameObject go = gameObject != null ? gameObject : new GameObject(identifier);
        // An existing tk2dAnimatedSprite on the object is reused rather than a second one added.
        tk2dAnimatedSprite sprite = go.GetComponent<tk2dAnimatedSprite>();
        if (sprite == null)
        {
            sprite = go.AddComponent<tk2dAnimatedSprite>();
        }
        // The loaded prefab is either another animated sprite, whose clips and collection are
        // copied, or a bare sprite collection. If it fails to load, the sprite keeps whatever it
        // had before.
        GameObject library = LoadResource<GameObject>(pathToPrefab, ".prefab", false);
        if (library != null)
        {
            tk2dAnimatedSprite source = library.GetComponent<tk2dAnimatedSprite>();
            if (source != null)
            {
                sprite.clips = source.clips;
                sprite.Collection = source.Collection;
            }
            else
            {
                sprite.Collection = library.GetComponent<tk2dSpriteCollectionData>();
            }
        }
        // Plays the clip named identifier from its first frame.
        sprite.PlayFromFrame(identifier, 0);
        return go;
    }

    public static string CreateReplayLog(AttackHistoryData ahd)
    {
        // Both attacker and attackee are dereferenced, so each must be set.
        return string.Format("replay: id={0} attacker={1} attackee={2} time={3} url={4} ver={5} damage={6} seen={7}",
            ahd.uniqueId, ahd.attacker.id, ahd.attackee.id, ahd.attackTime, ahd.replayUrl, ahd.replayVer, ahd.damage, ahd.seen);
    }

    public static GameObject CreateSprite(string collection, string spriteName, GameObject gameObject)
    {
        GameObject go = gameObject != null ? gameObject : new GameObject(spriteName);
        // The static counterpart of CreateAnimatedSprite: it reuses or adds a tk2dSprite, takes
        // the collection from the loaded prefab if it exists, and selects spriteName.
        tk2dSprite sprite = go.GetComponent<tk2dSprite>();
        if (sprite == null)
        {
            sprite = go.AddComponent<tk2dSprite>();
        }
        GameObject data = LoadResource<GameObject>(collection, ".prefab", false);
        if (data != null)
        {
            sprite.Collection = data.GetComponent<tk2dSpriteCollectionData>();
        }
        sprite.SetSprite(spriteName);
        return go;
    }


    /// <summary>Amount a level's non-persistent deltas give the tag.</summary>
    private static int DeltaAmount(UpgradeConfig level, TagEnum tag)
    {
        // NULL matches nothing and gives 0 at once.
        int amount = 0;
        if (tag == TagEnum.NULL)
        {
            return amount;
        }
        // Item and player deltas, current and max, are all summed alike. Each of the four lists is
        // iterated directly, so each must be non-null. Example: a level with +1 in item deltas and
        // +1 in max item deltas for a tag gives 2.
        foreach (List<DeltaConfig> deltas in new List<DeltaConfig>[] { level.nonPersistentItemDeltas, level.nonPersistentMaxtItemDeltas, level.nonPersistentPlayerDeltas, level.nonPersistentMaxPlayerDeltas })
        {
            foreach (DeltaConfig delta in deltas)
            {
                if (delta.tag == tag)
                {
                    amount += delta.GetAmount();
                }
            }
        }
        return amount;
    }

    private static float DistanceToTarget(EntityController target, Vector3 from)
    {
        // Range checks and target picking both use this, so they measure a target the same way.
        if (target.Moves())
        {
            return Vector3.Distance(target.isobody.position, from);
        }
        return GetDistanceFromObjectBoundry(target, from);
    }

    /// <summary>First level whose running total of the tag's deltas exceeds amount; -1 if none.</summary>
    private static int FirstLevelAbove(List<UpgradeConfig> levels, TagEnum tag, int amount)
    {
        if (levels == null)
        {
            return -1;
        }
        // Example: per-level amounts 2, 0, 1 give running totals 2, 2, 3. For amount 2, level 2 is
        // returned, because a total equal to amount does not count.
        int total = 0;
        for (int level = 0; level < levels.Count; level++)
        {
            total += DeltaAmount(levels[level], tag);
            if (total > amount)
            {
                return level;
            }
        }
        return -1;
    }

    private static IEnumerator FollowEntity(EntityController ec, float time, Action OnComplete)
    {
        float end = Time.time + time;
        // The loop ends when time runs out, when the entity is destroyed (Unity's == null is true
        // for destroyed objects), or when the camera is gone. OnComplete runs in all three cases.
        while (Time.time < end && ec != null && Camera.main != null)
        {
            Vector3 screen = IsoTransform.iso2Screen(ec.isobody.position);
            Transform cam = Camera.main.transform;
            // The camera moves straight onto the entity each frame, without easing, and keeps its
            // own z.
            cam.position = new Vector3(screen.x, screen.y, cam.position.z);
            yield return null;
        }
        // m_cameraFollow is cleared before OnComplete, so a follow that OnComplete starts stays
        // recorded and isn't overwritten with null.
        m_cameraFollow = null;
        if (OnComplete != null)
        {
            OnComplete();
        }
    }

    /// <summary>The entity as EntityController.LoadPersistenceData and the loaders of saved objects read it.</summary>
    public static Dictionary<string, object> GameObjectToDictionary(EntityController ec)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data["entityId"] = Tag.GetStringFromTag(ec.entityId);
        // Two component entries in a fixed order, IsoBody first, each with a componentType and its
        // data.
        data["components"] = new Dictionary<string, object>[]
        {
            new Dictionary<string, object> { { "componentType", "IsoBody" }, { "data", ec.isobody.GetSaveObject() } },
            new Dictionary<string, object> { { "componentType", "EntityController" }, { "data", ec.GetSaveObject() } }
        };
        return data;
    }

    /// <summary>
    /// The first age (town hall level) whose limit for the object exceeds the number on the world
    /// plus modifier; unique ignores that number. -1 when no age allows it.
    /// </summary>
    public static int GetAgeRequirement(TagEnum objectName, int modifier = 0, bool unique = false)
    {
        // Example: 2 of the object on the world with modifier 1 asks for the first age that allows
        // more than 3. unique asks for the first age that allows any at all.
        int count = unique ? 0 : Main.GetInstance().tagQuery.GetByEntityId(objectName).Count + modifier;
        return FirstLevelAbove(TownHallLevels(), objectName, count);
    }

    public static int GetAgeRequirementForNextLevel(EntityController ec)
    {
        // The town hall's deltas for LEVEL_ plus the upper-cased type name give the highest
        // allowed level. The first age whose running total exceeds the current level allows the
        // next level.
        return FirstLevelAbove(TownHallLevels(), LevelTag(ec.entityId), ec.GetLevel());
    }

    public static Color GetAttackerColor()
    {
        return new Color(0.6f, 0.85f, 1f, 1f);
    }

    /// <summary>Level of the troop's research building needed for its next level; -1 when none gives it.</summary>
    public static int GetBlacksmithRequirement(TagEnum troopType)
    {
        PlayerModel pm = Main.GetInstance().pm;
        // needed is the troop level to research next: the upgrade level + 1 once the troop is
        // unlocked, else 1. Searching above needed − 1 finds the first building level whose
        // running total reaches needed. Example: unlocked at upgrade level 2 gives needed 3, so
        // the search is for a total above 2.
        int needed = pm.IsTroopUnlocked(troopType) ? TroopConfig.GetUpgradeLevel(troopType) + 1 : 1;
        return FirstLevelAbove(UpgradeLevels(ResearchBuildingOf(troopType)), LevelTag(troopType), needed - 1);
    }

    /// <summary>Highest troop level that the research building at the given level allows.</summary>
    public static int GetBlacksmithTroopLevel(TagEnum troopType, int level)
    {
        // A level past the end of the list stops at the last entry.
        return LevelAmount(UpgradeLevels(ResearchBuildingOf(troopType)), level, LevelTag(troopType));
    }

    public static HashSet<EntityController> GetBuildingsConnectedByRoad(EntityController entity)
    {
        // The road set is filled by the search and then discarded.
        HashSet<EntityController> roads = new HashSet<EntityController>();
        return ConnectedByRoad(entity, roads);
    }

    /// <summary>The out set is the same set of buildings the method returns.</summary>
    public static HashSet<EntityController> GetBuildingsConnectedByRoad(EntityController entity, out HashSet<EntityController> roadBuildings)
    {
        roadBuildings = GetBuildingsConnectedByRoad(entity);
        return roadBuildings;
    }

    /// <summary>The world's pooled list of objects with the tag around the location; radius 0 is the one cell.</summary>
    public static List<EntityController> GetBuildsByTagByLocation(TagEnum tag, Vector3 location, float radius = 0f)
    {
        // The radius is truncated to int here, whereas GetEntitiesInIsoAreaOfType rounds up. A
        // radius of 1.9 searches 1 cell here and 2 there.
        return m_world.GetStaticObjectsInAreaofType(m_world.GamePosToWorldPosX(location), m_world.GamePosToWorldPosY(location), (int)radius, tag);
    }

    public static Vector3 GetCameraIsoPosition()
    {
        if (Camera.main == null)
        {
            return Vector3.zero;
        }
        // The camera's screen position is turned back into a map position and z is dropped. With
        // no main camera the origin is returned.
        Vector3 iso = IsoTransform.screen2Iso(Camera.main.transform.position);
        iso.z = 0f;
        return iso;
    }

    public static Vector2 GetCenterOfMass(ICollection<EntityController> entities)
    {
        Vector2 sum = Vector2.zero;
        // An empty collection returns zero instead of dividing by a count of 0. Only x and y are
        // averaged.
        if (entities.Count == 0)
        {
            return sum;
        }
        foreach (EntityController ec in entities)
        {
            sum += new Vector2(ec.isobody.position.x, ec.isobody.position.y);
        }
        return sum / entities.Count;
    }

    /// <summary>Gems to end the cooldown of every hero given, each priced as the castle prices one.</summary>
    public static int GetCooldownCost(List<TagEnum> heroes)
    {
        PlayerModel pm = Main.GetInstance().pm;
        HeroMgr heroMgr = pm.GetHero();
        int total = 0;
        foreach (TagEnum hero in heroes)
        {
            // The maximum cooldown is cut by the respawn bonus percent. Example: 3600 with a bonus
            // of 25 gives 2700.
            double maxCooldown = heroMgr.GetGeneralMaxCooldown(hero) * (100 - pm.GetTotalStat(TagEnum.TECH_GENERAL_RESPAWN_BONUS)) / 100.0;
            // timeLeft is GetGeneralCooldown plus that maximum, minus the unwarped clock.
            double timeLeft = heroMgr.GetGeneralCooldown(hero) + maxCooldown - Main.getUnwarpedTime();
            int cost = BuyoutCalculator.ConvertTimeToGems(timeLeft, true);
            // A positive cost is divided with integer division but never drops below 1; a cost of
            // 0 stays 0. Example: 25 gems with a divisor of 10 gives 2, and 5 gems gives 1.
            if (cost > 0)
            {
                cost = Math.Max(1, cost / GlobalVars.GeneralCooldownCostDivisor());
            }
            total += cost;
        }
        return total;
    }

    public static EntityController GetCurrentWorldTownHall()
    {
        return Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);
    }

    public static Color GetDefenderColor()
    {
        return new Color(1f, 0.6f, 0.6f, 1f);
    }

    public static EntityController GetDeployedBuild(TagEnum hero)
    {
        // null when no deploy building holds the hero.
        EntityController build = null;
        IsInDeploy(hero, ref build);
        return build;
    }

    public static string GetDescription(TagEnum type)
    {
        EntityConfig config = EntityConfig.Get(type);
        // Unknown types give an empty string, not null.
        return config != null ? config.GetDescription() : string.Empty;
    }

    /// <summary>
    /// Compass direction of a map vector as seen on screen: e is 0 degrees, n 90, and the two-part
    /// names lie halfway between. Without includeNS or includeEW the pure n/s or e/w are left out.
    /// </summary>
    public static TagEnum GetDirectionFromV3(Vector3 dir, bool includeNS, bool includeEW, bool sixteenDirections)
    {
        // Only x and y of dir count. They are turned into screen space first, so directions match
        // what the player sees.
        Vector3 screen = IsoTransform.iso2Screen(new Vector3(dir.x, dir.y, 0f));
        // Atan2 gives −180..180, which is shifted to 0..360.
        float angle = Mathf.Atan2(screen.y, screen.x) * Mathf.Rad2Deg;
        if (angle < 0f)
        {
            angle += 360f;
        }
        // tags[i] lies at i × 22.5 degrees, counter-clockwise from e.
        TagEnum[] tags = { TagEnum.e, TagEnum.ne_e, TagEnum.ne, TagEnum.n_ne, TagEnum.n, TagEnum.nw_n, TagEnum.nw, TagEnum.w_nw,
                           TagEnum.w, TagEnum.w_sw, TagEnum.sw, TagEnum.s_sw, TagEnum.s, TagEnum.se_s, TagEnum.se, TagEnum.e_se };
        TagEnum best = TagEnum.NULL;
        float bestDelta = float.MaxValue;
        for (int i = 0; i < tags.Length; i++)
        {
            // With eight directions only the even indices, 45 degrees apart, are candidates.
            if (!sixteenDirections && i % 2 == 1)
            {
                continue;
            }
            if ((!includeNS && (tags[i] == TagEnum.n || tags[i] == TagEnum.s)) || (!includeEW && (tags[i] == TagEnum.e || tags[i] == TagEnum.w)))
            {
                continue;
            }
            // The difference wraps around: 350 degrees is 10 from e, not 350.
            float delta = Mathf.Abs(angle - i * 22.5f);
            delta = Mathf.Min(delta, 360f - delta);
            // Strict < keeps the earlier index on a tie. Example: 22.5 degrees with eight
            // directions is 22.5 from both e and ne, so e is returned.
            if (delta < bestDelta)
            {
                bestDelta = delta;
                best = tags[i];
            }
        }
        return best;
    }

    public static string GetDisplayName(TagEnum type)
    {
        EntityConfig config = EntityConfig.Get(type);
        return config != null ? config.GetDisplayName() : string.Empty;
    }

    public static float GetDistanceFromObjectBoundry(EntityController target, Vector3 fromPosition)
    {
        // The target's extents.x serves as the half-width on both axes.
        return GetDistanceFromObjectBoundry(target.GetBounds().extents.x, target.isobody.position, fromPosition);
    }

    public static float GetDistanceFromObjectBoundry(EntityController target, EntityController source)
    {
        return GetDistanceFromObjectBoundry(target, source.isobody.position);
    }

    /// <summary>Ground distance from sourcePos to the edge of a square of half-width targetExtents; 0 inside it.</summary>
    public static float GetDistanceFromObjectBoundry(float targetExtents, Vector3 targetPos, Vector3 sourcePos)
    {
        // Example: a target at (10,10) with half-width 1.5 and a source at (12,13) give dx 0.5 and
        // dy 1.5, so the distance is √2.5 ≈ 1.58.
        float dx = Mathf.Max(Mathf.Abs(sourcePos.x - targetPos.x) - targetExtents, 0f);
        float dy = Mathf.Max(Mathf.Abs(sourcePos.y - targetPos.y) - targetExtents, 0f);
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public static List<EntityController> GetEntitiesFromEntityArray(Dictionary<string, object>[] entities, PlayerModel pm)
    {
        List<EntityController> list = new List<EntityController>();
        // A null array gives an empty list. Entries without entityId or with an unknown id are
        // skipped.
        if (entities == null)
        {
            return list;
        }
        foreach (Dictionary<string, object> data in entities)
        {
            AddEntityFromData(list, data, pm);
        }
        return list;
    }

    /// <summary>The data maps unique ids to entity dictionaries or to their JSON text.</summary>
    public static List<EntityController> GetEntitiesFromJSONData(Dictionary<string, object> worldData, PlayerModel pm)
    {
        List<EntityController> list = new List<EntityController>();
        if (worldData == null)
        {
            return list;
        }
        // The keys are never read. Each value is used as a dictionary, or parsed when it is a JSON
        // string. Any other value, or JSON that isn't an object, becomes null and is skipped.
        foreach (KeyValuePair<string, object> item in worldData)
        {
            Dictionary<string, object> data = item.Value as Dictionary<string, object>;
            if (data == null && item.Value is string)
            {
                data = JsonFx.Json.JsonReader.Deserialize((string)item.Value) as Dictionary<string, object>;
            }
            AddEntityFromData(list, data, pm);
        }
        return list;
    }

    public static List<EntityController> GetEntitiesInIsoAreaOfType(Vector3 position, float radius, TagEnum type)
    {
        // The radius is rounded up to whole cells, so 2.1 searches 3. The result is copied before
        // ReleaseLastList.
        List<EntityController> found = new List<EntityController>(m_world.GetAllInAreaOfType(m_world.GamePosToWorldPosX(position), m_world.GamePosToWorldPosY(position), Mathf.CeilToInt(radius), type));
        m_world.ReleaseLastList();
        return found;
    }

    public static int GetHighestGarrisonDefenderLevel()
    {
        // Starting at 1 means that with no garrison towers the answer is 1.
        int highest = 1;
        foreach (EntityController e in Main.GetInstance().tagQuery.Get(TagEnum.defender_tower_soldier))
        {
            highest = Math.Max(highest, e.GetStats().Get(TagEnum.defender_soldier_level));
        }
        return highest;
    }

    /// <summary>The division's reward raised by the league blessing; oil gets it only when asked.</summary>
    public static int GetLeagueBattleRewardWithBonus(KeyValuePair<TagEnum, FuzzedInt> battleRewards, bool shouldCalculateOil)
    {
        int amount = battleRewards.Value.Get(ref LeagueDivisionConfig.rewardCoefficients);
        // Oil gets no bonus unless shouldCalculateOil is set.
        if (battleRewards.Key == TagEnum.OIL && !shouldCalculateOil)
        {
            return amount;
        }
        EntityController blessing = Main.GetInstance().tagQuery.GetOne(TagEnum.boost_industrial);
        int bonus = blessing != null ? blessing.GetBoostAmount(TagEnum.boost_league_rewards, TagEnum.NULL) : 0;
        // The bonus is a percent, applied with integer math. Example: 250 with 20 gives 250 + 50 =
        // 300; 7 with 10 gives 7 + 0, since 70 / 100 is 0.
        return amount + amount * bonus / 100;
    }

    public static int GetMaxBuildingLevel(TagEnum type)
    {
        List<UpgradeConfig> levels = UpgradeLevels(type);
        // The highest index of the upgrade list, so 10 entries give 9. A type without upgrade
        // config gives 0.
        return levels != null ? levels.Count - 1 : 0;
    }

    public static int GetMaxBuildingLimit(TagEnum type)
    {
        List<UpgradeConfig> ages = TownHallLevels();
        // The limit at the last age: the sum of the type's deltas over every town hall level.
        // Without town hall config it is 0.
        return ages != null ? LevelAmount(ages, ages.Count - 1, type) : 0;
    }

    public static List<TagEnum> GetNationKeys()
    {
        // Keys come in the order of the nations list in the config.
        List<TagEnum> keys = new List<TagEnum>();
        foreach (NationConfig nation in Main.gameConfig.nations)
        {
            keys.Add(nation.id);
        }
        return keys;
    }

    public static string GetNonLevelBasedUnitSpriteName(TagEnum troop)
    {
        return Tag.GetStringFromTag(troop);
    }

    public static int GetNumberOfBuildingsConnectedByRoad(EntityController ec)
    {
        return GetBuildingsConnectedByRoad(ec).Count;
    }

    /// <summary>Sides of the plot whose neighbouring cell, one past its edge, is open ground.</summary>
    public static List<ExpansionSide> GetOpenExpansionSides(EntityController entityController)
    {
        List<ExpansionSide> sides = new List<ExpansionSide>();
        // position is the plot's cell. Each test looks one cell past the bounds' extent. Example:
        // a plot at cell (20,20) with extents 2 checks (23,20) for Up and (17,20) for Down.
        Vector3 position = GetWorldCoordinatesOfEntity(entityController);
        Vector3 extents = entityController.isobody.GetBounds().extents;
        if (IsCoordinateOpen(position, new Vector2(extents.x + 1f, 0f)))
        {
            sides.Add(ExpansionSide.Up);
        }
        if (IsCoordinateOpen(position, new Vector2(0f, extents.y + 1f)))
        {
            sides.Add(ExpansionSide.Left);
        }
        if (IsCoordinateOpen(position, new Vector2(-extents.x - 1f, 0f)))
        {
            sides.Add(ExpansionSide.Down);
        }
        if (IsCoordinateOpen(position, new Vector2(0f, -extents.y - 1f)))
        {
            sides.Add(ExpansionSide.Right);
        }
        return sides;
    }

    /// <summary>
    /// Off-map point on the line from the map centre through position: where a plane enters to
    /// fly to position, or, further out, where it leaves.
    /// </summary>
    public static Vector3 GetPlaneDestination(Vector3 position, bool exit)
    {
        // The map centre is the origin, so position's x and y give the direction. A position at
        // the centre uses (−1,−1) instead, so Normalize has a direction to keep.
        Vector2 direction = new Vector2(position.x, position.y);
        if (direction.sqrMagnitude < 0.0001f)
        {
            direction = new Vector2(-1f, -1f);
        }
        direction.Normalize();
        // Half the larger map side for entry, three quarters for exit. Example: on a map 40 wide,
        // 20 and 30 from the centre. position.z is kept.
        float distance = Mathf.Max(m_world.Width, m_world.Height) * (exit ? 0.75f : 0.5f);
        return new Vector3(direction.x * distance, direction.y * distance, position.z);
    }

    /// <summary>Offset into the open half of a partly blocked cell, from its direction codes.</summary>
    public static void GetPositionOffset(int worldX, int worldY, out float offsetX, out float offsetY)
    {
        offsetX = 0f;
        offsetY = 0f;
        // An invalid cell gets zero offsets.
        if (!m_world.IsValid(worldX, worldY))
        {
            return;
        }
        // The codes add up. PartialNegX alone gives −0.25; PartialNegX with PartialPosX cancels to
        // 0.
        if (m_world.HasCode(worldX, worldY, World.GridCode.PartialNegX))
        {
            offsetX -= PARTIAL_OFFSET;
        }
        if (m_world.HasCode(worldX, worldY, World.GridCode.PartialPosX))
        {
            offsetX += PARTIAL_OFFSET;
        }
        if (m_world.HasCode(worldX, worldY, World.GridCode.PartialNegY))
        {
            offsetY -= PARTIAL_OFFSET;
        }
        if (m_world.HasCode(worldX, worldY, World.GridCode.PartialPosY))
        {
            offsetY += PARTIAL_OFFSET;
        }
    }

    public static Vector3 GetRandomInBounds(Bounds bounds)
    {
        // Drawn with the non-battle random source, with z taken from the bounds' centre.
        return new Vector3(RandomFloatBetween(bounds.min.x, bounds.max.x), RandomFloatBetween(bounds.min.y, bounds.max.y), bounds.center.z);
    }

    public static Vector3 GetRandomOnBoundsEdge(Bounds bounds, bool bottomHalfOnly)
    {
        return RandomOnBoundsEdge(bounds, bottomHalfOnly, false);
    }

    public static Vector3 GetRandomOnBoundsEdgeForBattle(Bounds bounds, bool bottomHalfOnly = false)
    {
        // The battle counterpart of GetRandomOnBoundsEdge. By default all four edges are possible.
        return RandomOnBoundsEdge(bounds, bottomHalfOnly, true);
    }

    /// <summary>An open cell of uncleared land; the map centre when there is none.</summary>
    public static Vector3 GetRandomPointInExpansionArea()
    {
        Vector3 point;
        if (TryGetRandomCell(true, out point))
        {
            return point;
        }
        return Vector3.zero;
    }

    public static Vector3 GetRandomPointInSpawnableArea()
    {
        // Cleared, playable ground free of roads, no troop zones and any object other than
        // expansion plots. The origin is returned when no cell qualifies.
        Vector3 point;
        if (TryGetRandomCell(false, out point))
        {
            return point;
        }
        return Vector3.zero;
    }

    public static Vector3 GetRandomPointOnPlayableEdge()
    {
        // A random cell on the border of the square from BOTTOM_RIGHT_X to TOP_RIGHT_X − 1 on both
        // axes, drawn with the non-battle random source. WalkOffMap sends troops here.
        return RandomOnCellSquare(World.BOTTOM_RIGHT_X, World.TOP_RIGHT_X - 1, false);
    }

    /// <summary>A point on the outer edge of the troop buffer strip, drawn from the battle's random stream.</summary>
    public static Vector3 GetRandomPointOnWorldEdgeForBattle()
    {
        // The same square widened by World.BUFFER on every side.
        return RandomOnCellSquare(World.BOTTOM_RIGHT_X - World.BUFFER, World.TOP_RIGHT_X + World.BUFFER - 1, true);
    }

    /// <summary>Per trade building, the first of its recipes that takes the collectible as an input.</summary>
    public static Dictionary<TagEnum, RecipeConfig> GetRecipesContaining(TagEnum collectibleName)
    {
        Dictionary<TagEnum, RecipeConfig> recipes = new Dictionary<TagEnum, RecipeConfig>();
        foreach (KeyValuePair<TagEnum, EntityConfig> kvp in Main.gameConfig.entities)
        {
            // Keys are entity types. A type appears only when one of its recipes lists the
            // collectible, and the break keeps just its first such recipe.
            if (kvp.Value.tradeHelperConfig == null || kvp.Value.tradeHelperConfig.recipes == null)
            {
                continue;
            }
            foreach (RecipeConfig recipe in kvp.Value.tradeHelperConfig.recipes)
            {
                if (recipe.inputs != null && recipe.inputs.Exists(delta => delta.tag == collectibleName))
                {
                    recipes[kvp.Key] = recipe;
                    break;
                }
            }
        }
        return recipes;
    }

    /// <summary>A spell or combat tactic config, or null.</summary>
    public static SpellConfig GetSpellConfig(TagEnum spellName)
    {
        // Spells are looked up first. Combat tactics are searched by name only when no spell
        // config exists.
        SpellConfig config = SpellConfig.Get(spellName);
        if (config == null && Main.gameConfig.combatTactics != null)
        {
            config = Main.gameConfig.combatTactics.Find(sc => sc.name == spellName);
        }
        return config;
    }

    /// <summary>From the spell's altSpriteLevel on, the spell shows its alternate icon.</summary>
    public static string GetSpellSpriteName(TagEnum spell, int level)
    {
        string name = Tag.GetStringFromTag(spell);
        SpellConfig config = GetSpellConfig(spell);
        // An altSpriteLevel of 0 or less means no alternate icon. Example: with altSpriteLevel 3,
        // levels 1 and 2 use the plain name, and level 3 and up add _alt.
        if (config != null && config.altSpriteLevel > 0 && level >= config.altSpriteLevel)
        {
            name += "_alt";
        }
        return name;
    }

    /// <summary>Name of the first library tech not yet researched that raises the object's limit past modifier.</summary>
    public static string GetTechRequirement(TagEnum type, int modifier)
    {
        EntityController library = Main.GetInstance().tagQuery.GetOne(TagEnum.library);
        int raised = 0;
        // Techs are visited in the order the techs dictionary yields them, and raised adds up
        // across them. The answer is the tech at which the running total of unresearched raises
        // first exceeds modifier. With no library, no tech counts as researched. An empty string
        // means the total never gets past modifier.
        foreach (TechConfig tech in Main.gameConfig.techs.Values)
        {
            if (tech.nonPersistentDeltas == null || (library != null && library.HasResearchedTech(tech)))
            {
                continue;
            }
            foreach (DeltaConfig delta in tech.nonPersistentDeltas)
            {
                if (delta.tag == type)
                {
                    raised += delta.GetAmount();
                }
            }
            if (raised > modifier)
            {
                return tech.GetDisplayName();
            }
        }
        return string.Empty;
    }

    /// <summary>War academy level needed for the spell's next level; -1 when none gives it.</summary>
    public static int GetTempleRequirement(TagEnum spell)
    {
        // The next spell level is at least 1. Example: a spell at level 2 gives next 3, and the
        // search is for the first war academy level whose running total is above 2.
        int next = Math.Max(1, SpellMgr.instance.GetSpellLevel(spell) + 1);
        return FirstLevelAbove(UpgradeLevels(TagEnum.war_academy), LevelTag(spell), next - 1);
    }

    /// <summary>Memory the process holds, in kilobytes.</summary>
    public static int GetTotalPass()
    {
        // WorkingSet64 is in bytes, so dividing by 1024 gives kilobytes before the cast to int.
        return (int)(System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1024);
    }

    /// <summary>First factory level whose upgrade unlocks the troop or spell; -1 when none does.</summary>
    public static int GetTroopFactoryRequirement(string name, EntityController factory)
    {
        List<UpgradeConfig> levels = UpgradeLevels(factory.entityId);
        if (levels == null)
        {
            return -1;
        }
        // Both unlock tags come from name: for a name x, they are x_unlocked and UNLOCK_X. A level
        // counts when its own deltas, not a running total, are positive for either tag.
        TagEnum troopUnlock = Tag.GetTagFromString(name + "_unlocked");
        TagEnum spellUnlock = Tag.GetTagFromString("UNLOCK_" + name.ToUpper());
        for (int level = 0; level < levels.Count; level++)
        {
            if (DeltaAmount(levels[level], troopUnlock) > 0 || DeltaAmount(levels[level], spellUnlock) > 0)
            {
                return level;
            }
        }
        return -1;
    }

    /// <summary>
    /// UI sprite id of a troop: type and level, plus the nation when the troop has art of its own
    /// for that nation. nationOverride names the nation; empty means none.
    /// </summary>
    public static string GetUnitSpriteName(TagEnum troop, int level, string nationOverride = null)
    {
        string nation = nationOverride;
        // Only a null override looks up the player's nation. An empty override gives no nation
        // suffix.
        if (nation == null)
        {
            TagEnum playerNation = Main.GetInstance().pm.GetNation();
            // Only a troop listed in the troops config that has art for this nation and level gets
            // the suffix, which is lower-cased.
            nation = Main.gameConfig.troops.ContainsKey(troop) && TroopConfig.HasNation(troop, playerNation, level) ? playerNation.ToString().ToLower() : string.Empty;
        }
        // A level under 1 counts as 1. Example: troop t at level 0 with nation n gives t_1_n.
        string name = Tag.GetStringFromTag(troop) + "_" + Mathf.Max(1, level);
        return nation.Length > 0 ? name + "_" + nation : name;
    }

    public static List<EntityController> GetUnitsByTagByLocation(TagEnum tag, Vector3 location, float radius)
    {
        // The radius is rounded up to whole cells, and the result is copied before
        // ReleaseLastList.
        List<EntityController> found = new List<EntityController>(m_world.GetUnitsInAreaOfType(m_world.GamePosToWorldPosX(location), m_world.GamePosToWorldPosY(location), Mathf.CeilToInt(radius), tag));
        m_world.ReleaseLastList();
        return found;
    }

    public static Vector3 GetWorldCoordinatesOfEntity(EntityController ec)
    {
        return GetWorldCoordinatesOfPosition(ec.isobody.position);
    }

    /// <summary>Grid cell of a map position, as the world itself rounds it.</summary>
    public static Vector3 GetWorldCoordinatesOfPosition(Vector3 isoPosition)
    {
        // x and y become cell indices; z passes through unchanged.
        return new Vector3(m_world.GamePosToWorldPosX(isoPosition), m_world.GamePosToWorldPosY(isoPosition), isoPosition.z);
    }

    /// <summary>Grid test: the nearest footprint cell of the target lies within range cells of origin's cell.</summary>
    private static bool GridRangeCheck(float range, Vector3 origin, EntityController target)
    {
        int x = m_world.GamePosToWorldPosX(origin);
        int y = m_world.GamePosToWorldPosY(origin);
        int startx, endx, starty, endy;
        m_world.GetEntityExtents(target, out startx, out endx, out starty, out endy);
        // dx and dy are the gaps in whole cells from origin's cell to the footprint, 0 on an axis
        // where the cell lies within it. Example: footprint x 5..7, y 5..7 and origin cell (2,6)
        // give dx 3, dy 0, which is in range for range 3 because 9 ≤ 9.
        int dx = x < startx ? startx - x : (x > endx ? x - endx : 0);
        int dy = y < starty ? starty - y : (y > endy ? y - endy : 0);
        return dx * dx + dy * dy <= range * range;
    }

    /// <summary>The line to the target ends just outside its footprint, so its own cells do not block.</summary>
    public static bool HasLineOfSight(Vector3 startPos, EntityController target)
    {
        // Pad 0.1 and no spread. With a spread of 0 the battle variant draws no random number, so
        // the battle random stream is not advanced.
        return HasLineOfSight(startPos, SquareIntersectForBattle(startPos, target.GetBounds(), 0.1f, 0f));
    }

    /// <summary>No blocked or wall cell lies between the two points, sampled every quarter cell.</summary>
    public static bool HasLineOfSight(Vector3 startPos, Vector3 endPos)
    {
        // LineHelper objects are pooled. The loop breaks rather than returns, so PutOneBack is
        // always reached.
        LineHelper lh = LineHelper.GetOne(startPos, endPos, 0.25f);
        bool clear = true;
        // The first sample is the start itself and is not tested.
        lh.Next();
        while (!lh.Done())
        {
            if (!IsOpenOrPartialBlockedGridSquare(lh.Next()))
            {
                clear = false;
                break;
            }
        }
        LineHelper.PutOneBack(lh);
        return clear;
    }

    public static bool HasRepairedAllianceGate()
    {
        EntityController gate = Main.GetInstance().tagQuery.GetOne(TagEnum.alliance_gate);
        // The gate counts as repaired only when it exists and its level is above 0.
        return gate != null && gate.GetLevel() > 0;
    }

    public static bool HasSeenWorldWarParticipantFtue()
    {
        PlayerModel pm = Main.GetInstance().pm;
        // Seeing either the intro or the battle day step counts.
        return pm.GetTotalStat(TagEnum.STAT_FTUE_WORLD_WAR_INTRO) > 0 || pm.GetTotalStat(TagEnum.STAT_FTUE_WORLD_WAR_BATTLE_DAY) > 0;
    }

    /// <summary>The forest defenders are tanks once the cavalry defender level fires tank shells.</summary>
    public static bool HasTankDefenders(PlayerModel pm)
    {
        // At home, the level is the highest defender_cavalry_level over the cavalry towers, at
        // least 1. Away from home it is the battle's forest defender level.
        int level = 1;
        if (Main.GetInstance().IsAtPeacefulHome())
        {
            foreach (EntityController tower in Main.GetInstance().tagQuery.Get(TagEnum.defender_tower_cavalry))
            {
                level = Math.Max(level, tower.GetStats().Get(TagEnum.defender_cavalry_level));
            }
        }
        else
        {
            level = Main.GetInstance().battleMgr.GetForestDefendersLevel();
        }
        // Without a defender_cavalry troop config there are no tanks.
        if (!Main.gameConfig.troops.ContainsKey(TagEnum.defender_cavalry))
        {
            return false;
        }
        // The level config is looked up for pm's nation. The answer depends only on whether its
        // projectile animation's name contains "tank".
        TroopLevelConfig config = TroopConfig.GetLevelConfig(TagEnum.defender_cavalry, pm.GetNation(), level);
        return config != null && config.projectileAnimation.ToString().Contains("tank");
    }

    public static void HideBuffEffect(EntityController ec, TagEnum buff)
    {
        // Nothing happens when there is no particle manager.
        if (ParticleEffectsMgr.instance != null)
        {
            ParticleEffectsMgr.instance.StopLoopedParticle(BuffParticle(buff), ec);
        }
    }

    public static void HideRoadCircuit()
    {
        // Buff mode is ended on every road and building, not only those ShowRoadCircuit lit, so no
        // record of the lit ones is needed.
        foreach (EntityController road in Main.GetInstance().tagQuery.Get(TagEnum.road))
        {
            road.EndRoadBuffMode();
        }
        foreach (EntityController building in Main.GetInstance().tagQuery.Get(TagEnum.building))
        {
            building.EndRoadBuffMode();
        }
    }

    public static bool IsCompletelyOpenGridSquare(Vector3 isoPos)
    {
        return m_world.IsCompletelyOpenGridSquare(m_world.GamePosToWorldPosX(isoPos), m_world.GamePosToWorldPosY(isoPos));
    }

    /// <summary>The cell at coordinate + offset (world cells) is on the map, playable and not uncleared land.</summary>
    public static bool IsCoordinateOpen(Vector2 coordinate, Vector2 offset)
    {
        // The cell is found by truncation, so for positive coordinates a fractional position falls
        // to the lower cell.
        int x = (int)(coordinate.x + offset.x);
        int y = (int)(coordinate.y + offset.y);
        return m_world.IsValid(x, y) && !m_world.HasCode(x, y, World.GridCode.Unplayable) && !m_world.HasCode(x, y, World.GridCode.Expansion);
    }

    /// <summary>A missing entity counts as dead, and so does an inactive one unless checkActive is false.</summary>
    public static bool IsDead(EntityController ec, bool checkActive = true)
    {
        // Unity's == null is also true for a destroyed object, so a destroyed entity counts as
        // dead.
        if (ec == null)
        {
            return true;
        }
        if (checkActive && !ec.gameObject.activeSelf)
        {
            return true;
        }
        return ec.IsDead();
    }

    private static bool IsDroppableCell(int x, int y)
    {
        // A valid cell that is playable, or that is unplayable but marked BufferTroopZone.
        return m_world.IsValid(x, y) && (!m_world.HasCode(x, y, World.GridCode.Unplayable) || m_world.HasCode(x, y, World.GridCode.BufferTroopZone));
    }

    public static bool IsGeneral(TagEnum type)
    {
        // Types missing from the troops config are never generals.
        return Main.gameConfig.troops.ContainsKey(type) && TroopConfig.GetType(type) == TagEnum.general;
    }

    /// <summary>The general deploy building holding the hero, attack buildings first.</summary>
    public static bool IsInDeploy(TagEnum general, ref EntityController ec)
    {
        List<EntityController> builds = Main.GetInstance().tagQuery.Get(TagEnum.generalDeployBuilding);
        // Two passes over the same list: attack buildings first, then the others. A building with
        // no general config or a canDeployCount of 0 never counts. ec is written only when one is
        // found.
        for (int pass = 0; pass < 2; pass++)
        {
            bool attack = pass == 0;
            foreach (EntityController build in builds)
            {
                GeneralHelperConfig config = build.c.generalHelperConfig;
                if (config != null && config.canDeployCount > 0 && config.isAttackbuild == attack && build.GetDeployGeneral() == general)
                {
                    ec = build;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>Every cell within radius cells of origin is on the map and playable.</summary>
    private static bool IsInPlayableArea(float radius, Vector3 origin)
    {
        // Only the four corner cells of the square are tested. Example: a grid position of (10.2,
        // 10.2) with radius 1 rounds to corners 9 and 11 on each axis.
        Vector3 world = origin + m_world.GetGridWorldOffset();
        int minX = Mathf.RoundToInt(world.x - radius);
        int maxX = Mathf.RoundToInt(world.x + radius);
        int minY = Mathf.RoundToInt(world.y - radius);
        int maxY = Mathf.RoundToInt(world.y + radius);
        return IsPlayableCell(minX, minY) && IsPlayableCell(minX, maxY) && IsPlayableCell(maxX, minY) && IsPlayableCell(maxX, maxY);
    }

    private static bool IsOpenOrPartialBlockedGridSquare(Vector3 isoPos)
    {
        return m_world.IsOpenOrPartialBlockedGridSquare(m_world.GamePosToWorldPosX(isoPos), m_world.GamePosToWorldPosY(isoPos));
    }

    /// <summary>The entity's map position snapped to the centre of its cell.</summary>
    public static Vector3 IsoPositionWithoutPartialOffset(EntityController ec)
    {
        Vector3 position = ec.isobody.position;
        // The position goes to a cell index and back through WorldToGame, which drops any fraction
        // such as GetPositionOffset's quarter cell. z is then restored.
        Vector3 cell = WorldToGame(m_world.GamePosToWorldPosX(position), m_world.GamePosToWorldPosY(position));
        cell.z = position.z;
        return cell;
    }

    private static bool IsPlacementAllowed(Vector3 isoPos)
    {
        int x = m_world.GamePosToWorldPosX(isoPos);
        int y = m_world.GamePosToWorldPosY(isoPos);
        // The cell must be playable and completely open, not uncleared land, and hold no entities
        // at all.
        return IsPlayableCell(x, y) && m_world.IsCompletelyOpenGridSquare(x, y) && !m_world.HasCode(x, y, World.GridCode.Expansion)
            && m_world.GetEntities(x, y).Count == 0;
    }

    private static bool IsPlayableCell(int x, int y)
    {
        return m_world.IsValid(x, y) && !m_world.HasCode(x, y, World.GridCode.Unplayable);
    }

    /// <summary>Sum of a tag's deltas from level 0 through the given level.</summary>
    private static int LevelAmount(List<UpgradeConfig> levels, int level, TagEnum tag)
    {
        int amount = 0;
        if (levels == null)
        {
            return amount;
        }
        // A level past the end stops at the last entry, and a negative level gives 0. Example:
        // amounts 2, 0, 1 give 2 for level 1 and 3 for level 5.
        for (int i = 0; i <= level && i < levels.Count; i++)
        {
            amount += DeltaAmount(levels[i], tag);
        }
        return amount;
    }

    private static TagEnum LevelTag(TagEnum type)
    {
        // LEVEL_ plus the upper-cased tag name: the tag whose deltas the requirement lookups sum
        // as a type's allowed level.
        return Tag.GetTagFromString("LEVEL_" + Tag.GetStringFromTag(type).ToUpper());
    }

    public static void LockCamera()
    {
        Main.GetInstance().GameInput.LockCamera();
    }

    public static void LockCameraPan()
    {
        Main.GetInstance().GameInput.LockCameraPan();
    }

    public static void LookAt(EntityController ec)
    {
        Camera cam = Camera.main;
        if (cam == null || ec == null)
        {
            return;
        }
        Vector3 screen = IsoTransform.iso2Screen(ec.isobody.position);
        // The camera jumps straight to the entity, without the tween CenterCameraOnIsoPosition
        // uses, and keeps its z.
        cam.transform.position = new Vector3(screen.x, screen.y, cam.transform.position.z);
    }

    public static void LookAtAndZoom(EntityController ec, float zoom)
    {
        LookAt(ec);
        // The zoom is applied only when there is a main camera.
        if (Camera.main != null)
        {
            CameraHelper.OrthographicSize = zoom;
        }
    }

    /// <summary>The multidrop object would fit at place: every cell playable and free of other objects.</summary>
    public static bool MultidropPlacementAllowed(EntityController multidrop, Vector3 place)
    {
        int startx, endx, starty, endy;
        // The footprint cells come from place and the object's box, not from where the object
        // stands, so any spot can be tested without moving it first.
        m_world.GetEntityExtents(place, multidrop.isobody.box, out startx, out endx, out starty, out endy);
        for (int j = starty; j <= endy; j++)
        {
            for (int i = startx; i <= endx; i++)
            {
                if (!IsPlayableCell(i, j))
                {
                    return false;
                }
                foreach (EntityController piece in m_world.GetEntities(i, j))
                {
                    // The object itself and inactive objects don't block. Unlike
                    // BuildingPlacementAllowed, there is no road-over-gate exception.
                    if (piece != multidrop && piece.gameObject.activeSelf)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>Nearest living target of the candidates within maxRange; walls only when asked for.</summary>
    private static EntityController NearestTarget(EntityController source, List<EntityController> candidates, List<EntityController> toIgnore, float maxRange, bool allowWalls)
    {
        EntityController best = null;
        float bestDistance = float.MaxValue;
        Vector3 from = source.isobody.position;
        foreach (EntityController candidate in candidates)
        {
            if (candidate == source || candidate.IsDead() || !candidate.CanBeAttacked() || candidate.HasTag(TagEnum.no_target)
                || (!allowWalls && candidate.IsWall()) || (toIgnore != null && toIgnore.Contains(candidate)))
            {
                continue;
            }
            // DistanceToTarget is used, so the edge of a large building can beat a nearer unit's
            // centre. Ties keep the first candidate in tag query order. null is returned when
            // nothing lies within maxRange.
            float distance = DistanceToTarget(candidate, from);
            if (distance <= maxRange && distance < bestDistance)
            {
                bestDistance = distance;
                best = candidate;
            }
        }
        return best;
    }

    /// <summary>The child goes under parent with its local position, rotation and scale reset.</summary>
    public static void Parent(GameObject child, GameObject parent)
    {
        Transform t = child.transform;
        // A null parent moves the object to the scene root, where the reset local values are also
        // its world values.
        t.parent = parent != null ? parent.transform : null;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    public static EntityController PickPreferredTarget(EntityController source, List<EntityController> toIgnore = null, float maxRange = float.MaxValue)
    {
        TagEnum preferred = source.GetPreferredTarget();
        // A preferred tag of NULL gives no target at all rather than any target.
        if (preferred == TagEnum.NULL)
        {
            return null;
        }
        // Walls are eligible only when the preferred tag is wall itself.
        return NearestTarget(source, Main.GetInstance().tagQuery.Get(preferred), toIgnore, maxRange, preferred == TagEnum.wall);
    }

    public static EntityController PickTarget(EntityController source, TagEnum targetTag = TagEnum.attackable, float radius = float.MaxValue)
    {
        // Walls are never picked here, and nothing is ignored.
        return NearestTarget(source, Main.GetInstance().tagQuery.Get(targetTag), null, radius, false);
    }

    public static void PlayParticleResourceAudio(TagEnum particle, int amount)
    {
        AudioMgr.Play(particle);
    }

    public static void PlayRandomSpeech(TagEnum speech, Vector3 position, AudioMgr.SoundType soundType)
    {
        AudioMgr.Play(speech);
    }

    public static bool PlayerHasConstructedBuilding(TagEnum type)
    {
        foreach (EntityController ec in Main.GetInstance().tagQuery.Get(type))
        {
            // Returns on the first constructed building of the type. Ones still under construction
            // don't count.
            if (ec.IsConstructed())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Noise and smoothing for a found path. The path starts where the troop stands and, against
    /// a standing non-wall target, ends at the spot the TroopSpreader hands out when that spot
    /// is open and in sight of the path's end.
    /// </summary>
    public static void PostProcessWaypoints(EntityController ec, EntityController target, ref List<Vector3> waypoints)
    {
        if (waypoints == null || waypoints.Count == 0)
        {
            return;
        }
        // The end is worked out from the unprocessed path, so noise and smoothing don't change
        // where TroopSpreader is asked.
        Vector3 last = waypoints[waypoints.Count - 1];
        Vector3 end = last;
        if (target != null && !target.IsWall() && !target.Moves())
        {
            Vector2 spot = TroopSpreader.RequestPosition(ec, target, last);
            Vector3 spread = new Vector3(spot.x, spot.y, last.z);
            // The spread spot is used only when its cell is open or partly blocked and can be seen
            // from the path's end. Otherwise the path's own end stays.
            if (IsOpenOrPartialBlockedGridSquare(spread) && HasLineOfSight(last, spread))
            {
                end = spread;
            }
        }
        // Noise and one smoothing pass move only the inner points. The start is then set to where
        // the troop stands now, even if the path began elsewhere, and the end is set to the chosen
        // point. The caller's list is replaced through ref, not changed.
        waypoints = AddNoiseToPath(waypoints, true);
        waypoints = SmoothWaypoints(waypoints, false);
        waypoints[0] = ec.isobody.position;
        waypoints[waypoints.Count - 1] = end;
    }

    private static float RandomNoise(bool forBattle)
    {
        // Each call draws anew, so x and y of a point get independent shifts.
        return forBattle ? RandomFloatBetweenForBattle(-PATH_NOISE, PATH_NOISE) : RandomFloatBetween(-PATH_NOISE, PATH_NOISE);
    }

    /// <summary>Bottom half means the two edges at the low x and low y sides, nearest the viewer.</summary>
    private static Vector3 RandomOnBoundsEdge(Bounds bounds, bool bottomHalfOnly, bool forBattle)
    {
        // Sides 0 and 1 are the low-x and low-y edges, the two that bottomHalfOnly keeps. Sides 2
        // and 3 are the high-x and high-y edges.
        int sides = bottomHalfOnly ? 2 : 4;
        int side = forBattle ? RandomRangeForBattle(0, sides) : RandomRange(0, sides);
        // One t serves both axes, and only the coordinate along the chosen edge uses it. Example:
        // bounds 0..4, t 0.25 and side 1 give (1, 0).
        float t = forBattle ? RandomFloatBetweenForBattle(0f, 1f) : RandomFloatBetween(0f, 1f);
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        float x = Mathf.Lerp(min.x, max.x, t);
        float y = Mathf.Lerp(min.y, max.y, t);
        switch (side)
        {
            case 0:
                return new Vector3(min.x, y, bounds.center.z);
            case 1:
                return new Vector3(x, min.y, bounds.center.z);
            case 2:
                return new Vector3(max.x, y, bounds.center.z);
            default:
                return new Vector3(x, max.y, bounds.center.z);
        }
    }

    /// <summary>A cell on the border of the square of world cells low..high, as a map position.</summary>
    private static Vector3 RandomOnCellSquare(int low, int high, bool forBattle)
    {
        int side = forBattle ? RandomRangeForBattle(0, 4) : RandomRange(0, 4);
        // along is drawn with both ends included, so a corner cell can come from either of its two
        // sides. Example: low 2, high 5, side 2 and along 3 give cell (5,3).
        int along = forBattle ? RandomRangeInclusiveForBattle(low, high) : RandomRangeInclusive(low, high);
        switch (side)
        {
            case 0:
                return WorldToGame(low, along);
            case 1:
                return WorldToGame(along, low);
            case 2:
                return WorldToGame(high, along);
            default:
                return WorldToGame(along, high);
        }
    }

    public static bool RangeCheck(float range, Vector3 origin, EntityController target)
    {
        // A null target is out of range.
        return target != null && DistanceToTarget(target, origin) <= range;
    }

    public static bool RangeCheck(float range, Vector3 origin, Vector3 target)
    {
        // The full 3D distance, z included, unlike the ground-plane checks.
        return Vector3.Distance(origin, target) <= range;
    }

    /// <summary>
    /// Empties the storages of the resource and fills them again, evenly, with amount. Returns
    /// what did not fit.
    /// </summary>
    public static int RedistributeResources(TagEnum stat, int amount)
    {
        // Only GOLD, FOOD and OIL have storages. Any other stat returns amount untouched, and no
        // storage changes.
        TagEnum storeTag = stat == TagEnum.GOLD ? TagEnum.gold_store : (stat == TagEnum.FOOD ? TagEnum.food_store : (stat == TagEnum.OIL ? TagEnum.oil_store : TagEnum.NULL));
        if (storeTag == TagEnum.NULL)
        {
            return amount;
        }
        List<EntityController> stores = new List<EntityController>(Main.GetInstance().tagQuery.Get(storeTag));
        foreach (EntityController store in stores)
        {
            store.PSCRemove(stat, store.PSCGet(stat));
        }
        List<EntityController> open = new List<EntityController>(stores);
        // A negative amount counts as 0.
        int leftOver = Math.Max(0, amount);
        while (leftOver > 0 && open.Count > 0)
        {
            // With fewer units than open stores, the first leftOver stores get one unit each.
            // Example: 2 units over 3 stores go to the first two. What PSCAdd reports back is kept
            // as left over.
            if (leftOver < open.Count)
            {
                int units = leftOver;
                leftOver = 0;
                for (int i = 0; i < units; i++)
                {
                    leftOver += open[i].PSCAdd(stat, 1);
                }
                break;
            }
            int before = leftOver;
            leftOver = Distribute(leftOver, stat, open);
            // A round of Distribute that places nothing ends the loop, so full stores stop it
            // rather than letting it spin forever.
            if (leftOver >= before)
            {
                break;
            }
        }
        // Every store's display is refreshed, including ones that end up empty.
        foreach (EntityController store in stores)
        {
            store.UpdateSecondaryDisplay();
        }
        return leftOver;
    }

    /// <summary>Takes the surplus buildings of each type off the world, lowest level first: stashed when they can be.</summary>
    public static void RepairBuildingCounts(Dictionary<TagEnum, int> buildingOverCount)
    {
        Main main = Main.GetInstance();
        foreach (KeyValuePair<TagEnum, int> kvp in buildingOverCount)
        {
            List<EntityController> builds = main.tagQuery.GetByEntityId(kvp.Key);
            // Sorting by level removes the lowest first. Example: a surplus of 1 among levels 3,
            // 1, 2 removes the level 1 building.
            builds.Sort((a, b) => a.GetLevel().CompareTo(b.GetLevel()));
            // If the surplus exceeds the number of buildings, every building of the type is taken.
            for (int i = 0; i < kvp.Value && i < builds.Count; i++)
            {
                EntityController ec = builds[i];
                DBG.Log("Repairing building count, removing " + ec.entityId + " " + ec.uniqueId, DBG.LogSeverity.WARN);
                if (ec.IsStashable())
                {
                    ec.Stash(true, false);
                }
                else
                {
                    // A building that can't be stashed leaves the simulation first and is then
                    // deleted.
                    main.RemoveFromSimulation(ec);
                    main.DeleteGameObject(ec);
                }
            }
        }
    }

    /// <summary>Generals research at the castle, factory troops at the oil barracks, aircraft at the air barracks, the rest at the armory.</summary>
    private static TagEnum ResearchBuildingOf(TagEnum troopType)
    {
        // The checks run in order, so a general goes to the castle before the named oil barracks
        // troops or the air category are considered.
        if (IsGeneral(troopType))
        {
            return TagEnum.castle;
        }
        if (troopType == TagEnum.machinegun || troopType == TagEnum.commando || troopType == TagEnum.heavytank)
        {
            return TagEnum.oil_barracks;
        }
        if (Main.gameConfig.troops.ContainsKey(troopType) && TroopConfig.GetTroopCategory(troopType) == TagEnum.type_air)
        {
            return TagEnum.air_barracks;
        }
        return TagEnum.armory;
    }

    /// <summary>Sets the stat to newTotal for pm, by default the defender; resources go into the storages.</summary>
    public static void SetResource(TagEnum key, int newTotal, PlayerModel pm)
    {
        PlayerModel model = pm;
        // A null pm picks the battle's defender model when a battle manager exists. If that is
        // also null, the home player is used.
        if (model == null && Main.GetInstance().battleMgr != null)
        {
            model = Main.GetInstance().battleMgr.GetDefenderModel();
        }
        if (model == null)
        {
            model = Main.GetInstance().pm;
        }
        model.DebugSetResource(key, newTotal);
    }

    public static void SetStageSprite(UISprite sprite, int stage)
    {
        // Example: stage 3 gives the sprite id stage_3.
        sprite.SetUISpriteNameUsingXmlId("stage_" + stage, false);
    }

    public static void SetWorld(World world)
    {
        // Every grid helper reads this world from then on, so this must run before the first of
        // them.
        m_world = world;
    }

    /// <summary>Only active tactics are listed; passive spells are not.</summary>
    public static bool ShouldDisplayTacticInAttackHistory(TagEnum tactic)
    {
        SpellConfig config = GetSpellConfig(tactic);
        // A tactic without any config is not shown either.
        return config != null && !config.IsPassiveConfig();
    }

    /// <summary>Oil is shown once the player may build an oil storage or holds oil.</summary>
    public static bool ShouldShowOil()
    {
        PlayerModel pm = Main.GetInstance().pm;
        // With no player model, oil is hidden.
        return pm != null && (pm.GetTotalMaxStat(TagEnum.oil_storage) > 0 || pm.GetTotalStat(TagEnum.OIL) > 0);
    }

    public static void ShowBuffEffect(EntityController ec, TagEnum buff)
    {
        if (ParticleEffectsMgr.instance != null)
        {
            ParticleEffectsMgr.instance.PlayBuffParticle(BuffParticle(buff), ec);
        }
    }

    public static void ShowDamageAnimation(EntityController attacker, EntityController target)
    {
        if (target != null && target.gameObject.activeSelf)
        {
            // Inactive targets get nothing. Each call adds another DamageAnimation component.
            target.gameObject.AddComponent<DamageAnimation>();
        }
    }

    public static void ShowHealAnimation(EntityController target)
    {
        // Uses the same health effect as the protection buffs.
        if (target != null && ParticleEffectsMgr.instance != null)
        {
            ParticleEffectsMgr.instance.Play(TagEnum.troop_buff_health, target);
        }
    }

    public static void ShowOnPurchaseBuildingBuffEffect(EntityController entity, TagEnum boostType)
    {
        if (ParticleEffectsMgr.instance != null)
        {
            // The effect is chosen by BlessingParticle from the boost's name.
            ParticleEffectsMgr.instance.Play(BlessingParticle(boostType), entity);
        }
    }

    /// <summary>Lights the roads joined to the town hall and the buildings on them.</summary>
    public static void ShowRoadCircuit()
    {
        EntityController townHall = GetCurrentWorldTownHall();
        if (townHall == null)
        {
            return;
        }
        HashSet<EntityController> roads = new HashSet<EntityController>();
        // The town hall itself is in the building set as the start, and the roads the search
        // walked are lit along with the buildings.
        HashSet<EntityController> buildings = ConnectedByRoad(townHall, roads);
        foreach (EntityController road in roads)
        {
            road.StartRoadBuffMode(0f);
        }
        foreach (EntityController building in buildings)
        {
            building.StartRoadBuffMode(0f);
        }
    }

    /// <summary>Each inner point moves toward its neighbours (weights 1-2-1); strong does it twice.</summary>
    public static List<Vector3> SmoothWaypoints(List<Vector3> path, bool strong = false)
    {
        if (path == null)
        {
            return null;
        }
        // Works on a copy, so the input list is left unchanged. Paths of two or fewer points come
        // back unchanged.
        List<Vector3> smooth = new List<Vector3>(path);
        int passes = strong ? 2 : 1;
        for (int pass = 0; pass < passes && smooth.Count > 2; pass++)
        {
            // Each pass reads from a snapshot, so every point is averaged from its neighbours' old
            // values and not from ones already changed in this pass. Example: (0,0), (1,0), (2,2)
            // turn the middle point into (1, 0.5).
            List<Vector3> previous = new List<Vector3>(smooth);
            for (int i = 1; i < smooth.Count - 1; i++)
            {
                smooth[i] = (previous[i - 1] + previous[i] * 2f + previous[i + 1]) * 0.25f;
            }
        }
        return smooth;
    }

    public static Vector3 SquareIntersect(Vector3 srcPosition, Bounds bounds, float pad, float randomPercentDistribution)
    {
        return SquareIntersect(srcPosition, bounds, pad, randomPercentDistribution, false);
    }

    /// <summary>
    /// Where the line from the centre of bounds toward srcPosition leaves the bounds grown by pad,
    /// moved along that edge by up to randomPercentDistribution percent of its half length.
    /// </summary>
    private static Vector3 SquareIntersect(Vector3 srcPosition, Bounds bounds, float pad, float randomPercentDistribution, bool forBattle)
    {
        // d points from the centre toward the source. A source at the centre uses (−1,0), which is
        // the low-x edge.
        Vector3 center = bounds.center;
        float halfX = bounds.extents.x + pad;
        float halfY = bounds.extents.y + pad;
        Vector2 d = new Vector2(srcPosition.x - center.x, srcPosition.y - center.y);
        if (d.sqrMagnitude < 0.000001f)
        {
            d = new Vector2(-1f, 0f);
        }
        // tx and ty scale d to reach the x and y edges, and the smaller one is the edge hit first.
        // Example: centre (0,0), half sizes 2 and source (4,1) give tx 0.5 and ty 2, so the point
        // is (2, 0.5) on the x edge. z is the source's.
        float tx = Mathf.Abs(d.x) > 0.000001f ? halfX / Mathf.Abs(d.x) : float.MaxValue;
        float ty = Mathf.Abs(d.y) > 0.000001f ? halfY / Mathf.Abs(d.y) : float.MaxValue;
        float t = Mathf.Min(tx, ty);
        Vector3 p = new Vector3(center.x + d.x * t, center.y + d.y * t, srcPosition.z);
        if (randomPercentDistribution > 0f)
        {
            float spread = randomPercentDistribution / 100f;
            float r = forBattle ? RandomFloatBetweenForBattle(-spread, spread) : RandomFloatBetween(-spread, spread);
            // The shift runs along the edge that was hit (y for an x edge, x for a y edge) and is
            // clamped to that edge's ends. Example: 50 percent with half size 2 moves the point by
            // up to ±1.
            if (tx <= ty)
            {
                p.y = Mathf.Clamp(p.y + r * halfY, center.y - halfY, center.y + halfY);
            }
            else
            {
                p.x = Mathf.Clamp(p.x + r * halfX, center.x - halfX, center.x + halfX);
            }
        }
        return p;
    }

    private static Vector3 SquareIntersectForBattle(Vector3 srcPosition, Bounds bounds, float pad, float randomPercentDistribution)
    {
        return SquareIntersect(srcPosition, bounds, pad, randomPercentDistribution, true);
    }

    /// <summary>Taps that are under way are dropped: the selection lock is lifted and, if asked, the selection cleared.</summary>
    public static void StopActiveInput(bool unselect)
    {
        GameInputArbitrator input = Main.GetInstance().GameInput;
        if (input == null)
        {
            // Without an input arbitrator nothing changes.
            return;
        }
        input.UnlockSelection();
        if (unselect)
        {
            input.DoUnselect();
        }
    }

    private static List<UpgradeConfig> TownHallLevels()
    {
        return UpgradeLevels(TagEnum.town_hall);
    }

    /// <summary>
    /// A random open playable cell with nothing on it: uncleared land when expansion is set,
    /// otherwise cleared ground away from roads and no troop zones.
    /// </summary>
    private static bool TryGetRandomCell(bool expansion, out Vector3 point)
    {
        // Every cell of the world is scanned, so the cost grows with width times height. The
        // candidates are gathered first, then one is picked with the non-battle RandomRange.
        List<Vector2> cells = new List<Vector2>();
        for (int x = 0; x < m_world.Width; x++)
        {
            for (int y = 0; y < m_world.Height; y++)
            {
                // The Expansion code must match the request exactly: only uncleared land when
                // expansion is set, only cleared land otherwise. Unplayable, not fully open and
                // road cells are out either way.
                if (!IsPlayableCell(x, y) || !m_world.IsCompletelyOpenGridSquare(x, y) || m_world.HasCode(x, y, World.GridCode.Road)
                    || m_world.HasCode(x, y, World.GridCode.Expansion) != expansion)
                {
                    continue;
                }
                if (!expansion && m_world.HasCode(x, y, World.GridCode.NoTroopZone))
                {
                    continue;
                }
                bool occupied = false;
                // Expansion plot objects don't count as occupying a cell; any other object does.
                foreach (EntityController piece in m_world.GetEntities(x, y))
                {
                    if (!piece.HasTag(TagEnum.expansion))
                    {
                        occupied = true;
                        break;
                    }
                }
                if (!occupied)
                {
                    cells.Add(new Vector2(x, y));
                }
            }
        }
        if (cells.Count == 0)
        {
            point = Vector3.zero;
            return false;
        }
        Vector2 cell = cells[RandomRange(0, cells.Count)];
        // The cell index goes back to a map position through WorldToGame.
        point = WorldToGame((int)cell.x, (int)cell.y);
        return true;
    }

    public static bool TryToGetDestination(out Vector3 result)
    {
        return TryGetRandomCell(false, out result);
    }

    public static void UnlockCamera()
    {
        Main.GetInstance().GameInput.UnlockCamera();
    }

    public static void UnlockCameraPan()
    {
        Main.GetInstance().GameInput.UnlockCameraPan();
    }

    /// <summary>The player's troops of the type take their new level and are drawn again.</summary>
    public static void UpdateTroopDisplay(TagEnum troopType, bool invalidateCache)
    {
        PlayerModel pm = Main.GetInstance().pm;
        // The level is read once from the player model, at least 1. Troops of other player models
        // are left as they are.
        int level = Mathf.Max(1, pm.GetTroopLevel(troopType));
        foreach (EntityController ec in Main.GetInstance().tagQuery.GetByEntityId(troopType))
        {
            if (ec.pm != pm)
            {
                continue;
            }
            ec.SetLevel(level);
            if (invalidateCache)
            {
                ec.InvalidateCaches();
            }
            ec.ForcedUpdateDisplay();
        }
    }

    private static List<UpgradeConfig> UpgradeLevels(TagEnum type)
    {
        // Unknown types and types without upgrade config give null, which the callers treat as no
        // levels.
        EntityConfig config = EntityConfig.Get(type);
        if (config == null || config.upgradeHelperConfig == null)
        {
            return null;
        }
        return config.upgradeHelperConfig.upgradeConfigs;
    }

    public static Vector3 V2D(Vector3 v)
    {
        // x and y are kept and z is set to 0, so distances ignore height.
        return new Vector3(v.x, v.y, 0f);
    }

    /// <summary>
    /// Counts the player's buildings of every type the ages limit and reports, per type, how many
    /// stand above the limit. True when none does.
    /// </summary>
    public static bool ValidateBuildingCounts(out Dictionary<TagEnum, int> buildingOverCount)
    {
        buildingOverCount = new Dictionary<TagEnum, int>();
        PlayerModel pm = Main.GetInstance().pm;
        Dictionary<TagEnum, int> counts = new Dictionary<TagEnum, int>();
        foreach (EntityController ec in Main.GetInstance().tagQuery.Get(TagEnum.building))
        {
            if (ec.pm != pm)
            {
                continue;
            }
            int count;
            counts.TryGetValue(ec.entityId, out count);
            counts[ec.entityId] = count + 1;
        }
        foreach (KeyValuePair<TagEnum, int> kvp in counts)
        {
            // Only types that the ages limit at all, with a limit above 0 at the last age, are
            // checked.
            if (GetMaxBuildingLimit(kvp.Key) <= 0)
            {
                continue;
            }
            // The town hall is capped at 1. Other types use the player's total max stat.
            int max = kvp.Key == TagEnum.town_hall ? 1 : pm.GetTotalMaxStat(kvp.Key);
            // A bought starter pack allows one extra house below age 9.
            if (kvp.Key == TagEnum.house && pm.GetTotalStat(TagEnum.STAT_STARTER_PACK_PURCHASED) > 0 && pm.GetAge() < 9)
            {
                max++;
            }
            // Example: 5 houses with a max of 4 record a surplus of 1.
            if (kvp.Value > max)
            {
                buildingOverCount[kvp.Key] = kvp.Value - max;
            }
        }
        return buildingOverCount.Count == 0;
    }

    /// <summary>The troop walks to the map edge and leaves the simulation there. False when it is not in the simulation.</summary>
    public static bool WalkOffMap(EntityController troop)
    {
        if (troop == null || !troop.InSimulation)
        {
            return false;
        }
        // The callback removes the troop once its path ends. True means the walk started, not that
        // the troop has left.
        troop.PathTo(GetRandomPointOnPlayableEdge(), delegate()
        {
            Main.GetInstance().RemoveFromSimulation(troop);
        });
        return true;
    }

    public static Vector3 Waypoint2World(Vector3 isoPosition)
    {
        // The same cell lookup as GetWorldCoordinatesOfPosition, under the name the path code
        // uses.
        return GetWorldCoordinatesOfPosition(isoPosition);
    }

    /// <summary>Map position of the centre of a grid cell.</summary>
    public static Vector3 WorldToGame(int x, int y)
    {
        // Reverses the grid offset that CanPlaceTroops and IsInPlayableArea add, with z set to 0.
        return new Vector3(x, y, 0f) - m_world.GetGridWorldOffset();
    }
}
