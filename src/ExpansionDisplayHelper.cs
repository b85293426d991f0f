/*
 * Builds and manages two decorative layers, grass and trees, around one expansion entity. Each
 * layer is split into four quadrant entities. InitQuandrants runs once from OnNewWorldWakeup and
 * creates a child entity and sprite for each quadrant, taking its asset from the player's nation
 * config or from the entity's expansion asset lists. HideOuterLayer then hides the tree quadrants
 * that PartialQuadrants reports as open, marks their areas in the world grid and reveals grass
 * beneath them. UpdateForestDisplay reskins the quadrants for a nation and applies the same
 * visibility rules. The m_index field is a cursor shared across asset picks within one pass, so
 * assets are taken in order or without repeats.
 */
using System;
using System.Collections;
using System.Timers;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using Random=UnityEngine.Random;

/// <summary>
/// Serializable helper that owns the grass and tree display layers of one expansion entity; the
/// layers list stays null until InitQuandrants runs.
/// </summary>
[Serializable]
public class ExpansionDisplayHelper : IHelper {
    /// <summary>
    /// One named display layer, made of a parent GameObject and four quadrants; enumerating it
    /// yields all four in a fixed order, while PartialQuadrants yields only the open ones.
    /// </summary>
    [Serializable]
    public class ExpansionDisplayLayer : IEnumerable<ExpansionDisplayLayer.ExpansionDisplayQuadrant> {
        /// <summary>
        /// Entity whose position, bounds and expansion asset lists drive PartialQuadrants and the
        /// random asset picks.
        /// </summary>
        public EntityController ec;
        /// <summary>
        /// Layer key; HideOuterLayer and UpdateForestDisplay find layers by the exact names "Trees"
        /// and "Grass".
        /// </summary>
        public string name;

        public ExpansionDisplayLayer( EntityController entityController, string name ) {
            this.ec = entityController;
            this.name = name;
            // Quadrants use Cartesian numbering, counter-clockwise from top-right, so TopRight is
            // One and TopLeft is Two.
            TopLeft = new ExpansionDisplayQuadrant( Quadrant.Two );
            TopRight = new ExpansionDisplayQuadrant( Quadrant.One );
            BottomLeft = new ExpansionDisplayQuadrant( Quadrant.Three );
            BottomRight = new ExpansionDisplayQuadrant( Quadrant.Four );
        }

        /// <summary>
        /// Twice the 3×3 quadrant size on each axis, matching the 2×2 grid of quadrants.
        /// </summary>
        public static Vector3 Dimensions = new Vector3( 6, 6, 1 );

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        /// <summary>
        /// The order is TopLeft, TopRight, BottomLeft, BottomRight, and every call yields all four
        /// whether or not they are open.
        /// </summary>
        public IEnumerator<ExpansionDisplayQuadrant> GetEnumerator() {
            yield return TopLeft;
            yield return TopRight;
            yield return BottomLeft;
            yield return BottomRight;
        }
        
        /// <summary>
        /// Picks uniformly from the entity's expansion configs for the collection; the int overload
        /// of Random.Range excludes its upper bound, so with 3 configs the index is 0, 1 or 2, and
        /// an empty list makes the indexing throw.
        /// </summary>
        public DisplayAssetConfig GetRandomAssetConfigFromCollection( string collectionName ) {
            List<DisplayAssetConfig> assetConfigs = ec.GetExpansionAssetConfigs( collectionName );
            return assetConfigs[ UnityEngine.Random.Range( 0, assetConfigs.Count ) ];
        }

        public ExpansionDisplayQuadrant BottomLeft {
            get;
            set;
        }

        public ExpansionDisplayQuadrant BottomRight {
            get;
            set;
        }

        /// <summary>
        /// Parent object created in InitQuandrants; Select scales it, and the grass visibility
        /// logic toggles it as a whole.
        /// </summary>
        public GameObject GameObject {
            get;
            set;
        }

