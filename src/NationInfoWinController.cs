/*
 * Unity window that shows one nation's details and lets the player choose it. Init must run once
 * first: it wires the close button through WinMgr and attaches a click handler to the select
 * button. SetNation then stores the nation and callback that the handler reads, fills the labels
 * and the bonus list, and calls UpdateUI. On click the choice is applied or handed to the
 * callback, player state is saved, and both nation windows are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class NationInfoWinController : MonoBehaviour
{
	public UILabel titleLabel;
	public UISprite unitSprite;
	public UILabel uniqueUnitLabel;
	public UILabel bodyUniqueUnitBonusLabel;
	
	public GameObject closeButton;
	public GameObject selectButton;
	public UILabel alreadySelectedLabel;
	
	public UILabel nationBodyLabel;
	public KeyValuePairListController nationBonusListController;
	
	private TagEnum m_nation;
	private System.Action<TagEnum> m_callback;

	public void Init()
	{
		nationBonusListController.Init();

		WinMgr.ModalInitHelper( gameObject, closeButton, null );
		// The handler reads m_nation and m_callback when clicked, so it acts on whatever the
		// latest SetNation call stored.
		InputHandler temp = selectButton.AddComponent("InputHandler") as InputHandler;
		temp.OnClickEventCallback += delegate(  )
		{
			DBG.AddEventHistory("nation_select_choose: " + m_nation );
			
			// With no callback the nation is set on the player directly. With a callback, applying
			// the choice is left to the caller.
			if ( m_callback == null )
			{
				Main.GetInstance().pm.SetNation( m_nation, true );
			}
			else
			{
				m_callback( m_nation );
			}
			
			Main.GetInstance().SavePlayerState();
			WinMgr.GetInstance().HideNationInfoWin();
			WinMgr.GetInstance().HideNationSelect();
		};
	}

	public void SetNation( TagEnum nation, System.Action<TagEnum> callback )
	{
		m_nation = nation;
		m_callback = callback;

		titleLabel.text = NationConfig.Get( m_nation ).GetDisplayName();
		
		// The sprite and the unique unit label both come from bonusTroops.tag, not from the
		// uniqueUnit field.
		TagEnum troopTag = NationConfig.Get( m_nation ).bonusTroops.tag;
		string nameSuffix = Util.GetUnitSpriteName( troopTag, 1  );
		
		unitSprite.SetUISpriteNameUsingXmlId( nameSuffix, false );
		
		uniqueUnitLabel.text = string.Format( Main.GetInstance().miscMessagesMgr.GetWithLoc("nation_unique_unit"), TroopConfig.GetDisplayName(troopTag) );
		bodyUniqueUnitBonusLabel.text = NationConfig.Get( m_nation ).GetUnitBonusDesc();
		
		
		nationBonusListController.gameObject.SetActive( true );
		List <KeyValuePair <string, string>> bonusData = new List <KeyValuePair <string, string>>();
		NationConfig nationConfig = NationConfig.Get( m_nation );
		if( nationConfig != null )
		{
			foreach( DeltaConfig delta in nationConfig.nonPersistentPlayerDeltas )
			{
				// Builds the text as an optional sign, the delimited amount, and an optional "%".
				// An activation delta replaces all of that with the localized
				// "nation_power_active" text.
				string deltaAmount = string.Empty;
				
				if ( delta.isPositive )
					deltaAmount += "+";
				if ( delta.isNegative )
					deltaAmount += "-";
				
				deltaAmount +=  NumericFormatter.ToDelimitedString( delta.GetAmount() );
				
				if ( delta.isPercent )
					deltaAmount += "%";
				if( delta.isActivation )
					deltaAmount = Main.GetInstance().miscMessagesMgr.GetWithLoc( "nation_power_active" );
				
				// The key is the tag's enum name and not localized text.
				KeyValuePair <string, string> kvp = new KeyValuePair <string, string>( delta.tag.ToString(), deltaAmount );
				bonusData.Add( kvp );
			}
		}
		nationBonusListController.SetData( bonusData );
		nationBodyLabel.text = NationConfig.Get( m_nation ).GetDescription();
		
		UpdateUI();
	}

	public void UpdateUI()
	{
		// Both branches hide alreadySelectedLabel. Only the select button changes: it is hidden
		// once HasSelectedDesiredNation is true.
		if ( Main.GetInstance().pm.HasSelectedDesiredNation() )
		{
			selectButton.SetActive( false );
			alreadySelectedLabel.gameObject.SetActive( false );
		}
		else
		{
			selectButton.SetActive( true );
			alreadySelectedLabel.gameObject.SetActive( false );
		}
	}
}
