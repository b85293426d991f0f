using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using Holoville.HOTween;
using XLua;

[LuaCallCSharp]
public class DoDamageAoEHelper : IHelper {
    private float m_sigmaDelta;

    private GameObject m_rangeRadiusGraphic;
    private float m_range;

    private bool m_lockdown;
    private double m_durationLockdown;
    private double m_startLockdownTime;
    public bool m_DEBUG_DISABLE_CANNONS;

    private EntityController ec;
    private StatsHelper2 m_stats;

    public DoDamageAoEHelper(EntityController ec) {
        this.ec = ec;
        this.m_stats = ec.m_stats;
        m_isBoosted = false;
    }

    public DoDamageAoEHelperConfig Config() {
        return ec.c.doDamageAoEHelperConfig;
    }

    public void FillInfoBarDataList(List<InfoBarData> infoBarDataList) {

        float tempDamage = GetDamage();
        float tempDelay = (m_stats.Get(TagEnum.ATTACK_SPEED) / 10f);

        int dps = 0;
        if(tempDelay > 0) {
            dps = (int)(tempDamage / tempDelay);
        }

        if(dps > 0) {
            InfoBarData bar = new InfoBarData {
                current = dps,
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps"),
                max = dps + 1,
            };
            if(m_isBoosted) {
                bar.title = UIMarkup.bonusColor + NumericFormatter.ToDelimitedString(bar.current) + UIMarkup.endMarkup;
            } else {
                bar.title = NumericFormatter.ToDelimitedString(bar.current);
            }
            bar.spriteId = "icon_action_dps";
            infoBarDataList.Add(bar);

            InfoBarData rangeBar = new InfoBarData();
            float range = GetRange();
            rangeBar.current = (int)Math.Ceiling(range);
            rangeBar.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_range");
            rangeBar.title = rangeBar.current.ToString();
            rangeBar.spriteId = "icon_action_radius";
            infoBarDataList.Add(rangeBar);

            InfoBarData applyToBar = new InfoBarData() {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type"),
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type_area2"),
                spriteId = "icon_action_favorite_target"
            };
            infoBarDataList.Add(applyToBar);
        }
    }

    public void FillNextLevelDataList(List<InfoBarData> infoBarDataList) {
        float tempDamage = GetDamage();
        float tempDelay = (m_stats.Get(TagEnum.ATTACK_SPEED) / 10f);

        int dps = 0;
        if(tempDelay > 0) {
            dps = (int)(tempDamage / tempDelay);
        }

        float nextLevelAmount = ec.GetNextLevelAmount(TagEnum.DAMAGE);
        int nextLevelDps = 0;
        if(tempDelay > 0) {
            nextLevelDps = (int)((nextLevelAmount + tempDamage) / tempDelay);
        }

        float maxLevelAmount = ec.GetMaxLevelAmount(TagEnum.DAMAGE);
        int maxLevelDps = 0;
        if(tempDelay > 0) {
            maxLevelDps = (int)(maxLevelAmount / tempDelay);
        }

        int tempAmt = nextLevelDps - dps;
        if(tempAmt > 0) {
            InfoBarData bar = new InfoBarData {
                current = dps,
                max = maxLevelDps,
                changedAmount = tempAmt.ToString(),
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_dps"),
                spriteId = "icon_action_dps"
            };
            bar.title = bar.current.ToString();
            infoBarDataList.Add(bar);

            InfoBarData rangeBar = new InfoBarData();
            float range = GetRange();
            rangeBar.current = (int)Math.Ceiling(range);
            rangeBar.subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_range");
            rangeBar.title = rangeBar.current.ToString();
            rangeBar.spriteId = "icon_action_radius";
            infoBarDataList.Add(rangeBar);

            InfoBarData applyToBar = new InfoBarData() {
                subtitle = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type"),
                title = Main.GetInstance().miscMessagesMgr.GetWithLoc("cannon_info_damage_type_area2"),
                spriteId = "icon_action_favorite_target"
            };
            infoBarDataList.Add(applyToBar);
        }
    }

