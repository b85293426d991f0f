/*
 * Holds references to UI prefabs as public fields on a component, so Unity serializes them and
 * they can be set in the inspector. It has no methods; it only groups bar, bubble text, target,
 * popup, info, indicator and placement prefabs, and a long run of guitar-pick prefabs.
 */
using UnityEngine;

public class UIPrefabFactory : MonoBehaviour {
	public GameObject healthBar;
	public GameObject ammoBar;
	public GameObject progressBar;
	public GameObject progressBarTroops;
	public GameObject progressBarDefenders;
	public GameObject progressBarWonder;
	public GameObject progressBarCooldown;
	public GameObject progressBarResearch;
	public GameObject progressBarHire;
	public GameObject bubbleText;
	public GameObject troopTarget;
	public GameObject collectiblePopWin;
	public GameObject selectedInfoWin;
	public GameObject roadBuffIndicator;
	public GameObject confirmationPlacement;
	/// <summary>
	/// Guitar-pick prefabs run from here to the end; generalLevel is the only other field among
	/// them.
	/// </summary>
	public GameObject goldGuitarPick;
	public GameObject foodGuitarPick;
	public GameObject oilGuitarPick;
	public GameObject battleGuitarPick;
	public GameObject treasureGuitarPick;
	public GameObject colosseumGuitarPick;
	public GameObject brandenburgGuitarPick;
	public GameObject terracottaGuitarPick;
	public GameObject ageGuitarPick;
	public GameObject clearGuitarPick;
	public GameObject FTUEGuitarPick;
	public GameObject armoryGuitarPick;
	public GameObject libraryGuitarPick;
	public GameObject emissaryGuitarPick;
	public GameObject boatGuitarPick;
	public GameObject mercenaryGuitarPick;
	public GameObject generalLevel;
	public GameObject generalLevelGuitarPick;
	public GameObject vaultGuitarPick;
	public GameObject rearmTrapGuitarPick;
	public GameObject ninjaCampGuitarPick;
	public GameObject diamondMineGuitarPick;
	public GameObject WarLootGuitarPick;
	public GameObject GiftGuitarPick;
	public GameObject GenghisGuitarPick;
	public GameObject JoanGuitarPick;
	public GameObject VoltigeurGuitarPick;
}