        /// <summary>
        /// Enumerates a sequence of partial expansion quadrants.
        /// </summary>
        public IEnumerable<ExpansionDisplayQuadrant> PartialQuadrants {
            // Evaluated lazily on each enumeration, so it reflects the world state at that moment;
            // it can yield the same quadrant twice when two open sides share it, for example Up
            // and Left both yield TopLeft.
            get {
                List<Util.ExpansionSide> openSides = Util.GetOpenExpansionSides( ec );
                // With no open sides, each corner is probed one unit beyond the entity's bounds:
                // extents (3,3) give offsets (4,4), (4,-4), (-4,4) and (-4,-4) for TopLeft,
                // TopRight, BottomLeft and BottomRight.
                if( openSides.Count == 0 ) {
                    //handle corner inner expansions
                    IsoBody isobody = ec.isobody;
                    Vector3 position = Util.GetWorldCoordinatesOfEntity( ec );
                    Vector3 extents = isobody.GetBounds().extents;

                    Vector2 offset = new Vector2( extents.x + 1.0f, extents.y + 1.0f );
                    if( Util.IsCoordinateOpen( position, offset )) {
                        yield return TopLeft;
                    }
                    offset = new Vector2( extents.x + 1.0f, -extents.y-1.0f );
                    if( Util.IsCoordinateOpen( position, offset )) {
                        yield return TopRight;
                    }
                    offset = new Vector2( -extents.x-1.0f, extents.y + 1.0f );
                    if( Util.IsCoordinateOpen( position, offset )) {
                        yield return BottomLeft;
                    }
                    offset = new Vector2( -extents.x-1.0f, -extents.y -1.0f );
                    if( Util.IsCoordinateOpen( position, offset )) {
                        yield return BottomRight;
                    }
                    
                }
                else {
                    // Each open side yields the two quadrants that border it.
                    foreach( Util.ExpansionSide direction in openSides ) {
                        switch( direction ) {
                        case Util.ExpansionSide.Up:
                            yield return TopLeft;
                            yield return TopRight;
                            break;
                        case Util.ExpansionSide.Left:
                            yield return BottomLeft;
                            yield return TopLeft;
                            break;
                        case Util.ExpansionSide.Down:
                            yield return BottomLeft;
                            yield return BottomRight;
                            break;
                        case Util.ExpansionSide.Right:
                            yield return BottomRight;
                            yield return TopRight;
                            break;
                        default:
                            // A side value other than the four handled ones ends the enumeration
                            // with an exception.
                            throw new ArgumentOutOfRangeException();
                        }
                    }
                }
            }
        }

        public ExpansionDisplayQuadrant TopLeft {
            get;
            set;
        }

        public ExpansionDisplayQuadrant TopRight {
            get;
            set;
        }
        

        /// <summary>
        /// Holds one quadrant's chosen asset and the entity GameObject that shows it; GameObject
        /// stays null until InitQuandrants assigns it.
        /// </summary>
        public class ExpansionDisplayQuadrant {
            public ExpansionDisplayQuadrant( Quadrant quadrant ) {
                this.Quadrant = quadrant;
            }

            /// <summary>
            /// Box size given to each quadrant entity's IsoBody; HideOuterLayer uses that box as
            /// the grid area it marks.
            /// </summary>
            public static Vector3 Dimensions = new Vector3( 3, 3, 1 );

            public DisplayAssetConfig Asset {
                get;
                set;
            }

            public GameObject GameObject {
                get;
                set;
            }

            /// <summary>
            /// Fixed at construction; UpdatePosition maps it to the quadrant's local offset through
            /// Extensions.GetPosition.
            /// </summary>
            public Quadrant Quadrant {
                get;
                private set;
            }
        }
    }



    /// <summary>
    /// Owning expansion entity; quadrant world positions are resolved relative to its IsoBody
    /// position.
    /// </summary>
    private EntityController ec;
    /// <summary>
    /// Null until InitQuandrants runs; HideOuterLayer, UpdateForestDisplay and IsBlocked iterate it
    /// directly, so they need it to be set.
    /// </summary>
    public List<ExpansionDisplayLayer> layers;
    /// <summary>
    /// Guards InitQuandrants so the layers and quadrant entities are built only once.
    /// </summary>
    private bool hasInit;

    /// <summary>
    /// Cursor shared by the GetDisplayAssetByType calls of one pass; -1 means nothing has been
    /// picked, which makes the callers' RemoveAt guards skip; callers pass this field by ref, so
    /// ref writes and this.m_index writes change the same value.
    /// </summary>
    private int m_index = -1;

    public ExpansionDisplayHelper( EntityController entityController ) {
        ec = entityController;
    }

