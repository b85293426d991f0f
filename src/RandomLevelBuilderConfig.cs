using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class RandomLevelBuilderConfig
{
	/// <summary>
	/// Field numbers 1 and 2 form the wire contract and must not be renumbered.
	/// </summary>
	[ProtoMember(1,IsRequired=true)]
	public List<MongolLevelConfig> mongolLevels;
	[ProtoMember(2,IsRequired=true)]
	public List<MongolVariantConfig> mongolLevelVariants;
}
