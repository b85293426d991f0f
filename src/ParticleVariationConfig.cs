/*
 * Reads one particle variation from XML: the prefab path, relative to the particles folder, and
 * the size range it serves. GetManyByXml keeps the node order, which matters because
 * ParticleConfig.GetVariation falls back to the first entry.
 */
using System.Collections.Generic;

public class ParticleVariationConfig
{
    public string fileName;
    public int sizeMin;
    public int sizeMax;

    public ParticleVariationConfig()
    {
    }

    public static ParticleVariationConfig GetByXml( BXmlNode node )
    {
        ParticleVariationConfig config = new ParticleVariationConfig();
        // Missing attributes give an empty path and a 0–0 range, which no size can match.
        config.fileName = Util.XmlString( node, "path", string.Empty );
        config.sizeMin = Util.XmlInt( node, "sizeMin", 0 );
        config.sizeMax = Util.XmlInt( node, "sizeMax", 0 );
        return config;
    }

    public static List<ParticleVariationConfig> GetManyByXml( BXmlNodeIterator nodes )
    {
        List<ParticleVariationConfig> list = new List<ParticleVariationConfig>();
        foreach( BXmlNode node in nodes )
        {
            list.Add( ParticleVariationConfig.GetByXml( node ) );
        }
        return list;
    }
}
