/*
 * Looks up flavor text by id in the game config, and returns an empty string when the id is
 * missing.
 */
using UnityEngine;

public class FlavorTextMgr {

	public string GetWithLoc(string id) {
		if (Main.gameConfig.flavorTexts.ContainsKey (id))
			return Main.gameConfig.flavorTexts[id].GetText();
		else
			return string.Empty;
	}
}
