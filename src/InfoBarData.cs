/// <summary>
/// A value-type bundle of display fields for an info bar; because it is a struct, each assignment
/// copies every field.
/// </summary>
public struct InfoBarData
{
	public string title;
	public string subtitle;
	public byte negativeChange;
	public byte hideChange;
	public string changedAmount;
	public float max;
	public float current;
	public float next;
	public string spriteId;
	public bool flag;
	public TagEnum type;
	public TagEnum entityType;
	public int entityLevel;
	public int entityStage;
}
