using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using XLua;

[Hotfix]
public class CollectionsWinController : BaseDragMove<RecipeConfig> 
{
	public GameObject				closeButton;
	public GameObject 			collectionRow;	// componentised trade cell prefab
	public GameObject				displayBlessingsWin;
	public UIGrid					grid;
	public UILabel					titleLabel;
	public UILabel					subtitleLabel;
	
	public UILabel 					yourGoodsLabel;
	public UISprite 				m_leagueIcon;				// league icon
	public UILabel					m_leagueRankLabel;			// rank label next to league icon
	
	public UILabel 					receiveLabel;
	public UILabel 					costLabel;
	public UILabel					hintLabel;
	
	private EntityController			m_mercenaryCamp;
	
	private List<CollectionRowController>	m_rowControllers;
	
	public UILabel 					itemBucketTitle;
	public UIGrid					itemBucket;
	public GameObject 				itemCell;					// componentised item
	private List<CollectionCellController>	m_cellControllers;
	
	private EntityController m_tradeBuilding;

	private bool m_shown;										// nothing serialised
	
	private Action closeUIAndSetCamera;
	
	/// <summary>
	/// Handles a click on a row.
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	public override void ClickEvent(GameObject obj, int index)
	{
		base.ClickEvent(obj, index);
		
		// tell selected row to show panel, after the other panels disappear
        
		obj.GetComponent<CollectionRowController>().ClickEvent(false);
	}
	
	/// <summary>
	/// Fills the item list with the recipes of the trade building.
	/// </summary>
	/// <param name='itemList'>
	/// Item list.
	/// </param>
	public override void InitData(ref List<RecipeConfig> itemList)
	{
		base.InitData(ref itemList);
		
		itemList = m_tradeBuilding.GetRecipes();
	}
	
	/// <summary>
	/// Inits the detail.
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='realIndex'>
	/// Real index.
	/// </param>
	public override void InitDetail(GameObject obj, int realIndex)
	{
		base.InitDetail(obj, realIndex);
		
		// Indexes GetRecipes() directly, so realIndex must stay in range of the same list that
		// InitData returned.
		obj.GetComponent<CollectionRowController>().Init(m_tradeBuilding, 
			m_tradeBuilding.GetRecipes()[realIndex], this );

	}
	
	/// <summary>
	/// Assign slot prefab
	/// </summary>
	/// <param name='_slotPrefab'>
	/// _slot prefab.
	/// </param>
	public override void InitPrefab(ref GameObject _slotPrefab)
	{
		base.InitPrefab(ref _slotPrefab);
		
		// The base class instantiates rows from this prefab, so Init must run first to parent and
		// hide the template.
		_slotPrefab = collectionRow.gameObject;
	}
	
	/// <summary>
	/// reset components with CollectionRowController script
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	public override void Reset(GameObject obj)
	{
		base.Reset(obj);
		obj.GetComponent<CollectionRowController>().Reset();
		
	}
	
	/// <summary>
	/// Gets the name of the item being updated.
	/// </summary>
	/// <returns>
	/// The name.
	/// </returns>
	/// <param name='obj'>
	/// Object.
	/// </param>
	public override string UpdateName(GameObject obj)
	{
		return obj.GetComponent<CollectionRowController>().UpdateName();
	}
	
	/// <summary>
	/// updates the game object passed in.  realindex is index of item in itemlist
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='realIndex'>
	/// Real index.
	/// </param>
	public override void UpdateUI(GameObject obj, int realIndex)
	{
		base.UpdateUI(obj, realIndex);
		obj.GetComponent<CollectionRowController>().UpdateUI(true);
		
	}
	
