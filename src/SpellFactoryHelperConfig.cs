/*
 * A protobuf-serializable list of spell type tags, read from the spellTypes child by
 * Util.Xml2StatList.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class SpellFactoryHelperConfig
{
	[ProtoMember(1,IsRequired=true)]
	public List<TagEnum> spellTypes;

	public SpellFactoryHelperConfig(BXmlNode config)
	{
		spellTypes = Util.Xml2StatList(config.FindChild("spellTypes"));
	}
}
