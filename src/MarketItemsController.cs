/*
 * Shows the market items in a horizontally scrolling grid that reuses a fixed set of slot objects.
 * Init builds the slots on first use, or refills the slots it already has. While the panel
 * scrolls, Update moves the column that has left the view to the opposite end and loads it with
 * the next or previous items. Two counters, initIndexRight and hideIndexLeft, track where the
 * loaded window sits in the item list. OnDisable queues every slot object so a later InitItems can
 * reuse it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MarketItemsController : MonoBehaviour
{
	public UIScrollView scrollview;
	public MarketSlotController slotPrefab;
	public GameObject leftArchor;
	public GameObject rightArchor;
	public GameObject grid;
	public UIScrollBar scrollBar;

	private ItemPurchaser m_itemPurchaser;

	private MarketWinController parent;

	private List<MarketItemConfig> m_marketItemConfigs;

	private UIPanel pan;

	/// <summary>
	/// Visible columns; one extra column is built so a column can be recycled while the others stay
	/// in view.
	/// </summary>
	private int numX;

	private int numY;

	/// <summary>
	/// Scroll direction from the last frame: -1 when the clip offset grew, 1 when it shrank, 0 when
	/// it did not move.
	/// </summary>
	private int direct;

	/// <summary>
	/// Slot grid stored as columns of numY slots, ordered left to right as laid out on screen.
	/// </summary>
	public List<MarketSlotController[]> bagIcons = new List<MarketSlotController[]>();

	private float prePositionX;

	/// <summary>
	/// Count of item indices already handed out toward the right, i.e. the next item to load at the
	/// right edge.
	/// </summary>
	private int initIndexRight;

	/// <summary>
	/// Number of items whose slots have scrolled past the left side and been recycled.
	/// </summary>
	private int hideIndexLeft;

	private float intervalX;

	private float intervalY;

	private int allRow;

	private List<MarketSlotController> sortSlotList = new List<MarketSlotController>();

	private Queue<GameObject> cacheList = new Queue<GameObject>();

	public void Init(MarketWinController _parent)
	{
		this.pan = this.scrollview.GetComponent<UIPanel>();
		this.parent = _parent;
		_parent.GetMarketSloList().Clear();
		this.m_itemPurchaser = _parent.itemPurchaser;
		this.m_marketItemConfigs = this.parent.GetMarketItemConfigList();
		this.numX = 5;
		this.numY = 2;
		this.intervalX = 500f;
		this.intervalY = 615f;
		this.prePositionX = this.pan.clipOffset.x;
		this.initIndexRight = 0;
		this.hideIndexLeft = 0;
		this.scrollview.ResetPosition();
		this.direct = 0;
		// The first Init creates the slot grid; later calls reuse the existing slots and only
		// reload their data.
		if (this.bagIcons.Count <= 0)
		{
			this.UpdateUI();
		}
		else
		{
			this.InitMarketsData(this.m_marketItemConfigs);
		}
	}

	public void InitMarketsData(List<MarketItemConfig> marketItemConfigs)
	{
		int configIndex = 0;
		this.initIndexRight = 0;
		// Scrolling is turned off when there is nothing to show.
		this.scrollview.enabled = (this.m_marketItemConfigs.Count > 0);
		for (int i = 0; i < this.bagIcons.Count; i++)
		{
			for (int j = 0; j < this.bagIcons[i].Length; j++)
			{
				// Slots past the end of the list are cleared and hidden, so five items fill the
				// first two columns and part of the third.
				if (configIndex < marketItemConfigs.Count)
				{
					this.bagIcons[i][j].m_isFlipped = false;
					this.initIndexRight++;
					this.bagIcons[i][j].gameObject.SetActive(true);
					this.bagIcons[i][j].SetIsEnabled(true);
					this.bagIcons[i][j].init(this.m_itemPurchaser, marketItemConfigs[configIndex].tag.ToString(), marketItemConfigs[configIndex].category, marketItemConfigs[configIndex].maxShowAge, marketItemConfigs[configIndex], false, null);
					this.bagIcons[i][j].gameObject.name = marketItemConfigs[configIndex].tag.ToString();
					this.bagIcons[i][j].UpdateUI();
				}
				else
				{
					this.bagIcons[i][j].Reset();
					this.bagIcons[i][j].gameObject.SetActive(false);
				}
				this.bagIcons[i][j].m_isFlipped = false;
				configIndex++;
			}
		}
	}

	public void UpdateUI()
	{
		this.InitItems();
	}

	private void InitItems()
	{
		this.scrollview.enabled = (this.m_marketItemConfigs.Count > 0);
		// Builds numX + 1 = 6 columns of 2 slots; the slot in column 2, row 1 sits at (1000,
		// -615).
		for (int i = 0; i < this.numX + 1; i++)
		{
			MarketSlotController[] column = new MarketSlotController[this.numY];
			for (int j = 0; j < this.numY; j++)
			{
				GameObject card;
				// Slot objects queued by OnDisable are reused before any new prefab is
				// instantiated.
				if (this.cacheList.Count > 0)
				{
					card = this.cacheList.Dequeue();
				}
				else
				{
					card = NGUITools.AddChild(this.grid, this.slotPrefab.gameObject);
				}
				card.transform.localScale = Vector3.one;
				card.transform.localPosition = new Vector3((float)i * this.intervalX, (float)(-1 * j) * this.intervalY, 1f);
				card.SetActive(true);
				MarketSlotController slot = card.GetComponent<MarketSlotController>();
				if (this.initIndexRight < this.m_marketItemConfigs.Count)
				{
					slot.m_isFlipped = false;
					slot.SetIsEnabled(true);
					slot.init(this.m_itemPurchaser, this.m_marketItemConfigs[this.initIndexRight].tag.ToString(), this.m_marketItemConfigs[this.initIndexRight].category, this.m_marketItemConfigs[this.initIndexRight].maxShowAge, this.m_marketItemConfigs[this.initIndexRight], false, null);
					card.name = this.m_marketItemConfigs[this.initIndexRight].tag.ToString();
					slot.UpdateUI();
					this.initIndexRight++;
				}
				else
				{
					slot.Reset();
					slot.gameObject.SetActive(false);
				}
				// Each slot's info button flips that slot's card when clicked.
				InputHandler inputHandler = slot.infoButton.gameObject.AddComponent("InputHandler") as InputHandler;
				inputHandler.OnClickEventCallback += delegate ()
				{
					slot.FlipCard();
				};
				column[j] = slot;
			}
			this.bagIcons.Add(column);
		}
		this.scrollview.ItemsAvailableToLoadEvent += this.ItemsAvailableToLoad;
	}

	/// <summary>
	/// Returns 0 when the scroll has reached an end in its current direction: no items left to load
	/// on the right, or none hidden on the left.
	/// </summary>
	private int ItemsAvailableToLoad(bool scrollToTop)
	{
		if (this.direct == -1 && this.initIndexRight >= this.m_marketItemConfigs.Count)
		{
			return 0;
		}
		if (this.direct == 1 && this.hideIndexLeft <= 0)
		{
			return 0;
		}
		return 1;
	}

	public void Reset()
	{
		this.m_marketItemConfigs.Clear();
		base.gameObject.SetActive(false);
		this.direct = 0;
	}

	private void Update()
	{
		// Compares the clip offset with the previous frame's value to find the direction; the
		// value is stored again at the end of Update.
		this.direct = ((this.pan.clipOffset.x - this.prePositionX != 0f) ? ((this.pan.clipOffset.x - this.prePositionX < 0f) ? 1 : -1) : 0);
		// Recycles the leftmost column to the right end once it passes the left anchor, and only
		// while unloaded items remain.
		if (this.direct == -1 && this.bagIcons[0][0].transform.position.x > this.leftArchor.transform.position.x && this.initIndexRight < this.m_marketItemConfigs.Count)
		{
			List<MarketSlotController[]> shiftedColumns = new List<MarketSlotController[]>();
			MarketSlotController[] firstColumn = this.bagIcons[0];
			for (int i = 1; i < this.bagIcons.Count; i++)
			{
				MarketSlotController[] columnCopy = new MarketSlotController[this.bagIcons[i].Length];
				for (int j = 0; j < this.bagIcons[i].Length; j++)
				{
					columnCopy[j] = this.bagIcons[i][j];
				}
				shiftedColumns.Add(columnCopy);
			}
			// Rotates the columns so the old first column becomes the last one.
			shiftedColumns.Insert(shiftedColumns.Count, firstColumn);
			this.bagIcons = shiftedColumns;
			for (int k = 0; k < firstColumn.Length; k++)
			{
				// After the rotation, index numX - 1 is the previous last column, so the recycled
				// column goes one interval to its right, for example from 2500 to 3000.
				firstColumn[k].transform.localPosition = new Vector3(this.bagIcons[this.numX - 1][k].transform.localPosition.x + this.intervalX, firstColumn[k].transform.localPosition.y, 1f);
				if (this.initIndexRight < this.m_marketItemConfigs.Count)
				{
					firstColumn[k].m_isFlipped = false;
					firstColumn[k].SetIsEnabled(true);
					firstColumn[k].init(this.m_itemPurchaser, this.m_marketItemConfigs[this.initIndexRight].tag.ToString(), this.m_marketItemConfigs[this.initIndexRight].category, this.m_marketItemConfigs[this.initIndexRight].maxShowAge, this.m_marketItemConfigs[this.initIndexRight], false, null);
					firstColumn[k].gameObject.name = this.m_marketItemConfigs[this.initIndexRight].tag.ToString();
					this.initIndexRight++;
					firstColumn[k].UpdateUI();
				}
				else
				{
					firstColumn[k].Reset();
				}
			}
			// The moved column counts as hidden on the left, whether or not it received new items.
			this.hideIndexLeft += firstColumn.Length;
		}
		else if (this.direct == 1 && this.bagIcons[this.bagIcons.Count - 1][0].transform.position.x < this.rightArchor.transform.position.x && this.hideIndexLeft > 0)
		{
			List<MarketSlotController[]> shiftedColumns = new List<MarketSlotController[]>();
			MarketSlotController[] lastColumn = this.bagIcons[this.bagIcons.Count - 1];
			// Mirror case: the rightmost column moves to the front while items remain hidden on
			// the left.
			for (int l = 0; l < this.bagIcons.Count - 1; l++)
			{
				MarketSlotController[] columnCopy = new MarketSlotController[this.bagIcons[l].Length];
				for (int m = 0; m < this.bagIcons[l].Length; m++)
				{
					columnCopy[m] = this.bagIcons[l][m];
				}
				shiftedColumns.Add(columnCopy);
			}
			shiftedColumns.Insert(0, lastColumn);
			this.bagIcons = shiftedColumns;
			for (int n = 0; n < lastColumn.Length; n++)
			{
				// Index 1 now holds the previous first column, so this column is placed one
				// interval to its left.
				lastColumn[n].transform.localPosition = new Vector3(this.bagIcons[1][n].transform.localPosition.x - this.intervalX, lastColumn[n].transform.localPosition.y, 1f);
				if (this.hideIndexLeft > 0)
				{
					// A slot that held an item leaves the right side of the window, so the right
					// counter drops by one.
					if (!lastColumn[n].IsDataNull())
					{
						this.initIndexRight--;
					}
					// Loads the items just before the hidden count: with hideIndexLeft at 4 and
					// two rows, the slots get items 2 and 3.
					int configIndex = this.hideIndexLeft - lastColumn.Length + n;
					if (configIndex >= 0 && configIndex < this.m_marketItemConfigs.Count)
					{
						lastColumn[n].m_isFlipped = false;
						lastColumn[n].SetIsEnabled(true);
						lastColumn[n].gameObject.name = this.m_marketItemConfigs[configIndex].tag.ToString();
						lastColumn[n].init(this.m_itemPurchaser, this.m_marketItemConfigs[configIndex].tag.ToString(), this.m_marketItemConfigs[configIndex].category, this.m_marketItemConfigs[configIndex].maxShowAge, this.m_marketItemConfigs[configIndex], false, null);
						lastColumn[n].UpdateUI();
					}
					else
					{
						lastColumn[n].Reset();
					}
				}
				else
				{
					lastColumn[n].Reset();
				}
			}
			this.hideIndexLeft -= lastColumn.Length;
		}
		// Stores this frame's offset for the next direction check.
		this.prePositionX = this.pan.clipOffset.x;
	}

	private void OnDisable()
	{
		if (this.bagIcons != null)
		{
			for (int i = 0; i < this.bagIcons.Count; i++)
			{
				for (int j = 0; j < this.bagIcons[i].Length; j++)
				{
					// The slot objects stay in bagIcons and are also queued for reuse by
					// InitItems.
					this.cacheList.Enqueue(this.bagIcons[i][j].gameObject);
				}
			}
		}
		WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
	}
}
