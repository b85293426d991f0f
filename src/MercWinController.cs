/*
 * Drives the training barracks window on top of the BaseDragMove recipe list, and the overridden
 * hooks take recipes, the row prefab and row data from the building passed to Show. Show either
 * refreshes an already built list or hands off to MyInit, and in both cases it first clears the
 * item bucket. The refresh path and the CreateFinishCallback override both fill the bucket with
 * league collectibles, show the mercenary cap for mercenary camps, run the stored navigation
 * callback and animate the window open. The slide methods play one of the TweenPosition components
 * taken from tweenContainer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// For Training Barracks
/// </summary>
public class MercWinController : BaseDragMove<RecipeConfig> {

	public GameObject collectionRow;
	public UIGrid grid;
	public UILabel titleLabel;
	public UILabel bodyLabel;
	public UILabel capLabel;
	public UILabel yourGoodsLabel; // "Your Goods" label
	public GameObject displayTroopsWin;
	public GameObject tweenContainer;

	/// <summary>
	/// Set in Init only when tweenContainer exists and TrainNavSlide is on. The slide methods use
	/// indexes 0 to 3, in the order right on, right off, left on, left off.
	/// </summary>
	TweenPosition[] tweens;
	List<CollectionRowController> m_rowControllers;
	public UILabel itemBucketTitle;
	public UIGrid itemBucket;
	public GameObject itemCell;

	List<CollectionCellController> m_cellControllers;
	EntityController m_tradeBuilding;
	bool m_shown;
	/// <summary>
	/// Stored by Show and invoked after the item bucket is built, in both the refresh path and
	/// CreateFinishCallback.
	/// </summary>
	System.Action showNavTarinWin;

	/// <summary>
	/// Waits frame by frame until troopMgr exists before initializing the troop display. It runs on
	/// Main's coroutine host, so deactivating this window does not stop it.
	/// </summary>
	IEnumerator _Init()
	{
		while(Main.GetInstance().troopMgr == null)
		{
			yield return 0;
		}

		displayTroopsWin.GetComponent<DisplayTroopsWinController>().Init(Main.GetInstance().troopMgr);
		yield return 0;
	}

	public void ClearRows() {
		// Goes from the last child down so that removing children does not shift the indexes still
		// to be visited.
		for( int i = grid.gameObject.transform.childCount - 1; i >= 0; i-- ) {
			NGUITools.Destroy(grid.gameObject.transform.GetChild(i).gameObject );
		}
	}
	
	public void Hide() {
		m_shown = false;
		gameObject.SetActive( false );
	}

	public void Init() {
		
		// The row and cell templates are moved under this window and deactivated so they serve
		// only as sources for clones.
		Util.Parent( collectionRow.gameObject, gameObject );
		collectionRow.gameObject.SetActive( false );

		Util.Parent( itemCell.gameObject, gameObject );
		itemCell.gameObject.SetActive( false );


		yourGoodsLabel.text = Main.GetInstance().miscMessagesMgr
			.GetWithLoc("my_league_txt");
		
		bodyLabel.text = Main.GetInstance().miscMessagesMgr
			.GetWithLoc("trainmerc_hint");

		itemBucketTitle.text = Main.GetInstance().miscMessagesMgr
			.GetWithLoc("troops_current_army_label");
		
		m_shown = false;

		if (tweenContainer != null && GlobalVars.TrainNavSlide)
		{
			tweens = tweenContainer.GetComponents<TweenPosition>();
		}
		Main.GetInstance().StartCoroutine(_Init());

	}

	/// <summary>
	/// Adds one cell per collectible whose collect type is type_league and skips error tags. It
	/// repositions the bucket once after all cells exist and then calls the callback synchronously.
	/// </summary>
	public void InitItems(System.Action _callBack) {
		itemBucket.gameObject.SetActive( false );
		// Replaced on every build, so UpdateUI touches only the newest cells.
		m_cellControllers = new List<CollectionCellController>();
		foreach( CollectibleConfig cc in Main.gameConfig.collectibles ) {
			if( cc.tag != TagEnum.error ) {
				if( cc.GetCollectType() == TagEnum.type_league ) {
					TagEnum tag = cc.tag;
					GameObject g = NGUITools.AddChild( itemBucket.gameObject, itemCell.gameObject );
					
					CollectionCellController ccc = g.GetComponent<CollectionCellController>();
					
					m_cellControllers.Add( ccc );
					
					ccc.Init( tag );
					
				}
			}
		}
		itemBucket.Reposition();
		itemBucket.gameObject.SetActive( true );
		_callBack();
	}
	
	public void Show(  EntityController th, System.Action _callBack ) {
		// Skips all of this while m_shown is true; Hide clears the flag.
		if( !m_shown ) {
			m_shown = false;
			
			m_tradeBuilding = th;
			Util.DestroyChildren( itemBucket.gameObject, true );

			titleLabel.text = th.GetDisplayName();

			showNavTarinWin = _callBack;
			// firstInitWell and MyInit come from the base class. When the flag is true, the
			// existing list is refreshed and only the item bucket is rebuilt.
			if(firstInitWell)
			{
				Refresh();
				InitItems(() => {
					// The grid stays hidden until the open animation finishes, and then the scroll
					// view goes back to its start.
					grid.gameObject.SetActive(false);
					showNavTarinWin();
					WinMgr.GetInstance().SetActiveAnimated(this.gameObject, true, delegate {
						grid.gameObject.SetActive(true);
						scrollView.ResetPosition();
					});
					if (m_tradeBuilding.GetTagComponent().HasTag(TagEnum.mercenary_camp))
					{
						WinMgr.GetInstance().trainNavWin.m_leagueObj.SetActive(true);
						capLabel.gameObject.SetActive(true);
						// Both values are counted in whole blocks by integer division; with a
						// block size of 100, 250 troops and a cap of 400 show as 2/4.
						int totalPop = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation() / GlobalVars.MercArmyBlockSize;
						int cap = m_tradeBuilding.GetMercenaryCap() / GlobalVars.MercArmyBlockSize;
						capLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_merc_army_cap") + ": " + totalPop + "/" + cap;
					}
					else
					{
						capLabel.gameObject.SetActive(false);
					}
					UpdateUI();
				});
			}
			else
			{
				MyInit();
			}
			
		}
	}
	
	public void SlideLeftOff(System.Action onFinished=null)
	{
		// Without tweens the callback runs at once, so callers can chain slides the same way
		// whether sliding is enabled or not.
		if (tweens != null && tweens.Length > 0)
		{
			// Toggle
			tweens[3].ResetToBeginning();
			tweens[3].enabled = true;
			tweens[3].SetOnFinished(delegate {
				if (onFinished != null) onFinished();
			});
		}
		else
		{
			if (onFinished != null) onFinished();
		}
	}
	
	public void SlideLeftOn(System.Action onFinished=null)
	{
		if (tweens != null && tweens.Length > 0)
		{
			// Toggle
			tweens[2].ResetToBeginning();
			tweens[2].enabled = true;
			tweens[2].SetOnFinished(delegate {
				if (onFinished != null) onFinished();
			});
		}
		else
		{
			if (onFinished != null) onFinished();
		}
	}

	public void SlideRightOff(System.Action onFinished=null)
	{
		if (tweens != null && tweens.Length > 0)
		{
			// Toggle
			tweens[1].ResetToBeginning();
			tweens[1].enabled = true;
			tweens[1].SetOnFinished(delegate {
				if (onFinished != null) onFinished();
			});
		}
		else
		{
			if (onFinished != null) onFinished();
		}
	}
	
	public void SlideRightOn(System.Action onFinished=null)
	{
		if (tweens != null && tweens.Length > 0)
		{
			// Toggle
			tweens[0].ResetToBeginning();
			tweens[0].enabled = true;
			tweens[0].SetOnFinished(delegate {
				if (onFinished != null) onFinished();
			});
		}
		else
		{
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>
	/// Needs the m_tradeBuilding and m_cellControllers that Show and InitItems set. Here the cap
	/// text is delimited, while the text written when the window opens is not.
	/// </summary>
	public void UpdateUI() {
		
		foreach( CollectionCellController ccc in m_cellControllers ) {
			ccc.UpdateUI();
		}

		if( m_tradeBuilding.GetTagComponent().HasTag(TagEnum.mercenary_camp))
		{
			int totalPop = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation() / GlobalVars.MercArmyBlockSize;
			int cap = m_tradeBuilding.GetMercenaryCap() / GlobalVars.MercArmyBlockSize;
			capLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_merc_army_cap") + ": " + NumericFormatter.ToDelimitedString(totalPop) + "/" + NumericFormatter.ToDelimitedString(cap);

		}

		displayTroopsWin.GetComponent<DisplayTroopsWinController>().UpdateUI();
	}

	/// <summary>
	/// The assignment after the base call replaces the list with the building's recipes.
	/// </summary>
	public override void InitData(ref List<RecipeConfig> itemList)
	{
		base.InitData(ref itemList);
		itemList = m_tradeBuilding.GetRecipes();
	}
	
	public override void InitPrefab(ref GameObject _slotPrefab)
	{
		base.InitPrefab(ref _slotPrefab);
		// The collectionRow template becomes the row prefab that the base list clones.
		_slotPrefab = collectionRow;
	}

	public override void FlipCard(GameObject obj)
	{
		base.FlipCard(obj);
	}

	public override string UpdateName(GameObject obj)
	{
		return obj.GetComponent<CollectionRowController>().UpdateName();
	}

	public override void InitDetail(GameObject obj, int realIndex)
	{
		base.InitDetail(obj, realIndex);
		CollectionRowController rowController = obj.GetComponent<CollectionRowController>();
		// realIndex indexes the building's recipe list, which is the same list InitData supplied.
		rowController.Init(m_tradeBuilding, m_tradeBuilding.GetRecipes()[realIndex], this);
	}

	public override void ClickEvent(GameObject obj, int index)
	{
		base.ClickEvent(obj, index);
		CollectionRowController rowController = obj.GetComponent<CollectionRowController>();
		rowController.ClickEvent(true);
	}

	public override void UpdateUI(GameObject obj, int realIndex)
	{
		base.UpdateUI(obj, realIndex);
		CollectionRowController rowController = obj.GetComponent<CollectionRowController>();
		// Refreshing passes false to the row, while a click passes true to the row's ClickEvent.
		rowController.UpdateUI(false);
	}

	/// <summary>
	/// Matches Show's refresh path, except that the grid is shown at once and the scroll view is
	/// reset one frame after the open animation.
	/// </summary>
	public override void CreateFinishCallback()
	{
		base.CreateFinishCallback();
		InitItems(() => {
			grid.gameObject.SetActive(true);
			if (m_tradeBuilding.GetTagComponent().HasTag(TagEnum.mercenary_camp))
			{
				WinMgr.GetInstance().trainNavWin.m_leagueObj.SetActive(true);
				capLabel.gameObject.SetActive(true);
				int totalPop = Main.GetInstance().troopMgr.GetTotalMercenaryPopulation() / GlobalVars.MercArmyBlockSize;
				int cap = m_tradeBuilding.GetMercenaryCap() / GlobalVars.MercArmyBlockSize;
				capLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("action_sub_merc_army_cap") + ": " + totalPop + "/" + cap;
			}
			else
			{
				capLabel.gameObject.SetActive(false);
			}
			showNavTarinWin();
			WinMgr.GetInstance().SetActiveAnimated(this.gameObject, true, delegate
			{
			// Stopping by name first leaves only one reset pending if the callback fires again.
			StopCoroutine("WaitOneFrame");
				StartCoroutine("WaitOneFrame");
			});
			UpdateUI();
		});
	}

	/// <summary>
	/// Waits one frame, so the reset runs in the frame after the animation callback.
	/// </summary>
	private IEnumerator WaitOneFrame()
	{
		yield return null;
		scrollView.ResetPosition();
	}
}
