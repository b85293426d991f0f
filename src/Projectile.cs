/*
 * Fires pooled projectile sprites along an arc in isometric space and recycles them. Fire takes an
 * idle object from a static per-tag pool, or builds one from its ProjectileConfig. Go then
 * computes the flight time, launch velocity and a lifetime. Update moves the object each frame
 * from elapsed time after an optional delay. FixedUpdate separately counts down the lifetime,
 * invokes the completion callback when it runs out, waits for smoke to fade and returns the object
 * to the pool, which every instance shares.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : MonoBehaviour
{

    public ProjectileConfig config;
    private Vector3 m_isoSrcPos;
    private Vector3 m_isoDestPos;
    public Action OnComplete;
    private EntityController m_target;
    /// <summary>
    /// Flight duration in seconds; Update advances m_timeElapsed up to this value.
    /// </summary>
    private float m_totalTime;
    private float m_timeElapsed;
    /// <summary>
    /// True from Go until the flight reaches m_totalTime or Reset runs; Update moves nothing while
    /// false.
    /// </summary>
    private bool m_enabled;
    private float m_delayTime;
    /// <summary>
    /// Set once the delay has run out; flight movement only starts after that.
    /// </summary>
    private bool m_visible;

    public GameObject image;
    public GameObject smoke;

    private float m_angle;
    private Vector3 m_velocity;
    /// <summary>
    /// Records that the reveal frame, which shows the image and starts particles, has happened;
    /// m_timeElapsed only advances on later frames.
    /// </summary>
    private bool m_once;
    /// <summary>
    /// False on the first visible frame, so that frame only places the object at its start point
    /// before any reveal or rotation.
    /// </summary>
    private bool m_skipFirst = false;

    /// <summary>
    /// Negated source z, fed into the vertical velocity so that the arc ends at z = 0.
    /// </summary>
    private float m_srcPositionZOffset;
    
    /// <summary>
    /// Idle projectile objects per config tag, shared by all instances; RepoolProjectile appends
    /// and GetFreeProjectile takes from the front.
    /// </summary>
    private static Dictionary<TagEnum, List<GameObject>> m_projectilePool = new Dictionary<TagEnum, List<GameObject>>(TagEnumComparer.Instance);
    /// <summary>
    /// Completion callback given to Go; FixedUpdate invokes it when m_TTL expires, not when the
    /// flight itself ends.
    /// </summary>
    private Action m_onProjectileExpire;
    
    private bool m_isAlive = false;
    private bool m_readyForRepooling = false;

    /// <summary>
    /// Lifetime countdown in fixed-step seconds, set to flight time plus delay; m_TTLSmoke is the
    /// extra wait after expiry before repooling.
    /// </summary>
    private float m_TTL = 0f;
    private float m_TTLSmoke = 0f;
    

    public void Config(ProjectileConfig config)
	{
        this.config = config;
	}

    /// <summary>
    /// Returns without firing if no projectile is obtained.
    /// </summary>
    public static void Fire(TagEnum animationName, Vector3 isoSrcLoc, EntityController target, Action OnComplete) {
        
        Projectile projectile = GetFreeProjectile(animationName);
        if (projectile != null) {
            projectile.Go(isoSrcLoc, target, () =>  OnComplete());
        }
    }

    public static void Fire(TagEnum animationName, Vector3 isoSrcLoc, Vector3 isoDestLoc, Action OnComplete)
    {        
        Projectile projectile = GetFreeProjectile(animationName);

        projectile.Go(isoSrcLoc, isoDestLoc, () => OnComplete());
    }

    /// <summary>
    /// Runs two timers in fixed steps. The first is the lifetime, which ends by calling the
    /// callback, stopping smoke and hiding the image. The second is a 1.5 s smoke wait, after which
    /// the object is deactivated and pooled. Update uses frame time instead, so the callback need
    /// not coincide exactly with the visual end of the flight.
    /// </summary>
    void FixedUpdate()
    {
        if (m_isAlive)
        {
            m_TTL -= Time.fixedDeltaTime;
            if (m_TTL <= 0)
            {
                m_onProjectileExpire();
                if (smoke != null && smoke.GetComponent<ParticleSystem>() != null)
                {
                    smoke.GetComponent<ParticleSystem>().Stop();
                }
                image.SetActive(false);

                m_isAlive = false;
                m_readyForRepooling = true;
                m_TTLSmoke = 1.5f; //wait for smoke TTL before repooling
            }
        }

        if (m_readyForRepooling)
        {
            m_TTLSmoke -= Time.fixedDeltaTime;
            if (m_TTLSmoke <= 0)
            {
                RepoolProjectile(gameObject);
                m_readyForRepooling = false;
            }
        }
    }

    /// <summary>
    /// Destroys every idle pooled object and empties the lists; objects in flight are not in the
    /// lists, so they survive and later repool into the emptied lists.
    /// </summary>
    public static void FlushPool()
    {
        foreach (List<GameObject> list in m_projectilePool.Values)
        {
            foreach(GameObject go in list)
            {
                go.GetComponent<Projectile>().Reset();
                GameObject.Destroy(go);
            }
            list.Clear();
        }
    }

    /// <summary>
    /// When the tag's list is empty, builds a new root GameObject with this component, a sprite
    /// child from imageId and, if configured, a smoke child. Otherwise it reuses the first idle
    /// object. Either way, Reset reactivates it and hides its renderers before it is returned.
    /// </summary>
    private static Projectile GetFreeProjectile(TagEnum animationName)
    {
        ProjectileConfig config = ProjectileConfig.Get(animationName);
        Projectile projectile;

        if (!m_projectilePool.ContainsKey(animationName))
        {
            m_projectilePool[animationName] = new List<GameObject>();
        }

        if (m_projectilePool[animationName].Count == 0)
        {
            GameObject go = new GameObject(animationName.ToString());
            projectile = go.AddComponent<Projectile>();
            projectile.Config(config);

            GameObject image = GameObjectFactory.createSpriteByConfig(config.imageId);
            image.SetActive(true);
            image.transform.parent = go.transform;
            projectile.image = image;


            if (!String.IsNullOrEmpty(config.smokeImageId))
            {
                GameObject smoke = GameObjectFactory.createSpriteByConfig(config.smokeImageId);
                smoke.SetActive(true);
                smoke.transform.parent = go.transform;
                projectile.smoke = smoke;
            }
            projectile = go.GetComponent<Projectile>();
        }
        else
        {
            GameObject go = m_projectilePool[animationName][0];
            m_projectilePool[animationName].RemoveAt(0);
            projectile = go.GetComponent<Projectile>();            
        }
        
        projectile.Reset();
        return projectile;
    }

    public void Go(Vector3 isoSrcPos, EntityController target, Action OnComplete)
    {        
        m_target = target;
        Go(isoSrcPos, target.isobody.position, OnComplete);
    }

    /// <summary>
    /// Shifts the start toward the destination, places the object there and sets the timing and arc
    /// state that Update and FixedUpdate read; the image and smoke stay hidden until the reveal
    /// frame.
    /// </summary>
    public void Go(Vector3 isoSrcPos, Vector3 isoDestPos, Action OnComplete)
    {
        //src is offset foward, so that smoke and ball would appear in front of the cannon
        isoSrcPos = isoSrcPos + (isoDestPos - isoSrcPos).normalized * config.forwardOffset;

        m_isoSrcPos = isoSrcPos;
        m_isoDestPos = isoDestPos;
        transform.position = IsoTransform.iso2Screen(isoSrcPos);
        m_srcPositionZOffset = -isoSrcPos.z;

        m_enabled = true;

        //this is a cheap hack as there is no time factor in this formula
        m_totalTime = 70f / Mathf.Pow(config.speed, 2);

        // Anti-air shots aim ahead of the target by its normalized direction times its speed; this
        // reads m_target, which the target overload of Go assigns.
        if(config.name == TagEnum.Ammo_Antiair)
        {
            m_isoDestPos = m_isoDestPos + Vector3.Normalize(m_target.isobody.direction) * m_target.isobody.speed;
        }
	
        m_timeElapsed = 0.0f;
        m_delayTime = config.delay;
        m_once = false;
        m_visible = false;
        image.renderer.enabled = false;
        if (smoke != null)
        {
            smoke.renderer.enabled = false;
        }
        // archHeight is scaled so that 10 maps to 90°; the 0.01 floor keeps the sine from being
        // zero in the z velocity below.
        m_angle = Mathf.Max(0.01f, config.archHeight / 10 * 90);
        // The cos and sin factors here cancel against those in Update. With T = m_totalTime, x and
        // y move linearly from source to destination, and z follows dz(t) = (s − h − 4.9T²)·t/T +
        // 4.9t², ending at s − h. That brings the final z (src.z + h + dz) to 0. Example: with
        // src.z = 0, h = 0 and speed 10 (T = 70/10² = 0.7), dz = 4.9·t·(t − 0.7), about −0.6 at t
        // = 0.35.
        m_velocity = (m_isoDestPos - m_isoSrcPos) / (Mathf.Cos(m_angle * Mathf.Deg2Rad) * m_totalTime);
        m_velocity.z = (-config.heightOffset + m_srcPositionZOffset + (-9.8f / 2.0f) * (m_totalTime * m_totalTime)) / ((Mathf.Sin(Mathf.Deg2Rad * m_angle)) * m_totalTime);

        m_isAlive = true;
        m_readyForRepooling = false;
        // Lifetime covers delay plus flight; for example, a 0.3 s delay and a 0.7 s flight give
        // 1.0 s before FixedUpdate calls the callback.
        m_TTL = m_totalTime + m_delayTime;
        m_onProjectileExpire = OnComplete;
    }
    
    public static void HintOnUseSprite(TagEnum animationName)
    {
        ProjectileConfig config = ProjectileConfig.Get(animationName);
        
        GameObjectFactory.HintOnUseSprite(config.imageId);
    }

    /// <summary>
    /// Preallocates one sprite of the projectile image in the factory pool.
    /// </summary>
    public static void PreloadAnimation(TagEnum animationName)
    {
        ProjectileConfig config = ProjectileConfig.Get(animationName);
        
        GameObjectFactory.AllocateSpritePool(config.imageId, 1);
    }

    /// <summary>
    /// Deactivates the object and appends it to the list for its config name; GetFreeProjectile
    /// creates that list before the object is first built.
    /// </summary>
    public static void RepoolProjectile(GameObject gameObject)
    {
        gameObject.SetActive(false);

        m_projectilePool[gameObject.GetComponent<Projectile>().config.name].Add(gameObject);
    }

    /// <summary>
    /// Puts the object into a hidden, idle state and reactivates the GameObject that
    /// RepoolProjectile deactivated; particle images are deactivated here and reactivated on the
    /// reveal frame.
    /// </summary>
    public void Reset()
    {
        m_isAlive = false;
        
        m_enabled = false;
        m_delayTime = 0f;
        m_visible = false;
        image.renderer.enabled = false;
        if (image.GetComponent<ParticleSystem>() != null)
        {
            image.gameObject.SetActive(false);
            image.GetComponent<ParticleSystem>().Stop();
        }
        if (smoke != null)
        {
            smoke.renderer.enabled = false;
            if (smoke.GetComponent<ParticleSystem>() != null)
            {
                smoke.GetComponent<ParticleSystem>().Stop();
            }
        }

        m_target = null;
        gameObject.SetActive(true);
    }
    
    // Update is called once per frame
    void Update()
    {
        // After expiry only FixedUpdate's smoke timer runs, so the object stays where it is.
        if(m_readyForRepooling)
        {
            return;
        }

        if (Time.deltaTime < 0.001f)
        {
            //skip on too small time frame, this can happen when redirecting Unity window
            return;
        }

        if (m_enabled)
        {
            // The delay counts down first; the frame it is used up makes the projectile visible
            // and clears m_skipFirst, so placement begins in that same frame.
            if (m_delayTime > 0)
            {
                m_delayTime -= Time.deltaTime;
            }
            else if (!m_visible)
            {
                m_skipFirst = false;
                m_visible = true;
            }


            if (m_visible)
            {
                if (m_timeElapsed < m_totalTime)
                {
                    // Heat-seeking rounds retarget every frame to the target's current position,
                    // recomputing velocity from the original source with Go's formula, so the
                    // whole path shifts with the target.
                    if(config.heatSeeking && m_target != null)
                    {
                        m_isoDestPos = m_target.isobody.position;
                        m_velocity = (m_isoDestPos - m_isoSrcPos) / (Mathf.Cos(m_angle * Mathf.Deg2Rad) * m_totalTime);
                        m_velocity.z = (-config.heightOffset + m_srcPositionZOffset + (-9.8f / 2.0f) * (m_totalTime * m_totalTime)) / ((Mathf.Sin(Mathf.Deg2Rad * m_angle)) * m_totalTime);
                    }

                    //update in iso coordinates and then convert it to screen for be
                    float dx = (m_velocity.x * Mathf.Cos(m_angle * Mathf.Deg2Rad)) * m_timeElapsed;
                    float dy = (m_velocity.y * Mathf.Cos(m_angle * Mathf.Deg2Rad)) * m_timeElapsed;
                    // Subtracting the negative gravity term adds 4.9·t²; see Go for how the z
                    // velocity makes this end at z = 0.
                    float dz = (m_velocity.z * Mathf.Sin(m_angle * Mathf.Deg2Rad)) * m_timeElapsed - ((-9.8f / 2.0f) * Mathf.Pow(m_timeElapsed, 2));

                    Vector3 screenPos = IsoTransform.iso2Screen(new Vector3(dx, dy, dz) + m_isoSrcPos + new Vector3(0, 0, config.heightOffset));
                    // Screen-space step since the previous frame, used below to orient the sprite.
                    Vector3 dist = screenPos - transform.position;
                    transform.position = screenPos;
                    if(m_skipFirst)
                    {
                        // The reveal frame shows the image and restarts its animation and
                        // particles without advancing m_timeElapsed, so the flight still begins
                        // from t = 0.
                        if(!m_once)
                        {
                            m_once = true;
                            var animatedSprite = image.transform.gameObject.GetComponent<tk2dAnimatedSprite>();
                            if(animatedSprite != null)
                            {
                               animatedSprite.PlayFromFrame(0);
                            }
                            image.renderer.enabled = true;
                            if (image.GetComponent<ParticleSystem>() != null)
                            {
                                image.gameObject.SetActive(true);
                                image.GetComponent<ParticleSystem>().Clear();
                                image.GetComponent<ParticleSystem>().Play();
                            }

                            if (smoke != null)
                            {
                                 smoke.GetComponent<ParticleSystem>().Simulate(0.0005f, true);
                                 smoke.GetComponent<ParticleSystem>().Clear();
                                 smoke.GetComponent<ParticleSystem>().Play();
                            }                          
                        }                        
                        else
                        {
                            m_timeElapsed += Time.deltaTime;
                        }
                        if (config.pointsAtTarget)
                        {

                            // Atan2 gives the travel direction in degrees, and subtracting 90
                            // aligns the sprite's up axis with it; for example, moving straight
                            // right (dist.y = 0, dist.x > 0) gives −90°.
                            transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dist.y, dist.x) * (180f / Mathf.PI) - 90f);

                        }                        
                    }                    
                    m_skipFirst = true;
                }
                else
                {
                    // Flight over: the image is hidden and its effects stopped, while the smoke is
                    // left to fade; repooling waits for FixedUpdate's timers.
                    m_enabled = false;
                    image.renderer.enabled = false;

                    if (image.GetComponent<ParticleSystem>() != null)
                    {
                        image.GetComponent<ParticleSystem>().Stop();
                        image.gameObject.SetActive(false);
                    }

                    if(smoke != null && smoke.GetComponent<ParticleSystem>() != null)
                    {
                        smoke.GetComponent<ParticleSystem>().Stop();
                    }
                }
                
            }
        }
    
	}
}
