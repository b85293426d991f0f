/*
 * Manages the small defender entities garrisoned on a building. It creates them from per-level
 * placement configs and the owner's stats, and parents them under the owner's display. It returns
 * them to the entity pool when the owner leaves the simulation, is killed or starts upgrading.
 * OnAddedToSimulation must run first, because it allocates the defender list that the other
 * methods use. Each fixed update turns the defenders toward the current target, or toward random
 * edge points every few seconds when there is none, and FireProjectile sets one randomly chosen
 * defender to its attack state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarrisonedDefenderHelper : IHelper {
	private bool				m_pauseUpdates = false;
	/// <summary>
	/// Index into m_defenders of the defender last chosen to attack; ChangeDefenderDirections
	/// leaves that one out of the idle reset.
	/// </summary>
	private int					m_attackerIndex = 0;
	/// <summary>
	/// Counts the defenders added, and is also the index of the placement config that the next
	/// CreateGarrisonedDefender call uses.
	/// </summary>
	private int					m_defendersCreated = 0;
	/// <summary>
	/// Counts generals created outside the hero plaza branch, and indexes the next general to take
	/// from the active list.
	/// </summary>
	private int					m_generalsCreated = 0;
	private List<EntityController>		m_defenders = null;
	private double				m_lastMoveTime = 0.0f;
	/// <summary>
	/// Seconds between random re-facings when there is no target.
	/// </summary>
	private double				m_moveCooldown = 5.0f;
	private int					m_maxDefenders = 0;
	private int					m_defenderLevel = 0;
	private IsoBody				m_target = null;
	private EntityController	ec;

	public GarrisonedDefenderHelper(EntityController ec) {
		this.ec = ec;
	}

	public void FixedUpdate() {
		if ( m_pauseUpdates == false && m_defenders != null ) {
			if ( m_target != null ) {
				// The direction is measured from the owner's position, so every defender faces the
				// same way rather than aiming individually.
				ChangeDefenderDirections( m_target.position - ec.isobody.position );
			} else if ( Main.getTime() - m_lastMoveTime > m_moveCooldown ) {
				ChangeDefenderDirectionsRandom();
				m_lastMoveTime = Main.getTime();
			}
		}
	}

	public void OnLevelUp() {
		if ( m_defenders != null ) {
			SetDefenderLevel();
			SetMaxDefenders();

			// create new defenders
			int max = MaxDefenders();
			// Starting at m_defendersCreated only fills missing slots, e.g. 2 created and a new
			// max of 4 makes two calls; if a general slot returns early, the count does not move
			// and the next call retries that same config index.
			for ( int i = m_defendersCreated; i < max; i ++ ) {
				CreateGarrisonedDefender();
			}

			// set the position of the defenders based on cfg
			int index = 0;
			List<EntityPlacementConfig> list = GetListForLevel();
			// Existing defenders are moved to the offsets of the newly chosen level list, index by
			// index; config entries beyond the current defender count are skipped.
			if ( list != null ) {
				foreach ( EntityPlacementConfig cfg in list ) {
					if ( m_defenders.Count > index ) {
						// Resetting to the parent's origin before ForcePosition follows the same
						// order as CreateGarrisonedDefender.
						m_defenders[ index ].transform.localPosition = Vector3.zero;
						m_defenders[ index ].ForcePosition( new Vector3( cfg.xOffset, cfg.yOffset, cfg.zOffset ) );
						m_defenders[ index ].display.UpdateShadowPosition();
					}
					index ++;
				}
			}				

			// move the defenders
			IdleDefenders();
		}
	}

	public void OnAddedToSimulation() {
		m_target = null;
		m_pauseUpdates = false;
		m_defendersCreated = 0;
		m_generalsCreated = 0;
		m_attackerIndex = 0;
		// Starting the cooldown here delays the first random re-facing by m_moveCooldown seconds.
		m_lastMoveTime = Main.getTime();
		m_defenders = new List<EntityController>();
		SetDefenderLevel();
		SetMaxDefenders();

		// No defenders are made while the owner is upgrading; CancelUpgrade creates them later.
		if ( !this.ec.IsUpgrading() ) {
			int max = MaxDefenders();
			for ( int i = m_defendersCreated; i < max; i ++ ) {
				CreateGarrisonedDefender();
			}

			IdleDefenders();
		}
	}

	public void OnRemovedFromSimulation() {
		if ( null != m_defenders ) {
			foreach ( EntityController ec in m_defenders ) {
				ec.transform.parent = null;
				ec.gameObject.SetActive( false );
				// Defenders are detached, deactivated and handed to the entity pool under their
				// entity id rather than destroyed.
				GameObjectFactory.AddToEntityPool( ec.entityId, ec );
			}
			m_defenders.Clear();
		}
		m_defendersCreated = 0;
		m_generalsCreated = 0;
	}

	public void OnKilled() {
		OnRemovedFromSimulation();
	}

	public void OnMoveStart() {
		HideDefenders();
	}

	public void OnMoveComplete() {
		ShowDefenders();
	}

	public void HideDefenders() {
		if ( null != m_defenders ) {
			foreach ( EntityController ec in m_defenders ) {
				ec.display.Hide();
			}
		}
	}

	public void ShowDefenders() {
		if ( null != m_defenders ) {
			foreach ( EntityController ec in m_defenders ) {
				ec.display.Show();
			}
		}
	}

	public void SetTarget( EntityController target ) {
		if ( null != target ) {
			m_target = target.isobody;
		} else {
			m_target = null;
		}
	}

	public Vector3 FireProjectile() {
		if ( m_defendersCreated > 0 ) {
			// The upper bound is the defender count minus the general count, so with 5 defenders
			// of which 2 are generals, only indices below 3 can be drawn.
			m_attackerIndex = Util.RandomRangeForBattle( 0, m_defendersCreated - m_generalsCreated );
			ChangeRandomDefenderState( TagEnum.attack );
			// The chosen defender's position is added to the owner's, treating it as an offset
			// from the owner as set from the placement config.
			return ( m_defenders[ m_attackerIndex ].isobody.position + ec.isobody.position );
		}
		return Vector3.zero;
	}

	public void UpdateGeneralLevels() {
		// Requires OnAddedToSimulation to have run, since m_defenders is null before that.
		foreach ( EntityController ec in m_defenders ) {
			if ( Util.IsGeneral( ec.entityId ) ) {
				ec.display.ShowGeneralLevel( ec.pm.GetTroopLevel( ec.entityId ) );
			}
		}
	}

	/// <summary>
	/// Counterpart to StartUpgrade, which pooled every defender; it refills up to the stored max
	/// without re-reading stats.
	/// </summary>
	public void CancelUpgrade() {
		// create new defenders
		int max = MaxDefenders();
		for ( int i = m_defendersCreated; i < max; i ++ ) {
			CreateGarrisonedDefender();
		}

		// move the defenders
		IdleDefenders();
	}

	public void StartUpgrade() {
		OnRemovedFromSimulation();
	}

	private void ChangeDefenderDirections( Vector3 direction ) {
		for ( int i = 0; i < m_defendersCreated; i ++ ) {
			EntityController dec = m_defenders[ i ];
			dec.ForceDirection( direction );

			// if it's not an attacker, change its state to the idle state
			if ( m_attackerIndex != i ) {
				if ( dec.HasTag( TagEnum.general ) ) {
					// On the hero plaza, generals idle with the plain idle state and TagEnum.se;
					// elsewhere they use idle_castle with TagEnum.n.
					if ( this.ec.entityId == TagEnum.hero_plaza ) {
						dec.ChangeDisplayState( TagEnum.idle, TagEnum.se );
					} else {
						dec.ChangeDisplayState( TagEnum.idle_castle, TagEnum.n );
					}
				} else {
					dec.ChangeDisplayState( TagEnum.idle, TagEnum.n );
				}
			}
		}
	}

	private void ChangeDefenderDirectionsRandom() {
		foreach ( EntityController ec in m_defenders ) {
			if ( ec.HasTag( TagEnum.general ) ) {
				if ( this.ec.entityId == TagEnum.hero_plaza ) {
					ec.ChangeDisplayState( TagEnum.idle, TagEnum.se );
				} else {
					ec.ChangeDisplayState( TagEnum.idle_castle, TagEnum.n );
				}
			} else {
				// Each non-general gets its own random edge point, and its direction points from
				// that point toward the owner.
				Vector3 pos = Util.GetRandomPointOnPlayableEdge();
				ec.isobody.direction = this.ec.isobody.position - pos;
				ec.ChangeDisplayState( TagEnum.idle, TagEnum.n );
			}
		}
	}

	private void ChangeRandomDefenderState( TagEnum action ) {
		// Skips the state change when the stored index is not below the created count.
		if ( m_defendersCreated > m_attackerIndex ) {
			m_defenders[ m_attackerIndex ].ChangeDisplayState( action, TagEnum.n );
		}
	}

	private void IdleDefenders() {
		foreach ( EntityController ec in m_defenders ) {
			if ( ec.HasTag( TagEnum.general ) ) {
				if ( this.ec.entityId == TagEnum.hero_plaza ) {
					ec.ChangeDisplayState( TagEnum.idle, TagEnum.se );
				} else {
					ec.ChangeDisplayState( TagEnum.idle_castle, TagEnum.n );
				}
			} else {
				ec.ChangeDisplayState( TagEnum.idle, TagEnum.n );
			}
		}
	}

	public void CreateGarrisonedDefender() {
		if ( m_defendersCreated < m_maxDefenders ) {
			// The placement entry at the current count decides this slot's type and offset; this
			// needs a placement list for the owner's level with at least m_maxDefenders entries.
			EntityPlacementConfig cfg = GetListForLevel()[ m_defendersCreated ];

			// create by type
			EntityController ec;
			if ( cfg.type == TagEnum.general ) {
				if ( this.ec.entityId == TagEnum.hero_plaza ) {
					List<TagEnum> list = this.ec.GetActiveGenerals();
					// On the hero plaza only the first active general is used, and only at the
					// peaceful home; this branch does not advance m_generalsCreated.
					if ( list.Count < 1 || list[ 0 ] == TagEnum.none || !Main.GetInstance().IsAtPeacefulHome() ) {
						return; // cant build heroes if peace is over
					}
					ec = GameObjectFactory.CreateEntityByConfig( list[0], this.ec.pm ) as EntityController;
					ec.SetLevel( this.ec.pm.GetTroopLevel( list[0] ) );
					ec.ChangeDisplayState( TagEnum.idle, TagEnum.se );
					ec.display.HideGeneralGlow();
				} else {
					List<TagEnum> list = this.ec.GetActiveGenerals();

					// if world war is on, use the generals from world war
					if ( GlobalVars.worldWarEnabled ) {
						if ( !Main.GetInstance().IsAtPeacefulHome() ) {
							if ( Main.GetInstance().battleMgr.IsWorldWar() ) {
								list = this.ec.GetWorldWarGenerals();
							}
						}
					}

					// Generals are taken in list order; once every listed general is placed,
					// further general slots stay empty.
					if ( list.Count > 0 && m_generalsCreated < list.Count ) {
						TagEnum entityId = list[ m_generalsCreated ];
						ec = GameObjectFactory.CreateEntityByConfig( entityId, this.ec.pm ) as EntityController;
						ec.SetLevel( this.ec.pm.GetTroopLevel( entityId ) );
						ec.ChangeDisplayState( TagEnum.idle_castle, TagEnum.n );
						m_generalsCreated++;
					} else {
						return; // dont create if no current general (for ai)
					}
				}
				ec.display.ShowGeneralLevel( ec.pm.GetTroopLevel( ec.entityId ) );
			} else {
				ec = GameObjectFactory.CreateEntityByConfig( cfg.type, this.ec.pm ) as EntityController;
				ec.SetLevel( GetDefenderLevel() );
			}

			// set parent and position
			Util.Parent( ec.gameObject, this.ec.display.display );
			ec.transform.localPosition = Vector3.zero;
			// At the peaceful home defenders get the good-guy color; elsewhere they get the
			// bad-guy color.
			if (Main.GetInstance().IsAtPeacefulHome()) {
				ec.SetEntityColor(GlobalVars.GoodGuyColor);
			} else {
				ec.SetEntityColor(GlobalVars.BadGuyColor);
			}

			ec.gameObject.SetActive( true );
			// The defender runs its own add and remove hooks, then is activated again so it stays
			// visible under the owner.
			ec.OnAddedToSimulation();
			ec.OnRemovedFromSimulation();
			ec.gameObject.SetActive( true );

			m_defenders.Add( ec );

			// tranform the entity
			ec.transform.localPosition = Vector3.zero;
			ec.ForcePosition( new Vector3( cfg.xOffset, cfg.yOffset, cfg.zOffset ) );
			ec.display.UpdateShadowPosition();

			m_defendersCreated++;
		}
	}

	public void RemoveAllGenerals() {
		if ( null != m_defenders ) {
			EntityController ecToRemove = null;
			List<EntityController> myDefenders = new List<EntityController>( m_defenders );
			// The loop iterates over a copy because entries are removed from m_defenders inside
			// it; both counters drop by one for each general removed.
			foreach ( EntityController ec in myDefenders ) {
				if ( ec.HasTag( TagEnum.general ) ) {
					ecToRemove = ec;
				}

				if ( null != ecToRemove ) {
					m_defenders.Remove( ecToRemove );
					m_defendersCreated--;
					m_generalsCreated--;
					ecToRemove.transform.parent = null;
					Main.GetInstance().RemoveFromSimulation( ecToRemove );
					ecToRemove = null;
				}
			}
		}
	}

	public void RemoveGeneral( TagEnum key ) {
		if ( null != m_defenders ) {
			EntityController ecToRemove = null;
			List<EntityController> myDefenders = new List<EntityController>( m_defenders );
			bool removedGeneral = false;
			foreach ( EntityController ec in myDefenders ) {
				// Every defender whose entity id matches the key is removed, so duplicates of the
				// same general all go.
				if ( ec.entityId == key ) {
					ecToRemove = ec;
				}

				if ( null != ecToRemove ) {
					m_defenders.Remove( ecToRemove );
					m_defendersCreated--;
					m_generalsCreated--;
					ecToRemove.transform.parent = null;
					Main.GetInstance().RemoveFromSimulation( ecToRemove );
					ecToRemove = null;
					removedGeneral = true;
				}
			}

			// if we have more generals, remove them all and start fresh
			// they may have leveled up 
			if ( removedGeneral && m_generalsCreated > 0 ) {
				RemoveAllGenerals();
				CreateGarrisonedDefender();
			}
		}
	}

	private int MaxDefenders() {
		return m_maxDefenders;
	}

	private int GetDefenderLevel() {
		return m_defenderLevel;
	}

	private void SetMaxDefenders() {
		// Both the limit and the level come from the owner's current stats, so each call picks up
		// stat changes.
		m_maxDefenders = ec.GetStats().Get( TagEnum.garrisoned_number );
	}

	/// <summary>
	/// Level changes are pushed to existing non-general defenders; generals keep their troop level.
	/// </summary>
	private void SetDefenderLevel() {
		m_defenderLevel = ec.GetStats().Get( TagEnum.garrisoned_level );
		if ( null != m_defenders ) {
			foreach ( EntityController ec in m_defenders ) {
				if ( !ec.HasTag( TagEnum.general ) ) {
					ec.SetLevel( m_defenderLevel );
				}
			}
		}
	}

	private List<EntityPlacementConfig> GetListForLevel() {
		// Walks down from the owner's level to the nearest level with placements, e.g. configs for
		// levels 1 and 4 give the level 1 list at level 3; returns null when no level from the
		// owner's down to 1 has an entry.
		for ( int i = ec.GetLevel(); i > 0; i -- ) {
			if ( Config().placements.ContainsKey( i ) ) {
				return Config().placements[ i ];
			}
		}
		return null;
	}

	public GarrisonedDefenderHelperConfig Config() {
		return ec.c.garrisonedDefenderHelperConfig;
	}
}
