/*
 * Keeps a collectible label and sprite for the loot window and hides both of them on Init and
 * again on every OnOpen.
 */
using UnityEngine;

public class LootWinController : MonoBehaviour {
	
	public UILabel collectibleLabel;
	public UISprite collectibleSprite;
	
	TagEnum m_bonusCollectible;

	void FixedUpdate() {
	}
	
	public void Init( BattleMgr stats ) {
		this.collectibleLabel.gameObject.SetActive( false );
		this.collectibleSprite.gameObject.SetActive( false );
	}
	
	public void OnOpen() {
		collectibleLabel.gameObject.SetActive( false );
		collectibleSprite.gameObject.SetActive( false );
	}
}
