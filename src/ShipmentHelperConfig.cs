using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class ShipmentHelperConfig
{
	/// <summary>
	/// With IsRequired the field is always serialized, even when it holds its default value.
	/// </summary>
	[ProtoMember(1,IsRequired=true)]
	public List<Shipment> shipments;
}
