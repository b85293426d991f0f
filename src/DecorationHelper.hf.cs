/*
 * Switches a decoration entity's display to its "default" state when the entity joins the
 * simulation.
 */
using UnityEngine;

public class DecorationHelper : IHelper
{
	private EntityController ec;

	public DecorationHelper(EntityController ec)
	{
		this.ec = ec;
	}

	public void OnAddedToSimulation()
	{
		this.ec.display.changeState("default", false, true);
	}
}
