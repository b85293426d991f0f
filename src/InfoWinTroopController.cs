/*
 * Gives an info button its click behaviour, where the Init method that gets called decides which
 * WinMgr info window opens. Each Init stores its arguments in fields and adds a delegate to the
 * button's UIEventListener onClick. Most delegates read those fields when clicked, so a later Init
 * changes what earlier handlers see, and handlers build up because none is ever removed. The
 * spell, troop and troop-model variants also pass the stored previous tag and entity controller to
 * SetInfoWinCloseOverride after the window opens.
 */
using UnityEngine;
using EquipmentSystem;

public class InfoWinTroopController : MonoBehaviour {

	public GameObject infoButton;

	TagEnum m_type;
	TroopModel m_tm;
	string m_name;
	int m_level;
	TagEnum m_prevTag;
	EntityController m_prevEC;
	
	public void InitBlessing(TagEnum blessing, EntityController ec = null) {
		m_type = blessing;
		m_prevEC = ec;
		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {
			WinMgr.GetInstance().ShowBlessingInfoWin(m_type);
		};
	}

	public void InitBuilding(TagEnum building) {
		// The building tag is captured straight into the closure instead of a field.
		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {
			WinMgr.GetInstance().ShowInfoWinSimple(building);
		};
	}
	
	public void InitRecipe(string recipe, EntityController ec) {
		m_name = recipe;
		m_prevEC = ec;
		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {
			// The recipe is looked up by name on the stored controller at click time, not when the
			// button is set up.
			RecipeConfig rc = m_prevEC.GetRecipe(m_name);
			WinMgr.GetInstance().ShowRecipeInfoWin(rc);
		};
	}

	public void InitRevolution() {

		string title = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_revolution_title");
		// The strings are localized once when Init runs; {0} is filled with the name of the age at
		// GlobalVars.NATION_CHANGE_AGE, and the popup's callback does nothing.
		string body = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("action_icon_revolution_body"), Age.GetAgeName(GlobalVars.NATION_CHANGE_AGE));
		string ok = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");

		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {
			WinMgr.GetInstance().ShowOkClosePopup(
				title,
				body,
				delegate() {	},
				ok);
		};
	}

	public void InitEquipment(Equipment equip) {
		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {
			WinMgr.GetInstance().ShowEquipmentInfoWin(equip);
		};
	}

	public void InitSpell(string name, int spellLevel) {
		m_name = name;
		m_level = spellLevel;

		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {
			// The spell level is fixed by the caller here, unlike the overload below, which asks
			// SpellMgr at click time.
			WinMgr.GetInstance().ShowSpellInfoWin(Tag.GetTagFromString(m_name), m_level);
		};
	}

	public void InitSpell(string name, TagEnum previousMarker, EntityController previousEC) {
		m_name = name;
		m_prevTag = previousMarker;
		m_prevEC = previousEC;
		
		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {

			TagEnum marker = Tag.GetTagFromString(m_name);
			int spellLevel = SpellMgr.instance.GetSpellLevel(marker);

			WinMgr.GetInstance().ShowSpellInfoWin(marker, spellLevel);

			// Both overrides can be applied on one click; when both are present the entity
			// controller is set second.
			if(m_prevTag != TagEnum.NULL) {
				WinMgr.GetInstance().SetInfoWinCloseOverride(m_prevTag);	
			}
			
			if(m_prevEC != null) {
				WinMgr.GetInstance().SetInfoWinCloseOverride(m_prevEC);
			}
		};
	}

	public void InitTech(string recipe, EntityController ec) {
		m_name = recipe;
		m_prevEC = ec;
		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {

			// Uses the captured parameter ec directly, not m_prevEC.
			WinMgr.GetInstance().ShowTechInfoWin(ec, ec.GetTech(m_name));

		};
	}

	public void InitTroop(TagEnum type, TagEnum previousMarker, EntityController previousEC, int level = 0) {
		m_type = type;
		m_prevTag = previousMarker;
		m_prevEC = previousEC;
		m_level = level;
		
		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {
			Debug.Log(m_type);
			// With a NULL type, a click only logs and opens nothing.
			if(m_type != TagEnum.NULL) {
				WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_type), m_level,TagEnum.NULL);
				if(m_prevTag != TagEnum.NULL) {
					WinMgr.GetInstance().SetInfoWinCloseOverride(m_prevTag);	
				}
				
				if(m_prevEC != null) {
					WinMgr.GetInstance().SetInfoWinCloseOverride(m_prevEC);
				}
			}
		};
	}

	public void InitTroopModel(TroopModel tm, TagEnum previousMarker, EntityController previousEC) {
		m_tm = tm;
		m_prevTag = previousMarker;
		m_prevEC = previousEC;

		UIEventListener.Get(infoButton).onClick += delegate(GameObject go) {

			if(m_tm.troopType != TagEnum.NULL) {
				// The level and nation come from the troop model when clicked, so later changes to
				// that model show up.
				WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(m_tm.troopType), m_tm.level, m_tm.nation);
				if(m_prevTag != TagEnum.NULL) {
					WinMgr.GetInstance().SetInfoWinCloseOverride(m_prevTag);
				}
				
				if(m_prevEC != null) {
					WinMgr.GetInstance().SetInfoWinCloseOverride(m_prevEC);
				}
			}
		};
	}
}
