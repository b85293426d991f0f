/*
 * Hides an entity's display when it joins the simulation, but only during single-player attacks.
 */
using UnityEngine;
[XLua.Hotfix]

public class HiddenObjectHelper : IHelper
{
    public EntityController ec;
    public HiddenObjectHelper(EntityController ec)
    {
        this.ec = ec;
    }

    public void OnAddedToSimulation()
    {
        if (Main.GetInstance().IsInSinglePlayerAttack())
        {
            ec.display.Hide();
        }
    }
}
