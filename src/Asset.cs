/*
 * Counts hide requests so the renderer stays off until every Hide gets a matching Show; surplus
 * Shows stop at zero.
 */
using UnityEngine;

public class Asset : MonoBehaviour {
	private int m_hideCounter;

	private void Awake(){
		m_hideCounter = 0;
	}

	public void Hide(){
		m_hideCounter ++;
		UpdateMe();
	}
	public void Show(){
		m_hideCounter --;
		if (m_hideCounter < 0){
			m_hideCounter = 0;
		}
		UpdateMe();
	}

	public void UpdateMe(){
		if (m_hideCounter > 0){
			renderer.enabled = false;
		} else {
			renderer.enabled = true;
		}
	}
}
