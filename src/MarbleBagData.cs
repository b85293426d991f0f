/*
 * Holds a marble bag's sizes and drawn counts, with the bag size starting at one.
 */
using UnityEngine;

public class MarbleBagData {
	public int numLuckyMarbles;
	public int numTotalMarbles;
	public int numTotalMarblesRemoved;
	public int numLuckyMarblesRemoved;

	public MarbleBagData() {
		numTotalMarbles = 1;
	}
}
