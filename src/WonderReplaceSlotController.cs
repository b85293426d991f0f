/*
 * Fills one selectable row of the wonder replace window for a candidate wonder type and handles
 * its clicks. Init stores the entity and type and fills the title, description and icon. For a
 * constructed entity it also shows cost, required citizens and time for that entity's age, tinting
 * values the player cannot cover. Clicking the row opens the upgrade confirmation when the entity
 * is constructed, and otherwise replaces the wonder at once; the info button toggles the
 * description widgets.
 */
using UnityEngine;

public class WonderReplaceSlotController : MonoBehaviour
{
	private TagEnum m_type;

	public UILabel titleLabel;
	public UILabel costLabel;
	public UILabel citizenLabel;
	public UILabel timeLabel;
	public UISprite iconSprite;

	public GameObject infoButton;
	private bool m_infoActive;
	public UILabel descriptionLabel;
	public UISprite descriptionSprite;
	public UISprite descriptionCarat;
	private EntityController ec;

	private void DoReplace()
	{
		// Hides the window before asking the entity to switch to this row's type.
		WinMgr.GetInstance().HideWonderReplaceWin();
		ec.ReplaceWonder(m_type, ec.IsConstructed(), false);
	}
	
	private void HideInfo()
	{
		m_infoActive = false;
		descriptionLabel.gameObject.SetActive(false);
		descriptionSprite.gameObject.SetActive(false);
		descriptionCarat.gameObject.SetActive(false);
	}
	
	public void Init(EntityController ec, TagEnum type)
	{
		this.ec = ec;
		
		m_type = type;
		m_infoActive = false;
		
		titleLabel.text = Util.GetDisplayName(m_type);
		
		// The current entity's age, not the candidate's, drives every cost lookup below.
		int age = Util.GetAgeRequirement(ec.entityId, 0, true);
		if(ec.IsConstructed())
		{
			var costType = GlobalVars.WONDER_REPLACE_COST_TYPE;
			var costAmount = GlobalVars.GetWonderReplaceCostAmount(age);
			// A positive value means a shortfall. A cost of 500 with 300 held gives 200, so the
			// amount is wrapped in the error color; the opening color tag is left out for gems.
			var currAmt = costAmount - ec.pm.GetTotalStat(costType);
			var numCitizens = GlobalVars.GetWonderReplaceCitizens(age);
			var avCitizens = Main.GetInstance().citizenManager.GetNumCitizensAvailable();
			var constructionTime = GlobalVars.GetWonderReplaceTime(age);
			
			timeLabel.text = "[time]" + UIMarkup.GetTimeString(constructionTime);
			
			string valString = string.Empty;
			if(costType != TagEnum.GEMS && currAmt > 0) valString += UIMarkup.errorColor;
			valString += NumericFormatter.ToDelimitedString(costAmount);
			if(currAmt > 0) valString += UIMarkup.endMarkup;
			
			costLabel.text = valString + UIMarkup.GetResourceTextIcon(costType);
			
			valString = string.Empty;
			// The citizen count turns red when more are required than are currently available.
			if(numCitizens > avCitizens) valString += UIMarkup.errorColor;
			valString += NumericFormatter.ToDelimitedString(numCitizens);
			if(numCitizens > avCitizens) valString += UIMarkup.endMarkup;
			
			citizenLabel.text = valString + UIMarkup.buildersIcon;
		}
		else
		{
			citizenLabel.text = string.Empty;
			timeLabel.text = string.Empty;
			
			costLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_create_crest_button");
		}
		
		descriptionLabel.text = Util.GetDescription(m_type);
		
		iconSprite.SetUISpriteNameUsingXmlId(Tag.GetStringFromTag(m_type), false);

		WinMgr.MakePixelPerfectTimesPercent(iconSprite,1.0f);
		
		// The description starts hidden after every Init.
		HideInfo();
		
		// click replace on slot
		UIEventListener.Get(gameObject).onClick += delegate(GameObject go)
		{
	
			// constructed
			if(ec.IsConstructed())
			{
				// Construction state is checked at click time, not taken from the state seen
				// during Init.
				WinMgr.GetInstance().ShowWonderReplaceUpgradeWin(ec,m_type);
			}
				
				// under construction
			else
			{
				DoReplace();
			}
		};
		
		// info button
		UIEventListener.Get(infoButton).onClick += delegate(GameObject go)
        {
            if (m_infoActive)
            {
                HideInfo();
			}
			else
            {
                ShowInfo();
			}
		};
	}
	
	private void ShowInfo()
	{
		m_infoActive = true;
		descriptionLabel.gameObject.SetActive(true);
		descriptionSprite.gameObject.SetActive(true);
		descriptionCarat.gameObject.SetActive(true);
	}
}