    /// <summary>
    /// Resets every tree quadrant to visible and unmarked, then hides and grid-marks the open ones;
    /// the reset has to come first, or it would clear the marks just set.
    /// </summary>
    public void HideOuterLayer()
    {
        ExpansionDisplayLayer forest = null;
        ExpansionDisplayLayer grass = null;
        // Finds the two layers by name; if several layers share a name, the last one wins.
        foreach (ExpansionDisplayLayer expansionDisplayLayer in this.layers)
        {
            string str = expansionDisplayLayer.name;
            if (str != null)
            {
                if (str == "Trees")
                {
                    forest = expansionDisplayLayer;
                    continue;
                }
                if (str == "Grass")
                {
                    grass = expansionDisplayLayer;
                    continue;
                }
            }
        }
        if (forest != null)
        {
            foreach (ExpansionDisplayLayer.ExpansionDisplayQuadrant ed in forest as IEnumerable<ExpansionDisplayLayer.ExpansionDisplayQuadrant>)
            {
                IsoBody component = ed.GameObject.GetComponent<IsoBody>();
                // Passing false clears the PartialExpansion code over the quadrant's box at its
                // resolved world position.
                Main.GetInstance().GetWorld().SetCodesInArea(this.ResolveQuadrantPosition(ed), component.box, World.GridCode.PartialExpansion, false);

                ed.GameObject.SetActive(true);
            }
            bool hasPartialTree = false;
            // A quadrant shared by two open sides is handled twice here, with the same result each
            // time.
            foreach (ExpansionDisplayLayer.ExpansionDisplayQuadrant ed in forest.PartialQuadrants)
            {
                IsoBody component = ed.GameObject.GetComponent<IsoBody>();
                Main.GetInstance().GetWorld().SetCodesInArea(this.ResolveQuadrantPosition(ed), component.box, World.GridCode.PartialExpansion, true);

                ed.GameObject.SetActive(false);
                hasPartialTree = true;
            }
            // With no open tree quadrant the whole grass layer is hidden; otherwise only the grass
            // quadrants under open tree quadrants are shown and marked.
            if (!hasPartialTree && grass != null)
            {
                grass.GameObject.SetActive(false);
            }
            else if (hasPartialTree && grass != null)
            {
                grass.GameObject.SetActive(true);
                // All grass quadrants are hidden first, so only the partial ones end up visible.
                foreach (ExpansionDisplayLayer.ExpansionDisplayQuadrant ed in grass)
                {
                    ed.GameObject.SetActive(false);
                }
                foreach (ExpansionDisplayLayer.ExpansionDisplayQuadrant ed in grass.PartialQuadrants)
                {
                    IsoBody component = ed.GameObject.GetComponent<IsoBody>();
                    Main.GetInstance().GetWorld().SetCodesInArea(this.ResolveQuadrantPosition(ed), component.box, World.GridCode.PartialExpansion, true);

                    ed.GameObject.SetActive(true);
                }
            }
        }
    }

    public void OnAddedToSimulation()
    {
    }