	/// <summary>
	/// Finished creating and populating all the items.
	/// </summary>
	public override void CreateFinishCallback()
	{
		base.CreateFinishCallback();
		
		// init the trade bucket at the top of the win
		InitItems( delegate()
		{	
			titleLabel.text = m_tradeBuilding.GetDisplayName();
            grid.gameObject.SetActive(true);
            
            m_leagueIcon.SetUISpriteNameUsingXmlId(LeaderboardWinController.GetLeagueRankImageId(), false);
            m_leagueRankLabel.text = LeaderboardWinController.GetLeagueRankName();
            
            if (displayBlessingsWin != null)
            {
                displayBlessingsWin.GetComponent<DisplayBlessingsWinController>().UpdateUI();
            }
            
			// Set by Show; calling this before Show assigns it throws a NullReferenceException.
			closeUIAndSetCamera();
			WinMgr.GetInstance().SetActiveAnimated( gameObject, true, delegate()
			{
				// Resetting again one frame later lets the scroll view settle after the grid has
				// laid out its children.
				scrollView.ResetPosition();
				StopCoroutine("WaitOneFrame");
				StartCoroutine("WaitOneFrame");
			});
		});
	}
	
	IEnumerator WaitOneFrame()
	{
		yield return null;
		
		scrollView.ResetPosition();

	}
	
	/// <summary>
	/// Clears the rows by destroying each child.
	/// </summary>
	public void ClearRows()
	{
		// clear any existent slots
		for (int i = this.grid.gameObject.transform.childCount - 1; i >= 0; i--)
		{
			GameObject go = this.grid.gameObject.transform.GetChild(i).gameObject;
			
			NGUITools.Destroy(go);
		}
	}
	
	public void Hide()
	{
		m_shown = false;
		gameObject.SetActive(false);
	}
	
	// The close button only deactivates the window, so the flag is cleared here too.
	void OnDisable()
	{
		m_shown = false;
	}
	
	/// <summary>
	/// Init the window.
	/// </summary>
	public void Init()
	{
        // The templates are reparented under the window and deactivated so they only act as clone
        // sources and never show as rows or cells.
        Util.Parent(collectionRow.gameObject, gameObject);
        this.collectionRow.gameObject.SetActive(false);
        Util.Parent(itemCell.gameObject, gameObject);
        this.itemCell.gameObject.SetActive(false);
        
        subtitleLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("collections_trade_good_rewards");
   
        yourGoodsLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("my_league_txt");
        receiveLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("collections_receive");
        costLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("collections_cost");
        hintLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("temple_hint_text");
        itemBucketTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("collections_current");
        
        m_shown = false;
        WinMgr.ModalInitHelper(gameObject, closeButton, Main.GetInstance().ShowMainCameraRender);
        // Unlike the other uses, this is not null-checked, so displayBlessingsWin must be assigned
        // before Init.
        displayBlessingsWin.GetComponent<DisplayBlessingsWinController>().Init();
	}
	
	/// <summary>
	/// Show the trade bucket contents.
	/// </summary>
	public void InitItems(Action _callBack)
	{
        // The bucket stays hidden while cells are added and is shown after repositionNow is set,
        // so the cells are laid out together.
        itemBucket.gameObject.SetActive(false);
        // The list is replaced, but old cell objects are not destroyed here; Show clears the
        // bucket's children before calling this.
        m_cellControllers = new List<CollectionCellController>();
		
        // for each trade good
        foreach (CollectibleConfig config in Main.gameConfig.collectibles)
        {
            TagEnum tag = config.tag;
            
            // Only league collectibles with a known tag get a cell.
            if (tag != TagEnum.unknown && config.GetCollectType() == TagEnum.type_league)
            {
                CollectionCellController cellController = 
                    NGUITools.AddChild(itemBucket.gameObject, itemCell.gameObject).GetComponent<CollectionCellController>();
                    			
                m_cellControllers.Add(cellController);
                cellController.Init(tag);
            }
        }
        itemBucket.repositionNow = true;
        itemBucket.gameObject.SetActive(true);
        
        if (displayBlessingsWin!=null)
        {
            displayBlessingsWin.GetComponent<DisplayBlessingsWinController>().UpdateUI();
        }
        
		_callBack();
	}
	
