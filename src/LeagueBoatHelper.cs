/*
 * Drives a league reward boat through five states: idle, arriving, ready to tap, returning and
 * cleaning up. While the player is at peaceful home, FixedUpdate ticks the state machine and moves
 * the boat along waypoints with a ramped speed. GenerateLeagueRewards fills m_rewards from the
 * player's league division. When the boat is tapped, DoHarvest opens the bonus window, and its
 * callback FinishHarvest grants one reward, or all of them for index -1, then sends the boat to
 * the exit, where it is deleted. InitOnceOnCreateNew must run before FixedUpdate, LoadObject or
 * Reset, because they all use m_stateMachine.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LeagueBoatHelper : IHelper {

	private const int FAKE_RANDOM = 123456789;
	private const uint XOR1 = 3165214391u;
	private const uint XOR2 = 2884850345u;
	/// <summary>
	/// Shared by every FuzzedInt in this class: amounts are created and read back with this same
	/// ref, including by GetSaveObject and LoadObject.
	/// </summary>
	public static FuzzingCoefficients leagueBoatCoefficients = new FuzzingCoefficients {random = FAKE_RANDOM, xor1 = XOR1, xor2 = XOR2};
	EntityController ec;
	WaypointHelper m_waypointer;
	StateMachine2 m_stateMachine;
	GuitarPickController m_finishPick;

	/// <summary>
	/// State ids index the five slots of the StateMachine2(5) built in InitOnceOnCreateNew.
	/// </summary>
	static int STATE_IDLE = 0;
	static int STATE_ARRIVING = 1;
	static int STATE_READY_TO_TAP = 2;
	static int STATE_RETURNING = 3;
	static int STATE_CLEANING_UP = 4;

	float m_speed;
	const float minSpeed = 1;
	/// <summary>
	/// Acts as a 0/1 flag so the fade-out starts only once per return trip; Reset sets it back to
	/// 0.
	/// </summary>
	byte isFading = 0;
	 
	/// <summary>
	/// -1 means no league has been read yet; EnsureFinishPick falls back to 0 for both values.
	/// </summary>
	int m_leagueId = -1;
	int m_leagueDivision = -1;

	/// <summary>
	/// Stays null until GenerateLeagueRewards or LoadObject builds it.
	/// </summary>
	List<KeyValuePair<TagEnum, FuzzedInt>> m_rewards;

	public LeagueBoatHelper( EntityController ec )
	{
		this.ec = ec;
		m_waypointer = new WaypointHelper( ec );
	}

	void ArrivedAtExit()
	{
		DestroyMe();
	}

	/// <summary>
	/// Unlike ShouldHarvestOnTap, this also returns false in map editor mode.
	/// </summary>
	public bool CanHarvest()
	{
		return (!GlobalVars.inMapEditorMode && m_stateMachine.currentState == STATE_READY_TO_TAP);
	}

	/// <summary>
	/// The entity is removed from the simulation before its game object is deleted.
	/// </summary>
	void DestroyMe()
	{
		Main.GetInstance().RemoveFromSimulation( ec );
		Main.GetInstance().DeleteGameObject( ec );
	}

	/// <summary>
	/// The window gets plain int amounts and FinishHarvest as its callback, which receives a reward
	/// index or -1.
	/// </summary>
	public void DoHarvest()
	{
		WinMgr.GetInstance().ShowLeagueBonusWin( FinishHarvest,
			Util.ConvertListTagFuzzedInt2ListTagInt(m_rewards, ref leagueBoatCoefficients) );
	}

	/// <summary>
	/// Attaches the pick lazily on first use. With league 2 and division 1, the icon name becomes
	/// "League_2_1".
	/// </summary>
	void EnsureFinishPick()
	{
		if ( m_finishPick == null )
		{
			m_finishPick = Util.AttachGuitarpickToGameObject( ec, GuitarPick.Icon.League );
		}

		if( m_leagueId == -1 )
		{
			m_leagueId = 0;
			m_leagueDivision = 0;
		}

		m_finishPick.SetLeagueIcon( "League_" + m_leagueId.ToString() + "_" + m_leagueDivision.ToString() );
	}

	/// <summary>
	/// rewardIndex must be -1 or a valid index into m_rewards; only that one entry is granted.
	/// </summary>
	void FinishHarvest( int rewardIndex )
	{
		if (rewardIndex == -1)
		{
			FinishAllHarvest();
			return;
		}
		if ( m_finishPick != null )
		{
			Util.DisableGameObject( m_finishPick.gameObject );
		}

		// The exit path runs from wherever the boat is now, and it restarts at minSpeed so
		// FixedUpdate can accelerate it.
		List<Vector3> wps = new List<Vector3>(){
			ec.isobody.position, GlobalVars.LeagueBoatEndingLoc };
		m_waypointer.AddAllWaypointsForPath( wps );

		m_speed = minSpeed;
		m_stateMachine.nextState = STATE_RETURNING;
		Main.GetInstance().UpdateEntity( ec );

		KeyValuePair<TagEnum, FuzzedInt> reward = m_rewards[rewardIndex];
		// COLLECTIBLE amounts count random drops: a value of 3 makes three GiveRandomCollectible
		// calls.
		if ( reward.Key == TagEnum.COLLECTIBLE )
		{
			for ( int i = 0; i < reward.Value.Get(ref leagueBoatCoefficients); i++ )
			{
				// Set before each grant so the item change is recorded as a league reward.
				BgAnalysis.BackgroundAnalysis.recordItemSource = BgAnalysis.ChangeReason.LEAGUE_REWARD;
				Collectible.GiveRandomCollectible( true, ec );
			}
		}
		else
		{
			BgAnalysis.BackgroundAnalysis.recordItemSource = BgAnalysis.ChangeReason.LEAGUE_REWARD;
			// Here every other key, including plain resources, goes through GiveCollectible;
			// FinishAllHarvest instead routes resources through SimAdd.
			Collectible.GiveCollectible( reward.Key, ec, true, true, reward.Value.Get(ref leagueBoatCoefficients) );
			QuestMgr.AddLifetimeStat( TagEnum.event_trade_good_collected, reward.Value.Get(ref leagueBoatCoefficients) );
			if ( reward.Key == TagEnum.GOLD )
			{
				Util.fireGoldParticles( ec, reward.Value.Get(ref leagueBoatCoefficients) );
			}
			else if ( reward.Key == TagEnum.FOOD ) 
			{
				Util.fireFruitParticles( ec, reward.Value.Get(ref leagueBoatCoefficients) );
			}
			else if ( reward.Key == TagEnum.OIL ) 
			{
				Util.fireOilParticles( ec, reward.Value.Get(ref leagueBoatCoefficients) );
			}
			string bubbleText = NumericFormatter.ToDelimitedString( reward.Value.Get(ref leagueBoatCoefficients) );
			bubbleText += UIMarkup.GetResourceTextIcon( reward.Key );
			ec.AddBubbleText( bubbleText );

			// Totals are read after the grant, so analytics see the post-reward amounts.
			int playerCollected = ec.pm.GetTotalStat(reward.Key);
			int playerMax = ec.pm.GetTotalMaxStat(reward.Key);

			Analytics.Platform.EarnEvent( "harvest", "boat", "league",
				reward.Key, reward.Value.Get(ref leagueBoatCoefficients), 0, 0, 0,
				Tag.GetStringFromTag( ec.entityId ), 
				ec.GetLevel(), 0, 1, playerCollected, playerMax);
		}
		
		Analytics.GetEvent<LeagueEvent>().ClaimReward(reward.Key, reward.Value.Get(ref leagueBoatCoefficients));

		// The claim time, not the arrival time, is stored as the last spawn time.
		Main.GetInstance().pm.SetLeagueBoatLastSpawnTime( Main.getTime() );

		Main.GetInstance().inputHandler.DoUnselect( false );
		// Saved after the state has moved to returning, so a reload sends the boat straight to
		// cleanup.
		Main.GetInstance().SavePlayerState();
	}

	/// <summary>
	/// Runs the same exit setup as FinishHarvest, then grants every reward in list order.
	/// </summary>
	void FinishAllHarvest()
	{
		if ( m_finishPick != null )
		{
			Util.DisableGameObject( m_finishPick.gameObject );
		}
		
		List<Vector3> wps = new List<Vector3>(){
			ec.isobody.position, GlobalVars.LeagueBoatEndingLoc };
		m_waypointer.AddAllWaypointsForPath( wps );
		
		m_speed = minSpeed;
		m_stateMachine.nextState = STATE_RETURNING;
		Main.GetInstance().UpdateEntity( ec );

		for (int rewardIndex = 0; rewardIndex < m_rewards.Count; ++rewardIndex)
		{
			KeyValuePair<TagEnum, FuzzedInt> reward = m_rewards[rewardIndex];

			if ( reward.Key == TagEnum.COLLECTIBLE )
			{
				for ( int i = 0; i < reward.Value.Get(ref leagueBoatCoefficients); i++ )
				{
					BgAnalysis.BackgroundAnalysis.recordItemSource = BgAnalysis.ChangeReason.LEAGUE_REWARD;
					Collectible.GiveRandomCollectible( true, ec );
				}
			} else if (Collectible.IsBelongCollectible(reward.Key)) {
				BgAnalysis.BackgroundAnalysis.recordItemSource = BgAnalysis.ChangeReason.LEAGUE_REWARD;
				Collectible.GiveCollectible(reward.Key, ec, true, true, reward.Value.Get(ref leagueBoatCoefficients));
			} else
			{
				ec.pm.SimAdd( reward.Key, reward.Value.Get(ref leagueBoatCoefficients) );
				// Resources are also added to the background statistics with no specific reason.
				BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(reward.Key, reward.Value.Get(ref leagueBoatCoefficients), BgAnalysis.GETRESON.NONE);
				QuestMgr.AddLifetimeStat( TagEnum.event_trade_good_collected, reward.Value.Get(ref leagueBoatCoefficients) );
				if ( reward.Key == TagEnum.GOLD )
				{
					Util.fireGoldParticles( ec, reward.Value.Get(ref leagueBoatCoefficients) );
				}
				else if ( reward.Key == TagEnum.FOOD ) 
				{
					Util.fireFruitParticles( ec, reward.Value.Get(ref leagueBoatCoefficients) );
				}
				else if ( reward.Key == TagEnum.OIL ) 
				{
					Util.fireOilParticles( ec, reward.Value.Get(ref leagueBoatCoefficients) );
				}
				string bubbleText = NumericFormatter.ToDelimitedString( reward.Value.Get(ref leagueBoatCoefficients) );
				bubbleText += UIMarkup.GetResourceTextIcon( reward.Key );
				ec.AddBubbleText( bubbleText );

				int playerCollected = ec.pm.GetTotalStat(reward.Key);
				int playerMax = ec.pm.GetTotalMaxStat(reward.Key);

				Analytics.Platform.EarnEvent( "harvest", "boat", "league",
					reward.Key, reward.Value.Get(ref leagueBoatCoefficients), 0, 0, 0,
					Tag.GetStringFromTag( ec.entityId ), 
					ec.GetLevel(), 0, 1, playerCollected, playerMax);
			}

			Analytics.GetEvent<LeagueEvent>().ClaimReward(reward.Key, reward.Value.Get(ref leagueBoatCoefficients));
		}
		
		Main.GetInstance().pm.SetLeagueBoatLastSpawnTime( Main.getTime() );
		
		Main.GetInstance().inputHandler.DoUnselect( false );
		Main.GetInstance().SavePlayerState();
	}

	/// <summary>
	/// Nothing runs away from peaceful home, so the boat pauses there.
	/// </summary>
	public void FixedUpdate()
	{
		if ( Main.GetInstance().IsAtPeacefulHome() )
		{
			// A player with no league (id below 0) loses the boat at once.
			if ( ec.pm.GetLeague().id < 0 )
			{
				DestroyMe();
			}
			else
			{
				m_stateMachine.Tick();
				if (m_stateMachine.currentState == STATE_ARRIVING || m_stateMachine.currentState == STATE_RETURNING)
				{
					if (m_stateMachine.currentState == STATE_ARRIVING)
					{
						float d = Vector3.Distance(GlobalVars.LeagueBoatStartingLoc, GlobalVars.LeagueBoatTargetLoc);
						float t = m_waypointer.GetDistanceTravelled();
						// percent is the fraction of the start-to-target distance still left. With
						// d = 10 and t = 7, percent is 0.3, below 0.4, so the speed drops 0.1 per
						// tick but never below 1.
						float percent = (d - t) / d;
						if (percent < 0.4f)
						{
							m_speed = Mathf.Max(1, m_speed - 0.1f);
						}
					} else if (m_stateMachine.currentState == STATE_RETURNING)
					{
						float d = Vector3.Distance(GlobalVars.LeagueBoatTargetLoc, GlobalVars.LeagueBoatEndingLoc);
						float t = m_waypointer.GetDistanceTravelled();
						float percent = (d - t) / d;
						// Accelerates 0.1 per tick from minSpeed up to the body's own speed. The
						// return distance is measured from the target location, not from the
						// boat's current position.
						m_speed = Mathf.Min(ec.isobody.speed, m_speed + 0.1f);
						// The fade starts once, when under 20% of the return distance remains.
						if (isFading < 1 && percent < .2f)
						{
							isFading = 1;
							ec.display.FadeOut(() => {
							});
						}
					}
					// Moves the boat along the queued waypoints at the ramped speed.
					m_waypointer.Update( ec, m_speed );
					ec.ChangeDisplayState( TagEnum.walk );
				}
			}
		}
	}

	/// <summary>
	/// Replaces any earlier rewards. If the league or division is out of range, it logs an error
	/// and leaves the list empty.
	/// </summary>
	public void GenerateLeagueRewards()
	{
		m_rewards = new List<KeyValuePair<TagEnum, FuzzedInt>>();

		m_leagueId = ec.pm.GetLeague().id;
		m_leagueDivision = ec.pm.GetLeague().division;

		if ( m_leagueId > -1
			 && m_leagueDivision > -1 
			 && m_leagueId < Main.gameConfig.leagues.Count
			 && m_leagueDivision < LeagueConfig.Get(m_leagueId).divisions.Count )
		{
			List<LeagueRewardConfig> potentialRewards = new List<LeagueRewardConfig>();

			foreach ( LeagueRewardConfig reward in LeagueConfig.Get(m_leagueId).GetDivision(m_leagueDivision).rewards )
			{
				// Only rewards whose minAge the player has reached enter the pool.
				if ( reward.minAge <= Main.GetInstance().pm.GetAge())
				{
					potentialRewards.Add( reward );
				}
			}
			
			// Draws without replacement, up to LeagueNumRewards entries, and stops early if the
			// pool runs out. With 5 eligible entries and 3 rewards, it picks 3 distinct entries.
			for ( int i = 0; i < GlobalVars.LeagueNumRewards && potentialRewards.Count > 0; i++ )
			{
				int choice = Util.RandomRange(0, potentialRewards.Count);
				TagEnum rewardKey = potentialRewards[choice].rewardKey;
				// The amount lies between the entry's min and max, both included.
				int rewardValue = Util.RandomRangeInclusive(potentialRewards[choice].min, potentialRewards[choice].max);

				switch(rewardKey)
				{
					case TagEnum.collectible_type1:
					case TagEnum.collectible_type2:
					case TagEnum.collectible_type3:
					case TagEnum.collectible_type4:
					case TagEnum.collectible_type5:
					case TagEnum.collectible_type6:
						// Trade-good collectibles add the player's bonus stat: a roll of 2 with
						// bonus 1 gives 3.
						rewardValue += Main.GetInstance().pm.GetTotalStat(TagEnum.TECH_LEAGUE_TRADEGOOD_CROWN_REWARDS_BONUS);
						break;
					default: break;
				}

				m_rewards.Add( new KeyValuePair<TagEnum, FuzzedInt>(rewardKey, FuzzedInt.Create(ref leagueBoatCoefficients, rewardValue)) );
				potentialRewards.RemoveAt( choice );
			}
		} else 
		{
			DBG.Log("Tried to generate rewards for an invalid league: " + m_leagueId + " division: " + m_leagueDivision, DBG.LogSeverity.ERROR);
		}
	}

	/// <summary>
	/// Saves nextState, the state the machine is headed to, plus the rewards as plain ints.
	/// </summary>
	public object GetSaveObject()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();

		dict[ "nextState" ] = m_stateMachine.nextState;
		dict[ "m_rewards" ] = Util.ConvertListTagFuzzedInt2ListTagInt(m_rewards, ref leagueBoatCoefficients);
		dict[ "id" ] = m_leagueId;
		dict[ "div" ] = m_leagueDivision;

		return dict;
	}

	/// <summary>
	/// Registers the UPDATE and ONMOVECOMPLETE handlers that carry the boat from idle to cleanup.
	/// </summary>
	public void InitOnceOnCreateNew()
	{
		m_stateMachine = new StateMachine2(5);
		// Idle lasts a single update: it moves to arriving and fades the boat in over 3 seconds.
		m_stateMachine.register(STATE_IDLE, (int) StateMachine2.EVENT.UPDATE, delegate() {
			m_stateMachine.nextState = STATE_ARRIVING;
			Main.GetInstance().UpdateEntity( ec );
			ec.display.FadeIn(()=>{}, 3f);
		});
		// Queues a path from the current position to the target at the body's full speed;
		// FixedUpdate then slows it near the end.
		m_stateMachine.register(STATE_ARRIVING, (int) StateMachine2.EVENT.UPDATE, delegate() {
			m_waypointer.AddAllWaypointsForPath(new List<Vector3>(){
				ec.isobody.position, GlobalVars.LeagueBoatTargetLoc});
			m_speed = ec.isobody.speed;
			ec.ChangeDisplayState( TagEnum.walk );
		});
		m_stateMachine.register(STATE_ARRIVING, (int) StateMachine2.EVENT.ONMOVECOMPLETE, delegate() {
			// Intermediate waypoints are ignored; the state only advances at the final
			// destination.
			if ( m_waypointer.IsFinalDestinationReached() )
			{
				ec.OnMoveComplete(true, true, true, true);

				m_stateMachine.nextState = STATE_READY_TO_TAP;
				Main.GetInstance().UpdateEntity( ec );
			}
		});
		m_stateMachine.register(STATE_READY_TO_TAP, (int) StateMachine2.EVENT.UPDATE, delegate() {
			ec.ChangeDisplayState( TagEnum.idle );
			
			EnsureFinishPick();
			Util.EnableGameObject( m_finishPick.gameObject );

			// Deferred one frame, after the idle display state is applied.
			Util.WaitForNextFrame( ()=>{ ec.isobody.MarkPositionSafeForPersistence(); } );
		});
		m_stateMachine.register(STATE_RETURNING, (int) StateMachine2.EVENT.UPDATE, delegate() {
			ec.ChangeDisplayState( TagEnum.walk );
		});
		m_stateMachine.register(STATE_RETURNING, (int) StateMachine2.EVENT.ONMOVECOMPLETE, delegate() {
			if ( m_waypointer.IsFinalDestinationReached() )
			{
				m_stateMachine.nextState = STATE_CLEANING_UP;
				Main.GetInstance().UpdateEntity( ec );
			}
		});
		// Reaching cleanup deletes the boat through ArrivedAtExit.
		m_stateMachine.register(STATE_CLEANING_UP, (int) StateMachine2.EVENT.UPDATE, delegate() {
			ArrivedAtExit();
		});
	}

	public void LoadObject( object obj )
	{
		Dictionary<string, object> dict = obj as Dictionary<string, object>;
		if ( dict != null )
		{
			// A boat saved while returning skips straight to cleanup on load instead of resuming
			// its trip.
			m_stateMachine.nextState = (int) dict["nextState"];
			if ( m_stateMachine.nextState == STATE_RETURNING )
			{
				m_stateMachine.nextState = STATE_CLEANING_UP;
			}
			else 
			{
				m_stateMachine.ReenterCurrentState();
			}
			m_rewards = new List<KeyValuePair<TagEnum, FuzzedInt>>();
			// If the entry is not an array of Key/Value dictionaries, the reward list stays empty.
			Dictionary<string, object>[] thingToCheck = dict[ "m_rewards" ] as Dictionary<string, object>[];
			if ( thingToCheck != null )
			{
				foreach ( Dictionary<string, object> reward in thingToCheck )
				{
                    // Keys are stored as tag strings and values as numbers, then wrapped again
                    // with the shared coefficients.
                    TagEnum key = Tag.GetTagFromString((string)reward["Key"]);
                    int val = Convert.ToInt32(reward["Value"]);
					m_rewards.Add( new KeyValuePair<TagEnum, FuzzedInt>(key, FuzzedInt.Create(ref leagueBoatCoefficients, val)) );
				}
			}

			// Saves without "id" fall back to the player's current league and division.
			if ( !dict.ContainsKey( "id" ) )
			{				
				Main main = Main.GetInstance();
				m_leagueId = main.pm.GetLeague().id;
				m_leagueDivision = main.pm.GetLeague().division;
			}
			else
			{
				m_leagueId = Convert.ToInt32( dict["id"] );
				m_leagueDivision = Convert.ToInt32( dict["div"] );
			}

			// A boat that was waiting to be tapped is snapped back to the target location.
			if ( m_stateMachine.nextState == STATE_READY_TO_TAP )
			{
				ec.isobody.ForcePosition2(GlobalVars.LeagueBoatTargetLoc);
			}
		}
	}

	/// <summary>
	/// The boat is hidden whenever the player is not at peaceful home.
	/// </summary>
	public void OnAddedToSimulation()
	{
		if ( !Main.GetInstance().IsAtPeacefulHome() )
		{
			ec.display.Hide();
		}
		else
		{
			ec.display.Show();
		}
	}

	/// <summary>
	/// Returns to idle and clears the fade flag and league ids; m_rewards is left as it is.
	/// </summary>
	public void Reset()
	{
		m_stateMachine.currentState = m_stateMachine.nextState = STATE_IDLE;
		m_stateMachine.ReenterCurrentState();

		isFading = 0;
		m_leagueId = -1;
		m_leagueDivision = -1;
	}

	public bool ShouldHarvestOnTap()
	{
		return ( m_stateMachine.currentState == STATE_READY_TO_TAP );
	}
}
