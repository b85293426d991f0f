using System.Collections.Generic;

/// <summary>
/// The child entities of a group helper, by group id, read from its "child" nodes.
/// </summary>
public class GroupHelperConfig
{
	public Dictionary<string, List<GroupChildConfig>> groups;

	public GroupHelperConfig(BXmlNode config)
	{
		this.groups = new Dictionary<string, List<GroupChildConfig>>();
		foreach (GroupChildConfig child in GroupChildConfig.GetManyByXml(config.FindChildren("child")))
		{
			if (!this.groups.ContainsKey(child.groupId))
			{
				this.groups[child.groupId] = new List<GroupChildConfig>();
			}
			this.groups[child.groupId].Add(child);
		}
	}
}
