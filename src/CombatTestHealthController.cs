/*
 * Shows a unit's current health and floating gain or loss numbers during the combat test. Init
 * binds an EntityController, hides every label and hooks the entity's health-change callback,
 * which only queues each change as an int. Each Update reads the deploy window's toggles,
 * refreshes the health text and turns at most one queued change into a label that tweens from
 * deltaLabel to targetLabel. Finished labels come back through BackToCaches to a stack, and
 * GetOrCreateDeltaLabel reuses them before cloning deltaLabel again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatTestHealthController : MonoBehaviour
{
	public UILabel healthLabel;
	public UILabel deltaLabel;
	public UILabel targetLabel;

	private EntityController ec;
	private float previousHealth;
	private Stack<UILabel> cachedLabels;
	private Queue<int> cachedDeltas;

	private bool hasInitialize;

	private bool isAttacker;

	/// <summary>
	/// XLua hotfix hooks: when one is set, the matching method passes it this and its arguments and
	/// returns without running its C# body.
	/// </summary>
	private static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
	private static XLua.__Gen_Hotfix_Delegate90 __Hitfix0_Init;
	private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Update;
	private static XLua.__Gen_Hotfix_Delegate692 __Hitfix0_GetOrCreateDeltaLabel;
	private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_BackToCaches;
	private static XLua.__Gen_Hotfix_Delegate43 __Hitfix0_HealthChanged;

	public CombatTestHealthController()
	{
		cachedLabels = new Stack<UILabel>();
		cachedDeltas = new Queue<int>();
        // Hotfix: [Start] 自动增加构造函数赋值[2015-12-26 18:55:54]
        if (_c__Hitfix0_ctor != null) _c__Hitfix0_ctor(this);
        // Hotfix: [End] 自动增加构造函数赋值[2015-12-26 18:55:54]
	}

	public void Init(EntityController c, bool isAttacker)
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:38]
        if (__Hitfix0_Init != null){ __Hitfix0_Init(this,c,isAttacker); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:38]

		ec = c;
		this.isAttacker = isAttacker;
		healthLabel.gameObject.SetActive(false);
		healthLabel.color = Color.blue;
		deltaLabel.gameObject.SetActive(false);
		targetLabel.gameObject.SetActive(false);
		previousHealth = ec.GetHealth();
        NGUITools.SetLayer(this.gameObject, this.gameObject.layer);
        // The cast truncates toward zero, so a change of -0.7 is queued as 0 and later skipped by
        // Update.
        ec.m_healthChangeFunc = (float delta)=> {
            // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:30:42]
            if (__Hitfix0_HealthChanged != null) {__Hitfix0_HealthChanged(this, delta); return; }
            // Hotfix: [End] 用Lua重新定义[2015-12-21 17:30:42]

            cachedDeltas.Enqueue((int)delta);
        };
	}

	private void Update()
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:40]
        if (__Hitfix0_Update != null){ __Hitfix0_Update(this); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:40]

		if (WinMgr.GetInstance().combatTestDeployTroopWin.IsShowHealthBar && (!ec.IsDead()))
		{
			if (!healthLabel.gameObject.activeSelf)
			{
				healthLabel.gameObject.SetActive(true);
			}
			float curHealth = ec.GetHealth();
			float maxHealth = ec.GetMaxHealth();
			healthLabel.text = curHealth + "/" + maxHealth;
		}
		else
		{
			if (healthLabel.gameObject.activeSelf)
			{
				healthLabel.gameObject.SetActive(false);
			}
		}

		// While this toggle is off nothing is dequeued, so changes keep queuing and then play out
		// one per frame once it is turned on.
		if (WinMgr.GetInstance().combatTestDeployTroopWin.IsShowHealthDelta)
		{
			if (cachedDeltas.Count > 0)
			{
				int realDelta = cachedDeltas.Dequeue();
				// realDelta is an int, so this passes for any non-zero value and only 0 is
				// skipped.
				if (realDelta > float.Epsilon || realDelta < -float.Epsilon)
				{
					UILabel label = GetOrCreateDeltaLabel();
					label.gameObject.SetActive(true);
					label.transform.localPosition = Vector3.zero;
					label.text = (realDelta > float.Epsilon ? "+" : string.Empty) + realDelta;
					// Gains are green; losses are blue on the attacker's side and red otherwise.
					label.color = realDelta > float.Epsilon ? Color.green : isAttacker ? Color.blue : Color.red; 

					// Moves the label from deltaLabel's transform to targetLabel's over one
					// second, then sends BackToCaches to this gameObject with the tweener as
					// sender.
					TweenTransform tween = TweenTransform.Begin(label.gameObject, 1.0f, deltaLabel.transform, targetLabel.transform);
					tween.callWhenFinished = "BackToCaches";
					tween.eventReceiver = gameObject;
				}
			}

		}



	}

	private UILabel GetOrCreateDeltaLabel()
	{
        // Hotfix: [Start] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:41]
        if (__Hitfix0_GetOrCreateDeltaLabel != null){ return __Hitfix0_GetOrCreateDeltaLabel(this); }
        // Hotfix: [End] 用Lua重新定义 (这不是一个void函数)[2015-12-21 17:26:41]

		if (cachedLabels.Count > 0)
		{
			return cachedLabels.Pop();
		}

		// No spare label, so the deltaLabel template is cloned under its own parent.
		GameObject obj = NGUITools.AddChild(deltaLabel.transform.parent.gameObject, deltaLabel.gameObject);
		UILabel label = obj.GetComponent<UILabel>();
		return label;
	}

	private void BackToCaches(object sender)
	{
        // Hotfix: [Start] 用Lua重新定义[2015-12-21 17:26:43]
        if (__Hitfix0_BackToCaches != null){ __Hitfix0_BackToCaches(this,sender); return; }
        // Hotfix: [End] 用Lua重新定义[2015-12-21 17:26:43]

		UITweener tween = sender as UITweener;
		UILabel label = tween.GetComponent<UILabel>();
		label.gameObject.SetActive(false);
		cachedLabels.Push(label);
	}
}
