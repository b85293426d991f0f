/*
 * Shows a fixed-size grid of troop slots built from a template slot: filled slots show each
 * troop's icon and count, and gray empty slots pad the grid up to NUM_TROOP_SLOTS. Init is meant
 * to run once to move and hide the template, and SetData rebuilds the grid's contents on each
 * call.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a list of the troops available of a unit.
/// </summary>
public class TroopListController : MonoBehaviour
{
    public GameObject troopGrid;
    public GameObject troopSlot;
    private List<TroopData> m_troopDataList;

    /// <summary>
    /// Initialize the troop list.
    /// </summary>
    public void Init()
    {
        // Moves the template under this object and hides it, so it no longer shows on its own.
        // Because of this, every clone made in SetData starts inactive and has to be activated.
        Util.Parent(troopSlot.gameObject, gameObject);
        troopSlot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the data for the troop list.
    /// </summary>
    public void SetData(List<TroopData> troopDataList)
    {
        m_troopDataList = troopDataList;

        // Clears the slots from any earlier SetData call before new clones are added.
        Util.DestroyChildren(troopGrid.gameObject, false);

        int troopCount = 0;

        foreach (TroopData troopData in m_troopDataList)
        {
            GameObject troopObject = NGUITools.AddChild(troopGrid, troopSlot);

            UISprite troopIconSprite = troopObject.transform.FindChild("ItemSprite").GetComponent<UISprite>();
            troopIconSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(troopData.Type), false);

            UILabel troopAmountLabel = troopObject.transform.FindChild("AmountLabel").GetComponent<UILabel>();
            // For example, a Count of 5 displays as "x5".
            troopAmountLabel.text = "x" + troopData.Count;

            ++troopCount;
            troopObject.SetActive(true);
        }

        // Pads the grid with empty slots, for example 5 gray slots after 3 troops. With 8 or more
        // troops this loop adds nothing, and every troop still gets its own slot.
        for (int i = troopCount; i < NUM_TROOP_SLOTS; ++i)
        {
            GameObject troopObject = NGUITools.AddChild(troopGrid, troopSlot);

            GameObject troopIconObject = troopObject.transform.FindChild("ItemSprite").gameObject;
            UISprite troopBackSprite = troopObject.transform.FindChild("BackSprite").GetComponent<UISprite>();
            troopBackSprite.color = Color.gray;
            
            troopIconObject.SetActive(false);
            troopObject.SetActive(true);
        }

        // Has the grid lay out the newly added children again.
        troopGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// An instance field rather than a constant, holding the number of slots the grid is padded to.
    /// </summary>
    private int NUM_TROOP_SLOTS = 8;
}
