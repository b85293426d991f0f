#region ##### USING DIRECTIVES #####

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

public class World 
{
    #region ===== Constants =====

    public const int BOTTOM_LEFT_X = 9;
    public const int BOTTOM_LEFT_Y = 51;

    public const int TOP_LEFT_X = 51;
    public const int TOP_LEFT_Y = 51;

    public const int BOTTOM_RIGHT_X = 9;
    public const int BOTTOM_RIGHT_Y = 9;

    public const int TOP_RIGHT_X = 51;
    public const int TOP_RIGHT_Y = 9;

    public const int BUFFER = 3;
    private const int NUM_INITIAL_ENTITY_LISTS = 2000; 
    private const int INITIAL_ENTITY_LIST_SIZE = 40; 
    #endregion
    #region ##### PRIVATE MEMBERS #####

    /// <summary>
    /// Flag values that are combined with | in each cell's int. Bit 9 is NoTroopZone and is listed
    /// last.
    /// </summary>
    public enum GridCode
    {
        Blocked = 1 << 0, //	A cell in the grid with this code CANNOT be traveled on
        PartialBlocked = 1 << 1,
        Road = 1 << 2, //	A cell in the grid with this code CAN be traveled on, but not built on
        Wall = 1 << 3, //A cell in the grid with this code configures the wall shape or cannot be pathed over.  Similar to blocked.
        StartBuilding = 1 << 4, // A cell in the grid with this code marks the start of the build process and will be made one of the other codes when complete
        Expansion = 1 << 5, //A cell in the grid with this code has no meaning except general  logic reasons.
        Gate = 1 << 6, //Marks this cell as the start of a gate for the wall code to build around an opening.
        OpenGate = 1 << 7, //Marks this cell as an open gate.
        Building = 1 << 8, //A cell in the grid with this code is marked as a building cell
        Unplayable = 1 << 10, // A cell with this code cannot be used for building or pathfinding
        PartialExpansion = 1 << 11,
        PartialPosX = 1 << 12,
        PartialPosY = 1 << 13,
        PartialNegX = 1 << 14,
        PartialNegY = 1 << 15,
        /// <summary>
        /// Combination of PartialBlocked and all four direction bits, used to set or clear them
        /// together.
        /// </summary>
        PartialMask = (1 << 1) | (1 << 12) | (1 << 13) | (1 << 14) | (1 << 15),
        Traced = 1 << 16, //Used in pathfinding, indicates if I have traced this grid square
        AoeZone = 1 << 18,
        BufferTroopZone = 1 << 17,
        NoTroopZone = 1 << 9,
    }

    public bool m_showDebug;

    /// <summary>
    /// Indexes of the cells that are currently part of a no troop zone.
    /// 
    /// Removing a cell from this list requires a search through the list
    /// (m_activeNoTroopCells.Remove(ConvertXYToIndex(xpos, ypos))), so when
    /// no troop zones change frequently this can become expensive.
    ///
    /// If at some point we want to optimize this, we may store the index
    /// at which a cell is located in the list so that the cell can be
    /// dropped without a search.
    /// </summary>
    private List<ushort> m_activeNoTroopCells;

    /// <summary>
    /// Per-cell data kept alongside the grid codes.
    /// </summary>
    private struct GridData
    {
        public void Reset()
        {
            // Lists are created on the first Reset only and cleared afterwards, so repeated resets
            // do not allocate.
            if (GamePieces == null)
            {
                GamePieces = new List<EntityController>();
                Units = new List<EntityController>();
                AoeSources = new List<EntityController>();
            }
            else
            {
                GamePieces.Clear();
                Units.Clear();
                AoeSources.Clear();
            }

            NoTroopZoneCount = 0;
        }

        public int NoTroopZoneCount;
        public short Cost;
        public List<EntityController> GamePieces;
        public List<EntityController> Units;
        public List<EntityController> AoeSources;
    }

    private int m_width;
    private int m_height;
    private Vector3 m_worldOffset;

    private int[,] m_gridCodes;

    private GridData[,] m_gridData;
    private int m_gridCodeChangeCount;
    private List<List<EntityController>> m_availableEntityLists; // lists where we can just grab from. Save some GC reallocation stuff
    private List<List<EntityController>> m_usedEntityLists; // list of in use entity lists! so we can move em from avail into used list and then clear used later

    private HashSet<EntityController> m_tempHashSet; // reused set for collecting entities from several cells without duplicates
    private List<EntityController> m_lastList;

    #endregion
    #region ##### CONSTRUCTORS #####

    public World()
    {
        // Pre-allocating 2000 lists of 40 entries means area queries in a frame normally reuse
        // memory instead of allocating.
        m_availableEntityLists = new List<List<EntityController>>();
        m_usedEntityLists = new List<List<EntityController>>();
        for (int i = 0; i < NUM_INITIAL_ENTITY_LISTS; i++)
        {
            m_availableEntityLists.Add(new List<EntityController>(INITIAL_ENTITY_LIST_SIZE));
        }
        m_tempHashSet = new HashSet<EntityController>();

        m_gridCodeChangeCount = 0;
    }

    #endregion

    #region ##### PUBLIC PROPERTIES #####

    /// <summary>
    /// Gets invariant width of the world grid in game units
    /// </summary>
    /// <value>The width in game units of the world grid.</value>
    public int Width
    {
        get { return m_width; }
    }

    /// <summary>
    /// Gets invariant height of the world grid in game units
    /// </summary>
    /// <value>The height in game units of the world grid.</value>
    public int Height
    {
        get { return m_height; }
    }

    /// <summary>
    /// Gets the world offset.
    /// </summary>
    /// <value>The world offset.</value>
    public Vector2 WorldOffset
    {
        get { return m_worldOffset; }
    }

    /// <summary>
    /// Gets the grid codes.
    /// </summary>
    /// <value>The grid codes.</value>
    public int[,] GridCodes
    {
        get { return m_gridCodes; }
    }

    #endregion

    #region ##### EVENT HANDLERS #####
    /* none */
    #endregion

    #region ##### PUBLIC METHODS #####
    public void AddAoe(int x, int y, EntityController obj)
    {
        // The AoeZone flag stays set while any source remains on the cell (see RemoveAoe).
        SetCode(x, y, GridCode.AoeZone, true);
        m_gridData[x, y].AoeSources.Add(obj);

        Main main = Main.GetInstance();
        // Units already on the cell are registered now. Units arriving later are registered by
        // AddUnit.
        foreach (EntityController receiver in m_gridData[x, y].Units)
        {
            if (receiver.HasTag(TagEnum.player_troop) || receiver.HasTag(TagEnum.defender))
            {
                main.aoeManager.RegisterAoeReceiver(obj, receiver);
            }
        }
    }
    /// <summary>
    /// Convenience function to remove an entity location before it is added again,
    /// because this code will also call StartObjectBuilding and CompleteObjectBuilding
    /// </summary>
    public void AddObjectBuilding(EntityController entity)
    {
        // Removing first keeps the cell lists and no troop counts from doubling when the entity is
        // already on the grid. Start must come before Complete because Complete clears the
        // StartBuilding code.
        RemoveObjectBuilding(entity);
        StartObjectBuilding(entity);
        CompleteObjectBuilding(entity);
    }

    /// <summary>
    /// Clears all building related codes in the given area.
    /// </summary>
    /// <param name="gameCenter">Position in game space</param>
    /// <param name="size">Size of region</param>
    private void ClearBuilding(Vector3 gameCenter, Vector3 size)
    {
        // Every building-related bit is removed, including PartialMask, which clears
        // PartialBlocked and all four direction bits in one call. Expansion and no troop codes are
        // left as they are.
        SetCodesInArea(gameCenter, size, GridCode.StartBuilding, false);
        SetCodesInArea(gameCenter, size, GridCode.Wall, false);
        SetCodesInArea(gameCenter, size, GridCode.Gate, false);
        SetCodesInArea(gameCenter, size, GridCode.OpenGate, false);
        SetCodesInArea(gameCenter, size, GridCode.Blocked, false);
        SetCodesInArea(gameCenter, size, GridCode.PartialMask, false);
        SetCodesInArea(gameCenter, size, GridCode.Road, false);
        SetCodesInArea(gameCenter, size, GridCode.Building, false);
        SetCodesInArea(gameCenter, size, GridCode.Unplayable, false);
    }

