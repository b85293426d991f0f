/*
 * Drives a turret that turns between sixteen fixed facings and plays idle, attack and death poses
 * through a string-keyed StateMachine. Angles are integers where 3600 is a full turn, moved in
 * steps of 225, so each value stays a key of ROTATIONS and maps to a facing tag. FixedUpdate ticks
 * the machine. Idle either turns to random facings at peaceful home or hands over to aim, and aim
 * steps one facing per tick toward the target set by SetTarget. FireProjectile runs a coroutine
 * that snaps to the target, plays the attack pose and returns to aim. InitOnceOnCreateNew must run
 * before FixedUpdate because it builds the machine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotatingShooterHelper : IHelper {

    public static string STATE_IDLE = "state_idle";

    public static string STATE_UPGRADING = "state_upgrading";

    public static string STATE_DEAD = "state_dead";

    public static string STATE_AIM = "state_aim";

    public static string STATE_FIRE = "state_fire";

    /// <summary>
    /// Maps each angle to its facing tag: 0 is east, 900 north, 1800 west and 2700 south, with 225
    /// between neighbours.
    /// </summary>
    public static Dictionary<int, TagEnum> ROTATIONS = new Dictionary<int, TagEnum>{
        {
            0,
            TagEnum.e
        },
        {
            225,
            TagEnum.ne_e
        },
        {
            450,
            TagEnum.ne
        },
        {
            675,
            TagEnum.n_ne
        },
        {
            900,
            TagEnum.n
        },
        {
            1125,
            TagEnum.nw_n
        },
        {
            1350,
            TagEnum.nw
        },
        {
            1575,
            TagEnum.w_nw
        },
        {
            1800,
            TagEnum.w
        },
        {
            2025,
            TagEnum.w_sw
        },
        {
            2250,
            TagEnum.sw
        },
        {
            2475,
            TagEnum.s_sw
        },
        {
            2700,
            TagEnum.s
        },
        {
            2925,
            TagEnum.se_s
        },
        {
            3150,
            TagEnum.se
        },
        {
            3375,
            TagEnum.e_se
        }
    };

    private Display m_display;

    private IsoBody m_isoBody;

    private StateMachine m_stateMachine;

    private EntityController m_target;

    /// <summary>
    /// Time of the last random idle turn, in Main.getTime units; Reset sets it to now, so the first
    /// idle turn waits a full cooldown.
    /// </summary>
    private double m_lastIdleRotation;

    private float m_idleRotationCooldown = 5f;

    private float m_rotationSpeed;

    /// <summary>
    /// Facing currently shown; it moves one 225 step per call to UpdateCurrentAngle and always
    /// stays a ROTATIONS key.
    /// </summary>
    private int m_currentAngle;

    /// <summary>
    /// Facing the turret is turning toward; only values from UpdateTargetAngle, RotateToBorder's
    /// key pick, or 0 are assigned.
    /// </summary>
    private int m_targetAngle;

    /// <summary>
    /// Handle to the firing coroutine, kept so OnKilled can stop it.
    /// </summary>
    private Coroutine _preToFirePro;

    private EntityController ec;

    private bool m_inSimulation;

    public RotatingShooterHelper(EntityController ec){
        this.ec = ec;
    }

    private IEnumerator _PrepareToFireProjectile(){
        // Entering fire runs its ON_ENTER, which snaps the facing to the target before the wait
        // starts.
        this.m_stateMachine.nextState = STATE_FIRE;
        // The delay is ATTACK_SPEED divided by 200 seconds, so an ATTACK_SPEED of 100 waits 0.5 s.
        yield return new WaitForSeconds(this.ec.GetStats().Get(TagEnum.ATTACK_SPEED) / 200f);

        TagEnum rotation = RotatingShooterHelper.ROTATIONS[this.m_targetAngle];
        if(!this.ec.IsDead()){
            this.ec.ChangeDisplayState(TagEnum.attack, rotation);
        }
        // The attack pose holds for half a second before the idle pose at the current facing is
        // restored.
        yield return new WaitForSeconds(0.5f);

        this.ChangeRotationState(false);
        // Fire has an empty tick, so this line is the only way out of the fire state.
        this.m_stateMachine.nextState = STATE_AIM;
    }

    public void ChangeRotationState(bool forceReplay){
        if(!this.ec.IsDead()){
            TagEnum entityTag = RotatingShooterHelper.ROTATIONS[this.m_currentAngle];
            this.ec.ChangeDisplayState(TagEnum.idle, entityTag);
        }
    }

    public void FireProjectile(){
        this._preToFirePro = this.ec.StartCoroutine(this._PrepareToFireProjectile());
    }

    public void FixedUpdate(){
        // Level 0 turrets do not tick at all, except to process a pending death.
        if(this.ec.GetLevel() >= 1 || this.m_stateMachine.nextState == STATE_DEAD){
            this.m_stateMachine.Tick();
        }
    }

    public void InitOnceOnCreateNew(){
        this.m_display = this.ec.display;
        this.m_isoBody = this.ec.isobody;
        this.InitStateMachine();
    }

    private void InitStateMachine(){
        this.m_stateMachine = new StateMachine();
        this.m_stateMachine.profilerId = base.GetType().ToString();

        this.m_stateMachine.register(STATE_IDLE, StateMachine.ON_ENTER, delegate(){
            this.ec.UpdateDisplay();
        });
        this.m_stateMachine.register(STATE_IDLE, StateMachine.ON_TICK, delegate(){
            // Upgrade takes priority; otherwise, at peaceful home the turret keeps idling with
            // random turns, and elsewhere it switches to aim.
            if(this.ec.IsUpgrading()){
                this.m_stateMachine.nextState = STATE_UPGRADING;
            }else if(Main.GetInstance().IsAtPeacefulHome()){
                this.RotateToBorder();
            }else{
                this.m_stateMachine.nextState = STATE_AIM;
            }
        });

        this.m_stateMachine.register(STATE_UPGRADING, StateMachine.ON_ENTER, delegate(){
            this.ec.UpdateDisplay();
        });
        this.m_stateMachine.register(STATE_UPGRADING, StateMachine.ON_TICK, delegate{
            // When the upgrade ends, the machine returns to idle, which then decides again between
            // idling and aiming.
            if(!this.ec.IsUpgrading()){
                this.m_stateMachine.nextState = STATE_IDLE;
            }
        });

        this.m_stateMachine.register(STATE_AIM, StateMachine.ON_ENTER, delegate(){
            this.ec.UpdateDisplay();
        });
        this.m_stateMachine.register(STATE_AIM, StateMachine.ON_TICK, delegate(){
            // Without a target, aim falls back to the same random turning used at home.
            if(this.m_target != null){
                this.RotateToTarget();
            }else{
                this.RotateToBorder();
            }
        });

        this.m_stateMachine.register(STATE_FIRE, StateMachine.ON_ENTER, delegate(){
            this.InstantRotateToTarget();
            this.UpdateDisplay();
        });
        this.m_stateMachine.register(STATE_FIRE, StateMachine.ON_TICK, delegate{
        });

        this.m_stateMachine.register(STATE_DEAD, StateMachine.ON_ENTER, delegate(){
            // The death pose always faces north, whatever the last facing was.
            this.ec.ChangeDisplayState(TagEnum.die, TagEnum.n);
        });
        this.m_stateMachine.nextState = STATE_IDLE;
    }

    private void InstantRotateToTarget(){
        if(this.m_target != null){
            Vector3 direction = this.m_target.isobody.GetBaseCenter() - this.m_isoBody.GetBaseCenter();

            // Air towers aim ahead of the target by adding its normalized travel direction scaled
            // by its speed.
            if(this.ec.HasTag(TagEnum.tower_air)){
                direction += Vector3.Normalize(this.m_target.isobody.direction) * this.m_target.isobody.speed;
            }
            this.ec.isobody.direction = direction;
            this.UpdateTargetAngle(direction);
            // The current facing jumps straight to the target facing, skipping the
            // one-step-per-tick turn.
            this.m_currentAngle = this.m_targetAngle;
            this.ChangeRotationState(false);
        }
    }

    public void OnAddedToSimulation(){
        // Assigns idle to both the current and the next state directly.
        this.m_stateMachine.currentState = this.m_stateMachine.nextState = STATE_IDLE;
        this.m_inSimulation = true;
    }

    public void OnKilled(){
        this.m_stateMachine.nextState = STATE_DEAD;
        if(this._preToFirePro != null){
            // Stopping the coroutine prevents its final step from overwriting the dead state with
            // aim.
            this.ec.StopCoroutine(this._preToFirePro);
        }
    }

    public void Reset(){
        this.m_lastIdleRotation = Main.getTime();
        this.m_target = null;
        this.m_inSimulation = false;
        this.m_currentAngle = 0;
        this.m_targetAngle = 0;
    }

    private void RotateToBorder(){
        // At most one new random facing is chosen per cooldown, which defaults to 5.
        if(Main.getTime() - (double)this.m_idleRotationCooldown > this.m_lastIdleRotation){
            // A random index from 0 to 15 is matched by walking the dictionary keys in enumeration
            // order, so every pick is a valid key.
            int randomIndex = Util.RandomRangeInclusive(0, 15);
            int keyIndex = 0;
            foreach(int key in RotatingShooterHelper.ROTATIONS.Keys){
                if(keyIndex == randomIndex){
                    this.m_targetAngle = key;
                    break;
                }
                keyIndex++;
            }

            this.m_lastIdleRotation = Main.getTime();
        }

        // The turret still turns one step per call toward the chosen facing, even when no new
        // facing was picked.
        this.UpdateCurrentAngle();
        this.ChangeRotationState(false);
    }

    private void RotateToTarget(){
        // Unlike the instant turn, this uses no lead for air towers and turns only one step.
        Vector3 direction = this.m_target.isobody.GetBaseCenter() - this.m_isoBody.GetBaseCenter();

        this.ec.isobody.direction = direction;
        this.UpdateTargetAngle(direction);
        this.UpdateCurrentAngle();
        this.ChangeRotationState(false);
    }

    public void SetTarget(EntityController target){
        this.m_target = target;
    }

    private void UpdateCurrentAngle(){
        if(this.m_currentAngle != this.m_targetAngle){
            // Turns the shorter way round. For example, from 3375 toward 225 the delta is -3150,
            // so the angle goes up to 3600, then wraps to 0, then reaches 225. From 0 toward 2025
            // the delta is 2025, above 1800, so the angle goes down to -225, which wraps to 3375.
            // A delta of exactly 1800 or -1800 turns upward.
            int angleDelta = this.m_targetAngle - this.m_currentAngle;
            if(angleDelta > 0){
                if(angleDelta > 1800){
                    this.m_currentAngle -= 225;
                }else{
                    this.m_currentAngle += 225;
                }
            }else if(angleDelta > -1800){
                this.m_currentAngle -= 225;
            }else{
                this.m_currentAngle += 225;
            }
            if(this.m_currentAngle < 0){
                this.m_currentAngle += 3600;
            }
            if(this.m_currentAngle >= 3600){
                this.m_currentAngle -= 3600;
            }
        }
    }

    public void UpdateDisplay(){
        this.ec.UpdateSecondaryDisplay();
        // A level 0 turret already in simulation is drawn in its death pose.
        if(this.m_inSimulation && this.ec.GetLevel() == 0){
            this.ec.ChangeDisplayState(TagEnum.die, TagEnum.n);
        }else{
            this.ChangeRotationState(false);
        }
    }

    public void UpdateSecondaryDisplay(){
        string stateName = string.Empty;
        if(!this.ec.IsUpgrading()){
            // Without an upgrade, the state is level_N with N at least 1; an upgrade at level 0
            // shows construction, and at level 3 shows upgrade_3.
            int level = Mathf.Max(this.ec.GetLevel(), 1);
            stateName = "level_" + level;
        }else if(this.ec.GetLevel() == 0){
            stateName = "construction";
        }else{
            int level = Mathf.Max(this.ec.GetLevel(), 1);
            stateName = "upgrade_" + level;
        }
        if(this.m_display.HasSecondaryState(stateName)){
            this.m_display.ChangeSecondaryState(stateName);
        }else{
            // If the display lacks the named state, the secondary layer is removed rather than
            // left showing an old level.
            this.m_display.RemoveCurrentState("secondary");
        }
    }

    private void UpdateTargetAngle(Vector3 direction){
        // For the cannon entity, both NSEW flags passed to GetDirectionFromV3 are false.
        bool includeNSEW = this.ec.entityId != TagEnum.cannon;
        // Each returned facing tag becomes its ROTATIONS angle; any other tag leaves the target
        // angle unchanged.
        switch(Util.GetDirectionFromV3(direction, includeNSEW, includeNSEW, true)){
            case TagEnum.n:
                this.m_targetAngle = 900;
                break;
            case TagEnum.s:
                this.m_targetAngle = 2700;
                break;
            case TagEnum.e:
                this.m_targetAngle = 0;
                break;
            case TagEnum.w:
                this.m_targetAngle = 1800;
                break;
            case TagEnum.ne:
                this.m_targetAngle = 450;
                break;
            case TagEnum.nw:
                this.m_targetAngle = 1350;
                break;
            case TagEnum.se:
                this.m_targetAngle = 3150;
                break;
            case TagEnum.sw:
                this.m_targetAngle = 2250;
                break;
            case TagEnum.n_ne:
                this.m_targetAngle = 675;
                break;
            case TagEnum.ne_e:
                this.m_targetAngle = 225;
                break;
            case TagEnum.e_se:
                this.m_targetAngle = 3375;
                break;
            case TagEnum.se_s:
                this.m_targetAngle = 2925;
                break;
            case TagEnum.s_sw:
                this.m_targetAngle = 2475;
                break;
            case TagEnum.w_sw:
                this.m_targetAngle = 2025;
                break;
            case TagEnum.w_nw:
                this.m_targetAngle = 1575;
                break;
            case TagEnum.nw_n:
                this.m_targetAngle = 1125;
                break;
        }
    }
}
