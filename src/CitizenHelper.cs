/*
 * Drives one citizen unit as a string-keyed state machine: resting at home, wandering to random
 * buildings, chatting with another citizen, walking to and working a job, hunting with a thrown or
 * fired projectile, and fleeing off the board outside peaceful home play. InitOnceOnCreateNew must
 * run before anything else, because it builds the waypoint helper, target selector and state
 * machine and registers the enter, tick and exit handlers for each state. FixedUpdate ticks the
 * machine and, for the moving states, steps along waypoints through UpdatePathing until arrival or
 * a range check picks the next state. Outside callers steer it through StartCitizenJob,
 * ContinueCitizenJob, StopCitizenJob, RequestConversation and Reset, which mostly write nextState
 * and shared flags such as m_speedBoost and isInConversation. Every member first checks its static
 * XLua hotfix delegate and, when one is set, hands the whole call to it instead of running the C#
 * body.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using XLua;

/// <summary>
/// Marks the class for XLua hotfixing, which pairs each member with one of the static delegate
/// fields declared below.
/// </summary>
[Hotfix]
public class CitizenHelper : IHelper {
	private IsoBody isoBody;

	/// <summary>
	/// Multiplies m_speed in UpdatePathing, so a boosted citizen with a speed between 0.5 and 0.7
	/// moves at 2.5 to 3.5 per step.
	/// </summary>
	private const float JOB_SPEED_BOOST = 5;
	/// <summary>
	/// Read only by UpdatePathing to choose the run animation and the boosted speed; job starts,
	/// hunting, fleeing and defense transitions turn it on or off.
	/// </summary>
	private bool m_speedBoost;

	private const float MIN_SPEED = 0.5f;		// minimum speed a unit can move at
	private const float MAX_SPEED = 0.7f;		// maximum speed a unit can move at
	/// <summary>
	/// Together with HUNTING_RANGE_MIN this forms a band: a walking hunter switches to in_job once
	/// its distance to the job site centre is within this range but still above 1.5.
	/// </summary>
	private const float HUNTING_RANGE = 3f;		// the range a hunter will wander around their home
	private const float HUNTING_RANGE_MIN = 1.5f;		// the minimum range of a hunter
	/// <summary>
	/// Used as the side of a cube centred on the job site, so the hunter's path goal lies on its
	/// edge, 1.875 from the centre along an axis.
	/// </summary>
	private const float HUNTING_RANGE_JOB_SIZE = 3.75f;	// the job size of a hunter, so that they dont hide behind buildings
	/// <summary>
	/// Seconds of unwarped time between work sounds while in the in_job state.
	/// </summary>
	private const float AUDIO_THRESHOLD = 1.5f;

	/// <summary>
	/// These names are matched exactly by the register calls, the FixedUpdate switch and every
	/// nextState write.
	/// </summary>
	private const string STATE_IDLE = "idle";		// citizen idle state
	private const string STATE_MOVING_TO_JOB = "moving";		// movingto job
	private const string STATE_CONTINUE_JOB = "continue";		// resume  job
	private const string STATE_START_JOB = "start";		// start job
	private const string STATE_IN_JOB = "in_job";		// in job

	private const string STATE_MOVING_HOME = "moving_home";		// going home
	private const string STATE_HOME = "home";		// at home

	private const string STATE_MOVING_TO_RANDOM_ACTION = "moving_random";	// moving to a random action
	private const string STATE_RANDOM_ACTION = "random_action";		// at a random action, in a 'random' time count

	private const string STATE_WAITING_FOR_TALK = "waiting_for_talk";	// waiting to talk
	private const string STATE_MOVING_TO_TALK = "moving_to_talk";		// move to other citizen to talk
	private const string STATE_TALKING = "talking";					// waiting to 'talk' for a time

	private const string STATE_RUN_FOR_HILLS = "run_for_hills";		// run for hills, after a leveled barbarian attack
	private const string STATE_HIDE_IN_HILLS = "hide_in_hills"; 	// run off the board, make them dissapear

	/// <summary>
	/// Null until InitOnceOnCreateNew runs, so any method that writes nextState needs that call
	/// first.
	/// </summary>
	private StateMachine m_stateMachine;
	private float TALK_TIME_MAX = 18f;			// maximum time they will talk for, when idle
	private float TALK_TIME_MIN = 5f;			// minimum time they will talk for, when idle
	private float CHANCE_TO_TALK = 20f;			// 20% chance to talk to someone, when time expires
	private float WAVE_TIME = 1.8f;				// time to wave
	/// <summary>
	/// Set by RequestConversation, cleared by CancelConversation, OnTalkingTick and
	/// StartCitizenJob; a citizen already in a conversation never starts another from a random
	/// stop.
	/// </summary>
	public  bool isInConversation;					// clear out this flag on being rezzed/cancelled convo
	/// <summary>
	/// The conversation partner: set by the initiator when it finds someone and by
	/// RequestConversation on the receiver; read while moving to talk and when facing the partner.
	/// </summary>
	private EntityController m_citizenToConverse;


	/// <summary>
	/// Countdown for non-hunting work; when it reaches zero the citizen walks to a new edge point
	/// of the same job site. Celebration and Reset zero it.
	/// </summary>
	private float m_timeWorking;
	private float JOB_TIME_MIN = 2f;			// minimum time they will 'do' the job
	private float JOB_TIME_MAX = 10f;			// maximum time they will 'do' the job

	// idling at random timer
	private float MIN_IDLE_STOP_TIME = 5.5f;	// minimum time they will stop randomn at
	private float MAX_IDLE_STOP_TIME = 10f;		// maximum time they will stop randomn at

	// hunt sneaking
	private bool m_sneaking;
	private float HUNTING_RECOVERY_TIME = 1.5F;

	// home timer
	private float MIN_TIME_TO_LEAVE_HOUSE = 2f;	// minimum time they will be in the home idle
	private float MAX_TIME_TO_LEAVE_HOUSE = 5f;	// maximum time they will be in the home idle
	/// <summary>
	/// Countdown set on entering home; OnHomeTick only lowers it outside Home_Defense.
	/// </summary>
	private float m_inHomeTime;

	// move to/randomn state settings
	private TagEnum TAG_FOR_THINGS_TO_RANDOMLY_STOP_AT = TagEnum.building;	// random tag to go to
	private float m_randomActionTime;
	/// <summary>
	/// Compared against a roll from 0 to 100 inclusive, so rolls 0 to 29 send the citizen home.
	/// </summary>
	private float PERCENT_CHANCE_TO_GO_HOME = 30f;

	private EntityController m_randomTarget;
	private EntityController m_target;
	/// <summary>
	/// The job entity, set only by StartCitizenJob and ContinueCitizenJob; the job states and
	/// GetJobState read it directly, so they assume a job has been started.
	/// </summary>
	public	 EntityController Target
	{
		get
		{
			if (__Hitfix0_get_Target != null) { return __Hitfix0_get_Target(this); }
			return m_target;
		}
		private set
		{
			if (__Hitfix0_set_Target != null) { __Hitfix0_set_Target(this, value); return; }
			m_target = value;
		}
	}

	private float m_talkTime;



	/// <summary>
	/// Last time, in unwarped seconds, a work sound played; reset on entering in_job so the first
	/// sound comes 1.5 seconds later.
	/// </summary>
	private double previousFireTime = 0d;

	/// <summary>
	/// Accumulates fixed delta time after a pounce; at HUNTING_RECOVERY_TIME the hunter repositions
	/// for another pounce.
	/// </summary>
	private float m_breakTime;					// break between hunting hits

	/// <summary>
	/// When null or its position is not valid, moving_home skips the walk and goes straight to
	/// home.
	/// </summary>
	public EntityController home;					// where we should be returning
	private EntityController ec;
	/// <summary>
	/// Chosen once in InitOnceOnCreateNew and kept for this citizen's lifetime.
	/// </summary>
	private float m_speed;						// the speed of this citizen
	private WaypointHelper m_waypointer;

	private Display display;




	/// <summary>
	/// Counts how often a hunter arrived closer than HUNTING_RANGE_MIN and was sent back to pick a
	/// new spot; after four it hunts from where it stands. Cleared on entering in_job and in Reset.
	/// </summary>
	private int m_huntingTries;					// tries to move unsuccesfully

	private HomeUnitTargetSelector m_targetSelector;

	/// <summary>
	/// One static delegate per member; while a field is null the matching C# body runs.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate17 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate42 __Hitfix0__DoHuntCelebrate;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_CanBeSelected;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_CancelConversation;
	private static XLua.__Gen_Hotfix_Delegate193 __Hitfix0_Config;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_ContinueCitizenJob;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DoExclaim;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DoHuntCelebrate;
	private static XLua.__Gen_Hotfix_Delegate42 __Hitfix0_DoPounce;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_DoWave;
	private static XLua.__Gen_Hotfix_Delegate102 __Hitfix0_FindPath;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FireAudio;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_FixedUpdate;
	private static XLua.__Gen_Hotfix_Delegate118 __Hitfix0_GetFloodSearchGridCost;
	private static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_GetGender;
	private static XLua.__Gen_Hotfix_Delegate79 __Hitfix0_GetJobState;
	private static XLua.__Gen_Hotfix_Delegate111 __Hitfix0_GetLocalNotification;
	private static XLua.__Gen_Hotfix_Delegate71 __Hitfix0_GetPrefix;
	private static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_HasLocalNotification;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_InitOnceOnCreateNew;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnHomeTick;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnRandomActionTick;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnTalkingTick;
	private static XLua.__Gen_Hotfix_Delegate165 __Hitfix0_RequestConversation;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Reset;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_RushToMovedJobTarget;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Select;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_StartCitizenJob;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_StartTalking;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_StopCitizenJob;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_UpdatePathing;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_WaitWhileJobTargetMoving;
	private static XLua.__Gen_Hotfix_Delegate101 __Hitfix0_get_Target;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_set_Target;

	/// <summary>
	/// Only stores the controller; none of the helpers exist until InitOnceOnCreateNew is called.
	/// </summary>
	public CitizenHelper(EntityController ec){
		this.ec = ec;
		if (_c__Hitfix0_ctor != null) {
			_c__Hitfix0_ctor(this, ec);
		}
	}

	private IEnumerator _DoHuntCelebrate()
	{
		if (__Hitfix0__DoHuntCelebrate != null) { return __Hitfix0__DoHuntCelebrate(this); }
		return HuntCelebrateRoutine();
	}

	/// <summary>
	/// Waits one second, plays the celebrate sound and a 1.25 second interrupting animation, then
	/// zeroes the work timer.
	/// </summary>
	private IEnumerator HuntCelebrateRoutine()
	{
		yield return new WaitForSeconds(1f);
		AudioMgr.Play(TagEnum.citizen, AudioClipAction.Celebrate);
		ec.DoInteruptingAnimation(TagEnum.celebrate, 1.25f);
		m_timeWorking = 0f;
	}

	public bool CanBeSelected()
	{
		if (__Hitfix0_CanBeSelected != null) { return __Hitfix0_CanBeSelected(this); }
		return true;
	}

	/// <summary>
	/// Called on the partner by StartCitizenJob when the partner is taken for a job; this side
	/// gives up the chat and heads home.
	/// </summary>
	public void CancelConversation()
	{
		if (__Hitfix0_CancelConversation != null) { __Hitfix0_CancelConversation(this); return; }
		isInConversation = false;
		m_stateMachine.nextState = STATE_MOVING_HOME;
	}

	public CitizenHelperConfig Config(){
		if (__Hitfix0_Config != null) { return __Hitfix0_Config(this); }
		return ec.c.citizenHelperConfig;
	}

	/// <summary>
	/// Unlike StartCitizenJob, skips the walk: the continue state places the citizen at the job
	/// site and enters in_job at once.
	/// </summary>
	public void ContinueCitizenJob(EntityController target)
	{
		if (__Hitfix0_ContinueCitizenJob != null) { __Hitfix0_ContinueCitizenJob(this, target); return; }
		Target = target;
		m_stateMachine.nextState = STATE_CONTINUE_JOB;
	}

	public void DoExclaim()
	{
		if (__Hitfix0_DoExclaim != null) { __Hitfix0_DoExclaim(this); return; }
	}

	/// <summary>
	/// Does nothing outside peaceful home play; otherwise sets an idle pose and starts the delayed
	/// celebration coroutine on the controller.
	/// </summary>
	public void DoHuntCelebrate()
	{
		if (__Hitfix0_DoHuntCelebrate != null) { __Hitfix0_DoHuntCelebrate(this); return; }
		if (Main.GetInstance().IsAtPeacefulHome()) {
			ec.ChangeDisplayState(TagEnum.idle, TagEnum.n);
			ec.StartCoroutine(_DoHuntCelebrate());
		}
	}

	/// <summary>
	/// Started as a coroutine from the in_job tick on the first tick after a hunter enters that
	/// state.
	/// </summary>
	public IEnumerator DoPounce()
	{
		if (__Hitfix0_DoPounce != null) { return __Hitfix0_DoPounce(this); }
		return PounceRoutine();
	}

	/// <summary>
	/// A target already dead just triggers the celebration; otherwise the hunter faces it, shoots,
	/// and lets the projectile's impact callback decide the outcome, then yields once.
	/// </summary>
	private IEnumerator PounceRoutine()
	{
		if (Target.IsDead())
		{
			DoHuntCelebrate();
		}
		else
		{
			ec.ForceDirection(Target.GetJobSite().center - isoBody.position);
			int age = ec.pm.GetAge();
			TagEnum huntAction = TagEnum.hunt;
			TagEnum huntProjectile = TagEnum.Ammo_Peasant01;
			int damage = GlobalVars.huntingDamage(age);
			// Age picks the weapon: below 7 a spear with its throw sound, 7 and above a rifle shot
			// with the gun sound.
			if (age < 7)
			{
				AudioMgr.Play(TagEnum.citizen, AudioClipAction.ThrowSpear);
			}
			else
			{
				huntProjectile = TagEnum.Ammo_Rifleman01;
				AudioMgr.Play(TagEnum.citizen, AudioClipAction.ShootGun);
			}
			ec.ChangeDisplayState(huntAction, TagEnum.n);
			// The callback reads Target when the projectile lands, not when it is fired.
			Projectile.Fire(huntProjectile, isoBody.position, Target.GetJobSite().center, () =>
			{
				// The hit kills when this damage completes the hunt or rails mode is on; a
				// surviving target flees and loses one ready attacker, matching the increment made
				// on entering in_job; a target that died meanwhile still earns a celebration.
				if (Target.HasCitizenAttackFinishedHunt(damage) || RailsMgr.Instance.IsEnabled())
				{
					Target.Die();
					DoHuntCelebrate();
				}
				else if (!Target.IsDead())
				{
					Target.Flee();
					Target.DeltaCitizensReadyToAttack(-1);
				}
				else
				{
					DoHuntCelebrate();
				}
			});
		}
		yield return 0;
	}

	public void DoWave(){
		if (__Hitfix0_DoWave != null) { __Hitfix0_DoWave(this); return; }
		ec.DoInteruptingAnimation(TagEnum.wave, WAVE_TIME);
	}

	/// <summary>
	/// Clears the current waypoints first so the citizen stops following its old route; the search
	/// callback smooths the returned path, loads it as waypoints and registers the gates it passes
	/// through.
	/// </summary>
	void FindPath(Vector3 location)
	{
		if (__Hitfix0_FindPath != null) { __Hitfix0_FindPath(this, location); return; }
		m_waypointer.ClearWaypoints();
		m_targetSelector.Search(ec.isobody.position, location, (TargetSelectorSearchResult result) =>
		                 {
			List<Vector3> path = Util.AddNoiseToPath(result.path, false);
			path = Util.SmoothWaypoints(result.path, false);
			m_waypointer.AddAllWaypointsForPath(path);
				ec.AddGatesForPath(result.gatesOnPath);
		}, true);
	}

	/// <summary>
	/// Picks a sound by job type; for gathering, an entity id containing Gold or GoodyChest wins
	/// over Oil, and anything else plays the food sound. Job types not listed play nothing.
	/// </summary>
	private void FireAudio()
	{
		if (__Hitfix0_FireAudio != null) { __Hitfix0_FireAudio(this); return; }
		switch (Target.GetJobType())
		{
		case "UPGRADING":
		case "BUILDING":
			AudioMgr.Play(TagEnum.citizen, AudioClipAction.Work);
			break;
		case "CLEARING":
			AudioMgr.Play(TagEnum.citizen, AudioClipAction.Clear);
			break;
		case "GATHERING":
		case "HARVESTING":
			string entityName = Target.entityId.ToString();
			if (entityName.Contains("Gold") || entityName.Contains("GoodyChest"))
			{
				AudioMgr.Play(TagEnum.citizen, AudioClipAction.GatherGold);
			}
			else if (entityName.Contains("Oil"))
			{
				AudioMgr.Play(TagEnum.citizen, AudioClipAction.GatherOil);
			}
			else
			{
				AudioMgr.Play(TagEnum.citizen, AudioClipAction.GatherFood);
			}
			break;
		}
	}

	/// <summary>
	/// Ticks the machine first, then runs per-state movement for the walking states; other states
	/// act only through their registered handlers.
	/// </summary>
	public void FixedUpdate(){
		if (__Hitfix0_FixedUpdate != null) { __Hitfix0_FixedUpdate(this); return; }
		m_stateMachine.Tick();
		switch (m_stateMachine.currentState)
		{
		// A finished job sends the citizen home before any movement check.
		case STATE_MOVING_TO_JOB:
			if (Target.IsJobComplete())
			{
				m_stateMachine.nextState = STATE_MOVING_HOME;
			}
			else if (Target.GetJobType() == "HUNTING")
			{
				// While still walking, a hunter stops early inside the band above 1.5 and up to 3
				// from the centre; otherwise it keeps walking.
				if (!m_waypointer.IsFinalDestinationReached())
				{
					if (Util.RangeCheck(HUNTING_RANGE, isoBody.position, Target.GetJobSite().center)
						&& Vector3.Distance(Target.GetJobSite().center, isoBody.position) > HUNTING_RANGE_MIN)
					{
						m_stateMachine.nextState = STATE_IN_JOB;
					}
					else
					{
						UpdatePathing();
					}
				}
				else if (Vector3.Distance(Target.GetJobSite().center, isoBody.position) <= HUNTING_RANGE_MIN && m_huntingTries < 4)
				{
					m_huntingTries++;
					m_stateMachine.nextState = STATE_START_JOB;
				}
				else
				{
					m_stateMachine.nextState = STATE_IN_JOB;
				}
			}
			else if (m_waypointer.IsFinalDestinationReached())
			{
				m_stateMachine.nextState = STATE_IN_JOB;
			}
			else
			{
				UpdatePathing();
			}
			break;
		case STATE_MOVING_HOME:
			if (!m_waypointer.IsFinalDestinationReached())
			{
				UpdatePathing();
			}
			else
			{
				m_stateMachine.nextState = STATE_HOME;
			}
			break;
		case STATE_MOVING_TO_RANDOM_ACTION:
			if (!m_waypointer.IsFinalDestinationReached())
			{
				UpdatePathing();
			}
			else
			{
				m_stateMachine.nextState = STATE_RANDOM_ACTION;
			}
			break;
		case STATE_MOVING_TO_TALK:
			// Arrives within 1 of the partner or at the path end, then tells the waiting partner
			// to start talking so both sit in the talking state.
			if (Util.RangeCheck(1f, m_citizenToConverse.isobody.GetBaseCenter(), isoBody.GetBaseCenter()) || m_waypointer.IsFinalDestinationReached())
			{
				m_stateMachine.nextState = STATE_TALKING;
				m_citizenToConverse.StartTalking();
			}
			else
			{
				UpdatePathing();
			}
			break;
		// Fleeing citizens vanish once they reach the end of their path.
		case STATE_RUN_FOR_HILLS:
			if (!m_waypointer.IsFinalDestinationReached())
			{
				UpdatePathing();
			}
			else
			{
				m_stateMachine.nextState = STATE_HIDE_IN_HILLS;
			}
			break;
		}
	}

	/// <summary>
	/// Forwards path cost queries to the target selector used by FindPath.
	/// </summary>
	public int GetFloodSearchGridCost(FloodNode node, bool isDiagonal)
	{
		if (__Hitfix0_GetFloodSearchGridCost != null) { return __Hitfix0_GetFloodSearchGridCost(this, node, isDiagonal); }
		return m_targetSelector.GetFloodSearchGridCost(node, isDiagonal);
	}

	/// <summary>
	/// Only an entity id of exactly citizen counts as male; every other id returns Female.
	/// </summary>
	public TagEnum GetGender()
	{
		if (__Hitfix0_GetGender != null) { return __Hitfix0_GetGender(this); }
		bool isPlainCitizen = ec.entityId == TagEnum.citizen;
		TagEnum gender;
		if (isPlainCitizen)
		{
			gender = TagEnum.Male;
		}
		else
		{
			gender = TagEnum.Female;
		}
		return gender;
	}

	/// <summary>
	/// Maps the job type to an animation tag; unknown types fall back to work.
	/// </summary>
	public TagEnum GetJobState()
	{
		if (__Hitfix0_GetJobState != null) { return __Hitfix0_GetJobState(this); }
		string jobType = this.Target.GetJobType();
		TagEnum jobState;
		switch (jobType)
		{
		case "HUNTING":
			jobState = TagEnum.hunt;
			break;
		case "UPGRADING":
		case "BUILDING":
			jobState = TagEnum.work;
			break;
		case "CLEARING":
			jobState = TagEnum.chop;
			break;
		case "TALKING":
			jobState = TagEnum.idle;
			break;
		case "GATHERING":
		case "HARVESTING":
			jobState = TagEnum.gather;
			break;
		default:
			jobState = TagEnum.work;
			break;
		}
		return jobState;
	}

	/// <summary>
	/// Returns null until the first-time flow is finished; otherwise the delay is the job's time
	/// left plus an hour, e.g. 120 seconds left gives 3720, or 0 with no target.
	/// </summary>
	public LocalNotification GetLocalNotification(){
		if (__Hitfix0_GetLocalNotification != null) { return __Hitfix0_GetLocalNotification(this); }
		bool noNotification = !this.HasLocalNotification();
		LocalNotification notification;
		if (noNotification)
		{
			notification = null;
		}
		else
		{
			double delaySeconds = 0.0;
			bool hasTarget = this.Target != null;
			if (hasTarget)
			{
				delaySeconds = this.Target.GetJobTimeLeft() + 3600.0;
			}
			notification = LocalNotificationFactory.Instance.CreateNotification(Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_free_citizens_title"), Main.GetInstance().miscMessagesMgr.GetWithLoc("notification_free_citizens_body"), delaySeconds);
		}
		return notification;
	}

	/// <summary>
	/// Builds an art prefix from the age: 0 gives empty, age 3 gives level_3_ unless the config is
	/// nation-specific and 3 reaches nationLevel; then a nation art set yields its prefix joined by
	/// an underscore, and with none the previous level, level_2_, is used.
	/// </summary>
	private string GetPrefix()
	{
		if (__Hitfix0_GetPrefix != null) { return __Hitfix0_GetPrefix(this); }
		string levelPrefix = string.Empty;
		int age = this.ec.GetAge();
		bool isAgeZero = age == 0;
		string prefix;
		if (isAgeZero)
		{
			prefix = string.Empty;
		}
		else
		{
			levelPrefix = "level_" + age + "_";
			bool useLevelArt = !this.Config().nationSpecific || age < this.Config().nationLevel;
			if (useLevelArt)
			{
				prefix = levelPrefix;
			}
			else
			{
				bool hasNationArtSet = NationConfig.GetArtSetPrefix(this.ec) != string.Empty;
				if (hasNationArtSet)
				{
					prefix = NationConfig.GetArtSetPrefix(this.ec) + "_" + levelPrefix;
				}
				else
				{
					int previousAge = age - 1;
					prefix = "level_" + previousAge + "_";
				}
			}
		}
		return prefix;
	}

	/// <summary>
	/// True once the first-time-flow finished stat is at least 1.
	/// </summary>
	public bool HasLocalNotification()
	{
		if (__Hitfix0_HasLocalNotification != null) { return __Hitfix0_HasLocalNotification(this); }
		bool ftueNotFinished = Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_FTUE_INITIAL_FINISHED) < 1;
		return !ftueNotFinished;
	}

	/// <summary>
	/// Must run once before FixedUpdate or any controller call: caches the display and body, rolls
	/// this citizen's speed, and builds the helpers and every state handler.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		if (__Hitfix0_InitOnceOnCreateNew != null) { __Hitfix0_InitOnceOnCreateNew(this); return; }
		display = ec.display;
		isoBody = ec.isobody;
		m_speed = Util.RandomFloatBetween(MIN_SPEED, MAX_SPEED);
		m_waypointer = new WaypointHelper(ec);

		m_targetSelector = new HomeUnitTargetSelector(ec);
		
		m_stateMachine = new StateMachine();

		// Idle is only a pass-through: it sets the walk pose and moves straight to home.
		m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, delegate
		                        {
			ec.ChangeDisplayState(TagEnum.walk, TagEnum.n);
			m_stateMachine.nextState = STATE_HOME;
		});

		// home state
		m_stateMachine.register(STATE_HOME, StateMachine.ON_ENTER, delegate
		                        {
			display.Hide();
			m_inHomeTime = Util.RandomFloatBetween(MIN_TIME_TO_LEAVE_HOUSE, MAX_TIME_TO_LEAVE_HOUSE);
		});

		m_stateMachine.register(STATE_HOME, StateMachine.ON_TICK, OnHomeTick);
		
		m_stateMachine.register(STATE_HOME, StateMachine.ON_EXIT, delegate
		                        {
			display.Show();
		});

		// RANDOM ACTION STATES
		m_stateMachine.register(STATE_MOVING_TO_RANDOM_ACTION, StateMachine.ON_ENTER, delegate
		                        {
			// get the radnom target
			var stops = Main.GetInstance().tagQuery.Get(TAG_FOR_THINGS_TO_RANDOMLY_STOP_AT);
			m_randomTarget = stops[Util.RandomRange(0, stops.Count)];			

			// set up pathing
			Bounds bounds = m_randomTarget.isobody.GetBounds();
			bounds.Expand(0.5f);
			FindPath(Util.GetRandomOnBoundsEdge(bounds, true));
		});

		// ON ENTER
		m_stateMachine.register(STATE_RANDOM_ACTION, StateMachine.ON_ENTER, delegate
        {
			// set the random action timer
			m_randomActionTime = Util.RandomFloatBetween(MIN_IDLE_STOP_TIME, MAX_IDLE_STOP_TIME);			
			ec.ChangeDisplayState(TagEnum.idle, TagEnum.n);
			
			// The initiator takes the first available citizen that is neither itself nor already
			// talking, marks both, shares one talk time with it, and waits until the partner walks
			// over.
			if(!isInConversation && Util.RandomRange(0, 100) < CHANCE_TO_TALK)
			{
				// try and find a person to talk to
				foreach(var target in Main.GetInstance().citizenManager.GetAvailableCitizens()) {
					if(target != ec && !target.IsInConversation()) {
						ec.InConversation(true);
						target.InConversation(true);
						
						m_talkTime = Util.RandomFloatBetween(TALK_TIME_MIN, TALK_TIME_MAX);
						target.RequestConversation(ec, m_talkTime); // request
						m_citizenToConverse = target;
						m_stateMachine.nextState = STATE_WAITING_FOR_TALK;
						break;
					}
				}
			}
		});

		m_stateMachine.register(STATE_RANDOM_ACTION, StateMachine.ON_TICK, OnRandomActionTick);

		// ON MOVING TO TALK
		m_stateMachine.register(STATE_WAITING_FOR_TALK, StateMachine.ON_ENTER, delegate {
		});

		// Paths to the partner's position at entry; the path is not refreshed if the partner
		// moves.
		m_stateMachine.register(STATE_MOVING_TO_TALK, StateMachine.ON_ENTER, delegate
		                        {
			FindPath( m_citizenToConverse.isobody.GetBaseCenter() );	// move to the other guy
		});

		// ON TALKING
		m_stateMachine.register(STATE_TALKING, StateMachine.ON_ENTER, delegate
		                        {
			// force direction towards talking guy
			ec.isobody.direction = ( m_citizenToConverse.isobody.GetBaseCenter() - isoBody.GetBaseCenter() );
			ec.ChangeDisplayState(TagEnum.talk, TagEnum.n);
		});

		m_stateMachine.register(STATE_TALKING, StateMachine.ON_TICK, OnTalkingTick);

		// MOVING TO JOB STATES
		m_stateMachine.register(STATE_START_JOB, StateMachine.ON_ENTER, delegate
		                        {
			if(Target.GetJobType() == "HUNTING")
			{
				Bounds jobSite = Target.GetJobSite();
				jobSite = new Bounds(jobSite.center, Vector3.one * HUNTING_RANGE_JOB_SIZE);		// to make sure paths are valid 
				Vector3 randomTarget = Util.GetRandomOnBoundsEdge(jobSite, true);
				FindPath(randomTarget);
				m_stateMachine.nextState = STATE_MOVING_TO_JOB;
			}
			else
			{
				Vector3 randomTarget = Util.GetRandomOnBoundsEdge(Target.GetJobSite(), true);
				FindPath(randomTarget);
				m_stateMachine.nextState = STATE_MOVING_TO_JOB;
			}
		});
		
		// Walks to a point just outside the home's bounds grown by 0.5.
		m_stateMachine.register(STATE_MOVING_HOME, StateMachine.ON_ENTER, delegate
		                        {
			if(home != null && home.IsPositionValid()){
				Bounds bounds = home.isobody.GetBounds();
				bounds.Expand(0.5f);
				Vector3 gotoPoint = Util.GetRandomOnBoundsEdge(bounds, true);
				FindPath(gotoPoint);
			}
			else{
				m_stateMachine.nextState = STATE_HOME;
			}
		});

		// Hunting turns the speed boost on; for other jobs the boost set by the caller is kept.
		m_stateMachine.register(STATE_MOVING_TO_JOB, StateMachine.ON_ENTER, delegate
		                        {
			TagEnum animationTag = TagEnum.walk;

			if(Target.GetJobType() == "HUNTING"){
				m_speedBoost = true;
				animationTag = TagEnum.run;
			}
			ec.ChangeDisplayState(animationTag , TagEnum.n );
		});

		// CONTINUING JOB
		m_stateMachine.register(STATE_CONTINUE_JOB, StateMachine.ON_ENTER, delegate
		                        {
			switch(Target.GetJobType())
			{
			default:
				// force back to the target
				Vector3 randomTarget = Util.GetRandomOnBoundsEdge(Target.GetJobSite(), true);
				isoBody.position = randomTarget;
				break;
		
			case "HUNTING":
				Vector3 target = Target.GetJobSite().center;	// force hunter job to be at centre of building
				isoBody.position = target;
				break;
			}
			m_stateMachine.nextState = STATE_IN_JOB;
		});

		// ON IN JOB
		m_stateMachine.register(STATE_IN_JOB, StateMachine.ON_ENTER, delegate 
		                        {
			m_huntingTries = 0;
			m_breakTime = 0;
			m_timeWorking = Util.RandomFloatBetween(JOB_TIME_MIN, JOB_TIME_MAX);
			ec.ForceDirection(Target.GetJobSite().center - isoBody.GetBaseCenter());	// force the unit to face towrads the job target, well some part of it

			ec.ChangeDisplayState(GetJobState(), TagEnum.n);
			
			if(Target.GetJobType() == "HUNTING")
			{
				Target.DeltaCitizensReadyToAttack(1);
				m_sneaking = true;
				m_speedBoost = true;
			}
			else
			{
				m_speedBoost = false;
			}

			Target.OnEnterJobState();	// sets the linked contract, otherwise we only set linked on instantiate
			previousFireTime = Main.getUnwarpedTime();
		});

		// Plays a work sound every 1.5 unwarped seconds. Hunters pounce on the first tick, though
		// only at peaceful home, then after 1.5 seconds of recovery restart the job to approach
		// again; other workers walk to a new edge point when their timer runs out.
		m_stateMachine.register(STATE_IN_JOB, StateMachine.ON_TICK, delegate {
			double cur = Main.getUnwarpedTime();
			if(cur - previousFireTime >= AUDIO_THRESHOLD)
			{
				FireAudio();
				previousFireTime = cur;
			}
			if(Target.IsJobComplete())
			{
				m_stateMachine.nextState = STATE_MOVING_HOME;
			}
			else if(Target.GetJobType() == "HUNTING")
			{
				if(m_sneaking)
				{
					m_sneaking = false;
					if(Main.GetInstance().IsAtPeacefulHome()){
						ec.StartCoroutine(DoPounce());
					}
				}
				else
				{
					m_breakTime += Time.fixedDeltaTime;
					if(m_breakTime >= HUNTING_RECOVERY_TIME)
					{
						m_speedBoost = true;						
						m_stateMachine.nextState = STATE_START_JOB;
						m_timeWorking = 0f;

					}
				}
			}
			else 
			{
				m_timeWorking -= Time.fixedDeltaTime;
				if(m_timeWorking <= 0)
				{
					Vector3 randomTarget = Util.GetRandomOnBoundsEdge(Target.GetJobSite(), true);
					FindPath(randomTarget);
					m_stateMachine.nextState = STATE_MOVING_TO_JOB;
				}
			}
		});

		// RUNNING FROM AN ATTACK STATE
		m_stateMachine.register(STATE_RUN_FOR_HILLS, StateMachine.ON_ENTER, delegate
		                        {
			// pathfind to offscreen direction
			IList<EntityController> townHall = Main.GetInstance().tagQuery.Get(TagEnum.town_hall);			// use townhall instead for camera direction, buildings can be close to offscreen
			if(townHall.Count > 0)
			{
				Bounds bounds = townHall[0].isobody.GetBounds();
				bounds.Expand(0.5f);
				Vector3 flee = Util.GetRandomOnBoundsEdge(bounds, true);
				FindPath(flee);
				m_speedBoost = true;
			}
			else
			{
				Debug.Log("Attacking someone without a townhall");		// dont care
				ec.display.Hide();
			}
		});

		// ON HIDING IN THE HILLS STATE
		m_stateMachine.register(STATE_HIDE_IN_HILLS, StateMachine.ON_ENTER, delegate
	    {
			display.Hide();
			m_speedBoost = false;	// dont need to make them look faster
		});
	}


	/// <summary>
	/// While the game is in Home_Defense the home timer is frozen and the citizen stays inside.
	/// </summary>
	private void OnHomeTick()
	{
		if (__Hitfix0_OnHomeTick != null) { __Hitfix0_OnHomeTick(this); return; }
		bool notDefending = Main.GetInstance().GetCurrentPlayState() != Main.GamePlayState.Home_Defense;
		if (notDefending)
		{
			m_inHomeTime -= Time.deltaTime;
			bool timeUp = m_inHomeTime <= 0f;
			if (timeUp)
			{
				m_speedBoost = false;
				m_stateMachine.nextState = STATE_MOVING_TO_RANDOM_ACTION;
			}
		}
	}

	/// <summary>
	/// Defense sends the citizen home at boosted speed; otherwise the stop ends with 1 second still
	/// left, so a 5.5 to 10 second roll gives 4.5 to 9 seconds, then it goes home or to another
	/// random stop.
	/// </summary>
	private void OnRandomActionTick()
	{
		if (__Hitfix0_OnRandomActionTick != null) { __Hitfix0_OnRandomActionTick(this); return; }
		bool isDefending = Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Home_Defense;
		if (isDefending)
		{
			m_randomActionTime = 0f;
			m_stateMachine.nextState = STATE_MOVING_HOME;
			m_speedBoost = true;
		}
		else
		{
			m_randomActionTime -= Time.deltaTime;
			bool stopOver = m_randomActionTime <= 1f;
			if (stopOver)
			{
				int roll = Util.RandomRangeInclusive(0, 100);
				bool goHome = roll < PERCENT_CHANCE_TO_GO_HOME;
				if (goHome)
				{
					m_stateMachine.nextState = STATE_MOVING_HOME;
				}
				else
				{
					m_stateMachine.nextState = STATE_MOVING_TO_RANDOM_ACTION;
				}
				m_speedBoost = false;
			}
		}
	}

	/// <summary>
	/// When the shared talk time runs out this citizen leaves the conversation and heads home.
	/// </summary>
	private void OnTalkingTick()
	{
		if (__Hitfix0_OnTalkingTick != null) { __Hitfix0_OnTalkingTick(this); return; }
		// time update
		m_talkTime -= Time.deltaTime;
		// if exceed the time then go back home
		bool talkOver = m_talkTime <= 0f;
		if (talkOver)
		{
			isInConversation = false;
			m_stateMachine.nextState = STATE_MOVING_HOME;
		}
	}

	// utility funciton otuside of normal update

	public void RequestConversation(EntityController source, float talkTime){
		if (__Hitfix0_RequestConversation != null) { __Hitfix0_RequestConversation(this, source, talkTime); return; }
		m_talkTime = talkTime;
		m_citizenToConverse = source;
		isInConversation = true;
		m_stateMachine.nextState = STATE_MOVING_TO_TALK;
	}

	/// <summary>
	/// Clears job progress, then sets both current and next state to idle during peaceful home or
	/// visiting, or to run_for_hills otherwise, and asks the machine to re-enter that state.
	/// </summary>
	public void Reset()
	{
		if (__Hitfix0_Reset != null) { __Hitfix0_Reset(this); return; }
		m_speedBoost = false;
		m_timeWorking = 0f;
		m_huntingTries = 0;

		if(Main.GetInstance().IsAtPeacefulHome() || Main.GetInstance().IsVisiting()){
			m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
		}
		else{
			m_stateMachine.currentState = m_stateMachine.nextState = STATE_RUN_FOR_HILLS;
		}

		
		m_stateMachine.ReenterCurrentState();
	}

	/// <summary>
	/// Restarts pathing to the job site at boosted speed.
	/// </summary>
	public void RushToMovedJobTarget()
	{
		if (__Hitfix0_RushToMovedJobTarget != null) { __Hitfix0_RushToMovedJobTarget(this); return; }
		m_stateMachine.nextState = STATE_START_JOB;
		m_speedBoost = true;
	}

	public void Select()
	{
		if (__Hitfix0_Select != null) { __Hitfix0_Select(this); return; }
		DoWave();
	}

	/// <summary>
	/// Starts a job at boosted speed and, if this citizen was chatting, releases the partner, which
	/// then heads home.
	/// </summary>
	public void StartCitizenJob(EntityController target)
	{
		if (__Hitfix0_StartCitizenJob != null) { __Hitfix0_StartCitizenJob(this, target); return; }
		Target = target;
		m_stateMachine.nextState = STATE_START_JOB;
		DoExclaim();

		m_speedBoost = true;
		
		if(isInConversation)
		{
			isInConversation = false;
			m_citizenToConverse.CancelConversation();
		}
	}

	/// <summary>
	/// Called by the partner on arrival; ends the waiting state.
	/// </summary>
	public void StartTalking()
	{
		if (__Hitfix0_StartTalking != null) { __Hitfix0_StartTalking(this); return; }
		m_stateMachine.nextState = STATE_TALKING;
	}

	/// <summary>
	/// Sends the citizen home at normal speed.
	/// </summary>
	public void StopCitizenJob(EntityController target)
	{
		if (__Hitfix0_StopCitizenJob != null) { __Hitfix0_StopCitizenJob(this, target); return; }
		m_stateMachine.nextState = STATE_MOVING_HOME;
		m_speedBoost = false;
	}

	public void Update(){
		if (__Hitfix0_Update != null) { __Hitfix0_Update(this); return; }
	}

	/// <summary>
	/// Moves one step along the waypoints each call: a speed of 0.6 moves 0.6 walking, or 3.0
	/// running when boosted.
	/// </summary>
	void UpdatePathing()
	{
		if (__Hitfix0_UpdatePathing != null) { __Hitfix0_UpdatePathing(this); return; }
		float actuallyMove = m_speed;
		TagEnum runAnimation = TagEnum.walk;
		if(m_speedBoost){
			runAnimation = TagEnum.run;
			actuallyMove = m_speed * JOB_SPEED_BOOST;		// temp movement increase for now
		}

		m_waypointer.Update(ec, actuallyMove);
		ec.ChangeDisplayState(runAnimation, TagEnum.n );
	}

	/// <summary>
	/// Parks the citizen in the handler-less waiting state with a talk pose until another call
	/// changes its state.
	/// </summary>
	public void WaitWhileJobTargetMoving()
	{
		if (__Hitfix0_WaitWhileJobTargetMoving != null) { __Hitfix0_WaitWhileJobTargetMoving(this); return; }
		m_stateMachine.nextState = STATE_WAITING_FOR_TALK;	// yea lets us just wait around for the other person to move
		ec.ChangeDisplayState(TagEnum.talk, TagEnum.n);
	}
}