    /// <summary>
    /// Re-picks tree and grass assets for the given nation and rebuilds their sprites. It reapplies
    /// HideOuterLayer's open and closed visibility without touching grid codes, then switches the
    /// terrain tileset to the nation's.
    /// </summary>
    public void UpdateForestDisplay(TagEnum nation)
    {
        ExpansionDisplayLayer forest = null;
        ExpansionDisplayLayer grass = null;
        foreach (ExpansionDisplayLayer expansionDisplayLayer in this.layers)
        {
            string str = expansionDisplayLayer.name;
            if (str != null)
            {
                if (str == "Trees")
                {
                    forest = expansionDisplayLayer;
                    continue;
                }
                if (str == "Grass")
                {
                    grass = expansionDisplayLayer;
                    continue;
                }
            }
        }
        if (forest != null)
        {
            // Copy of the nation's tree list, so removing picked entries below leaves the config's
            // own list unchanged; it is empty when the nation has no "Trees" entry.
            List<DisplayAssetConfig> m_assetList = new List<DisplayAssetConfig>();
            if (NationConfig.Get(nation).assetConfigs.ContainsKey("Trees"))
            {
                m_assetList.AddRange(NationConfig.Get(nation).assetConfigs["Trees"]);
            }
            else
            {
                m_assetList = new List<DisplayAssetConfig>();
            }
            // The same list object serves both passes below, so an entry removed in the first pass
            // is no longer available in the second.
            List<DisplayAssetConfig> m_expansionAssetConfigs = ec.GetExpansionAssetConfigs("Trees");
            this.m_index = -1;
            foreach (ExpansionDisplayLayer.ExpansionDisplayQuadrant ed in forest)
            {
                // Only ARABIC uses layout-type picking; other nations get a plain random pick for
                // each quadrant.
                if (nation == TagEnum.ARABIC)
                {
                    ed.Asset = GetDisplayAssetByType("Trees", m_assetList, m_expansionAssetConfigs, ref this.m_index, nation, Main.GetInstance().m_type);
                    // In random layout the picked entry is removed so later quadrants don't repeat
                    // it: with 5 trees and j=3 the list drops to 4, and the next pick spans 0 to
                    // 3.
                    if (Main.GetInstance().m_type == LayoutType.random)
                    {
                        if (nation == default(TagEnum) || nation == TagEnum.DEFAULT)
                        {
                            if (m_expansionAssetConfigs.Count > this.m_index && this.m_index != -1)
                            {
                                m_expansionAssetConfigs.RemoveAt(this.m_index);
                            }
                        }
                        else if (m_assetList.Count > this.m_index && this.m_index != -1)
                        {
                            m_assetList.RemoveAt(this.m_index);
                        }
                    }
                }
                else
                {
                    ed.Asset = GetDisplayAsset("Trees", nation);
                }
                // Without an ImageConfig for the asset, the sprite keeps its previous frame.
                ImageConfig imageConfig = ImageConfig.Get(ed.Asset.assetName);
                if (imageConfig != null)
                {
                    // Takes the first tk2dSprite, inactive children included; the [0] index throws
                    // if the quadrant has no sprite.
                    tk2dSprite sprite = ed.GameObject.GetComponentsInChildren<tk2dSprite>(true)[0];
                    sprite.spriteId = sprite.GetSpriteIdByName(imageConfig.collectionId);
                    sprite.Build();
                }
                ed.GameObject.SetActive(true);
            }
            bool hasPartialTree = false;
            // Fresh copy for the partial pass, so assets removed during the full pass can be
            // picked again here.
            List<DisplayAssetConfig> m_partialAssetList = new List<DisplayAssetConfig>();
            if (NationConfig.Get(nation).assetConfigs.ContainsKey("Trees"))
            {
                m_partialAssetList.AddRange(NationConfig.Get(nation).assetConfigs["Trees"]);
            }
            else
            {
                m_partialAssetList = new List<DisplayAssetConfig>();
            }

            this.m_index = -1;
            // Distinct drops quadrants that are yielded twice, so each open quadrant gets exactly
            // one pick.
            foreach (ExpansionDisplayLayer.ExpansionDisplayQuadrant ed in forest.PartialQuadrants.Distinct())
            {
                if (nation == TagEnum.ARABIC)
                {
                    ed.Asset = GetDisplayAssetByType("Trees", m_partialAssetList, m_expansionAssetConfigs, ref this.m_index, nation, Main.GetInstance().m_type);
                    if (Main.GetInstance().m_type == LayoutType.random)
                    {
                        if (nation == default(TagEnum) || nation == TagEnum.DEFAULT)
                        {
                            if (m_expansionAssetConfigs.Count > this.m_index && this.m_index != -1)
                            {
                                m_expansionAssetConfigs.RemoveAt(this.m_index);
                            }
                        }
                        else if (m_partialAssetList.Count > this.m_index && this.m_index != -1)
                        {
                            m_partialAssetList.RemoveAt(this.m_index);
                        }
                    }
                }
                else
                {
                    ed.Asset = GetDisplayAsset("Trees", nation);
                }
                ImageConfig imageConfig = ImageConfig.Get(ed.Asset.assetName);
                if (imageConfig != null)
                {
                    tk2dSprite sprite = ed.GameObject.GetComponentsInChildren<tk2dSprite>(true)[0];
                    sprite.spriteId = sprite.GetSpriteIdByName(imageConfig.collectionId);
                    sprite.Build();
                }
                // Open tree quadrants receive an asset but stay hidden, matching HideOuterLayer.
                ed.GameObject.SetActive(false);
                hasPartialTree = true;
            }
            if (!hasPartialTree && grass != null)
            {
                grass.GameObject.SetActive(false);
            }
            else if (hasPartialTree && grass != null)
            {
                grass.GameObject.SetActive(true);
                foreach (ExpansionDisplayLayer.ExpansionDisplayQuadrant ed in grass)
                {
                    // Grass always uses plain random picks, so repeats are allowed.
                    ed.Asset = GetDisplayAsset("Grass", nation);
                    ImageConfig imageConfig2 = ImageConfig.Get(ed.Asset.assetName);
                    if (imageConfig2 != null)
                    {
                        tk2dSprite sprite = ed.GameObject.GetComponentsInChildren<tk2dSprite>(true)[0];
                        sprite.spriteId = sprite.GetSpriteIdByName(imageConfig2.collectionId);
                        sprite.Build();
                    }
                    ed.GameObject.SetActive(false);
                }
                foreach (ExpansionDisplayLayer.ExpansionDisplayQuadrant ed in grass.PartialQuadrants)
                {
                    ed.Asset = GetDisplayAsset("Grass", nation);
                    ImageConfig imageConfig2 = ImageConfig.Get(ed.Asset.assetName);
                    if (imageConfig2 != null)
                    {
                        tk2dSprite sprite = ed.GameObject.GetComponentsInChildren<tk2dSprite>(true)[0];
                        sprite.spriteId = sprite.GetSpriteIdByName(imageConfig2.collectionId);
                        sprite.Build();
                    }
                    ed.GameObject.SetActive(true);
                }
            }
        }
        // Runs even when no Trees layer exists.
        Main.GetInstance().ChangeTileset( Main.GetInstance().GetNationTerrain( nation ));
    }

