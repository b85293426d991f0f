/*
 * Converts each node from an iterator into a ushort tag using Util.XmlTagEnumNoEdit on its
 * "value", keeping node order.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class TagConfig 
{
	[ProtoMember(1)]
	public List<ushort> tags;

	public TagConfig(BXmlNodeIterator tagNodes)
	{
		tags = new List<ushort>();
		foreach (BXmlNode node in tagNodes)
		{
			tags.Add((ushort)Util.XmlTagEnumNoEdit(node, "value"));
		}
	}
	
}
