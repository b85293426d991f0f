/*
 * Holds level and variant configs as required protobuf members 1 and 2, which the constructor
 * fills from a BXmlNode tree.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class RandomLevelBuilderConfig
{
	[ProtoMember(1,IsRequired=true)]
	public List<MongolLevelConfig> mongolLevels;
	[ProtoMember(2,IsRequired=true)]
	public List<MongolVariantConfig> mongolLevelVariants;

	/// <summary>
	/// Reads the game config root's "mongolLevels" and "mongolLevelVariants" sections.
	/// </summary>
	public RandomLevelBuilderConfig(BXmlNode root)
	{
		mongolLevels = new List<MongolLevelConfig>();
		// Levels are converted one node at a time, in the order FindChildren yields them.
		foreach (BXmlNode node in root.FindChild("mongolLevels").FindChildren("level"))
		{
			mongolLevels.Add(MongolLevelConfig.GetByXml(node));
		}
		// Variants are converted as a whole list by a single call, not node by node.
		mongolLevelVariants = MongolVariantConfig.GetManyByXml(root.FindChild("mongolLevelVariants").FindChildren("variant"));
	}
}
