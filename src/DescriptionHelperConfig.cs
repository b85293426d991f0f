/*
 * Reads localization text IDs for an entity's texts from XML and turns them into strings through
 * LocMgr. Display name and description can come from per-level ID lists. If a list is empty or no
 * entity is passed, the single shared ID is used instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class DescriptionHelperConfig
{
	private int displayNameID;

	private int descriptionID;

	private int priceTextID;

	private int cornerTextID;

	private List<int> displayNamesIDs;

	private List<int> descriptionIDs;

	/// <summary>
	/// The shared IDs are attributes; per-level IDs are "displayName" and "description" children
	/// in level order, each with a textID.
	/// </summary>
	public DescriptionHelperConfig(BXmlNode config)
	{
		// Any missing attribute is read as ID 0.
		displayNameID = Util.XmlInt(config, "displayNameID", 0);
		descriptionID = Util.XmlInt(config, "descriptionID", 0);
		priceTextID = Util.XmlInt(config, "priceTextID", 0);
		cornerTextID = Util.XmlInt(config, "cornerTextID", 0);
		displayNamesIDs = new List<int>();
		foreach (BXmlNode node in config.FindChildren("displayName"))
		{
			displayNamesIDs.Add(Util.XmlInt(node, "textID", 0));
		}
		descriptionIDs = new List<int>();
		foreach (BXmlNode node in config.FindChildren("description"))
		{
			descriptionIDs.Add(Util.XmlInt(node, "textID", 0));
		}
	}

	public string GetDescription(EntityController ec = null)
	{
		if (descriptionIDs.Count > 0 && ec != null)
		{
			// The list is indexed by ec.GetLevel(), so level 0 takes the first description child.
			// A level at or beyond the list's Count throws ArgumentOutOfRangeException.
			return LocMgr.instance.Get(descriptionIDs[ec.GetLevel()]);
		}
		return LocMgr.instance.Get(descriptionID);
	}

	public string GetDisplayName(EntityController ec = null)
	{
		if (displayNamesIDs.Count > 0 && ec != null)
		{
			// This follows the same per-level rule: with two displayName children, level 1 takes
			// the second textID.
			return LocMgr.instance.Get(displayNamesIDs[ec.GetLevel()]);
		}
		return LocMgr.instance.Get(displayNameID);
	}

	public string GetPriceText()
	{
		return LocMgr.instance.Get(priceTextID);
	}

	public string GetCornerText()
	{
		return LocMgr.instance.Get(cornerTextID);
	}
}
