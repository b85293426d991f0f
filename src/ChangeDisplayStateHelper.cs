/*
 * Builds, swaps and animates the body sprite of one entity controller, with one
 * Change*DisplayState method per entity kind. Each of them picks a SpriteConfig for the requested
 * action and facing, calls UpdateCurrentBodyDisplay, which rebuilds the body only when level or
 * art set differ from the cached pair, and then calls PlayAction when the action or direction
 * changed or a restart is wanted. PlayAction drives m_cachedAnimation, which is captured on every
 * rebuild, so a body must exist before any clip plays. Interrupting animations run as coroutines
 * on ec and set ec.isInAnimationInterrupt while they run.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;



public class ChangeDisplayStateHelper
{
    /// <summary>
    /// Level of the body now shown; -1 means none has been built, so the first update always
    /// rebuilds, and Reset restores this.
    /// </summary>
    private int m_currentBodyDisplayLevel = -1;
    /// <summary>
    /// Art set of the body now shown, compared with the requested one to decide whether to rebuild.
    /// </summary>
    private TagEnum m_currentBodyArtSet;
    private GameObject m_currentBodyDisplay;
    /// <summary>
    /// Last action and direction recorded by PlayAction, compared by the Change methods to skip
    /// replaying the clip already running.
    /// </summary>
    private TagEnum m_lastAction;
    private TagEnum m_lastDirection;

    public EntityController ec;
    private GameObject m_fxDisplay;
    /// <summary>
    /// Handle of the coroutine started by DoInteruptingAnimation, kept so a newer call or a cancel
    /// can stop it.
    /// </summary>
    private IEnumerator m_coroutine_interruptingAnimation;
    /// <summary>
    /// Animated sprite component of the current body, refreshed on every rebuild and used by
    /// PlayAction and DoFighterFlippedSpriteWorkAround.
    /// </summary>
    private tk2dAnimatedSprite m_cachedAnimation;

    public ChangeDisplayStateHelper(Display display)
    {
        ec = display.ec;
    }

    /// <summary>
    /// The action showing beforehand is captured before switching, so that after animTime seconds
    /// the flag is cleared and that earlier action is shown again.
    /// </summary>
    private IEnumerator InteruptingAnimation(TagEnum action, float animTime)
    {
        TagEnum lastAction = m_lastAction;
        ec.isInAnimationInterrupt = true;
        ec.ChangeDisplayState(action, TagEnum.n);
        yield return new WaitForSeconds(animTime);
        ec.isInAnimationInterrupt = false;
        ec.ChangeDisplayState(lastAction, TagEnum.n);
    }

    /// <summary>
    /// Same as InteruptingAnimation but with no restore: once the flag clears, the entity stays on
    /// the interrupting action.
    /// </summary>
    private IEnumerator InteruptingAnimation_FreezeAtEnd(TagEnum action, float animTime)
    {
        ec.isInAnimationInterrupt = true;
        ec.ChangeDisplayState(action, TagEnum.n);
        yield return new WaitForSeconds(animTime);
        ec.isInAnimationInterrupt = false;
    }

    /// <summary>
    /// Clears the interrupt flag and re-applies ec.currentDisplayAction rather than the action
    /// saved by the coroutine; the handle is kept, so calling this again repeats the stop and
    /// re-apply.
    /// </summary>
    public void CancelInterruptingAnimation_EndWithCurrentAction()
    {
        if (m_coroutine_interruptingAnimation != null)
        {
            ec.StopCoroutine(m_coroutine_interruptingAnimation);
            ec.isInAnimationInterrupt = false;
            ec.ChangeDisplayState(ec.currentDisplayAction, TagEnum.n);
        }
    }

    public void ChangeCaravanDisplayState(TagEnum action)
    {
        // Death hides the body and plays the small death effect without playing a die clip.
        if (action == TagEnum.die)
        {
            m_currentBodyDisplay.SetActive(false);
            ParticleEffectsMgr.instance.Play(TagEnum.death_small, this.ec);
            return;
        }

        TagEnum direction = this.ec.display.GetCurrentDirectionName();

        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(this.ec.entityId, action, this.ec.display.GetCurrentDirectionName(), (int)this.ec.GetLevel(), TagEnum.DEFAULT);
        this.UpdateCurrentBodyDisplay(spriteConfig, this.ec.GetArtset(), (int)this.ec.GetLevel(), false, 400f);

        // The clip is restarted only when action or facing changed, so repeated calls with the
        // same pair leave the running animation alone.
        if (m_lastAction != action || m_lastDirection != direction)
        {
            this.PlayAction(spriteConfig, action, direction);
        }
    }

    public void ChangeCitizenDisplayState(TagEnum action)
    {
        TagEnum direction = ec.display.GetCurrentDirectionName();
        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec, action);

        UpdateCurrentBodyDisplay(spriteConfig, ec.GetArtset(), (int)ec.GetLevel(), false, 400f);
        // Hunt always restarts from frame zero, even when action and direction are unchanged.
        if (action == TagEnum.hunt)
        {
            PlayAction(spriteConfig, action, direction, true);
        }
        else
        {
            if (m_lastAction != action || m_lastDirection != direction)
            {
                this.PlayAction(spriteConfig, action, direction);
            }
        }
    }

    public void ChangeDefenderDisplayState(TagEnum action)
    {
        if (action == TagEnum.die)
        {
            if (m_currentBodyDisplay != null)
            {
                m_currentBodyDisplay.SetActive(false);
            }

            // Generals get the general death effect, others the small one; shadow, glow and level
            // display are hidden with the body.
            ParticleEffectsMgr.instance.Play(ec.GetTagComponent().HasTag(TagEnum.general) ? TagEnum.general_death : TagEnum.death_small, ec);

            this.ec.display.HideShadow();
            this.ec.display.HideGeneralGlow();
            this.ec.display.HideGeneralLevel();
            return;
        }

        TagEnum direction = this.ec.display.GetCurrentDirectionName();
        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(this.ec, action);

        // Passing true for team colour makes every rebuild recolour the body through
        // UpdateEntityColor.
        UpdateCurrentBodyDisplay(spriteConfig, this.ec.GetArtset(), (int)this.ec.GetLevel(), true, 400f);

        // Attack is replayed from frame zero on every call, so each attack restarts its clip;
        // other actions replay only when they change.
        if (m_lastAction != action || m_lastDirection != direction || action == TagEnum.attack)
        {
            PlayAction(spriteConfig, action, direction, action == TagEnum.attack);
        }
    }

    public void ChangeEmissaryDisplayState(TagEnum action)
    {
        TagEnum direction = this.ec.display.GetCurrentDirectionName();
        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(TagEnum.emissary_iron, action, this.ec.display.GetCurrentDirectionName(), (int)this.ec.GetLevel());

        this.UpdateCurrentBodyDisplay(spriteConfig, this.ec.GetArtset(), (int)this.ec.GetLevel(), false, 400f);

        // Mesh caching is turned off on the animated sprite after each update.
        tk2dAnimatedSprite animSprite = m_currentBodyDisplay.GetComponent<tk2dAnimatedSprite>();
        if (animSprite != null)
        {
            animSprite.SetCanCacheMesh(false);
        }

        if (m_lastAction != action || m_lastDirection != direction)
        {
            this.PlayAction(spriteConfig, action, direction);
        }

    }

    public void ChangeEmissaryGuardDisplayState(TagEnum action)
    {
        TagEnum direction = this.ec.display.GetCurrentDirectionName();
        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(TagEnum.emissary_guard, action, this.ec.display.GetCurrentDirectionName(), (int)this.ec.GetLevel());

        this.UpdateCurrentBodyDisplay(spriteConfig, this.ec.GetArtset(), (int)this.ec.GetLevel(), false, 400f);

        tk2dAnimatedSprite animSprite = m_currentBodyDisplay.GetComponent<tk2dAnimatedSprite>();
        if (animSprite != null)
        {
            animSprite.SetCanCacheMesh(false);
        }

        if (m_lastAction != action || m_lastDirection != direction)
        {
            this.PlayAction(spriteConfig, action, direction);
        }
    }

    public void ChangeFaunaDisplayState(TagEnum action)
    {
        // Fauna always use level 1 and the ASIA art set, so the body is rebuilt only on the first
        // call or after Reset.
        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec.entityId, action, ec.display.GetCurrentDirectionName(), 1);
        TagEnum direction = ec.display.GetCurrentDirectionName();
        UpdateCurrentBodyDisplay(spriteConfig, TagEnum.ASIA, 1, false);

        tk2dAnimatedSprite animSprite = m_currentBodyDisplay.GetComponent<tk2dAnimatedSprite>();
        if (animSprite != null)
        {
            animSprite.SetCanCacheMesh(false);
        }

        // Alpha is forced to 1 on each call, undoing any fade left on the body sprite.
        tk2dSprite sprite = m_currentBodyDisplay.GetComponent<tk2dSprite>();
        if (sprite != null)
        {
            Color color = sprite.color;
            color.a = 1;
            sprite.color = color;
        }

        // Die always restarts its clip from frame zero.
        if (action == TagEnum.die)
        {
            PlayAction(spriteConfig, action, direction, true);
        }
        else
        {
            if (m_lastAction != action || m_lastDirection != direction)
            {
                PlayAction(spriteConfig, action, direction);
            }
        }
    }

    public void ChangeLeagueBoatDisplayState(TagEnum action)
    {
        TagEnum direction = ec.display.GetCurrentDirectionName();
        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec, action);

        // The z layer comes from GlobalVars instead of the usual 400.
        UpdateCurrentBodyDisplay(spriteConfig, ec.GetArtset(), (int)ec.GetLevel(), false, GlobalVars.LeagueBoatZLayer);

        tk2dAnimatedSprite animSprite = m_currentBodyDisplay.GetComponent<tk2dAnimatedSprite>();
        if (animSprite != null)
        {
            animSprite.SetCanCacheMesh(false);
        }

        if (m_lastAction != action || m_lastDirection != direction)
        {
            PlayAction(spriteConfig, action, direction);
        }
    }

    public void ChangeMerchantDisplayState(TagEnum action)
    {
        TagEnum direction = this.ec.display.GetCurrentDirectionName();
        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(TagEnum.merchant, action, this.ec.display.GetCurrentDirectionName(), (int)this.ec.GetLevel(), TagEnum.DEFAULT);

        this.UpdateCurrentBodyDisplay(spriteConfig, this.ec.GetArtset(), (int)this.ec.GetLevel(), false, 400f);

        if (m_lastAction != action || m_lastDirection != direction)
        {
            this.PlayAction(spriteConfig, action, direction);
        }
    }

    /// <summary>
    /// The given rotation is used as the direction instead of the display's current facing.
    /// </summary>
    public void ChangeRotatingShooterDisplayState(TagEnum action, TagEnum rotation)
    {
        // Die is recorded as the last action, so the next non-die call counts as a change and
        // rebuilds.
        if (action == TagEnum.die)
        {
            m_currentBodyDisplay.SetActive(false);
            m_lastAction = action;
            return;
        }

        // Level is clamped to at least 1, so level 0 looks up and builds the level 1 art.
        int level = Mathf.Max((int)ec.GetLevel(), 1);
        TagEnum direction = rotation;

        SpriteConfig spriteConfig = ConfigMgr.GetRotatingShooterSpriteConfig(ec, level, action, direction);

        // Computed before any rebuild, because the rebuild stores the new level and would make
        // this false for the check below.
        bool levelChanges = m_currentBodyDisplayLevel != level;

        // Unlike UpdateCurrentBodyDisplay, a change of action also rebuilds here, as does any art
        // set other than ASIA.
        if (m_lastAction != action || levelChanges || m_currentBodyArtSet != TagEnum.ASIA)
        {
            this.ForceUpdateCurrentBodyDisplay(spriteConfig, TagEnum.ASIA, level, false, 400f);
        }

        if (m_lastAction != action || m_lastDirection != direction || levelChanges)
        {
            // Only a cannon attack plays an animation from frame zero; every other case shows a
            // single sprite frame.
            if (action == TagEnum.attack && ec.entityId == TagEnum.cannon)
            {
                PlayAction(spriteConfig, action, direction, true);
            }
            else
            {
                // Set by hand here because PlayAction, which normally records them, is bypassed.
                m_lastAction = action;
                m_lastDirection = direction;

                tk2dSprite sprite = m_currentBodyDisplay.GetComponent<tk2dSprite>();
                tk2dAnimatedSprite animSprite = m_currentBodyDisplay.GetComponent<tk2dAnimatedSprite>();

                sprite.SetCanCacheMesh(false);
                sprite.SetSprite(spriteConfig.Animation);
                // Flipping here is the opposite of PlayAction: ShouldFlipHorizontal true gives an
                // unflipped mesh or x scale 1, false gives a flipped mesh or x scale -1.
                if (spriteConfig.ShouldFlipHorizontal)
                {
                    if (animSprite != null)
                    {
						animSprite.SetMeshFlipped(false, 1.0f);
                    }
                    else
                    {
                        sprite.scale = new Vector3(1, 1, 1);
                    }
                }
                else
                {
                    if (animSprite != null)
                    {
						animSprite.SetMeshFlipped(true, 1.0f);
                    }
                    else
                    {
                        sprite.scale = new Vector3(-1, 1, 1);
                    }
                }
            }
        }
    }

    public void ChangeTowerTroopDisplayState(TagEnum action)
    {
        TagEnum direction = this.ec.display.GetCurrentDirectionName();
        SpriteConfig spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec, action);

        this.UpdateCurrentBodyDisplay(spriteConfig, this.ec.GetArtset(), (int)this.ec.GetLevel(), true, 400f);

        if (m_lastAction != action || m_lastDirection != direction || action == TagEnum.attack)
        {
            this.PlayAction(spriteConfig, action, direction, action == TagEnum.attack);
        }
    }

    public void ChangeTroopDisplayState(TagEnum action)
    {
        if (action == TagEnum.die)
        {
            if (m_currentBodyDisplay != null)
            {
                m_currentBodyDisplay.SetActive(false);
            }

            // Effect choice by order: generals first, then the listed vehicle tags, supply wagons
            // above level 3, cavalry above level 5 or ranged cavalry above level 6; e.g. cavalry
            // at level 6 gets the vehicle effect, at level 5 the small one.
            if (ec.GetTagComponent().HasTag(TagEnum.general))
            {
                ParticleEffectsMgr.instance.Play(TagEnum.general_death, ec);
            }
            else if (ec.GetTagComponent().HasTag(TagEnum.heavytank) ||
                ec.GetTagComponent().HasTag(TagEnum.merc_industrial_heavytank) ||
                ec.GetTagComponent().HasTag(TagEnum.bomber) ||
                ec.GetTagComponent().HasTag(TagEnum.defender_heavytank) ||
                ec.GetTagComponent().HasTag(TagEnum.fighter))
            {
                ParticleEffectsMgr.instance.Play(TagEnum.death_vehicle, ec);
            }
            else if (ec.GetTagComponent().HasTag(TagEnum.supplywagon) && ec.GetLevel() > 3)
            {
                ParticleEffectsMgr.instance.Play(TagEnum.death_vehicle, ec);
            }
            else if (((ec.GetTagComponent().HasTag(TagEnum.defender_cavalry) || ec.GetTagComponent().HasTag(TagEnum.cavalry)) && ec.GetLevel() > 5) ||
                     (ec.GetTagComponent().HasTag(TagEnum.rangedcav) && ec.GetLevel() > 6))
            {
                ParticleEffectsMgr.instance.Play(TagEnum.death_vehicle, ec);
            }
            else
            {
                ParticleEffectsMgr.instance.Play(TagEnum.death_small, ec);
            }
            this.ec.display.HideShadow();
            return;
        }
        else
        {
            // A body hidden by an earlier die is shown again, with its shadow, on the next other
            // action.
            if (m_currentBodyDisplay != null && !m_currentBodyDisplay.activeSelf)
            {
                m_currentBodyDisplay.SetActive(true);
                ec.display.ShowShadow();
            }
        }

        // Because && binds tighter than ||, walk and run always show dust, and an air unit shows
        // it in any action when not at the peaceful home.
        if (action == TagEnum.walk || action == TagEnum.run || ec.HasTag(TagEnum.air_unit) && !Main.GetInstance().IsAtPeacefulHome())
        {
            ec.display.ShowVehicleDust();
        }
        else
        {
            ec.display.HideVehicleDust();
        }

        int level = (int)this.ec.GetLevel();
        TagEnum artset = this.ec.GetArtset();
        TagEnum direction = this.ec.display.GetCurrentDirectionName();
        // Passed as the team-colour flag, so troop bodies are always recoloured on rebuild.
        bool isVehicle = true;
        SpriteConfig spriteConfig = null;
        // Air barracks troops take a separate sprite config source, a z layer of -40 and never
        // restart from frame zero.
        bool heightOffset = this.ec.GetTroopHelper().IsAirBarracksTroop();

        //Barracks
        if (this.ec.GetTroopHelper().IsBarracksTroop())
        {
            spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec, action);
        }
        //Air Barracks
        else if (heightOffset)
        {
            spriteConfig = ConfigMgr.GetAirBarracksTroopSpriteConfig(ec, action);
        }
        //Mercenaries
        else if (this.ec.GetTroopHelper().IsMercenary())
        {
            spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec, action);
        }
        //Generals
        else if (this.ec.GetTroopHelper().IsGeneral())
        {
            spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec, action);
        }
        //Oil Barracks
        else if (ec.GetTroopHelper().IsOilBarracksTroop())
        {
            spriteConfig = Singleton<SpriteConfigMgr>.Instance.getEntitySpriteConfig(ec, action);
        }
        if (heightOffset)
        {
            this.UpdateCurrentBodyDisplay(spriteConfig, artset, level, isVehicle, -40f);
        }
        else
        {
            this.UpdateCurrentBodyDisplay(spriteConfig, artset, level, isVehicle, 400f);
        }

        if (heightOffset)
        {
            this.PlayAction(spriteConfig, action, direction, false);
        }
        else
        {
            // Attack restarts from frame zero; other actions continue from the current frame.
            bool playFromStart = (action == TagEnum.attack);

            this.PlayAction(spriteConfig, action, direction, playFromStart);
        }
    }

    /// <summary>
    /// Forwards to the cached animation, so a body must already have been built.
    /// </summary>
    public void DoFighterFlippedSpriteWorkAround()
    {
        m_cachedAnimation.SetFlipScaleState();
    }

    /// <summary>
    /// Stopping the previous tracked coroutine first keeps only one restoring interrupt running, so
    /// a newer interrupt is not undone by an older one's restore.
    /// </summary>
    public void DoInteruptingAnimation(TagEnum action, float animTime)
    {
        if (m_coroutine_interruptingAnimation != null)
        {
            ec.StopCoroutine(m_coroutine_interruptingAnimation);
        }
        m_coroutine_interruptingAnimation = InteruptingAnimation(action, animTime);
        ec.StartCoroutine(m_coroutine_interruptingAnimation);
    }

    /// <summary>
    /// This coroutine is not tracked, so neither DoInteruptingAnimation nor the cancel method can
    /// stop it.
    /// </summary>
    public void DoInteruptingAnimation_FreezeAtEnd(TagEnum action, float animTime)
    {
        ec.StartCoroutine(InteruptingAnimation_FreezeAtEnd(action, animTime));
    }

    /// <summary>
    /// With no body the callback runs at once, so callers always get completion.
    /// </summary>
    public void FadeIn(Action OnComplete, float time = 1f)
    {
        if (m_currentBodyDisplay != null)
        {
            Util.FadeIn(m_currentBodyDisplay, time, OnComplete);
        }
        else
        {
            OnComplete();
        }
    }

    public void FadeOut(Action OnComplete)
    {
        if (m_currentBodyDisplay != null)
        {
            Util.FadeOut(m_currentBodyDisplay, 1f, OnComplete);
        }
        else
        {
            OnComplete();
        }
    }

    /// <summary>
    /// Records art set and level first, detaches the old body and returns it to the sprite pool
    /// under its name, creates a new one from the config, parents it under the display, places it
    /// at the config position with the given z, caches its animated sprite, and optionally
    /// recolours it.
    /// </summary>
    private void ForceUpdateCurrentBodyDisplay(SpriteConfig spriteConfig, TagEnum artset, int level, bool usesTeamColor, float z_layer = 400f)
    {
        m_currentBodyArtSet = artset;
        m_currentBodyDisplayLevel = level;
        if (m_currentBodyDisplay != null)
        {
            m_currentBodyDisplay.transform.parent = null;
            GameObjectFactory.AddToSpritePool(m_currentBodyDisplay.name, m_currentBodyDisplay);
        }
        m_currentBodyDisplay = GameObjectFactory.CreateSpriteByImageConfig(spriteConfig);
        m_currentBodyDisplay.SetActive(true);
        Util.Parent(m_currentBodyDisplay, ec.display.display);
        // z layering
        m_currentBodyDisplay.transform.localPosition = new Vector3(spriteConfig.pos.x, spriteConfig.pos.y, z_layer);

        m_cachedAnimation = m_currentBodyDisplay.GetComponent<tk2dAnimatedSprite>();

        if (usesTeamColor)
        {
            ec.display.UpdateEntityColor();
        }

        if (Main.GetInstance().IsInAttackState() && ec.GetTroopHelper() != null && ec.GetTroopHelper().IsGeneral())
        {
            // In attack state, generals above level 79 and this one named general are scaled 1.2;
            // e.g. level 80 is scaled, level 79 is not.
            if (ec.GetLevel() > 79 || ec.entityId == TagEnum.general_macarthur)
            {
                m_currentBodyDisplay.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
        }
    }

    public TagEnum GetLastAction()
    {
        return m_lastAction;
    }

    private void PlayAction(SpriteConfig spriteConfig, TagEnum action, TagEnum direction)
    {
        PlayAction(spriteConfig, action, direction, false);
    }

    /// <summary>
    /// Without a restart the new clip starts at previousFrame + 1, keeping the animation phase
    /// across a direction change; e.g. previousFrame 3 plays the new clip from frame 4.
    /// previousFrame is read before the flip is applied.
    /// </summary>
    private void PlayAction(SpriteConfig spriteConfig, TagEnum action, TagEnum direction, bool playFromFrameZero)
    {
        m_lastAction = action;
        m_lastDirection = direction;

        int previousFrame = m_cachedAnimation.previousFrame;
        m_cachedAnimation.SetMeshFlipped(spriteConfig.ShouldFlipHorizontal, 1.0f);
        if (playFromFrameZero)
        {
            m_cachedAnimation.PlayFromFrame(spriteConfig.Animation, 0);
        }
        else
        {
            m_cachedAnimation.PlayFromFrame(spriteConfig.Animation, previousFrame + 1);
        }
    }

    /// <summary>
    /// -1 forces a rebuild on the next update and NULL makes the next action count as a change;
    /// direction and art set are left as they are.
    /// </summary>
    public void Reset()
    {
        m_currentBodyDisplayLevel = -1;
        m_lastAction = TagEnum.NULL;
    }

    /// <summary>
    /// Rebuilds only when level or art set differ; a new action at the same level and art set keeps
    /// the body and changes only the clip through PlayAction.
    /// </summary>
    private void UpdateCurrentBodyDisplay(SpriteConfig spriteConfig, TagEnum artset, int level, bool usesTeamColor, float z_layer = 400f)
    {
        // refresh the texture (change art style)
        if (m_currentBodyDisplayLevel != level || m_currentBodyArtSet != artset)
        {
            ForceUpdateCurrentBodyDisplay(spriteConfig, artset, level, usesTeamColor, z_layer);
        }
    }

    /// <summary>
    /// Built on first access from the talk effect config, marked permanent with the texture unload
    /// manager, and parented under the entity display.
    /// </summary>
    private GameObject fxDisplay
    {
        get
        {
            if (m_fxDisplay == null)
            {
                m_fxDisplay = GameObjectFactory.createSpriteByConfig("FX_Talk");
                TextureUnloadManager.getInstance().MarkAsPermanent(m_fxDisplay);
                Util.Parent(m_fxDisplay, ec.display.display);
            }
            return m_fxDisplay;
        }
    }
}