    public void FixedUpdate() {
        if(m_DEBUG_DISABLE_CANNONS) {
            return;
        }

        if(ec.IsDead()) {
            if(m_suppressed) {
                m_suppressed = false;
                ec.StopParticle(TagEnum.building_suppressed);
            }
            return;
        }

        if(Main.GetInstance().IsAtPeacefulHome()) {
            return;
        }

        if(ec.IsUpgrading()) {
            return;
        }

        m_attackTime += Time.fixedDeltaTime;

        if(m_suppressed && m_attackTime - m_startSuppressedTime >= m_durationSuppressed) {
            m_suppressed = false;
            this.ec.StopParticle(TagEnum.building_suppressed);
        }

        if(m_lockdown) {
            if(m_attackTime - m_startLockdownTime < m_durationLockdown) {
                return;
            }
            m_lockdown = false;
        }

        m_sigmaDelta += Time.fixedDeltaTime;

        float tempDelay = (m_stats.Get(TagEnum.ATTACK_SPEED) / 10f);
        if(m_suppressed) {
            tempDelay *= m_suppressedAmount;
        }
        if(tempDelay <= 0) {
            UnityEngine.Debug.Log("****fire rate zero will cause infinite loop, something's very wrong****");
            tempDelay = 1f;
        }
        if(m_currentTarget != null && m_currentTarget.IsDead()) {
            m_currentTarget = null;
        }

        if(m_sigmaDelta > tempDelay) {
            if(m_currentTarget == null || !Util.AttackerRangeCheck(m_currentTarget, ec, m_range)) {
                m_currentTarget = null;
                var receiver = Main.GetInstance().aoeManager.GetClosestReceiver(this.ec, true);
                if(receiver != null && Util.AttackerRangeCheck(receiver, ec, m_range)) {
                    m_currentTarget = receiver;
                } else {
                    this.ec.StopTargetedParticle();
                }
            }

            if(m_currentTarget != null) {
                //do damage
                foreach(EntityController item in Main.GetInstance().aoeManager.GetReceiversInRange(ec)) {
                    float angleRadians = Util.AngleBetweenPoints(m_currentTarget.isobody.position, ec.isobody.position, item.isobody.position);
                    float angleDegrees = Mathf.Rad2Deg * angleRadians;
                    float range = 60f;
                    if(angleDegrees < range)
                    {
                        float damage = GetDamage();
                        if(Config().damageBonusAmount > 0f && item.HasTag(Config().damageBonusTarget))
                        {
                            damage *= Config().damageBonusAmount;
                        }
                        float prevHealth = item.GetClampedHealth();
                        item.UpdateHealth(-damage);
                        m_damageDealt += prevHealth - item.GetClampedHealth();
                    }
                }

                //particle
                if (ec.GetLevel() < Config().garrisonedLevel)
                {
                    ec.TargetWithParticle(TagEnum.redoubt, m_currentTarget, 0f);
                }

                if(ec.GetLevel() >= Config().garrisonedLevel) {
                    ec.SetTarget(m_currentTarget);
                    ec.FireProjectile();
                    ec.TargetWithParticle(Config().garrisonedProjectile, m_currentTarget, Config().garrisonedOffset);
                }
            }
            this.m_sigmaDelta = 0f;
        }
    }

    private float GetDamage() {
        float temp = m_stats.Get(TagEnum.DAMAGE);
        int projectileAmount = ec.GetTagComponent().HasTag(TagEnum.tower_aoe) ? ec.pm.GetTotalStat(TagEnum.TECH_FIRE_TOWER_ATTACK_BONUS) : 0;
        int redoubtAmount = ec.GetTagComponent().HasTag(TagEnum.tower_redoubt) ? ec.pm.GetTotalStat(TagEnum.TECH_REDOUBT_ATTACK_BONUS) : 0;
        int boostAmount = 0;
        IEnumerator<EntityController> boostIter = Main.GetInstance().tagQuery.Get(TagEnum.boost).GetEnumerator();
        while(boostIter.MoveNext()) {
            EntityController boost = boostIter.Current;
            if(Util.AttackerRangeCheck(ec, boost, boost.GetRange())) {
                boostAmount += boost.GetBoostAmount(TagEnum.boost_defensive, TagEnum.NULL);
                if(ec.HasTag(TagEnum.air_defense)) {
                    boostAmount += boost.GetBoostAmount(TagEnum.boost_air_defense_damage, TagEnum.NULL);
                }
            }
        }
        IEnumerator<EntityController> powiter = Main.GetInstance().tagQuery.Get(TagEnum.power_plant).GetEnumerator();
        while(powiter.MoveNext()) {
            EntityController pow = powiter.Current;
            if(Util.AttackerRangeCheck(ec, pow, pow.GetRange())) {
                if(pow.IsBoosted()) {
                    boostAmount += pow.GetPowerPlantBoostedEffect(ec.entityId, TagEnum.power_plant_damage_boosted);
                } else {
                    boostAmount += pow.GetPowerPlantBaseEffect(ec.entityId, TagEnum.power_plant_damage);
                }
            }
        }
        
        int calcPercent = 100 + projectileAmount + redoubtAmount + boostAmount;
        m_isBoosted = boostAmount > 0;
        return temp * calcPercent / 100f;
    }

