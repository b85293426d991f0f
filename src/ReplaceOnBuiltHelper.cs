/*
 * Lets a built entity be replaced by the entity type named in its config. It adds a "build" action
 * icon, and choosing it starts an ItemPurchaser replace placement with confirm and cancel
 * handlers. A confirmed, allowed placement completes the replacement and deletes this entity,
 * while a cancel restores its display. A single "idle" state, whose enter handler sets the display
 * to "level_1", is saved and loaded through nextState. Its state machine ticks only while the
 * entity is in the simulation.
 */
using System.Collections.Generic;
using System.Xml;

public class ReplaceOnBuiltHelper : IHelper
{
	public static string STATE_IDLE = "idle";

	private bool m_inSimulation;

	private StateMachine m_stateMachine;

	public XmlNode m_config;

	private EntityController ec;

	private ItemPurchaser m_itemPurchaser;

	public ReplaceOnBuiltHelper(EntityController ec)
	{
		this.ec = ec;
	}

	/// <summary>
	/// The action delegate captures this helper, so pressing the icon always starts placement for
	/// this entity.
	/// </summary>
	private ActionIconData _GetActionIconData()
	{
		return new ActionIconData
		{
			id = "action_build",
			title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_build"),
			icon = "upgrade",
			action = delegate()
			{
				this.BeginPlacement();
			}
		};
	}

	private void BeginPlacement()
	{
		// Registers for soft reset before the purchaser exists; OnSoftReset uses m_itemPurchaser,
		// which is only set on the next line.
		Main.GetInstance().AddToSoftResetCallbackList(this.ec);
		this.m_itemPurchaser = new ItemPurchaser();
		// Hides the current entity while the replacement is being placed; the cancel handler shows
		// it again.
		this.ec.display.Hide();
		ConfirmationOverlay overlay = this.m_itemPurchaser.StartReplace(this.Config().replaceType, this.ec);
		overlay.SetConfirmationAction(delegate
		{
			// If the purchase is not allowed, the overlay stays open and only a message shows, so
			// the player can move the item or cancel.
			if (this.m_itemPurchaser.IsPurchaseAllowed())
			{
				overlay.Destroy();
				this.m_itemPurchaser.CompleteReplacement();
				this.DestroyMe();
			}
			else
			{
				GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_cant_place"));
			}
		});
		// Hides the cancel button when rails mode is active and forbids cancelling.
		bool value = RailsMgr.Instance.IsEnabled() && RailsMgr.Instance.NoCancel();
		overlay.SetCancelVisibility(!value);
		overlay.SetCancelAction(delegate
		{
			overlay.Destroy();
			this.m_itemPurchaser.CancelPurchase();
			this.ec.display.Show();
		});
	}

	public ReplaceOnBuiltHelperConfig Config()
	{
		return this.ec.c.replaceOnBuiltHelperConfig;
	}

	/// <summary>
	/// Reports one replacement of this entity type to RailsMgr before removing the entity from the
	/// scene and the simulation.
	/// </summary>
	public void DestroyMe()
	{
		RailsMgr.Instance.OnReplaced(this.ec.entityId, 1);
		Main.GetInstance().DeleteGameObject(this.ec);
		Main.GetInstance().RemoveFromSimulation(this.ec);
	}

	public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
		ActionIconData item = this._GetActionIconData();
		actionIconDataList.Add(item);
	}

	public void FixedUpdate()
	{
		if (this.m_inSimulation)
		{
			this.m_stateMachine.Tick();
		}
	}

	/// <summary>
	/// Only the state name is saved; LoadObject restores it and re-enters that state.
	/// </summary>
	public object GetSaveObject()
	{
		return new Dictionary<string, object>
		{
			{
				"nextState",
				this.m_stateMachine.nextState
			}
		};
	}

	public void InitOnceOnCreateNew()
	{
		this.InitStateMachine();
	}

	/// <summary>
	/// The only registered state is idle, whose enter handler draws the "level_1" display.
	/// </summary>
	private void InitStateMachine()
	{
		this.m_stateMachine = new StateMachine();
		this.m_stateMachine.profilerId = base.GetType().ToString();
		this.m_stateMachine = new StateMachine();
		this.m_stateMachine.profilerId = base.GetType().ToString();
		this.m_stateMachine.nextState = ReplaceOnBuiltHelper.STATE_IDLE;
		this.m_stateMachine.register(ReplaceOnBuiltHelper.STATE_IDLE, StateMachine.ON_ENTER, delegate
		{
			this.UpdateDisplay();
		});
	}

	/// <summary>
	/// Needs m_stateMachine, so InitOnceOnCreateNew must run first. A saved "empty" state is mapped
	/// to idle before the state is re-entered.
	/// </summary>
	public void LoadObject(object objData)
	{
		Dictionary<string, object> dictionary = objData as Dictionary<string, object>;
		this.m_stateMachine.nextState = (string)dictionary["nextState"];
		if (this.m_stateMachine.nextState == "empty")
		{
			this.m_stateMachine.nextState = ReplaceOnBuiltHelper.STATE_IDLE;
		}
		this.m_stateMachine.ReenterCurrentState();
	}

	public void OnAddedToSimulation()
	{
		this.m_inSimulation = true;
	}

	public void OnRemovedFromSimulation()
	{
		this.m_inSimulation = false;
	}

	/// <summary>
	/// Uses the purchaser made in BeginPlacement, which also registers this callback.
	/// </summary>
	public void OnSoftReset()
	{
		this.m_itemPurchaser.CancelPurchase();
	}

	public void UpdateDisplay()
	{
		string currentLevelState = "level_1";
		this.ec.display.changeState(currentLevelState, false, true);
	}
}