    /// <summary>
    /// For the default nation, a throwaway layer picks from the entity's expansion configs; any
    /// other nation picks from its NationConfig list, where a missing key gives an empty list and
    /// the indexing throws.
    /// </summary>
    private DisplayAssetConfig GetDisplayAsset(string objectName, TagEnum nation = TagEnum.DEFAULT)
    {
        if (nation == default(TagEnum) || nation == TagEnum.DEFAULT)
        {
            ExpansionDisplayHelper.ExpansionDisplayLayer collection = new ExpansionDisplayHelper.ExpansionDisplayLayer(this.ec, objectName);
            return collection.GetRandomAssetConfigFromCollection(objectName);
        }
        List<DisplayAssetConfig> list = (!NationConfig.Get(nation).assetConfigs.ContainsKey(objectName)) ? new List<DisplayAssetConfig>() : NationConfig.Get(nation).assetConfigs[objectName];
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Random layout picks any index and stores it in m_index so the caller can remove it. Settled
    /// layout advances m_index by one and takes entries in order: from -1 it goes 0, 1, 2, 3 across
    /// the four quadrants. Any other layout resets m_index to -1 and picks as GetDisplayAsset does.
    /// In random or settled layout, the default nation ignores m_index and picks from the expansion
    /// configs.
    /// </summary>
    private DisplayAssetConfig GetDisplayAssetByType(string objectName, List<DisplayAssetConfig> m_assetList, List<DisplayAssetConfig> m_expansionAssetConfigs, ref int m_index, TagEnum nation = TagEnum.DEFAULT, LayoutType m_type = LayoutType.random)
    {
        if (m_type == LayoutType.random)
        {
            if (nation == default(TagEnum) || nation == TagEnum.DEFAULT)
            {
                int i = UnityEngine.Random.Range(0, m_expansionAssetConfigs.Count);
                return m_expansionAssetConfigs[i];
            }
            int j = UnityEngine.Random.Range(0, m_assetList.Count);
            this.m_index = j;
            return m_assetList[j];
        }
        else if (m_type == LayoutType.settled)
        {
            if (nation == default(TagEnum) || nation == TagEnum.DEFAULT)
            {
                int i = UnityEngine.Random.Range(0, m_expansionAssetConfigs.Count);
                return m_expansionAssetConfigs[i];
            }
            m_index = m_index + 1;
            // Needs the list to hold at least as many entries as the picks made since the cursor
            // was last reset to -1.
            return m_assetList[m_index];
        }
        else
        {
            this.m_index = -1;
            if (nation == default(TagEnum) || nation == TagEnum.DEFAULT)
            {
                ExpansionDisplayHelper.ExpansionDisplayLayer collection = new ExpansionDisplayHelper.ExpansionDisplayLayer(this.ec, objectName);
                return collection.GetRandomAssetConfigFromCollection(objectName);
            }
            List<DisplayAssetConfig> list = (!NationConfig.Get(nation).assetConfigs.ContainsKey(objectName)) ? new List<DisplayAssetConfig>() : NationConfig.Get(nation).assetConfigs[objectName];
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }

    /// <summary>
    /// Builds Grass, then Trees, once. Each layer gets a parent object under the entity's display,
    /// and each quadrant gets a new expansion_quadrant entity with a sprite for its chosen asset
    /// and a 3×3×1 box.
    /// </summary>
    private void InitQuandrants( PlayerModel pm ) {
        if( !hasInit ) {
            hasInit = true;
            layers = new List<ExpansionDisplayLayer>();
            string[] layerNames = new string[]
            {
                "Grass",
				"Trees"
            };

            foreach( string layerName in layerNames ) {
                string name = layerName;
                GameObject parent = new GameObject( name );
                Util.Parent( parent, ec.display.display );

                ExpansionDisplayLayer layer = new ExpansionDisplayLayer( ec, layerName );
                // Per-layer copy of the nation list, so picked entries can be removed to avoid
                // repeats.
                List<DisplayAssetConfig> m_assetList = new List<DisplayAssetConfig>();
                if (NationConfig.Get(pm.GetNation()).assetConfigs.ContainsKey(name))
                {
                    m_assetList.AddRange(NationConfig.Get(pm.GetNation()).assetConfigs[name]);
                }
                else
                {
                    m_assetList = new List<DisplayAssetConfig>();
                }
                List<DisplayAssetConfig> m_expansionAssetConfigs = ec.GetExpansionAssetConfigs(name);
                // Reset for each layer, so settled layout starts at the first entry every time.
                this.m_index = -1;
                foreach( ExpansionDisplayLayer.ExpansionDisplayQuadrant quadrant in layer ) {
                    //Create a separate EntityController for the quadrant.
                    EntityController ec2 = GameObjectFactory.CreateEntityByConfig( TagEnum.expansion_quadrant, this.ec.pm );
                    // Grass and non-ARABIC trees use plain random picks; only ARABIC trees follow
                    // the layout type.
                    if (name == "Grass")
                    {
                        quadrant.Asset = GetDisplayAsset(name, pm.GetNation());
                    }
                    else if (pm.GetNation() != TagEnum.ARABIC)
                    {
                        quadrant.Asset = GetDisplayAsset(name, pm.GetNation());
                    }
                    else
                    {
                        quadrant.Asset = GetDisplayAssetByType(name, m_assetList, m_expansionAssetConfigs, ref this.m_index, pm.GetNation(), Main.GetInstance().m_type);
                        if (Main.GetInstance().m_type == LayoutType.random)
                        {
                            if (pm.GetNation() == default(TagEnum) || pm.GetNation() == TagEnum.DEFAULT )
                            {
                                if (m_expansionAssetConfigs.Count > this.m_index && this.m_index != -1)
                                {
                                    m_expansionAssetConfigs.RemoveAt(this.m_index);
                                }
                            }
                            else if (m_assetList.Count > this.m_index && this.m_index != -1)
                            {
                                m_assetList.RemoveAt(this.m_index);
                            }
                        }
                    }

                    GameObject gameObject = GameObjectFactory.createSpriteByConfig( quadrant.Asset.assetName );
                    gameObject.SetActive( true );
                    // The sprite goes under the quadrant entity's display and the entity under the
                    // layer parent, so moving or scaling the layer moves all four quadrants.
                    Util.Parent( gameObject, ec2.display.display );
                    ec2.isobody.box = ExpansionDisplayLayer.ExpansionDisplayQuadrant.Dimensions;
                    Util.Parent( ec2.gameObject, parent );
                    quadrant.GameObject = ec2.gameObject;
                }
                layer.GameObject = parent;
                layers.Add( layer );

                // Offsets each layer along forward, Grass by 0.1×7600 = 760 units and Trees by
                // 0.1×4000 = 400, which places the two at different depths.
                switch( layerName ) {
                case "Grass":
                    parent.transform.Translate( Vector3.forward * 0.1f * 7600 );
                    break;
                case "Trees":
                    parent.transform.Translate( Vector3.forward * 0.1f * 4000 );
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when every quadrant in every layer is active; at the first inactive one, it
    /// instead reports whether the entity has no open expansion sides.
    /// </summary>
    public bool IsBlocked() {
        foreach( ExpansionDisplayLayer displayLayer in layers ) {
            foreach( ExpansionDisplayLayer.ExpansionDisplayQuadrant partialQuadrant in displayLayer ) {
                if( !partialQuadrant.GameObject.activeSelf ) {
                    return Util.GetOpenExpansionSides( ec ).Count == 0;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// The quadrants must exist and the entity must be positioned before HideOuterLayer resolves
    /// quadrant world positions; UpdateForestDisplay then reskins them and ends by setting the same
    /// nation tileset again.
    /// </summary>
    public void OnNewWorldWakeup( PlayerModel pm ) {
        InitQuandrants( pm );
        ec.ForcePosition( ec.isobody.position );
        ec.gameObject.SetActive( true );
        HideOuterLayer();
        Main.GetInstance().ChangeTileset(Main.GetInstance().GetNationTerrain(pm.GetNation()));
        UpdateForestDisplay(pm.GetNation());
    }

    /// <summary>
    /// Adds the entity's x and y to the quadrant's local IsoBody position and keeps the quadrant's
    /// z: entity (10,20,0) and quadrant (3,-3,5) give (13,17,5).
    /// </summary>
    private Vector3 ResolveQuadrantPosition( ExpansionDisplayLayer.ExpansionDisplayQuadrant quadrant ) {
        Vector3 position = quadrant.GameObject.GetComponent<IsoBody>().position;
        return new Vector3( ec.isobody.position.x + position.x,
                                          ec.isobody.position.y + position.y, position.z );
    }

    /// <summary>
    /// Acts on the layers the entity returns, not on the layers field; each layer parent pulses to
    /// 1.1 scale and back over 0.2 seconds in total and gets one Blinker2.
    /// </summary>
    public void Select() {
        List<ExpansionDisplayLayer> layers = ec.GetExpansionDisplayLayers();
        if( layers != null ) {
            foreach( ExpansionDisplayLayer layer in layers ) {
                Transform t = layer.GameObject.transform;

                Sequence s = new Sequence();
                Tweener ts = HOTween.To( t, 0.1f, new TweenParms().Prop( "localScale",
                    new Vector3( 1.1f, 1.1f, 1.0f ) ) );

                Tweener tss = HOTween.To( t, 0.1f, new TweenParms().Prop( "localScale",
                    new Vector3( 1.0f, 1.0f, 1.0f ) ) );

                s.Append( ts );
                s.Append( tss );
                s.Play();

                // Checked so that repeated selection doesn't stack blinkers.
                if( t.gameObject.GetComponent<Blinker2>() == null ) {
                    t.gameObject.AddComponent<Blinker2>();
                }
            }
        }
    }

    /// <summary>
    /// Removes the Blinker2 that Select added; it expects the entity's layer list to be non-null.
    /// </summary>
    public void Unselect() {
        foreach( ExpansionDisplayLayer layer in ec.GetExpansionDisplayLayers() ) {
            Blinker2 blinker = layer.GameObject.GetComponent<Blinker2>();

            if( blinker != null ) {
                GameObject.Destroy(blinker);
            }
        }
    }

    /// <summary>
    /// Places each quadrant at the local offset for its Quadrant value and keeps its current z.
    /// </summary>
    public void UpdatePosition() {
        if( layers != null ) {
            foreach( ExpansionDisplayLayer layer in layers ) {
                foreach( ExpansionDisplayLayer.ExpansionDisplayQuadrant quadrant in layer ) {
                    quadrant.GameObject.GetComponent<IsoBody>().position =
                        new Vector3( Extensions.GetPosition( quadrant.Quadrant ).x,
                                     Extensions.GetPosition( quadrant.Quadrant ).y,
                            quadrant.GameObject.GetComponent<IsoBody>().position.z );
                }
            }
        }
    }
}
