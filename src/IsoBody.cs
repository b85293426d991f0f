/*
 * Stores an entity's isometric position as one slot per layout, kept in two arrays (base layouts
 * and world-war layouts). GlobalVars.useWorldWarLayout picks the array and
 * ec.pm.GetActiveBaseLayout() picks the slot. A write to position either applies at once through
 * ForcePosition2 (bodies with zero speed, or while the player drags) or is held for the next
 * FixedUpdate, and every write raises onChange. Bodies with speed above zero also hold a cell in
 * the World grid: OnAddedToSimulation places them and PositionChanged moves them. Layouts are
 * saved and loaded as string fields in nested dictionaries, with (100,100,100) marking an empty
 * slot. InitOnceOnCreateNew must run first, because Reset reads the config through ec and caches
 * the World.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using Holoville.HOTween;

public class IsoBody : MonoBehaviour
{

    /// <summary>
    /// Handlers receive the body whose position was assigned; the position setter raises it.
    /// </summary>
    public delegate void onChangeEvent(IsoBody isoBody);

    public EntityController ec;

    Vector3 m_box;
    // Layouts will allow multiple positions for the entity
    Vector3[] m_layouts;
    Vector3[] m_worldWarLayouts;
    /// <summary>
    /// Target waiting between the position setter and the next FixedUpdate; it is only read while
    /// m_updatePosition is true.
    /// </summary>
    Vector3 m_nextPosition;
    /// <summary>
    /// Active-slot value from before the last FixedUpdate commit; ForcePosition2 sets it equal to
    /// the new position.
    /// </summary>
    public Vector3 lastPosition;
    bool m_updatePosition = false;
    public Vector3 lastDirection;
    Vector3 m_direction;
    public float speed;
    float m_touchExtraPadding;
    float m_touchExtraCornerRadius;
    float m_touchUpOffset;

    public float bankingAngle = 0.0f;

    private static Material m_isoMaterial;
    MeshRenderer m_renderer;

    onChangeEvent m_onChange;

    public event onChangeEvent onChange
    {
        add { m_onChange += value; }
        remove { m_onChange -= value; }
    }

    /// <summary>
    /// Written as the top-level positionX/Y/Z on save. Only MarkPositionSafeForPersistence sets it,
    /// or GetSaveObject when no mark exists yet. Positions set between marks, for example during a
    /// drag that ends in OnMoveComplete, are not saved at top level until the next mark.
    /// </summary>
    Vector3 m_lastSafePersistedPosition;

    public bool isBeingMovedByPlayer;
    bool m_markedOkForPersistence = false;

    /// <summary>
    /// Backing value of tweenPosition, which the HOTween tween started in TweenToPosition steps
    /// toward its target.
    /// </summary>
    Vector3 m_tweenPos;

    /// <summary>
    /// Grid cell this unit was last recorded in. PositionChanged compares new cells against it and
    /// passes it to World.MoveUnit as the source cell.
    /// </summary>
    int m_lastWorldX, m_lastWorldY;

    // Used to delay updating game position until after a transform
    public float lastUpdateDelay = 0.0f;

    // Enforces grid alignment on position
    private void TEMP_AlignPositionWithGrid()
    {
        // Offset = rounded minus clamped value per axis. An odd box size shifts by 0.5 when the
        // offset is ±0.5; an even size shifts when the offset is 0. Example: box.x 2, x 3.0 gives
        // offset 0, so x becomes 3.5. Example: box.x 1, x 2.5 rounds to 2, offset -0.5, so x
        // becomes 3.0. The result goes through the position setter, so a moving body applies it on
        // the next FixedUpdate.
        var tempPos = Util.ClampV3(position, 0.5f);
        float x = Mathf.Round(tempPos.x);
        float y = Mathf.Round(tempPos.y);
        Vector3 processedPosition = new Vector3(x, y, tempPos.z);
        processedPosition = processedPosition - tempPos;
        Vector3 newPosition = tempPos;

        bool enforceHorizontal = box.x % 2 != 0 ? (Mathf.Abs(processedPosition.x) == 0.5f) : (processedPosition.x == 0);
        bool enforceVertical = box.y % 2 != 0 ? (Mathf.Abs(processedPosition.y) == 0.5f) : (processedPosition.y == 0);

        if (enforceHorizontal)
        {
            newPosition.x += 0.5f;
        }

        if (enforceVertical)
        {
            newPosition.y += 0.5f;
        }

        position = newPosition;
    }

    public IsoBody()
    {
        // Array sizes are fixed here from the GlobalVars counts; the loops elsewhere index by
        // those same counts.
        m_layouts = new Vector3[GlobalVars.numLayouts];
        m_worldWarLayouts = new Vector3[GlobalVars.numWorldWarLayouts];
    }

    // gets the iso body config object of the entity's config
    public IsoBodyConfig Config()
    {
        // Needs ec, which InitOnceOnCreateNew assigns.
        return ec.c.isoBodyConfig;
    }

    Vector3 m_displayPosition;

    public void KillTweens()
    {
        // Stops HOTween tweens whose target is this body, such as the one started by
        // TweenToPosition.
        HOTween.Kill(this);
    }

    //Applies a lean to the vehicle's direction
    private void fighterBankingLogic()
    {
        var forwardDirectionWithNoZ = 
            new Vector2(m_direction.x, m_direction.y);
        var lastDirectionWithNoZ = 
            new Vector2(lastDirection.x, lastDirection.y);

        // The 2D cross product gives the turn side and is multiplied by the dot product. Example:
        // last (1,0), new (0.8,0.6): cross -0.6, dot 0.8, product -0.48, below -0.1, so the bank
        // is -90. Slight turns fall within ±0.1 and leave the angle at 0.
        var cross = forwardDirectionWithNoZ.x * lastDirectionWithNoZ.y - forwardDirectionWithNoZ.y * lastDirectionWithNoZ.x;
        var dot = forwardDirectionWithNoZ.x * lastDirectionWithNoZ.x +
                  forwardDirectionWithNoZ.y * lastDirectionWithNoZ.y;
        var angle = cross * dot;
        const float threshold = 0.1f;
        if (angle < -threshold)
        {
            bankingAngle = -90.0f;
        }
        else if (angle > threshold)
        {
            bankingAngle = 90.0f;
        }
        else
        {
            bankingAngle = 0.0f;
        }
    }

    private void FixedUpdate()
    {
        // Commits a deferred move from the position setter: the old active-slot value moves into
        // lastPosition and the target is written to the slot. The World grid cell is not touched
        // here.
        if (m_updatePosition)
        {
            m_updatePosition = false;

            lastPosition = m_position;
            m_position = m_nextPosition;

            // Accumulates once for each committed deferred move; ForcePosition2 sets it back to 0.
            lastUpdateDelay += Time.fixedDeltaTime;
        }
    }

    public void OnMoveStart()
    {
        isBeingMovedByPlayer = true;
    }

    public void OnMoveComplete()
    {
        isBeingMovedByPlayer = false;
        // Makes the drop position the one GetSaveObject writes at top level.
        MarkPositionSafeForPersistence();
    }

    public void DestroyCollision()
    {
    }

    public Vector3 box
    {
        get
        {
            return m_box;
        }
        set
        {
            m_box = value;
        }
    }

    // The position of the currently active layout
    private Vector3 m_position
    {
        get
        {
            // An out-of-range layout index reads slot 0 (see GetLayout), and writes to it are
            // dropped (see SetLayout).
            return GetLayout(ec.pm.GetActiveBaseLayout());
        }
        set
        {
            SetLayout(ec.pm.GetActiveBaseLayout(), value);
        }
    }

    public Vector3 position
    {
        get
        {
            return m_position;
        }
        set
        {
            // Zero-speed bodies and player drags are placed at once. Other bodies store a target
            // only when the value differs, and FixedUpdate applies it.
            if (speed == 0 || isBeingMovedByPlayer)
            {
                ForcePosition2(value);
            }
            else if ((m_position - value).sqrMagnitude > 0)
            {
                // No need to set this broadphase or collision grids until after iphysics.FixedUpdate
                m_nextPosition = value;
                // Computed against the position not yet committed, so it points from the current
                // spot to the target.
                direction = (m_nextPosition - position);

                m_updatePosition = true;
            }

            if (m_onChange != null)
            {
                m_onChange(this);
            }
        }
    }
    public Bounds GetBounds()
    {
        // Centred on position with the full box size. GetBaseBounds flattens z to 0, so its center
        // equals position.
        Bounds bounds = new Bounds(position, box);

        return bounds;
    }

    public Bounds GetBaseBounds()
    {
        Bounds bounds = new Bounds(position, new Vector3(box.x, box.y, 0));

        return bounds;
    }

    public Vector3 GetBaseCenter()
    {
        var centerWithBase = GetBaseBounds().center;
        return centerWithBase;
    }
   
    public Bounds GetAttackBounds()
    {
        Bounds bounds = new Bounds(position, box);
        return bounds;
    }
    public bool IsValidMultiLayout()
    {
        // Caravans are checked first, so they never count as multi-layout even when they also
        // carry a building, road, wall or selectable and moveable tag.
        if (ec.HasTag(TagEnum.caravan))
        {
            return false;
        }
        return (
        ec.HasTag(TagEnum.building) || 
        ec.HasTag(TagEnum.road) ||
        ec.HasTag(TagEnum.wall) ||
        (ec.HasTag(TagEnum.selectable) && ec.HasTag(TagEnum.moveable)));
    }
    
    public void SyncLayouts()
    {
        // Copies the active slot's position into every slot of both arrays, the world-war array
        // included.
        for (int i = 0; i < GlobalVars.numLayouts; i++)
        {
            m_layouts[i] = m_position;
        }

        for (int i = 0; i < GlobalVars.numWorldWarLayouts; i++)
        {
            if(ec.HasTag(TagEnum.town_hall))
            {
                DBG.Log("TOWN");
            }

            m_worldWarLayouts[i] = m_position;
        }
    }

    public void OnRemovedFromSimulation()
    {
        isBeingMovedByPlayer = false;
    }

    private World m_world;

    public void OnAddedToSimulation()
    {
        isBeingMovedByPlayer = false;
        MarkPositionSafeForPersistence();

        // Add to broadphase
        if (speed > 0)
        {
            World world = Main.GetInstance().GetWorld();
            int worldPosX = world.GamePosToWorldPosX(m_position);
            int worldPosY = world.GamePosToWorldPosY(m_position);

            try
            {
                // If adding at the computed cell throws, the entity is forced to the origin and
                // added at cell (0,0), and the error is logged.
                world.AddUnit(worldPosX, worldPosY, ec);
            }
            catch (Exception e)
            {
                this.ec.ForcePosition(Vector3.zero);
                world.AddUnit(0, 0, this.ec);
                DBG.Log(e.Message, DBG.LogSeverity.ERROR);
            }
        }
    }

    public void PositionChanged(Vector3 newpos)
    {
        if (speed > 0)
        {
            int newWorldPosX = m_world.GamePosToWorldPosX(newpos);
            int newWorldPosY = m_world.GamePosToWorldPosY(newpos);

            // Cells outside [0,WorldWidth) by [0,WorldHeight) are logged, except for air units,
            // and replaced with the centre cell. Example: a width of 100 gives x 50 by integer
            // division.
            if (newWorldPosX >= GlobalVars.WorldWidth ||
                newWorldPosX < 0 ||
                newWorldPosY >= GlobalVars.WorldHeight ||
                newWorldPosY < 0)
            {
                if (!ec.HasTag(TagEnum.air_unit))
                {
                    DBG.Log(
                        "Invalid object pos (" + newWorldPosX + "," + newWorldPosY + ") : " + base.name,
                        DBG.LogSeverity.SEVERE);
                }

                newWorldPosX = GlobalVars.WorldWidth / 2;
                newWorldPosY = GlobalVars.WorldHeight / 2;
            }

            // The grid is only updated when the cell index changes, so movement inside one cell
            // costs nothing.
            if (newWorldPosX != m_lastWorldX || 
                newWorldPosY != m_lastWorldY)
            {
                m_world.MoveUnit(m_lastWorldX, m_lastWorldY, newWorldPosX, newWorldPosY, ec);

                m_lastWorldX = newWorldPosX;
                m_lastWorldY = newWorldPosY;
            }
        }
    }

    /// <summary>
    /// Resets when deactivated since this can be re-used.
    /// Any new components I create I need to make sure I clean up here!
    /// </summary>
    public void Reset()
    {
        bankingAngle = 0.0f;
        m_markedOkForPersistence = false;
        m_updatePosition = false;

        // Reloads speed, box and touch values from the config each time, so a reused body starts
        // from config values rather than leftover state.
        speed = Config().speed;
        box = Config().box;

        m_touchExtraPadding = Config().touchExtraPadding;
        m_touchExtraCornerRadius = Config().touchExtraCornerRadius;
        m_touchUpOffset = Config().touchUpOffset;
        // Cached for PositionChanged and ForcePosition2, which both call into m_world.
        m_world = Main.GetInstance().GetWorld();
    }

    public void ResetPosition()
    {
        // Writes the active slot directly, skipping the setter: no onChange, no deferral, no
        // display or grid update.
        m_position = new Vector3(0, 0, 0);
    }

    public void InitOnceOnCreateNew(EntityController ec)
    {
        this.ec = ec;

        Reset();
    }

    // Only used at init.
    private float ParseAttributeHelper(XmlNode config, string name, float defaultVal)
    {
        // A missing attribute yields defaultVal; an attribute that is present but not numeric
        // makes float.Parse throw.
        XmlAttribute attr = config.Attributes[name];
        if (attr != null)
            return float.Parse(attr.Value);
        else
            return defaultVal;
    }

    public object GetSaveObject()
    {
        // With no mark, the current position is taken as the safe one, and a severe log records
        // it.
        if (!m_markedOkForPersistence)
        {
            DBG.Log("pos_persistence", DBG.LogSeverity.SEVERE);
            m_lastSafePersistedPosition = m_position;
        }

        Dictionary<string, object> dict = new Dictionary<string, object>();

        // Only the top-level fields use the safe position; each layout slot below is saved with
        // its live value.
        dict["positionX"] = m_lastSafePersistedPosition.x.ToString();
        dict["positionY"] = m_lastSafePersistedPosition.y.ToString();
        dict["positionZ"] = m_lastSafePersistedPosition.z.ToString();

        for (int i = 0; i < GlobalVars.numLayouts; i++)
        {
            Dictionary<string, object> layout = new Dictionary<string, object>();
            layout["positionX"] = m_layouts[i].x.ToString();
            layout["positionY"] = m_layouts[i].y.ToString();
            layout["positionZ"] = m_layouts[i].z.ToString();

            // Keys are "layout0", "layout1" and so on; LoadObject reads the same names.
            string layoutName = "layout" + i;
            dict[layoutName] = layout;
        }

        for (int i = 0; i < GlobalVars.numWorldWarLayouts; i++)
        {
            Dictionary<string, object> layout = new Dictionary<string, object>();
            layout["positionX"] = m_worldWarLayouts[i].x.ToString();
            layout["positionY"] = m_worldWarLayouts[i].y.ToString();
            layout["positionZ"] = m_worldWarLayouts[i].z.ToString();

            string layoutName = "world_war_layout" + i;
            dict[layoutName] = layout;
        }

        return dict;
    }

    public void LoadObject(object node)
    {
        // If node is not this dictionary type, the as-cast yields null and the first ContainsKey
        // throws.
        Dictionary<string, object> dict = node as Dictionary<string, object>;

        if(ec.HasTag(TagEnum.town_hall))
        {
        DBG.Log("TOWN");
        }

        for (int i = 0; i < GlobalVars.numLayouts; i++)
        {
            string layoutName = "layout" + i;
            // A slot without saved data falls back to the top-level position when it is slot 0 or
            // the entity is not multi-layout through ec.IsValidMultiLayout; other slots get the
            // empty marker.
            if (dict.ContainsKey(layoutName))
            {
                Dictionary<string, object> layout = dict[layoutName] as Dictionary<string, object>;

                float x = System.Convert.ToSingle(layout["positionX"]);
                float y = System.Convert.ToSingle(layout["positionY"]);
                float z = System.Convert.ToSingle(layout["positionZ"]);

                m_layouts[i] = new Vector3(x, y, z);
            }
            else if ((i == 0) || (!ec.IsValidMultiLayout()))
            {
                // Load first layout and Default (First layout) : Keep existing system format but back compatibility
                // Or have not saved layouts, so put the building at the default position

                float x = System.Convert.ToSingle(dict["positionX"]);
                float y = System.Convert.ToSingle(dict["positionY"]);
                float z = System.Convert.ToSingle(dict["positionZ"]);

                m_layouts[i] = new Vector3(x, y, z);
            }
            else
            {
                // Load 2 onwards layouts no saved data : Possibly no affordable player layout slots
                m_layouts[i] = new Vector3(100f, 100f, 100f);
            }

            // Set position by loaded active layout
            if (i == ec.pm.GetActiveBaseLayout() && !GlobalVars.useWorldWarLayout)
            {
                // The slot already holds this value, so for a moving body the setter sees no
                // change and only raises onChange. Zero-speed or dragged bodies go through
                // ForcePosition2, which also updates the display and the recorded grid cell.
                position = m_layouts[i];
            }
        }

        //Load world war layouts
        for (int i = 0; i < GlobalVars.numWorldWarLayouts; i++)
        {
            string layoutName = "world_war_layout" + i;
            if (dict.ContainsKey(layoutName))
            {
                Dictionary<string, object> layout = dict[layoutName] as Dictionary<string, object>;

                float x = System.Convert.ToSingle(layout["positionX"]);
                float y = System.Convert.ToSingle(layout["positionY"]);
                float z = System.Convert.ToSingle(layout["positionZ"]);

                m_worldWarLayouts[i] = new Vector3(x, y, z);
            }
            else if((i == 0) || (!ec.IsValidMultiLayout()))
            {
                // Load first layout, and Default (First layout) : Keep existing system format but back compatibility 
                // Or have not saved layouts, so put the building at the default position

                float x = System.Convert.ToSingle(dict["positionX"]);
                float y = System.Convert.ToSingle(dict["positionY"]);
                float z = System.Convert.ToSingle(dict["positionZ"]);

                m_worldWarLayouts[i] = new Vector3(x, y, z);
            }
            else
            {
                // Load 2 onwards layouts no saved data : Possibly no affordable player layout slots
                m_worldWarLayouts[i] = new Vector3(100f, 100f, 100f);
            }

            // Set position by loaded active layout
            if (i == ec.pm.GetActiveBaseLayout() && GlobalVars.useWorldWarLayout)
            {
                // Same as the base loop, but this runs only when the world-war array is active.
                position = m_worldWarLayouts[i];
            }
        }

        // The loaded position becomes the safe one, so an immediate save does not log
        // pos_persistence.
        MarkPositionSafeForPersistence();
    }

    public void SetSpeed(float newSpeed)
    {
        speed = newSpeed;
    }

	/**
	 * Aims at the given entity
	 *
	 */
	public void LookAt(EntityController go)
	{
		if(go != null)
		{
			// The direction setter normalizes the offset and may update banking; a null target
			// only logs.
			ec.isobody.direction = go.isobody.position - ec.isobody.position;
		}
		else
		{
			DBG.Log("null_go", DBG.LogSeverity.SEVERE);
		}
	}

    public void TweenToPosition(Vector3 pos)
    {
        // The logical slot changes at once, skipping the setter and the grid, while the display is
        // eased over 0.05 seconds through the tweenPosition property.
        m_position = pos;

        HOTween.To(this, .05f, new TweenParms().Prop("tweenPosition", pos));
    }

    public void ForcePosition2(Vector3 pos)
    {
        // Sets the tween value, display, last, current and next positions together, so a pending
        // deferred move no longer changes anything when FixedUpdate commits it.
        m_tweenPos = pos;
        ec.display.ForcePosition(pos);
        lastPosition = m_position = m_nextPosition = pos;

        // Read back through the active slot: if the layout index is out of range, the write was
        // dropped and this is slot 0 instead of pos.
        Vector3 curPos = position;

        // Records the cell without calling World.MoveUnit; the next PositionChanged measures from
        // this cell.
        m_lastWorldX = m_world.GamePosToWorldPosX(curPos);
        m_lastWorldY = m_world.GamePosToWorldPosY(curPos);

        lastUpdateDelay = 0;

        if(ec != null)
        {
            ec.UpdateGroupPositions();
        }
    }

    public Vector3 tweenPosition
    {
        get
        {
            return m_tweenPos;
        }

        set
        {
            m_tweenPos = value;

            // Converts each tweened iso position to screen space for the display.
            Vector3 interpolated = IsoTransform.getInstance().isoToScreen(m_tweenPos);
            ec.display.interpolatedPosition = interpolated;
        }
    }

    public Vector3 direction
    {
        set
        {
            // The old direction is kept for the banking comparison.
            lastDirection = m_direction;
            // Unity returns a zero vector when normalizing a near-zero vector, so a zero offset
            // leaves direction at zero.
            m_direction = value.normalized;


            ec.display.MarkDirectionDirty();

            // Banking is only recomputed for fighters away from the peaceful home; other bodies
            // keep their last bankingAngle.
            if (ec.entityId == TagEnum.fighter && !Main.GetInstance().IsAtPeacefulHome())
            {
                fighterBankingLogic();
            }
        }
        get
        {
            return m_direction;
        }
    }

    public float touchExtraPadding
    { get { return m_touchExtraPadding; } }

    public float touchExtraCornerRadius
    { get { return m_touchExtraCornerRadius;  } }

    public float touchUpOffset
    { get { return m_touchUpOffset; } }

    /// <summary>
    /// For multi-layout entities and debris, moves to the active slot and shows the entity if ec
    /// reports a valid position, otherwise hides it. True means placement is allowed there.
    /// Entities that are neither multi-layout nor debris return true without being moved.
    /// </summary>
    public bool UpdateActiveLayout()
    {
        if (IsValidMultiLayout())
        {
            // The index range depends on which array is active, since the two arrays can differ in
            // length.
            if (ec.pm.GetActiveBaseLayout() >= 0 && ec.pm.GetActiveBaseLayout() < (!GlobalVars.useWorldWarLayout ? GlobalVars.numLayouts : GlobalVars.numWorldWarLayouts))
            {
                if (ec.IsPositionValid())
                {
                    this.ForcePosition2(GetLayout(ec.pm.GetActiveBaseLayout()));
                    ec.display.Show();
                    if (Util.BuildingPlacementAllowed(ec))
                        return true;
                }
                else
                {
                    ec.display.Hide();
                    return false;
                }
            }
            return false;
        }
        else if (ec.HasTag(TagEnum.debris))
        {
            // Debris is always hidden while the world-war layouts are active.
            if (GlobalVars.useWorldWarLayout)
            {
                ec.display.Hide();
                return false;
            }

            if (ec.IsPositionValid())
            {
                this.ForcePosition2(GetLayout(ec.pm.GetActiveBaseLayout()));
                ec.display.Show();

                if (Util.BuildingPlacementAllowed(ec))
                {
                    return true;
                }
            }
            else
            {
                ec.display.Hide();
                return false;
            }
        }
        return true;
    }

    public void SetInvalidLayouts()
    {
        if (!ec.IsValidMultiLayout())
        {
            DBG.Log("Trying to invalidate something's position that should not be invalidated", global::DBG.LogSeverity.SEVERE);
            return;
        }

        // Marks every base slot except the active one as empty, and every world-war slot, the
        // active index included.
        for (int i = 0; i < GlobalVars.numLayouts; i++)
        {
            if (i != ec.pm.GetActiveBaseLayout())
            {
                m_layouts[i] = new Vector3(100f, 100f, 100f);
            }
        }

        for (int i = 0; i < GlobalVars.numWorldWarLayouts; i++)
        {
            m_worldWarLayouts[i] = new Vector3(100f, 100f, 100f);
        }
    }

    // Warning : Cross destory, Will be valid only on the currently active player
    public void InvalidateLayout(int layout, bool isToWorldWar = false)
    {
        if (!ec.IsValidMultiLayout())
        {
            DBG.Log("Trying to invalidate something's position that should not be invalidated", global::DBG.LogSeverity.SEVERE);
            return;
        }

        // The world-war array is chosen if either the global flag or the argument says so. The
        // index is not range-checked, so an out-of-range value throws.
        bool isWorldWarLayout = GlobalVars.useWorldWarLayout || isToWorldWar;
        if (isWorldWarLayout)
        {
            m_worldWarLayouts[layout] = new Vector3(100f, 100f, 100f);
        }
        else
        {
            m_layouts[layout] = new Vector3(100f, 100f, 100f);
        }
    }

    public bool IsLayoutValid(int layout)
    {
        // The empty marker has x 100, so any |x| of 90 or more counts as unset.
        return Mathf.Abs(m_layouts[layout].x) < 90;
    }

    public bool IsWarLayoutValid(int layout)
    {
        // Non-critical entities count as valid in every world-war slot, whatever is stored there.
        return ec.IsNonCritical() || Mathf.Abs(m_worldWarLayouts[layout].x) < 90;
    }

    public bool IsPositionValid()
    {
        return Mathf.Abs(m_position.x) < 90;
    }

    public void CopyLayout(int fromIndex, int toIndex, bool fromIsWorldWar, bool toIsWorldWar)
    {
        // Copies one slot in either direction between the two arrays; neither index is
        // range-checked.
        if (fromIsWorldWar)
        {
            if (toIsWorldWar)
            {
                m_worldWarLayouts[toIndex] = m_worldWarLayouts[fromIndex];
            }
            else
            {
                m_layouts[toIndex] = m_worldWarLayouts[fromIndex];
            }
        }
        else
        {
            if (toIsWorldWar)
            {
                m_worldWarLayouts[toIndex] = m_layouts[fromIndex];
            }
            else
            {
                m_layouts[toIndex] = m_layouts[fromIndex];
            }
        }
    }

    // Warning : Cross destory, Works only on the currently active player
    Vector3 GetLayout(int index)
    {
        // Out-of-range indexes return slot 0 of the active array rather than throwing.
        if (GlobalVars.useWorldWarLayout)
        {
            if (index >= 0 && index < GlobalVars.numWorldWarLayouts)
            {
                return m_worldWarLayouts[index];
            }
            else
            {
                return m_worldWarLayouts[0];
            }
        }
        else
        {
            if (index >= 0 && index < GlobalVars.numLayouts)
            {
                return m_layouts[index];
            }
            else
            {
                return m_layouts[0];
            }
        }
    }

    // Warning : Cross destory, Works only on the currently active player
    void SetLayout(int index, Vector3 position)
    {
        // Out-of-range indexes leave both arrays unchanged.
        if (GlobalVars.useWorldWarLayout)
        {
            if (index >= 0 && index < GlobalVars.numWorldWarLayouts)
            {
                m_worldWarLayouts[index] = position;
            }
        }
        else
        {
            if (index >= 0 && index < GlobalVars.numLayouts)
            {
                m_layouts[index] = position;
            }
        }
    }

    public List<Vector3> GetLayoutPositions()
    {
        // Order is all base slots, then all world-war slots; SetLayoutPositions reads them in the
        // same order.
        List<Vector3> layoutPos = new List<Vector3>(m_layouts);
        layoutPos.AddRange(new List<Vector3>(m_worldWarLayouts));
        return layoutPos;
    }

    public void SetLayoutPositions(List<Vector3> layoutPos)
    {
        // Needs at least one entry per slot. Example: 3 base and 2 world-war slots need 5 entries.
        if (layoutPos.Count < m_layouts.Length + m_worldWarLayouts.Length)
        {
            DBG.Log("Not enough layout positions for the new wonder!", DBG.LogSeverity.SEVERE);
            return;
        }

        for(int i = 0; i < m_layouts.Length; i++)
        {
            m_layouts[i] = layoutPos[0];
            // Takes from the front of the caller's list, so the list loses the entries used here
            // and keeps any extras.
            layoutPos.RemoveAt(0);
        }
            
        for(int i = 0;i < m_worldWarLayouts.Length; i++)
        {
            m_worldWarLayouts[i] = layoutPos[0];
            layoutPos.RemoveAt(0);
        }
    }

    public void SetPosition(Vector3 position, bool test)
    {
        if (!test)
        {
            // Unless testing, the grid cell is moved to the target before the position is
            // assigned, even when the setter defers the move.
            PositionChanged(position);
        }
        this.position = position;
    }

    public void MarkPositionSafeForPersistence()
    {
        // Sets the position that GetSaveObject writes at top level and clears its missing-mark
        // warning.
        m_lastSafePersistedPosition = m_position;
        m_markedOkForPersistence = true;
    }
}
