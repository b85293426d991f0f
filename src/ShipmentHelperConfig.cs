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

	/// <summary>
	/// The "shipment" children are read as the present workshop reads its own.
	/// </summary>
	public ShipmentHelperConfig(BXmlNode config)
	{
		shipments = new EventPresentWorkshopHelperConfig(config).shipments;
	}
}
