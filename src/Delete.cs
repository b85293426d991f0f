/*
 * Adds a localized delete action to an entity's action list. When run, it deletes either the whole
 * expanded selection or just this entity, and removes each deleted entity from the simulation.
 */
using System.Collections.Generic;
using UnityEngine;

public class Delete : MonoBehaviour
{
	private ExpandSelectionHelper m_expandSelectionHelper;

    public Delete()
    {
    }

    public void FillActionIconDataList(List<ActionIconData> actionIconDataList)
	{
        EntityController ec = gameObject.GetComponent<EntityController>();
		ActionIconData item = new ActionIconData
		{
			id = "action_delete",
			title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_delete"),
			action = delegate
			{
				if (ec.IsSelectionExpanded())
				{
					// Works on a copy, deleting from the last entry to the first, and then clears
					// the original selection list.
					List<EntityController> list = new List<EntityController>(ec.GetExpandedSelection());
					for (int num = list.Count - 1; num >= 0; num--)
					{
						Main.GetInstance().DeleteGameObject(list[num]);
						Main.GetInstance().RemoveFromSimulation(list[num]);
					}
					ec.GetExpandedSelection().Clear();
				}
				else
				{
					Main.GetInstance().DeleteGameObject(gameObject.GetComponent<EntityController>());
					Main.GetInstance().RemoveFromSimulation(gameObject.GetComponent<EntityController>());
				}
			}
		};
		actionIconDataList.Add(item);
	}
}
