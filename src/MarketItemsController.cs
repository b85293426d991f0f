using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontally scrolling grid that reuses numX + 1 columns of numY cards. With 5 and 2 that is 6
/// columns and 12 cards, refilled as columns leave the view.
/// </summary>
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

	private int numX;

	private int numY;

	/// <summary>
	/// Scroll direction: 1 when the clip offset decreased this frame, -1 when it increased, 0 when
	/// unchanged.
	/// </summary>
	private int direct;

	public List<MarketSlotController[]> bagIcons = new List<MarketSlotController[]>();

	private float prePositionX;

	/// <summary>
	/// Index of the next config to show on the right. It equals the number of configs handed out so
	/// far.
	/// </summary>
	private int initIndexRight;

	/// <summary>
	/// Number of configs scrolled off to the left, always a multiple of the column height.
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
		// Cards are created only once. Later opens refill the existing bagIcons in place.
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
		int num = 0;
		this.initIndexRight = 0;
		// Scrolling is turned off when there is nothing to show.
		this.scrollview.enabled = (this.m_marketItemConfigs.Count > 0);
		for (int i = 0; i < this.bagIcons.Count; i++)
		{
			for (int j = 0; j < this.bagIcons[i].Length; j++)
			{
				if (num < marketItemConfigs.Count)
				{
					this.bagIcons[i][j].m_isFlipped = false;
					this.initIndexRight++;
					this.bagIcons[i][j].gameObject.SetActive(true);
					this.bagIcons[i][j].SetIsEnabled(true);
					this.bagIcons[i][j].init(this.m_itemPurchaser, marketItemConfigs[num].tag.ToString(), marketItemConfigs[num].category, marketItemConfigs[num].maxShowAge, marketItemConfigs[num], false, null);
					this.bagIcons[i][j].gameObject.name = marketItemConfigs[num].tag.ToString();
					this.bagIcons[i][j].UpdateUI();
				}
				else
				{
					// Cards past the end of the list are cleared and hidden, so stale items never
					// stay visible.
					this.bagIcons[i][j].Reset();
					this.bagIcons[i][j].gameObject.SetActive(false);
				}
				this.bagIcons[i][j].m_isFlipped = false;
				num++;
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
		for (int i = 0; i < this.numX + 1; i++)
		{
			MarketSlotController[] array = new MarketSlotController[this.numY];
			for (int j = 0; j < this.numY; j++)
			{
				GameObject gameObject;
				// Cards queued by OnDisable are reused before new ones are instantiated.
				if (this.cacheList.Count > 0)
				{
					gameObject = this.cacheList.Dequeue();
				}
				else
				{
					gameObject = NGUITools.AddChild(this.grid, this.slotPrefab.gameObject);
				}
				gameObject.transform.localScale = Vector3.one;
				// Columns step right by intervalX and rows step down by intervalY. Column 2, row 1
				// sits at (1000, -615).
				gameObject.transform.localPosition = new Vector3((float)i * this.intervalX, (float)(-1 * j) * this.intervalY, 1f);
				gameObject.SetActive(true);
				MarketSlotController component = gameObject.GetComponent<MarketSlotController>();
				if (this.initIndexRight < this.m_marketItemConfigs.Count)
				{
					component.m_isFlipped = false;
					component.SetIsEnabled(true);
					component.init(this.m_itemPurchaser, this.m_marketItemConfigs[this.initIndexRight].tag.ToString(), this.m_marketItemConfigs[this.initIndexRight].category, this.m_marketItemConfigs[this.initIndexRight].maxShowAge, this.m_marketItemConfigs[this.initIndexRight], false, null);
					gameObject.name = this.m_marketItemConfigs[this.initIndexRight].tag.ToString();
					component.UpdateUI();
					this.initIndexRight++;
				}
				else
				{
					component.Reset();
					component.gameObject.SetActive(false);
				}
				InputHandler inputHandler = component.infoButton.gameObject.AddComponent("InputHandler") as InputHandler;
				inputHandler.OnClickEventCallback += delegate ()
				{
					component.FlipCard();
				};
				array[j] = component;
			}
			this.bagIcons.Add(array);
		}
		this.scrollview.ItemsAvailableToLoadEvent += this.ItemsAvailableToLoad;
	}

	private int ItemsAvailableToLoad(bool scrollToTop)
	{
		// Tells the scroll view to stop when moving toward the right end with no configs left, or
		// toward the left start with none hidden.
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
		// Direction must be recomputed before any recycling, because prePositionX is only updated
		// at the end of the frame.
		this.direct = ((this.pan.clipOffset.x - this.prePositionX != 0f) ? ((this.pan.clipOffset.x - this.prePositionX < 0f) ? 1 : -1) : 0);
		// Recycle when the leftmost column has moved past the left anchor and more configs remain.
		if (this.direct == -1 && this.bagIcons[0][0].transform.position.x > this.leftArchor.transform.position.x && this.initIndexRight < this.m_marketItemConfigs.Count)
		{
			List<MarketSlotController[]> list = new List<MarketSlotController[]>();
			MarketSlotController[] array = this.bagIcons[0];
			for (int i = 1; i < this.bagIcons.Count; i++)
			{
				MarketSlotController[] array2 = new MarketSlotController[this.bagIcons[i].Length];
				for (int j = 0; j < this.bagIcons[i].Length; j++)
				{
					array2[j] = this.bagIcons[i][j];
				}
				list.Add(array2);
			}
			// The first column is moved to the end. After the shift, index numX - 1 is the former
			// last column, so this column lands one interval to its right.
			list.Insert(list.Count, array);
			this.bagIcons = list;
			for (int k = 0; k < array.Length; k++)
			{
				array[k].transform.localPosition = new Vector3(this.bagIcons[this.numX - 1][k].transform.localPosition.x + this.intervalX, array[k].transform.localPosition.y, 1f);
				if (this.initIndexRight < this.m_marketItemConfigs.Count)
				{
					array[k].m_isFlipped = false;
					array[k].SetIsEnabled(true);
					array[k].init(this.m_itemPurchaser, this.m_marketItemConfigs[this.initIndexRight].tag.ToString(), this.m_marketItemConfigs[this.initIndexRight].category, this.m_marketItemConfigs[this.initIndexRight].maxShowAge, this.m_marketItemConfigs[this.initIndexRight], false, null);
					array[k].gameObject.name = this.m_marketItemConfigs[this.initIndexRight].tag.ToString();
					this.initIndexRight++;
					array[k].UpdateUI();
				}
				else
				{
					array[k].Reset();
				}
			}
			// The recycled column's width of configs now counts as hidden on the left.
			this.hideIndexLeft += array.Length;
		}
		else if (this.direct == 1 && this.bagIcons[this.bagIcons.Count - 1][0].transform.position.x < this.rightArchor.transform.position.x && this.hideIndexLeft > 0)
		{
			List<MarketSlotController[]> list2 = new List<MarketSlotController[]>();
			MarketSlotController[] array3 = this.bagIcons[this.bagIcons.Count - 1];
			for (int l = 0; l < this.bagIcons.Count - 1; l++)
			{
				MarketSlotController[] array4 = new MarketSlotController[this.bagIcons[l].Length];
				for (int m = 0; m < this.bagIcons[l].Length; m++)
				{
					array4[m] = this.bagIcons[l][m];
				}
				list2.Add(array4);
			}
			list2.Insert(0, array3);
			this.bagIcons = list2;
			for (int n = 0; n < array3.Length; n++)
			{
				array3[n].transform.localPosition = new Vector3(this.bagIcons[1][n].transform.localPosition.x - this.intervalX, array3[n].transform.localPosition.y, 1f);
				if (this.hideIndexLeft > 0)
				{
					if (!array3[n].IsDataNull())
					{
						// Each card that still held data gives its config back to the right side,
						// so initIndexRight steps back.
						this.initIndexRight--;
					}
					// These are the configs just before the hidden boundary. With hideIndexLeft 4
					// and 2 rows, the indices are 2 and 3.
					int num = this.hideIndexLeft - array3.Length + n;
					if (num >= 0 && num < this.m_marketItemConfigs.Count)
					{
						array3[n].m_isFlipped = false;
						array3[n].SetIsEnabled(true);
						array3[n].gameObject.name = this.m_marketItemConfigs[num].tag.ToString();
						array3[n].init(this.m_itemPurchaser, this.m_marketItemConfigs[num].tag.ToString(), this.m_marketItemConfigs[num].category, this.m_marketItemConfigs[num].maxShowAge, this.m_marketItemConfigs[num], false, null);
						array3[n].UpdateUI();
					}
					else
					{
						array3[n].Reset();
					}
				}
				else
				{
					array3[n].Reset();
				}
			}
			this.hideIndexLeft -= array3.Length;
		}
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
					// Every card is queued for reuse by InitItems. bagIcons itself is kept, so the
					// next Init takes the refill path.
					this.cacheList.Enqueue(this.bagIcons[i][j].gameObject);
				}
			}
		}
		WinMgr.GetInstance().RemoveOpenedWindow(base.gameObject);
	}
}