    /// <summary>
    /// Complete adding an object building once it has been loaded.  
    /// </summary>
    /// <param name="entity">Entity.</param>
    public void CompleteObjectBuilding(EntityController entity)
    {
        IsoBody entityBody = entity.isobody;
        Tag entityTag = entity.GetTagComponent();
        // This reads the tag before the null checks below, so the entity must have a tag
        // component.
        bool disablePartials = entityTag.HasTag(TagEnum.disable_partial_blocking);

        if (entityTag != null && entityTag.HasTag(TagEnum.path_blocker) && entityBody != null)
        {
            // Buildings also receive the Building code. Other path blockers get only Blocked and
            // the partial edges.
            if (entityTag.HasTag(TagEnum.building))
            {
                SetActualBuildingComplete(entityBody.position, entityBody.box, !disablePartials);
            }
            else
            {
                SetPathBlockerComplete(entityBody.position, entityBody.box, !disablePartials);
            }
        }

        if (entityTag != null && entityTag.HasTag(TagEnum.expansion) && entityBody != null)
        {
            SetCodesInArea(entityBody.position, entityBody.box, GridCode.Expansion, true);
        }

        if (entityTag != null && entityTag.HasTag(TagEnum.wall) && entityBody != null)
        {
            SetCodesInArea(entityBody.position, entityBody.box, GridCode.Wall, true);
            if (entity.IsGate())
            {
                // Gate codes mark only the single cell at the body position, not the whole box.
                SetCode(entityBody.position, GridCode.Gate, true);
                if (entity.IsGateOpen())
                {
                    SetCode(entityBody.position, GridCode.OpenGate, true);
                }
            }
        }

        // Shipments are marked as road here, and RemoveObjectBuildingFromLocation clears road for
        // the same tags.
        if (entityTag != null && (entityTag.HasTag(TagEnum.road) || entityTag.HasTag(TagEnum.trap) || entityTag.HasTag(TagEnum.shipment)))
        {
            if (entityBody != null)
            {
                SetCodesInArea(entityBody.position, entityBody.box, GridCode.Road, true);
            }
        }

        // Group pieces are completed recursively. Unlike StartObjectBuilding, a null list is not
        // checked here.
        List<EntityController> pieces = entity.GetGroupObjects();
        foreach (EntityController piece in pieces)
        {
            CompleteObjectBuilding(piece);
        }
    }

    /// <summary>
    /// Converts an index value to x and y
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public void ConvertIndexToXY(int index, out int x, out int y)
    {
        // Inverse of ConvertXYToIndex: 125 on a 60-wide grid gives x = 5 and y = 2.
        x = index % m_width;
        y = index / m_width;
    }

    // Returns the 4 current world coordinates of a render quad. All 4 return Z coordinates are set to zToUse
    public Vector3[] ConvertWorldXYToRenderQuad(int x, int y, float zToUse)
    {
        // The half-cell shift makes integer coordinates name cell centres, so the corners sit half
        // a cell either side.
        Vector3 offset = new Vector3(0.5f, 0.5f, 0);
        Vector3 upperLeft = new Vector3(x, y, 0) - offset - m_worldOffset;
        Vector3 upperRight = new Vector3(x + 1, y, 0) - offset - m_worldOffset;
        Vector3 lowerRight = new Vector3(x + 1, y + 1, 0) - offset - m_worldOffset;
        Vector3 lowerLeft = new Vector3(x, y + 1, 0) - offset - m_worldOffset;
        Vector3[] renderQuad = new Vector3[]{ IsoTransform.iso2Screen(upperLeft),
                                      IsoTransform.iso2Screen(upperRight),
                                      IsoTransform.iso2Screen(lowerRight),
                                      IsoTransform.iso2Screen(lowerLeft) };
        renderQuad[0].z = zToUse;
        renderQuad[1].z = zToUse;
        renderQuad[2].z = zToUse;
        renderQuad[3].z = zToUse;
        return renderQuad;
    }

    // Upside-down y axis indexing
    private ushort ConvertXYToIndex(int x, int y)
    {
        // Row-major index: on a 60-wide grid, (5,2) gives 2*60+5 = 125. The cast to ushort needs
        // the grid to hold at most 65535 cells (see Init).
        return (ushort)(y * m_width + x);
    }

    /// <summary>
    /// Converts the game world position to a world grid x position.  
    /// </summary>
    /// <returns>The world position x.</returns>
    /// <param name="gamePos">position in game space</param>
    public int GamePosToWorldPosX(Vector3 gamePos)
    {
        // Adding the fractional part before truncating rounds to the nearest cell, with halves
        // rounding up for positive values. For example, 10.3 becomes 10.6 and truncates to 10,
        // while 10.7 becomes 11.4 and truncates to 11.
        Vector3 isoPosition = gamePos + m_worldOffset;
        var crystalNotation = isoPosition.x - Mathf.Floor(isoPosition.x);
        return (int)(isoPosition.x + crystalNotation);
    }

    public int GamePosToWorldPosY(Vector3 gamePos)
    {
        Vector3 isoPosition = gamePos + m_worldOffset;
        var crystalNotation = isoPosition.y - Mathf.Floor(isoPosition.y);
        return (int)(isoPosition.y + crystalNotation);
    }

    /// <summary>
    /// Same rounding as GamePosToWorldPosX, applied to a single axis.
    /// </summary>
    public int GameXToWorldPosX(float gameX)
    {
        var worldX = gameX + m_worldOffset.x;
        var fraction = worldX - Mathf.Floor(worldX);
        return (int)(worldX + fraction);
    }

    /// <summary>
    /// Same rounding as GamePosToWorldPosY, applied to a single axis.
    /// </summary>
    public int GameYToWorldPosY(float gameY)
    {
        var worldY = gameY + m_worldOffset.y;
        var fraction = worldY - Mathf.Floor(worldY);
        return (int)(worldY + fraction);
    }

    public List<EntityController> GetAllInAreaOfType(int x, int y, int radius, TagEnum tagtype)
    {
        List<EntityController> entities = GetEntityList();
        int leftX = Math.Max(0, x - radius), rightX = Math.Min(Width - 1, x + radius);
        int topY = Math.Min(Height - 1, y + radius), bottomY = Math.Max(0, y - radius);
        int radiusSquared = radius * radius;

        // m_tempHashSet is shared by several queries. It must be cleared at the start of each one
        // and is not safe for nested or concurrent use.
        m_tempHashSet.Clear();
        for (int j = bottomY; j <= topY; ++j)
        {
            for (int i = leftX; i <= rightX; ++i)
            {
                // The circle test uses squared distance between cell coordinates, so radius 0
                // returns only the centre cell. The bounds above clamp the square to the grid
                // before testing.
                int distSquared = ((i - x) * (i - x) + (j - y) * (j - y));
                if (distSquared <= radiusSquared)
                {
                    // With TagEnum.NULL, each cell's lists are appended directly. An entity
                    // covering several cells within the radius then appears once per cell. A
                    // filtered query is collected through m_tempHashSet and holds each entity
                    // once.
                    if (tagtype == TagEnum.NULL)
                    {
                        entities.AddRange(m_gridData[i, j].Units);
                        entities.AddRange(m_gridData[i, j].GamePieces);
                    }
                    else
                    {
                        foreach (var item in m_gridData[i, j].Units)
                        {
                            if (item.GetTagComponent().HasTag(tagtype))
                            {
                                m_tempHashSet.Add(item);
                            }
                        }

                        foreach (var item in m_gridData[i, j].GamePieces)
                        {
                            if (item.GetTagComponent().HasTag(tagtype))
                            {
                                m_tempHashSet.Add(item);
                            }
                        }
                    }
                }
            }
        }

        // Only the filtered path fills m_tempHashSet, so only that path copies from it.
        if (tagtype != TagEnum.NULL)
        {
            foreach (var item in m_tempHashSet)
            {
                entities.Add(item);
            }
        }
        return entities;
    }

    /// <summary>
    /// Gets all units.
    /// </summary>
    /// <returns>The all units.</returns>
    /// <param name="worldX">World x.</param>
    /// <param name="worldY">World y.</param>
    public List<EntityController> GetAllUnits(int worldX, int worldY)
    {
        return m_gridData[worldX, worldY].Units;
    }

    /// <summary>
    /// Gets the aoe sources, don't call between AoeManager update() calls since this information will change WHENEVER new aoe circles are added
    /// 
    /// Only use it for read only operations.
    /// </summary>
    /// <returns>The aoe sources single frame only read only.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public List<EntityController> GetAoeSources_SingleFrameOnly_ReadOnly(int x, int y)
    {
        // This returns the cell's live list, not a pooled copy. Changes made to it change the
        // grid.
        return m_gridData[x, y].AoeSources;
    }

    /// <summary>
    /// Gets all static objects found within radius of given position
    /// </summary>
    /// <returns>The builds in area.</returns>
    /// <param name="x">world x position</param>
    /// <param name="y">world y position</param>
    /// <param name="radius">radius to search in</param>
    public List<EntityController> GetBuildsInArea(int x, int y, int radius)
    {
        return GetStaticObjectsInAreaofType(x, y, radius, TagEnum.NULL);
    }

    public List<EntityController> GetBuildsInEntityOfType(EntityController entity, TagEnum tagtype)
    {
        // GetEntityExtents does not clamp, so the entity must lie fully inside the grid or the
        // cell lookup below will throw.
        m_tempHashSet.Clear();

        int startx, endx, starty, endy;
        GetEntityExtents(entity, out startx, out endx, out starty, out endy);
        for (int j = starty; j <= endy; ++j)
        {
            for (int i = startx; i <= endx; ++i)
            {
                foreach (EntityController entitycontroller in m_gridData[i, j].GamePieces)
                {
                    if (tagtype == TagEnum.NULL || entitycontroller.GetTagComponent().HasTag(tagtype))
                    {
                        m_tempHashSet.Add(entitycontroller);
                    }
                }
            }
        }

        List<EntityController> entities = GetEntityList();
        foreach (var item in m_tempHashSet)
        {
            entities.Add(item);
        }

        return entities;
    }

