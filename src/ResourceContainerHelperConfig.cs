/*
 * Reads the list of resource types a storage building holds.
 */
using System.Collections.Generic;

public class ResourceContainerHelperConfig
{
	public List<TagEnum> resources;

	public ResourceContainerHelperConfig(BXmlNode config)
	{
		this.resources = Util.Xml2StatList(config.FindChild("list"));
	}
}
