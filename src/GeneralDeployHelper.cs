/*
 * Tracks the selected general's tag and saves or loads it as a string in a one-key dictionary.
 */
using System.Collections.Generic;

public class GeneralDeployHelper
{
	private EntityController ec;

	private TagEnum m_general;

	public GeneralDeployHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
	}

	public void Reset()
	{
	}

	public void SetActiveGeneral(TagEnum general)
	{
		// Does the same as SetGeneral; both overwrite the single stored tag.
		m_general = general;
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary["m_general"] = m_general.ToString();
		return dictionary;
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
		// Expects the dictionary written by GetSaveObject, turning the saved string back into a
		// tag.
		m_general = Tag.GetTagFromString(dictionary["m_general"] as string);
	}

	public TagEnum GetGeneral()
	{
		return m_general;
	}

	public void SetGeneral(TagEnum _general)
	{
		m_general = _general;
	}
}