    private TagEnum GetProjectile() {
        int levelAt = ec.GetLevel();
        TagEnum file = TagEnum.NULL;
        int plvl = 0;
        foreach(KeyValuePair<int, TagEnum> item in Config().projectilesByLevel) {
            if(item.Key <= levelAt) {
                if(item.Key > plvl) {
                    file = item.Value;
                    plvl = item.Key;
                }
            }
        }
        if(file == TagEnum.NULL) {
            DBG.Log("No valid projectile found for: Level " + levelAt + this.ec.name, DBG.LogSeverity.ERROR, DBG.Category.System);
        }
        return file;
    }

    private bool m_isBoosted;

    public float GetRange() {
        Bounds attackBounds = this.ec.GetAttackBounds();
        float baseRange = m_stats.Get(TagEnum.RANGE);
        return baseRange + attackBounds.extents.x;
    }

    private float m_damageDealt;

    public float GetTotalDamageDealt() {
        return m_damageDealt;
    }

    #region initialization
    public void InitRangeRadiusGraphic() {
        m_rangeRadiusGraphic  = Util.AttachRangeRadiusToGameObject(this.ec);
        m_rangeRadiusGraphic.SetActive(false);
    }

    public void OnAddedToSimulation() {
        AoeManager.PossibleTargets targets = AoeManager.GetPossibleTargetFlags(Config().targetType);
        Main.GetInstance().aoeManager.RegisterAoeSource(ec, targets, 0f, GetRange());
        ec.SetEntityColor(Util.GetDefenderColor());
        if(!Main.GetInstance().IsAtPeacefulHome() && !ec.IsUpgrading()) Projectile.HintOnUseSprite(GetProjectile());
    }

    public void OnPreAddedToSimulation() {
        if(m_rangeRadiusGraphic != null) {
            this.m_range = (int)Math.Floor(GetRange() - this.ec.isobody.GetBounds().extents.x);
            m_rangeRadiusGraphic.transform.localScale = new Vector3(m_range / 3.5f, m_range / 3.5f, 1f);
        }
    }
    #endregion

    #region reset
    public void Reset() {
        this.ec.SetTarget(null);
        m_lockdown = false;
        m_attackTime = 0f;
        m_sigmaDelta = 0f;
        m_lockdown = false;
        m_durationLockdown = 0f;
        m_startLockdownTime = 0f;
        m_damageDealt = 0;
        m_currentTarget = null;
        m_isBoosted = false;
    }
    #endregion

    #region selection
    public void Select() {
        m_rangeRadiusGraphic.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
        HOTween.To(m_rangeRadiusGraphic.transform, 0.25F, new TweenParms().Prop("localScale", new Vector3(GetRange() / 3.5f, GetRange() / 3.5f, 1f)));
        m_rangeRadiusGraphic.SetActive(true);
    }
    public void Unselect() {
        m_rangeRadiusGraphic.SetActive(false);
    }
    public bool CanBeSelected() {
        return true;
    }
    #endregion

    #region lockdown
    public void SetLockdown(bool onoff, double duration) {
        if(onoff) {
            m_durationLockdown = duration;
            m_startLockdownTime = m_attackTime;
        }
        m_lockdown = onoff;
    }
    public bool IsLockdown() {
        return m_lockdown;
    }
    #endregion

    #region suppressed
    private bool m_suppressed;
    private double m_durationSuppressed;
    private double m_startSuppressedTime;
    private float m_suppressedAmount;

    public void SetSuppressed(double duration, float amount) {
        this.m_durationSuppressed = duration;
        this.m_startSuppressedTime = this.m_attackTime;
        this.m_suppressedAmount = amount;
        this.m_suppressed = true;
        this.ec.PlayParticle(TagEnum.building_suppressed);
    }

    private double m_attackTime;
    private EntityController m_currentTarget;
    #endregion
}
