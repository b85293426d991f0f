/*
 * Routes touch and gesture events into selection, drag-to-move of buildings, camera control and
 * battle drops. EnableInput hooks the finger and gesture handlers. OnFingerPlaced notes what was
 * touched, OnFingerActive tracks drags and hold-to-repeat taps, OnSwipe either drags the selection
 * through DoMove or pans the camera, and OnFingerLifted commits moves and fires OnTap. OnTap
 * dispatches by game state to the home, away (battle) or visit handlers. SelectedObject,
 * m_lastSelectedObject and the static currentlySelectedObject are set and cleared together, and a
 * move begun by DoMove is only committed or rolled back when DoUnselect runs.
 */
using System;
using System.Collections.Generic;
using BgAnalysis;
using UnityEngine;

[Serializable]
public class GameInputArbitrator
{
	/// <summary>
	/// Seconds between repeated taps while a finger is held during battle; OnFingerActive resets
	/// its countdown to this same value.
	/// </summary>
	public const float REPEAT_HOLD_TAP_COOLDOWN = 0.12f;

	/// <summary>
	/// Seconds a finger must stay down before hold-to-repeat starts, the same value OnFingerActive
	/// compares against.
	/// </summary>
	public const float REPEAT_HOLD_TIME = 0.5f;

	/// <summary>
	/// Same value as the padding IsFingerTouchingSelected adds to objects whose half-width is 0.5
	/// or less.
	/// </summary>
	public const float SWIPE_SELECTED_RADIUS = 0.5f;

	/// <summary>
	/// Same value as the minimum swipe delta OnSwipe needs before it drags the selected object.
	/// </summary>
	public const float SWIPE_MINIMUM_DISTANCE = 0.1f;
    
	/// <summary>
	/// Static mirror of SelectedObject, set at the end of DoSelect and DoVisitSelect, cleared
	/// alongside it, and returned by GetCurrentSelect.
	/// </summary>
	public static EntityController currentlySelectedObject;

	/// <summary>
	/// Finds the entity or the citizens under a finger for the tap and touch handlers.
	/// </summary>
	private readonly InputHandlerHelper m_helper;

	/// <summary>
	/// Serialized, but Init replaces it with a fresh instance.
	/// </summary>
	[SerializeField]
	private CameraHelper m_cameraHelper;

	/// <summary>
	/// Takes over swipe, pinch and scroll handling whenever GlobalVars.worldWarMode is set.
	/// </summary>
	private WWCameraHelper m_wwCameraHelper;

	/// <summary>
	/// While true, every tap in OnTap spawns m_objectToCreate at the tap point.
	/// </summary>
	private bool m_createSelectedMode;

	private bool m_deleteMode;

	/// <summary>
	/// True once a finger has been held still for over 0.5 s away from the peaceful home.
	/// OnFingerActive then repeats OnTap on a cooldown, and swipes and pinches are ignored.
	/// </summary>
	private bool m_enableRepeatHoldTap;

	/// <summary>
	/// Set by LockSelection. While set, DoUnselect does nothing at home and new selections are
	/// refused.
	/// </summary>
	private bool m_isSelectionLocked;

	/// <summary>
	/// On-screen keyboard opened during a debug interrupt; ExecuteKeyboardCommand runs its text
	/// once it is done.
	/// </summary>
	private TouchScreenKeyboard m_keyboard;

	/// <summary>
	/// Entity whose pending move DoUnselect finalizes. DoSelect refuses to reselect it, and the tap
	/// handlers compare against it to detect repeat and double taps.
	/// </summary>
	private EntityController m_lastSelectedObject;

	/// <summary>
	/// Set by the first DoMove call; tells DoUnselect it must commit or roll back a move.
	/// </summary>
	private bool m_moveHappened;

	/// <summary>
	/// When true, lifting the finger does not auto-commit a valid move.
	/// </summary>
	private bool m_nudge;

	private TagEnum m_objectToCreate;

	private int m_objectToCreateLevel;

	/// <summary>
	/// Finger and iso position of the tap being handled; OnTap stores them before dispatching, and
	/// the handlers read them.
	/// </summary>
	private IInput m_onTapFinger;

	private Vector3 m_onTapIsoPos;
    
	/// <summary>
	/// Position captured on the first DoMove call. It is restored on an invalid drop and used for
	/// the nav-grid update of the old footprint.
	/// </summary>
	private Vector3 m_originalPositionBeforeMove;

	private float m_repeatHoldTapCooldown;

	/// <summary>
	/// When either flag is set, the next away terrain tap drops that force instead of doing the
	/// normal battle action; donated troops take precedence.
	/// </summary>
	private bool m_selectedDonatedTroops;

	private bool m_selectedMercenaryArmy;

	/// <summary>
	/// When set, away taps go straight to the terrain handler even if an object is under the
	/// finger.
	/// </summary>
	private bool m_spellSelectedMode;

	/// <summary>
	/// Entity under the finger when it touched down. Swipes drag the selection only when this is
	/// the selection or a member of its group, DoMove anchors group moves on its position, and a
	/// lift clears it.
	/// </summary>
	private EntityController m_touchDownObject;

	/// <summary>
	/// Result of the latest placement check; DoUnselect commits the move when true and rolls it
	/// back when false.
	/// </summary>
	private bool m_validMoveLocation;

	/// <summary>
	/// Ids of fingers that moved past DragTreshold. While any are present, a lift fires no tap and
	/// hold-to-repeat is switched off. Each id is removed when its finger lifts.
	/// </summary>
	private readonly HashSet<int> m_swipingFingers;
    
    /// <summary>
    /// True while the swipe handler is detached by LockCamera or LockCameraPan; it stops them from
    /// detaching twice and stops the unlocks from attaching twice.
    /// </summary>
    private bool m_isLocked;

    /// <summary>
    /// Main.getTime of the last unlocked object tap, compared with GlobalVars.DOUBLE_TAP_TIME for
    /// double taps and tap sounds.
    /// </summary>
    private double m_lastSelectedTime;

    private bool m_useOriginalPosition;



    /// <summary>
    /// Drag distance in screen pixels, scaled by display density. For example, a DpiFactor of 2
    /// gives Math.Round(50) = 50, and 1.5 gives 37.5, which Math.Round's round-to-even turns into
    /// 38.
    /// </summary>
    public int DragTreshold
    {
        get
        {
            return (int)Math.Round(25f * Util.DpiFactor());
        }
    }

    public EntityController SelectedObject { get; private set; }

    /// <summary>
    /// Looks up Camera.main on every access, so it follows camera swaps.
    /// </summary>
    public Camera MainCamera
    {
        get { return Camera.main; }
    }

    /// <summary>
    /// Only the picker and the finger set are built here; the camera helpers are created in Init.
    /// </summary>
    public GameInputArbitrator()
    {
        m_helper = new InputHandlerHelper();
        m_swipingFingers = new HashSet<int>();
    }

    /// <summary>
    /// Runs the same drop or cast as a battle terrain tap, without the donated or mercenary
    /// branches, the spell save or the rails notification.
    /// </summary>
    public void Automation_DoBattleAction(Vector3 pos)
    {
        DoBattleAction(pos);
    }

	/// <summary>
	/// Unselects first so that any pending move is committed or rolled back; passing null just
	/// clears the selection.
	/// </summary>
	public void ChangeSelection(EntityController selected, bool reselect = false)
	{
		DoUnselect(reselect);
		if (selected != null)
		{
			DoSelect(selected, reselect);
		}
	}

    private bool m_blockTap;

    public bool IsFTUESelectionLocked { get; private set; }

    /// <summary>
    /// Each tap from now on creates one entity of this tag until ToggleCreateSelectedMode(false) or
    /// ResetEverything clears the mode.
    /// </summary>
    public void CreateSelectedObject(string name)
	{
		m_createSelectedMode = true;
		m_objectToCreate = Tag.GetTagFromString(name);
        GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_to_place"), name));
	}

	/// <summary>
	/// Sets the mutable factor to zero; EnableCameraDampening copies the immutable factor back.
	/// </summary>
	public void DisableCameraDampening()
	{
		GlobalVars.MUTABLE_CAMERA_DAMPENING_FACTOR = 0f;
	}

