/*
 * Gives an entity an ammo bar only while the game is in attack state. The bar is created and
 * anchored to the entity overlay the first time the entity enters the simulation, then reused on
 * later entries. It is hidden when the entity is killed, is removed, or runs out of ammo.
 */
using UnityEngine;



public class AmmoBarHelper : IHelper
{
    private readonly EntityController ec;

    public AmmoBar ammoBar
    {
        get;
        set;
    }

    public AmmoBarHelper(EntityController entityController)
    {
        ec = entityController;
    }

    public void Hide()
    {
        if (ammoBar != null)
        {
            ammoBar.Disable();
        }
    }

    public void OnAddedToSimulation()
    {
        if (Main.GetInstance().IsInAttackState())
        {
            if (ammoBar == null)
            {
                ammoBar = AmmoBar.InstantiateAmmoBar();
                ec.GetOverlayComponent().addOverlayTopAnchorAmmo(ammoBar.gameObject);
                Show();
            }
            else
            {
                Show();
            }
        }
    }

    public void OnKilled()
    {
        Hide();
    }

    public void OnRemovedFromSimulation()
    {
        Hide();
    }

    public void Show()
    {
        // Show does not check for null; it is only reached from OnAddedToSimulation after ammoBar
        // has been set.
        ammoBar.Enable();
        ammoBar.SetColor(Color.green);
        UpdateAmmo(1);
    }

    public void UpdateAmmo(float percentage)
    {
        if (ammoBar != null)
        {
            ammoBar.SetPercentage(percentage);
        }
        // Zero or negative ammo hides the bar, and Hide also tolerates a missing bar.
        if (percentage <= 0)
        {
            Hide();
        }
    }
}
