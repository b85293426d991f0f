/*
 * Pools and drives particle effect instances. GetFromPool resolves a size variation, loads its
 * prefab once, and either reuses an inactive instance of that prefab or creates a new one with a
 * ParticleInfo attached. Play then positions and starts the instance and files it as looped or
 * unlooped. FixedUpdate counts unlooped effects down and returns them to their pool, while looped
 * ones stay active until StopLoopedParticle or ClearAllParticleSystems runs. When an entity is
 * passed, each start calls TrackParticleEffect and each stop calls UntrackParticleEffect.
 * ParticleInfo reaches this class through the static instance field.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffectsMgr
{
    private System.DateTime m_lastUpdate;
    /// <summary>
    /// Each list holds inactive instances of that prefab, and GetFromPool takes from index 0.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> m_pools = new Dictionary<GameObject, List<GameObject>>(); //Pools which are holding the prefabs of our particles
    /// <summary>
    /// Each value is the same list object stored in m_pools, so AddBackToPool can return an
    /// instance without knowing its prefab.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> m_poolLookups = new Dictionary<GameObject, List<GameObject>>(); //Quick Lookups for which pool contains what look up the pool for the gameobject we are currently using
    /// <summary>
    /// Keyed by the variation object itself, so each loaded variation loads its prefab once.
    /// </summary>
    private Dictionary<ParticleVariationConfig, GameObject> m_prefabs = new Dictionary<ParticleVariationConfig, GameObject>(); //Dictionary of prefabs so we don't have to load multiple times
    /// <summary>
    /// Only these are timed out in FixedUpdate; entries are split by ParticleSystem.loop in Play.
    /// </summary>
    private List<ParticleInfo> m_unloopedParticles = new List<ParticleInfo>(); //Particles in use currently
    private List<ParticleInfo> m_loopedParticles = new List<ParticleInfo>(); //Particles in use currently
    /// <summary>
    /// Scratch list so that FixedUpdate removes expired entries after iterating, since changing
    /// m_unloopedParticles inside its foreach would throw.
    /// </summary>
    private List<ParticleInfo> m_particlesToInactivate = new List<ParticleInfo>(); //Particles ready to back to pool

    /// <summary>
    /// ParticleInfo.OnDestroy calls through this field, so it must be assigned before any tracked
    /// instance is destroyed.
    /// </summary>
    public static ParticleEffectsMgr instance;
    public ParticleEffectsMgr()
    {
    }

	private List<TagEnum> m_loopingParticles;


    /// <summary>
    /// The object must have been handed out by GetFromPool, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    public void AddBackToPool( GameObject go )
    {
        go.SetActive( false );
        m_poolLookups[go].Add( go );

    }

    /// <summary>
    /// Ends every active effect at once, untracks it from its entity and empties both active lists.
    /// </summary>
    public void ClearAllParticleSystems()
    {
        foreach( ParticleInfo particle in m_loopedParticles )
        {
            particle.gameObject.SetActive( false );
            if( particle.assignedEntity != null )
            {
                particle.assignedEntity.UntrackParticleEffect( particle.effect );
            }
            AddBackToPool( particle.gameObject );
        }
        m_loopedParticles.Clear();
        foreach( ParticleInfo particle in m_unloopedParticles )
        {
            particle.gameObject.SetActive( false );
            if( particle.assignedEntity != null )
            {
                particle.assignedEntity.UntrackParticleEffect( particle.effect );
            }
            if( particle.effect == TagEnum.attack_bomber )//special one use gravity, should not put back to pool
            {
                Object.Destroy( particle.gameObject );
            }
            else
            {
                AddBackToPool( particle.gameObject );
            }
        }
        m_unloopedParticles.Clear();
    }

    /// <summary>
    /// Each fixed step subtracts Time.fixedDeltaTime; for example, a 1 s system with 0.02 s steps
    /// expires after 50 steps.
    /// </summary>
    public void FixedUpdate()
    {

        foreach( ParticleInfo particle in m_unloopedParticles )
        {
            particle.duration -= Time.fixedDeltaTime;
            if( particle.duration <= 0 )
            {
                m_particlesToInactivate.Add( particle );
                particle.gameObject.SetActive( false );

                if( particle.assignedEntity != null )
                {
                    particle.assignedEntity.UntrackParticleEffect( particle.effect );
                }
                if( particle.effect == TagEnum.attack_bomber )//special one use gravity, should not put back to pool
                {
                    Object.Destroy( particle.gameObject );
                }
                else
                {
                    AddBackToPool( particle.gameObject );
                }
            }
        }

        // Removal happens here because the list cannot change during the foreach above.
        foreach( ParticleInfo particle in m_particlesToInactivate )
        {
            m_unloopedParticles.Remove( particle );
        }
        m_particlesToInactivate.Clear();


    }

    /// <summary>
    /// Destroys pooled and active instances and drops every pool map, but keeps m_prefabs, so later
    /// calls instantiate fresh objects without reloading prefabs.
    /// </summary>
    public void FlushAllPools()
    {
        foreach( List<GameObject> pool in m_pools.Values )
        {
            foreach( GameObject go in pool )
            {
                Object.Destroy( go );
            }
            pool.Clear();
        }
        m_pools.Clear();

        foreach( List<GameObject> pool in m_poolLookups.Values )
        {
            foreach( GameObject go in pool )
            {
                Object.Destroy( go );
            }
            pool.Clear();
        }
        m_poolLookups.Clear();

        foreach( ParticleInfo particle in m_unloopedParticles )
        {
            if( particle != null )
                Object.Destroy( particle.gameObject );
        }
        m_unloopedParticles.Clear();

        foreach( ParticleInfo particle in m_loopedParticles )
        {
            if( particle != null )
                Object.Destroy( particle.gameObject );
        }
        m_loopedParticles.Clear();


    }

    /// <summary>
    /// A reused instance keeps its old position and is moved by Play; size selects the variation
    /// through ParticleConfig.GetVariation.
    /// </summary>
    public GameObject GetFromPool( TagEnum effectName, Vector3 location, int size = 1, EntityController ec = null )
    {
        GameObject prefab;
        ParticleVariationConfig particleVar = ParticleConfig.Get( effectName ).GetVariation( size );

        if( m_prefabs.ContainsKey( particleVar ) == false )
        {
            prefab = Util.LoadResource<GameObject>( GlobalVars.PARTICLES_FILE_PATH + particleVar.fileName, ".prefab", false );
            m_prefabs[particleVar] = prefab;
        }
        else
            prefab = m_prefabs[particleVar];

        List<GameObject> pool = null;
        GameObject particle = null;


        if( m_pools.ContainsKey( prefab ) == false )
        {
            m_pools[prefab] = new List<GameObject>();
        }
        pool = m_pools[prefab];

        if( pool.Count > 0 )
        {
            particle = pool[0];
            pool.Remove( particle );
        }
        else
        {
            // A new instance is placed, activated and advanced by a short simulation step before
            // ParticleInfo is attached.
            particle = Object.Instantiate( prefab ) as GameObject;
            particle.gameObject.transform.localPosition = location;
            particle.SetActive( true );
            particle.GetComponent<ParticleSystem>().Simulate( 0.005f, true );
            particle.AddComponent<ParticleInfo>();
        }

        // Recorded for reused and new instances alike, so that AddBackToPool finds the list.
        m_poolLookups[particle] = pool;

        ParticleInfo info = particle.GetComponent<ParticleInfo>();
        info.assignedEntity = ec;
        info.effect = effectName;
        // Unlooped effects live for the system's own duration, counted down in FixedUpdate.
        info.duration = particle.GetComponent<ParticleSystem>().duration;


        return particle;
    }

    /// <summary>
    /// Entity overloads use the entity's screen position, its box width as the size, and amount -1,
    /// so the system plays instead of bursting.
    /// </summary>
    public void Play( TagEnum effectName, EntityController go, bool forcePlay )
    {
        Play( effectName, IsoTransform.iso2Screen( go.isobody.position ), (int)go.isobody.box.x, -1, go, forcePlay );
    }

    public void Play( TagEnum effectName, Vector3 location, int size, int amount, EntityController ec, bool forcePlay )
    {
        GameObject particle;
        Play( out particle, effectName, location, size, amount, ec, forcePlay );
    }


    public void Play( TagEnum effectName, EntityController go )
    {
        Play( effectName, IsoTransform.iso2Screen( go.isobody.position ), (int)go.isobody.box.x, -1, go );
    }

    public void Play( out GameObject particle, TagEnum effectName, EntityController go )
    {
        Play( out particle, effectName, IsoTransform.iso2Screen( go.isobody.position ), (int)go.isobody.box.x, -1, go );
    }

    public void Play( out GameObject particle, TagEnum effectName, EntityController go, bool forcePlay )
    {
        Play( out particle, effectName, IsoTransform.iso2Screen( go.isobody.position ), (int)go.isobody.box.x, -1, go, forcePlay );
    }


    public void Play( TagEnum effectName, Vector3 location, int size, int amount = -1, EntityController ec = null )
    {
        GameObject particle;
        Play( out particle, effectName, location, size, amount, ec );
    }

    /// <summary>
    /// forcePlay skips the check; with an entity, ShouldPlay allows the effect only while the
    /// entity tracks none of it.
    /// </summary>
    public void Play( out GameObject particle, TagEnum effectName, Vector3 location, int size, int amount = -1, EntityController ec = null, bool forcePlay = false )
    {
        particle = null;

        bool canPlay = false;

        if( forcePlay )
            canPlay = true;
        else if( ec != null )
            canPlay = ( ShouldPlay( effectName, ec ) );
        else
            canPlay = ( ShouldPlay( effectName ) );


        if( canPlay )
        {
            particle = GetFromPool( effectName, location, size, ec );

            particle.SetActive( true );

            if( ec != null )
            {
                ec.TrackParticleEffect( effectName );
            }


            // rally_buff is set to depth 450; every other effect is set to 0.
            if( effectName == TagEnum.rally_buff )
            {
                location.z = 450;
            }
            else
            {
                location.z = 0;
            }
            particle.transform.localPosition = location;

            var particleSystem = particle.GetComponent<ParticleSystem>();

            // The burst grows with amount toward a limit of 50: amount 2000 gives 50·(1−1/2) = 25
            // particles, and amount 0 gives none.
            if( amount != -1 )
            {
                int count = (int)( 50f * ( 1f - 1f / ( 0.0005f * amount + 1f ) ) );
                particleSystem.Emit( count );
            }
            else
                particleSystem.Play();

            // This choice decides whether FixedUpdate times the effect out or it stays until
            // stopped.
            if( particleSystem.loop == false )
                m_unloopedParticles.Add( particleSystem.GetComponent<ParticleInfo>() );
            else
                m_loopedParticles.Add( particleSystem.GetComponent<ParticleInfo>() );
        }
    }

    public void PlayBuffParticle( TagEnum effectName, EntityController go )
    {
        GameObject particle;

        // Fruit trees always use size 3 instead of their box width.
        if( go.entityId == TagEnum.fruit_tree )
            Play( out particle, effectName, IsoTransform.iso2Screen( go.isobody.position ), 3, -1, go );
        else
        Play( out particle, effectName, IsoTransform.iso2Screen( go.isobody.position ), (int)go.isobody.box.x, -1, go );
    }


    // plays the matching particle and sound when resources are stolen
    public void PlayResourceStolen( TagEnum resourceType, float amount, EntityController go )
    {
        Vector3 location = IsoTransform.iso2Screen( go.isobody.position );
        // Other resource types play nothing; amount is truncated to int for both the burst and the
        // audio.
        switch( resourceType )
        {
            case TagEnum.GOLD:
                Play( TagEnum.gold_damage, location, 1, (int)amount, go );
                Util.PlayParticleResourceAudio( TagEnum.gold_damage, (int)amount );
                break;
            case TagEnum.FOOD:
                Play( TagEnum.food_damage, location, 1, (int)amount, go );
                Util.PlayParticleResourceAudio( TagEnum.food_damage, (int)amount );
                break;
            case TagEnum.OIL:
                Play( TagEnum.oil_damage, location, 1, (int)amount, go );
                Util.PlayParticleResourceAudio( TagEnum.oil_damage, (int)amount );
                break;

        }
    }

    /// <summary>
    /// Called from ParticleInfo.OnDestroy; if the object is known, the whole pool list it came from
    /// is emptied and its lookup is dropped.
    /// </summary>
    public void RemoveParticle( GameObject go )
    {
        m_loopedParticles.Remove( go.GetComponent<ParticleInfo>() );
        m_unloopedParticles.Remove( go.GetComponent<ParticleInfo>() );
        if( m_poolLookups.ContainsKey( go ) )
        {
            m_poolLookups[go].Clear();
            m_poolLookups.Remove( go );
        }
    }

    /// <summary>
    /// Without an entity there is no limit on copies.
    /// </summary>
    private bool ShouldPlay( TagEnum effectName )
    {
        return true;
    }

    /// <summary>
    /// Limits each entity to one tracked copy of a given effect.
    /// </summary>
    private bool ShouldPlay( TagEnum effectName, EntityController ec )
    {
        return ec.NumParticlesTracked( effectName ) < 1;
    }

    /// <summary>
    /// this function is used to stop particle
    /// </summary>
    public void StopLoopedParticle( TagEnum particle, EntityController go )
    {
        ParticleInfo pivot = null;

        // Only the first match is stopped and returned to its pool.
        foreach( ParticleInfo item in m_loopedParticles )
        {
            if( item.assignedEntity == go && item.effect == particle )
            {
                item.gameObject.SetActive( false );
                AddBackToPool( item.gameObject );
                go.UntrackParticleEffect( particle );
                pivot = item;
                break;
            }
        }

        // Removed after the loop because the list cannot change during its foreach.
        if( pivot != null )
        {
            m_loopedParticles.Remove( pivot );
        }
    }

}
