/*
 * Drives the town hall's nation choice with a state machine ticked from FixedUpdate. At the
 * peaceful home, idle opens the nation-select window in two cases: the town hall is upgrading at
 * age 3 with nothing chosen, or it is age 4 or older with no nation. The window's callback stores
 * a desired nation, and at age 4 or older idle applies it as the player's nation.
 * FillActionIconDataList adds a change-nation icon that is either informational or a paid
 * revolution that re-homes citizens and replays celebration effects. InitOnceOnCreateNew must run
 * before FixedUpdate, and Reset must run before idle ticks, because Reset supplies the cached
 * player model.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using BgAnalysis;

public class NationSelecterHelper : IHelper
{
	/// <summary>
	/// State names registered in InitOnceOnCreateNew; IsSelectingNation compares nextState against
	/// the two selecting states.
	/// </summary>
	const string STATE_IDLE = "state_idle";
	const string STATE_SELECTING_NATION = "state_selecting_nation";
	const string STATE_SELECTING_DESIRED_NATION = "state_selecting_desired_nation";

	/// <summary>
	/// Save-dictionary key; LoadObject only reads keys that are present, so changing one of these
	/// strings makes older saves fall back to the field's default.
	/// </summary>
	const string KEY_LEVEL_AT_TIME_OF_DESIRED_NATION_SELECT = "m_levelAtTimeOfDesiredNationSelect";
	const string KEY_DESIRED_NATION = "m_desiredNation";
	const string KEY_DESIRES_TO_EMIGRATE = "m_desiresToEmigrate";
	const string KEY_DID_RESPOND_TO_EMIGRATION_REQUEST = "m_didRespondToEmigrationRequest";

	/// <summary>
	/// Town hall entity; its age, upgrade flag and player model (ec.pm) drive every decision here.
	/// </summary>
	readonly EntityController ec;

	/// <summary>
	/// Null until Reset assigns ec.pm, so the idle tick and OnNationSelected depend on Reset having
	/// run.
	/// </summary>
	PlayerModel m_playerModel;
	/// <summary>
	/// Set here only by LoadObject and written back by GetSaveObject.
	/// </summary>
	bool m_desiresToEmigrate = false;
	bool m_didRespondToEmigrationRequest = false;
	/// <summary>
	/// Town hall age captured in OnNationSelected when a nation is picked.
	/// </summary>
	int m_levelAtTimeOfDesiredNationSelect;
	/// <summary>
	/// Created in InitOnceOnCreateNew; FixedUpdate, IsSelectingNation and Reset all dereference it.
	/// </summary>
	StateMachine m_stateMachine;
	List<TagEnum> m_troops;

	public NationSelecterHelper(EntityController townHall)
	{
		ec = townHall;
	}

	void CreateUniqueUnits(TagEnum desiredNation)
	{
		PopulateTroopList();
		Main.GetInstance().StartCoroutine(CreateUnit());
	}

	IEnumerator CreateUnit()
	{
		var count = 0;
		while (m_troops.Count > 0)
		{
			// increment
			count++;
	
			// create a troop
			var troopType = m_troops[0];
			var troop = GameObjectFactory.CreateEntityByConfig(troopType, ec.pm);
			troop.SetLevel(Main.GetInstance().pm.GetTroopLevel(troopType));
			Main.GetInstance().AddToSimulation(troop);
			var randomLocation = Util.GetRandomPointInExpansionArea();
			var spawnPoints = Main.GetInstance().tagQuery.Get(TagEnum.emissary_spawn_point);
			if (spawnPoints.Count > 0)
			{
				randomLocation = spawnPoints[0].isobody.GetBaseCenter();
			}
			var randomOffset = Random.insideUnitSphere;
			randomOffset.z = 0f;
			troop.ForcePosition(randomLocation - randomOffset);

			// find a barracks
			// NOTE: just use the first barracks we find, because the player doesn't have a choice
			var barracks = Main.GetInstance().tagQuery.Get(TagEnum.barracks)[0];

			// notify barracks
			barracks.AddTroop(troopType);

			// add troops slowly
			while (!barracks.InSimulation)
			{
				yield return new WaitForFixedUpdate();
			}

			barracks.MoveTroopToFormation(troop, TroopCampHelper.MethodToFormation.PATH);
			m_troops.RemoveAt(0);
			Main.GetInstance().UpdateEntity(barracks);

			// show just the first troop, don't center on every one
			if (Util.IsMobileDevice() && count == 1)
			{
				Util.CenterCameraOnIsoPosition(randomLocation - randomOffset, () => Util.CameraFollowEntity(troop, 1f, () => {}));
			}

			yield return new WaitForFixedUpdate();
		}
	}

	bool DidRespondToEmigrationRequest()
	{
		return m_didRespondToEmigrationRequest;
	}

	/// <summary>
	/// Adds at most one icon: from age 4 up to, but not including, NATION_CHANGE_AGE it adds an
	/// informational icon, and from NATION_CHANGE_AGE while not upgrading it adds the paid change.
	/// Below age 4, or while upgrading at that age or later, nothing is added.
	/// </summary>
	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		if (ec.pm.GetAge() >= 4 && ec.pm.GetAge() < GlobalVars.NATION_CHANGE_AGE)
		{
			var info = new ActionIconData
			{
				id = "action_change_nation",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_change_nation"),
				icon = "change_nation",
				canDo = () =>
				{
					// In this branch the icon reports it cannot be done; its action only explains
					// when nation change opens.
					return false;
				},
				action = () =>
				{
					var title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_revolution_title");
					
					// The localized body's {0} receives the age name of NATION_CHANGE_AGE.
					var body = string.Format(
						Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_revolution_body"),
						Age.GetAgeName(GlobalVars.NATION_CHANGE_AGE));
					
					var ok = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
					
					WinMgr.GetInstance().ShowOkClosePopup(title, body, () => { }, ok, null);
				}
			};
			actionIconDataList.Add(info);
		}
		else if (ec.pm.GetAge() >= GlobalVars.NATION_CHANGE_AGE && !ec.IsUpgrading())
		{
			// NOTE - force the revolt FTUE to trigger if it was queued up.
			if (EntityController.m_scheduleRevolutionFTUE && RailsMgr.Instance.RailId == null)
			{
				// The flag is cleared before starting the rail so the revolution tutorial starts
				// once, and only while RailsMgr has no RailId set.
				EntityController.m_scheduleRevolutionFTUE = false;
				RailsMgr.Instance.Go(
					"revolution_button", true);
			}

			// Captured when the list is built, so the price uses this count; each paid change adds
			// 1, and the next rebuild prices with count + 1.
			var changeCount = ec.pm.GetTotalStat(TagEnum.STAT_NATION_CHANGE_COUNT);

			var info = new ActionIconData
			{
				id = "action_change_nation",
				title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_change_nation"),
				icon = "change_nation",
				action = () => {

					// The callback receives the picked nation and either rejects it for lack of
					// funds or runs the whole paid change.
					WinMgr.GetInstance().ShowNationSelect(
						true,
						(TagEnum desiredNation) => {

							var costType = GlobalVars.NATION_CHANGE_COST_TYPE;
							var costAmount = GlobalVars.GetNationChangeCostAmount(changeCount);
							var oldNation = ec.GetNation();
							var currentAmount = ec.pm.GetTotalStat(costType);

							// Example: cost 500 and balance 499 shows the not-enough popup and
							// changes nothing; at 500 or more, the cost is charged, the change
							// count goes up and the nation is set.
							if (currentAmount < costAmount)
							{
								WinMgr.GetInstance().NotEnoughCrowns();
							}
							else
							{
								Analytics.Platform.SpendEvent(
									"change", "nation", Tag.GetStringFromTag(oldNation),
									costType, costAmount, Tag.GetStringFromTag(desiredNation), 1, 1,
									currentAmount, 0,null);

								// The simulated subtraction and the background statistics are
								// recorded with the same type and amount.
								ec.pm.SimSubtract(costType, costAmount);
								BackgroundAnalysis.StatisticsResourcesSub(costType, costAmount, ChangeReason.REVOLUTION);

								ec.pm.SimAdd(TagEnum.STAT_NATION_CHANGE_COUNT, 1);
								BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_NATION_CHANGE_COUNT, 1, BgAnalysis.GETRESON.NONE);

								// assign nation
								ec.pm.SetNation(desiredNation, true);
								// Runs after SetNation, so the regenerated player info is built
								// with the new nation already set.
								ec.pm.GetPID().GeneratePlayerInfo();
								// swap out citizens that are not available
								if (oldNation == TagEnum.CHINA)
								{
									// Only when leaving CHINA: each citizen the manager reports as
									// unavailable swaps homes with the first available citizen.
									// The replacement moves into this town hall and the old
									// citizen takes the replacement's home; if none is available,
									// the citizen stays.
									var citizens = ec.GetCitizens();
									// need to make a copy since we're removing them
									var citizensCopy = new List<EntityController>();
									foreach (var citizen in citizens) {
										citizensCopy.Add(citizen);
									}
									foreach (var citizen in citizensCopy)
									{
										if (!Main.GetInstance().citizenManager.IsCitizenAvailable(citizen))
										{
											var citizenReplacements = Main.GetInstance().citizenManager.GetAvailableCitizens();
											if (citizenReplacements.Count > 0)
											{
												var citizenReplacement = citizenReplacements[0];
												var citizenReplacementHome = citizenReplacement.GetCitizenHome();

												ec.RemoveCitizen(citizen);
												ec.AddCitizen(citizenReplacement);
												citizenReplacementHome.RemoveCitizen(citizenReplacement);
												citizenReplacementHome.AddCitizen(citizen);
												citizen.SetCitizenHome(citizenReplacementHome);
												citizenReplacement.SetCitizenHome(ec);
											}
										}
									}
								}
								// Runs after the nation and citizens change, so displays and
								// messages read the new nation before the state is saved.
								RefreshDisplay();
								// save changes
								Main.GetInstance().SavePlayerState();
							}
						});
				}
			};
			actionIconDataList.Add(info);
		}
	}

	public void FixedUpdate()
	{
		// Requires InitOnceOnCreateNew to have created the state machine.
		m_stateMachine.Tick();
	}

	/// <summary>
	/// Level is written with the invariant culture, for example 3 becomes "3"; bools become "True"
	/// or "False", which bool.Parse in LoadObject accepts.
	/// </summary>
	public Dictionary<string, string> GetSaveObject()
	{
		var data = new Dictionary<string, string>
		{
			{ KEY_LEVEL_AT_TIME_OF_DESIRED_NATION_SELECT, m_levelAtTimeOfDesiredNationSelect.ToString(CultureInfo.InvariantCulture) },
			{ KEY_DID_RESPOND_TO_EMIGRATION_REQUEST, m_didRespondToEmigrationRequest.ToString() },
			{ KEY_DESIRES_TO_EMIGRATE, m_desiresToEmigrate.ToString() }
		};
		return data;
	}

	public void InitOnceOnCreateNew()
	{
		// set up state machine
		m_stateMachine = new StateMachine
		{
			profilerId = GetType().ToString()
		};
		// Idle acts only at the peaceful home. Example: age 3 while upgrading with no nation or
		// desired nation goes to desired-nation select. At age 4 or older, a stored desired nation
		// is applied and saved when not upgrading; otherwise, with no nation, it goes to nation
		// select.
		m_stateMachine.register(STATE_IDLE, StateMachine.ON_TICK, () => {
			// if we're at peaceful home and we haven't chosen a nation, wait until the town hall is built and choose a nation
			if (Main.GetInstance().IsAtPeacefulHome()) {
				var hasNationSelection = m_playerModel.HasSelectedNation() || m_playerModel.HasSelectedDesiredNation();
				var isUpgradingFromAgeTwoToThree = ec.GetAge() == 3 && ec.IsUpgrading();
				var isOldEnoughToSelectNation = ec.GetAge() >= 4;
				// at Town Hall age 3, we show the nation select
				if (!hasNationSelection && isUpgradingFromAgeTwoToThree) {
					m_stateMachine.nextState = STATE_SELECTING_DESIRED_NATION;
				}
				// at Town Hall age 4, we have a choice if we have a "desired nation" from the age 3 upgrade
				// otherwise, we show the nation select
				else if (isOldEnoughToSelectNation) {
					//Check to see if player selected a new nation.
					if(ec.pm.HasSelectedDesiredNation() && !ec.IsUpgrading() && ec.GetAge() > 3) {
						ec.pm.SetNation(m_playerModel.GetDesiredNation(), true);

						Main.GetInstance().pm.GetPID().GeneratePlayerInfo();
						Main.GetInstance().SavePlayerModel();
					}
					else if (!ec.pm.HasSelectedNation()) {
						m_stateMachine.nextState = STATE_SELECTING_NATION;
					}
				}
			}
		});

		// for desired nation selection
		m_stateMachine.register(STATE_SELECTING_DESIRED_NATION, StateMachine.ON_ENTER, () => {
			// Both selecting states open the same window with OnNationSelected, so either path
			// only records a desired nation, which idle later applies.
			WinMgr.GetInstance().ShowNationSelect(false, OnNationSelected);
		});
		m_stateMachine.register(STATE_SELECTING_DESIRED_NATION, StateMachine.ON_TICK, () => {
			// when nation select is closed, return to idle
			if (!WinMgr.GetInstance().nationSelectWin.gameObject.activeSelf) {
				m_stateMachine.nextState = STATE_IDLE;
			}
		});

		// for nation selection
		m_stateMachine.register(STATE_SELECTING_NATION, StateMachine.ON_ENTER, () => {
			WinMgr.GetInstance().ShowNationSelect(false, OnNationSelected);
		});
		m_stateMachine.register(STATE_SELECTING_NATION, StateMachine.ON_TICK, () => {
			// when nation select is closed, return to idle
			if (!WinMgr.GetInstance().nationSelectWin.gameObject.activeSelf) {
				m_stateMachine.nextState = STATE_IDLE;
			}
		});
	}

	/// <summary>
	/// Reads nextState, which idle and OnInstantUpgrade set to request a selecting state.
	/// </summary>
	public bool IsSelectingNation()
	{
		return m_stateMachine.nextState == STATE_SELECTING_NATION || m_stateMachine.nextState == STATE_SELECTING_DESIRED_NATION;
	}

	/// <summary>
	/// Expects string values in a Dictionary&lt;string, object&gt;; any other data logs and keeps
	/// current values, and a missing key leaves its field unchanged.
	/// </summary>
	public void LoadObject(object data)
	{
		var victorianData = data as Dictionary<string, object>;

		if (victorianData == null) {
			DBG.Log("nation selection data isn't present", DBG.LogSeverity.INFO);
			return;
		}

		if (victorianData.ContainsKey(KEY_DID_RESPOND_TO_EMIGRATION_REQUEST))
		{
			m_didRespondToEmigrationRequest = bool.Parse((string)victorianData[KEY_DID_RESPOND_TO_EMIGRATION_REQUEST]);
		}
		if (victorianData.ContainsKey(KEY_DESIRES_TO_EMIGRATE))
		{
			m_desiresToEmigrate = bool.Parse((string)victorianData[KEY_DESIRES_TO_EMIGRATE]);
		}
		if (victorianData.ContainsKey(KEY_LEVEL_AT_TIME_OF_DESIRED_NATION_SELECT))
		{
			m_levelAtTimeOfDesiredNationSelect = int.Parse((string)victorianData[KEY_LEVEL_AT_TIME_OF_DESIRED_NATION_SELECT]);
		}
	}

	/// <summary>
	/// An instant upgrade that lands at age 3 requests desired-nation select directly, without
	/// idle's peaceful-home or existing-selection checks.
	/// </summary>
	public void OnInstantUpgrade()
	{
		// enter the state
		if (ec.GetAge() == 3) {
			m_stateMachine.nextState = STATE_SELECTING_DESIRED_NATION;
		}
		return;
	}

	/// <summary>
	/// Records the age and desired nation, then starts the iron emissary tutorial once, gated by
	/// its stat being below 1 and then raised to 1, and finally saves and calls RerateApp.
	/// </summary>
	void OnNationSelected(TagEnum desiredNation)
	{
		m_levelAtTimeOfDesiredNationSelect = ec.GetAge();
		m_playerModel.SetDesiredNation(desiredNation, false);
		Analytics.Platform.UserEvent(TagEnum.event_nation);

		// Iron Emissary FTUE
		if (Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_IRON_EMISSARY) < 1)
		{
			RailsMgr.Instance.Go("emissary_iron", true);
			Main.GetInstance().pm.SimAdd(TagEnum.STAT_FTUE_IRON_EMISSARY, 1);
			BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.STAT_FTUE_IRON_EMISSARY, 1, GETRESON.NONE);
			Main.GetInstance().SavePlayerModel();
		}
		// save state
		Main.GetInstance().SavePlayerState();

		Main.GetInstance().RerateApp();
	}

	void PopulateTroopList()
	{
		var nationConfig = NationConfig.Get(Main.GetInstance().pm.GetDesiredNation());
		var bonusTroopsCount = nationConfig.bonusTroops.GetAmount();

		m_troops = new List<TagEnum>();
		for (var i = 0; i < bonusTroopsCount; i++)
		{
			m_troops.Add(nationConfig.bonusTroops.tag);
		}
	}

	/// <summary>
	/// Invalidates cached data on every simulated entity and refreshes troop display states, then
	/// posts the localized revolt message with the new nation's display name and plays sounds and
	/// effects.
	/// </summary>
	void RefreshDisplay()
	{
		// change town hall to new nation
		Main.GetInstance().RefreshNationSpecificDisplays();
		// weapon update
		foreach (var entity in Main.GetInstance().GetObjectsInSimulation())
		{
			entity.InvalidateCaches();
		}
		foreach (var troop in Main.GetInstance().tagQuery.Get(TagEnum.troop))
		{
			troop.ChangeDisplayState(troop.currentDisplayAction, TagEnum.n);
		}

		var message = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_revolt_message");
		var nationName = NationConfig.Get(Main.GetInstance().pm.GetNation()).GetDisplayName();
		GlobalMessage.Add(string.Format(message, nationName));

		AudioMgr.FadeOutMusic();
		// fadeMusicBackIn is passed with the age-up sound so music faded out just above can come
		// back.
		AudioMgr.Play(TagEnum.age_up, fadeMusicBackIn);
		var townHall = Main.GetInstance().tagQuery.GetOne(TagEnum.town_hall);
		ParticleEffectsMgr.instance.Play(TagEnum.fireworks, townHall);
		AudioMgr.Play(TagEnum.fireworks);
		// energize citizens and celebrate
		foreach (var citizen in Main.GetInstance().tagQuery.Get(TagEnum.citizen))
		{
			citizen.DoInteruptingAnimation(TagEnum.celebrate, 5f);
			AudioMgr.Play(TagEnum.citizen, AudioClipAction.Celebrate);
		}
		foreach (var home in Main.GetInstance().tagQuery.Get(TagEnum.citizen_home))
		{
			ParticleEffectsMgr.instance.Play(TagEnum.ageUp, home);
			ParticleEffectsMgr.instance.Play(TagEnum.fireworks, home);
		}
	}

	void fadeMusicBackIn()
	{
		AudioMgr.FadeInMusic();
	}

	public void Reset()
	{
		// Setting both current and next state to idle clears any pending transition.
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
		m_playerModel = ec.pm;
	}
}
