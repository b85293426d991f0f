/*
 * Fills the war banner with each alliance's unescaped name, its crest sprite chosen by crest id
 * and its star total. Init must run before UpdateUI, which reads everything through the manager
 * stored there and can be called again to refresh.
 */
using UnityEngine;

public class WorldWarBannerWinController : MonoBehaviour {
	
	public UILabel 		goodGuyName;
	public UILabel 		goodGuyStars;
	public UISprite 	goodGuyCrest;
	
	public UILabel 		badGuyName;
	public UILabel 		badGuyStars;
	public UISprite 	badGuyCrest;
	
	WorldWarMgr			m_worldWarMgr;



	public WorldWarBannerWinController() {
	}

	public void Init() {
		m_worldWarMgr = Main.GetInstance().worldWarMgr;
	}
	
	public void UpdateUI() {
		goodGuyName.text = 		Util.UnicodeUnEscape(m_worldWarMgr.GetGoodAlliance().info.clanName);
		goodGuyCrest.				SetUISpriteNameUsingXmlId(	"alliance_crest_" + m_worldWarMgr.GetGoodAlliance().info.crest);
		goodGuyStars.text = 		m_worldWarMgr.GetGoodStars().ToString();
		
		badGuyName.text = 			Util.UnicodeUnEscape(m_worldWarMgr.GetBadAlliance().info.clanName);
		badGuyCrest.				SetUISpriteNameUsingXmlId(	"alliance_crest_" +	m_worldWarMgr.GetBadAlliance().info.crest);
		badGuyStars.text = 			m_worldWarMgr.GetBadStars().ToString();
	}
}
