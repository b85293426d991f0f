/*
 * Runs a navigation strip that moves between a player's training buildings and eases two resource
 * counters toward their targets. Show records the current building in ec and, on first opening,
 * builds the cycle list, the slot grid and the carousel buttons; later calls only refresh the slot
 * sprites. A slot click or a next/back press slides the current building's window off one edge
 * and, once the slide finishes, brings the chosen building's window in from the opposite edge.
 * Moving from one barracks type to another reuses the single troop window and only swaps its
 * factory.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainNavWinController : MonoBehaviour
{
	public const int RightOn = 0;
	public const int RightOff = 1;
	public const int LeftOn = 2;
	public const int LeftOff = 3;
	
	public GameObject closeButton;
	public GameObject nextButton;
	public GameObject backButton;
	public GameObject navgrid;
	public GameObject navslot;

	public GameObject curFoodTrainingContainer;
	public UILabel curFoodTrainingWindowAmount;
	public UILabel curFoodTrainingWindowTitle;
	public UISlider curFoodTrainingProgressBar;

	public GameObject curOilTrainingContainer;
	public UILabel curOilTrainingWindowAmount;
	public UILabel curOilTrainingWindowTitle;
	public UISlider curOilTrainingProgressBar;

	/// <summary>
	/// Counters start at 1 with the dirty flags set, so the first UpdateResources call repaints
	/// even if the target equals the current value.
	/// </summary>
	private float currentFood = 1.0f;
	private float targetFood;
	private int maxFood;
	
	private float currentOil = 1.0f;
	private float targetOil;
	private int maxOil;
	
	/// <summary>
	/// Used as the Lerp factor per second: at 60 fps t is about 0.167, so each frame closes a sixth
	/// of the gap; at deltaTime of 0.1 or more Lerp clamps t to 1 and jumps straight to the target.
	/// </summary>
	private float interpolationValue = 10.0f;
	private bool m_foodDirty = true;
	private bool m_oilDirty = true;

	private EntityController ec;
	/// <summary>
	/// Built by GenerateCycleList; next/back walk it by index, and the grid shows it in reverse.
	/// </summary>
	private List<EntityController> m_troopFactories;
	private int m_currentFactoryIndex;
	/// <summary>
	/// Pairs each factory with its slot so UpdateNavgrid can refresh sprites without rebuilding the
	/// grid.
	/// </summary>
	private List<KeyValuePair<EntityController, GameObject>> m_navgridSlots;

	public GameObject m_leagueObj;
	public UISprite m_leagueIcon;
	public UILabel m_leagueRankLabel;
	
	/// <summary>
	/// Rebuilds the grid from scratch, one slot per factory, with each slot named after its list
	/// index.
	/// </summary>
	public void CreateNavgrid()
	{
		m_navgridSlots = new List<KeyValuePair<EntityController, GameObject>>();
		Util.DestroyChildren(navgrid, false);
		m_navgridSlots.Clear();
		
		for(int i = m_troopFactories.Count - 1; i >= 0; i--)
		{
			GameObject prefabClone = NGUITools.AddChild(navgrid, navslot);
			EntityController factory = m_troopFactories[i];
			prefabClone.name = i.ToString();
			UIEventListener listener = UIEventListener.Get(prefabClone);
			// factory is declared inside the loop, so each closure captures its own building.
			// Clicks on the current building or an upgrading one are ignored.
			listener.onClick += delegate(GameObject go){
				if(factory != ec && factory.IsUpgrading() == false)
				{
					if( IsBarracks(ec) && IsBarracks(factory) )
						CycleNextBarracks(factory, false);
					else
						SlideOff(factory, false);
				}
			};
			prefabClone.SetActive(true);
			
			GameObject selected = prefabClone.transform.FindChild("selectedsprite").gameObject;
			GameObject progress = prefabClone.transform.FindChild("progresssprite").gameObject;
			GameObject full     = prefabClone.transform.FindChild("fullsprite").gameObject;
			selected.SetActive(factory == ec);
			progress.SetActive(factory.IsBusy());
			full.SetActive(factory.IsFull());
			m_navgridSlots.Add(new KeyValuePair<EntityController, GameObject>(factory, prefabClone));
		}
		navgrid.GetComponent<UIGrid>().repositionNow = true;
	}
	
	/// <summary>
	/// Both ends are barracks types, so the same troop window slides off, takes the new factory,
	/// refreshes and slides in from the other side. Show(next) runs at once, before the animation
	/// ends, which updates ec and the selected slot.
	/// </summary>
	void CycleNextBarracks(EntityController next, bool right)
	{
		if(right)
			WinMgr.GetInstance().trainTroopsWin.SlideRightOff(delegate(){
				WinMgr.GetInstance().trainTroopsWin.SetTroopFactory(next);
				WinMgr.GetInstance().trainTroopsWin.UpdateUI();
				WinMgr.GetInstance().trainTroopsWin.SlideLeftOn(null);
			});
		else
			WinMgr.GetInstance().trainTroopsWin.SlideLeftOff(delegate(){
				WinMgr.GetInstance().trainTroopsWin.SetTroopFactory(next);
				WinMgr.GetInstance().trainTroopsWin.UpdateUI();
				WinMgr.GetInstance().trainTroopsWin.SlideRightOn(null);
			});

		Show(next);
	}
	
	/// <summary>
	/// Order is all barracks, all oil barracks, one air barracks, then the mercenary camp. A
	/// barracks-type ec is moved to the front; Remove then Insert prevents a duplicate. Example:
	/// barracks A, B and oil C with ec = C gives [C, A, B]. Castles and spell factories are never
	/// added.
	/// </summary>
	void GenerateCycleList()
	{
		m_troopFactories = new List<EntityController>();
		if(Main.GetInstance().tagQuery.Get(TagEnum.barracks).Count != 0)
		   m_troopFactories.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.barracks));

		if(Main.GetInstance().tagQuery.Get(TagEnum.oil_barracks).Count != 0)
			m_troopFactories.AddRange(Main.GetInstance().tagQuery.Get(TagEnum.oil_barracks));

		if(Main.GetInstance().tagQuery.Get(TagEnum.air_barracks).Count != 0)
			m_troopFactories.Add(Main.GetInstance().tagQuery.GetOne(TagEnum.air_barracks));

		if(ec.HasTag(TagEnum.barracks) || ec.HasTag(TagEnum.oil_barracks) || ec.HasTag(TagEnum.air_barracks))
		{
			m_troopFactories.Remove(ec);
			m_troopFactories.Insert(0, ec);
		}

		if(Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp) != null)
			m_troopFactories.Add(Main.GetInstance().tagQuery.GetOne(TagEnum.mercenary_camp));
	}
	
	int GetCurrentFactoryIndex()
	{
		// Returns -1 when ec is not in the list, for instance a castle or spell factory.
		return m_troopFactories.IndexOf(ec);
	}

	/// <summary>
	/// Hides the window that matches ec's first matching tag, tested as castle, spell factory,
	/// mercenary camp, then barracks types. Unlike IsBarracks, a forever_event_building also closes
	/// the troop window.
	/// </summary>
	void HideCurrent()
	{
		if(ec.HasTag(TagEnum.castle))
		   WinMgr.GetInstance().HideTrainGeneral();
		else if(ec.HasTag(TagEnum.spell_factory))
		{
		   WinMgr.GetInstance().HideTrainSpells();
		   WinMgr.GetInstance().HideTrainingCurrentFood();
		}
		else if(ec.HasTag(TagEnum.mercenary_camp))
		{
			WinMgr.GetInstance().HideMercWin();
			m_leagueObj.SetActive(false);
		}
		else if(	ec.GetTagComponent().HasTag(TagEnum.barracks)
		        || 	ec.GetTagComponent().HasTag(TagEnum.air_barracks)
				|| 	ec.GetTagComponent().HasTag(TagEnum.oil_barracks)
		        ||  ec.GetTagComponent().HasTag(TagEnum.forever_event_building) )
			WinMgr.GetInstance().HideTrainTroops();
	}
	
	public void Init()
	{
		// The slot template is parked under this window and hidden; CreateNavgrid clones it for
		// each slot.
		Util.Parent(navslot, gameObject);
		NGUITools.SetActive(navslot, false);
		WinMgr.ModalInitHelper(gameObject,
		                       closeButton,
		                       delegate() {
			HideCurrent();
		});
		
		UIEventListener nextClickListener = UIEventListener.Get(nextButton);
		nextClickListener.onClick += delegate(GameObject go) {
			// Wraps from the last index to 0. When ec is missing (-1), the search starts at 0.
			int nextFactoryIndex = GetCurrentFactoryIndex() >= m_troopFactories.Count-1 ? 0 : GetCurrentFactoryIndex()+1;

			// Skips factories that are upgrading and keeps wrapping, at most once round the list.
			int checkedCount = 1;
			while(m_troopFactories[nextFactoryIndex].IsUpgrading() && checkedCount++ < m_troopFactories.Count)
				nextFactoryIndex = nextFactoryIndex >= m_troopFactories.Count-1 ? 0 : nextFactoryIndex+1;

			// If the search lands back on ec, or every factory is upgrading, the press does nothing.
			if(nextFactoryIndex != GetCurrentFactoryIndex() && !m_troopFactories[nextFactoryIndex].IsUpgrading())
			{
				if( IsBarracks(ec) && IsBarracks(m_troopFactories[nextFactoryIndex]) )
					CycleNextBarracks(m_troopFactories[nextFactoryIndex], false);
				else
					SlideOff(m_troopFactories[nextFactoryIndex], false);
			}
		};

		UIEventListener backClickListener = UIEventListener.Get(backButton);
		backClickListener.onClick += delegate(GameObject go) {
		    // Needs at least two factories. Example with three: from index 0 the search starts at
		    // 2; if 2 is upgrading it moves to 1.
		    if(m_troopFactories.Count >= 2)
			{
				int prevFactoryIndex = GetCurrentFactoryIndex() <= 0 ? m_troopFactories.Count-1 : GetCurrentFactoryIndex()-1;

				int checkedCount = 1;
				while(m_troopFactories[prevFactoryIndex].IsUpgrading() && checkedCount++ < m_troopFactories.Count)
					prevFactoryIndex = prevFactoryIndex <= 0 ? m_troopFactories.Count-1 : prevFactoryIndex-1;

				if(prevFactoryIndex != GetCurrentFactoryIndex() && !m_troopFactories[prevFactoryIndex].IsUpgrading())
				{
					if( IsBarracks(ec) && IsBarracks(m_troopFactories[prevFactoryIndex]) )
						CycleNextBarracks(m_troopFactories[prevFactoryIndex], true);
					else
						SlideOff(m_troopFactories[prevFactoryIndex], true);
				}
			}
		};		
	}
	
	/// <summary>
	/// Covers only the three barracks tags, which share the troop window.
	/// </summary>
	bool IsBarracks(EntityController target)
	{
		return target.GetTagComponent().HasTag(TagEnum.barracks)	  ||
		   	   target.GetTagComponent().HasTag(TagEnum.air_barracks)  ||
			   target.GetTagComponent().HasTag(TagEnum.oil_barracks);
	}

	void OnDisable()
	{
		// Undoes the registration made in OnEnable.
		WinMgr.GetInstance().RemoveOpenedWindow(gameObject);
	}
	
	void OnEnable()
	{
		// The close action hides both the current building window and this navigation window.
		System.Action onClose = delegate(){
			HideCurrent();
			WinMgr.GetInstance().HideTrainNavWin();
		};

		WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, onClose);
	}
	
	public void SetMaxFood(int max)
	{
		// Each setter marks its counter dirty only on a real change, so UpdateResources repaints
		// only then or while still easing.
		if(maxFood != max)
		{
			maxFood = max;
			m_foodDirty = true;
		}
	}
	
	public void SetMaxOil(int max)
	{
		if(maxOil != max)
		{
			maxOil = max;
			m_oilDirty = true;
		}
	}
	
	public void SetTargetFood(int target)
	{ 
		if(targetFood != target)
		{
			targetFood = target;
			m_foodDirty = true;
		}
	}

	public void SetTargetOil(int target)
	{
		if(targetOil != target)
		{
			targetOil = target;
			m_oilDirty = true;
		}
	}
	
	public void Show(EntityController ec)
	{
		// The league icon and rank are refreshed on every call, even when the window is already
		// open.
		m_leagueIcon.SetUISpriteNameUsingXmlId(LeaderboardWinController.GetLeagueRankImageId(), false);
		m_leagueIcon.SetActivityBaseHeight(150);
		m_leagueRankLabel.text = LeaderboardWinController.GetLeagueRankName();
		// Must be set before GenerateCycleList and CreateNavgrid, since both read ec.
		this.ec = ec;
		if (!gameObject.activeSelf)
		{
			WinMgr.GetInstance().SetActiveAnimated(gameObject, true, null);
			GenerateCycleList();
			CreateNavgrid();
			UpdateUI();
		}
		else
		{
			UpdateNavgrid();
		}
	}
	
	/// <summary>
	/// Does nothing when next is already ec. Otherwise it opens the window for next's first
	/// matching tag and slides it in from the side given. The league object stays visible only for
	/// the mercenary camp.
	/// </summary>
	void ShowNext(EntityController next, bool right)
	{
		if(next != ec)
		{
			if(next.GetTagComponent().HasTag(TagEnum.castle))
			{
				WinMgr.GetInstance ().ShowTrainGeneral(next, true);
				m_leagueObj.SetActive(false);

				if(right)
					WinMgr.GetInstance().trainGeneralWin.SlideRightOn(null);
				else
					WinMgr.GetInstance().trainGeneralWin.SlideLeftOn(null);
			}
			else if(next.GetTagComponent().HasTag(TagEnum.spell_factory))
			{
				WinMgr.GetInstance ().ShowTrainSpells(next, true);
				m_leagueObj.SetActive(false);
				
				if(right)
					WinMgr.GetInstance().trainSpellsWin.SlideRightOn(null);
				else
					WinMgr.GetInstance().trainSpellsWin.SlideLeftOn(null);
			}
			else if(next.GetTagComponent().HasTag(TagEnum.mercenary_camp))
			{
				WinMgr.GetInstance ().ShowMercWin(next, true);
				// next was already dereferenced above, so this test is true and the league object
				// is shown.
				m_leagueObj.SetActive(next != null);
				
				if(right)
					WinMgr.GetInstance().mercWin.SlideRightOn(null);
				else
					WinMgr.GetInstance().mercWin.SlideLeftOn(null);
			}
			else if(next.GetTagComponent().HasTag(TagEnum.barracks) || next.GetTagComponent().HasTag(TagEnum.air_barracks) || next.GetTagComponent().HasTag(TagEnum.oil_barracks))
			{
				m_leagueObj.SetActive(false);
				
				WinMgr.GetInstance ().ShowTrainTroops(next, true);
				
				if(right)
					WinMgr.GetInstance().trainTroopsWin.SlideRightOn(null);
				else
					WinMgr.GetInstance().trainTroopsWin.SlideLeftOn(null);
			}
		}
	}
	
	/// <summary>
	/// Chooses the outgoing window from ec's tag. After its slide it is hidden and ShowNext gets
	/// the opposite side, so the new window enters from the other edge. If ec has none of these
	/// tags, nothing moves.
	/// </summary>
	void SlideOff(EntityController next, bool right)
	{
		if( ec.HasTag(TagEnum.castle) )
		{
			if(right)
				WinMgr.GetInstance().trainGeneralWin.SlideRightOff(delegate(){ WinMgr.GetInstance().HideTrainGeneral(); ShowNext(next, !right); });
			else
				WinMgr.GetInstance().trainGeneralWin.SlideLeftOff(delegate(){ WinMgr.GetInstance().HideTrainGeneral(); ShowNext(next, !right); });
		}
		else if(ec.HasTag(TagEnum.spell_factory) )
		{
			if(right)
				WinMgr.GetInstance().trainSpellsWin.SlideRightOff(delegate(){ WinMgr.GetInstance().HideTrainSpells(); ShowNext(next, !right); });
			else
				WinMgr.GetInstance().trainSpellsWin.SlideLeftOff(delegate(){ WinMgr.GetInstance().HideTrainSpells(); ShowNext(next, !right); });
		}
		else if(ec.HasTag(TagEnum.mercenary_camp))
		{
			if(right)
				WinMgr.GetInstance().mercWin.SlideRightOff(delegate(){ WinMgr.GetInstance().HideMercWin(); ShowNext(next, !right); });
			else
				WinMgr.GetInstance().mercWin.SlideLeftOff(delegate(){ WinMgr.GetInstance().HideMercWin(); ShowNext(next, !right); });
		}
		else if( ec.GetTagComponent().HasTag(TagEnum.barracks) || ec.GetTagComponent().HasTag(TagEnum.air_barracks) || ec.GetTagComponent().HasTag(TagEnum.oil_barracks) )
		{
			if(right)
				WinMgr.GetInstance().trainTroopsWin.SlideRightOff(delegate(){ WinMgr.GetInstance().HideTrainTroops(); ShowNext(next, !right); });
			else
				WinMgr.GetInstance().trainTroopsWin.SlideLeftOff(delegate(){ WinMgr.GetInstance().HideTrainTroops(); ShowNext(next, !right); });
		}
	}
	
	public void ToggleCarousel(bool val)
	{
		nextButton.SetActive(val);
		backButton.SetActive(val);
	}
	
	public void UpdateNavgrid()
	{
		// Stays null until CreateNavgrid has run, so a refresh before the first build is skipped.
		if(m_navgridSlots != null)
		   foreach(KeyValuePair<EntityController, GameObject> item in m_navgridSlots)
		   {
		       GameObject selected = item.Value.transform.FindChild("selectedsprite").gameObject;
		       GameObject progress = item.Value.transform.FindChild("progresssprite").gameObject;
		       GameObject full     = item.Value.transform.FindChild("fullsprite").gameObject;
		       selected.SetActive(item.Key == ec);
		       progress.SetActive(item.Key.IsBusy());
		       full.SetActive(item.Key.IsFull());
		   }
	}

	/// <summary>
	/// Runs only at the peaceful home. Example: current 100, target 200, deltaTime 0.02 gives t =
	/// 0.2, so the counter becomes 120 and the label reads 120.
	/// </summary>
	public void UpdateResources()
	{
		if( Main.GetInstance().IsAtPeacefulHome() )
		{
			if( m_foodDirty || targetFood != currentFood )
			{
				float result = Mathf.Lerp(currentFood, targetFood, interpolationValue * Time.deltaTime);
				currentFood = result;
				curFoodTrainingWindowAmount.text = NumericFormatter.ToDelimitedString(Mathf.RoundToInt(result));

				// A max of 0 leaves the bar unchanged, avoiding division by zero.
				if(maxFood > 0)
					curFoodTrainingProgressBar.value = result/maxFood;
			
				m_foodDirty = false;
			}
	
			if( m_oilDirty || targetOil != currentOil )
			{
				float result = Mathf.Lerp(currentOil, targetOil, interpolationValue * Time.deltaTime);
				currentOil = result;
				curOilTrainingWindowAmount.text = NumericFormatter.ToDelimitedString(Mathf.RoundToInt(result));

				if(maxOil > 0)
					curOilTrainingProgressBar.value = result/maxOil;

				m_oilDirty = false;
			}
		} 
	}
	
	public void UpdateUI()
	{
		// The next and back buttons appear as soon as there is one factory.
		if(m_troopFactories.Count >= 1)
		{
			ToggleCarousel(true);
		}
		else
		{
			ToggleCarousel(false);
		}
	}
}
