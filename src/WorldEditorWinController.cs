/*
 * Runs an in-game world editor window. It builds a palette of placeable entities split over five
 * category tabs, and it lets the user type resource totals, a placement level and trade-goods
 * stock. It loads a map file into a new world, and the Delete key removes the selected object.
 * Start builds the trade rows and entity slots once, wires every button, then selects the
 * buildings tab and fills the fields. Trade rows mirror counts held by TradeGoodsManager: they are
 * reloaded when the trade window opens and written back through setTrade when it closes. OnEnter
 * swaps in a new player model and puts the old model and bag back if the map can't be built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using UnityEngine;

public class WorldEditorWinController : MonoBehaviour
{
	/// <summary>
	/// Category keys. The same literals are assigned in Start, matched in SelectCategory's switch
	/// and compared with each slot's GetCategory result.
	/// </summary>
	public const string BUILDINGS = "buildings";

	public const string UNITS = "units";

	public const string GOODIES = "goodies";

	public const string DEBRIS = "debris";

	public const string EXPANSIONS = "expansions";

	public GameObject root;

	public GameObject editorSlotContainer;

	public GameObject editorSlot;

	public UIScrollView scrollView;

	public GameObject closeButton;

	public GameObject buildingsTab;

	public GameObject unitsTab;

	public GameObject goodiesTab;

	public GameObject debrisTab;

	public GameObject expansionsTab;

	public GameObject buildingsSelectedSprite;

	public GameObject unitsSelectedSprite;

	public GameObject goodiesSelectedSprite;

	public GameObject debrisSelectedSprite;

	public GameObject expansionsSelectedSprite;

	/// <summary>
	/// Key of the current tab; SelectCategory shows only slots whose category equals it.
	/// </summary>
	private string m_category;

	public UILabel goldInput;

	public UILabel foodInput;

	public UILabel oilInput;

	public UILabel crownsInput;

	public UILabel levelInput;

	public GameObject openBtn;

	public GameObject enterBtn;

	public GameObject saveBtn;

	public GameObject saveAsBtn;

	public GameObject clearPathBtn;

	public UILabel pathLabel;

	public GameObject smallBtn;

	public GameObject bigBtn;

	public GameObject resetBtn;

	public GameObject backBtn;

	public GameObject tradeBtn;

	public GameObject tradeWin;

	public UILabel tradeTitle;

	public GameObject tradeGrid;

	public GameObject tradeSlot;

	/// <summary>
	/// Placement level handed to GameInput.SetObjectLevel; Start sets it to 1 and SetLevel replaces
	/// it.
	/// </summary>
	private int m_level;

	/// <summary>
	/// One controller per entity slot made in Start; the list is never rebuilt, so switching tabs
	/// only toggles the slots' active state.
	/// </summary>
	private List<WorldEditorSlotController> m_slotControllers = new List<WorldEditorSlotController>();

	/// <summary>
	/// One row per collectible config, built in Start in config order.
	/// </summary>
	private List<TradeGoodsUnit> tradeGoods = new List<TradeGoodsUnit>();

	/// <summary>
	/// JSON text of the last loaded map; SaveFile writes nothing while it is null or empty.
	/// </summary>
	private string fileContent;

	/// <summary>
	/// Map path for OnEnter; when empty, OnEnter loads the empty template from
	/// Resources/PveCampaign under Application.dataPath.
	/// </summary>
	private string currentFileName;

	/// <summary>
	/// Kept in a field so the next-frame callback in Update destroys the object that was selected
	/// when Delete was pressed.
	/// </summary>
	private GameObject m_record;

	/// <summary>
	/// Binds one UI row (icon, name, count input) to one collectible tag; tradeNum holds the count
	/// last read from or written to TradeGoodsManager.
	/// </summary>
	public class TradeGoodsUnit
	{
		public UISprite tradeIcon;

		public UILabel tradeName;

		public UIInput tradeInput;

		public TagEnum tradeKind;

		public int tradeNum;

		/// <summary>
		/// Applies the typed count as a difference from tradeNum. For example, with tradeNum 3,
		/// typing 7 calls InitTradeGoods(tag, 4) and typing 1 calls it with -2. A count of zero or
		/// less instead resets the field to "0" and removes every bag material item with this tag.
		/// tradeNum then takes the new count, so submitting the same value again does nothing.
		/// </summary>
		public void setTrade()
		{
			// Empty or non-numeric text leaves the stock unchanged.
			int typedCount;
			if (!int.TryParse(tradeInput.value, out typedCount))
			{
				return;
			}
			if (typedCount != tradeNum)
			{
				if (typedCount <= 0)
				{
					typedCount = 0;
					tradeInput.value = "0";
					KnapsackGoodsDataManager.Instance.bagData.RemoveAll((ItemBase item) => item.type == TagEnum.bagMaterial && item.tag == tradeKind);
				}
				else
				{
					TradeGoodsManager.Instance.InitTradeGoods(tradeKind, typedCount - tradeNum);
				}
				tradeNum = typedCount;
			}
		}

		/// <summary>
		/// The slot must have children named TradeIcon, TradeCount and TradeName, or GetComponent
		/// is called on null. Submitting the input calls setTrade at once, so an edit applies on
		/// submit as well as when the trade window closes.
		/// </summary>
		public void Init(CollectibleConfig config, GameObject slot)
		{
			tradeIcon = slot.transform.Find("TradeIcon").GetComponent<UISprite>();
			tradeInput = slot.transform.Find("TradeCount").GetComponent<UIInput>();
			tradeName = slot.transform.Find("TradeName").GetComponent<UILabel>();
			tradeKind = config.tag;
			tradeNum = TradeGoodsManager.Instance.GetTradeGoodCountByTag(tradeKind);
			tradeIcon.SetUISpriteNameUsingXmlId(tradeKind.ToString());
			tradeName.text = config.GetDisplayName();
			tradeInput.value = tradeNum.ToString();
			tradeInput.onSubmit.Add(new EventDelegate(setTrade));
		}

		/// <summary>
		/// Overwrites the field with the manager's count and drops any unsubmitted text;
		/// RefreshTradeGoods reloads the manager before calling this.
		/// </summary>
		public void Refresh()
		{
			tradeNum = TradeGoodsManager.Instance.GetTradeGoodCountByTag(tradeKind);
			tradeInput.value = tradeNum.ToString();
		}
	}

	public int GetLevel()
	{
		return m_level;
	}

	public void ResetSelected()
	{
		foreach (WorldEditorSlotController slotController in m_slotControllers)
		{
			slotController.ResetSelected();
		}
	}

	/// <summary>
	/// Hides every tab marker, then shows only the one matching category; an unknown key leaves all
	/// markers hidden and every slot inactive.
	/// </summary>
	public void SelectCategory(string category)
	{
		scrollView.ResetPosition();
		buildingsSelectedSprite.SetActive(false);
		unitsSelectedSprite.SetActive(false);
		goodiesSelectedSprite.SetActive(false);
		debrisSelectedSprite.SetActive(false);
		expansionsSelectedSprite.SetActive(false);
		m_category = category;
		switch (m_category)
		{
		case "buildings":
			buildingsSelectedSprite.SetActive(true);
			break;
		case "units":
			unitsSelectedSprite.SetActive(true);
			break;
		case "goodies":
			goodiesSelectedSprite.SetActive(true);
			break;
		case "debris":
			debrisSelectedSprite.SetActive(true);
			break;
		case "expansions":
			expansionsSelectedSprite.SetActive(true);
			break;
		}
		int shownCount = 0;
		foreach (WorldEditorSlotController slotController in m_slotControllers)
		{
			if (slotController.GetCategory() == m_category)
			{
				shownCount++;
				slotController.gameObject.SetActive(true);
			}
			else
			{
				slotController.gameObject.SetActive(false);
			}
		}
		// Row width grows with the visible count so the slots fit in about two rows, but never
		// drops below 8: 30 shown gives max(8, 15) = 15, and 5 shown gives 8.
		editorSlotContainer.GetComponent<UIGrid>().maxPerLine = Math.Max(8, (shownCount + 1) / 2);
		editorSlotContainer.GetComponent<UIGrid>().repositionNow = true;
	}

	/// <summary>
	/// Sets the total rather than adding to it: it subtracts the whole current total, then adds the
	/// typed value, and reports both steps to BgAnalysis. It reads UIInput.current, so it only
	/// works from an input's event. int.Parse throws on empty or non-numeric text before anything
	/// changes. SetFood, SetGold and SetOil follow the same steps.
	/// </summary>
	public void SetCrowns()
	{
		int typedAmount = int.Parse(UIInput.current.value);
		int totalStat = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS);
		Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, totalStat);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, totalStat);
		Main.GetInstance().pm.SimAdd(TagEnum.GEMS, typedAmount);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GEMS, typedAmount);
	}

	public void SetFood()
	{
		int typedAmount = int.Parse(UIInput.current.value);
		int totalStat = Main.GetInstance().pm.GetTotalStat(TagEnum.FOOD);
		Main.GetInstance().pm.SimSubtract(TagEnum.FOOD, totalStat);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.FOOD, totalStat);
		Main.GetInstance().pm.SimAdd(TagEnum.FOOD, typedAmount);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.FOOD, typedAmount);
	}

	public void SetGold()
	{
		int typedAmount = int.Parse(UIInput.current.value);
		int totalStat = Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD);
		Main.GetInstance().pm.SimSubtract(TagEnum.GOLD, totalStat);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GOLD, totalStat);
		Main.GetInstance().pm.SimAdd(TagEnum.GOLD, typedAmount);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.GOLD, typedAmount);
	}

	/// <summary>
	/// Also reads UIInput.current; the new level applies to objects placed from now on through
	/// GameInput.
	/// </summary>
	public void SetLevel()
	{
		m_level = int.Parse(UIInput.current.value);
		Main.GetInstance().GameInput.SetObjectLevel(m_level);
	}

	public void SetOil()
	{
		int typedAmount = int.Parse(UIInput.current.value);
		int totalStat = Main.GetInstance().pm.GetTotalStat(TagEnum.OIL);
		Main.GetInstance().pm.SimSubtract(TagEnum.OIL, totalStat);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.OIL, totalStat);
		Main.GetInstance().pm.SimAdd(TagEnum.OIL, typedAmount);
		BgAnalysis.BackgroundAnalysis.StatisticsResourcesAdd(TagEnum.OIL, typedAmount);
	}

	public void Start()
	{
		tradeTitle.text = LocMgr.instance.Get(101892);
		// The template slot is hidden so only its clones show; each clone is activated after Init.
		NGUITools.SetActive(tradeSlot, false);
		foreach (CollectibleConfig collectible in Main.gameConfig.collectibles)
		{
			GameObject tradeSlotObject = NGUITools.AddChild(tradeGrid, tradeSlot);
			tradeSlotObject.name = collectible.tag.ToString();
			TradeGoodsUnit tradeGoodsUnit = new TradeGoodsUnit();
			tradeGoodsUnit.Init(collectible, tradeSlotObject);
			tradeGoods.Add(tradeGoodsUnit);
			NGUITools.SetActive(tradeSlotObject, true);
		}
		tradeGrid.GetComponent<UIGrid>().repositionNow = true;
		NGUITools.SetActive(editorSlot, false);
		// Later checks overwrite earlier ones, so the priority is expansions, then debris, then
		// goodies, then units, then buildings. An entity with both a building and a debris helper
		// config lands in debris. Units also need tag 71 in their tag list. Entities that match no
		// check get no slot.
		foreach (EntityConfig config in Main.gameConfig.entities.Values)
		{
			EntityConfig entityConfig = config;
			if (entityConfig == null)
			{
				continue;
			}
			string category = string.Empty;
			if (entityConfig.buildingHelperConfig != null)
			{
				category = "buildings";
			}
			if (entityConfig.troopHelperConfig != null && entityConfig.tagConfig.tags.Contains(71))
			{
				category = "units";
			}
			if (entityConfig.goldMineHelperConfig != null || entityConfig.goodyHutHelperConfig != null || entityConfig.goodyCampHelperConfig != null || entityConfig.huntableHelperConfig != null)
			{
				category = "goodies";
			}
			if (entityConfig.debrisHelperConfig != null || entityConfig.decorationHelperConfig != null || entityConfig.gatherableHelperConfig != null)
			{
				category = "debris";
			}
			if (entityConfig.expansionHelperConfig != null)
			{
				category = "expansions";
			}
			if (category != string.Empty)
			{
				GameObject slotObject = NGUITools.AddChild(editorSlotContainer, editorSlot);
				slotObject.name = config.tag.ToString();
				slotObject.GetComponent<WorldEditorSlotController>().init(config.tag.ToString(), category);
				m_slotControllers.Add(slotObject.GetComponent<WorldEditorSlotController>());
				NGUITools.SetActive(slotObject, true);
			}
		}
		// Temporary width; the SelectCategory call at the end of Start recomputes it.
		editorSlotContainer.GetComponent<UIGrid>().maxPerLine = 20;
		editorSlotContainer.GetComponent<UIGrid>().repositionNow = true;
		m_level = 1;
		Main.GetInstance().GameInput.SetObjectLevel(m_level);
		UIEventListener closeListener = UIEventListener.Get(closeButton);
		// Closing turns off the editor window, create mode and god mode, and forgets the loaded
		// file.
		closeListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(closeListener.onClick, new UIEventListener.VoidDelegate(delegate
		{
			WinMgr.GetInstance().ToggleWorldEditor();
			Main.GetInstance().GameInput.ToggleCreateSelectedMode(false);
			Main.godMode = false;
			fileContent = string.Empty;
			currentFileName = string.Empty;
			Debug.Log("God Mod Close");
		}));
		UIEventListener buildingsListener = UIEventListener.Get(buildingsTab);
		buildingsListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(buildingsListener.onClick, new UIEventListener.VoidDelegate(delegate
		{
			SelectCategory("buildings");
		}));
		UIEventListener unitsListener = UIEventListener.Get(unitsTab);
		unitsListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(unitsListener.onClick, new UIEventListener.VoidDelegate(delegate
		{
			SelectCategory("units");
		}));
		UIEventListener goodiesListener = UIEventListener.Get(goodiesTab);
		goodiesListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(goodiesListener.onClick, new UIEventListener.VoidDelegate(delegate
		{
			SelectCategory("goodies");
		}));
		UIEventListener debrisListener = UIEventListener.Get(debrisTab);
		debrisListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(debrisListener.onClick, new UIEventListener.VoidDelegate(delegate
		{
			SelectCategory("debris");
		}));
		UIEventListener expansionsListener = UIEventListener.Get(expansionsTab);
		expansionsListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(expansionsListener.onClick, new UIEventListener.VoidDelegate(delegate
		{
			SelectCategory("expansions");
		}));
		UIEventListener openListener = UIEventListener.Get(openBtn);
		openListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(openListener.onClick, new UIEventListener.VoidDelegate(OnOpen));
		UIEventListener enterListener = UIEventListener.Get(enterBtn);
		enterListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(enterListener.onClick, new UIEventListener.VoidDelegate(OnEnter));
		UIEventListener saveListener = UIEventListener.Get(saveBtn);
		saveListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(saveListener.onClick, new UIEventListener.VoidDelegate(OnSave));
		UIEventListener saveAsListener = UIEventListener.Get(saveAsBtn);
		saveAsListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(saveAsListener.onClick, new UIEventListener.VoidDelegate(OnSaveAs));
		UIEventListener clearPathListener = UIEventListener.Get(clearPathBtn);
		clearPathListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(clearPathListener.onClick, new UIEventListener.VoidDelegate(OnClear));
		UIEventListener smallListener = UIEventListener.Get(smallBtn);
		smallListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(smallListener.onClick, new UIEventListener.VoidDelegate(OnSmall));
		UIEventListener bigListener = UIEventListener.Get(bigBtn);
		bigListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(bigListener.onClick, new UIEventListener.VoidDelegate(OnBig));
		UIEventListener resetListener = UIEventListener.Get(resetBtn);
		// Reset needs a double click; it reloads the current file, or the template if none is set.
		resetListener.onDoubleClick = (UIEventListener.VoidDelegate)Delegate.Combine(resetListener.onDoubleClick, new UIEventListener.VoidDelegate(OnReset));
		UIEventListener backListener = UIEventListener.Get(backBtn);
		backListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(backListener.onClick, new UIEventListener.VoidDelegate(OnBack));
		UIEventListener tradeListener = UIEventListener.Get(tradeBtn);
		tradeListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(tradeListener.onClick, new UIEventListener.VoidDelegate(ToggleTrade));
		// Runs only after all slots exist, so that the first tab filters the full list.
		SelectCategory("buildings");
		UpdateUI();
	}

	/// <summary>
	/// Each time the window is shown, the full panel comes back and the file path and content are
	/// forgotten.
	/// </summary>
	private void OnEnable()
	{
		root.SetActive(true);
		bigBtn.SetActive(false);
		fileContent = string.Empty;
		currentFileName = string.Empty;
	}

	private void OnOpen(GameObject obj)
	{
	}

	/// <summary>
	/// A right click leaves create mode. Delete removes the current selection from the scene and
	/// the simulation.
	/// </summary>
	private void Update()
	{
		if (Input.GetMouseButtonDown(1))
		{
			Main.GetInstance().GameInput.ToggleCreateSelectedMode(false);
		}
		if (Input.GetKeyDown(KeyCode.Delete) && Main.GetInstance().GameInput.GetCurrentSelect() != null)
		{
			m_record = Main.GetInstance().GameInput.GetCurrentSelect().gameObject;
			// The Destroy waits a frame, while DeleteGameObject and RemoveFromSimulation run now,
			// while GetCurrentSelect still returns the object.
			Util.WaitForNextFrame(delegate
			{
				UnityEngine.Object.Destroy(m_record);
			});
			Main.GetInstance().DeleteGameObject(Main.GetInstance().GameInput.GetCurrentSelect());
			Main.GetInstance().RemoveFromSimulation(Main.GetInstance().GameInput.GetCurrentSelect(), false, true);
		}
	}

	private void OnClear(GameObject obj)
	{
		fileContent = string.Empty;
		currentFileName = string.Empty;
		pathLabel.text = string.Empty;
	}

	/// <summary>
	/// OnSmall and OnBig swap the panel with the single button that restores it.
	/// </summary>
	private void OnSmall(GameObject obj)
	{
		bigBtn.SetActive(true);
		root.SetActive(false);
	}

	private void OnBig(GameObject obj)
	{
		bigBtn.SetActive(false);
		root.SetActive(true);
	}

	private void OnReset(GameObject obj)
	{
		OnEnter(null);
	}

	private void OnBack(GameObject obj)
	{
		tradeWin.SetActive(!tradeWin.activeSelf);
		Main.GetInstance().SoftReset();
	}

	/// <summary>
	/// Opening the window reloads counts into the rows; closing it submits every row through
	/// setTrade.
	/// </summary>
	private void ToggleTrade(GameObject obj)
	{
		tradeWin.SetActive(!tradeWin.activeSelf);
		if (tradeWin.activeSelf)
		{
			RefreshTradeGoods();
		}
		else
		{
			SaveAllTradeGoods();
		}
	}

	/// <summary>
	/// Builds a new world from the chosen file or the template. Nothing is replaced unless both a
	/// player model and an entity list are produced.
	/// </summary>
	private void OnEnter(GameObject obj)
	{
		if (string.IsNullOrEmpty(currentFileName))
		{
			fileContent = File.ReadAllText(Application.dataPath + Path.DirectorySeparatorChar + "Resources" + Path.DirectorySeparatorChar + "PveCampaign" + Path.DirectorySeparatorChar + "MapEditor_EmptyData.txt");
		}
		else
		{
			fileContent = File.ReadAllText(currentFileName);
		}
		// If the JSON root isn't an object, mapData is null and the first lookup inside the try
		// throws, so the restore branch runs.
		Dictionary<string, object> mapData = JsonReader.Deserialize(fileContent) as Dictionary<string, object>;
		PlayerModel playerModel = null;
		List<EntityController> entities = null;
		PlayerModel oldPlayerModel = Main.GetInstance().pm;
		// A copy of the bag list, so that the restore branch still has the old items after
		// ReadObject changes the live bag.
		List<ItemBase> oldBagData = new List<ItemBase>(KnapsackGoodsDataManager.Instance.bagData);
		try
		{
			Dictionary<string, object> playerData = mapData["player"] as Dictionary<string, object>;
			// The entities value must come back as an array of dictionaries; otherwise null is
			// handed to GetEntitiesFromEntityArray.
			Dictionary<string, object>[] entityData = mapData["entities"] as Dictionary<string, object>[];
			if (playerData != null)
			{
				playerModel = new PlayerModel();
				playerModel.LoadData(playerData);
			}
			// A map without a Knapsack key still resets the bag by passing null.
			if (mapData.ContainsKey("Knapsack"))
			{
				KnapsackGoodsDataManager.Instance.ReadObject(mapData["Knapsack"], false);
			}
			else
			{
				KnapsackGoodsDataManager.Instance.ReadObject(null, false);
			}
			// The player model is replaced before the entities are built. If the load then fails,
			// the old model and bag are put back, as the old world stays.
			Main.GetInstance().pm = playerModel;
			entities = Util.GetEntitiesFromEntityArray(entityData, playerModel);
		}
		catch (Exception ex)
		{
			Debug.LogError("file illegal\n" + ex);
		}
		if (playerModel != null && entities != null)
		{
			// When loading finishes, zero-count materials are dropped from the bag before the rows
			// are refreshed, so no empty stacks are left in it.
			Main.GetInstance().InitializeNewWorld(playerModel, entities, delegate
			{
				Debug.Log("LoadFinish");
				ClearZeroTradeGoods();
				RefreshTradeGoods();
			});
		}
		else
		{
			// The old player model and bag items come back; the bag list object itself is kept and
			// only its contents are replaced.
			Main.GetInstance().pm = oldPlayerModel;
			KnapsackGoodsDataManager.Instance.bagData.Clear();
			KnapsackGoodsDataManager.Instance.bagData.AddRange(oldBagData);
		}
	}

	private void OnSave(GameObject obj)
	{
	}

	private void OnSaveAs(GameObject obj)
	{
	}

	/// <summary>
	/// Writes nothing while no map is loaded or when the path contains "startingmap". Otherwise it
	/// asks Main for save data and adds keys "a" to "d", which hold the Util.GetHashForFile results
	/// for the entities and player strings. It then serializes the whole dictionary over the file.
	/// </summary>
	private void SaveFile(string saveFileName)
	{
		if (fileContent != null && fileContent != string.Empty)
		{
			if (saveFileName.Contains("startingmap"))
			{
				Debug.LogError("StartScene can not be modificated");
				return;
			}
			Main.GetInstance().GetSaveData(delegate(object saveData)
			{
				Dictionary<string, object> saveDict = saveData as Dictionary<string, object>;
				object entitiesData = saveDict["entities"];
				object playerData = saveDict["player"];
				Util.GetHashForFile(entitiesData.ToString(), out var entitiesMd5, out var entitiesCheckSum);
				Util.GetHashForFile(playerData.ToString(), out var playerMd5, out var playerCheckSum);
				saveDict["a"] = entitiesMd5;
				saveDict["b"] = entitiesCheckSum;
				saveDict["c"] = playerMd5;
				saveDict["d"] = playerCheckSum;
				File.WriteAllText(saveFileName, JsonWriter.Serialize(saveDict));
			}, true);
		}
		else
		{
			Debug.Log("Didn't have a proper file name");
		}
	}

	/// <summary>
	/// Fills the resource and level fields from the current player model, then reloads the trade
	/// rows.
	/// </summary>
	public void UpdateUI()
	{
		goldInput.text = Main.GetInstance().pm.GetTotalStat(TagEnum.GOLD).ToString();
		foodInput.text = Main.GetInstance().pm.GetTotalStat(TagEnum.FOOD).ToString();
		oilInput.text = Main.GetInstance().pm.GetTotalStat(TagEnum.OIL).ToString();
		crownsInput.text = Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS).ToString();
		levelInput.text = m_level.ToString();
		RefreshTradeGoods();
	}

	/// <summary>
	/// Drops bag material items whose count is zero or below, leaving other item types alone.
	/// </summary>
	private void ClearZeroTradeGoods()
	{
		KnapsackGoodsDataManager.Instance.bagData.RemoveAll((ItemBase item) => item.type == TagEnum.bagMaterial && item.num <= 0);
	}

	/// <summary>
	/// The manager reloads first, so each row reads fresh counts in Refresh.
	/// </summary>
	private void RefreshTradeGoods()
	{
		TradeGoodsManager.Instance.LoadTradeGoods(false);
		foreach (TradeGoodsUnit tradeGood in tradeGoods)
		{
			tradeGood.Refresh();
		}
	}

	/// <summary>
	/// Submits every row, in the same order as the rows were built in Start.
	/// </summary>
	private void SaveAllTradeGoods()
	{
		for (int i = 0; i < tradeGoods.Count; i++)
		{
			tradeGoods[i].setTrade();
		}
	}
}
