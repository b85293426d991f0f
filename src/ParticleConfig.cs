/*
 * Builds particle effect configs from XML and keys them by effect tag, each holding one or more
 * size-based variations. Get reads the loaded table from Main.gameConfig, and GetVariation picks
 * the variation matching a size.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleConfig
{
    public TagEnum particleName;
    public List<ParticleVariationConfig> variations;

    public ParticleConfig()
    {
    }

    public static ParticleConfig Get( TagEnum id )
    {
        return Main.gameConfig.particles[id];
    }

    public static ParticleConfig GetByXml( BXmlNode node )
    {
        ParticleConfig config = new ParticleConfig();
        config.particleName = Util.XmlTagEnumNoEdit( node, "name" );
        config.variations = ParticleVariationConfig.GetManyByXml( node.FindChildren( "particle" ) );
        return config;
    }

    /// <summary>
    /// A later node with the same name replaces an earlier one.
    /// </summary>
    public static Dictionary<TagEnum, ParticleConfig> GetManyByXml( BXmlNodeIterator nodes )
    {
        Dictionary<TagEnum, ParticleConfig> dictionary = new Dictionary<TagEnum, ParticleConfig>( TagEnumComparer.Instance );
        foreach( BXmlNode node in nodes )
        {
            ParticleConfig item = ParticleConfig.GetByXml( node );
            dictionary[item.particleName] = item;
        }

        return dictionary;
    }

    /// <summary>
    /// sizeMin is inclusive and sizeMax exclusive; with [0,2) and [2,5), size 3 gives the second. A
    /// size matching no range falls back to the first entry, so the list must not be empty.
    /// </summary>
    public ParticleVariationConfig GetVariation( int size )
    {
        for( int i = 0; i < this.variations.Count; i++ )
        {
            int sizeMin = this.variations[i].sizeMin;
            int sizeMax = this.variations[i].sizeMax;
            if( ( size >= sizeMin ) && ( size < sizeMax ) )
                return this.variations[i];
        }

        return this.variations[0];
    }
}