    /// <summary>
    /// Gets specific builds at a give position
    /// </summary>
    /// <returns>The builds of type.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="tagtype">Tagtype.</param>
    public List<EntityController> GetBuildsOfType(int x, int y, TagEnum tagtype)
    {
        List<EntityController> entities = GetEntityList();
        foreach (EntityController entityController in m_gridData[x, y].GamePieces)
        {
            if (entityController.GetTagComponent().HasTag(tagtype) || tagtype == TagEnum.NULL)
            {
                entities.Add(entityController);
            }
        }

        return entities;
    }

    /// <summary>
    /// Gets the code at the given position
    /// </summary>
    /// <returns>The code.</returns>
    /// <param name="xpos">X position of cell</param>
    /// <param name="ypos">Y position of cell</param>
    public int GetCodes(int xpos, int ypos)
    {
        return m_gridCodes[xpos, ypos];
    }

    /// <summary>
    /// sends back the grid code given a world position
    /// </summary>
    /// <returns>The codes from world v3.</returns>
    /// <param name="worldV3">World v3.</param>
    public int GetCodesFromWorldV3(Vector3 worldV3)
    {
        // Truncation rather than floor, so negative grid coordinates collapse toward 0 instead of
        // going out of range by one.
        worldV3 = worldV3 + GetGridWorldOffset();

        return m_gridCodes[(int)worldV3.x, (int)worldV3.y];
    }

    /// <summary>
    /// Gets the default cost of the cell.
    /// </summary>
    /// <returns>The default cost.</returns>
    /// <param name="xpos">Xpos.</param>
    /// <param name="ypos">Ypos.</param>
    public short GetDefaultCost(int xpos, int ypos)
    {
        return m_gridData[xpos, ypos].Cost;
    }

    public List<EntityController> GetEntities(int worldX, int worldY)
    {
        return m_gridData[worldX, worldY].GamePieces;
    }

    /// <summary>
    /// get entities that implement the given component
    /// Don't use in an animation loop
    /// </summary>
    /// <returns>The entities with component.</returns>
    /// <param name="worldX">World x.</param>
    /// <param name="worldY">World y.</param>
    /// <param name="componentType">Component type.</param>
    public List<EntityController> GetEntitiesWithComponent(int worldX, int worldY, string componentType)
    {
        List<EntityController> entities = GetEntityList();
        foreach (EntityController entityController in m_gridData[worldX, worldY].GamePieces)
        {
            if (entityController.GetComponent(componentType) != null)
            {
                entities.Add(entityController);
            }
        }

        return entities;
    }

    public void GetEntityExtents(EntityController go, out int startx, out int endx, out int starty, out int endy)
    {
        IsoBody isoBody = go.isobody;
        GetEntityExtents(isoBody.position, isoBody.box, out startx, out endx, out starty, out endy);
    }

    public void GetEntityExtents(Vector3 center, Vector3 box, out int startx, out int endx, out int starty, out int endy)
    {
        // Even sizes add the fractional part of the centre and odd sizes subtract it. An even box
        // centred on a cell corner therefore still covers exactly box.x whole cells.
        float numxsign = Mathf.RoundToInt(box.x) % 2 == 0 ? 1 : -1;
        float numysign = Mathf.RoundToInt(box.y) % 2 == 0 ? 1 : -1;

        Vector3 halfbox = box * 0.5f;
        Vector3 mycenter = center + m_worldOffset;

        var xfraction = mycenter.x - Mathf.Floor(mycenter.x);
        var yfraction = mycenter.y - Mathf.Floor(mycenter.y);
        // Worked example on a 60-wide grid: a box of width 3 at game x 0 gives mycenter.x = 30,
        // fraction 0, floor(1.5) = 1, so startx = 29 and endx = 31. A box of width 2 at game x 0.5
        // gives mycenter.x = 30.5, sign +1, and startx = 30.5 - 1 + 0.5 = 30, endx = 31.
        startx = (int)(mycenter.x - Mathf.Floor(halfbox.x) + numxsign * xfraction);
        // The end is inclusive: the area always spans (int)box cells on each axis, and the result
        // is not clamped to the grid.
        endx = startx + (int)box.x - 1;
        starty = (int)(mycenter.y - Mathf.Floor(halfbox.y) + numysign * yfraction);
        endy = starty + (int)box.y - 1;
    }

    /// <summary>
    /// Lists handed out here come from a pool. They stay owned by the World and are only valid
    /// until the next Update, which clears their ownership and puts them back for reuse. Callers
    /// must not keep them across frames.
    /// </summary>
    private List<EntityController> GetEntityList()
    {
        List<EntityController> l;

        int numAvailableLists = m_availableEntityLists.Count;
        if (numAvailableLists > 0)
        {
            l = m_availableEntityLists[numAvailableLists - 1];
            m_availableEntityLists.RemoveAt(numAvailableLists - 1);
        }
        else
        {
            l = new List<EntityController>(INITIAL_ENTITY_LIST_SIZE);
        }

        // A pooled list may still hold entries from an earlier frame, so it is emptied before
        // being handed out.
        l.Clear();

        m_usedEntityLists.Add(l);
        // Only the most recent list is remembered, so ReleaseLastList can return just that one
        // early.
        m_lastList = l;

        return l;
    }

    public EntityController GetEntityWithComponent(int worldX, int worldY, string componentType)
    {
        foreach (EntityController entityController in m_gridData[worldX, worldY].GamePieces)
        {
            if (entityController.GetComponent(componentType) != null)
            {
                return entityController;
            }
        }

        return null;
    }

    /// <summary>
    /// Gets the entity with tag at the grid cell of the rounded iso position.
    /// </summary>
    /// <returns>The entity with tag.</returns>
    /// <param name="isoPos">Iso position.</param>
    /// <param name="tagType">Tag type.</param>
    public EntityController GetEntityWithTag(Vector3 isoPos, TagEnum tagType)
    {
        // round the iso position and convert it to world grid coordinates
        Vector3 isoPosIntegers = new Vector3(Mathf.Round(isoPos.x), Mathf.Round(isoPos.y), Mathf.Round(isoPos.z));
        
        Vector3 worldPos = Util.Waypoint2World(isoPosIntegers);
        return GetEntityWithTag((int)worldPos.x, (int)worldPos.y, tagType);
    }

    /// <summary>
    /// Gets the entity with tag.
    /// </summary>
    /// <returns>The entity with tag.</returns>
    /// <param name="worldX">x</param>
    /// <param name="worldY">y</param>
    /// <param name="tagType">Tag type.</param>
    public EntityController GetEntityWithTag(int worldX, int worldY, TagEnum tagType)
    {
        foreach (EntityController entityController in m_gridData[worldX, worldY].GamePieces)
        {
            Tag tc = entityController.GetTagComponent();
            if (tc != null && tc.HasTag(tagType))
            {
                return entityController;
            }
        }

        // no entity at world x,y has the tag type
        return null;
    }

    /// <summary>
    /// Gets the grid code change count.
    /// </summary>
    /// <returns>The grid code change count.</returns>
    public int GetGridCodeChangeCount()
    {
        return m_gridCodeChangeCount;
    }

    /// <summary>
    /// Returns the bitwise or of the grid codes of the specified grid section,
    /// assumes square grid coordinates have already been normalized
    /// </summary>
    /// <returns>The grid codes in area.</returns>
    /// <param name="startX">Start x.</param>
    /// <param name="startY">Start y.</param>
    /// <param name="endX">End x.</param>
    /// <param name="endY">End y.</param>
    public int GetGridCodesInArea(int startX, int startY, int endX, int endY)
    {
        int codes = 0;

        // The outer loop walks x (j) and the inner walks y (i). Both end values are exclusive, and
        // the bounds are not checked against the grid.
        for (int j = startX; j < endX; ++j)
        {
            for (int i = startY; i < endY; ++i)
            {
                codes |= m_gridCodes[j, i];
            }
        }

        return codes;
    }

    public int GetGridCodesUnderEntityController(EntityController entityController)
    {
        return GetGridCodesUnderIsoBody(entityController.isobody);
    }

    public int GetGridCodesUnderIsoBody(IsoBody isobody)
    {
        return GetGridCodesUnderIsoBodyAtPosition(isobody, isobody.position);
    }

    public int GetGridCodesUnderIsoBodyAtPosition(IsoBody isobody, Vector3 pos)
    {
        Vector3 worldPos = Util.GetWorldCoordinatesOfPosition(pos);
        Vector3 extents = isobody.GetBounds().extents;
        // Ceil is applied to both ends. With the exclusive end in GetGridCodesInArea, a body with
        // extents 1 at world x 10.5 covers columns 10 to 11: ceil(9.5) = 10 and ceil(11.5) = 12
        // (exclusive).
        int startx = Mathf.CeilToInt(worldPos.x - extents.x);
        int starty = Mathf.CeilToInt(worldPos.y - extents.y);
        int endx = Mathf.CeilToInt(worldPos.x + extents.x);
        int endy = Mathf.CeilToInt(worldPos.y + extents.y);

        return GetGridCodesInArea(startx, starty, endx, endy);
    }

