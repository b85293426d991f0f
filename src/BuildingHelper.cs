/*
 * Tracks a building entity's hit points, death and burning, and builds its info-bar rows. Health
 * is kept in a FuzzedInt that is read and written only through the m_health property and the
 * shared static buildingCoefficients. UpdateHealth carries all damage and healing: it flags the
 * change for FixedUpdate, spots the step from positive to zero-or-less that means death, and
 * starts or stops fire. The state machine built in InitOnceOnCreateNew sees the dead flag on its
 * next FixedUpdate tick and moves to destroyed. Max health is recomputed on every GetMaxHealth
 * call from the entity's stats, tags, tech bonuses and nearby boosting towers, and that call also
 * sets isBoosted for the info bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildingHelper : IHelper
{

   /// <summary>
   /// Creates the health storage with the shared coefficients. The static constructor has already
   /// filled buildingCoefficients before this runs, because C# runs a static constructor before the
   /// first instance is built.
   /// </summary>
   public BuildingHelper(EntityController ec)
   {
      m_fuzzedHealth = FuzzedInt.Create(ref buildingCoefficients, 0);
      this.ec = ec;
      this.m_health = 0; // above variable initialized to 0 so this
      // wasn't really spelled out but dev added it
      // now we need to spell it out for the fuzzer to initialized correctly.
      // for this helper call
   }

   const int FAKE_RANDOM = 123456789;       // it doesn't matter what value it has
   const uint COUNT_XOR1 = 609622700;       // some value based on the hash of our script
   const uint COUNT_XOR2 = 3195224549;      // another value based on the hash of our script
   public static FuzzingCoefficients buildingCoefficients;

   /// <summary>
   /// Fills the one coefficient set that every BuildingHelper instance passes by ref to
   /// FuzzedInt.Create, Get and Set. All buildings therefore share these values.
   /// </summary>
   static BuildingHelper()
   {
      FuzzingCoefficients c = new FuzzingCoefficients();
      c.random = FAKE_RANDOM;
      c.xor1 = COUNT_XOR1;
      c.xor2 = COUNT_XOR2;
      buildingCoefficients = c;
   }

   /// <summary>
   /// Despite the name, this holds the Main.getTime() timestamp of the last health change that
   /// FixedUpdate saw while the building burned. It is not a duration.
   /// </summary>
   private double m_timeSinceHealthChange;
   /// <summary>
   /// Set by UpdateHealth and FillHealth, and cleared by FixedUpdate once it has taken the new
   /// timestamp. Any health change during burning therefore restarts the fire-dissipate countdown.
   /// </summary>
   private bool m_healthUpdated;
   StateMachine2 m_stateMachine;
   bool m_dead;
   EntityController ec;
   bool m_onFire = false;
   /// <summary>
   /// Written only by GetMaxHealth when a boosting tower in range adds a positive boost.
   /// FillInfoBarDataList reads it to colour the hitpoint title, so it shows the result of the
   /// latest max-health computation.
   /// </summary>
   bool isBoosted = false;
   bool isPlayingFireAudio = false;
   private FuzzedInt m_fuzzedHealth;
   private bool m_roadBuffMode = false;

   public static int STATE_IDLE = 1;
   public static int STATE_DESTROYED = 2;
   public static int STATE_CLEANING_UP = 3;
   /// <summary>
   /// Fraction of max health below which a damaged building starts burning. For example, with a max
   /// of 1000, health 799 ignites and health 800 does not.
   /// </summary>
   public static float FIRE_HEALTH = 0.8f;
   public static float FIRE_DISSIPATE_TIME = 10; // seconds

   /// <summary>
   /// Must run before Reset, which uses m_stateMachine without a null check. FixedUpdate skips
   /// ticking until the machine exists.
   /// </summary>
   public void InitOnceOnCreateNew()
   {
      IsoBody m_isoBody = ec.isobody;

      m_stateMachine = new StateMachine2(3);

      // The idle handler polls IsDead on each tick. A dead building goes to destroyed and plays
      // the destruction particle at its screen position, unless the entity is regenerating. In
      // that case the dead flag is cleared and it stays idle.
      m_stateMachine.register(STATE_IDLE, STATE_DESTROYED, () =>
         {
            if (IsDead())
            {
               if (! ec.IsRegenerating())
               {
                  m_stateMachine.nextState = STATE_DESTROYED;
                  Main.GetInstance().ParticleDestruction(IsoTransform.iso2Screen(m_isoBody.position), m_isoBody.box.x);
               }
               else
               {
                  // We reset some stuff so it does not die.

                  this.m_dead = false;
                  m_stateMachine.nextState = STATE_IDLE;
               }
            }
         }
      );

      // Destroyed has no behaviour, so the building stays there until Reset forces the state back
      // to idle.
      m_stateMachine.register(STATE_DESTROYED, 0, () =>
         {
            // do nothing
         }
      );
   }

   /// <summary>
   /// Tells every citizen working on this building to wait while it is being moved. OnMoveComplete
   /// later sends them back to it.
   /// </summary>
   public void OnMoveStart()
   {
      var citizens = Main.GetInstance().citizenManager.GetCitizensOnJob(ec);
      if (citizens.Count > 0)
      {
         foreach (var citizen in citizens)
         {
            citizen.WaitWhileJobTargetMoving();
         }
      }
   }

   /// <summary>
   /// Rechecks the current world's town hall connections, since moving a building can change road
   /// links. The entity is saved only when asked and no building purchase is in progress.
   /// Afterwards the citizens on this job rush to the new position.
   /// </summary>
   public void OnMoveComplete(bool saveEntity, bool showMessages = true)
   {
      var townHallEc = Util.GetCurrentWorldTownHall();

      if(townHallEc != null)
      {
         townHallEc.CheckTownHallConnections(showMessages);
      }

      if (saveEntity && !GlobalVars.isPurchasingBuilding)
      {
         Main.GetInstance().UpdateEntity(ec);
      }

      var citizens = Main.GetInstance().citizenManager.GetCitizensOnJob(ec);
      if (citizens.Count > 0)
      {
         foreach (var citizen in citizens)
         {
            citizen.RushToMovedJobTarget();
         }
      }
   }

   /// <summary>
   /// The state machine ticks every frame. The fire block runs only while burning and when the
   /// building is dead, is a wall, or is at the peaceful home. On such a frame it either takes the
   /// timestamp of a pending health change, stops the fire once FIRE_DISSIPATE_TIME seconds have
   /// passed with no change, or starts the fire sound if it is not already playing.
   /// </summary>
   public void FixedUpdate()
   {
      if (m_stateMachine != null) m_stateMachine.Tick();

      if (m_onFire)
      {
         if (IsDead() || ec.IsWall() || Main.GetInstance().IsAtPeacefulHome())
         {
            if (m_healthUpdated)
            {
               m_timeSinceHealthChange = Main.getTime();// store updatedTime if buildingdead
               m_healthUpdated = false;
            }
            else if (m_timeSinceHealthChange + FIRE_DISSIPATE_TIME < Main.getTime())
            {
               StopFire();
            }
            else if (!isPlayingFireAudio)
            {
               isPlayingFireAudio = AudioMgr.Play(TagEnum.building, AudioClipAction.OnFire);
            }
         }
      }
   }

   /// <summary>
   /// Puts out the fire, clears death and forces both current and next state to idle. The
   /// zero-delta UpdateHealth adds no health and cannot cause a death transition. It only raises
   /// m_healthUpdated and runs the tutorial check, so health is not restored here.
   /// </summary>
   public void Reset()
   {
      StopFire();
      m_dead = false;
      m_stateMachine.nextState = m_stateMachine.currentState = STATE_IDLE;
      UpdateHealth(0, false);
   }

   // Mathf.Max(m_health, 0), don't return value less than zero to avoid there is strange sound effect of death when victory empire
   public float GetHealth()
   {
      return Mathf.Max(m_health, 0);
   }

   /// <summary>
   /// The time argument is not read. The m_roadBuffMode flag stops the particle from being started
   /// twice. A hidden display starts nothing and leaves the flag clear.
   /// </summary>
   public void StartRoadBuffMode(float time)
   {
      if (!m_roadBuffMode && !ec.display.IsHidden())
      {
         // Town halls and roads get the diamond marker and all other buildings the circle.
         // EndRoadBuffMode makes the same choice so it stops the same particle.
         var effectId = Tag.HasTag(ec, TagEnum.town_hall) || Tag.HasTag(ec, TagEnum.road) ? TagEnum.road_marker_diamond : TagEnum.road_marker_circle;
         ParticleEffectsMgr.instance.PlayBuffParticle(effectId, ec);
         m_roadBuffMode = true;
      }
   }

   /// <summary>
   /// Does nothing unless the buff mode was started, so it can be called freely on removal.
   /// </summary>
   public void EndRoadBuffMode()
   {
      if(m_roadBuffMode)
      {
         m_roadBuffMode = false;
         var effectId = Tag.HasTag(ec, TagEnum.town_hall) || Tag.HasTag(ec, TagEnum.road) ? TagEnum.road_marker_diamond : TagEnum.road_marker_circle;
         ParticleEffectsMgr.instance.StopLoopedParticle(effectId, ec);
      }
   }

   /// <summary>
   /// Fills the list in this order: the hitpoint row for anything but roads and traps, then oil or
   /// air barracks troop bonuses and the matching wonder bonus. At the peaceful home it first
   /// refills health to max, so the bar shows a full building there.
   /// </summary>
   public void FillInfoBarDataList(List<InfoBarData> infoBarDataList)
   {
      if (Main.GetInstance().IsAtPeacefulHome())
      {
         if (m_health != GetMaxHealth())
         {
            FillHealth();
         }
      }

      if (!ec.GetTagComponent().HasTag(TagEnum.road) &&
          !ec.GetTagComponent().HasTag(TagEnum.trap))
      {
         InfoBarData barDataHealth;

         barDataHealth = new InfoBarData();
         barDataHealth.max = ec.GetMaxHealth();
         barDataHealth.current = ec.GetHealth();
         barDataHealth.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints");
         if (isBoosted)
         {
            // A boosted building shows its current health wrapped in the bonus colour markup.
            barDataHealth.title = UIMarkup.bonusColor + NumericFormatter.ToDelimitedString(barDataHealth.current) + UIMarkup.endMarkup;
         }
         else
         {
            barDataHealth.title = NumericFormatter.ToDelimitedString(barDataHealth.current);
         }
         barDataHealth.spriteId = "icon_action_hitpoints";

         infoBarDataList.Add(barDataHealth);
      }

      if (ec.GetTagComponent().HasTag(TagEnum.oil_barracks))
      {
         // Current-level amounts of the factory troop bonuses. Each gets its own row only when
         // positive.
         var ucHealthBonus = ec.GetCurrentLevelAmount(TagEnum.FACTORY_TROOP_HEALTH_BONUS);
         var ucAttackBonus = ec.GetCurrentLevelAmount(TagEnum.FACTORY_TROOP_ATTACK_BONUS);

         if (ucHealthBonus > 0)
         {
            var barDataHealthBonus = new InfoBarData();

            barDataHealthBonus.spriteId = "icon_action_hitpoints";
            barDataHealthBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_factory_health_bonus");
            barDataHealthBonus.title = "+" + NumericFormatter.ToDelimitedString(ucHealthBonus) + "%";

            infoBarDataList.Add(barDataHealthBonus);
         }
         if (ucAttackBonus > 0)
         {
            var barDataAttackBonus = new InfoBarData();

            barDataAttackBonus.spriteId = "icon_action_dps";
            barDataAttackBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_factory_attack_bonus");
            barDataAttackBonus.title = "+" + NumericFormatter.ToDelimitedString(ucAttackBonus) + "%";

            infoBarDataList.Add(barDataAttackBonus);
         }


         // The Brandenburg Gate row appears only when that wonder exists and is constructed. The
         // loop keeps the amount of the last FACTORY_TROOP_ATTACK_BONUS entry in its player-stat
         // bonuses.
         var brandenGate = Main.GetInstance().tagQuery.GetOne(TagEnum.wonder_brandenberg_gate);
         if (brandenGate != null && brandenGate.IsConstructed())
         {
            var wonderAttackBonus = 0;

            var bonuses = EntityConfig.Get(TagEnum.wonder_brandenberg_gate).wonderHelperConfig.wonderBonuses[TagEnum.wonder_player_stat];
            foreach (var bonus in bonuses)
            {
               if (bonus.key == TagEnum.FACTORY_TROOP_ATTACK_BONUS)
               {
                  wonderAttackBonus = bonus.amount;
               }
            }
            // A zero or missing wonder bonus adds no row.
            if (wonderAttackBonus > 0)
            {
               {
                  var barDataAttackBonus = new InfoBarData();

                  barDataAttackBonus.spriteId = "icon_action_dps";
                  barDataAttackBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_brandenburg_gate_attack_bonus");
                  barDataAttackBonus.title = "+" + NumericFormatter.ToDelimitedString(wonderAttackBonus) + "%";

                  infoBarDataList.Add(barDataAttackBonus);
               }
            }
         }
      }

      // Mirrors the oil barracks block for air barracks, using the airstrip bonus tags and the
      // Statue of Liberty wonder.
      if (ec.GetTagComponent().HasTag(TagEnum.air_barracks))
      {
         var ucHealthBonus = ec.GetCurrentLevelAmount(TagEnum.AIRSTRIP_TROOP_HEALTH_BONUS);
         var ucAttackBonus = ec.GetCurrentLevelAmount(TagEnum.AIRSTRIP_TROOP_ATTACK_BONUS);

         if (ucHealthBonus > 0)
         {
            var barDataHealthBonus = new InfoBarData();

            barDataHealthBonus.spriteId = "icon_action_hitpoints";
            barDataHealthBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_airstrip_health_bonus");
            barDataHealthBonus.title = "+" + NumericFormatter.ToDelimitedString(ucHealthBonus) + "%";

            infoBarDataList.Add(barDataHealthBonus);
         }
         if (ucAttackBonus > 0)
         {
            var barDataAttackBonus = new InfoBarData();

            barDataAttackBonus.spriteId = "icon_action_dps";
            barDataAttackBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_airstrip_attack_bonus");
            barDataAttackBonus.title = "+" + NumericFormatter.ToDelimitedString(ucAttackBonus) + "%";

            infoBarDataList.Add(barDataAttackBonus);
         }

         var liberty = Main.GetInstance().tagQuery.GetOne(TagEnum.wonder_statue_of_liberty);
         if (liberty != null && liberty.IsConstructed())
         {
            var wonderAttackBonus = 0;

            // As with the gate, the last AIRSTRIP_TROOP_ATTACK_BONUS entry in the wonder's
            // player-stat list wins.
            var bonuses = EntityConfig.Get(TagEnum.wonder_statue_of_liberty).wonderHelperConfig.wonderBonuses[TagEnum.wonder_player_stat];
            foreach (var bonus in bonuses)
            {
               if (bonus.key == TagEnum.AIRSTRIP_TROOP_ATTACK_BONUS)
               {
                  wonderAttackBonus = bonus.amount;
               }
            }
            if (wonderAttackBonus > 0)
            {
               {
                  var barDataAttackBonus = new InfoBarData();

                  barDataAttackBonus.spriteId = "icon_action_dps";
                  barDataAttackBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_statue_liberty_attack_bonus");
                  barDataAttackBonus.title = "+" + NumericFormatter.ToDelimitedString(wonderAttackBonus) + "%";

                  infoBarDataList.Add(barDataAttackBonus);
               }
            }
         }
      }
   }

   /// <summary>
   /// Builds the upgrade-preview rows. The bar's max is the max-level health, and its current value
   /// is present health. Bonus rows show next-level amounts, and no wonder rows are added here.
   /// </summary>
   public void FillNextLevelDataList(List<InfoBarData> infoBarDataList)
   {
      if (!ec.GetTagComponent().HasTag(TagEnum.road) &&
          !ec.GetTagComponent().HasTag(TagEnum.trap))
      {
         InfoBarData barDataHealth;

         barDataHealth = new InfoBarData();
         barDataHealth.max = ec.GetMaxLevelAmount(TagEnum.HEALTH);
         barDataHealth.current = ec.GetHealth();
         barDataHealth.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_hitpoints");
         barDataHealth.title = NumericFormatter.ToDelimitedString(barDataHealth.current);

         // The next-level health gain is shown as a changed amount only when positive, so
         // buildings that gain nothing show a plain bar.
         var healthDelta = ec.GetNextLevelAmount(TagEnum.HEALTH);

         if (healthDelta > 0)
         {
            barDataHealth.changedAmount = NumericFormatter.ToDelimitedString(healthDelta);
         }

         barDataHealth.spriteId = "icon_action_hitpoints";

         infoBarDataList.Add(barDataHealth);
      }

      if (ec.GetTagComponent().HasTag(TagEnum.oil_barracks))
      {
         var ucHealthBonus = ec.GetNextLevelAmount(TagEnum.FACTORY_TROOP_HEALTH_BONUS);
         var ucAttackBonus = ec.GetNextLevelAmount(TagEnum.FACTORY_TROOP_ATTACK_BONUS);

         if (ucHealthBonus > 0)
         {
            var barDataHealthBonus = new InfoBarData();

            barDataHealthBonus.spriteId = "icon_action_hitpoints";
            barDataHealthBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_factory_health_bonus");
            barDataHealthBonus.title = "+" + NumericFormatter.ToDelimitedString(ucHealthBonus) + "%";

            infoBarDataList.Add(barDataHealthBonus);
         }
         if (ucAttackBonus > 0)
         {
            var barDataAttackBonus = new InfoBarData();

            barDataAttackBonus.spriteId = "icon_action_dps";
            barDataAttackBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_factory_attack_bonus");
            barDataAttackBonus.title = "+" + NumericFormatter.ToDelimitedString(ucAttackBonus) + "%";

            infoBarDataList.Add(barDataAttackBonus);
         }
      }

      if (ec.GetTagComponent().HasTag(TagEnum.air_barracks))
      {
         var ucHealthBonus = ec.GetNextLevelAmount(TagEnum.AIRSTRIP_TROOP_HEALTH_BONUS);
         var ucAttackBonus = ec.GetNextLevelAmount(TagEnum.AIRSTRIP_TROOP_ATTACK_BONUS);

         if (ucHealthBonus > 0)
         {
            var barDataHealthBonus = new InfoBarData();

            barDataHealthBonus.spriteId = "icon_action_hitpoints";
            barDataHealthBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_airstrip_health_bonus");
            barDataHealthBonus.title = "+" + NumericFormatter.ToDelimitedString(ucHealthBonus) + "%";

            infoBarDataList.Add(barDataHealthBonus);
         }
         if (ucAttackBonus > 0)
         {
            var barDataAttackBonus = new InfoBarData();

            barDataAttackBonus.spriteId = "icon_action_dps";
            barDataAttackBonus.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_airstrip_attack_bonus");
            barDataAttackBonus.title = "+" + NumericFormatter.ToDelimitedString(ucAttackBonus) + "%";

            infoBarDataList.Add(barDataAttackBonus);
         }
      }
   }

   public bool CanBeAttacked()
   {
      return !IsDead();
   }

   public bool CanBeSelected()
   {
      return true;
   }

   /// <summary>
   /// Clears both looping effects so no fire or road-marker particle or sound outlives the building
   /// in the simulation.
   /// </summary>
   public void OnRemovedFromSimulation()
   {
      StopFire();
      EndRoadBuffMode();
   }

   public BuildingHelperConfig Config()
   {
      return ec.c.buildingHelperConfig;
   }

   /// <summary>
   /// Citizen homes take health from GlobalVars by age, with estate houses using their own table.
   /// All other buildings index their config list by age minus one, so age 1 reads the first entry.
   /// </summary>
   int m_configMaxHealth {
      get
      {
         if (ec.HasTag(TagEnum.citizen_home))
         {
            if (ec.HasTag(TagEnum.estate_house))
            {
               return GlobalVars.EstateHouseHealth(ec.GetAge());
            }
            else
            {
               return GlobalVars.HouseHealth(ec.GetAge());
            }
         }
         return Config().configMaxHealthList[ec.GetAge() - 1];
      }
   }

   /// <summary>
   /// All health reads and writes go through FuzzedInt with the shared coefficients. Code that
   /// changes health should use this property, not m_fuzzedHealth directly.
   /// </summary>
   int m_health
   {
      get
      {
         return m_fuzzedHealth.Get(ref buildingCoefficients);
      }
      set
      {
         m_fuzzedHealth.Set(ref buildingCoefficients, value);
       }
   }

   /// <summary>
   /// Sets health to the current max and raises the change flag, so a burning building's dissipate
   /// timer restarts.
   /// </summary>
   public void FillHealth()
   {
      m_healthUpdated = true;
      m_health = (int) ec.GetMaxHealth();
   }

   // delta < 0, damage; delta > 0, health
   public void UpdateHealth(float delta)
   {
      UpdateHealth(delta, true);
   }

   // -delta means damage; +delta means healing
   public void UpdateHealth(float delta, bool fireEffects)
   {
      m_healthUpdated = true;
      bool wasNeverDamagedBefore = false;
      float prevHealthVal = this.m_health;
      // NOTE: this tells us if the building was damaged previously, but this doesn't
      // inform us if the building is in the DESTROYED state or not
      if (this.m_health <= 0)
      {
         wasNeverDamagedBefore = true;
      }

      // if the health val was 0 previously, then the building has already reached
      // its destroyed state

      // damages a building if delta is < 0, heals if > 0 
      m_health += (int)delta;

      // Runs after the health change so the tutorial sees the new value.
      CheckBuildingLeftBlood();

      // NOTE: this tells us if the building was not in previously in a destroyed state,
      // but is in a destroyed state now
      if ((prevHealthVal > 0) && m_health <= 0)
      {
         if (ec.IsAoeSource())
         {
            Main.GetInstance().aoeManager.UnregisterAoeSource(ec);
         }

         m_dead = true;
         ec.OnDeath();
      }

      // Fire handling runs only when fireEffects is true and the building had health before this
      // update. A change that reaches zero puts out any fire.
      if (fireEffects && !wasNeverDamagedBefore)
      {
         if (m_health <= 0)
         {
            StopFire();
         }
         else if (m_health < ec.GetMaxHealth()) //check if building should start burning
         {
            // A building ignites only when alive, not already burning, below FIRE_HEALTH of max,
            // not a caravan or toll collector, and with an active GameObject.
            if (!m_dead &&
                !m_onFire &&
                m_health < (ec.GetMaxHealth() * FIRE_HEALTH) &&
                !ec.GetTagComponent().HasTag(TagEnum.caravan) &&
                !ec.GetTagComponent().HasTag(TagEnum.toll_collector) &&
                ec.gameObject.activeSelf)
            {
               StartFire(); //start checking if building should stop burning
            }
         }
      }
   }

   /// <summary>
   /// Only during an active tutorial step that uses rush does this report how much health is lost.
   /// The report is computed as one minus health over max, times 100, cast to int.
   /// </summary>
   void CheckBuildingLeftBlood()
   {
      if (RailsMgr.Instance != null && RailsMgr.Instance.CurrentStep() != null)
      {
         if (RailsMgr.Instance.TutUseRush())
         {
            var p = (int)((1f - m_health / ec.GetMaxHealth()) * 100);
            RailsMgr.Instance.OnAttarckBuildingCheck(ec, p);
         }
      }
   }

   /// <summary>
   /// Percent is a fraction of max health, and its sign chooses damage or healing. For example,
   /// -0.25 on a 400-point building applies -100 through UpdateHealth with fire effects.
   /// </summary>
   public void UpdatePercentHealth(float percent)
   {
      UpdateHealth(percent * GetMaxHealth());
   }

   /// <summary>
   /// Compares against a freshly computed max, so a boost that raises max health can make a full
   /// building count as damaged.
   /// </summary>
   public bool IsAtFullHealth()
   {
      return m_health >= GetMaxHealth();
   }

   /// <summary>
   /// Base health is the entity's max HEALTH stat, or the config value when that stat is zero.
   /// Wonders add the config value to a nonzero stat. Unbuilt buildings keep 20 percent. The base
   /// is then scaled by 100 plus every percentage bonus, and the town-hall road bonus and flat
   /// hitpoint bonuses are added.
   /// </summary>
   public float GetMaxHealth()
   {
      int centerConfig = ec.m_maxStats.Get(TagEnum.HEALTH);

      if (centerConfig == 0)
      {
         centerConfig = m_configMaxHealth;
      }
      else if(ec.IsWonder())
      {
         centerConfig += m_configMaxHealth;
      }

      if (!ec.IsConstructed())
      {
         // Integer math truncates. For example, a base of 1001 becomes 200.
         centerConfig = centerConfig * 20 / 100;
      }

      int buildingHealth = ec.pm.GetTotalStat(TagEnum.BUILDING_HEALTH_BONUS);
      // Each of these bonus terms is nonzero only when the building carries the matching tag.
      int templeDefense = (ec.GetTagComponent().HasTag(TagEnum.defensive) ? ec.pm.GetTotalStat(TagEnum.TEMPLE_DEFENSE) : 0);
      int roadTownHallBonus = ec.m_stats.Get(TagEnum.CONNECTED_ROAD_HP);
      int foodmineField = (ec.GetTagComponent().HasTag(TagEnum.food_mine) ? ec.pm.GetTotalStat(TagEnum.FARM_HEALTH_BONUS) : 0);
      int foodmineCaravan = (ec.GetTagComponent().HasTag(TagEnum.caravan) ? ec.pm.GetTotalStat(TagEnum.CARAVAN_HEALTH_BONUS) : 0);
      int foodstorageMill = (ec.GetTagComponent().HasTag(TagEnum.food_storage) ? ec.pm.GetTotalStat(TagEnum.MILL_HEALTH_BONUS) : 0);
      int goldmineMarket = (ec.GetTagComponent().HasTag(TagEnum.gold_mine) ? ec.pm.GetTotalStat(TagEnum.MARKET_HEALTH_BONUS) : 0);
      int tradeGoodStorageWarehouse = (ec.GetTagComponent().HasTag(TagEnum.trade_good_storage) ? ec.pm.GetTotalStat(TagEnum.STOREHOUSE_HEALTH_BONUS) : 0);
      int castle = (ec.GetTagComponent().HasTag(TagEnum.castle) ? ec.pm.GetTotalStat(TagEnum.TECH_CASTLE_HITPOINT_BONUS) : 0);
      int ballista = (ec.GetTagComponent().HasTag(TagEnum.defender_tower_heavy) ? ec.pm.GetTotalStat(TagEnum.TECH_BALLISTA_HITPOINT_BONUS) : 0);
      int demon = (ec.GetTagComponent().HasTag(TagEnum.tower_redoubt) ? ec.pm.GetTotalStat(TagEnum.TECH_REDOUBT_HITPOINT_BONUS) : 0);
      int archer = (ec.GetTagComponent().HasTag(TagEnum.defender_tower_archer) ? ec.pm.GetTotalStat(TagEnum.TECH_TOWER_HITPOINT_BONUS) : 0);
      int cannon = (ec.GetTagComponent().HasTag(TagEnum.cannon) ? ec.pm.GetTotalStat(TagEnum.TECH_CANNON_HITPOINT_BONUS) : 0);
      int garrison = (ec.GetTagComponent().HasTag(TagEnum.defender_tower_soldier) ? ec.pm.GetTotalStat(TagEnum.TECH_GARRISON_HITPOINT_BONUS) : 0);
      int stable = (ec.GetTagComponent().HasTag(TagEnum.defender_tower_cavalry) ? ec.pm.GetTotalStat(TagEnum.TECH_STABLE_HITPOINT_BONUS) : 0);
      int townhall = (ec.GetTagComponent().HasTag(TagEnum.town_hall) ? ec.pm.GetTotalStat(TagEnum.TECH_TOWNCENTER_HITPOINT_BONUS) : 0);
      int blacksmith = (ec.GetTagComponent().HasTag(TagEnum.armory) ? ec.pm.GetTotalStat(TagEnum.TECH_BLACKSMITH_HITPOINT_BONUS) : 0);
      int temple = (ec.GetTagComponent().HasTag(TagEnum.temple) ? ec.pm.GetTotalStat(TagEnum.TECH_TEMPLE_HITPOINT_BONUS) : 0);
      int wall = (ec.GetTagComponent().HasTag(TagEnum.wall) ? ec.pm.GetTotalStat(TagEnum.TECH_WALL_HITPOINT_BONUS) : 0);
      int house = (ec.GetTagComponent().HasTag(TagEnum.citizen_home) ? ec.pm.GetTotalStat(TagEnum.TECH_HOUSE_HITPOINT_BONUS) : 0);
      int oilbarrels = (ec.GetTagComponent().HasTag(TagEnum.oil_mine) || ec.GetTagComponent().HasTag(TagEnum.oil_storage) ? ec.pm.GetTotalStat(TagEnum.TECH_OIL_BUILDING_HITPOINT_BONUS) : 0);
      int hex = (ec.GetTagComponent().HasTag(TagEnum.defender_tower_elite) ? ec.pm.GetTotalStat(TagEnum.TECH_DEFENDER_TOWER_ELITE_HITPOINT_BONUS) : 0);
      int airstrip = (ec.GetTagComponent().HasTag(TagEnum.tower_air) ? ec.pm.GetTotalStat(TagEnum.TECH_TOWER_AIR_HITPOINT_BONUS) : 0);
      int powerplant = (ec.GetTagComponent().HasTag(TagEnum.power_plant) ? ec.pm.GetTotalStat(TagEnum.TECH_POWERPLANT_HITPOINT_BONUS) : 0);

      var boosters = Main.GetInstance().tagQuery.Get(TagEnum.boost);

      int boost = 0;
      int hitpointBoost = 0;
      // These flat hitpoint values for walls and archer towers are added after the percentage
      // scaling, not inside it.
      hitpointBoost += ec.GetTagComponent().HasTag(TagEnum.wall) ? ec.pm.GetTotalStat(TagEnum.TECH_WALL_HITPOINT_BONUS_VALUE) : 0;
      hitpointBoost += ec.GetTagComponent().HasTag(TagEnum.defender_tower_archer) ? ec.pm.GetTotalStat(TagEnum.TECH_TOWER_HITPOINT_BONUS_VALUE) : 0;

      // Only boosting towers in range of this building count, and each tower adds every boost kind
      // whose tag condition the building meets. A wall takes the strong-wall and wall boosts but
      // never the general hitpoint boost.
      foreach (var boostingTower in boosters)
      {
         if (Util.AttackerRangeCheck(ec, boostingTower, boostingTower.GetRange()))
         {
            if (ec.GetTagComponent().HasTag(TagEnum.wall))
            {
               boost += boostingTower.GetBoostAmount(TagEnum.boost_strong_wall, TagEnum.NULL);
            }
            if (!ec.GetTagComponent().HasTag(TagEnum.wall))
            {
               boost += boostingTower.GetBoostAmount(TagEnum.boost_hitpoints, TagEnum.NULL);
            }
            if (ec.GetTagComponent().HasTag(TagEnum.food_storage) || Tag.HasTag(ec, TagEnum.market) || Tag.HasTag(ec, TagEnum.gold_storage_2) || ec.GetTagComponent().HasTag(TagEnum.trade_good_storage) || ec.GetTagComponent().HasTag(TagEnum.oil_storage))
            {
               boost += boostingTower.GetBoostAmount(TagEnum.boost_storage_hitpoints, TagEnum.NULL);
            }
            if (ec.GetTagComponent().HasTag(TagEnum.defensive))
            {
               boost += boostingTower.GetBoostAmount(TagEnum.boost_defense_hitpoints, TagEnum.NULL);
            }
            if (ec.GetTagComponent().HasTag(TagEnum.castle))
            {
               boost += boostingTower.GetBoostAmount(TagEnum.boost_castle_hitpoints, TagEnum.NULL);
            }
            if (ec.GetTagComponent().HasTag(TagEnum.barracks))
            {
               boost += boostingTower.GetBoostAmount(TagEnum.boost_barracks_hitpoints, TagEnum.NULL);
            }
            if (ec.GetTagComponent().HasTag(TagEnum.wall))
            {
               boost += boostingTower.GetBoostAmount(TagEnum.boost_wall_hitpoints, TagEnum.NULL);
            }
         }
      }

      isBoosted = boost > 0;

      // The sum is a percentage with 100 as the unboosted baseline.
      int totalStat = 100 + buildingHealth + templeDefense + roadTownHallBonus + foodmineField + foodmineCaravan + foodstorageMill + goldmineMarket + tradeGoodStorageWarehouse + boost + ballista +
                      demon + castle + archer + cannon + garrison + stable + townhall + blacksmith + temple + house + wall + oilbarrels + hex + airstrip + powerplant;

      int roadQuality = 0;
      if (ec.GetTagComponent().HasTag(TagEnum.town_hall))
      {
         roadQuality += ec.pm.GetTotalStat(TagEnum.ROAD_HEALTH_BONUS);
         int roadHitpointsIncrasePerc = 0;
         roadHitpointsIncrasePerc += ec.pm.GetTotalStat(TagEnum.TECH_ROAD_HEALTH_BONUS);
         if (roadHitpointsIncrasePerc > 0)
         {
            // Example: a road bonus of 50 with a 20 percent tech increase becomes 50 + 50*20/100 =
            // 60.
            roadQuality += roadQuality * roadHitpointsIncrasePerc/100;
         }
      }

      // Worked case: a base of 1000 on an unbuilt building gives 200. With 25 percent of bonuses
      // that is 200*125/100 = 250. A town hall adds a road bonus of 60 for 310, and then any flat
      // hitpoint boost is added.
      return (int)((centerConfig * (totalStat) / 100) + roadQuality) + hitpointBoost;
   }


   /// <summary>
   /// Uses only the base stat or config and the 20 percent unbuilt scaling. There is no wonder
   /// addition, no percentage bonuses and no tower boosts.
   /// </summary>
   public int GetUnboostedMaxHealth()
   {
      int centerConfig = ec.m_maxStats.Get(TagEnum.HEALTH);

      if (centerConfig == 0)
      {
         centerConfig = m_configMaxHealth;
      }

      if (!ec.IsConstructed())
      {
         centerConfig = centerConfig * 20 / 100;
      }

      return centerConfig;
   }

   /// <summary>
   /// Walls never get the regenerative fire effect. Other buildings go through the normal fire
   /// start, so FixedUpdate may later put it out.
   /// </summary>
   public void PlayRegenerativeFire()
   {
      if (ec.entityId != TagEnum.wall)
      {
         StartFire();
      }
   }

   public void StopRegenerativeFire()
   {
      if (ec.entityId != TagEnum.wall)
      {
         StopFire();
      }
   }

   /// <summary>
   /// Starts the fire particle and sound without checking m_onFire. Callers test that flag first.
   /// </summary>
   void StartFire()
   {
      ParticleEffectsMgr.instance.PlayBuffParticle(TagEnum.fire, ec);
      isPlayingFireAudio = AudioMgr.Play(TagEnum.building, AudioClipAction.OnFire);
      m_onFire = true;
   }

   /// <summary>
   /// Does nothing unless burning, so repeated calls do nothing. The sound is stopped only if it
   /// was started.
   /// </summary>
   public void StopFire()
   {
      if (m_onFire)
      {
         ParticleEffectsMgr.instance.StopLoopedParticle(TagEnum.fire, ec);
         if (isPlayingFireAudio)
         {
            AudioMgr.Stop(TagEnum.building, AudioClipAction.OnFire);
         }
         m_onFire = false;
         isPlayingFireAudio = false;
      }
   }

   /// <summary>
   /// Caps the value at the current max health only. It leaves the change flag, the death flag and
   /// fire state untouched.
   /// </summary>
   public void SetHealth(int val)
   {
      m_health = (int) Mathf.Min(val, GetMaxHealth());
   }

   public void OnAddedToSimulation()
   {
      ec.SetEntityColor(Util.GetDefenderColor());
   }

   public bool IsDead()
   {
      return m_dead;
   }

   /// <summary>
   /// Grants any spell points the building carries and removes its collision and world presence. It
   /// then records the death and switches the display. Caravans use the die state, and other
   /// buildings try the "destroyed" state, with any display error logged rather than thrown.
   /// </summary>
   public void OnDeath()
   {
      if (ec.GetStats().Get(TagEnum.destory_spell_number) > 0)
      {
         Main.GetInstance().battleMgr.battleSpellMgr.AddSpellPoint(ec.GetStats().Get(TagEnum.destory_spell_number));
      }
      ec.isobody.DestroyCollision();
      Main.GetInstance().m_world.RemoveObjectBuilding(ec);
      Main.GetInstance().battleMgr.RecordDeath(ec);

      if(ec.entityId == TagEnum.caravan)
      {
         ec.ChangeDisplayState(TagEnum.die, TagEnum.n);
      }
      else
      {
         try
         {
            ec.display.changeState("destroyed");
            ec.display.RemoveCurrentState("secondary"); // there is no displaystate for "secondary" for the factories, but don't put into the if clause because we need it for towns
         }
         catch (System.Exception)
         {
            Debug.LogError("Exception ------- No destroyed image for:" + ec.gameObject.name);
            DBG.Log("No destroyed image for: " + ec.gameObject.name, DBG.LogSeverity.SEVERE);
         }
      }

      // The passive spell hook and the tutorial tower check run after the display change, whether
      // or not that change succeeded.
      Main.GetInstance().battleMgr.castPassiveSpell(ec, true);
      if (ec.entityId == TagEnum.defender_tower_ftue)
      {
         if (RailsMgr.Instance.AttarckFuteTower())
         {
            RailsMgr.Instance.OnDestroyBuildingCheck();
         }
      }
   }
}
