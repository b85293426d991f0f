/*
 * Defines a confirmation overlay contract as an abstract MonoBehaviour whose virtual members do
 * nothing by default, plus two implementations. MultidropConfirmationOverlay has no view of its
 * own: it forwards the confirm action to each entity in its collection and the cancel action to
 * the purchase entity. SimpleConfirmationOverlay builds a placement confirmation view from a UI
 * prefab and binds that view's buttons to the given actions. Both implementations read state set
 * by Init in their setters, so Init must be called first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ConfirmationOverlay : MonoBehaviour {
	public virtual void ApplyConfirmationAction() {}
	public virtual void Destroy() {}
	public virtual Action GetConfirmationAction() { return null; }
	public virtual void Init(EntityController purchaseEntity = null, ICollection<EntityController> confirmationEntities = null) { }
	public virtual void SetCancelAction(Action action) {}
	public virtual void SetCancelVisibility(bool onoff) { }
	public virtual void SetConfirmationAction(Action action) {}
}

public class MultidropConfirmationOverlay : ConfirmationOverlay {
	EntityController m_purchaseEntity;
	ICollection<EntityController> m_confirmationEntities;

	Action m_confirmAction;

	public override void ApplyConfirmationAction()
	{
		foreach (EntityController entity in m_confirmationEntities) {
			entity.SetConfirmationAction(m_confirmAction);
		}
	}

	public override void Destroy() {}
	
	public override Action GetConfirmationAction()
	{
		return m_confirmAction;
	}

	public override void Init(EntityController purchaseEntity = null, ICollection<EntityController> confirmationEntities = null)
	{
		m_purchaseEntity = purchaseEntity;
		m_confirmationEntities = confirmationEntities;
	}

	public override void SetCancelAction(Action action)
	{
		// Uses the purchase entity given to Init, so a null entity there fails here.
		m_purchaseEntity.SetCancelAction(action);
	}

	/// <summary>
	/// Stores the action and then pushes it to each confirmation entity; foreach throws if Init
	/// left the collection null.
	/// </summary>
	public override void SetConfirmationAction(Action action)
	{
		m_confirmAction = action;
		ApplyConfirmationAction();
	}
}

public class SimpleConfirmationOverlay : ConfirmationOverlay {
	private PlacementConfirmationController m_viewController;
	private GameObject mainController;
	
	Action m_confirmAction;

	/// <summary>
	/// Destroys the view object created by Init, not this overlay.
	/// </summary>
	public override void Destroy()
	{
		Destroy(mainController.gameObject);
	}
	
	public override Action GetConfirmationAction()
	{
		return m_confirmAction;
	}

	public override void Init(EntityController purchaseEntity = null, ICollection<EntityController> confirmationEntities = null)
	{
		// The view is built only on the first Init; later calls keep the existing view and its
		// button handlers.
		if (m_viewController == null)
		{
			GameObject viewController = Instantiate(WinMgr.GetInstance().uiPrefabs.confirmationPlacement) as GameObject;
			mainController = viewController;
			viewController.SetActive(true);
			m_viewController = viewController.GetComponent<PlacementConfirmationController>();
			
			// The new view is handed to this object's Overlay component through
			// addOverlayTopAnchor.
			gameObject.GetComponent<Overlay>().addOverlayTopAnchor(viewController.gameObject);
			gameObject.SetActive(true);
		}
	}

	public override void SetCancelAction(Action action)
	{
		// Assigning onClick replaces any earlier cancel handler rather than adding to it.
		m_viewController.CancelButton.onClick = delegate { action(); };
	}
	
	public override void SetCancelVisibility(bool onoff)
	{
		m_viewController.SetCancelVisibility(onoff);
	}
	
	public override void SetConfirmationAction(Action action)
	{
		m_confirmAction = action;
		// As with cancel, a second call replaces the previous confirm handler on the button.
		m_viewController.ConfirmationButton.onClick = delegate { action(); };
	}
}
