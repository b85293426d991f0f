using System.Collections.Generic;

/// <summary>
/// First-time tutorial of one entity: ReadyFTUE arms the rail the config names for the entity's
/// level, and the next harvest tap starts that rail instead of a harvest.
/// </summary>
public class FTUEHelper : IHelper
{
	private EntityController ec;
	private string m_railId;
	private bool m_disabled;
	private GuitarPickController m_guitarPick;

	public FTUEHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public FtueHelperConfig Config()
	{
		return ec.c.ftueHelperConfig;
	}

	public void InitOnceOnCreateNew()
	{
		m_guitarPick = Util.AttachGuitarpickToGameObject(ec, GuitarPick.Icon.FTUE);
		Util.DisableGameObject(m_guitarPick.gameObject);
	}

	public void Reset()
	{
		m_railId = null;
		m_disabled = false;
	}

	public void ReadyFTUE()
	{
		string railId;
		if (!m_disabled && Config().levelFtues.TryGetValue(ec.GetLevel(), out railId) && !string.IsNullOrEmpty(railId))
		{
			m_railId = railId;
		}
	}

	public bool CanHarvest()
	{
		return m_railId != null;
	}

	public bool ShouldHarvestOnTap()
	{
		return CanHarvest();
	}

	public void Go()
	{
		string railId = m_railId;
		m_railId = null;
		RailsMgr.Instance.Go(railId, true);
	}

	/// <summary>
	/// Drops the armed rail; a later ReadyFTUE may arm one again.
	/// </summary>
	public void DisableFTUE()
	{
		m_railId = null;
	}

	public void ForceDisableFTUE()
	{
		m_railId = null;
		m_disabled = true;
	}

	public void FixedUpdate()
	{
		if (m_guitarPick == null)
		{
			return;
		}
		if (CanHarvest() && Main.GetInstance().IsAtPeacefulHome())
		{
			Util.EnableGameObject(m_guitarPick.gameObject);
		}
		else
		{
			Util.DisableGameObject(m_guitarPick.gameObject);
		}
	}

	public object GetSaveObject()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["m_railId"] = m_railId ?? string.Empty;
		dict["m_disabled"] = m_disabled ? "1" : "0";
		return dict;
	}

	public void LoadObject(object obj)
	{
		Dictionary<string, object> dict = obj as Dictionary<string, object>;
		string railId = dict.ContainsKey("m_railId") ? (string)dict["m_railId"] : string.Empty;
		m_railId = string.IsNullOrEmpty(railId) ? null : railId;
		m_disabled = dict.ContainsKey("m_disabled") && (string)dict["m_disabled"] == "1";
	}
}
