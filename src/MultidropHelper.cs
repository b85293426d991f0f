/*
 * Tracks an entity's part in a multidrop purchase: purchase mode, a prepurchase flag with confirm
 * and cancel callbacks, and the purchaser. SetConfirmationAction marks the entity as prepurchase
 * and turns on the display's alpha mode. Select then hands the entity to the purchaser and runs
 * the confirm callback. RemovePurchaser and OnCompletePurchase clear the prepurchase flag.
 */
using System;
using UnityEngine;

public class MultidropHelper : IHelper
{
    private bool m_prepurchase;
    private ItemPurchaser m_purchaser;

    private Action m_confirmAction;
    private Action m_cancelAction;
    private bool m_purchaseMode;
    private EntityController ec;

    public MultidropHelper(EntityController ec)
    {
        this.ec = ec;
    }

    #region General

    public bool IsPrepurchase()
    {
        return m_prepurchase;
    }

    public void CancelPurchase()
    {
        // The cancel callback runs only in purchase mode and only once one is set.
        if (m_purchaseMode && m_cancelAction != null)
        {
            m_cancelAction();
        }
    }

    public void OnCompletePurchase(bool fromStash)
    {
        m_prepurchase = false;

        // Banner
        if (fromStash)
        {
            // A stash purchase shows "-1 'name' from Stash". Otherwise the banner shows the cost,
            // for example a cost of 100 gives "-100" followed by the resource icon.
            BubbleText.Fire("-1 '" + ec.GetDisplayName() + "' from Stash", ec, Color.white);
        }
        else
        {
            BubbleText.Fire("-" + ec.GetCostAmount() + UIMarkup.GetResourceTextIcon(ec.GetCostType()), ec, Color.white);
        }

        // The camera centers on the entity with an empty completion callback.
        Util.CenterCameraOnIsoPosition(ec.isobody.position, delegate
                {
                }
            );
    }
    public void SetCancelAction(Action action)
    {
        m_cancelAction = action;
    }

    public void SetConfirmationAction(Action action)
    {
        m_prepurchase = true;
        m_confirmAction = action;
        ec.display.SetAlphaMode(true);
    }

    #region Helper Mode

    public void StartPurchaseMode()
    {
        m_purchaseMode = true;
    }

    public void EndPurchaseMode()
    {
        m_purchaseMode = false;
    }

    public bool IsPurchaseMode()
    {
        return m_purchaseMode;
    }

    public void SetPurchaser(ItemPurchaser purchaser)
    {
        m_purchaser = purchaser;
        // Assigning a purchaser also enters purchase mode.
        m_purchaseMode = true;
    }

    public void MovePurchase(EntityController other)
    {
        // This prevents the list from going into an infinite recursion the moment you move out
        if (m_purchaseMode && m_cancelAction != null && !other.IsPrepurchase())
        {
            other.SetPurchaser(m_purchaser);
            other.SetCancelAction(m_cancelAction);
            m_purchaser.MoveMultidropPurchase(other);
        }
    }

    public void OnMoveComplete()
    {
        // Make sure purchaser is not already removed
        if (m_purchaseMode && m_purchaser != null)
        {
            m_purchaser.AdjustMultidropHelpers(false);
        }
    }

    public void Select()
    {
        if (m_prepurchase && m_confirmAction != null)
        {
            // The purchaser is told which entity was chosen before the confirm callback runs.
            m_purchaser.SetMultidropPurchase(ec);
            m_confirmAction();
        }
    }

    public void RemovePurchaser()
    {
        // Purchase mode is left as it is; only the prepurchase flag, the purchaser and alpha mode
        // are reset.
        m_prepurchase = false;
        m_purchaser = null;
        ec.display.SetAlphaMode(false);
    }
    #endregion
    #endregion
}
