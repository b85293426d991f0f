/*
 * Keeps one entity's on-screen look in step with its simulated body. The owning EntityController
 * calls InitOnceOnCreateNew once to build the "display" child, Reset on each reuse and
 * OnAddedToSimulation when the entity is placed. DoUpdate2 eases the screen position and asks the
 * controller to redraw when facing or bank changes, while changeState swaps the sprite set of a
 * named config state. Sprites come from GameObjectFactory, sit under display and go back to its
 * sprite pool when released. Visibility, tint and alpha are applied to the display object as a
 * whole.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The look of one entity: the sprites of its state, body, shadow, dust and glow under its
/// "display" object, placed at the entity's interpolated screen position.
/// </summary>
public class Display : MonoBehaviour
{
    /// <summary>
    /// Layer name that marks a DisplayAssetConfig as secondary; RemoveCurrentState also takes it to
    /// mean that layer.
    /// </summary>
    private const string SECONDARY = "secondary";
    /// <summary>
    /// Local z values under display: main state sprites at 400, secondary at 399, shadow at 450,
    /// dust at 449 and glow at 448. Lower z draws in front, which is what FullFrontal relies on.
    /// </summary>
    private const float STATE_Z = 400f;
    private const float SHADOW_Z = 450f;
    /// <summary>
    /// Both are added to the world z by the interpolatedPosition setter, so a moving entity in full
    /// frontal sits 1500 nearer.
    /// </summary>
    private const float FULL_FRONTAL_Z = -1000f;
    private const float MOVING_Z = -500f;
    /// <summary>
    /// Alpha of the whole display while SetAlphaMode is on.
    /// </summary>
    private const float ALPHA_MODE = 0.5f;
    /// <summary>
    /// Degrees per second the shown bank may turn; going from 0 to a full 67.5-degree lean takes
    /// about 0.19 s.
    /// </summary>
    private const float BANK_SPEED = 360f;

    public EntityController ec;
    public DisplayConfig config;
    public GameObject display;
    public GameObject generalLevel;
    public Vector3 interpolatedDirection;

    /// <summary>
    /// Made in InitOnceOnCreateNew; every fade, interrupting animation and Change...DisplayState
    /// call is passed to it.
    /// </summary>
    private ChangeDisplayStateHelper m_stateHelper;
    /// <summary>
    /// Empty means no main state is shown; changeState skips a state equal to this unless forced.
    /// </summary>
    private string m_state = string.Empty;
    /// <summary>
    /// Null means no secondary state; ChangeSecondaryState skips a state equal to this one.
    /// </summary>
    private string m_secondaryState;
    /// <summary>
    /// Sprites now shown on each layer; ReleaseAssets pools them and empties the list.
    /// </summary>
    private List<GameObject> m_stateObjects = new List<GameObject>();
    private List<GameObject> m_secondaryObjects = new List<GameObject>();
    /// <summary>
    /// Subsets of the shown sprites that their config marks to blink on selection or pulse on Blip;
    /// a sprite leaves these groups when it is released.
    /// </summary>
    private GameObjectGroup m_blinkers = new GameObjectGroup();
    private GameObjectGroup m_blippers = new GameObjectGroup();
    private Blinker m_blinker = new Blinker("brightness", 0.4f, 140f, 100f);
    private BlipScaler m_blipScaler = new BlipScaler();

    /// <summary>
    /// Pooled sprites for the ground shadow, dust and glow; each is null while not shown.
    /// </summary>
    private GameObject m_shadow;
    private GameObject m_vehicleDust;
    /// <summary>
    /// Asset the dust was made from, so that a changed asset makes ShowVehicleDust rebuild the
    /// sprite.
    /// </summary>
    private string m_vehicleDustName;
    private GameObject m_generalGlow;

    /// <summary>
    /// The entity is hidden if either flag is set; TryShow clears only the first.
    /// </summary>
    private bool m_hidden;
    private bool m_hiddenForMapEditor;
    /// <summary>
    /// m_moveMode routes colour to the footprint tint while the player drags; m_moving adds
    /// MOVING_Z between OnMoveStart and OnMoveComplete.
    /// </summary>
    private bool m_moveMode;
    private bool m_moving;
    private Color m_footprintColor = Color.green;
    private Color m_entityColor = Color.white;
    /// <summary>
    /// Either 0 or FULL_FRONTAL_Z.
    /// </summary>
    private float m_zDepthOffset;

    /// <summary>
    /// Screen position without z offsets, kept so the setter can reapply it when an offset changes.
    /// </summary>
    private Vector3 m_interpolatedPosition;
    /// <summary>
    /// Iso-space easing: the shown point moves from m_moveFrom towards m_moveTo as m_moveTime
    /// grows, and m_renderIso holds the point reached.
    /// </summary>
    private Vector3 m_renderIso;
    private Vector3 m_moveFrom;
    private Vector3 m_moveTo;
    private float m_moveTime;
    /// <summary>
    /// Only while set does GetCurrentDirectionName copy the body's direction.
    /// </summary>
    private bool m_directionDirty;
    /// <summary>
    /// Facing and bank of the last redraw; the NULL start makes the first differing direction
    /// trigger one.
    /// </summary>
    private TagEnum m_shownDirection = TagEnum.NULL;
    /// <summary>
    /// Shown bank in degrees, eased towards the body's banking angle.
    /// </summary>
    private float m_bankAngle;
    private TagEnum m_shownBank = TagEnum.BANK_NONE;

    /// <summary>
    /// Must run before anything else: every sprite, visibility flag and tint works on the display
    /// child built here.
    /// </summary>
    public void InitOnceOnCreateNew(EntityController ec)
    {
        this.ec = ec;
        config = ec.c.displayConfig;
        display = new GameObject("display");
        Util.Parent(display, gameObject);
        m_stateHelper = new ChangeDisplayStateHelper(this);
    }

    /// <summary>
    /// Returns a reused entity to its first look. Both state layers, the shadow, dust and glow go
    /// back to the pool, flags and offsets are cleared, and scale, alpha and white tint are
    /// restored. With both hide flags cleared, display ends active.
    /// </summary>
    public void Reset()
    {
        RemoveCurrentState(SECONDARY);
        RemoveCurrentState();
        m_stateHelper.Reset();
        m_blinker.Stop();
        HideShadow();
        HideVehicleDust();
        HideGeneralGlow();
        HideGeneralLevel();
        m_hidden = false;
        m_hiddenForMapEditor = false;
        m_moveMode = false;
        m_moving = false;
        m_zDepthOffset = 0f;
        m_entityColor = Color.white;
        m_shownDirection = TagEnum.NULL;
        m_bankAngle = 0f;
        m_shownBank = TagEnum.BANK_NONE;
        // Undoes any reduced scale left by a warp-in tween that was cut off.
        display.transform.localScale = Vector3.one;
        Util.ChangeAlpha(display, 1f);
        Util.ChangeColor(display, m_entityColor);
        UpdateVisible();
    }

    /// <summary>
    /// Snaps to the body so the first frame does not ease in from an old place.
    /// </summary>
    public void OnAddedToSimulation()
    {
        if (ec.isobody != null)
        {
            ForcePosition(ec.isobody.position);
        }
        ShowShadow();
    }

    /// <summary>
    /// State sprites and shadow stay; only the blink, dust, glow and level badge are taken off.
    /// </summary>
    public void OnDeath()
    {
        m_blinker.Stop();
        HideVehicleDust();
        HideGeneralGlow();
        HideGeneralLevel();
    }

    #region Position and facing

    /// <summary>
    /// The setter writes the transform with the offsets added but stores the value without them, so
    /// assigning the stored value again reapplies a changed offset. Example: value z 10, full
    /// frontal and moving gives 10 - 1000 - 500 = -1490.
    /// </summary>
    public Vector3 interpolatedPosition
    {
        get
        {
            return m_interpolatedPosition;
        }
        set
        {
            m_interpolatedPosition = value;
            float z = m_zDepthOffset + (m_moving ? MOVING_Z : 0f);
            transform.position = new Vector3(value.x, value.y, value.z + z);
        }
    }

    /// <summary>
    /// From, to and rendered points are all set alike, so the next DoUpdate2 sees no new target and
    /// does not ease.
    /// </summary>
    public void ForcePosition(Vector3 pos)
    {
        m_renderIso = m_moveFrom = m_moveTo = pos;
        m_moveTime = 0f;
        interpolatedPosition = IsoTransform.getInstance().isoToScreen(pos);
    }

    /// <summary>
    /// Runs every rendered frame while the entity has an action: eases the shown position over
    /// one fixed step towards the simulated one, and redraws the body when the facing or the bank
    /// of the entity changes.
    /// </summary>
    public void DoUpdate2()
    {
        if (ec.isobody != null)
        {
            Vector3 target = ec.isobody.position;
            // A new target restarts the ease from the point now shown, so even a body that moves
            // again mid-ease is never jumped to.
            if (target != m_moveTo)
            {
                m_moveFrom = m_renderIso;
                m_moveTo = target;
                m_moveTime = 0f;
            }
            // t is clamped at 1, so after one fixed step the shown point rests on the target.
            // Example: fixedDeltaTime 0.02 and two frames of 0.008 s give t = 0.8.
            m_moveTime += Time.deltaTime;
            m_renderIso = Vector3.Lerp(m_moveFrom, m_moveTo, Mathf.Clamp01(m_moveTime / Time.fixedDeltaTime));
            interpolatedPosition = IsoTransform.getInstance().isoToScreen(m_renderIso);
            m_bankAngle = Mathf.MoveTowards(m_bankAngle, ec.isobody.bankingAngle, BANK_SPEED * Time.deltaTime);
        }

        TagEnum direction = GetCurrentDirectionName();
        TagEnum bank = bankDirection;
        if (direction != m_shownDirection || bank != m_shownBank)
        {
            m_shownDirection = direction;
            m_shownBank = bank;
            ec.UpdateDisplayState();
        }
    }

    public void MarkDirectionDirty()
    {
        m_directionDirty = true;
    }

    /// <summary>
    /// interpolatedDirection is refreshed from the body only after MarkDirectionDirty. The config's
    /// northSouthAssets and eastWestAssets and ec.UseSixteenDirections go to
    /// Util.GetDirectionFromV3, which picks the TagEnum.
    /// </summary>
    public TagEnum GetCurrentDirectionName()
    {
        if (m_directionDirty && ec.isobody != null)
        {
            m_directionDirty = false;
            interpolatedDirection = ec.isobody.direction;
        }
        return Util.GetDirectionFromV3(interpolatedDirection, config.northSouthAssets, config.eastWestAssets, ec.UseSixteenDirections());
    }

    /// <summary>
    /// The fighter's lean: half past 22.5 degrees of bank, full past 67.5; negative angles lean
    /// left.
    /// </summary>
    public TagEnum bankDirection
    {
        get
        {
            // Checked from the outer thresholds inwards, so -70 gives BANK_LEFT_FULL and -30 gives
            // BANK_LEFT_HALF; anything strictly between -22.5 and 22.5 is BANK_NONE.
            if (m_bankAngle <= -67.5f) return TagEnum.BANK_LEFT_FULL;
            if (m_bankAngle <= -22.5f) return TagEnum.BANK_LEFT_HALF;
            if (m_bankAngle >= 67.5f) return TagEnum.BANK_RIGHT_FULL;
            if (m_bankAngle >= 22.5f) return TagEnum.BANK_RIGHT_HALF;
            return TagEnum.BANK_NONE;
        }
    }

    public float GetZDepthOffset()
    {
        return m_zDepthOffset;
    }

    /// <summary>
    /// Draws the entity in front of everything else until EndFullFrontal.
    /// </summary>
    public void FullFrontal()
    {
        m_zDepthOffset = FULL_FRONTAL_Z;
        interpolatedPosition = m_interpolatedPosition;
    }

    public void EndFullFrontal()
    {
        m_zDepthOffset = 0f;
        interpolatedPosition = m_interpolatedPosition;
    }

    /// <summary>
    /// MOVING_Z stays added until OnMoveComplete.
    /// </summary>
    public void OnMoveStart()
    {
        m_moving = true;
        interpolatedPosition = m_interpolatedPosition;
    }

    /// <summary>
    /// Keeps the shadow at the ground point while moving; the state sprites follow the transform as
    /// children of display.
    /// </summary>
    public void OnMoving(Vector3 endPosition)
    {
        if (HasShadow())
        {
            UpdateShadowPosition();
        }
    }

    public void OnMoveComplete()
    {
        m_moving = false;
        interpolatedPosition = m_interpolatedPosition;
    }

    #endregion

    #region States

    /// <summary>
    /// Shows the assets of a state in place of the current one. Unless keepSecondary, the
    /// secondary layer is cleared too; the same state again is kept unless force.
    /// </summary>
    public void changeState(string state, bool force = false, bool keepSecondary = false)
    {
        // The secondary layer is dropped before the repeat check, so repeating the current state
        // without keepSecondary still clears it.
        if (!keepSecondary)
        {
            RemoveCurrentState(SECONDARY);
        }
        if (!force && state == m_state)
        {
            return;
        }
        // The old main sprites are pooled before the new ones are built, so the two sets never
        // show together.
        RemoveCurrentState();
        m_state = state;
        ShowAssets(state, false, m_stateObjects);
    }

    /// <summary>
    /// True if the state has any main-layer asset in the config, with or without an image.
    /// </summary>
    public bool HasState(string state)
    {
        return HasAssets(state, false);
    }

    public string GetState()
    {
        return m_state;
    }

    /// <summary>
    /// There is no force here: asking for the same secondary state again keeps it.
    /// </summary>
    public void ChangeSecondaryState(string state)
    {
        if (state == m_secondaryState)
        {
            return;
        }
        RemoveCurrentState(SECONDARY);
        m_secondaryState = state;
        ShowAssets(state, true, m_secondaryObjects);
    }

    public bool HasSecondaryState(string state)
    {
        return HasAssets(state, true);
    }

    /// <summary>
    /// Clears the secondary layer when asked for "secondary", else the main state.
    /// </summary>
    public void RemoveCurrentState(string layer = null)
    {
        if (layer == SECONDARY)
        {
            ReleaseAssets(m_secondaryObjects);
            m_secondaryState = null;
        }
        else
        {
            ReleaseAssets(m_stateObjects);
            m_state = string.Empty;
        }
    }

    /// <summary>
    /// A missing config, a null state or a state absent from config.states all count as none.
    /// </summary>
    private bool HasAssets(string state, bool secondary)
    {
        List<DisplayAssetConfig> assets;
        if (config == null || state == null || !config.states.TryGetValue(state, out assets))
        {
            return false;
        }
        return assets.Exists(a => (a.layer == SECONDARY) == secondary);
    }

    /// <summary>
    /// Builds one sprite per asset whose layer matches and that has an image, with secondary
    /// sprites at STATE_Z - 1. Each goes into objects, and into the blink or blip group if asked,
    /// so that ReleaseAssets can undo it all. The entity colour is reapplied at the end so the new
    /// sprites share the current tint.
    /// </summary>
    private void ShowAssets(string state, bool secondary, List<GameObject> objects)
    {
        List<DisplayAssetConfig> assets;
        if (config == null || !config.states.TryGetValue(state, out assets))
        {
            return;
        }
        foreach (DisplayAssetConfig asset in assets)
        {
            if ((asset.layer == SECONDARY) != secondary || !asset.hasImage)
            {
                continue;
            }
            GameObject go = CreateSprite(asset.assetName, new Vector3(asset.offset.x, asset.offset.y, secondary ? STATE_Z - 1f : STATE_Z));
            if (asset.flipH)
            {
                // Mirrors the sprite; ReleaseAssets restores scale 1 before pooling.
                go.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            if (asset.blinks)
            {
                m_blinkers.Add(go);
            }
            if (asset.blips)
            {
                m_blippers.Add(go);
            }
            objects.Add(go);
        }
        UpdateEntityColor();
    }

    /// <summary>
    /// Each sprite leaves both groups, gets scale 1 back and is unparented, then goes to the pool
    /// under its own name; the list is emptied only after the loop.
    /// </summary>
    private void ReleaseAssets(List<GameObject> objects)
    {
        foreach (GameObject go in objects)
        {
            m_blinkers.gameObjects.Remove(go);
            m_blippers.gameObjects.Remove(go);
            go.transform.localScale = Vector3.one;
            go.transform.parent = null;
            GameObjectFactory.AddToSpritePool(go.name, go);
        }
        objects.Clear();
    }

    /// <summary>
    /// Makes sure each sprite carries an Asset component, then activates it and places it under
    /// display.
    /// </summary>
    private GameObject CreateSprite(string assetName, Vector3 localPosition)
    {
        GameObject go = GameObjectFactory.createSpriteByConfig(assetName);
        if (go.GetComponent<Asset>() == null)
        {
            go.AddComponent<Asset>();
        }
        go.SetActive(true);
        Util.Parent(go, display);
        go.transform.localPosition = localPosition;
        return go;
    }

    #endregion

    #region Visibility and modes

    /// <summary>
    /// Clears both flags, so it also undoes HideForMapEditor.
    /// </summary>
    public void Show()
    {
        m_hidden = false;
        m_hiddenForMapEditor = false;
        UpdateVisible();
    }

    /// <summary>
    /// Like Show, but an entity hidden for the map editor stays hidden.
    /// </summary>
    public void TryShow()
    {
        m_hidden = false;
        UpdateVisible();
    }

    public void Hide()
    {
        m_hidden = true;
        UpdateVisible();
    }

    public bool IsHidden()
    {
        return m_hidden || m_hiddenForMapEditor;
    }

    public void ShowForMapEditor()
    {
        m_hiddenForMapEditor = false;
        UpdateVisible();
    }

    public void HideForMapEditor()
    {
        m_hiddenForMapEditor = true;
        UpdateVisible();
    }

    /// <summary>
    /// Deactivating the whole display child hides every sprite under it at once.
    /// </summary>
    private void UpdateVisible()
    {
        display.SetActive(!IsHidden());
    }

    /// <summary>
    /// While moved by the player the entity is tinted with the footprint colour (green where it
    /// may be placed, red where not).
    /// </summary>
    public void SetMoveMode(bool on)
    {
        m_moveMode = on;
        // Leaving move mode shows the entity colour, including any EntityColor set in the
        // meantime.
        Util.ChangeColor(display, on ? m_footprintColor : m_entityColor);
    }

    /// <summary>
    /// Stored even outside move mode, so the next SetMoveMode(true) uses it.
    /// </summary>
    public void SetFootprintColor(Color color)
    {
        m_footprintColor = color;
        if (m_moveMode)
        {
            Util.ChangeColor(display, color);
        }
    }

    /// <summary>
    /// A selected entity blinks the assets that its config marks to blink.
    /// </summary>
    public void SetSelectMode(bool on)
    {
        if (on)
        {
            m_blinker.Start(m_blinkers);
        }
        else
        {
            m_blinker.Stop();
        }
    }

    public void SetAlphaMode(bool on)
    {
        // 0.5 while on, 1 while off, on the whole display.
        Util.ChangeAlpha(display, on ? ALPHA_MODE : 1f);
    }

    public void StartTintMode(Color color)
    {
        // The tint stays until another colour change paints over it.
        Util.ChangeColor(display, color);
    }

    /// <summary>
    /// One short pulse of the assets marked to blip, with those of the entity's group.
    /// </summary>
    public void Blip()
    {
        // A fresh group on each call holds this entity's blippers and whatever the controller
        // adds, and they pulse together.
        GameObjectGroup group = new GameObjectGroup();
        AddBlippers(ref group);
        ec.AddBlips(ref group);
        m_blipScaler.Start(group);
    }

    /// <summary>
    /// Appends without clearing, so one group can collect sprites from several sources.
    /// </summary>
    public void AddBlippers(ref GameObjectGroup gog)
    {
        foreach (GameObject go in m_blippers.gameObjects)
        {
            gog.Add(go);
        }
    }

    public Color EntityColor
    {
        get
        {
            return m_entityColor;
        }
        set
        {
            m_entityColor = value;
            UpdateEntityColor();
        }
    }

    public void UpdateEntityColor()
    {
        // In move mode the footprint tint wins, and the entity colour is only stored.
        if (!m_moveMode)
        {
            Util.ChangeColor(display, m_entityColor);
        }
    }

    public void DoWarpInTween()
    {
        // Starts the display at a tenth of its size in x and y and tweens it back to 1 over 0.3 s.
        display.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        HOTween.To(display.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one));
    }

    #endregion

    #region Shadow, dust, general

    /// <summary>
    /// The sprite is made once and reused. At the peaceful home a set homeShadowAsset is preferred,
    /// else the shadow of the entity's level; with no asset there is no shadow. The asset is chosen
    /// only when the sprite is made, so swapping it takes HideShadow then ShowShadow.
    /// </summary>
    public void ShowShadow()
    {
        if (config == null || !config.hasShadow)
        {
            return;
        }
        if (m_shadow == null)
        {
            string asset = Main.GetInstance().IsAtPeacefulHome() && !string.IsNullOrEmpty(config.homeShadowAsset) ? config.homeShadowAsset : config.GetShadow(ec.GetLevel());
            if (string.IsNullOrEmpty(asset))
            {
                return;
            }
            m_shadow = CreateSprite(asset, Vector3.zero);
        }
        m_shadow.SetActive(true);
        UpdateShadowPosition();
    }

    public void HideShadow()
    {
        if (m_shadow != null)
        {
            m_shadow.transform.parent = null;
            GameObjectFactory.AddToSpritePool(m_shadow.name, m_shadow);
            m_shadow = null;
        }
    }

    public bool HasShadow()
    {
        return m_shadow != null;
    }

    /// <summary>
    /// Puts the shadow on the ground under the entity, whatever its height.
    /// </summary>
    public void UpdateShadowPosition()
    {
        if (m_shadow == null || ec.isobody == null)
        {
            return;
        }
        Vector3 pos = ec.isobody.position;
        // Screen distance from the body to its point at height 0: a body at z 0 gets offset 0, and
        // a raised one has its shadow placed at the ground point.
        Vector3 offset = IsoTransform.getInstance().isoToScreen(new Vector3(pos.x, pos.y, 0f)) - IsoTransform.getInstance().isoToScreen(pos);
        m_shadow.transform.localPosition = new Vector3(offset.x, offset.y, SHADOW_Z);
    }

    public void ShowVehicleDust()
    {
        if (config == null || !config.hasVehicleDust)
        {
            return;
        }
        // A vehicleDust set in the config wins over the per-level asset; a changed name pools the
        // old sprite first, and the same name keeps it.
        string asset = string.IsNullOrEmpty(config.vehicleDust) ? config.GetVehicleDust(ec.GetLevel()) : config.vehicleDust;
        if (asset != m_vehicleDustName)
        {
            HideVehicleDust();
            m_vehicleDustName = asset;
        }
        if (m_vehicleDust == null && !string.IsNullOrEmpty(asset))
        {
            m_vehicleDust = CreateSprite(asset, new Vector3(0f, 0f, SHADOW_Z - 1f));
        }
    }

    public void HideVehicleDust()
    {
        if (m_vehicleDust != null)
        {
            m_vehicleDust.transform.parent = null;
            GameObjectFactory.AddToSpritePool(m_vehicleDust.name, m_vehicleDust);
            m_vehicleDust = null;
        }
    }

    public void ShowGeneralGlow()
    {
        if (config == null || !config.hasGeneralGlow || string.IsNullOrEmpty(config.glowType))
        {
            return;
        }
        // Made once from glowType and kept until HideGeneralGlow.
        if (m_generalGlow == null)
        {
            m_generalGlow = CreateSprite(config.glowType, new Vector3(0f, 0f, SHADOW_Z - 2f));
        }
    }

    public void HideGeneralGlow()
    {
        if (m_generalGlow != null)
        {
            m_generalGlow.transform.parent = null;
            GameObjectFactory.AddToSpritePool(m_generalGlow.name, m_generalGlow);
            m_generalGlow = null;
        }
    }

    /// <summary>
    /// The level badge over a general; its "SpellName" label is where ShowSpellName writes.
    /// </summary>
    public void ShowGeneralLevel(int level)
    {
        // Instantiated once from the UI prefab and anchored to the top of the overlay; later calls
        // only reactivate it and set the number. A missing Label child leaves the number unset.
        if (generalLevel == null)
        {
            generalLevel = UnityEngine.Object.Instantiate(WinMgr.GetInstance().uiPrefabs.generalLevel) as GameObject;
            ec.GetOverlayComponent().addOverlayTopAnchor(generalLevel);
        }
        generalLevel.SetActive(true);
        Transform label = generalLevel.transform.FindChild("Label");
        if (label != null)
        {
            label.GetComponent<UILabel>().text = level.ToString();
        }
    }

    public void HideGeneralLevel()
    {
        // Only deactivated, so the next ShowGeneralLevel reuses it.
        if (generalLevel != null)
        {
            generalLevel.SetActive(false);
        }
    }

    #endregion

    #region Animation of the body

    public void PauseAnimations()
    {
        SetAnimationsPaused(true);
    }

    public void ResumeAnimations()
    {
        SetAnimationsPaused(false);
    }

    public void StopAnimations()
    {
        SetAnimationsPaused(true);
    }

    public void PlayAnimations()
    {
        SetAnimationsPaused(false);
    }

    private void SetAnimationsPaused(bool paused)
    {
        // Sets or clears only the Paused flag and leaves the other state flags as they are.
        // Inactive children are not found, so a hidden display changes nothing.
        foreach (tk2dAnimatedSprite sprite in display.GetComponentsInChildren<tk2dAnimatedSprite>())
        {
            sprite.state = paused ? (sprite.state | tk2dAnimatedSprite.State.Paused) : (sprite.state & ~tk2dAnimatedSprite.State.Paused);
        }
    }

    /// <summary>
    /// Builds the body again on the next display state, as after a change of level.
    /// </summary>
    public void InvalidateDisplay()
    {
        m_stateHelper.Reset();
        ec.UpdateDisplayState();
    }

    public TagEnum GetLastAction()
    {
        return m_stateHelper.GetLastAction();
    }

    public void FadeIn(Action OnComplete = null, float time = 1f)
    {
        // A null callback becomes an empty delegate, so the helper always has one to call.
        m_stateHelper.FadeIn(OnComplete ?? delegate { }, time);
    }

    public void FadeOut(Action OnComplete)
    {
        m_stateHelper.FadeOut(OnComplete);
    }

    /// <summary>
    /// These calls pass straight to the ChangeDisplayStateHelper, so they need InitOnceOnCreateNew
    /// to have run.
    /// </summary>
    public void ChangeCaravanDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeCaravanDisplayState(action);
    }

    public void ChangeCitizenDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeCitizenDisplayState(action);
    }

    public void ChangeDefenderDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeDefenderDisplayState(action);
    }

    public void ChangeEmissaryDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeEmissaryDisplayState(action);
    }

    public void ChangeEmissaryGuardDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeEmissaryGuardDisplayState(action);
    }

    public void ChangeFaunaDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeFaunaDisplayState(action);
    }

    public void ChangeLeagueBoatDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeLeagueBoatDisplayState(action);
    }

    public void ChangeRotatingShooterDisplayState(TagEnum action, TagEnum rotation)
    {
        m_stateHelper.ChangeRotatingShooterDisplayState(action, rotation);
    }

    public void ChangeTowerTroopDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeTowerTroopDisplayState(action);
    }

    public void ChangeTroopDisplayState(TagEnum action)
    {
        m_stateHelper.ChangeTroopDisplayState(action);
    }

    public void DoInteruptingAnimation(TagEnum action, float animTime)
    {
        m_stateHelper.DoInteruptingAnimation(action, animTime);
    }

    public void DoInteruptingAnimation_FreezeAtEnd(TagEnum action, float animTime)
    {
        m_stateHelper.DoInteruptingAnimation_FreezeAtEnd(action, animTime);
    }

    public void CancelInterruptingAnimation_EndWithCurrentAction()
    {
        m_stateHelper.CancelInterruptingAnimation_EndWithCurrentAction();
    }

    public void DoFighterFlippedSpriteWorkAround()
    {
        m_stateHelper.DoFighterFlippedSpriteWorkAround();
    }

    #endregion
}
