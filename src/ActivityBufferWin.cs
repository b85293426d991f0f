/*
 * Shows a buff activity as a grid of at most four entities, unless more entries are marked as
 * needed. Init fills the text, then SetMsg picks the entries into new_list and DoAction builds one
 * pooled item per entry. Each item's name is its index in new_list, so OnClick depends on SetMsg
 * and DoAction having run in that order. For timed activities, FixedUpdate refreshes the countdown
 * once per second. When the countdown reaches zero, it asks ActivityWinController to remove the
 * activity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityBufferWin : ActivityBase
{

    public GameObject m_closheBtn;
    public UILabel m_content;

    private double m_ts;
    private ActivityConfig m_activity;
    List<Content> new_list = new List<Content>();
    public UIScrollView m_scrollView;
    /// <summary>
    /// Ensures the pool gets its four prefab copies on the first Init only.
    /// </summary>
    private bool isload = true;

    void Awake()
    {
        UIEventListener.Get(this.m_closheBtn).onClick = delegate(GameObject go)
        {
            WinMgr.GetInstance().HideActivityWin();
        };

    }

    public void Init(ActivityConfig activity)
    {
        if (isload)
        {
            isload = false;
            UIPoolMgr.InitPoor(m_prefab, 4, false);
        }
        m_activity = activity;
        m_content.text = activity.GetBuff();
        SetMsg(activity.content);
        SetActivityBG(activity);
        // Invoke delays the scroll reset by 0.05 seconds, so it runs after the grid layout queued
        // in SetMsg.
        this.Invoke("ResetScrollView", 0.05f);
        if (!activity.isTimeAct)
            return;
        // Seconds left until the end: if the end is 10:00:00 and server time is 09:58:30, m_ts is
        // 90.
        m_ts = (m_activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
        m_timeLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), Util.FormatTime(m_ts));  
    }
    private float m_delataTime = 0;
    /// <summary>
    /// FixedUpdate needs m_activity, so it relies on Init having been called first.
    /// </summary>
    void FixedUpdate()
    {
        if (!m_activity.isTimeAct)
            return;
        // m_ts changes only in the one-second block below, so removal can come up to a second
        // after the end time.
        if (m_ts <= 0)
        {
            ActivityWinController.GetInstance().DestorySingleItem(m_activity.activityId);
            return;
        }
        m_delataTime += Time.deltaTime;
        if (m_delataTime >= 1f)
        {
            // Recomputed from server time each second instead of subtracting elapsed frame time.
            m_ts = (m_activity.endDateTime - ActivityWinController.GetInstance().CurrentServerTime).TotalSeconds;
            m_delataTime = 0;
            m_timeLab.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("library_time_left"), Util.FormatTime(m_ts)); 
        }
    }

    void ResetScrollView()
    {
        m_scrollView.ResetPosition();
    }
    /// <summary>
    /// Sorts the caller's list in place with ContentCompare, then adds every entry with need set,
    /// with no cap. Optional entries are then added in sorted order while fewer than four are
    /// chosen. An optional entry counts only if some owned instance can still be upgraded, or the
    /// player owns fewer than GetTotalMaxStat allows. For example, with three needed entries, at
    /// most one optional entry is added; with five needed entries, the loop stops at once.
    /// </summary>
    void SetMsg(List<Content> list)
    {
        new_list.Clear();
        list.Sort(new ContentCompare());

        new_list.AddRange(list.FindAll(x => x.need == true));
        for (int i = 0; i < list.Count; i++)
        {
            if (new_list.Count >= 4)
                break;
            var b = list[i];
            if (b.need == false)
            {
                EntityActivityBag bag = b.entitysBag;
                var maxCount = Main.GetInstance().pm.GetTotalMaxStat(bag.entityId);
                var entities = Main.GetInstance().tagQuery.GetByEntityId(bag.entityId);
                var entity = entities.FindAll(x => !x.AtMaxUpgrades());
                if ((entity.Count != 0 && b.need == false) || entities.Count < maxCount)
                    new_list.Add(b);
            }

        }
        // Old pooled items are released first, so the new items are named 0 to n-1 to match
        // new_list.
        UIPoolMgr.DestroyChildren(m_grid.gameObject, m_prefab);
        DoAction();
        m_grid.Reposition();
        m_grid.repositionNow = true;

       
    }

    /// <summary>
    /// The level shown is the lowest among instances that are not upgrading, starting from 99. If
    /// none qualify, because none are owned or all are upgrading, it shows Lv.1. For example, idle
    /// instances at levels 3 and 5 give "Lv.3".
    /// </summary>
    void DoAction()
    {
        var enumer = new_list.GetEnumerator();
        int index = 0;
        while (enumer.MoveNext())
        {
            var item = enumer.Current;

            GameObject box = UIPoolMgr.InstantiateObject(this.m_grid.transform, m_prefab);
            box.name = index.ToString();
            EntityActivityBag entityContent = item.entitysBag;
			var sprite = box.transform.FindChild("Sprite").GetComponent<UISprite>();
			var imageConfig =  UIImageConfig.Get (entityContent.entityId.ToString());
			// A configured sprite name takes priority; otherwise the sprite comes from the entity
			// id's tag string.
			if(!String.IsNullOrEmpty(imageConfig.tkSpriteName))
			{
				string tksprite = imageConfig.tkSpriteName;
                sprite.SetUISpriteNameUsingXmlId(tksprite);
				sprite.SetActivityBaseWidth((int)m_grid.cellWidth);
			}
			else
			{
				sprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(entityContent.entityId));
				sprite.SetActivityBaseWidth((int)m_grid.cellWidth);
			}
            var entities = Main.GetInstance().tagQuery.GetByEntityId(entityContent.entityId);
            entities = entities.FindAll(x => !x.IsUpgrading());
            int _level = 99;
            for (int i = 0; i < entities.Count; i++)
            {
                _level = System.Math.Min(_level, entities[i].GetLevel());
            }
            if (entities.Count == 0) _level = 1;
            Transform label = box.transform.FindChild("Label");
            label.GetComponent<UILabel>().text = "Lv." + _level;
            UIEventListener.Get(box).onClick = OnClick;
            index++;
        }
    }
    /// <summary>
    /// The clicked object's name is its index in new_list. With no owned instances, the market
    /// category opens. If any instance is upgrading, the first upgrading one is selected. Otherwise
    /// the lowest-level instance opens the upgrade window, or the market if it is at max upgrades.
    /// </summary>
    void OnClick(GameObject go)
    {
        EntityActivityBag entityContent = new_list[int.Parse(go.name)].entitysBag;
        var template = entityContent.entityId;
        var entities = Main.GetInstance().tagQuery.GetByEntityId(template);
        var entity = entities.FindAll(x => !x.IsUpgrading());
        // Clearing the list here makes a single upgrading instance send the click to selection,
        // even if other instances are idle.
        if (entity.Count != entities.Count)
            entity.Clear();
        if (entity.Count == 0)
        {
            if (entities.Count == 0)
            {
                WinMgr.GetInstance().ShowMarketCategory(entityContent.marketType.ToString());
            }
            else
            {
                SelectEntity(entities.Find(x => x.IsUpgrading()));
            }
        }
        else
        {
            int _temp_level = 99;
            for (int i = 0; i < entity.Count; i++)
            {
                _temp_level = System.Math.Min(_temp_level, entity[i].GetLevel());
            }
            // Find returns the first instance whose level equals the minimum.
            var _entity = entity.Find(x => x.GetLevel() == _temp_level);
            if (!_entity.AtMaxUpgrades())
            {
                WinMgr.GetInstance().ShowUpgradeWin(_entity);
            }
            else
            {
                WinMgr.GetInstance().ShowMarketCategory(entityContent.marketType.ToString());
            }
        }

    }
    /// <summary>
    /// Clears the current selection before selecting the entity, centers the camera on it, then
    /// closes the activity window.
    /// </summary>
    void SelectEntity(EntityController e)
    {
        Main.GetInstance().GameInput.DoUnselect();
        Main.GetInstance().GameInput.DoSelect(e);
        Util.CenterCameraOnIsoPosition(e.isobody.position, () => { });
        ActivityWinController.GetInstance().OnClose(null);
    }
    void OnDisable()
    {
        this.Invoke("ResetScrollView", 0.05f);
    }
}
