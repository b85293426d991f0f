/*
 * Fills a UI grid with one title/value row per key-value pair, cloning a hidden template slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyValuePairListController : MonoBehaviour
{
	public GameObject kvpGrid;
	public GameObject kvpSlot;
		
	private List< KeyValuePair<string,string> > m_kvpList;

	/// <summary>
	/// Hides the template slot so only its clones appear.
	/// </summary>
	public void Init()
	{
		// setup grid
		Util.Parent (kvpSlot.gameObject, this.gameObject);
		kvpSlot.gameObject.SetActive(false);
	}

	public void SetData( List< KeyValuePair<string,string> > kvpList )
	{
		// save data
		m_kvpList = kvpList;
		
		// destroy children of grid
		Util.DestroyChildren( kvpGrid.gameObject , true );
		
		// iterate over data
		foreach( KeyValuePair<string,string> kvp in m_kvpList )
		{
			// Each cloned row must have children named TitleLabel and ValueLabel.
			GameObject obj = NGUITools.AddChild(kvpGrid, kvpSlot);
			UILabel line1 = obj.transform.FindChild("TitleLabel").GetComponent<UILabel>();
			UILabel line2 = obj.transform.FindChild("ValueLabel").GetComponent<UILabel>();
			
			line1.text = kvp.Key;
			line2.text = kvp.Value;
			
			// Activated explicitly since the template was hidden in Init.
			obj.SetActive(true);
		}
		
		// reposition grid
		kvpGrid.GetComponent<UIGrid>().repositionNow = true;
	}
}
