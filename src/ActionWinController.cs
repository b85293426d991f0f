/*
 * Builds and refreshes the row of action icons for the selected entity. Init must run first to
 * register the static instance and cache the HUD tween, the title tweens and the child list, and
 * SetEntity then picks the entity. Each FixedUpdate filters the entity's actions and refreshes
 * matching icons in place. Otherwise it calls UpdateUI, which destroys the old icons and starts
 * DelayUpdateUI on Main to rebuild them. HideActionWin clears the entity and fades everything out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionWinController : MonoBehaviour
{
	public GameObject actionIcon;

	public GameObject titleLabelBacking;

	public UIGrid grid;

	public UILabel titleLabel;

	public float tweenDelay = 0.005f;

	private EntityController m_entity;

	private int m_level;

	private static ActionWinController m_instance;

	/// <summary>
	/// This is the icon count of the last build. FixedUpdate compares against it to choose between
	/// refreshing in place and rebuilding.
	/// </summary>
	private int m_lastNumIcons;

	private TweenPosition hud;

	private bool m_onMove;

	/// <summary>
	/// The pool is static, so every instance shares it, and Reset empties it.
	/// </summary>
	private static Queue<ActionIcon> m_pool = new Queue<ActionIcon>();

	/// <summary>
	/// Holds the icons created by GetObjectFromPool. UpdateUI destroys and removes all of them
	/// before each rebuild.
	/// </summary>
	private List<ActionIcon> m_currentChildren;

	private TweenAlpha titleTween;

	private TweenAlpha titleBackingTween;

	/// <summary>
	/// Holds the fixed-update count of the last DelayUpdateUI that went ahead, so only one rebuild
	/// proceeds per fixed step.
	/// </summary>
	private int m_lastUpdateFrame;

    public ActionWinController()
    {
    }

    private void AddObjectToPool(ActionIcon icon)
    {
        m_pool.Enqueue(icon);
		icon.gameObject.SetActive(false);
		icon.gameObject.name = "pooled";
	}

	private void DelayAnimation(Animation anim, float delay)
	{
        if (anim != null)
		{
			anim.Stop();
			anim.Rewind();
			anim.Play();
		}
	}

	private void DelayPosition(Transform trans, Vector3 pos)
	{
        trans.localPosition = pos;
	}

	private IEnumerator DelayUpdateUI(List<ActionIconData> iconData)
	{
        // A second call in the same fixed step exits at once, so several UpdateUI calls in one
        // step give a single build. The first call waits for the end of the frame before building.
        int frame = Main.GetInstance().GetFixedUpdateCount();
		if (m_lastUpdateFrame != frame)
		{
			m_lastUpdateFrame = frame;
			yield return new WaitForEndOfFrame();
		}
		else
		{
			yield break;
		}
		// If HideActionWin cleared the entity during the wait, nothing is built.
		if (m_entity != null)
		{
			List<ActionIconData> actionIconDataList = iconData;
			int counter = 0;
			foreach (ActionIconData aid in actionIconDataList)
			{
				ActionIcon actionIconClone = GetObjectFromPool();
				actionIconClone.gameObject.SetActive(true);
				ActionIconController actionIconController = actionIconClone.Controller;
				UIImageButton button = actionIconClone.ImageButton;
				actionIconController.SetData(aid, button);
				actionIconClone.gameObject.name = aid.title;
				TweenAlpha alphaTween = actionIconClone.AlphaTween;
				// Centres the row on the grid. With 3 icons, counters 0, 1 and 2 give x of -1, 0
				// and 1 cell widths, and z is fixed at -1.
				Vector3 localPosition = new Vector3(((float)(-(actionIconDataList.Count - 1)) / 2f + (float)counter) * grid.cellWidth, 0f, -1f);
				DelayPosition(actionIconClone.gameObject.transform, localPosition);
				DelayAnimation(actionIconController.appearAnimation, (float)counter * tweenDelay);
				actionIconClone.gameObject.SetActive(true);
				// The age-up icon's panel depth is raised to 1.
				if (aid.id == "action_ageup")
				{
					actionIconClone.gameObject.GetComponent<UIPanel>().depth = 1;
				}
				alphaTween.Play(true);
				alphaTween.Reset();
				counter++;
			}
			// Records the count for FixedUpdate's comparison.
			m_lastNumIcons = counter;
			titleTween.enabled = true;
			titleTween.Play(true);
			titleBackingTween.enabled = true;
			titleBackingTween.Play(true);
			gameObject.SetActive(true);
			hud.gameObject.SetActive(true);
			hud.Play(true);
		}
	}

	private void DisableAfterHide(ActionIcon action, float wait)
	{
        // Only deactivates an icon whose controller is hiding. HideActionWin sets that flag just
        // before calling, so its icons are deactivated at once.
        if (action.Controller.IsHiding)
		{
			action.gameObject.SetActive(false);
		}
	}

	private void FixedUpdate()
    {
        if (m_entity != null)
		{
			// When visiting, only "action_info" entries are kept. While moving, only actions
			// flagged showOnMove whose canDo is null or returns true are kept.
			List<ActionIconData> actionIconDataList = m_entity.GetActionIconDataList();
			List<ActionIconData> infoActions = new List<ActionIconData>();
			if (Main.GetInstance().IsVisiting())
			{
				for (int i = 0; i < actionIconDataList.Count; i++)
				{
					if (!string.IsNullOrEmpty(actionIconDataList[i].id) && actionIconDataList[i].id.Equals("action_info"))
					{
						infoActions.Add(actionIconDataList[i]);
					}
				}
				actionIconDataList = infoActions;
			}
			if (m_onMove)
			{
				List<ActionIconData> moveActions = new List<ActionIconData>();
				foreach (ActionIconData data in actionIconDataList)
				{
					if (data.showOnMove && (data.canDo == null || data.canDo()))
					{
						moveActions.Add(data);
					}
				}
				actionIconDataList = moveActions;
			}
			// With an unchanged count, each wanted action is matched by title to an active,
			// non-hiding icon and refreshed through SetData, and the row is rebuilt if any action
			// finds no match. A changed count rebuilds the row, or hides the window when no
			// actions remain.
			if (actionIconDataList.Count == m_lastNumIcons)
			{
				int matched = 0;
				for (int j = 0; j < actionIconDataList.Count; j++)
				{
					foreach (ActionIcon currentChild in m_currentChildren)
					{
						if (currentChild.Controller.GetTitle() == actionIconDataList[j].title && !currentChild.Controller.IsHiding && currentChild.gameObject.activeSelf)
						{
							matched++;
							currentChild.Controller.SetData(actionIconDataList[j], currentChild.ImageButton);
							break;
						}
					}
				}
				if (matched < actionIconDataList.Count)
				{
					UpdateUI(actionIconDataList);
				}
			}
			else if (actionIconDataList.Count <= 0)
			{
				HideActionWin();
			}
			else
			{
				UpdateUI(actionIconDataList);
			}
			// The title is shown only when at least one action is listed.
			UpdateTitle(actionIconDataList.Count > 0);
		}
	}

	public static ActionWinController GetInstance()
	{
        return m_instance;
	}

	private ActionIcon GetObjectFromPool()
	{
        // Pooled icons are returned as they are. Only new instances are parented under the grid
        // and added to m_currentChildren.
        if (m_pool.Count > 0)
		{
			return m_pool.Dequeue();
		}
		GameObject iconObject = UnityEngine.Object.Instantiate(actionIcon) as GameObject;
		Util.Parent(iconObject, this.grid.gameObject);
		ActionIcon icon = new ActionIcon(iconObject);
		m_currentChildren.Add(icon);
		return icon;
	}

	public void HideActionWin()
	{
        // Clearing the entity stops FixedUpdate from rebuilding. IsHiding stops each icon
        // controller's per-step refresh while its alpha tween plays backward.
        m_entity = null;
        foreach (ActionIcon icon in m_currentChildren)
        {
            icon.Controller.IsHiding = true;
            icon.AlphaTween.Play(false);
            DisableAfterHide(icon, icon.AlphaTween.duration);
        }
		titleTween.enabled = true;
		titleTween.Play(false);
		titleBackingTween.enabled = true;
		titleBackingTween.Play(false);
		hud.Play(false);
	}

	public void Init()
	{
        m_lastUpdateFrame = 0;
		m_instance = this;
		// Expects the HUD window to contain anchor_bottom with a hudFrameCenter child carrying a
		// TweenPosition. The anchor is also activated.
		hud = WinMgr.GetInstance().hudWin.transform.FindChild("anchor_bottom").FindChild("hudFrameCenter").GetComponent<TweenPosition>();
		WinMgr.GetInstance().hudWin.transform.FindChild("anchor_bottom").gameObject.SetActive(true);
		titleTween = titleLabel.GetComponent<TweenAlpha>();
		titleBackingTween = titleLabelBacking.GetComponent<TweenAlpha>();
		m_currentChildren = new List<ActionIcon>();
		UpdateTitle();
	}

	public void Reset()
	{
        foreach (ActionIcon currentChild in m_currentChildren)
		{
			currentChild.gameObject.SetActive(false);
		}
		// Clears the static pool without destroying its objects; the current children are only
		// deactivated.
		m_pool.Clear();
	}

	public void SetEntity(EntityController entity)
	{
        m_entity = entity;
		// Setting -1 makes UpdateTitle's level check differ from any non-negative level, so the
		// title is rebuilt for the new entity.
		m_level = -1;
		gameObject.SetActive(true);
	}

	public void SetOnMove(bool onMove)
	{
        m_onMove = onMove;
	}

	private void UpdateTitle(bool show = true)
	{
        if (m_entity == null)
		{
			titleLabel.gameObject.SetActive(false);
			titleLabelBacking.SetActive(false);
		}
		else if (m_level != m_entity.GetLevel())
		{
			titleLabel.gameObject.SetActive(show);
			titleLabelBacking.SetActive(show);
			string title = m_entity.GetDisplayName();
			// Upgradable town halls show their age name from age 2 up. Other upgradable entities
			// show a localized level, as in "Name ( <level text> 3 )", only when the level is
			// above 0 and the max level is above 1.
			if (m_entity.IsUpgradable())
			{
				if (m_entity.GetTagComponent().HasTag(TagEnum.town_hall))
				{
					if (m_entity.GetAge() > 1)
					{
						title = title + " ( " + Age.GetAgeName(m_entity.GetAge()) + " )";
					}
				}
				else if (m_entity.GetLevel() > 0 && m_entity.GetMaxLevel() > 1)
				{
					title = title + " ( " + Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_level") + " " + m_entity.GetLevel() + " )";
				}
			}
			titleLabel.text = title;
		}
	}

	public void UpdateUI(List<ActionIconData> iconData)
	{
        UpdateTitle();
		// Children are destroyed immediately, not returned to the pool, before the rebuild is
		// scheduled.
		while (m_currentChildren.Count > 0)
		{
			ActionIcon child = m_currentChildren[0];
			m_currentChildren.Remove(child);
			UnityEngine.Object.DestroyImmediate(child.gameObject);
		}
		// The coroutine runs on Main's MonoBehaviour, so it keeps running even if this object is
		// deactivated.
		Main.GetInstance().StartCoroutine(DelayUpdateUI(iconData));
	}

    /// <summary>
    /// Wraps an icon GameObject and caches its controller, image button and alpha tween, each
    /// fetched once at construction.
    /// </summary>
    private class ActionIcon
    {
        private TweenAlpha m_alphaTween;

        private ActionIconController m_controller;

        private GameObject m_gameObject;

        private UIImageButton m_imageButton;

        public ActionIcon(GameObject go)
        {
            m_gameObject = go;
            m_controller = go.GetComponent<ActionIconController>();
            m_imageButton = go.GetComponent<UIImageButton>();
            m_alphaTween = go.GetComponent<TweenAlpha>();
        }

        public TweenAlpha AlphaTween
        {
            get
            {
                return m_alphaTween;
            }
        }

        public ActionIconController Controller
        {
            get
            {
                return m_controller;
            }
        }

        public GameObject gameObject
        {
            get
            {
                return m_gameObject;
            }
        }

        public UIImageButton ImageButton
        {
            get
            {
                return m_imageButton;
            }
        }
    }
}
