using System.Collections.Generic;

/// <summary>
/// The presents a workshop makes, one "shipment" child each: its level bracket, its cost, the
/// reward on collection and the entity it hands out.
/// </summary>
public class EventPresentWorkshopHelperConfig
{
	public List<Shipment> shipments;

	public EventPresentWorkshopHelperConfig(BXmlNode config)
	{
		this.shipments = new List<Shipment>();
		foreach (BXmlNode node in config.FindChildren("shipment"))
		{
			this.shipments.Add(new Shipment(
				Util.XmlString(node, "name", string.Empty),
				Util.XmlString(node, "displayName", string.Empty),
				Util.XmlInt(node, "displayNameID", 0),
				Util.XmlInt(node, "minLevel", 0),
				Util.XmlInt(node, "maxLevel", 0),
				ReadAmount(node.FindChild("cost")),
				ReadAmount(node.FindChild("reward")),
				ReadAmount(node.FindChild("contents"))));
		}
	}

	private static KeyValuePair<TagEnum, FuzzedInt> ReadAmount(BXmlNode node)
	{
		return new KeyValuePair<TagEnum, FuzzedInt>(Util.XmlTagEnum(node, "key", TagEnum.NULL), FuzzedInt.Create(ref Shipment.shipmentCoefficients, Util.XmlInt(node, "amount", 0)));
	}
}
