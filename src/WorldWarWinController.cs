/*
 * Drives the map screen of an alliance war that runs through searching, planning, battle and
 * results phases. Init caches the war manager, creates the dot dictionary and wires the background
 * click, so it must run before anything else. UpdateUI compares the manager's state with the
 * cached one and either refreshes the current phase in place or runs a full transition through
 * InitUI. InitUI dispatches to one Prepare method per state: the planning, battle and results
 * paths pick a map container (InitMap), reset every dot (ClearMap) and place players by their
 * position string (PopulateMap). The click handler, ZoomToDot and the HUD attack and swap windows
 * all share the selected dot, and Update turns the camera's z into a fade alpha for every dot.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Control logic for the Village War. Displays all populated dots on the map. Also controls when to zoom to any particular dot.
/// </summary>
public class WorldWarWinController : MonoBehaviour
{
	public GameObject background;
	public GameObject mapNodeTemplate;
	public GameObject dotInfo;
	public GameObject recommendedContainer;
	public GameObject dotContainer;

	private WorldWarDotController selectedDotController;
	private WorldWarDotController m_recommendedDotController;
	private Dictionary<string, WorldWarDotController> m_dotControllers;
	private WorldWarDotController m_self;
	private WorldWarMgr m_worldWarMgr;
	/// <summary>
	/// Compared with the manager's state in UpdateUI; a mismatch means the phase changed and a full
	/// transition is needed.
	/// </summary>
	private WorldWarState m_cachedWorldState;
	/// <summary>
	/// Set to -1 by InitUI, a value the 0..1 range computed in Update never reaches, so the first
	/// Update after a transition always pushes a fresh alpha to the dots.
	/// </summary>
	private float m_alpha = -1;
	private bool m_UIisInit;
	/// <summary>
	/// Remembers that the donate window was hidden because the player picked their own dot, so that
	/// picking another dot reopens it.
	/// </summary>
	private bool m_showDonate = false;
	private bool m_showGoodGuys = false;
	/// <summary>
	/// Guards InitMap. The planning and battle Prepare methods set it back to false so the map is
	/// rebuilt on each of those transitions.
	/// </summary>
	private bool m_mapInit = false;
	/// <summary>
	/// Set by RebuildMap and cleared by DoTransition; while true, UpdateUI takes the transition
	/// path even if the state is unchanged.
	/// </summary>
	private bool m_rebuildMap = false;

	/// <summary>
	/// Static, so all instances share it. InitMap takes an info object from here when one is
	/// available and clones dotInfo only when the stack is empty.
	/// </summary>
	public static Stack<GameObject> dotInfoPool = new Stack<GameObject>();

	/// <summary>
	/// With a null argument the selected dot is checked, so a selection must exist in that case.
	/// The result is true only if every test passes: the manager and the dot both allow an attack,
	/// the state is battle day, the local player is in the good alliance list, this member has not
	/// already been attacked, and the war end time is still ahead.
	/// </summary>
	public bool CanAttack(WorldWarDotData dot = null)
	{
		bool canAttack = true;
		WorldWarDotData data = (dot == null) ? selectedDotController.GetDot() : dot;
		int compareID = data.clanMember.id.id;
		// Set when the local player's own attack list already holds this target's member id, which
		// blocks a second attack on the same member.
		bool borderCheck = false;
		if (m_worldWarMgr.GetMyDotData() != null) {
            foreach (var attacked in m_worldWarMgr.GetMyDotData().attacksDone) {
				if (attacked.attackee.id == compareID) {
                    borderCheck = true;
                    break;
                }
            }
		}
		// True while the war end time is still in the future. For example, an end time of 1000 and
		// a current time of 990 give 10 > 0.
		bool notHaveWar = m_worldWarMgr.GetWarRealEndTime() - Main.getUnwarpedTime() > 0;
		return canAttack 
				&& m_worldWarMgr.CanAttack() 
				&& data.CanAttack() 
				&& m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY 
				&& m_worldWarMgr.GetIndexOfGoodAllianceMember(Main.GetInstance().pm.GetPlayerID().id) > -1 
				&& !borderCheck
				&& notHaveWar
				;
	}

	/// <summary>
	/// Resets and re-initializes every controller, zeroes the alpha, drops any selection, then
	/// refreshes the HUD attack window with no selection.
	/// </summary>
	private void ClearMap()
	{
        foreach(WorldWarDotController controller in m_dotControllers.Values)
		{                        
			controller.Reset();
			controller.InitUI();
		}
		m_alpha = 0;	
		if(selectedDotController != null) {
			selectedDotController.Unselect();
			selectedDotController = null;
		}
		UpdateAttackWin();
	}

	/// <summary>
	/// Moves the victor onto the target territory by name and clears the loser's position. The
	/// final refresh goes through the selected dot, so a selection must exist.
	/// </summary>
	public void ConquerTerritory(WorldWarDotController target, WorldWarDotData victor, WorldWarDotData vanquished)
    {
		victor.position = target.name;
		vanquished.position = string.Empty;
		target.SetPlayer(victor);
        selectedDotController.UpdateUI();
	}

	/// <summary>
	/// Clearing both flags makes InitUI do a full pass and stops a pending rebuild from repeating
	/// on the next UpdateUI.
	/// </summary>
	private void DoTransition() {
		m_cachedWorldState = m_worldWarMgr.GetState();
		m_UIisInit = false;
		m_rebuildMap = false;
		InitUI();
		WinMgr.GetInstance().worldWarHud.UpdateUI();
	}

	/// <summary>
	/// Returns null for an empty list. The first candidate seeds the result. A zero-star candidate
	/// replaces a starred result outright, or a zero-star result when its level gap |my offense -
	/// its defense| is smaller. A starred candidate replaces the result only if it has fewer stars
	/// and is also closer. Example with my offense 10: A (2 stars, defense 12, gap 2), then B (0
	/// stars, defense 20) replaces A because A has stars, then C (0 stars, defense 11, gap 1) beats
	/// B's gap of 10.
	/// </summary>
	private WorldWarDotController FindRecommendedTarget(List<WorldWarDotController> recommendedTargets) {
		WorldWarDotController result = null;
		WorldWarDotData my = GetSelf().GetDot();
		foreach(WorldWarDotController recommendedTarget in recommendedTargets) {
			int targetStars = recommendedTarget.GetDot().stars;
			if (result == null) {
				result = recommendedTarget;
				continue;
			}
			int resultStars = result.GetDot().stars;
			if (targetStars < 1) {
				int currDistance = Math.Abs(my.offensiveLevel - result.GetDot().defensiveLevel);
				if (Math.Abs(my.offensiveLevel - recommendedTarget.GetDot().defensiveLevel) < currDistance || resultStars > 0) {
					result = recommendedTarget;
					resultStars = targetStars;
				}
			}
			else {
				// Fewer stars alone is not enough; a candidate with fewer stars but a larger gap
				// is skipped.
				if (targetStars < resultStars) {
					int currDistance = Math.Abs(my.offensiveLevel - result.GetDot().defensiveLevel);
					if (Math.Abs(my.offensiveLevel - recommendedTarget.GetDot().defensiveLevel) < currDistance) {
						result = recommendedTarget;
					}
				}
			}
		}
		return result;
	}

	public float GetAlpha()
	{
		return m_alpha;
	}

	/// <summary>
	/// Linear search by member id that skips empty dots and returns the first match, or null.
	/// </summary>
	public WorldWarDotController GetDotController(int playerID)
	{
		foreach(WorldWarDotController controller in m_dotControllers.Values)
		{
			if (controller.GetDot() != null && controller.GetDot().clanMember.id.id == playerID)
            {
				return controller;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns null for an unknown territory name instead of throwing.
	/// </summary>
	public WorldWarDotController GetDotController(string territoryName)
	{
		WorldWarDotController controller = null;
		if(m_dotControllers.ContainsKey(territoryName))
		{
			controller = m_dotControllers[territoryName];
		}
		return controller;
	}

	/// <summary>
	/// Matches by reference to the same data object, not by id.
	/// </summary>
	public WorldWarDotController GetDotController(WorldWarDotData dot)
	{
		foreach(WorldWarDotController controller in m_dotControllers.Values)
		{
			if(controller.GetDot() == dot)
			{
				return controller;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when attacks are not allowed or the local player's dot has not been found by
	/// PopulateMap. Every attackable dot is sorted into a band by config thresholds around its
	/// defense. Example with defense 20, SmallDown 3 and SmallUp 2: offenses 19 to 22 go in the
	/// small band. Medium is tested only when small fails, and everything else is big. The bands
	/// are searched in order small, medium, big.
	/// </summary>
	WorldWarDotController GetRecommendedAttack() {
		if (m_worldWarMgr.CanAttack() == false) {
			return null;
		}
		if (GetSelf() == null) {
			return null;
		}
		WorldWarDotData my = GetSelf().GetDot();
		List<WorldWarDotController> attackableSmall = new List<WorldWarDotController>();
		List<WorldWarDotController> attackableMedium = new List<WorldWarDotController>();
		List<WorldWarDotController> attackableBig = new List<WorldWarDotController>();
		foreach(var dot in m_dotControllers) {
			if (dot.Value.GetDot() == null) {
				continue;
			}
			if (CanAttack(dot.Value.GetDot()) == true) {
				if (my.offensiveLevel < dot.Value.GetDot().defensiveLevel + m_worldWarMgr.GetConfig().RecommendedThresholdSmall_Down
					&& my.offensiveLevel > dot.Value.GetDot().defensiveLevel - m_worldWarMgr.GetConfig().RecommendedThresholdSmall_Up) {
					attackableSmall.Add(dot.Value);
				}
				else if (my.offensiveLevel < dot.Value.GetDot().defensiveLevel + m_worldWarMgr.GetConfig().RecommendedThresholdMedium_Down
					&& my.offensiveLevel > dot.Value.GetDot().defensiveLevel - m_worldWarMgr.GetConfig().RecommendedThresholdMedium_Up) {
					attackableMedium.Add(dot.Value);
				}
				else {
					attackableBig.Add(dot.Value);
				}
			}
		}
		WorldWarDotController dotController = FindRecommendedTarget(attackableSmall);
		if (dotController == null) {
			dotController = FindRecommendedTarget(attackableMedium);
		}
		if (dotController == null) {
			dotController = FindRecommendedTarget(attackableBig);
		}
		return dotController;
	}

	public WorldWarDotController GetSelectedDotController()
	{
		return selectedDotController;
	}

	WorldWarDotController GetSelf() {
		return m_self;
	}

	/// <summary>
	/// Chooses the prebuilt container for the map size: TWENTY uses worldWarMap24, FIFTY uses
	/// worldWarMap50, and any other value uses worldWarMap100. A different current container is
	/// hidden and destroyed, so only one map's children feed the dictionary. Each child is keyed by
	/// its name, and Dictionary.Add throws if two children share a name.
	/// </summary>
	public void InitMap()
	{
		if (m_mapInit == false) {
			if (m_worldWarMgr.GetMap() == WorldWarMap.TWENTY) {
				if (dotContainer != null && dotContainer != WinMgr.GetInstance().worldWarMap24) {
					dotContainer.SetActive(false);
					Destroy(dotContainer);
				}
				dotContainer = WinMgr.GetInstance().worldWarMap24;
			}
			else if (m_worldWarMgr.GetMap() == WorldWarMap.FIFTY) {
				if (dotContainer != null && dotContainer != WinMgr.GetInstance().worldWarMap50) {
					dotContainer.SetActive(false);
					Destroy(dotContainer);
				}
				dotContainer = WinMgr.GetInstance().worldWarMap50;
			}
			else {
				if (dotContainer != null && dotContainer != WinMgr.GetInstance().worldWarMap100) {
					dotContainer.SetActive(false);
					Destroy(dotContainer);
				}
				dotContainer = WinMgr.GetInstance().worldWarMap100;
			}
			dotContainer.SetActive(true);
			m_dotControllers.Clear();
			for (int childIndex = 0; childIndex < dotContainer.transform.childCount; childIndex++)
			{
				GameObject territory = dotContainer.transform.GetChild(childIndex).gameObject;
				WorldWarDotController dotController = territory.GetComponent<WorldWarDotController>();
				// A child with no controller gets one, plus copies of the template's position
				// tweens rebased on the child. The first tween moves from the child's position to
				// the template's target z, and later ones move from the template's start z back to
				// the child's position.
				if (dotController == null)
				{
					dotController = territory.AddComponent<WorldWarDotController>();
					TweenPosition[] tweens = mapNodeTemplate.GetComponents<TweenPosition>();
					for(int pos = 0; pos < tweens.Length; pos++) {
						TweenPosition tp = tweens[pos];
						TweenPosition tpNew = territory.AddComponent<TweenPosition>();
						tpNew.enabled = false;
						tpNew.animationCurve = tp.animationCurve;
						tpNew.duration = tp.duration;
						if (pos < 1) {
							tpNew.from = new Vector3(territory.transform.localPosition.x, territory.transform.localPosition.y, territory.transform.localPosition.z);
							tpNew.to = new Vector3(territory.transform.localPosition.x, territory.transform.localPosition.y, tp.to.z);
						}
						else {
							tpNew.from = new Vector3(territory.transform.localPosition.x, territory.transform.localPosition.y, tp.from.z);
							tpNew.to = new Vector3(territory.transform.localPosition.x, territory.transform.localPosition.y, territory.transform.localPosition.z);
						}
					}
					if (dotController != null) {
						GameObject dotInfoCopy = null;
						// The pooled or cloned info object is handed to the new controller and
						// activated before registration.
						if (dotInfoPool.Count > 0) {
							dotInfoCopy = dotInfoPool.Pop();
						}
						else {
							dotInfoCopy = Instantiate(dotInfo) as GameObject;
						}
						dotController.Init(dotInfoCopy);
						dotInfoCopy.SetActive(true);
						m_dotControllers.Add(territory.name, dotController);
					}
				}
				else {
					m_dotControllers.Add(territory.name, dotController);
				}
			}

			m_mapInit = true;
		}
	}

	public void Init()
    {
		m_worldWarMgr = Main.GetInstance().worldWarMgr;
		m_cachedWorldState = WorldWarState.NONE;
		m_dotControllers = new Dictionary<string, WorldWarDotController>();
		m_UIisInit = false;
		m_rebuildMap = false;
		dotInfo.SetActive(false);
		m_showDonate = false;
		m_mapInit = false;
		// Deselection happens only in planning, battle or results, and only when the tutorial
		// rails allow the action. In planning, the donate windows are also closed and the swap
		// window is refreshed. In the other states, the attack window is refreshed.
		UIEventListener.Get(background).onClick += (GameObject go) =>
		{
			if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY ||
				m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY ||
				m_worldWarMgr.GetState() == WorldWarState.RESULTS) {
				if (selectedDotController != null && RailsMgr.Instance.ShouldAllowWorldWarAction()) {
					selectedDotController.Unselect();
					selectedDotController = null;
					if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY) {
						WinMgr.GetInstance().HideWorldWarDonateTroopsWin();
						WinMgr.GetInstance().worldWarHud.HideMyDonatedTroopsWin();
						UpdateSwapWin();
					}
					else {
						UpdateAttackWin();
					}
				}
			}
		};
    }

	/// <summary>
	/// The full pass runs only when m_UIisInit is false. It clears the selection and the
	/// recommendation marker before the state-specific preparation, so none survive a phase change.
	/// </summary>
	public void InitUI()
	{
		if (m_UIisInit == false) {
			if (selectedDotController != null) {
				selectedDotController.Unselect();
				selectedDotController = null;
			}
			if (m_recommendedDotController != null) {
				m_recommendedDotController.RecommendedOff();
				m_recommendedDotController = null;
			}
			if (m_worldWarMgr.GetState() == WorldWarState.NOT_IN_ALLIANCE) {
				PrepareNotInAlliance();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.IDLE) {
				PrepareNoWar();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.SEARCHING) {
				PrepareSearchingForWar();
				// The stored flag makes loot distribute once per war. Searching resets it to 0,
				// and results distribute loot only while it is 0, then set it to 1, so reopening
				// the results screen does not distribute again.
				if (PlayerPrefs.GetInt("isDistributeLoot") == 1) {
					PlayerPrefs.SetInt("isDistributeLoot", 0);
				}
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY) {
				PreparePlanningDay();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY) {
				PrepareBattleDay();
			}
			else if (m_worldWarMgr.GetState() == WorldWarState.RESULTS) {
				PrepareResultsDay();
				if (PlayerPrefs.GetInt("isDistributeLoot") == 0) {
					Main.GetInstance().worldWarMgr.DistributeLoot();
					PlayerPrefs.SetInt("isDistributeLoot", 1);
				}
			}
			m_cachedWorldState = m_worldWarMgr.GetState();
			WinMgr.GetInstance().hudWin.UpdateWorldWarNotifPanel();
			m_alpha = -1;
			m_UIisInit = true;
		}
		// Runs on every call, not only on the full pass. It closes a loading window left by a
		// delayed transition unless the player is away at war.
		if (WinMgr.GetInstance().IsLoadingWinActive() && m_worldWarMgr.IsAwayAtWar() == false) {
			WinMgr.GetInstance().SetLoadingWinActive(false);
		}
		WorldWarDotController.isSelecting = false;
	}

	/// <summary>
	/// Leaves war mode, unregisters the window and switches back to home music.
	/// </summary>
	private void OnDisable()
	{
		GlobalVars.worldWarMode = false;
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
		AudioMgr.Stream(TagEnum.home_music);
	}

	private void OnEnable()
	{
		GlobalVars.worldWarMode = true;
		// Registers the window with HideWorldWar as its close action.
		WinMgr.GetInstance().AddOpenedWindowWithAction(gameObject, new Action(WinMgr.GetInstance().HideWorldWar));
	}

	public bool ShouldShowGoodGuys()
	{
		return m_showGoodGuys;
	}

	public void SetShouldShowGoodGuys(bool status)
	{
		m_showGoodGuys = status;
	}

	public void SetSelectedDotController(WorldWarDotController dot)
	{
		selectedDotController = dot;
	}

	/// <summary>
	/// Assigns each player with a non-empty position to the controller of that name and records the
	/// local player's dot in m_self. A position with no matching territory is logged as severe and
	/// skipped.
	/// </summary>
	private void PopulateMap()
	{
        foreach(WorldWarDotData dot in m_worldWarMgr.GetPlayers())
		{
            if (!string.IsNullOrEmpty(dot.position))
            {
                if (m_dotControllers.ContainsKey(dot.position))
                {

                    WorldWarDotController dotController = m_dotControllers[dot.position];
                    dotController.SetPlayer(dot);
                    if (dot.clanMember.id.id == Main.GetInstance().pm.GetPlayerID().id)
                    {
                        m_self = dotController;
                    }
                }
                else
                {
                    DBG.Log("WORLD WAR: could not find position " + dot.position + " in territory list. Player count is " + m_worldWarMgr.GetPlayers().Count + ", Map is " + m_worldWarMgr.GetMap(), DBG.LogSeverity.SEVERE);
                }
            }
		}
        if (selectedDotController != null)
        {
            selectedDotController.Unselect();
			selectedDotController = null;
		}
		UpdateAttackWin();
	}

	/// <summary>
	/// The order matters: InitMap builds the dictionary, ClearMap resets those controllers, and
	/// PopulateMap then places players on them. Participants get a recommended target. The tutorial
	/// flows run once each, gated by stat counters that are incremented and saved right away: the
	/// planning intro rail is ended, and the battle-day rail starts. Observers get the observer
	/// rail once.
	/// </summary>
	private void PrepareBattleDay()
	{
		AudioMgr.Play (TagEnum.battle_day);
		m_mapInit = false;
		InitMap();
		ClearMap();
		PopulateMap();
		// Hidden on battle day, while the planning path sets this to true.
		m_showGoodGuys = false;
		if (m_worldWarMgr.IsObserver() == false) {
			m_recommendedDotController = GetRecommendedAttack();
			if (m_recommendedDotController != null) {
				m_recommendedDotController.RecommendedOn();
			}
			if (RailsMgr.Instance.RailId == "world_war_intro") {
				RailsMgr.Instance.Finish();
			}
			if (RailsMgr.Instance.RailId == null 
				&& m_worldWarMgr.CanAttack() 
				&& Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_WORLD_WAR_BATTLE_DAY) < 1 
				&& Main.gameConfig.worldWarConfig.debugMode == false
				)
			{
				RailsMgr.Instance.Go("world_war_battle_day", true);
				Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_WORLD_WAR_BATTLE_DAY, 1);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_WORLD_WAR_BATTLE_DAY, 1, BgAnalysis.GETRESON.NONE);
				Main.GetInstance().SavePlayerModel();
			}
		}
		else if (Util.HasSeenWorldWarParticipantFtue() == false
			&& Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_WORLD_WAR_OBSERVER) < 1
			&& Main.gameConfig.worldWarConfig.debugMode == false)
		{
			RailsMgr.Instance.Go("world_war_observer", true);
			Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_WORLD_WAR_OBSERVER, 1);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_WORLD_WAR_OBSERVER, 1, BgAnalysis.GETRESON.NONE);
			Main.GetInstance().SavePlayerModel();
		}
        UpdateZoomVisibility();
	}

	/// <summary>
	/// Both phases only reset the dots and refresh them.
	/// </summary>
	private void PrepareNotInAlliance() {
		ClearMap();
		UpdateSlots();
	}

	private void PrepareNoWar()
	{
		ClearMap();
		UpdateSlots();
	}

	/// <summary>
	/// Same build order as battle day, but without a recommended target. Here only the intro
	/// tutorial is started, once, for participants.
	/// </summary>
	private void PreparePlanningDay()
	{
		AudioMgr.Play (TagEnum.planning_day);
		m_mapInit = false;
		InitMap();
		ClearMap();
		PopulateMap();
		m_showGoodGuys = true;
		if (m_worldWarMgr.IsObserver() == false) {
			if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_WORLD_WAR_INTRO) < 1 
				&& Main.gameConfig.worldWarConfig.debugMode == false)
			{
				RailsMgr.Instance.Go("world_war_intro", true);
				Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_WORLD_WAR_INTRO, 1);
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_WORLD_WAR_INTRO, 1, BgAnalysis.GETRESON.NONE);
				Main.GetInstance().SavePlayerModel();
			}
		}
		else if (Util.HasSeenWorldWarParticipantFtue() == false
			&& Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_WORLD_WAR_OBSERVER) < 1
			&& Main.gameConfig.worldWarConfig.debugMode == false)
		{
			RailsMgr.Instance.Go("world_war_observer", true);
			Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_WORLD_WAR_OBSERVER, 1);
			BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_WORLD_WAR_OBSERVER, 1, BgAnalysis.GETRESON.NONE);
			Main.GetInstance().SavePlayerModel();
		}
		UpdateZoomVisibility();
	}

	/// <summary>
	/// Music depends on whether the winning clan is the player's. Neither m_mapInit is reset nor
	/// ClearMap called here, so InitMap on the window manager's instance builds a map only when
	/// none is built yet, and PopulateMap writes over the dots as they stand.
	/// </summary>
	private void PrepareResultsDay()
	{
        if (m_worldWarMgr.GetWinner() == Main.GetInstance().pm.GetClanId2())
        {
            AudioMgr.Stream(TagEnum.battle_victory);
        }
        else
        {
            AudioMgr.Stream(TagEnum.battle_defeat);
        }
		WinMgr.GetInstance().worldWarWin.InitMap();
		PopulateMap();
		if (RailsMgr.Instance.RailId == "world_war_battle_day")
		{
			RailsMgr.Instance.Finish();
		}
        UpdateZoomVisibility();
    }

	private void PrepareSearchingForWar()
	{
		ClearMap();
	}

	/// <summary>
	/// Takes effect on the next UpdateUI call.
	/// </summary>
	public void RebuildMap()
	{
		m_rebuildMap = true;
	}

	/// <summary>
	/// Maps the camera's z to an alpha: above FINISH gives 1, below START gives 0, and in between
	/// the value is linear. Example with START 10 and FINISH 20: z = 15 gives 0.5. The dots are
	/// refreshed only when the value changes.
	/// </summary>
	private void Update()
	{
		if (m_UIisInit) {
			if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY ||
				m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY ||
				m_worldWarMgr.GetState() == WorldWarState.RESULTS) {
				float alpha = 0;
				float cameraZ = Main.GetInstance().wwCamera.camera.transform.position.z;
				if (cameraZ > GlobalVars.WW_CAMERA_LOD_FINISH) {
					alpha = 1;
				}
				else if (cameraZ > GlobalVars.WW_CAMERA_LOD_START) {
					alpha = (cameraZ - GlobalVars.WW_CAMERA_LOD_START) / (GlobalVars.WW_CAMERA_LOD_FINISH - GlobalVars.WW_CAMERA_LOD_START);
				}
				else {
					alpha = 0;
				}
				if (m_alpha != alpha) {
					m_alpha = alpha;
					UpdateZoomVisibility();
				}
			}
		}
	}

	/// <summary>
	/// UpdateSlots clears the recommendation marker, so for participants a fresh target is picked
	/// and marked afterwards.
	/// </summary>
	private void UpdateBattleDay()
	{
		UpdateSlots();
		UpdateAttackWin();
		if (m_worldWarMgr.IsObserver() == false)
		{
			if (m_recommendedDotController != null) {
				m_recommendedDotController.RecommendedOff();
				m_recommendedDotController = null;
			}
			m_recommendedDotController = GetRecommendedAttack();
			if (m_recommendedDotController != null) {
				m_recommendedDotController.RecommendedOn();
			}
		}
    }

    private void UpdatePlanningDay()
    {
        UpdateSlots();
        UpdateSwapWin();
    }

    private void UpdateResultsDay()
    {
        UpdateSlots();
    }

    private void UpdateSearchingForWar()
    {
    }

	/// <summary>
	/// The indexer throws KeyNotFoundException for an unknown territory name.
	/// </summary>
	public void UpdateSlot(string territoryName)
	{
		m_dotControllers[territoryName].UpdateUI();
	}
	/// <summary>
	/// On battle day, each dot plays its update sequence; in other states, each dot just refreshes.
	/// The recommendation marker is always cleared, so callers on battle day must pick a new one.
	/// </summary>
	public void UpdateSlots()
	{
		if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY)
		{
            foreach (WorldWarDotController controller in m_dotControllers.Values)
            {
                controller.PlayUpdateSequence();
            }
		}
		else
		{
            foreach (WorldWarDotController controller in m_dotControllers.Values)
            {
                controller.UpdateUI();
            }
		}
		if (selectedDotController != null) 
        {			
            selectedDotController.UpdateSword();
		}
        if (m_recommendedDotController != null) {
            m_recommendedDotController.RecommendedOff();
            m_recommendedDotController = null;
        }
	}

	/// <summary>
	/// The dot currently marked as recommended, or null when none is marked.
	/// </summary>
	public WorldWarDotController recommendedDotController {
		get {
			return m_recommendedDotController;
		}
	}

	/// <summary>
	/// Pushes the current alpha to every dot, including -1 before the first Update after a
	/// transition.
	/// </summary>
	public void UpdateZoomVisibility()
	{
		foreach (WorldWarDotController controller in m_dotControllers.Values)
		{
			controller.UpdateZoomVisibility(m_alpha);
		}
	}

	/// <summary>
	/// With the same state and no rebuild pending, the current phase is refreshed in place. A
	/// transition runs at once when the train or retrain window is open or the state is searching.
	/// Otherwise a loading bar is shown and DoTransition runs after 2 seconds.
	/// </summary>
	public void UpdateUI()
	{

		if (m_cachedWorldState == m_worldWarMgr.GetState() && m_rebuildMap == false) {
			if (m_worldWarMgr.GetState () == WorldWarState.SEARCHING) {
				UpdateSearchingForWar ();
			}
			else if (m_worldWarMgr.GetState () == WorldWarState.PLANNING_DAY) {
				UpdatePlanningDay ();
			}
			else if (m_worldWarMgr.GetState () == WorldWarState.BATTLE_DAY) {
				UpdateBattleDay ();
				WinMgr.GetInstance().hudWin.UpdateWorldWarNotifPanel();
			}
			else if (m_worldWarMgr.GetState () == WorldWarState.RESULTS) {
				UpdateResultsDay ();
			}
			WinMgr.GetInstance ().worldWarHud.UpdateUI ();
		} else if (WinMgr.GetInstance().IsTrainNavWinActive()
				   || WinMgr.GetInstance().IsRetrainArmyWinActive()
				   || m_worldWarMgr.GetState() == WorldWarState.SEARCHING) {
			DoTransition();
		} else {
			WinMgr.GetInstance().SetLoadingWinActive(true);
			WinMgr.GetInstance().loadingWin.ShowFruadLoadingBar(2f,() => {	
			});
			Util.WaitSeconds(2f, DoTransition);
		}
	}

	public void UpdateAttackWin() {
		WinMgr.GetInstance().worldWarHud.UpdateAttackWin(selectedDotController);
	}

	public void UpdateSwapWin() {
		WinMgr.GetInstance().worldWarHud.UpdateSwapWin(selectedDotController);
	}

	/// <summary>
	/// Tweens the camera over 0.5 s to the dot's position shifted one unit on x. Because the whole
	/// position is tweened, the camera's z also changes, which Update turns into a new fade. The
	/// dot's position must be a known territory, or the indexer throws. Picking the already
	/// selected dot again deselects it. In states other than planning, battle and results, only the
	/// camera moves.
	/// </summary>
	public void ZoomToDot(WorldWarDotData dot)
	{
		Camera camera = Main.GetInstance().wwCamera.camera;
		Vector3 pos = m_dotControllers[dot.position].transform.localPosition + new Vector3(1f, 0f, 0f);
		HOTween.To(camera.transform, 0.5f,new TweenParms().Prop("position", pos).OnComplete((TweenEvent p_callbackData) => {
		}));

		WorldWarDotController dotController = GetDotController(dot);
		if (m_worldWarMgr.GetState() == WorldWarState.PLANNING_DAY)
		{
			if (selectedDotController != null)
			{
				selectedDotController.Unselect();
			}
			if (selectedDotController != dotController)
			{
				selectedDotController = dotController;
				selectedDotController.Select();
				// With the donate window open, picking the player's own dot hides it and remembers
				// that it was open. Picking another dot retargets the window. With the window
				// closed, it reopens only if it was hidden this way and the new dot is not the
				// player's.
				if (WinMgr.GetInstance().IsWorldWarDonateTroopsWinActive())
				{
					if (selectedDotController.GetDot().IsPlayer())
					{
						WinMgr.GetInstance().HideWorldWarDonateTroopsWin();
						m_showDonate = true;
					}
					else
					{
						WinMgr.GetInstance().worldWarDonateTroopsWin.UpdateTerritory(selectedDotController.name);
					}
				}
				else if (m_showDonate && !selectedDotController.GetDot().IsPlayer())
				{
					m_showDonate = false;
					WinMgr.GetInstance().ShowWorldWarDonateTroopsWin(selectedDotController.name);
				}
			}
			else
			{
				selectedDotController = null;
				m_showDonate = false;
				WinMgr.GetInstance().HideWorldWarDonateTroopsWin();
			}
			UpdateSwapWin();
		}
		else if (m_worldWarMgr.GetState() == WorldWarState.BATTLE_DAY || m_worldWarMgr.GetState() == WorldWarState.RESULTS)
		{
			if (selectedDotController != null)
			{
				selectedDotController.Unselect();
			}
			if (selectedDotController != dotController)
			{
				selectedDotController = dotController;
				selectedDotController.Select();
			}
			else
			{
				selectedDotController = null;
			}
			UpdateAttackWin();
		}
	}
	/// <summary>
	/// Requires a selection; the same camera tween as ZoomToDot, with no change to the selection.
	/// </summary>
	public void ZoomToSelectedDot()
	{
		Camera camera = Main.GetInstance().wwCamera.camera;
		Vector3 pos = GetSelectedDotController().transform.localPosition + new Vector3(1f, 0f, 0f);
		HOTween.To(camera.transform, 0.5f,new TweenParms().Prop("position", pos).OnComplete((TweenEvent p_callbackData) => {
		}));
	}
}
