using System.Collections.Generic;

/// <summary>
/// Selection state of one entity: Select shows the lite info window over it (again, to refresh
/// it), Unselect hides it, and the info bar lists are gathered from the entity's parts.
/// </summary>
public class SelectedInfoHelper : IHelper
{
	private EntityController ec;
	private bool m_selected;

	public SelectedInfoHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public bool IsSelected()
	{
		return m_selected;
	}

	public void Select()
	{
		m_selected = true;
		ec.GetOverlayComponent().ShowSelectedInfoWin(ec);
	}

	public void Unselect()
	{
		if (m_selected)
		{
			m_selected = false;
			ec.GetOverlayComponent().HideSelectedInfoWin();
		}
	}

	public void Reset()
	{
		m_selected = false;
	}

	public List<InfoBarData> GetInfoBarDataList()
	{
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		ec.FillInfoBarDataList(infoBarDataList);
		return infoBarDataList;
	}

	public List<InfoBarData> GetNextLevelDataList()
	{
		List<InfoBarData> infoBarDataList = new List<InfoBarData>();
		ec.FillNextLevelDataList(infoBarDataList);
		return infoBarDataList;
	}
}