	/// <summary>
	/// The global flag ensures the handlers are removed only once, and EnableInput relies on it
	/// too.
	/// </summary>
	public void DisableInput()
	{
		if (GlobalVars.inputEnabled)
		{
			FingerObserver.FingerPlaced -= OnFingerPlaced;
			FingerObserver.FingerActive -= OnFingerActive;
			FingerObserver.FingerLifted -= OnFingerLifted;
			GestureObserver.Swiped -= OnSwipe;
			GestureObserver.Pinched -= OnPinch;
			GlobalVars.inputEnabled = false;
		}
	}

	/// <summary>
	/// First rejects the tap when nothing is deployable: no active troop, no spells, no active
	/// combat-tactic spell and no active general. It then checks the drop spot, letting spells and
	/// flying troops skip the ground check and trying a nearby spot. Finally it queues either a
	/// troop request or a spell cast at the final position.
	/// </summary>
	private void DoBattleAction(Vector3 isoPos)
	{
		Vector3 pos = isoPos;
		TroopMgr troopMgr = Main.GetInstance().troopMgr;
		if (!troopMgr.HasActiveTroop() && !SpellMgr.instance.HasSpells && (SpellConfig.Get(SpellMgr.instance.ActiveSpell) == null || !SpellConfig.Get(SpellMgr.instance.ActiveSpell).combatTactic) && !Main.GetInstance().battleMgr.HasActiveGeneral())
        {
            // The message depends on whether any troops are left to pick.
            if (!troopMgr.HasTroops())
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_deployed_all_troops"), UIMarkup.errorColor));
            }
            else
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_select_diff_troop"), UIMarkup.errorColor));
            }
            return;
        }
        Util.TroopDropResult troopDropResult = Util.CanPlaceTroops(pos, false);
        bool isFlyingTroop = false;
        // A troop whose level config has maxHeight above zero counts as flying and is exempt from
        // ground placement rules.
        if (troopMgr.HasActiveTroop())
        {
            isFlyingTroop = (TroopConfig.GetLevelConfig(troopMgr.GetActiveTroopType(), TroopConfig.GetUpgradeLevel(troopMgr.GetActiveTroopType())).maxHeight > 0f);
        }
        // CanPlaceTroopsNearby is evaluated last, only when the other tests fail. It may rewrite
        // pos through ref to a valid nearby point, and that point is the one used for the drop
        // below.
        if (troopDropResult != Util.TroopDropResult.Success && SpellMgr.instance.ActiveSpell == TagEnum.NULL && !isFlyingTroop && !Util.CanPlaceTroopsNearby(isoPos, ref pos))
        {
            if (troopDropResult == Util.TroopDropResult.NoTroopZone)
            {
                Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Pulse();
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_troop_zone"));
            }
            else
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_invalid_drop"));
            }
            return;
        }
        if (SpellMgr.instance.ActiveSpell == TagEnum.NULL)
        {
            bool summonAllowed = true;
            // A current rail step tagged no_summon_troops blocks summoning.
            bool summonBlocked = RailsMgr.Instance.CurrentStep() != null && RailsMgr.Instance.CurrentStep() != null && RailsMgr.Instance.CurrentStep().HasTags(TagEnum.no_summon_troops);
            // A deploy queues the request, records it for the player, plays the placement sound
            // and marks that the player has started attacking.
            if (troopMgr.HasActiveTroop() && summonAllowed && !summonBlocked)
            {
                TroopRequest troopRequest = new TroopRequest
                {
                    model = troopMgr.RequestActiveTroop(),
                    position = pos
                };
                Main.GetInstance().QueueTroopRequest(troopRequest);
                Main.GetInstance().pm.OnTroopDeployed(troopRequest.model.troopType);
                AudioMgr.Play(troopRequest.model.troopType, troopRequest.model.level, AudioClipAction.Place, null);
                Main.GetInstance().battleMgr.SetPlayerStartAttack();
                return;
            }
            if (!troopMgr.HasActiveTroop())
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_troops_deployed"), TroopConfig.GetDisplayName(troopMgr.GetActiveTroopType(), Main.GetInstance().pm.GetTroopLevel(troopMgr.GetActiveTroopType()))));
                return;
            }
            if (summonBlocked)
            {
                GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("deploy_mercs_deployed"));
                return;
            }
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_troop_zone"));
            return;
        }
        else
        {
            // A spell can be cast if it is a hero spell, is still in inventory or is a combat
            // tactic; otherwise an out-of-spell message is shown.
            if (!SpellMgr.instance.isHeroSpell(SpellMgr.instance.ActiveSpell) && !SpellMgr.instance.SpellInventory.ContainsKey(SpellMgr.instance.ActiveSpell) && !SpellConfig.Get(SpellMgr.instance.ActiveSpell).combatTactic)
            {
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_out_of_spell"), UIMarkup.errorColor, SpellMgr.instance.GetDisplayName(SpellMgr.instance.ActiveSpell)));
                return;
            }
            // perpetual_rally is cast only while at least one player troop is alive; every other
            // spell is queued right away.
            if (SpellMgr.instance.ActiveSpell != TagEnum.perpetual_rally)
            {
                Main.GetInstance().QueueSpellCast(SpellMgr.instance.ActiveSpell, pos, null, false, true, SpellMgr.instance.ActiveSpellGeneral, false);
                return;
            }
            bool anyTroopAlive = false;
            foreach (EntityController troop in Main.GetInstance().tagQuery.Get(TagEnum.player_troop))
            {
                if (!troop.IsDead())
                {
                    anyTroopAlive = true;
                    break;
                }
            }
            if (anyTroopAlive)
            {
                Main.GetInstance().QueueSpellCast(SpellMgr.instance.ActiveSpell, pos, null, false, true, SpellMgr.instance.ActiveSpellGeneral, false);
                return;
            }
            GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("no_troops")));
            return;
        }
    }



    /// <summary>
    /// Returns early when nothing is selected, when the rail step disables movement, when visiting,
    /// or (outside god mode) when the object lacks the moveable tag. The first call enters move
    /// mode; each call clamps, tweens and recolors the footprint. Nothing is committed here,
    /// because DoUnselect finalizes the move.
    /// </summary>
    public void DoMove(Vector3 newPosition, bool nudge = false, bool useOriginalPosition = true)
	{
		if (!(SelectedObject != null))
		{
			return;
		}
		if (RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.CurrentStep().HasTags(TagEnum.disable_movement))
		{
			return;
		}
        if (Main.GetInstance().IsVisiting())
        {
            return;
        }
        if (!Main.godMode)
		{
			Tag tagComponent = SelectedObject.GetTagComponent();
			if (tagComponent == null)
			{
				return;
			}
			if (!tagComponent.HasTag(TagEnum.moveable))
			{
				return;
			}
		}
		m_nudge = nudge;
        Vector3 clampedPosition = Util.EntityClamp(SelectedObject, newPosition);
        m_useOriginalPosition = useOriginalPosition;
		// Only the first call of a drag saves the start position and fires the move-start
		// callbacks; later calls report OnMoving.
		if (!m_moveHappened)
		{
			SelectedObject.display.SetMoveMode(true);
            // With useOriginalPosition false, m_originalPositionBeforeMove keeps whatever value
            // was stored earlier.
            if (m_useOriginalPosition)
            {
                m_originalPositionBeforeMove = SelectedObject.isobody.position;

            }
			SelectedObject.display.OnMoveStart();
			SelectedObject.isobody.OnMoveStart();
			SelectedObject.OnMoveStart(true);
        }
		else
		{
			SelectedObject.OnMoving(clampedPosition);
		}
		// A group is moved relative to the touched member's position, so m_touchDownObject must be
		// set, as it is when OnSwipe calls this.
		if (SelectedObject.IsSelectionExpanded())
		{
			SelectedObject.MoveSelection(m_touchDownObject.isobody.position, clampedPosition);
		}
		else
		{
			SelectedObject.isobody.TweenToPosition(clampedPosition);
			if (SelectedObject.display.HasShadow())
			{
				SelectedObject.display.UpdateShadowPosition();
			}
		}
		m_moveHappened = true;
		// Validity is re-evaluated on every call, so the footprint colour and the later commit
		// reflect the latest position.
		if (SelectedObject.IsSelectionExpanded())
		{
			m_validMoveLocation = SelectedObject.CanPlaceSelection();
		}
		else if (Util.BuildingPlacementAllowed(SelectedObject, null))
		{
			SelectedObject.display.SetFootprintColor(Color.green);
			m_validMoveLocation = true;
		}
		else
		{
			SelectedObject.display.SetFootprintColor(Color.red);
			m_validMoveLocation = false;
		}
		// The map editor is told about every step of the drag, not only the final drop.
		if (GlobalVars.inMapEditorMode)
		{
			WinMgr.GetInstance().mapEditorWin.OnObjectMove(SelectedObject, m_validMoveLocation);
		}
	}

	private void DoMove2(Vector2 screenPoint)
	{
		DoMove(getFirstIsoTouchPoint(screenPoint));
	}

	/// <summary>
	/// During a rail step tagged world without allow_freedom, only the entity whose tag matches the
	/// step's object name can be selected. Away from the peaceful home, only SelectedObject is set.
	/// At home, the full selection visuals, arrows, action window and tap effects are applied.
	/// </summary>
	public void DoSelect(EntityController selected, bool reselect = false)
	{
		RailsMgr rails = RailsMgr.Instance;
		if (rails.IsEnabled())
		{
			RailStep railStep = rails.CurrentStep();
			if (railStep != null && railStep.HasTags(TagEnum.world) && !railStep.HasTags(TagEnum.allow_freedom) && !selected.GetTagComponent().HasTag(Tag.GetTagFromString(railStep.GetGameObjectName())))
			{
				return;
			}
		}
		// Because this returns early, callers that want to reselect the same object clear
		// m_lastSelectedObject first, as OnFingerLifted does.
		if (selected == m_lastSelectedObject)
		{
			return;
		}
		// This path sets neither m_lastSelectedObject nor currentlySelectedObject.
		if (!Main.GetInstance().IsAtPeacefulHome())
		{
			if (!selected.CanBeSelected())
			{
				return;
			}
			SelectedObject = selected;
			selected.Select(false);
			return;
		}
		else if (selected.HasTag(TagEnum.away_selectable) || m_isSelectionLocked || !selected.CanBeSelected() || m_lastSelectedObject == selected)
		{
			// God mode bypasses every rejection above and falls through to select.
			if (!Main.godMode)
			{
				return;
			}
		}

            SelectedObject = selected;
			selected.display.SetSelectMode(true);
			if (Util.BuildingPlacementAllowed(selected, null))
			{
				selected.display.SetFootprintColor(Color.green);
			}
			else
			{
				selected.display.SetFootprintColor(Color.red);
			}
			// In god mode an unselectable entity still gets select-mode visuals, but Select is not
			// called.
			if (selected.CanBeSelected())
			{
				selected.Select(reselect);
			}
			// Move arrows appear only for moveable objects that are not being purchased.
			if (selected.GetTagComponent().HasTag(TagEnum.moveable) && !selected.IsPurchaseMode())
			{
				MovableArrows.ShowArrows(selected);
			}
			ActionWinController.GetInstance().SetEntity(selected);
			m_lastSelectedObject = selected;
			// Tap effect by tag, checked in order building, huntable, citizen; anything else uses
			// the building effect.
			if (selected.GetTagComponent().HasTag(TagEnum.building))
			{
				ParticleEffectsMgr.instance.Play(TagEnum.buildingTap, selected);
			}
			else if (selected.GetTagComponent().HasTag(TagEnum.huntable))
			{
				ParticleEffectsMgr.instance.Play(TagEnum.animalTap, selected);
			}
			else if (selected.GetTagComponent().HasTag(TagEnum.citizen))
			{
				ParticleEffectsMgr.instance.Play(TagEnum.citizenTap, selected);
			}
			else
			{
				ParticleEffectsMgr.instance.Play(TagEnum.buildingTap, selected);
			}
			currentlySelectedObject = SelectedObject;
    }

    /// <summary>
    /// At the peaceful home, unless the selection is locked, this first finalizes a pending move of
    /// m_lastSelectedObject, then hides the arrows and clears all three selection references unless
    /// an FTUE lock is active. Away from home it only unselects SelectedObject and removes its
    /// SelectedUnitCircle, leaving m_lastSelectedObject alone.
    /// </summary>
    public void DoUnselect(bool reselect = false)
	{
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			if (!m_isSelectionLocked)
			{
				if (m_lastSelectedObject != null)
				{
					if (m_moveHappened)
					{
						if (!m_validMoveLocation)
						{
							AudioMgr.Play(TagEnum.building, AudioClipAction.Invalid);
						}
						// Current position after the drag, used below for the nav-grid update of
						// the new footprint.
						Vector3 position = m_lastSelectedObject.isobody.position;
						if (m_validMoveLocation)
						{
							Vector3 box = m_lastSelectedObject.isobody.box;
							// A group writes its members' new locations using the leader's box.
							if (m_lastSelectedObject.IsSelectionExpanded())
							{
								m_lastSelectedObject.UpdateSelectedWorldLocations(box);
							}
                            else if(!GlobalVars.isPurchasingBuilding)
                            {
                                // When a building is being purchased, world registration is
                                // skipped; the old location is removed only if DoMove recorded it.
                                if (m_useOriginalPosition)
                                {
                                    Main.GetInstance().m_world.RemoveObjectBuildingFromLocation(m_lastSelectedObject, m_originalPositionBeforeMove);
                                }						
								// Starting and then completing the building registers the object
								// at its new location in the world.
								Main.GetInstance().m_world.StartObjectBuilding(m_lastSelectedObject);
								Main.GetInstance().m_world.CompleteObjectBuilding(m_lastSelectedObject);
								// Both footprints need nav-grid rebuilds. For example, a box of
								// (2,2,1) moved from (4,4,0) to (8,4,0) requests two 2x2 regions
								// centred on each position.
								Main.GetInstance().RequestDelayedNavGridUpdate(new Bounds(m_originalPositionBeforeMove, box));
								Main.GetInstance().RequestDelayedNavGridUpdate(new Bounds(position, box));
							}
						}
						else if (m_lastSelectedObject.IsSelectionExpanded())
						{
							m_lastSelectedObject.MoveSelectionBack();
						}
						else
						{
							// Tweens are stopped before the position is restored so that a running
							// tween cannot pull the object back to the invalid spot.
							m_lastSelectedObject.isobody.KillTweens();
							m_lastSelectedObject.isobody.position = m_originalPositionBeforeMove;
						}
						m_lastSelectedObject.display.EndFullFrontal();
						// Clearing the flags stops a later DoUnselect from finalizing the same
						// move again.
						m_moveHappened = false;
						m_nudge = false;
						m_lastSelectedObject.display.Blip();
						m_lastSelectedObject.OnMoveComplete(true, true, true, true, TroopCampHelper.MethodToFormation.MOVE);
						m_lastSelectedObject.display.OnMoveComplete();
						m_lastSelectedObject.isobody.OnMoveComplete();
						ParticleEffectsMgr.instance.Play(TagEnum.moveComplete, m_lastSelectedObject);
						// Building positions changed, so the no-troops zone mesh is rebuilt and
						// flashed.
						Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().RebuildMesh();
						Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Pulse();
						// For groups this returns early. A valid drop keeps the group selected; an
						// invalid drop fully clears the selection and hides the action window.
						if (m_lastSelectedObject.IsSelectionExpanded())
						{
							m_lastSelectedObject.display.SetMoveMode(false);
							if (!m_validMoveLocation)
							{
								m_lastSelectedObject.Unselect(reselect);
								m_lastSelectedObject = null;
								SelectedObject = null;
								currentlySelectedObject = null;
								ActionWinController.GetInstance().HideActionWin();
							}
							return;
						}	
					}
					// Runs whether or not a move happened, using the current m_validMoveLocation.
					if (GlobalVars.inMapEditorMode)
					{
						if (!m_validMoveLocation)
						{
							WinMgr.GetInstance().mapEditorWin.OnInvalidPlacement(m_lastSelectedObject);
						}
						else if (m_validMoveLocation)
						{
							WinMgr.GetInstance().mapEditorWin.OnValidPlacement(m_lastSelectedObject, m_originalPositionBeforeMove);
						}
					}
                    m_lastSelectedObject.display.SetMoveMode(false);
                    if (m_lastSelectedObject.GetTagComponent().HasTag(TagEnum.moveable))
                    {
                        MovableArrows.HideArrows(m_lastSelectedObject);
                    }
                    //an ftue unit lock will not unselect the unit
                    if (!IsFTUESelectionLocked)
                    {
                        m_lastSelectedObject.display.SetSelectMode(false);
                        m_lastSelectedObject.Unselect(reselect);

                        // All three references are cleared together so SelectedObject,
                        // m_lastSelectedObject and the static mirror stay in step.
                        m_lastSelectedObject = null;
                        currentlySelectedObject = null;
                        SelectedObject = null;
                        ActionWinController.GetInstance().HideActionWin();
                    }
                }
            }
        }
        else
        {
            if (SelectedObject != null)
            {
                SelectedObject.Unselect(false);
            }
            if (SelectedObject != null)
            {
                // Removes the SelectedUnitCircle component shown under a selected unit in battle.
                UnityEngine.Object.Destroy(SelectedObject.GetComponent<SelectedUnitCircle>());
            }
            SelectedObject = null;

		}
	}

	public void EnableCameraDampening()
	{
		GlobalVars.MUTABLE_CAMERA_DAMPENING_FACTOR = GlobalVars.IMMUTABLE_CAMERA_DAMPENING_FACTOR;
	}

	/// <summary>
	/// DisableInput runs first, so afterwards inputEnabled is false and the handlers are attached
	/// exactly once.
	/// </summary>
	public void EnableInput()
	{
		DisableInput();
		if (!GlobalVars.inputEnabled)
		{
			FingerObserver.FingerPlaced += OnFingerPlaced;
			FingerObserver.FingerActive += OnFingerActive;
			FingerObserver.FingerLifted += OnFingerLifted;
			GestureObserver.Swiped += OnSwipe;
			GestureObserver.Pinched += OnPinch;
			GlobalVars.inputEnabled = true;
		}
	}

	/// <summary>
	/// Polled by the caller; clearing m_keyboard after running makes each entered command run once.
	/// </summary>
	public void ExecuteKeyboardCommand()
	{
		if (m_keyboard != null && m_keyboard.done)
		{
			Main.GetInstance().terminalHelper.ExecuteTerminalCommand(m_keyboard.text);
			m_keyboard = null;
		}
	}

	/// <summary>
	/// Unlike LockSelection, this leaves m_isSelectionLocked off. IsFTUESelectionLocked only stops
	/// DoUnselect from clearing the references, so moves are still finalized.
	/// </summary>
	public void FTUELockSelection(EntityController objectToSelect)
	{
		DoUnselect();
		DoSelect(objectToSelect);
        IsFTUESelectionLocked = true;
	}

	public void FTUEUnlockSelection()
	{
		IsFTUESelectionLocked = false;
        // Clearing the flag stops a later DoUnselect from committing or rolling back a move made
        // during the lock.
        m_moveHappened = false;
	}

    public CameraHelper GetCameraHelper()
    {
        return m_cameraHelper;
    }


    private Vector3 getFirstIsoTouchPoint(Gesture gesture)
	{
		return getFirstIsoTouchPoint(gesture.Position);
	}

	private Vector3 getFirstIsoTouchPoint(IInput finger)
	{
		return getFirstIsoTouchPoint(finger.Position);
	}

	/// <summary>
	/// The screen point is taken through the main camera at z 0 and then mapped into isometric
	/// coordinates.
	/// </summary>
	private Vector3 getFirstIsoTouchPoint(Vector2 screenPoint)
	{
		Vector3 from = new Vector3(screenPoint.x, screenPoint.y, 0f);
		Vector3 position = MainCamera.ScreenToWorldPoint(from);
		return IsoTransform.getInstance().screenToIso(position);
	}

	public bool GetMoveHappened()
	{
		return m_moveHappened;
	}

    public WWCameraHelper GetWWCameraHelper()
    {
        return m_wwCameraHelper;
    }

	/// <summary>
	/// True when the local time since the last input exceeds IDLE_TIMEOUT. lastInputTime is
	/// refreshed on finger placement, in Init and in ResetEverything.
	/// </summary>
	public bool HasBeenIdle()
	{
		return Main.GetLocalTime() - GlobalVars.lastInputTime > GlobalVars.IDLE_TIMEOUT;
	}

    public EntityController GetCurrentSelect()
    {
        return currentlySelectedObject;
    }

	public void Init()
	{
		// The camera helpers are created before EnableInput so that the handlers never see them
		// unset.
		m_cameraHelper = new CameraHelper();
		m_wwCameraHelper = new WWCameraHelper();
		EnableInput();
		GlobalVars.lastInputTime = Main.GetLocalTime();
    }

    /// <summary>
    /// Square hit test in iso space that uses the x extent for both axes and pads small objects.
    /// For example, extent 0.4 gives a half-width of 0.9, so a touch at dx 0.8, dy 0.3 hits; extent
    /// 1.5 stays 1.5. SelectedObject must be non-null, and the caller checks this.
    /// </summary>
    public bool IsFingerTouchingSelected(Vector2 position)
    {
        float extentX = SelectedObject.isobody.GetBounds().extents.x;
        Vector3 objectPosition = SelectedObject.isobody.position;
        Vector3 touchIsoPosition = IsoTransform.screen2Iso(this.MainCamera.ScreenToWorldPoint(position));
        float distanceX = Mathf.Abs(objectPosition.x - touchIsoPosition.x);
        float distanceY = Mathf.Abs(objectPosition.y - touchIsoPosition.y);
        float halfWidth = extentX;
        if (extentX <= 0.5f)
        {
            halfWidth += 0.5f;
        }
        return distanceX <= halfWidth && distanceY <= halfWidth;
    }

	public bool isSelected(EntityController go)
	{
		return go == SelectedObject;
	}

	public bool IsSelectionLocked()
	{
		return m_isSelectionLocked;
	}

	/// <summary>
	/// Detaching the swipe handler stops both camera panning and object dragging, while pinch zoom
	/// still works. Swiping fingers are forgotten so that later lifts can tap.
	/// </summary>
	public void LockCamera()
	{
		if (!m_isLocked)
		{
			m_swipingFingers.Clear();
			GestureObserver.Swiped -= OnSwipe;
			m_isLocked = true;
		}
	}

	/// <summary>
	/// Same effect as LockCamera; UnlockCameraPan or UnlockCamera reverses it.
	/// </summary>
	public void LockCameraPan()
	{
		if (!m_isLocked)
		{
			m_swipingFingers.Clear();
			GestureObserver.Swiped -= OnSwipe;
			m_isLocked = true;
		}
	}

	/// <summary>
	/// DoSelect runs before the lock is set because DoSelect refuses selections at home while
	/// locked.
	/// </summary>
	public void LockSelection(EntityController objectToSelect)
	{
		DoUnselect();
		DoSelect(objectToSelect);
		m_isSelectionLocked = true;
	}

	/// <summary>
	/// Sends the selection along a path to the iso position and shows an arrow animation at its
	/// screen point.
	/// </summary>
	public void MoveSelected(Vector3 position)
	{
		if (SelectedObject != null)
		{
			SelectedObject.PathTo(position);
			new MovementArrowAnimation(Camera.main.WorldToScreenPoint(IsoTransform.iso2Screen(position)));
		}
	}

	/// <summary>
	/// An away object tap acts like a terrain tap, then tells rails which object was hit.
	/// </summary>
	private void OnAwayObjectTap(EntityController picked)
	{
			OnAwayTerrainTap();
			RailsMgr.Instance.OnGameObjectTap(picked);
	}

	/// <summary>
	/// No-op while visiting or in a replay. Precedence runs from spell-selected mode, to an active
	/// spell, to an object under the finger, to terrain.
	/// </summary>
	private void OnAwayTap()
	{
		if (!ShouldAllowAwayTap())
		{
			return;
		}
		EntityController picked = m_helper.pickObject(m_onTapFinger);
		if (m_spellSelectedMode)
		{
			OnAwayTerrainTap();
		}
		else if (SpellMgr.instance.ActiveSpell != TagEnum.NULL)
		{
			bool spellSwitchOn = false;
			// During a rail step with an OBJECT_NAME attribute, spellSwitchOn is true only when
			// the tapped object's name equals that attribute, and it is passed on to rails.
			if (RailsMgr.Instance.CurrentStep() != null && RailsMgr.Instance.CurrentStep().config.attribs.ContainsKey("OBJECT_NAME") && (bool)picked)
			{
				spellSwitchOn = (picked.name == RailsMgr.Instance.CurrentStep().config.attribs["OBJECT_NAME"]);
			}
			OnAwayTerrainTap(spellSwitchOn);
		}
		else if ((bool)picked)
		{
			OnAwayObjectTap(picked);
		}
		else
		{
			OnAwayTerrainTap();
		}
	}

	/// <summary>
	/// Plays the tap effect, then drops donated troops, then the mercenary army, or else does a
	/// normal battle action.
	/// </summary>
	private void OnAwayTerrainTap(bool spellSwitchOn = false)
	{
		Main.GetInstance().ParticleAttackTap(IsoTransform.iso2Screen(m_onTapIsoPos));
		if (m_selectedDonatedTroops)
		{
			// With no donated troops left, the tap does nothing further.
			if (Main.GetInstance().pm.HasDonatedTroops2())
			{
				// Only one marker may exist: none in the world and none waiting in the
				// add-to-simulation queue.
				if (Main.GetInstance().tagQuery.Get(TagEnum.donated_troops_marker).Count < 1 && !Main.GetInstance().IsInAddToSimulationQueue(TagEnum.donated_troops_marker))
				{
					Util.TroopDropResult troopDropResult = Util.CanPlaceTroops(m_onTapIsoPos, false);
					if (troopDropResult == Util.TroopDropResult.Success)
					{
						Main.GetInstance().pm.DropDonatedTroops(m_onTapIsoPos);
						WinMgr.GetInstance().GetDeployTroopsWinController().OnDonatedTroopsDeployed();
						Main.GetInstance().battleMgr.OnDonatedTroopsDeployed();
						// The first drop starts the battle if it has not started.
						if (!Main.GetInstance().battleMgr.IsBattleRaging())
						{
							Main.GetInstance().battleMgr.SignalBattleStart();
						}
						Main.GetInstance().battleMgr.SetPlayerStartAttack();
					}
					else if (troopDropResult == Util.TroopDropResult.NoTroopZone)
					{
						Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Pulse();
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_troop_zone"));
					}
					else
					{
						GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_invalid_drop"));
					}
				}
				else
				{
                    GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_donated_deployed"));
                }
			}
		}
		else if (m_selectedMercenaryArmy)
		{
			// Same one-marker rule as the donated troops.
			if (Main.GetInstance().tagQuery.Get(TagEnum.mercenary_army_marker).Count < 1 && !Main.GetInstance().IsInAddToSimulationQueue(TagEnum.mercenary_army_marker))
			{
				Util.TroopDropResult troopDropResult2 = Util.CanPlaceTroops(m_onTapIsoPos, false);
				if (troopDropResult2 == Util.TroopDropResult.Success)
				{
					Main.GetInstance().pm.DropMercenaryArmy(m_onTapIsoPos);
					WinMgr.GetInstance().GetDeployTroopsWinController().OnMercenaryArmyDeployed();
					if (!Main.GetInstance().battleMgr.IsBattleRaging())
					{
						Main.GetInstance().battleMgr.SignalBattleStart();
					}
					Main.GetInstance().battleMgr.SetPlayerStartAttack();
				}
				else if (troopDropResult2 == Util.TroopDropResult.NoTroopZone)
				{
					Main.GetInstance().noTroopsZoneManager.GetComponent<NoTroopsZoneManager>().Pulse();
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_troop_zone"));
				}
				else
				{
					GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_invalid_drop"));
				}
			}
			else
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("input_mercs_deployed"));
			}
		}
		else
		{
			Vector3 pos = m_onTapIsoPos;
			// Spell inventory is saved before a cast when logged in.
			if (SpellMgr.instance.ActiveSpell != TagEnum.NULL && Main.GetInstance().IsLoggedIn())
			{
				SpellMgr.instance.ForceSave();
			}
			DoBattleAction(pos);
			// While rails is enabled it handles the terrain tap and the selection is kept;
			// otherwise the tap unselects.
			if (RailsMgr.Instance.IsEnabled())
			{
				RailsMgr.Instance.OnTerrainTap(spellSwitchOn);
			}
			else
			{
                DoUnselect();

			}
		}
	}

	public void OnEndAttack()
	{
		Reset();
	}

	/// <summary>
	/// Runs every frame a finger is down. Drags are detected only while hold-to-repeat is off. With
	/// a countdown of 0 after the last lift, the first repeat fires on the first frame past 0.5 s,
	/// then about every 0.12 s (every 8th frame at 60 fps).
	/// </summary>
	private void OnFingerActive(IInput finger)
	{
		if (!m_enableRepeatHoldTap && Vector3.Distance(finger.OriginalPosition, finger.Position) > DragTreshold)
		{
			m_swipingFingers.Add(finger.Id);
		}
		if (m_swipingFingers.Count > 0)
		{
			m_enableRepeatHoldTap = false;
			m_repeatHoldTapCooldown = 0.12f;
			return;
		}
		if (Main.getTime() - finger.TimeOfOrigin > 0.5 && !Main.GetInstance().IsAtPeacefulHome())
		{
			m_enableRepeatHoldTap = true;
		}
		if (m_enableRepeatHoldTap)
		{
			m_repeatHoldTapCooldown -= Time.deltaTime;
			if (m_repeatHoldTapCooldown <= 0f)
			{
				m_repeatHoldTapCooldown = 0.12f;
				OnTap(finger);
			}
		}
    }

	/// <summary>
	/// A lift over the UIPrefabs layer only forgets the finger. Otherwise it resets hold state,
	/// commits a valid non-nudge drag, and taps only when no finger swiped and exactly one input is
	/// active.
	/// </summary>
	private void OnFingerLifted(IInput finger)
	{
		if (finger.IsOnLayer(Camera.main, LayerMask.NameToLayer("UIPrefabs")))
		{
			m_swipingFingers.Remove(finger.Id);
			return;
		}
		if (GestureObserver.Instance.Count > 1)
		{
			// A lift during multi-finger gestures pauses camera dampening briefly so the camera
			// doesn't drift.
			Main.GetInstance().PauseCameraDampening(0.25f);
		}
		m_repeatHoldTapCooldown = 0f;
		m_enableRepeatHoldTap = false;
		m_touchDownObject = null;
		if (m_moveHappened && m_validMoveLocation && !m_nudge)
		{
			bool reselectObject = false;
			EntityController selectedObject = SelectedObject;
			RailsMgr instance = RailsMgr.Instance;
			if (instance.IsEnabled())
			{
				RailStep railStep = instance.CurrentStep();
				// On a rail step tagged ui without allow_freedom, the object is reselected after
				// the commit so the tutorial keeps it selected.
				if (railStep != null && railStep.HasTags(TagEnum.ui) && !railStep.HasTags(TagEnum.allow_freedom))
				{
					reselectObject = true;
				}
			}
            DoUnselect();
			if (reselectObject)
			{
				m_lastSelectedObject = null;
				DoSelect(selectedObject);
			}
		}
		if (m_swipingFingers.Count == 0 && GestureObserver.Instance.Count == 1)
		{
			OnTap(finger);
		}
        // The finger is removed after the tap check so that its own drag suppresses its tap.
        m_swipingFingers.Remove(finger.Id);
        
	}

	/// <summary>
	/// The current selection wins when the finger lands within its hit box, so a selected building
	/// can be dragged even when another entity overlaps it.
	/// </summary>
	private void OnFingerPlaced(IInput finger)
	{
		if (SelectedObject != null && IsFingerTouchingSelected(finger.Position))
		{
			m_touchDownObject = SelectedObject;
		}
		else
		{
			m_touchDownObject = m_helper.pickObject(finger);
		}
		GlobalVars.lastInputTime = Main.GetLocalTime();
	}

	private void OnHomeObjectDoubleTap(EntityController picked)
	{
		// No double-tap action after a drag.
		if (!m_moveHappened)
		{
			picked.DoDoubleTapAction();
		}
	}

	/// <summary>
	/// Plays the tap sound unless this is a quick second tap on the same object or the selection is
	/// locked. Rails restrictions can swallow taps by tag. It then harvests, notifies the tap
	/// listeners, updates the selection or fires a double tap, and finally informs rails.
	/// </summary>
	public void OnHomeObjectTap(EntityController picked)
	{
		if (m_lastSelectedObject != picked || Main.getTime() - m_lastSelectedTime > GlobalVars.DOUBLE_TAP_TIME)
		{
			if (!IsSelectionLocked())
			{
				AudioMgr.Play(picked.entityId, AudioClipAction.Tap);
			}
		}
		bool harvested = false;
		if (RailsMgr.Instance.IsEnabled())
		{
			if (RailsMgr.Instance.NoGather() && picked.GetTagComponent().HasTag(TagEnum.gatherable))
			{
				return;
			}
			if (RailsMgr.Instance.NoDebris() && picked.GetTagComponent().HasTag(TagEnum.debris))
			{
				return;
			}
			if (RailsMgr.Instance.NoHunt() && picked.GetTagComponent().HasTag(TagEnum.huntable))
			{
				return;
			}
			if (RailsMgr.Instance.NoDetailsShow() && picked.GetTagComponent().HasTag(TagEnum.citizen_home))
			{
				return;
			}
			if (RailsMgr.Instance.NoUpgrade() && picked.GetTagComponent().HasTag(TagEnum.building) && !picked.GetTagComponent().HasTag(TagEnum.hero_plaza))
			{
				return;
			}
			if (RailsMgr.Instance.NoExpansion() && picked.GetTagComponent().HasTag(TagEnum.expansion))
			{
				return;
			}
		}
		if (GlobalVars.inMapEditorMode)
		{
			WinMgr.GetInstance().mapEditorWin.OnObjectClick(picked);
			return;
		}
        if (picked.ShouldHarvestOnTap() && picked.CanHarvest())
        {
            picked.DoHarvest();
            harvested = true;
        }
        else if (picked.ShouldHarvestOnTap() && !picked.CanHarvest())
        {
            TagEnum harvest = picked.GetHarvestResourceType();
            if (harvest == TagEnum.TROOPS)
            {
                picked.AddBubbleText(Main.GetInstance().miscMessagesMgr.GetWithLoc("troop_over_cap"));
            }
            else if (harvest != TagEnum.NULL)
            {
                // The first time food or gold hits its cap, the matching tutorial runs once,
                // counted by the STAT_FTUE_RESOURCES stat.
                if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_RESOURCES) < 1)
                {
                    switch (harvest)
                    {
                    case TagEnum.FOOD:
                        RailsMgr.Instance.Go("food_cap", true);
                        Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_RESOURCES, 1);
                        BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_RESOURCES, 1, GETRESON.NONE);
                        break;
                    case TagEnum.GOLD:
                        RailsMgr.Instance.Go("gold_cap", true);
                        Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_RESOURCES, 1);
                        BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_RESOURCES, 1, GETRESON.NONE);
                        break;
                    }
                }
                picked.SetHideDisabledPick(true);
                GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_resource_limit"), UIMarkup.GetResourceTextIcon(picked.GetHarvestResourceType())));
            }
        }
        
        foreach (EntityController listener in Main.GetInstance().tagQuery.Get(TagEnum.object_tap_listener))
        {
            listener.OnObjectTap(picked);
        }

        // A tap that harvested neither changes the selection nor updates the last tap time.
        if (!m_isSelectionLocked && !harvested)
        {
            if (m_lastSelectedObject == null || m_lastSelectedObject != picked)
            {
                bool inExpandedSelection = false;
                if (m_lastSelectedObject != null)
                {
                    // Pending multi-drop purchase: tapping a different entity type cancels it, and
                    // tapping the same type moves the purchase to the tapped entity.
                    if (m_lastSelectedObject.IsMultiDrop())
                    {
                        if (m_lastSelectedObject.entityId != picked.entityId)
                        {
                            m_lastSelectedObject.CancelPurchase();
                        }
                        else
                        {
                            m_lastSelectedObject.MovePurchase(picked);
                        }
                    }
                    if (m_lastSelectedObject.IsSelectionExpanded() && m_lastSelectedObject.IsInExpandedSelection(picked))
                    {
                        inExpandedSelection = true;
                    }
                }
                // Tapping a member of the current expanded group keeps the group selected.
                if (!inExpandedSelection)
                {
                    DoUnselect();
                    DoSelect(picked);
                }
            }
            else if (m_lastSelectedObject != null)
            {
                // Re-tapping the same object toggles select mode to replay its highlight and
                // effect, and counts as a double tap within DOUBLE_TAP_TIME of the previous tap.
                m_lastSelectedObject.display.SetSelectMode(false);
                m_lastSelectedObject.display.SetSelectMode(true);
                if (m_lastSelectedObject.GetTagComponent().HasTag(TagEnum.building))
                {
                    ParticleEffectsMgr.instance.Play(TagEnum.buildingTap, m_lastSelectedObject);
                }
                else if (m_lastSelectedObject.GetTagComponent().HasTag(TagEnum.huntable))
                {
                    ParticleEffectsMgr.instance.Play(TagEnum.animalTap, m_lastSelectedObject);
                }
                else if (m_lastSelectedObject.GetTagComponent().HasTag(TagEnum.citizen))
                {
                    ParticleEffectsMgr.instance.Play(TagEnum.citizenTap, m_lastSelectedObject);
                }
                else
                {
                    ParticleEffectsMgr.instance.Play(TagEnum.buildingTap, m_lastSelectedObject);
                }
                if (Main.getTime() - m_lastSelectedTime < GlobalVars.DOUBLE_TAP_TIME)
                {
                    OnHomeObjectDoubleTap(picked);
                }
            }
            m_lastSelectedTime = Main.getTime();
        }
        RailsMgr.Instance.OnGameObjectTap(picked);
	}

	/// <summary>
	/// Visit version of the object tap, with no rails checks, harvesting, tap listeners or
	/// double-tap action.
	/// </summary>
	public void OnVisitObjectTap(EntityController picked)
	{
		if (m_lastSelectedObject != picked || Main.getTime() - m_lastSelectedTime > GlobalVars.DOUBLE_TAP_TIME)
		{
			if (!IsSelectionLocked())
			{
				AudioMgr.Play(picked.entityId, AudioClipAction.Tap);
			}
		}
		if (!m_isSelectionLocked)
		{
			if (m_lastSelectedObject == null || m_lastSelectedObject != picked)
			{
				DoVistiUnselect();
				DoVisitSelect(picked);
				// m_lastSelectedObject is set even when DoVisitSelect rejects the entity.
				m_lastSelectedObject = picked;
			}
			else if (m_lastSelectedObject != null)
			{
				m_lastSelectedObject.display.SetSelectMode(false);
				m_lastSelectedObject.display.SetSelectMode(true);
				if (m_lastSelectedObject.GetTagComponent().HasTag(TagEnum.building))
				{
					ParticleEffectsMgr.instance.Play(TagEnum.buildingTap, m_lastSelectedObject);
				}
				else if (m_lastSelectedObject.GetTagComponent().HasTag(TagEnum.huntable))
				{
					ParticleEffectsMgr.instance.Play(TagEnum.animalTap, m_lastSelectedObject);
				}
				else if (m_lastSelectedObject.GetTagComponent().HasTag(TagEnum.citizen))
				{
					ParticleEffectsMgr.instance.Play(TagEnum.citizenTap, m_lastSelectedObject);
				}
				else
				{
					ParticleEffectsMgr.instance.Play(TagEnum.buildingTap, m_lastSelectedObject);
				}
			}
			m_lastSelectedTime = Main.getTime();
		}
	}

	private void OnHomeTap()
	{
		// The current selection is passed to the picker, and nearby citizens wave on every tap.
		EntityController picked = m_helper.pickObject(m_onTapFinger, SelectedObject);
		foreach (EntityController citizen in m_helper.GetCitizens(m_onTapFinger.Position))
		{
			citizen.DoWave();
		}
		if (picked != null)
		{
			OnHomeObjectTap(picked);
		}
		else
		{
			OnHomeTerrainTap();
		}
		WinMgr.GetInstance().OnHomeTap();
	}

	private void OnVisitTap()
	{
		EntityController picked = m_helper.pickObject(m_onTapFinger, SelectedObject);
		foreach (EntityController citizen in m_helper.GetCitizens(m_onTapFinger.Position))
		{
			citizen.DoWave();
		}
		if (picked != null)
		{
			OnVisitObjectTap(picked);
		}
		else
		{
			OnVisitTerrainTap();
		}
		WinMgr.GetInstance().OnHomeTap();
	}

	/// <summary>
	/// When rails is enabled, it handles the tap and the selection stays. Otherwise pending
	/// multi-drop purchases are cancelled and the selection is cleared. Every simulated entity then
	/// receives the tap position.
	/// </summary>
	private void OnHomeTerrainTap()
	{
		if (ParticleEffectsMgr.instance != null)
		{
			Main.GetInstance().ParticleAttackTap(IsoTransform.iso2Screen(m_onTapIsoPos));
		}
		
		if (RailsMgr.Instance != null && RailsMgr.Instance.IsEnabled())
		{
			RailsMgr.Instance.OnTerrainTap(false);
		}
		else
		{
			if (m_lastSelectedObject != null && m_lastSelectedObject.IsMultiDrop())
			{
				m_lastSelectedObject.CancelPurchase();
			}
			if (SelectedObject != null && SelectedObject.IsMultiDrop())
			{
				SelectedObject.CancelPurchase();
			}
            DoUnselect();

		}
		if (Main.GetInstance().tagQuery != null)
		{
			foreach (EntityController entity in Main.GetInstance().GetObjectsInSimulation())
			{
				entity.OnTerrainTap(m_onTapIsoPos);
			}
		}
	}

	private void OnVisitTerrainTap()
	{
		if (ParticleEffectsMgr.instance != null)
		{
			Main.GetInstance().ParticleAttackTap(IsoTransform.iso2Screen(m_onTapIsoPos));
		}
		
		DoVistiUnselect();
	}

	/// <summary>
	/// Visit unselect: no move finalization, only clears the selection and hides the action window.
	/// </summary>
	private void DoVistiUnselect()
	{
		if (!m_isSelectionLocked && m_lastSelectedObject != null)
		{
			m_lastSelectedObject.display.SetSelectMode(false);
			m_lastSelectedObject.Unselect(false);
			m_lastSelectedObject = null;
			currentlySelectedObject = null;
			SelectedObject = null;
			ActionWinController.GetInstance().HideActionWin();
		}
	}

	private void DoVisitSelect(EntityController selected, bool reselect = false)
	{
		// && binds tighter than ||, so god mode alone admits any entity, even when locked or
		// already selected.
		if (!selected.HasTag(TagEnum.away_selectable) && !m_isSelectionLocked && selected.CanBeSelected() && !(m_lastSelectedObject == selected) || Main.godMode)
		{
			SelectedObject = selected;
			selected.display.SetSelectMode(true);
			if (Util.BuildingPlacementAllowed(selected, null))
			{
				selected.display.SetFootprintColor(Color.green);
			}
			else
			{
				selected.display.SetFootprintColor(Color.red);
			}
			selected.Select(reselect);
			ActionWinController.GetInstance().SetEntity(selected);
			m_lastSelectedObject = selected;
			if (selected.GetTagComponent().HasTag(TagEnum.building))
			{
				ParticleEffectsMgr.instance.Play(TagEnum.buildingTap, selected);
			}
			else if (selected.GetTagComponent().HasTag(TagEnum.huntable))
			{
				ParticleEffectsMgr.instance.Play(TagEnum.animalTap, selected);
			}
			else if (selected.GetTagComponent().HasTag(TagEnum.citizen))
			{
				ParticleEffectsMgr.instance.Play(TagEnum.citizenTap, selected);
			}
			else
			{
				ParticleEffectsMgr.instance.Play(TagEnum.buildingTap, selected);
			}
            currentlySelectedObject = SelectedObject;
		}
	}

	private void OnMouseScrolled(Mouse mouse)
	{
        // Scroll zooms through the world-war camera helper when in world-war mode, otherwise
        // through the normal one.
        if (!GlobalVars.worldWarMode)
        {
            m_cameraHelper.OnMouseScrolled(mouse.DeltaScroll);
        }
        else
        {
            m_wwCameraHelper.OnMouseScrolled(mouse.DeltaScroll);
        }
	}

	public void OnOpenWindow()
	{
		// Goes through Main's GameInput. It unlocks first so that DoUnselect is not blocked, then
		// cancels market purchases, event reward claims and shipments.
		Main.GetInstance().GameInput.UnlockSelection();
		Main.GetInstance().GameInput.DoUnselect();
		if (WinMgr.GetInstance().HasMarketWinBeenOpened())
		{
			WinMgr.GetInstance().marketWin.itemPurchaser.CancelPurchase();
		}
		if (QuestMgr.instance.isClaimingEventReward)
		{
			QuestMgr.instance.CancelEventRewardClaim();
		}
		foreach (EntityController provider in Main.GetInstance().tagQuery.Get(TagEnum.shipment_provider))
		{
			provider.CancelShipment();
		}
		foreach (EntityController temple in Main.GetInstance().tagQuery.Get(TagEnum.temple))
		{
			temple.CancelShipment();
		}
	}

	private void OnPinch(Gesture gesture)
	{
		// Pinch zoom is ignored while hold-to-repeat tapping is active.
		if (!m_enableRepeatHoldTap)
		{
            if (!GlobalVars.worldWarMode)
            {
                m_cameraHelper.OnPinch(gesture);
            }
            else
            {
                m_wwCameraHelper.OnPinch(gesture);
            }
		}
	}

	public void OnStartAttack()
	{
		DoUnselect();
	}

	/// <summary>
	/// Drags the selection when one input is active, the swipe delta exceeds 0.1, and the touch
	/// began on the selection or a member of its group. Inputs that aren't Finger count as moved.
	/// Everything else pans the camera.
	/// </summary>
	private void OnSwipe(Gesture gesture)
	{
		if (m_enableRepeatHoldTap)
		{
			return;
		}
		if (SelectedObject != null && GestureObserver.Instance.Count == 1 && gesture.DeltaSwipe.magnitude > 0.1f && m_touchDownObject != null && (SelectedObject == m_touchDownObject || (SelectedObject.IsSelectionExpanded() && SelectedObject.IsInExpandedSelection(m_touchDownObject))))
		{
			bool fingerMoved = true;
			IEnumerator<IInput> inputIter = gesture.GetEnumerator();
			if (inputIter.MoveNext())
			{
				IInput input = inputIter.Current;
				Finger finger = input as Finger;
				if (finger != null)
				{
					fingerMoved = (finger.State == FingerState.Moved);
				}
			}
			if (fingerMoved)
			{
				DoMove2(gesture.Position);
				// DoMove returns early for non-moveable objects outside god mode, so the swipe
				// pans the camera instead.
				if (!SelectedObject.GetTagComponent().HasTag(TagEnum.moveable) && !Main.godMode)
				{
					m_cameraHelper.OnSwipe(gesture);
				}
				return;
			}
		}
        if (!GlobalVars.worldWarMode)
        {
            m_cameraHelper.OnSwipe(gesture);
        }
        else
        {
            m_wwCameraHelper.OnSwipe(gesture);
        }
	}

    /// <summary>
    /// Taps are blocked only while rails is also enabled.
    /// </summary>
    public void SetTapOnClick(bool isBlockTap)
    {
        m_blockTap = isBlockTap;
    }

	/// <summary>
	/// Rail ui steps block taps, and a debug interrupt turns taps into the terminal or keyboard.
	/// Otherwise it records the tap, spawns in create mode, handles the combat test, and dispatches
	/// by play state once the world is populated and not busy.
	/// </summary>
	private void OnTap(IInput finger)
	{
        RailsMgr instance = RailsMgr.Instance;
        if (m_blockTap && instance.IsEnabled())
        {
            return;
        }
        if (instance.IsEnabled())
        {
            RailStep railStep = instance.CurrentStep();
			if (railStep != null && railStep.HasTags(TagEnum.ui) && !railStep.HasTags(TagEnum.allow_freedom))
			{
				return;
			}
		}
		if (Main.GetInstance().isInDebugInterrupt)
		{
			Main.GetInstance().isWaitingTerminalCommand = true;
			Main.GetInstance().hasBeenDebugInterrupted = true;
			if (!Util.IsReallyMobileDevice())
			{
				Main.GetInstance().terminalHelper.OpenTerminal();
			}
			if (Input.touchCount > 0)
			{
				ShowKeyboard();
			}
		}
		else
		{
			// A tap while several touches are down clears the selection first.
			if (Input.touchCount > 1)
			{
				DoUnselect();
			}
			m_onTapIsoPos = getFirstIsoTouchPoint(finger);
			m_onTapFinger = finger;
			if (m_createSelectedMode)
			{
				if (WinMgr.GetInstance().objectViewWin.gameObject.activeSelf)
				{
					WinMgr.GetInstance().objectViewWin.CreateNewObject(m_objectToCreate, m_onTapIsoPos);
				}
				else
				{
					EntityController entityController = GameObjectFactory.CreateEntityByConfig(m_objectToCreate, Main.GetInstance().pm);
					if (entityController.IsUpgradable())
					{
						// Levels up from the current level to the target; for example, level 1
						// with target 3 calls LevelUp twice, and a target at or below the current
						// level calls it none.
						for (int i = entityController.GetLevel(); i < m_objectToCreateLevel; i++)
						{
							entityController.LevelUp();
						}
						entityController.UpdateDisplay();
					}
					Main.GetInstance().AddToSimulation(entityController);
					entityController.isobody.position = m_onTapIsoPos;
					entityController.OnMoveComplete(true, true, true, true, TroopCampHelper.MethodToFormation.MOVE);
					if (entityController.IsTroop())
					{
						entityController.ForcePosition(m_onTapIsoPos);
						// Spawned troops are pinned to the tap point and face the negated position
						// vector.
						entityController.ForceDirection(-m_onTapIsoPos);
					}
				}
			}
			if (GlobalVars.isDoingCombatTest && WinMgr.GetInstance().combatTestDeployTroopWin)
			{
				WinMgr.GetInstance().combatTestDeployTroopWin.CreateTroopUnit(m_onTapIsoPos);
				return;
			}
			bool busy = GlobalVars.inFindingNextMatch || GlobalVars.isResetting || GlobalVars.isLoadingPlayer || GlobalVars.worldWarMode;
			if (GlobalVars.isWorldFinishedPopulating && !busy)
			{
				if (Main.GetInstance().IsAtPeacefulHome())
				{
					OnHomeTap();
				}
				else if (Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Home_Defense && Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Visit)
				{
					// Home_Defense has no tap handling; every other state that is neither home nor
					// visit is treated as a battle.
					OnAwayTap();
				}
				else if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Visit)
				{
					OnVisitTap();
				}
			}
		}
	}

	/// <summary>
	/// After DoUnselect, home references are cleared even if a selection or FTUE lock made
	/// DoUnselect keep them, and camera dampening is restored.
	/// </summary>
	private void Reset()
	{
        DoUnselect();
		if (Main.GetInstance().IsAtPeacefulHome())
		{
			SelectedObject = null;
			m_lastSelectedObject = null; 
			m_nudge = false;
		}
		EnableCameraDampening();
	}

	/// <summary>
	/// Clears fields only: entities get no Unselect call, and the event subscriptions and
	/// m_swipingFingers are left as they are.
	/// </summary>
	public void ResetEverything()
	{
        currentlySelectedObject = null;
		m_createSelectedMode = false;
		m_deleteMode = false;
		m_enableRepeatHoldTap = false;
		m_isSelectionLocked = false;
		m_lastSelectedObject = null;
		m_moveHappened = false;
		m_nudge = false;
		m_objectToCreateLevel = 0;
		m_selectedDonatedTroops = false;
		m_selectedMercenaryArmy = false;
		SelectedObject = null;
		m_spellSelectedMode = false;
		IsFTUESelectionLocked = false;
		m_touchDownObject = null;
		m_validMoveLocation = false;
        m_isLocked = false;
		GlobalVars.lastInputTime = Main.GetLocalTime();
	}

	public void SetDonatedTroopsSelected(bool onOff)
	{
		m_selectedDonatedTroops = onOff;
	}

	public void SetMercenaryArmySelected(bool onOff)
	{
		m_selectedMercenaryArmy = onOff;
	}

	/// <summary>
	/// Lets other code drive the move state that DoUnselect later reads to commit or roll back.
	/// </summary>
	public void SetMoveHappened(bool happened)
	{
		m_moveHappened = happened;
	}

	public void SetObjectLevel(int level)
	{
		m_objectToCreateLevel = level;
	}

	public void SetValidMoveLocation(bool valid)
	{
		m_validMoveLocation = valid;
	}

	/// <summary>
	/// Away taps are ignored while visiting or watching a replay.
	/// </summary>
	private bool ShouldAllowAwayTap()
	{
		return !Main.GetInstance().IsVisiting() && !Main.GetInstance().IsInReplay();
	}

	/// <summary>
	/// Opened from OnTap during a debug interrupt when touches are present; ExecuteKeyboardCommand
	/// polls it until done.
	/// </summary>
	public void ShowKeyboard()
	{
		bool autocorrect = false;
		// autocorrect is passed as the keyboard's autocorrection argument, so autocorrection is off.
		m_keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, autocorrect);
	}

	public void SpellSelected()
	{
		m_spellSelectedMode = true;
	}

	/// <summary>
	/// Queues a troop at the position without the sound, stats or attack-start marking done in
	/// DoBattleAction.
	/// </summary>
	private void SummonTroop(TroopModel tm, Vector3 position)
	{
		TroopRequest request = new TroopRequest
		{
			model = tm,
			position = position
		};
		Main.GetInstance().QueueTroopRequest(request);
	}

	public void Tick()
	{
	}

	public void ToggleCreateSelectedMode(bool onoff)
	{
		m_createSelectedMode = onoff;
	}

	public void ToggleDeleteMode()
	{
		m_deleteMode = !m_deleteMode;
	}

	/// <summary>
	/// The m_isLocked guard prevents attaching OnSwipe twice.
	/// </summary>
	public void UnlockCamera()
	{
		if (m_isLocked)
		{
			GestureObserver.Swiped += OnSwipe;
			m_isLocked = false;
		}
	}

	public void UnlockCameraPan()
	{
		if (m_isLocked)
		{
			GestureObserver.Swiped += OnSwipe;
			m_isLocked = false;
		}
	}

	/// <summary>
	/// No-op unless locked. It clears SelectedObject but keeps it as m_lastSelectedObject unless
	/// told to forget, so a later DoUnselect still unselects it and DoSelect ignores reselecting
	/// it.
	/// </summary>
	public void UnlockSelection(bool forgetLastSelectedObject = false)
	{
        if (m_isSelectionLocked)
        {
            if (SelectedObject != null)
            {
                SelectedObject.display.EndFullFrontal();
            }
            m_isSelectionLocked = false;
            if (forgetLastSelectedObject)
            {
                m_lastSelectedObject = null;
            }
            else
            {
                m_lastSelectedObject = SelectedObject;
            }
            SelectedObject = null;
        }
	}

	public void UnselectSpell()
	{
		m_spellSelectedMode = false;
    }

    
}