	/// <summary>
	/// inits the recipe list with those applicable to th
	/// </summary>
	public void InitRecipeList(EntityController th)
	{
        grid.gameObject.SetActive(false);
        m_rowControllers = new List<CollectionRowController>();
        
        List<RecipeConfig> recipes = th.GetRecipes();
        foreach( RecipeConfig config in recipes )
        {
            // This recipe is never listed as a row.
            if (config.name != null && config.name.Equals("09_unitTrainingBlessing"))
            {
                continue;
            }
            
            CollectionRowController rowController = 
                NGUITools.AddChild(grid.gameObject, collectionRow.gameObject).GetComponent<CollectionRowController>();
            
            // The row name is the sort key for the alphabetic grid: the min level as text when
            // there is no prereq, otherwise the prereq tag string. Being string order, level "10"
            // sorts before "9".
            if (config.prereq == TagEnum.unknown)
            {
                rowController.name = config.minLevel.ToString();
            }
            else
            {
                rowController.name = Tag.GetStringFromTag(config.prereq);
            }
            
            m_rowControllers.Add( rowController );
            rowController.Init(th, config, this);
        }
        
        grid.sorting = UIGrid.Sorting.Alphabetic;
        grid.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Reset the info boxes of any open trade rows.
	/// </summary>
	public void ResetInfoBoxes()
	{
		if (gameObject.activeSelf && m_rowControllers != null)
		{
			foreach (CollectionRowController controller in m_rowControllers)
			{
				controller.ResetFlipCard();
			}
		}
	}

	/// <summary>
	/// Show the specified instance, check not already shown because if the building is destroyed sometimes this is
	/// 	called twice.
	/// </summary>
	public void Show(EntityController th, Action _callBack )
	{
		// Guards against a second Show while the window is still flagged as shown.
		if (m_shown)
		{
			return;
		}
		
		closeUIAndSetCamera = _callBack;		// Main.CloseUIAndSetCamera 
		// m_shown is set to true here, so a second Show before Hide returns at the guard above.
		m_shown = true;
		
		m_tradeBuilding = th;				// building which trades league blessings for trade goods

		// Clears the previous bucket cells so InitItems does not add duplicates.
		Util.DestroyChildren(itemBucket.gameObject, true);
        
		// Note the items need to be init at the start before the grid moves in.

		if( firstInitWell )
		{
			// Refresh rebuilds rows for the new building before the window appears.
			Refresh();		// clicked on a building that isn't on screen, the rows need updating
			
			InitItems( delegate () 
			{	
				titleLabel.text = th.GetDisplayName();
                // The grid stays hidden during the open animation and is shown once it completes.
                grid.gameObject.SetActive(false);
                
                closeUIAndSetCamera();
				WinMgr.GetInstance().SetActiveAnimated( gameObject, true, delegate ()
                {
                    grid.gameObject.SetActive(true);
				    scrollView.ResetPosition();
                });
                
			    m_leagueIcon.SetUISpriteNameUsingXmlId(LeaderboardWinController.GetLeagueRankImageId(), false);
			    m_leagueRankLabel.text = LeaderboardWinController.GetLeagueRankName();
				
                if (displayBlessingsWin != null)
                {
                    displayBlessingsWin.GetComponent<DisplayBlessingsWinController>().UpdateUI();
                }
			});
		}
		else
		{
			// On the first show, initialisation goes through MyInit, which leads to
			// CreateFinishCallback filling the items.
			MyInit();
		}
	}
	
	/// <summary>
	/// Updates the entire UI including the items in the item bucket.
	/// </summary>
	public void UpdateUI()
	{
		// Throws if called before InitItems has created m_cellControllers.
		foreach (CollectionCellController controller in m_cellControllers)
		{
			controller.UpdateUI();
		}
		
        if (displayBlessingsWin != null)
        {
            displayBlessingsWin.GetComponent<DisplayBlessingsWinController>().UpdateUI();
        }
	}
}
