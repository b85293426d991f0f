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

	public string GetDescription(EntityController ec = null)
	{
		// Per-level lists win when present; the level indexes straight into them, so each list
		// needs one entry per reachable level.
		if (descriptionIDs.Count > 0 && ec != null)
		{
			return LocMgr.instance.Get(descriptionIDs[ec.GetLevel()]);
		}
		return LocMgr.instance.Get(descriptionID);
	}

	/// <summary>
	/// Without an entity, or with an empty list, the single shared ID is used.
	/// </summary>
	public string GetDisplayName(EntityController ec = null)
	{
		if (displayNamesIDs.Count > 0 && ec != null)
		{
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
