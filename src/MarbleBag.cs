/*
 * Draws lucky or plain marbles without replacement from a counted bag and records how many of each
 * kind were drawn in a MarbleBagData that can be saved and reloaded. Callers set the bag size and
 * the lucky count, call CheckForLuckymarble once per draw, and call RefillBag to clear the drawn
 * counts. IsBagEmpty reports when the number of draws reaches the bag size.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;

public class MarbleBag {
	#region Class Variables
	private MarbleBagData m_data;
	#endregion
	
	#region Constructor
	public MarbleBag() {
		m_data = new MarbleBagData();
	}
	#endregion
	
	#region Public Methods
	
	public bool CheckForLuckymarble() {
		// The chance is the lucky share of the whole bag rather than of what remains, so 3 lucky
		// out of 10 gives 0.3 on every random draw.
		float pullPerCent = (float)m_data.numLuckyMarbles/(float)m_data.numTotalMarbles;
		
		int numLuckyMarblesLeft = (m_data.numLuckyMarbles-m_data.numLuckyMarblesRemoved);
		int numTotalMarblesLeft = (m_data.numTotalMarbles-m_data.numTotalMarblesRemoved);
		
		// Once every lucky marble has been drawn, each further draw counts as plain.
		if (m_data.numLuckyMarblesRemoved >= m_data.numLuckyMarbles) {
			// we have removed all lucky marbles, no need to continue
			m_data.numTotalMarblesRemoved++;

			return false;
			
		} else
		if ( numTotalMarblesLeft <= numLuckyMarblesLeft ) {
			m_data.numLuckyMarblesRemoved++;
			m_data.numTotalMarblesRemoved++;
			
			return true;
		} else {
			// get a random number between 0-1
			if( Util.RandomFloatBetween(0f, 1f) <= pullPerCent ) {
				m_data.numLuckyMarblesRemoved++;
				m_data.numTotalMarblesRemoved++;
				
				return true;
			} else {
				m_data.numTotalMarblesRemoved++;

				return false;
			}
		}
	}

	/// <summary>
	/// Formats the data passed in, not this bag's own data, together with the two extra numbers.
	/// </summary>
	public string ToString(MarbleBagData data, int num2, int num3) {
		StringBuilder builder = new StringBuilder();
		
		builder.Append("numLuckyMarbles: " + data.numLuckyMarbles);
		builder.Append("\n numTotalMarbles: " + data.numTotalMarbles);
		builder.Append("\n numLuckyMarblesRemoved: " + data.numLuckyMarblesRemoved);
		builder.Append("\n numTotalMarblesRemoved: " + data.numTotalMarblesRemoved);
		builder.Append("\n num2: " + num2);
		builder.Append("\n num3: " + num3);
		
		return builder.ToString();
	}
	
	public int GetBagSize() {
		return m_data.numTotalMarbles;
	}
	
	public int GetNumLuckyMarbles() {
		return m_data.numLuckyMarbles;
	}
	
	/// <summary>
	/// Returns the live data object, so later draws change what the caller holds.
	/// </summary>
	public object GetSaveData() {
		return m_data;
	}
	
	public bool IsBagEmpty() {
		// Draws are not blocked at the bag size and keep counting past it, which is why this check
		// uses >=.
		return m_data.numTotalMarblesRemoved >= m_data.numTotalMarbles;
	}
	
	public void LoadData(object data) {
		if ((data as Dictionary<string, object>).ContainsKey("numLuckyMarbles")) { // value doesn't matter, just need to find one of the settings
			// When the key is absent, the current counts are kept.
			m_data = JsonReader.CoerceType<MarbleBagData>(data);
		}
	}
	
	public void RefillBag() {
		m_data.numTotalMarblesRemoved = 0;
		m_data.numLuckyMarblesRemoved = 0;
	}
	
	public void SetBagSize(int size) {
		m_data.numTotalMarbles = size;
	}

	public void SetNumLuckyMarbles(int amount) {
		m_data.numLuckyMarbles = amount;
	}
	#endregion
}
