/// <summary>
/// Links an entity to its parent and group id; GroupHelper.ShowGroupObjects fills these fields.
/// </summary>
public class GroupChild {
	public EntityController parent;
	public bool isChild;
	public string groupId;

    public GroupChild() {}
}
