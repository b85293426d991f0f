/*
 * Turns one XML asset node into a record of display settings, and a list of such nodes into a list
 * of records in node order. GetManyByXml calls GetByXml once per node. GetByXml reads each
 * attribute with a fallback value, then attaches an image config only when an asset name is
 * present.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayAssetConfig
{

    public string state;
    public string layer;
    public string type;
    public string assetName;
    public int size;
    public bool blinks;
    public bool blips;
    public Vector3 offset;
    public bool flipH;
    public bool random;
    public float depthSortOffset;

	public bool hasImage;
	public ImageConfig imageConfig;

	/// <summary>
	/// Offset takes only X and Y from the node, and Z is fixed at 0. Size falls back to 1 and every
	/// flag falls back to false.
	/// </summary>
	public static DisplayAssetConfig GetByXml(BXmlNode node)
    {
        DisplayAssetConfig dac = new DisplayAssetConfig();
        dac.state = Util.XmlString(node,"state", string.Empty);
        dac.layer = Util.XmlString(node, "layer", string.Empty);
        dac.type = Util.XmlString(node, "type", string.Empty);
        dac.assetName = Util.XmlString(node, "assetName", string.Empty);
        dac.size = Util.XmlInt(node, "size", 1);
        dac.blinks = Util.XmlBool(node, "blinks", false);
        dac.blips = Util.XmlBool(node, "blips", false);
        dac.random = Util.XmlBool(node, "random", false);
        dac.offset = new Vector3(
            Util.XmlFloat(node, "offsetX", 0),
            Util.XmlFloat(node, "offsetY", 0), 0
        );
        dac.flipH = Util.XmlBool(node, "flipH", false);

		// An empty asset name means no image: hasImage is false and imageConfig stays null, so
		// callers check hasImage before using imageConfig.
		if (dac.assetName == string.Empty) {
			dac.hasImage = false;
			return dac;
		}

		dac.hasImage = true;
		dac.imageConfig = ImageConfig.Get(dac.assetName);

        return dac;
    }

    public static List<DisplayAssetConfig> GetManyByXml(BXmlNodeIterator nodes)
    {
        List<DisplayAssetConfig> ret = new List<DisplayAssetConfig>();
        foreach(BXmlNode node in nodes)
        {
            DisplayAssetConfig dac = DisplayAssetConfig.GetByXml(node);
            ret.Add(dac);
        }

        return ret;
    }

}
