/*
 * Builds a modal info window for one tradeable collectible, showing its name, icon and description
 * and then one row for each recipe that consumes it. Init has to run before SetTradeItem: it hides
 * the row template, fills the fixed localized labels and sets up modal closing. OnEnable and
 * OnDisable keep WinMgr's list of opened windows in step with the window's visibility.
 * SetTradeItem clones the template once per recipe, and each row's
 * InfoWinTradeItemRecipeController.Init clones its own slot template for every recipe input and
 * wires an info button.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoWinTradeItemController : MonoBehaviour {
	
	public UILabel titleLabel;
	public tkUISprite iconSprite;
	public GameObject closeButton;
	public UILabel bodyLabel;
	public UIGrid recipeBucket;
	public UIScrollView scrollView;
	
	public GameObject recipeRow;
	public UILabel useLabel;
	public UILabel costLabel;
	
	List<InfoWinTradeItemRecipeController> m_rowControllers;
	EntityController ec;

	public void Init() {
		// Moves the template row under the window and hides it, so it serves only as the source
		// that SetTradeItem clones into recipeBucket.
		Util.Parent(recipeRow.gameObject, gameObject);
		recipeRow.gameObject.SetActive(false);
		
		useLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("trade_item_use");
		costLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("trade_item_cost");
		
		WinMgr.ModalInitHelper(gameObject,closeButton);
	}

	void OnDisable() {
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}
	void OnEnable() {
		WinMgr.GetInstance().AddOpenedWindow(gameObject);
	}
	
	public void SetTradeItem(TagEnum collectibleName) {
		
		CollectibleConfig cc = CollectibleConfig.Get(collectibleName);
		titleLabel.text = cc.GetDisplayName();

		iconSprite.gameObject.SetActive(true);
		iconSprite.UsesTK = false;
		iconSprite.SetUISpriteNameUsingXmlId(cc.tag.ToString());
		WinMgr.MakePixelPerfectTimesPercent(iconSprite, 1.3f);
		// The localized template gets the resource's inline text icon as {0} and its description
		// as {1}.
		bodyLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("trade_item_helper_desc"), UIMarkup.GetResourceTextIcon(cc.tag), cc.GetDescription());
		
		// Clearing the old rows and starting a new controller list lets the same window be reused
		// for another item without rows piling up.
		Util.DestroyChildren(recipeBucket.gameObject,false);
		m_rowControllers = new List<InfoWinTradeItemRecipeController>();

		// Each key is handed to its row as the recipe source, whose display name appears in the
		// required-building text; each value is the recipe itself.
		Dictionary<TagEnum, RecipeConfig> recipes = Util.GetRecipesContaining(collectibleName);
		foreach(KeyValuePair<TagEnum, RecipeConfig> kvp in recipes) {
			// The clone starts hidden like its template and is switched on at the end of the row's
			// Init.
			GameObject row = recipeBucket.gameObject.AddChild(recipeRow.gameObject);
			InfoWinTradeItemRecipeController rowController = (InfoWinTradeItemRecipeController) row.GetComponent(typeof(InfoWinTradeItemRecipeController));
			
			m_rowControllers.Add(rowController);
			
			rowController.Init(kvp.Value, kvp.Key);
		}
		
		// Asks the grid to lay out the new rows and returns the scroll view to its start, so a
		// long earlier list doesn't leave the view scrolled.
		recipeBucket.repositionNow = true;
		scrollView.ResetPosition();
		
	}
		
	}
	
	public class InfoWinTradeItemRecipeController : MonoBehaviour {
	
	public UILabel titleLabel;
	public UISprite rewardSprite;
	public UIGrid grid;
	public GameObject collectionSlot;
	public UILabel sourceLabel;
	public GameObject infoButton;
	
	RecipeConfig m_recipe;
	TagEnum m_recipeSource;
	
	List<CollectionSlotController> m_slotControllers;

	public void Init(RecipeConfig recipe, TagEnum recipeSource) {
		m_recipe = recipe;
		m_recipeSource = recipeSource;
		
		// Same template pattern as the window: the slot prefab is hidden and used only as the
		// source for the clones added to the grid.
		Util.Parent(collectionSlot.gameObject, gameObject);
		collectionSlot.gameObject.SetActive(false);
		
		m_slotControllers = new List<CollectionSlotController>();
		foreach(DeltaConfig d in recipe.inputs) {
			GameObject slot = grid.gameObject.AddChild(collectionSlot.gameObject);
			CollectionSlotController slotController = (CollectionSlotController) slot.GetComponent(typeof(CollectionSlotController));
			m_slotControllers.Add(slotController);
			slotController.Init(d);
		}
		grid.repositionNow = true;
		
		InputHandler inputh = infoButton.AddComponent("InputHandler") as InputHandler;
		// Reads m_recipe when clicked: if the first output is a MERCENARY, the troop info window
		// opens for the troop named by that output's tag, at level 0 with no nation; otherwise the
		// recipe info window opens.
		inputh.OnClickEventCallback += delegate () {
			if(m_recipe.outputs[0].type == TagEnum.MERCENARY) {
				WinMgr.GetInstance().ShowTroopInfoWin(TroopConfig.Get(Tag.GetTagFromString(m_recipe.outputs[0].tag.ToString())),0,TagEnum.NULL);
			} else {
				WinMgr.GetInstance().ShowRecipeInfoWin(m_recipe);
			}
		};
		
		gameObject.SetActive(true);
		UpdateUI();
	}
	
	public void UpdateUI() {
		titleLabel.text = LocMgr.instance.Get(m_recipe.displayNameID);
		// The reward icon is only set when the recipe has outputs; with none, the sprite keeps
		// whatever image it already had.
		if (m_recipe.outputs.Count > 0){
			rewardSprite.SetUISpriteNameUsingXmlId(m_recipe.outputs[0].tag.ToString());
			WinMgr.MakePixelPerfectTimesPercent(rewardSprite, 0.8f);
		}
		EntityConfig ec = EntityConfig.Get(m_recipeSource);
		
		// The template gets the recipe's minimum level as {0} and the source entity's display name
		// as {1}.
		sourceLabel.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("global_building_level_required"),m_recipe.minLevel,ec.GetDisplayName());
		
		foreach(CollectionSlotController cc in m_slotControllers) {
			cc.UpdateUI();
		}
	}

	
	
	
}