    /// <summary>
    /// Gets the offset from game space to grid space.
    /// </summary>
    /// <returns>The grid world offset.</returns>
    public Vector3 GetGridWorldOffset()
    {
        return new Vector3(Width / 2f, Height / 2f, 0f);
    }

    /// <summary>
    /// Gets the indexes of the cells that are currently no troop zones.
    /// </summary>
    /// <returns>The no troop cells.</returns>
    public List<ushort> GetNoTroopCells()
    {
        return m_activeNoTroopCells;
    }

    /// <summary>
    /// Gets all static objects of tagtype found within radius of given position
    /// </summary>
    /// <returns>The static objects in area.</returns>
    /// <param name="x">world x position</param>
    /// <param name="y">world y position</param>
    /// <param name="radius">radius to search in</param>
    /// <param name="tagtype">Tagtype.</param>
    public List<EntityController> GetStaticObjectsInAreaofType(int x, int y, int radius, TagEnum tagtype)
    {
        m_tempHashSet.Clear();
        int leftX = Math.Max(0, x - radius), rightX = Math.Min(Width - 1, x + radius);
        int topY = Math.Min(Height - 1, y + radius), bottomY = Math.Max(0, y - radius);
        int radiusSquared = radius * radius;

        for (int j = bottomY; j <= topY; ++j)
        {
            for (int i = leftX; i <= rightX; ++i)
            {
                int distSquared = ((i - x) * (i - x) + (j - y) * (j - y));
                if (distSquared <= radiusSquared)
                {
                    foreach (EntityController entityController in m_gridData[i, j].GamePieces)
                    {
                        if (tagtype == TagEnum.NULL || entityController.GetTagComponent().HasTag(tagtype))
                        {
                            m_tempHashSet.Add(entityController);
                        }
                    }
                }
            }
        }

        List<EntityController> entities = GetEntityList();
        foreach (var item in m_tempHashSet)
        {
            entities.Add(item);
        }

        return entities;
    }

    /// <summary>
    /// Gets the builds of tagtype in the four cells next to the given position
    /// </summary>
    /// <returns>The surrounding builds of type.</returns>
    /// <param name="pos">Position in game space.</param>
    /// <param name="tagtype">Tagtype.</param>
    public List<EntityController> GetSurroundingBuildsOfType(Vector3 pos, TagEnum tagtype)
    {
        int worldX = GamePosToWorldPosX(pos);
        int worldY = GamePosToWorldPosY(pos);
        List<Vector2> directions = new List<Vector2>() { -Vector2.right, Vector2.right, Vector2.up, -Vector2.up };

        List<EntityController> entities = GetEntityList();
        foreach (Vector2 direction in directions)
        {
            int neighbourX = worldX + (int)direction.x;
            int neighbourY = worldY + (int)direction.y;
            if (neighbourX >= 0 && neighbourX < m_width && neighbourY >= 0 && neighbourY < m_height)
            {
                foreach (EntityController entityController in m_gridData[neighbourX, neighbourY].GamePieces)
                {
                    if (entityController.GetTagComponent().HasTag(tagtype) || tagtype == TagEnum.NULL)
                    {
                        entities.Add(entityController);
                    }
                }
            }
        }

        return entities;
    }

    /// <summary>
    /// Gets all units found within radius of given position
    /// </summary>
    /// <returns>The units in area.</returns>
    /// <param name="x">world x position</param>
    /// <param name="y">world y position</param>
    /// <param name="radius">radius to search in</param>
    public List<EntityController> GetUnitsInArea(int x, int y, int radius)
    {
        return GetUnitsInAreaOfType(x, y, radius, TagEnum.NULL);
    }

    /// <summary>
    /// Gets all units of tagtype found within radius of given position
    /// </summary>
    /// <returns>The units in area of type.</returns>
    /// <param name="x">world x position</param>
    /// <param name="y">world y position</param>
    /// <param name="radius">radius to search in</param>
    /// <param name="tagtype">Tagtype.</param>
    public List<EntityController> GetUnitsInAreaOfType(int x, int y, int radius, TagEnum tagtype)
    {
        List<EntityController> entities = GetEntityList();
        int leftX = Math.Max(0, x - radius), rightX = Math.Min(Width - 1, x + radius);
        int topY = Math.Min(Height - 1, y + radius), bottomY = Math.Max(0, y - radius);
        int radiusSquared = radius * radius;

        for (int j = bottomY; j <= topY; ++j)
        {
            for (int i = leftX; i <= rightX; ++i)
            {
                int distSquared = ((i - x) * (i - x) + (j - y) * (j - y));
                if (distSquared <= radiusSquared)
                {
                    if (tagtype == TagEnum.NULL)
                    {
                        entities.AddRange(m_gridData[i, j].Units);
                    }
                    else
                    {
                        foreach (var item in m_gridData[i, j].Units)
                        {
                            if (item.GetTagComponent().HasTag(tagtype))
                            {
                                entities.Add(item);
                            }
                        }
                    }
                }
            }
        }

        return entities;
    }

    /// <summary>
    /// Gets the units at a position that have the primary tag and, if given, the secondary tag
    /// </summary>
    /// <returns>The units of type.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    /// <param name="primaryTagtype">Primary tagtype.</param>
    /// <param name="secondaryTagtype">Secondary tagtype.</param>
    public List<EntityController> GetUnitsOfType(int x, int y, TagEnum primaryTagtype, TagEnum secondaryTagtype = TagEnum.NULL)
    {
        List<EntityController> entities = GetEntityList();
        foreach (EntityController entityController in m_gridData[x, y].Units)
        {
            if (entityController.GetTagComponent().HasTag(primaryTagtype))
            {
                if (secondaryTagtype == TagEnum.NULL || entityController.GetTagComponent().HasTag(secondaryTagtype))
                {
                    entities.Add(entityController);
                }
            }
        }

        return entities;
    }

    /// <summary>
    /// Renders the world grid debug overlay when debug display is enabled.
    /// </summary>
    public void RenderDebug()
    {
        if (m_showDebug && m_width != 0)
        {
            GL.Begin(GL.LINES);

            // The loops run in centred coordinates, and realX/realY map them back to grid indexes.
            // For odd sizes the last row and column are not drawn.
            int xOffset = m_width / 2;
            int yOffset = m_height / 2;
            for (int i = -yOffset; i < yOffset; i++)
            {
                for (int j = -xOffset; j < xOffset; j++)
                {
                    int realX = j + xOffset;
                    int realY = i + yOffset;

                    Color colToUse = Color.green;
                    Vector3 offset = new Vector3(0.5f, 0.5f, 0);
                    Vector3 upperLeft = new Vector3(j, i, 0) - offset;
                    Vector3 upperRight = new Vector3(j + 1, i, 0) - offset;
                    Vector3 lowerRight = new Vector3(j + 1, i + 1, 0) - offset;
                    Vector3 lowerLeft = new Vector3(j, i + 1, 0) - offset;
                    // Each code draws a box inset by its own offset, so nested outlines stay
                    // distinguishable within one cell.
                    if (!IsCompletelyOpenGridSquare(realX, realY) || HasCode(realX, realY, GridCode.Unplayable))
                    {
                        colToUse = Color.red;
                        if (HasCode(realX, realY, GridCode.BufferTroopZone))
                        {
                            colToUse = Color.black;
                        }
                    }
                    RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0, colToUse);

                    if (HasCode(realX, realY, GridCode.PartialBlocked))
                    {
                        colToUse = Color.blue;
                        RenderBoxPartialBlockDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.1f, colToUse, GetCodes(j + xOffset, i + yOffset));
                    }
                    if (IsRoad(realX, realY))
                    {
                        colToUse = Color.cyan;
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.2f, colToUse);
                    }

                    if (IsWall(realX, realY))
                    {
                        colToUse = Color.white;
                        if (HasCode(realX, realY, GridCode.Gate))
                        {
                            colToUse = Color.gray;
                            if (HasCode(realX, realY, GridCode.OpenGate))
                            {
                                colToUse = Color.cyan;
                            }
                        }
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.3f, colToUse);
                    }

