/*
 * Creates and manages an owner entity's child entities, organised into named groups from its
 * groupHelperConfig. ShowGroupObjects creates a group's children once, records each child's
 * offset, then shows them. HideGroupObjects only deactivates children. ReleaseChildren returns
 * them all to the entity pool, so a later show creates them again. Move callbacks keep every child
 * at the owner's position plus its offset. The gate methods switch every child's display state and
 * shift the ne_road and nw_road children in depth.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupHelper : IHelper {
    /// <summary>
    /// Z distance the ne_road and nw_road displays move: forward when the gate opens, back when it
    /// closes.
    /// </summary>
    public const float GATE_DEPTH_SORT_SHIFT = 3;

	private EntityController ec;
    
    public List<EntityController> children;
    /// <summary>
    /// Group ids whose children already exist in children, so a second show of the same group does
    /// not create duplicates.
    /// </summary>
    private HashSet<string> addedGroups;
    private Dictionary<EntityController, Vector3> m_childPositions;
    /// <summary>
    /// Starts false, so a first close call moves no road.
    /// </summary>
    private bool m_isOpen;

	public GroupHelper(EntityController ec) {
        this.ec = ec;
        children = new List<EntityController>();
        addedGroups = new HashSet<string>();
        m_childPositions = new Dictionary<EntityController, Vector3>();
    }
    
    public void AddBlips(ref GameObjectGroup gog) {
        foreach (EntityController child in children) {
            child.display.AddBlippers(ref gog);
        }
    }
    
    public void ChangeGateDisplaysToClose() {
        // Level is clamped to at least 1, so level 0 gives "level_1_default".
        string state = "level_" + System.Math.Max(ec.GetLevel(), 1) + "_default";
        bool changedState = false;
        // The depth shift runs only when the state really flips, so repeated open or close calls
        // do not stack it; one open followed by one close nets zero.
        if (m_isOpen) {
            m_isOpen = false;
            changedState = true;
        }
        foreach (EntityController child in children) {
            if (changedState && child.gameObject.activeSelf) {
                if (child.name == "ne_road") {
                    child.display.transform.Translate(new Vector3(0, 0, -GATE_DEPTH_SORT_SHIFT));
                }
                if (child.name == "nw_road") {
                    child.display.transform.Translate(new Vector3(0, 0, -GATE_DEPTH_SORT_SHIFT));
                }
            }
            // Every child gets the new state, whether it is active or not and whether or not the
            // state flipped.
            child.display.changeState(state);
        }
    }

    public void ChangeGateDisplaysToOpen() {
        string state = "level_" + (System.Math.Max(ec.GetLevel(), 1)) + "_open";
        bool changedState = false;
        if (!m_isOpen) {
            m_isOpen = true;
            changedState = true;
        }
        foreach (EntityController child in children) {
            if (changedState && child.gameObject.activeSelf) {
                if (child.name == "ne_road") {
                    child.display.transform.Translate(new Vector3(0, 0, GATE_DEPTH_SORT_SHIFT));
                }
                if (child.name == "nw_road") {
                    child.display.transform.Translate(new Vector3(0, 0, GATE_DEPTH_SORT_SHIFT));
                }
            }
            child.display.changeState(state);
        }
    }
    
    public GroupHelperConfig Config() {
        return ec.c.groupHelperConfig;
    }
    
    public List<EntityController> GetGroupObjects() {
        return children;
    }

    public Dictionary<EntityController, Vector3> GetGroupPositions() {
        return m_childPositions;
    }

    public bool HasGroupId(string groupId) {
        // Checks the config, not whether the group has been shown.
        return Config().groups.ContainsKey(groupId);
    }
    
    public void HideGroupObjects(string groupId) {
        // if the group has been added...
        if (addedGroups.Contains(groupId)) {
            // loop through the children...
            foreach (EntityController child in children) {
                // if the child is a in the desired group...
                if (child.GetGroupChild().groupId == groupId) {
                    // ... hide the child
                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnMoveComplete() {
        UpdateGroupPositions();
    }
    
    public void OnMoveStart() {
        UpdateGroupPositions();
    }

    public void OnMoving() {
        UpdateGroupPositions();
    }
    
    public void OnRemovedFromSimulation() {
        ReleaseChildren();
    }
    
    public void ReleaseChildren() {
        foreach (EntityController child in children) {
            // Each child goes back to the pool under the tag parsed from its name. Clearing
            // addedGroups afterwards makes the next show create new children.
            GameObjectFactory.AddToEntityPool(Tag.GetTagFromString(child.name), child);
        }
        children.Clear();
        addedGroups.Clear();
    }
    
    public void ShowGroupObjects(string groupId) {
        if (!addedGroups.Contains(groupId)) {
            // The groupId must be a key of groups, which HasGroupId checks.
            List<GroupChildConfig> childConfigs = Config().groups[groupId];
            foreach (GroupChildConfig config in childConfigs) {
                EntityController child = GameObjectFactory.CreateEntityByConfig(config.entityId, ec.pm);
                GroupChild g = child.GetGroupChild();
                g.parent = ec;
                g.isChild = true;
                g.groupId = groupId;
                children.Add(child);
                m_childPositions[child] = config.position;
            }
            addedGroups.Add(groupId);
        }

        // Children of all groups share one list, so only this group's members are activated and
        // reparented under the owner's display.
        foreach (EntityController child in children) {
            if (child.GetGroupChild().groupId == groupId) {
                child.gameObject.SetActive(true);
                Util.Parent(child.gameObject, ec.display.display);
                child.transform.localPosition = Vector3.zero;
            }
        }

        UpdateGroupPositions();
    }

    public void UpdateGroupPositions() {
        // For example, an owner at (10, 5, 0) with an offset of (2, -1, 0) places the child at
        // (12, 4, 0).
        foreach (EntityController child in children) {
            // Each child must have an entry in m_childPositions, which ShowGroupObjects always
            // adds; the entry is an offset from the owner, as World reads it.
            child.ForcePosition(ec.isobody.position + m_childPositions[child]);
        }
    }
}
