/*
 * Tracks one entity's library research: which techs are researched, the one in progress with its
 * start time, and an idle, researching and finished state kept in a StateMachine that FixedUpdate
 * ticks. StartLibraryResearch charges the tech's cost and asks for the researching state. Its tick
 * moves to finished once the configured time has passed, and FinishResearch, DoBuyThrough or
 * InstantResearch then add the tech and apply its non-persistent deltas. CancelResearch refunds
 * part of the cost. InitOnceOnCreateNew must run before the other members that use the state
 * machine, overlay or researched set. GetSaveObject and LoadObject round-trip this state, and
 * FixedUpdate also shows a periodic research reminder bubble.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BgAnalysis;

public class LibraryHelper : IHelper
{
	/// <summary>
	/// Seed values for the static coefficients built in the static constructor.
	/// </summary>
	private const int FAKE_RANDOM = 123456789;
	private const uint XOR1 = 2913079738u;
	private const uint XOR2 = 3793936996u;
	
	/// <summary>
	/// Passed by ref to every FuzzedLong Create, Get and Set, so all instances share this one set
	/// of coefficients.
	/// </summary>
	public static FuzzingCoefficients libraryCoefficients;
	private EntityController ec;
	
	/// <summary>
	/// Stays null until InitOnceOnCreateNew; only CanAffordTech and CanStartLibraryResearch check
	/// for null before using it.
	/// </summary>
	private HashSet<string> m_researchedTechs;
	
	private LibraryTech m_techBeingResearched;
	
	/// <summary>
	/// Backing store for the m_researchStartTime property; read and write it only through that
	/// property.
	/// </summary>
	private FuzzedLong fuzzedResearchStartTime;
	
	public	static string STATE_IDLE = "idle",
				STATE_RESEARCHING = "researching",
				STATE_FINISHED_RESEARCHING = "finished_researching";
				
	private StateMachine m_stateMachine;
	private Overlay m_overlay;
	
	/// <summary>
	/// FixedUpdate fires a reminder check once the time since m_reminderStartTime exceeds
	/// m_reminderInterval, and each check widens the interval by GlobalVars.ReminderTime.
	/// </summary>
	private double m_reminderStartTime, m_reminderInterval;
	
	//if the popup bubble is not fired because there are no new techs, retry next cycle
	private bool m_force;
	
	GuitarPickController m_guitarPick;
	
	/// <summary>
	/// Makes ProcessCurrentTechs run only once, either on the first FixedUpdate or from
	/// OnNewWorldWakeup.
	/// </summary>
	private bool m_techsProcessed;
	
	// Constructor
	//-------------------
	public LibraryHelper(EntityController ec)
	{
		fuzzedResearchStartTime = FuzzedLong.Create(ref libraryCoefficients, 0);
		
		this.ec = ec;
	}
	
	// Static Constructor
	//-------------------
	static LibraryHelper()
	{
		libraryCoefficients = new FuzzingCoefficients()
		{
			random = FAKE_RANDOM,
			xor1 = XOR1,
			xor2 = XOR2
		};
	}
	
	/// <summary>
	/// True as soon as any configured tech has every LEVEL requirement met, at least one TECH
	/// requirement already researched, and a cost the player's total stat covers. A tech with no
	/// TECH requirement never passes here, and already researched techs are not skipped.
	/// </summary>
	public bool CanAffordTech()
	{
		foreach(TechConfig tech in Main.gameConfig.techs.Values)
		{
			bool levelReqMet = true, techReqMet = false;
					
			foreach(KeyValuePair<string, string> kvp in tech.requirements)
			{
				switch(kvp.Key)
				{
				case "TECH":
					if(m_researchedTechs != null && m_researchedTechs.Contains(kvp.Value)) techReqMet = true;
					break;
				case "LEVEL":
					if(ec.GetLevel() < Int32.Parse(kvp.Value)) levelReqMet = false;
					break;
				}
			}
			
			if(levelReqMet && techReqMet)
			{	
				KeyValuePair<TagEnum, int> cost = tech.GetCost();
				
				int playerAmount = ec.pm.GetTotalStat(cost.Key);
				
				if(playerAmount >= cost.Value)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Both states must be researching, so a buy-through is refused on the tick where the state
	/// machine has already scheduled the finished state.
	/// </summary>
	public bool CanBuyThrough()
	{
		return m_stateMachine.currentState == STATE_RESEARCHING &&
				m_stateMachine.nextState == STATE_RESEARCHING &&
				GetBuyThroughCost() <= ec.pm.GetTotalStat(TagEnum.GEMS);
	}
	
	/// <summary>
	/// Must run while a tech is being researched: GetRefund reads m_techBeingResearched, so every
	/// refund use comes before it is cleared. The analytics event logs the refund as a negative
	/// spend.
	/// </summary>
	public void CancelResearch()
	{
		int currAmount  = ec.pm.GetTotalStat(GetRefund().Key);
		int maxXP = ec.pm.GetTotalMaxStat(GetRefund().Key);
		
		Analytics.Platform.SpendEvent(
			"start"
			,"tech_track"
			,string.Empty
			,GetRefund().Key
			,-GetRefund().Value
			,m_techBeingResearched.id
			,0
			,-1
			,currAmount
			,maxXP);		

		ec.pm.SimAdd(GetRefund().Key, GetRefund().Value);
		BackgroundAnalysis.StatisticsResourcesAdd(GetRefund().Key, GetRefund().Value, ChangeReason.CANCEL);

		m_stateMachine.nextState = STATE_IDLE;
		m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_research);
		
		m_techBeingResearched = null;
		
		// Restarts the reminder wait from the cancellation time.
		m_reminderStartTime = Main.getTime();
		
		//must be called before world update so async logic is not out of sync
		ec.CancelCurrentSpeedUpRequest();
		//Cancel tends as refund is not bound to happen and show tends as cancelled research
		ec.ResetTends();
		
		Main.GetInstance().UpdateEntity(ec);
		Main.GetInstance().SavePlayerState();
	}
	
	public bool CanHarvest()
	{
		if(!Main.GetInstance().IsAtPeacefulHome()) return false;
		
		return m_stateMachine.currentState == STATE_FINISHED_RESEARCHING;
	}
	
	/// <summary>
	/// Checks only requirements, not cost, current research or whether the tech is already
	/// researched. Example: {LEVEL:5} at level 5 leaves techReqCount at 0, so the result is true.
	/// With several TECH entries, any one researched satisfies them.
	/// </summary>
	public bool CanStartLibraryResearch(TechConfig tech)
	{
		if(ec.IsUpgrading()) return false;

		bool techReqMet = false;
		
		int techReqCount = 0;
		//Check all requirements
		bool levelReqMet = true;
		foreach(KeyValuePair<string, string> kvp in tech.requirements)
		{
			switch(kvp.Key)
			{
			case "TECH":
				if(m_researchedTechs != null && m_researchedTechs.Contains(kvp.Value)) techReqMet = true;
				techReqCount++;
				break;
			case "LEVEL":
				if(ec.GetLevel() < Int32.Parse(kvp.Value)) levelReqMet = false;
				break;
			}
		}
		
		//Tech has no tech requirement
		if(techReqCount < 1) techReqMet = true;
		
		return (techReqMet && levelReqMet);
	}
	
	/// <summary>
	/// Needs a tech in progress, since its id is read before FinishResearch's null check. The gem
	/// cost is recomputed from the remaining time at each use.
	/// </summary>
	public void DoBuyThrough()
	{
		int currAmount = ec.pm.GetTotalStat(TagEnum.GEMS);
		
		Analytics.Platform.SpendEvent(
			"finish"
			,"tech_track"
			,string.Empty
			,TagEnum.GEMS
			,GetBuyThroughCost()
			,m_techBeingResearched.id
			,0
			,1
			,currAmount
			,0);
		
		ec.pm.SimSubtract(TagEnum.GEMS, GetBuyThroughCost());
		BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, GetBuyThroughCost(), TagEnum.time);

		GlobalMessage.Add(TechConfig.Get(m_techBeingResearched.id).GetFormattedDescriptionText());
		
		Main.GetInstance().SavePlayerModel();
		
		FinishResearch();
	}
	
	/// <summary>
	/// Setting the interval back to one ReminderTime and restarting the clock puts the next
	/// reminder at least one full interval away.
	/// </summary>
	public void DoDoubleTapAction()
	{
		if(!ec.IsUpgrading() && ec.GetLevel() != 0)
		{
			WinMgr.GetInstance().ShowLibraryWin(ec);
			
			// temporary, prevent the reminder bubble from appearing after the user has been to the library window
			m_reminderInterval = GlobalVars.ReminderTime;
			m_reminderStartTime = Main.getTime();
		}
	}
	
	/// <summary>
	/// Creates a Gold icon only when none exists; InitOnceOnCreateNew attaches the Library icon.
	/// </summary>
	void EnsureGuitarPick()
	{
		if(m_guitarPick == null)
		{
			m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Gold);
		}
	}
	
	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		if(!ec.IsUpgrading() && ec.GetLevel() != 0)
		{
			ActionIconData research = new ActionIconData();
			research.id ="action_research";
			research.title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_research");
			research.icon = "research";
			
			research.action += delegate()
			{
				WinMgr.GetInstance().ShowLibraryWin(ec);
			
				// temporary, prevent the reminder bubble from appearing after the user has been to the library window
				m_reminderInterval = GlobalVars.ReminderTime;
				m_reminderStartTime = Main.getTime();
			};
			
			actionIconDataList.Add(research);
		}
	}
	
	/// <summary>
	/// Blessing boosts on every blessing-tagged entity are removed before the tech and its deltas
	/// are added and are re-applied afterwards.
	/// </summary>
	public void FinishResearch()
	{
		if(m_techBeingResearched == null)
		{
			DBG.Log("Trying to research tech without one being set", DBG.LogSeverity.INFO);
			return;
		}
		
		SpecialDealMgr.instance.SetWaitingForSync();
		SpecialDealMgr.instance.RefreshSpecialDealsFlag = true;
		
		m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_research);
		
		// remove blessing boost from lab
		var entities = Main.GetInstance().tagQuery.Get( TagEnum.blessing );
		foreach (EntityController entity in entities)
		{
			entity.RemovePlayerBoost();
		}
		m_researchedTechs.Add(m_techBeingResearched.id);
		// showMsg is true, so any XP delta also shows a bubble.
		ProcessNonPersistentLevelDelta(m_techBeingResearched.id, true);
		// Only nextState is set; the state machine makes the change on its next Tick.
		m_stateMachine.nextState = STATE_IDLE;
		
		// check for marble validation
		if (Main.gameConfig.techs[m_techBeingResearched.id].validateMarbleBags)
		{
			ec.pm.ResetLuckyMarbleBag(TagEnum.combat);
			ec.pm.ResetLuckyMarbleBag(TagEnum.combat_4stars);
			ec.pm.ResetLuckyMarbleBag(TagEnum.combat_5stars);
		}
		// check for quests
		if (this.GetLevelReq(m_techBeingResearched.id) == 6)
		{
			QuestMgr.AddLifetimeStat(TagEnum.industrial_library_research, 1);
		}
		m_techBeingResearched = null;
		QuestMgr.AddLifetimeStat(TagEnum.library_research, 1);
		m_reminderStartTime = Main.getTime();
		if(m_guitarPick != null) Util.DisableGameObject(m_guitarPick.gameObject);
		
		// re-apply blessing boost from lab
		foreach (EntityController entity in entities)
		{
			entity.ApplyPlayerBoost();
		}
		Main.GetInstance().UpdateEntity(ec);
	}
	
	/// <summary>
	/// The state machine ticks only at the peaceful home. Example with ReminderTime 60 and interval
	/// 60: the check runs after 60 elapsed, then the interval becomes 120. A failed 85 percent roll
	/// sets m_force, so the next eligible check always fires.
	/// </summary>
	public void FixedUpdate()
	{
		//after onLevelLoaded
		if(m_techsProcessed == false)
		{
			m_techsProcessed = true;
			ProcessCurrentTechs();
		}
		
		if(Main.GetInstance().IsAtPeacefulHome())
		{
			m_stateMachine.Tick();
			
			if(Main.GetInstance().IsAtPeacefulHome() && 
				ec.GetLevel() > 0 &&
				!ec.IsUpgrading() &&
				Main.getTime() - m_reminderStartTime > m_reminderInterval)
			{
				
				if(!IsResearching() && CanAffordTech() && TechAvailable())
				{
					int randomPercent = Util.RandomRange(0, 100);
					if(m_force || randomPercent < 85)
					{
						BubbleText.Fire(
						Main.GetInstance().miscMessagesMgr.GetWithLoc("reminder_research"),
						ec, new Color(1f,1f,.25f,1f));
						
						m_force = false;
					}
					else m_force = true;
				}
				
				//at the end of the fixed update, check what interval to use for the next reminder
				m_reminderInterval += GlobalVars.ReminderTime;
				m_reminderStartTime = Main.getTime();
			}
		}
	}
	
	/// <summary>
	/// Returns 0 when nothing is being researched. The result is in the units of Main.getTime,
	/// since GetResearchTimeLeft subtracts elapsed time from it.
	/// </summary>
	public double GetBaseResearchTime()
	{
		if(m_techBeingResearched == null) return 0;
		
		TechConfig tech = Main.gameConfig.techs[m_techBeingResearched.id];
		
		return tech.GetTime() * 60;
	}
	
	/// <summary>
	/// Uses the remaining time at the moment of the call, so the cost falls as research proceeds.
	/// </summary>
	public int GetBuyThroughCost()
	{
		float t = GetResearchTimeLeft();

		return BuyoutCalculator.ConvertTimeToGems(t, true);
	}
	
	/// <summary>
	/// Returns the first LEVEL requirement, or 0 when the tech has none.
	/// </summary>
	private int GetLevelReq(string techId)
	{
		foreach(KeyValuePair<string, string> kvp in Main.gameConfig.techs[techId].requirements)
		{
			if(kvp.Key == "LEVEL")
			{
				return Convert.ToInt32(kvp.Value);
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Elapsed time is base time minus time left. Below GlobalVars.FREE_CANCEL_BUFFER the full cost
	/// returns; otherwise half, by integer division. Example: cost 101 after the buffer gives 50.
	/// m_techBeingResearched must be set.
	/// </summary>
	public KeyValuePair<TagEnum, int> GetRefund()
	{
		
		double regularTime = GlobalVars.FREE_CANCEL_BUFFER;
		
		int factor = 2;
		
		if((GetBaseResearchTime() - GetResearchTimeLeft()) < regularTime)
		{
			factor = 1;
		}
		
		TechConfig tech = Main.gameConfig.techs[m_techBeingResearched.id];
		
		return new KeyValuePair<TagEnum, int>(tech.GetCost().Key, tech.GetCost().Value /factor);
	}
	
	/// <summary>
	/// The setter casts to long, so the fraction is dropped: 1234.7 is stored as 1234.
	/// </summary>
	private double m_researchStartTime
	{
		get
		{
			return fuzzedResearchStartTime.Get(ref libraryCoefficients);
		}
		set
		{
			fuzzedResearchStartTime.Set(ref libraryCoefficients, (long)value);
		}		
	}
	
	/// <summary>
	/// Goes negative once research is overdue. With nothing researching, the base is 0 and the
	/// result is minus the time since the stored start.
	/// </summary>
	public float GetResearchTimeLeft()
	{
		double currTime = Main.getTime() - m_researchStartTime;
		double totalTimeLeft = GetBaseResearchTime()  - currTime;
		
		return (float)totalTimeLeft;
	}
	
	/// <summary>
	/// Saves nextState rather than currentState, an empty string when no tech is in progress, and
	/// the start time as a string for LoadObject to parse.
	/// </summary>
	public object GetSaveObject()
	{
		Dictionary<string, object> obj = new Dictionary<string, object>();
		
		if(m_techBeingResearched == null)
		{
			obj["m_techBeingResearched"] = string.Empty;
		}
		else
		{
			obj["m_techBeingResearched"] = m_techBeingResearched.id;
		}
		
		obj["m_researchStartTime"] = m_researchStartTime.ToString();
		obj["nextState"] = m_stateMachine.nextState;
		obj["m_researchedTechs"] = LibraryTech.GetSaveObjects(m_researchedTechs);
		
		return obj;
	}
	
	/// <summary>
	/// Linear scan; the last tech with a matching id wins, and null means none matched.
	/// </summary>
	public TechConfig GetTech(string techID)
	{
		TechConfig tech = null;
		foreach(TechConfig t in Main.gameConfig.techs.Values)
		{
			if (t.id == techID)
			{
				tech = t;
			}
		}
		
		return tech;
	}
		
	public LibraryTech GetTechBeingResearched()
	{
		return m_techBeingResearched;
	}
	
	/// <summary>
	/// Uses each tech's first LEVEL requirement; techs without one count as level 0.
	/// </summary>
	public List<string> GetTechUnlocks(int level)
	{
		List<string> techs = new List<string>();
		
		foreach(TechConfig tech in Main.gameConfig.techs.Values)
		{
			int techLevel = 0;
			foreach(KeyValuePair<string, string> kvp in tech.requirements)
			{
				if(kvp.Key == "LEVEL") 
				{
					techLevel = Convert.ToInt32(kvp.Value);
					break;
				}
			}
			
			if(techLevel == level) techs.Add(tech.id);
		}
		
		return techs;
	}

	public bool HasResearchedTech(TechConfig tech)
	{
		return m_researchedTechs.Contains(tech.id);
	}
	
	/// <summary>
	/// Must run before LoadObject, FixedUpdate and the research methods, which use the set, overlay
	/// and state machine created here.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		m_researchedTechs = new HashSet<string>();
		m_overlay = ec.GetOverlayComponent();
		m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.Library);
		//Init all states
		m_stateMachine = new StateMachine();
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
		
		m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, delegate()
		{
		});

		// Entering researching shows the research progress bar with its icon.
		m_stateMachine.register(STATE_RESEARCHING, StateMachine.ON_ENTER, delegate()
		{
			UpdateProgressBar();
			m_overlay.SetProgressBarActive(true, TagEnum.progress_bar_research);
			m_overlay.SetProgressBarIcon("research", "isSpriteBook");
			m_overlay.progressBar.GetComponent<UISlider>().value = (float)m_researchStartTime;
		});

		// On the first tick with no time left, the bar is hidden and the finished state is
		// scheduled; harvesting waits for that state's entry.
		m_stateMachine.register(STATE_RESEARCHING, StateMachine.ON_TICK, delegate()
		{
			if(GetResearchTimeLeft() <= 0)
			{
				m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_research);
				m_stateMachine.nextState = STATE_FINISHED_RESEARCHING;
				Main.GetInstance().UpdateEntity(ec);
			}
		});
		
		// At the peaceful home, the pick icon is shown. If the library window is open, it is
		// toggled and the entity harvests at once.
		m_stateMachine.register(STATE_FINISHED_RESEARCHING, StateMachine.ON_ENTER, delegate()
		{
			if(Main.GetInstance().IsAtPeacefulHome())
			{
				EnsureGuitarPick();
				Util.EnableGameObject(m_guitarPick.gameObject);
				if (WinMgr.GetInstance().libraryWin.gameObject.activeSelf)
				{
					WinMgr.GetInstance().ToggleLibrary();
					ec.DoHarvest();
				}
			}
		});
	}
	
	/// <summary>
	/// The tech in progress finishes through FinishResearch. Any other tech is added directly,
	/// leaving the current research and state untouched, and an already researched tech is ignored.
	/// </summary>
	public void InstantResearch(TechConfig tech)
	{
		if(GetTechBeingResearched() != null && GetTechBeingResearched().id == tech.id)
		{
			FinishResearch();
		}
		else
		{
			if(m_researchedTechs.Contains(tech.id)) return;
			
			// remove blessing boost from lab
			var entities = Main.GetInstance().tagQuery.Get( TagEnum.blessing );
			foreach (EntityController entity in entities)
			{
				entity.RemovePlayerBoost();
			}
			
			m_researchedTechs.Add(tech.id);
			ProcessNonPersistentLevelDelta(tech.id, true);
			
			QuestMgr.AddLifetimeStat(TagEnum.library_research, 1);
			if (this.GetLevelReq(tech.id) == 6)
			{
				QuestMgr.AddLifetimeStat(TagEnum.industrial_library_research, 1);
			}
			if (tech.validateMarbleBags)
			{
				ec.pm.ResetLuckyMarbleBag(TagEnum.combat);
				ec.pm.ResetLuckyMarbleBag(TagEnum.combat_4stars);
				ec.pm.ResetLuckyMarbleBag(TagEnum.combat_5stars);
			}

			// re-apply blessing boost from lab
			foreach (EntityController entity in entities)
			{
				entity.ApplyPlayerBoost();
			}
			Main.GetInstance().UpdateEntity(ec);
		}
		// Player state is saved on both paths.
		Main.GetInstance().SavePlayerState();
	}
	
	public bool IsResearching()
	{
		return m_stateMachine.currentState == STATE_RESEARCHING;
	}
	
	/// <summary>
	/// m_researchedTechs must already exist, since LoadObjects fills it. A saved "empty" state maps
	/// to idle.
	/// </summary>
	public void LoadObject(object obj)
	{
		Dictionary<string, object> state = obj as Dictionary<string, object>;
					
		m_stateMachine.nextState = (string)state["nextState"];
		
		if(m_stateMachine.nextState == "empty") m_stateMachine.nextState = STATE_IDLE;
		
		m_stateMachine.ReenterCurrentState();
		
		// A researching or finished state with no saved tech id is forced back to idle and logged.
		if(!state.ContainsKey("m_techBeingResearched") || 
			String.IsNullOrEmpty((string)state["m_techBeingResearched"]))
		{
			//Very v. bad edge case... Probably not going to be encountered, but setting back to 
			//idle so that state does not go out of sync
			if(m_stateMachine.nextState == STATE_RESEARCHING || m_stateMachine.nextState == STATE_FINISHED_RESEARCHING)
			{
				m_stateMachine.currentState = m_stateMachine.nextState = 
					STATE_IDLE;
					
					DBG.Log("in research state with no tech being researched set, resetting library", 
						DBG.LogSeverity.ERROR);
			}
			
			m_techBeingResearched = null;
		}
		else
		{
			m_techBeingResearched = new LibraryTech();
			m_techBeingResearched.id = (string)state["m_techBeingResearched"];
		}
		
		// Double.Parse throws if the saved start time is missing or not numeric.
		m_researchStartTime = Double.Parse((string)state["m_researchStartTime"]);
		
		LibraryTech.LoadObjects(m_researchedTechs, state["m_researchedTechs"] as object[]);
	}
	
	/// <summary>
	/// Marks the techs as processed so the next FixedUpdate does not apply their deltas a second
	/// time.
	/// </summary>
	public void OnNewWorldWakeup()
	{
		m_techsProcessed = true;
		ProcessCurrentTechs();
	}
	
	/// <summary>
	/// Re-applies the non-persistent deltas of every researched tech without showing messages.
	/// </summary>
	private void ProcessCurrentTechs()
	{
		foreach(string techId in m_researchedTechs)
		{
			ProcessNonPersistentLevelDelta(techId);
		}
	}
	
	/// <summary>
	/// Ids missing from the config, or techs without deltas, add nothing.
	/// </summary>
	private void ProcessNonPersistentLevelDelta(string techId, bool showMsg = false)
	{
		if(Main.gameConfig.techs.ContainsKey(techId) && Main.gameConfig.techs[techId].nonPersistentDeltas != null)
		{
			foreach(DeltaConfig rd in Main.gameConfig.techs[techId].nonPersistentDeltas)
			{
				ec.pm.AddNonPersistent(rd.tag, rd.GetAmount());
				// Show extra XP
				if (showMsg && rd.tag == TagEnum.XP)
				{
					string xpMessage = NumericFormatter.ToDelimitedString(rd.GetAmount()) + UIMarkup.xpIcon;
					ec.AddBubbleText(xpMessage);
				}
			}
		}
	}
	
	/// <summary>
	/// Only drops the id; deltas already added through AddNonPersistent are left as they are.
	/// </summary>
	public void RemoveTech(string techName)
	{
		m_researchedTechs.Remove(techName);
	}
	
	/// <summary>
	/// Clearing m_techsProcessed makes the next FixedUpdate run ProcessCurrentTechs again, which
	/// finds an empty set.
	/// </summary>
	public void Reset()
	{
		m_researchedTechs.Clear();
		m_techBeingResearched = null;
		m_researchStartTime = 0;
		m_reminderInterval = GlobalVars.ReminderTime;
		m_reminderStartTime = Main.getTime();
		m_techsProcessed = false;
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
		if(m_guitarPick != null) Util.DisableGameObject(m_guitarPick.gameObject);
		
		if(m_overlay != null) m_overlay.SetProgressBarActive(false, TagEnum.progress_bar_research);
	}
	
	/// <summary>
	/// Same state check as CanHarvest, without the peaceful-home condition.
	/// </summary>
	public bool ShouldHarvestOnTap()
	{
		return m_stateMachine.currentState == STATE_FINISHED_RESEARCHING;
	}
	
	/// <summary>
	/// Checks neither requirements nor affordability, and replaces any research in progress without
	/// a refund. Callers must check first.
	/// </summary>
	public void StartLibraryResearch(TechConfig tech)
	{
		m_stateMachine.nextState = STATE_RESEARCHING;
		m_researchStartTime = Main.getTime();
		m_techBeingResearched = new LibraryTech(tech.id);
		
		int currAmount = ec.pm.GetTotalStat(tech.GetCost().Key);
		int maxXP = ec.pm.GetTotalMaxStat(tech.GetCost().Key);
		Analytics.Platform.SpendEvent(
			"start"
			,"tech_track"
			,string.Empty
			,tech.GetCost().Key
			,tech.GetCost().Value
			,tech.id
			,0
			,1
			,currAmount
			,maxXP);
		
		ec.pm.SimSubtract(tech.GetCost().Key, tech.GetCost().Value);

		BackgroundAnalysis.StatisticsResourcesSub(tech.GetCost().Key, tech.GetCost().Value, ChangeReason.LIBRARY_TECHNOLOGY);

		Main.GetInstance().UpdateEntity(ec);
		Main.GetInstance().SavePlayerState();
	}
	
	/// <summary>
	/// The delay is the remaining time rounded to a whole number; with no research, null is
	/// returned.
	/// </summary>
	public LocalNotification GetLocalNotification()
	{
		if(m_techBeingResearched != null)
		{
			double currTime = Main.getTime() - m_researchStartTime;
			double totalTimeLeft = GetBaseResearchTime()  - currTime;
			
			LibraryTech tech = ec.GetTechBeingResearched();
			TechConfig tc = TechConfig.Get(tech.id);
			LocalNotification localNotification = LocalNotificationFactory.Instance.CreateNotification("empty", 
					string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_research_finish"), 
					tc.GetDisplayName()), Math.Round(totalTimeLeft));
				
			return localNotification;
		}
		return null;
	}
	/// <summary>
	/// Returns true once an unresearched tech with a met LEVEL requirement is found. Unresearched
	/// techs without a LEVEL requirement never count.
	/// </summary>
	private bool TechAvailable()
	{
		bool allResearched = true;
		bool levelReqMet = false;
				
		foreach(TechConfig tech in Main.gameConfig.techs.Values)
		{
			if(!m_researchedTechs.Contains(tech.id))
			{
				if(allResearched)
				{
					allResearched = false;
				}
					
				foreach(KeyValuePair<string, string> kvp in tech.requirements)
				{
					if (kvp.Key == "LEVEL" &&
						ec.GetLevel() >= Int32.Parse(kvp.Value) &&
						levelReqMet == false)
					{
						levelReqMet = true;
					}
				}
			}
			
			if(!allResearched && levelReqMet) return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Refreshes the bar every frame while researching; m_stateMachine is null before
	/// InitOnceOnCreateNew.
	/// </summary>
	public void Update()
	{
		if(m_stateMachine != null && m_stateMachine.currentState == STATE_RESEARCHING)
		{
			UpdateProgressBar();
		}
	}
	
	/// <summary>
	/// Example: base 600 and elapsed 150 give 0.25 and label 450. Past the end, progress stays at 1
	/// through Math.Min while the label goes negative.
	/// </summary>
	private void UpdateProgressBar()
	{
		if(m_overlay.progressBar != null)
		{
			double currTime = Main.getTime() - m_researchStartTime;
			double baseResearchTime = GetBaseResearchTime();
			
			if(baseResearchTime > 0)
			{
				float progress = (float)(Math.Min(currTime, baseResearchTime) / baseResearchTime);
				
				m_overlay.progressBar.GetComponent<UISlider>().value = progress;
				m_overlay.UpdateProgressBarText(UIMarkup.GetTimeString(Math.Round(baseResearchTime - currTime)));
			}
			
		}
		
	}
	
	/// <summary>
	/// Lets callers see whether the researched techs' deltas have been applied yet.
	/// </summary>
	public bool techsProcessed {get{return m_techsProcessed;}}
}
