/*
 * Tags a particle instance with its effect, entity and remaining lifetime, and unregisters it when
 * destroyed.
 */
using UnityEngine;

public class ParticleInfo : MonoBehaviour
{

    public EntityController assignedEntity;
    public TagEnum effect;

    public float duration;

    public void OnDestroy()
    {
        ParticleEffectsMgr.instance.RemoveParticle( this.gameObject );
    }
}