                    if (HasCode(realX, realY, GridCode.StartBuilding))
                    {
                        colToUse = Color.magenta;
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.4f, colToUse);
                    }

                    if (HasCode(realX, realY, GridCode.Expansion))
                    {
                        colToUse = new Color(255 / 255f, 165 / 255f, 0 / 255f);
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0f, colToUse);
                    }

                    if (HasCode(realX, realY, GridCode.AoeZone))
                    {
                        colToUse = new Color(1.0f, 0, .5f);
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.15f, colToUse);
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.17f, colToUse);
                    }

                    if (HasCode(realX, realY, GridCode.PartialExpansion))
                    {
                        colToUse = Color.yellow;
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.0f, colToUse);
                    }

                    if (IsNoTroopZone(realX, realY))
                    {
                        colToUse = Color.white;
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.35f, colToUse);
                    }

                    if (GetAllUnits(realX, realY).Count > 0)
                    {
                        colToUse = Color.red;
                        RenderBoxDebug(upperLeft, upperRight, lowerRight, lowerLeft, 0.25f, colToUse);
                    }
                }
            }

            GL.End();
        }
    }

    /// <summary>
    /// Renders the box debug.
    /// </summary>
    /// <param name="v0">V0 top / left corner of cell</param>
    /// <param name="v1">V1 top / right corner of cell </param>
    /// <param name="v2">V2 bot / right corner of cell </param>
    /// <param name="v3">V3 bot / left corner of cell </param>
    /// <param name="offset">rendering offset towards center axis</param>
    /// <param name="col">Col.</param>
    private void RenderBoxDebug(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3, float offset, Color col)
    {
        v0.x += offset; v0.y += offset;
        v1.x -= offset; v1.y += offset;
        v2.x -= offset; v2.y -= offset;
        v3.x += offset; v3.y -= offset;

        v0 = IsoTransform.iso2Screen(v0);
        v1 = IsoTransform.iso2Screen(v1);
        v2 = IsoTransform.iso2Screen(v2);
        v3 = IsoTransform.iso2Screen(v3);
        GL.Color(col);

        GL.Vertex(v0);
        GL.Vertex(v1);

        GL.Vertex(v1);
        GL.Vertex(v2);

        GL.Vertex(v2);
        GL.Vertex(v3);

        GL.Vertex(v3);
        GL.Vertex(v0);
    }

    private void RenderBoxPartialBlockDebug(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3, float offset, Color col, int dirCode)
    {
        // Midpoints are taken from the corners before the inset. The direction spokes then reach
        // the true cell edges.
        Vector3 vMid = (v0 + v2) * 0.5f;
        Vector3 vLeftMid = (v0 + v1) * 0.5f;
        Vector3 vBotMid = (v2 + v3) * 0.5f;
        Vector3 vRightMid = (v3 + v0) * 0.5f;
        Vector3 vTopMid = (v1 + v2) * 0.5f;

        v0.x += offset; v0.y += offset;
        v1.x -= offset; v1.y += offset;
        v2.x -= offset; v2.y -= offset;
        v3.x += offset; v3.y -= offset;

        v0 = IsoTransform.iso2Screen(v0);
        v1 = IsoTransform.iso2Screen(v1);
        v2 = IsoTransform.iso2Screen(v2);
        v3 = IsoTransform.iso2Screen(v3);
        vMid = IsoTransform.iso2Screen(vMid);
        vRightMid = IsoTransform.iso2Screen(vRightMid);
        vTopMid = IsoTransform.iso2Screen(vTopMid);
        vLeftMid = IsoTransform.iso2Screen(vLeftMid);
        vBotMid = IsoTransform.iso2Screen(vBotMid);

        GL.Color(col);

        GL.Vertex(v0);
        GL.Vertex(v1);

        GL.Vertex(v1);
        GL.Vertex(v2);

        GL.Vertex(v2);
        GL.Vertex(v3);

        GL.Vertex(v3);
        GL.Vertex(v0);

        // Each direction bit draws one spoke from the centre toward the matching side of the cell.
        if ((dirCode & (int)GridCode.PartialNegX) > 0)
        {
            GL.Vertex(vMid);
            GL.Vertex(vRightMid);
        }
        if ((dirCode & (int)GridCode.PartialNegY) > 0)
        {
            GL.Vertex(vMid);
            GL.Vertex(vLeftMid);
        }

        if ((dirCode & (int)GridCode.PartialPosX) > 0)
        {
            GL.Vertex(vMid);
            GL.Vertex(vTopMid);
        }
        if ((dirCode & (int)GridCode.PartialPosY) > 0)
        {
            GL.Vertex(vMid);
            GL.Vertex(vBotMid);
        }
    }

    /// <summary>
    /// Resets the world grid to all 0's
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < m_height; i++)
        {
            for (int j = 0; j < m_width; j++)
            {
                m_gridCodes[j, i] = 0;
                // m_gridData holds structs. Calling Reset through the array element changes the
                // stored cell, whereas a copy in a local variable would not.
                m_gridData[j, i].Reset();

                // Note that unplayable must not be 0 (see pathfinder)
                if (i < BOTTOM_LEFT_X || i >= TOP_LEFT_Y || j < BOTTOM_LEFT_X || j >= TOP_LEFT_Y)
                {
                    SetCode(j, i, GridCode.Unplayable, true);
                    // Buffer strips are BUFFER cells wide and run just outside the playable
                    // square. This one covers rows 6 to 8 below it, limited to playable columns.
                    if (i < BOTTOM_LEFT_X && j >= BOTTOM_LEFT_X && j < TOP_LEFT_Y && i >= BOTTOM_LEFT_X - BUFFER)
                    {
                        SetCode(j, i, GridCode.BufferTroopZone, true);
                    }

                    // Strip of rows 51 to 53 above the playable square, limited to columns 9 to
                    // 50.
                    if (i >= TOP_LEFT_Y && j >= BOTTOM_LEFT_X && j < TOP_RIGHT_X && i < TOP_LEFT_Y + BUFFER)
                    {
                        SetCode(j, i, GridCode.BufferTroopZone, true);
                    }

                    // Strip of columns 6 to 8 left of the square, spanning rows 6 to 53 so the
                    // corners are covered too.
                    if (j >= BOTTOM_LEFT_X - BUFFER && i < TOP_LEFT_Y + BUFFER && i >= BOTTOM_LEFT_X - BUFFER && j < BOTTOM_LEFT_X)
                    {
                        SetCode(j, i, GridCode.BufferTroopZone, true);
                    }

                    // Strip of columns 51 to 53 right of the square, spanning rows 6 to 53.
                    if (j >= TOP_RIGHT_X && j < TOP_RIGHT_X + BUFFER && i >= BOTTOM_LEFT_X - BUFFER && i < TOP_LEFT_Y + BUFFER)
                    {
                        SetCode(j, i, GridCode.BufferTroopZone, true);
                    }
                }
            }
        }
        // Bump the change count once more so readers see the reset even when the grid has no
        // border cells.
        GridCodeCountPlusOne();
        // Reset clears every cell's NoTroopZoneCount, so the active list must be emptied as well
        // to stay in step.
        m_activeNoTroopCells.Clear();
    }

    /// <summary>
    /// Adds the entity to the game pieces of every grid cell it covers.
    /// </summary>
    private void PlaceBuilding(EntityController go)
    {
        int startx, endx, starty, endy;
        GetEntityExtents(go, out startx, out endx, out starty, out endy);

        for (int j = starty; j <= endy; ++j)
        {
            for (int i = startx; i <= endx; ++i)
            {
                // Adds without checking for duplicates, so placing twice leaves the entity in each
                // cell twice.
                m_gridData[i, j].GamePieces.Add(go);
            }
        }
    }

    public void ProcessTroopZones(EntityController ec, Vector3 size, bool onOff)
    {
        SetNoTroopZoneInArea(ec.isobody.position, size, onOff);
    }

    public void ProcessTroopZones(EntityController ec, Vector3 size, bool onOff, int weight)
    {
        SetNoTroopZoneInArea(ec.isobody.position, size, onOff, weight);
    }

    public void ProcessTroopZonesWithNegativeWeights(EntityController ec, Vector3 size, bool onOff, int weight)
    {
        bool negativeWeight = true;
        SetNoTroopZoneInArea(ec.isobody.position, size, onOff, weight, negativeWeight);
    }

    /// <summary>
    /// Puts the most recently handed out entity list back in the pool
    /// of available lists, to avoid garbage collection.
    /// </summary>
    public void ReleaseLastList()
    {
        // Only the list from the latest GetEntityList call is returned. Earlier lists taken this
        // frame stay in the used set until Update.
        if (m_lastList != null)
        {
            m_availableEntityLists.Add(m_lastList);
            m_usedEntityLists.Remove(m_lastList);
            m_lastList = null;
        }
    }

    public void RemoveAoe(int x, int y, EntityController obj)
    {
        m_gridData[x, y].AoeSources.Remove(obj);

        // The flag is cleared only when the last source on the cell has gone.
        if (m_gridData[x, y].AoeSources.Count == 0)
        {
            SetCode(x, y, GridCode.AoeZone, false);
        }
    }

    /// <summary>
    /// Called to remove the once added via AddObjectBuilding.
    /// </summary>
    public void RemoveObjectBuilding(EntityController entity)
    {
        if (entity.GetTagComponent() != null && entity.GetTagComponent().HasTag(TagEnum.path_blocker) && entity.isobody != null)
        {
            // Codes are cleared only if the entity was found in every cell it covers. Otherwise
            // RemoveObjectBuilding leaves the grid codes alone.
            if (UnplaceBuilding(entity))
            {
                IsoBody entityBody = entity.isobody;
                RemoveObjectBuildingFromLocation(entity, entityBody.position);
            }
        }
        else
        {
            if ((entity.GetTagComponent().HasTag(TagEnum.building) || entity.GetTagComponent().HasTag(TagEnum.no_troops_zone))
                && !entity.GetTagComponent().HasTag(TagEnum.CTW_Environment) && !entity.GetTagComponent().HasTag(TagEnum.caravan))
            {
                // The zone is the body grown by one cell on every side. A 3x3 building clears a
                // 5x5 area, matching what StartObjectBuilding set.
                Vector3 nonPathBlockingBox = entity.isobody.box + new Vector3(2, 2, 0);
                SetNoTroopZoneInArea(entity.isobody.position, nonPathBlockingBox, false);
            }

            if (entity.GetTagComponent().HasTag(TagEnum.expansion))
            {
                RemoveObjectBuildingFromLocation(entity, entity.isobody.position);
            }
        }
    }

    public void RemoveObjectBuildingFromLocation(EntityController entity, Vector3 position)
    {
        IsoBody entityBody = entity.isobody;
        Tag entityTag = entity.GetTagComponent();
        // Walls are excluded here and handled below, where only the single cell at position loses
        // Blocked and Wall.
        if (entityTag != null && entityTag.HasTag(TagEnum.path_blocker) && entityBody != null && !entityTag.HasTag(TagEnum.wall))
        {
            // The return value is ignored, so codes are cleared for the box even if the entity was
            // not found in the cells.
            UnplaceBuilding(entity, position);
            ClearBuilding(position, entityBody.box);
        }

        if (entityTag != null && entityTag.HasTag(TagEnum.expansion) && entityBody != null)
        {
            SetCodesInArea(position, entityBody.box, GridCode.Expansion, false);
            SetCodesInArea(position, entityBody.box, GridCode.PartialExpansion, false);
        }

        if (entityTag != null && entityTag.HasTag(TagEnum.wall) && entityBody != null)
        {
            UnplaceBuilding(entity, position);

            SetCode(position, GridCode.Blocked, false);
            SetCode(position, GridCode.Wall, false);

            if (entity.IsGate())
            {
                SetCode(position, GridCode.Gate, false);
                SetCode(position, GridCode.OpenGate, false);
            }
        }

        if (entityTag != null && (entityTag.HasTag(TagEnum.road) || entityTag.HasTag(TagEnum.trap) || entityTag.HasTag(TagEnum.shipment)))
        {
            if (entityBody != null)
            {
                SetCodesInArea(position, entityBody.box, GridCode.Road, false);
            }
        }

        if ((entityTag.HasTag(TagEnum.building) || entityTag.HasTag(TagEnum.no_troops_zone))
            && !entityTag.HasTag(TagEnum.CTW_Environment) && !entityTag.HasTag(TagEnum.caravan))
        {
            if (Main.GetInstance().IsAtPeacefulHome())
            {
                // The zone is only cleared while at the peaceful home.
                Vector3 nonPathBlockingBox = entityBody.box + new Vector3(2, 2, 0);
                SetNoTroopZoneInArea(position, nonPathBlockingBox, false);
            }
        }

        if (entity != null)
        {
            List<EntityController> pieces = entity.GetGroupObjects();
            // Group positions are offsets relative to the parent. Each piece is removed at the
            // parent position plus its offset.
            Dictionary<EntityController, Vector3> positions = entity.GetGroupPositions();
            foreach (EntityController piece in pieces)
            {
                Vector3 piecepos = positions[piece];
                Vector3 finalpos = position + piecepos;
                RemoveObjectBuildingFromLocation(piece, finalpos);
            }
        }
    }

    public bool RemoveUnit(int x, int y, EntityController unit)
    {
        if (!IsValid(x, y))
        {
            return false;
        }

        // AoE receivers are unregistered whether or not the unit was found in the cell's list.
        bool success = m_gridData[x, y].Units.Remove(unit);
        if (unit.HasTag(TagEnum.player_troop) || unit.HasTag(TagEnum.defender))
        {
            foreach (EntityController source in m_gridData[x, y].AoeSources)
            {
                Main.GetInstance().aoeManager.UnregisterAoeReceiver(source, unit);
            }
        }
        return success;
    }

    /// <summary>
    /// Marks a completed building as building and blocked, and optionally sets its outer partial codes.
    /// </summary>
    /// <param name="gameCenter">Position in game space</param>
    /// <param name="size">Size of region</param>
    /// <param name="doPartials">If set to <c>true</c> sets the outer partial codes.</param>
    private void SetActualBuildingComplete(Vector3 gameCenter, Vector3 size, bool doPartials = true)
    {
        // Building and Blocked are set before StartBuilding is cleared, so the area never shows as
        // open in between.
        SetCodesInArea(gameCenter, size, GridCode.Building, true);
        SetCodesInArea(gameCenter, size, GridCode.Blocked, true);
        SetCodesInArea(gameCenter, size, GridCode.StartBuilding, false);
        if (doPartials)
        {
            SetOuterPartialCodesInArea(gameCenter, size);
        }
    }

    /// <summary>
    /// Sets the blocked state of the grid cell at the specified position.
    /// </summary>
    /// <param name="gameCenter">Game world position</param>
    /// <param name="onOff">If set to <c>true</c> the cell is blocked.</param>
    public void SetBlocked(Vector3 gameCenter, bool onOff)
    {
        Vector3 worldCenter = gameCenter + m_worldOffset;

        int xpos = (int)Mathf.Floor(worldCenter.x);
        int ypos = (int)Mathf.Floor(worldCenter.y);

        SetCode(xpos, ypos, GridCode.Blocked, onOff);
    }

    public void SetBlocked(int xpos, int ypos, bool onOff)
    {
        SetCode(xpos, ypos, GridCode.Blocked, onOff);
    }

    public void SetBlockedArea(Vector3 gameCenter, Vector3 size, bool onOff)
    {
        SetCodesInArea(gameCenter, size, GridCode.Blocked, onOff);
    }

    /// <summary>
    /// Sets the specified code to the given position in the grid
    /// </summary>
    /// <param name="position">Game world position.</param>
    /// <param name="code">Code.</param>
    /// <param name="onOff">If set to <c>true</c> the code is added, otherwise removed.</param>
    public void SetCode(Vector3 position, GridCode code, bool onOff)
    {
        Vector3 worldCenter = position + m_worldOffset;
        int xpos = (int)Mathf.Floor(worldCenter.x);
        int ypos = (int)Mathf.Floor(worldCenter.y);

        SetCode(xpos, ypos, code, onOff);
    }

    public void SetCode(int xpos, int ypos, GridCode code, bool onOff)
    {
        if (!IsValid(xpos, ypos))
        {
            return;
        }

        // Codes are bit flags, so clearing one leaves the others on the cell. Cells outside the
        // grid are ignored silently.
        if (!onOff)
        {
            m_gridCodes[xpos, ypos] &= ~(int)code;
        }
        else
        {
            m_gridCodes[xpos, ypos] |= (int)code;
        }

        // The counter goes up on every call, even when the bit was already in that state. Readers
        // compare counts to notice that something may have changed.
        GridCodeCountPlusOne();
    }

    /// <summary>
    /// Sets the code in specified grid region.  This calls SetCode on each 
    /// grid cell it affects.
    /// </summary>
    /// <param name="gameCenter">Position in game space</param>
    /// <param name="size">Size of region</param>
    /// <param name="code">Code we want to add or remove</param>
    /// <param name="onOff">Add or remove from existing gridcode</param>
    public void SetCodesInArea(Vector3 gameCenter, Vector3 size, GridCode code, bool onOff)
    {
        int startx, endx, starty, endy;
        GetEntityExtents(gameCenter, size, out startx, out endx, out starty, out endy);

        for (int j = starty; j <= endy; ++j)
        {
            for (int i = startx; i <= endx; ++i)
            {
                SetCode(i, j, code, onOff);
            }
        }
    }

    /// <summary>
    /// Sets the no troop zone for the given area
    /// </summary>
    /// <param name="gameCenter">Game center.</param>
    /// <param name="size">Size.</param>
    /// <param name="onOff">If set to <c>true</c> on off.</param>
    private void SetNoTroopZoneInArea(Vector3 gameCenter, Vector3 size, bool onOff)
    {
        SetNoTroopZoneInArea(gameCenter, size, onOff, 1);
    }

    /// <summary>
    /// Sets the no troop zone for the given area
    /// </summary>
    /// <param name="gameCenter">Game center.</param>
    /// <param name="size">Size.</param>
    /// <param name="onOff">If set to <c>true</c> on off.</param>
    /// <param name="weight">number of entities occupying no troop zone in this cell</param>
    /// <param name="negativeWeight">if set, the count is allowed to drop below zero</param>
    private void SetNoTroopZoneInArea(Vector3 gameCenter, Vector3 size, bool onOff, int weight, bool negativeWeight = false)
    {
        int startx, endx, starty, endy;
        GetEntityExtents(gameCenter, size, out startx, out endx, out starty, out endy);

        for (int j = starty; j <= endy; ++j)
        {
            for (int i = startx; i <= endx; ++i)
            {
                // Zones may reach past the grid edge, and cells outside it are skipped.
                if (!IsValid(i, j))
                {
                    continue;
                }

                // NoTroopZoneCount counts overlapping zones per cell. The cell is added to
                // m_activeNoTroopCells and flagged only when the count becomes positive.
                if (onOff)
                {
                    m_gridData[i, j].NoTroopZoneCount += weight;

                    if (m_gridData[i, j].NoTroopZoneCount > 0 && m_gridData[i, j].NoTroopZoneCount - weight <= 0)
                    {
                        m_activeNoTroopCells.Add(ConvertXYToIndex(i, j));
                        SetCode(i, j, GridCode.NoTroopZone, true);
                    }
                }
                else
                {
                    m_gridData[i, j].NoTroopZoneCount -= weight;

                    // When the count falls to 0 or below, the cell is dropped from the active list
                    // and unflagged. The count is then clamped to 0 unless negativeWeight allows
                    // it to stay negative.
                    if (m_gridData[i, j].NoTroopZoneCount <= 0)
                    {
                        if(!negativeWeight)
                        {
                            m_gridData[i, j].NoTroopZoneCount = 0;
                        }
                        // List.Remove searches linearly and removes only the first matching index.
                        m_activeNoTroopCells.Remove(ConvertXYToIndex(i, j));
                        SetCode(i, j, GridCode.NoTroopZone, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the partials in area.
    /// </summary>
    /// <param name="gameCenter">Position</param>
    /// <param name="size">Size</param>
    private void SetOuterPartialCodesInArea(Vector3 gameCenter, Vector3 size)
    {
        int startx, endx, starty, endy;
        GetEntityExtents(gameCenter, size, out startx, out endx, out starty, out endy);

        // A single-cell area gets no partial edges. Otherwise each border cell is flagged
        // PartialBlocked, plus one direction bit per side it lies on. Corner cells get two.
        if (startx != endx || starty != endy)
        {
            for (int j = starty; j <= endy; ++j)
            {
                for (int i = startx; i <= endx; ++i)
                {
                    if (i == startx)
                    {
                        SetCode(i, j, GridCode.PartialBlocked, true);
                        SetCode(i, j, GridCode.PartialNegX, true);
                    }
                    if (j == starty)
                    {
                        SetCode(i, j, GridCode.PartialBlocked, true);
                        SetCode(i, j, GridCode.PartialNegY, true);
                    }
                    if (i == endx)
                    {
                        SetCode(i, j, GridCode.PartialBlocked, true);
                        SetCode(i, j, GridCode.PartialPosX, true);
                    }
                    if (j == endy)
                    {
                        SetCode(i, j, GridCode.PartialBlocked, true);
                        SetCode(i, j, GridCode.PartialPosY, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks a completed path blocker as blocked, and optionally sets its outer partial codes.
    /// </summary>
    /// <param name="gameCenter">Position in game space</param>
    /// <param name="size">Size of region</param>
    /// <param name="doPartials">If set to <c>true</c> sets the outer partial codes.</param>
    private void SetPathBlockerComplete(Vector3 gameCenter, Vector3 size, bool doPartials = true)
    {
        // Blocked is set before StartBuilding is cleared, as in SetActualBuildingComplete.
        SetCodesInArea(gameCenter, size, GridCode.Blocked, true);
        SetCodesInArea(gameCenter, size, GridCode.StartBuilding, false);
        if (doPartials)
        {
            SetOuterPartialCodesInArea(gameCenter, size);
        }
    }

    private void SetBuildingStart(Vector3 gameCenter, Vector3 size)
    {
        SetCodesInArea(gameCenter, size, GridCode.StartBuilding, true);
    }

    /// <summary>
    /// Sets the Road state to the given position.
    /// </summary>
    /// <param name="gameCenter">Game world position</param>
    /// <param name="onOff">If set to <c>true</c> the cell is a road.</param>
    public void SetRoad(Vector3 gameCenter, bool onOff)
    {
        Vector3 worldCenter = gameCenter + m_worldOffset;

        int xpos = (int)Mathf.Floor(worldCenter.x);
        int ypos = (int)Mathf.Floor(worldCenter.y);

        SetCode(xpos, ypos, GridCode.Road, onOff);
    }

    public void SetRoad(int xpos, int ypos, bool OnOff)
    {
        SetCode(xpos, ypos, GridCode.Road, OnOff);
    }

    /// <summary>
    /// Sets the wall state on the grid at the named position.
    /// </summary>
    /// <param name="gameCenter">Game world position</param>
    /// <param name="onOff">If set to <c>true</c> the cell is a wall.</param>
    public void SetWall(Vector3 gameCenter, bool onOff)
    {
        Vector3 worldCenter = gameCenter + m_worldOffset;
        int xpos = (int)Mathf.Floor(worldCenter.x);
        int ypos = (int)Mathf.Floor(worldCenter.y);
        SetCode(xpos, ypos, GridCode.Wall, onOff);
    }

    public void SetWall(int xpos, int ypos, bool onOff)
    {
        SetCode(xpos, ypos, GridCode.Wall, onOff);
    }

    /// <summary>
    /// Starts the object building processing using the
    /// PlaceBuilding method.
    /// </summary>
    public void StartObjectBuilding(EntityController entity)
    {
        if (entity.GetTagComponent() != null && entity.GetTagComponent().HasTag(TagEnum.path_blocker) && entity.isobody != null)
        {
            // If placement throws, the error is logged and the entity is moved to the origin and
            // placed again. The retry is not guarded, so a second failure propagates.
            try
            {
                PlaceBuilding(entity);
            }
            catch (System.Exception e)
            {
                DBG.Log(e.Message, DBG.LogSeverity.ERROR);
                entity.ForcePosition(Vector3.zero);
                PlaceBuilding(entity);
            }

            // StartBuilding is set after the cells receive the entity. CompleteObjectBuilding
            // later clears it again.
            SetBuildingStart(entity.isobody.position, entity.isobody.box);
        }

        if (entity.GetTagComponent().HasTag(TagEnum.building) || entity.GetTagComponent().HasTag(TagEnum.no_troops_zone))
        {
            // The term "caravan" is deprecated, but it's still used by the database for shipments.
            if (!entity.GetTagComponent().HasTag(TagEnum.CTW_Environment) && !entity.GetTagComponent().HasTag(TagEnum.caravan))
            {
                // One-cell ring around the body: a 3x3 building marks 5x5 cells. The
                // CTW_Environment and caravan tags are excluded.
                Vector3 nonPathBlockingBox = entity.isobody.box + new Vector3(2, 2, 0);
                SetNoTroopZoneInArea(entity.isobody.position, nonPathBlockingBox, true);
            }
        }

        // Group pieces are started recursively with their own positions. A null group list is
        // skipped here.
        List<EntityController> pieces = entity.GetGroupObjects();
        if (pieces != null)
        {
            foreach (EntityController piece in pieces)
            {
                StartObjectBuilding(piece);
            }
        }
    }

    /// <summary>
    /// Toggles the world grid debug terminal callback.  Add this to the terminal
    /// </summary>
    /// <param name="terminal">Terminal.</param>
    /// <param name="args">Arguments.</param>
    public void ToggleDebugTerminalCallback(Terminal terminal, string[] args)
    {
        m_showDebug = !m_showDebug;
        // The text display is toggled together with the grid overlay.
        DebugTextDisplay.Show(m_showDebug);
    }

    /// <summary>
    /// Gets one building of the given type at the given position.
    /// </summary>
    /// <returns><c>true</c>, if one of type was gotten, <c>false</c> otherwise.</returns>
    /// <param name="build">EntityController out.</param>
    /// <param name="x">Row in grid -- x.</param>
    /// <param name="y">Column in grid -- y.</param>
    /// <param name="tagType">Tag type to find</param>
    public bool TryGetOneOfType(out EntityController build, int x, int y, TagEnum tagType)
    {
        // The first match in the cell's list is returned. The list it comes from is pooled and is
        // reclaimed on the next Update.
        var builds = GetBuildsOfType(x, y, tagType);
        build = null;
        if (builds.Count > 0)
        {
            build = builds[0];
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the entity from the game pieces of every grid cell it covers.
    /// </summary>
    private bool UnplaceBuilding(EntityController go)
    {
        int startx, endx, starty, endy;

        GetEntityExtents(go, out startx, out endx, out starty, out endy);

        for (int j = starty; j <= endy; ++j)
        {
            for (int i = startx; i <= endx; ++i)
            {
                // Removal stops at the first cell that lacks the entity. Cells visited before it
                // have already dropped the entity and stay that way.
                if (!m_gridData[i, j].GamePieces.Contains(go))
                {
                    return false;
                }

                m_gridData[i, j].GamePieces.Remove(go);
            }
        }

        return true;
    }

    //	Removes the entity from the grid cells it covers at the given position
    private bool UnplaceBuilding(EntityController go, Vector3 position)
    {
        int startx, endx, starty, endy;

        GetEntityExtents(position, go.isobody.box, out startx, out endx, out starty, out endy);

        for (int j = starty; j <= endy; ++j)
        {
            for (int i = startx; i <= endx; ++i)
            {
                // Same early stop as the other overload, but the extents use the given position
                // instead of the current body position.
                if (!m_gridData[i, j].GamePieces.Contains(go))
                {
                    return false;
                }

                m_gridData[i, j].GamePieces.Remove(go);
            }
        }

        return true;
    }

    public void Update()
    {
        // Every list handed out since the last Update goes back to the pool. Any caller still
        // holding one will see it cleared and refilled by later queries.
        m_availableEntityLists.AddRange(m_usedEntityLists);
        m_usedEntityLists.Clear();

        // The last list is now back in the pool, so forgetting it keeps ReleaseLastList from
        // adding it a second time.
        m_lastList = null;
    }


    #endregion

    #region ##### PROTECTED METHODS #####
    /* none */
    #endregion

    #region ##### PRIVATE METHODS #####

    /// <summary>
    /// Initializes the world with the specified width and height
    /// </summary>
    /// <param name="xSize">The width component</param>
    /// <param name="ySize">The height component</param>
    public void Init(int xSize, int ySize)
    {
        // Cell indexes are stored as ushort in m_activeNoTroopCells, so a grid of more than 65535
        // cells cannot be indexed. This only logs the error; initialisation still goes ahead.
        if (xSize * ySize > 65535)
        {
            DBG.Log("World size is too large, you must increase the data size of the troopzone array from ushort to create worlds this large", DBG.LogSeverity.ERROR);
        }

        m_width = xSize;
        m_height = ySize;
        m_gridCodes = new int[xSize, ySize];
        GridCodeCountPlusOne();
        m_gridData = new GridData[xSize, ySize];

        // Half the grid size, so game position (0,0) maps to the grid centre. For a 60x60 grid the
        // offset is (30,30), and game x = -30 lands on grid column 0.
        m_worldOffset = new Vector3(m_width / 2.0f, m_height / 2.0f, 0);

        // Capacity is one slot per cell, so the list never has to grow even if every cell becomes
        // a no troop zone.
        m_activeNoTroopCells = new List<ushort>(m_width * m_height);

        // Reset must run after m_gridData is allocated. It also creates each cell's lists the
        // first time.
        Reset();
    }

    private void GridCodeCountPlusOne()
    {
        ++m_gridCodeChangeCount;
    }

    /// <summary>
    /// Determines whether the grid square is completely open.
    /// Returns false for positions outside the grid.
    /// </summary>
    /// <returns><c>true</c>, if the grid square is completely open, <c>false</c> otherwise.</returns>
    /// <param name="xpos">Xpos.</param>
    /// <param name="ypos">Ypos.</param>
    public bool IsCompletelyOpenGridSquare(int xpos, int ypos)
    {
        if (!IsValid(xpos, ypos))
        {
            return false;
        }

        bool blk00 = HasCode(xpos, ypos, GridCode.Blocked);
        bool blk11 = HasCode(xpos, ypos, GridCode.PartialBlocked);
        bool road00 = HasCode(xpos, ypos, GridCode.Road);
        bool wall00 = HasCode(xpos, ypos, GridCode.Wall);
        // A cell is fully open if it is neither blocked nor partially blocked, or if it is a road
        // that is not a wall.
        return (!blk00 && !blk11) || (road00 && !wall00);
    }

    /// <summary>
    /// Determines whether this instance is no troop zone the specified xpos ypos.
    /// </summary>
    /// <returns><c>true</c> if this instance is no troop zone the specified xpos ypos; otherwise, <c>false</c>.</returns>
    /// <param name="xpos">Xpos.</param>
    /// <param name="ypos">Ypos.</param>
    public bool IsNoTroopZone(int xpos, int ypos)
    {
        // The count can be negative when negative weights are used, and that reads as no zone. The
        // coordinates are not range-checked.
        return m_gridData[xpos, ypos].NoTroopZoneCount > 0;
    }

    /// <summary>
    /// Determines whether this instance is no troop zone float at the specified x y.
    /// </summary>
    /// <returns><c>true</c> if this instance is no troop zone float the specified x y; otherwise, <c>false</c>.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public bool IsNoTroopZoneFloat(float x, float y)
    {
        Vector3 worldPos = new Vector3(x, y, 0) + m_worldOffset;

        // Truncation rather than floor, so this can pick a different cell from SetCode for
        // negative or fractional positions.
        int xpos = (int)worldPos.x;
        int ypos = (int)worldPos.y;

        return IsNoTroopZone(xpos, ypos);
    }

    /// <summary>
    /// Determines whether this instance is open or partial blocked grid square the specified xpos ypos.
    /// </summary>
    /// <returns><c>true</c> if this instance is open or partial blocked grid square the specified xpos ypos; otherwise, <c>false</c>.</returns>
    /// <param name="xpos">Xpos.</param>
    /// <param name="ypos">Ypos.</param>
    public bool IsOpenOrPartialBlockedGridSquare(int xpos, int ypos)
    {
        if (!IsValid(xpos, ypos))
        {
            return false;
        }

        // Partially blocked cells count as open here. Road overrides Blocked, but Wall always
        // closes the cell.
        return ((HasCode(xpos, ypos, GridCode.Road) || !HasCode(xpos, ypos, GridCode.Blocked)) && !HasCode(xpos, ypos, GridCode.Wall));
    }

    /// <summary>
    /// Determines whether this instance is road the specified xpos ypos.
    /// </summary>
    /// <returns><c>true</c> if this instance is road the specified xpos ypos; otherwise, <c>false</c>.</returns>
    /// <param name="xpos">Xpos.</param>
    /// <param name="ypos">Ypos.</param>
    public bool IsRoad(int xpos, int ypos)
    {
        return HasCode(xpos, ypos, GridCode.Road);
    }

    /// <summary>
    /// Determines whether this instance is a valid grid point the specified xpos ypos.
    /// </summary>
    /// <returns><c>true</c> if this instance is a valid grid point the specified xpos ypos; otherwise, <c>false</c>.</returns>
    /// <param name="xpos">Xpos.</param>
    /// <param name="ypos">Ypos.</param>
    public bool IsValid(int xpos, int ypos)
    {
        return xpos >= 0 && ypos >= 0 && xpos < m_width && ypos < m_height;
    }

    /// <summary>
    /// Determines whether the origin lies within the area given by start and end.
    /// </summary>
    /// <returns><c>true</c> if the origin lies within the area; otherwise, <c>false</c>.</returns>
    /// <param name="origin">Origin.</param>
    /// <param name="startVec">Area start.</param>
    /// <param name="endVec">Area end.</param>
    public bool IsPreSetArea(Vector3 origin, Vector2 startVec, Vector2 endVec)
    {
        if ((origin.x >= startVec.x && origin.x <= endVec.x) && (origin.y >= startVec.y && origin.y <= endVec.y))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Determines whether this instance is wall the specified xpos ypos.
    /// </summary>
    /// <returns><c>true</c> if this instance is wall the specified xpos ypos; otherwise, <c>false</c>.</returns>
    /// <param name="xpos">Xpos.</param>
    /// <param name="ypos">Ypos.</param>
    public bool IsWall(int xpos, int ypos)
    {
        return HasCode(xpos, ypos, GridCode.Wall);
    }

    public void MoveUnit(int oldx, int oldy, int newx, int newy, EntityController unit)
    {
        // do not even attempt to move if the old location didn't actually remove the unit
        if (RemoveUnit(oldx, oldy, unit))
        {
            AddUnit(newx, newy, unit);
        }
    }

    public void AddUnit(int x, int y, EntityController unit)
    {
        if (IsValid(x, y))
        {
            // Only player troops and defenders are registered with the AoE sources already on the
            // cell.
            m_gridData[x, y].Units.Add(unit);

            if (unit.HasTag(TagEnum.player_troop) || unit.HasTag(TagEnum.defender))
            {
                foreach (EntityController source in m_gridData[x, y].AoeSources)
                {
                    Main.GetInstance().aoeManager.RegisterAoeReceiver(source, unit);
                }
            }
        }
    }

    /// <summary>
    /// Check that codeBits (the type stored in a grid square) has the specified flag code
    /// </summary>
    /// <param name="codeBits">Bit fields storing the code</param>
    /// <param name="codeToCheckFor">Code to check for</param>
    /// <returns><c>True</c> if code is set, <c>False</c> otherwise.</returns>
    public static bool CheckCodeBit(int codeBits, GridCode codeToCheckFor)
    {
        // The test is > 0 rather than != 0. Every code used is below bit 31, so the result is
        // never negative.
        return (codeBits & (int)codeToCheckFor) > 0;
    }

    /// <summary>
    /// Determines whether the grid square at the specified position has the given code.
    /// </summary>
    /// <param name="xpos">Xpos.</param>
    /// <param name="ypos">Ypos.</param>
    /// <param name="code">Code to check for.</param>
    public bool HasCode(int xpos, int ypos, World.GridCode code)
    {
        // Unlike SetCode, this does not check bounds, so callers must pass valid coordinates.
        return (m_gridCodes[xpos, ypos] & (int)code) > 0;
    }

    #endregion
}
