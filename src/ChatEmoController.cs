/*
 * Fills a paged emoji picker from the symbols of the shared icon font. Each symbol becomes an icon
 * button on a page of six columns by four rows, and each page gets a marker toggle. Clicking an
 * icon passes that symbol's sequence to the friend chat window. When the page grid finishes
 * centering on a page, that page's toggle is switched on.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatEmoController : MonoBehaviour
{
	private const byte MAX_COLUMN = 6;
	private const byte MAX_ROW = 4;

	public GameObject EmoPage;
	public GameObject EmoPrefab;
	public UIGrid pageGrid;

	private float pageWidth;
	private float pageHeight;

	private float cellWidth;
	private float cellHeight;

	public GameObject markGrid;
	public GameObject markPrefab;

	private List<string> fontSymbols = new List<string>();
	private List<UIToggle> markToggles = new List<UIToggle>();

	void Start()
	{
		// Building only runs while no symbols are stored, so pages and toggles are created once.
		if (fontSymbols.Count == 0)
		{
			markToggles.Clear();
			pageWidth = pageGrid.cellWidth;
			pageHeight = pageGrid.cellHeight;
			cellWidth = pageWidth / MAX_COLUMN;
			cellHeight = pageHeight / MAX_ROW;

			List<BMSymbol> symbols = WinMgr.GetInstance().iconFont.symbols;
			GameObject emoPage = null;
			for (int i = 0, j = symbols.Count; i < j; i++)
			{
				BMSymbol bm = WinMgr.GetInstance().iconFont.symbols[i];
				fontSymbols.Add(bm.sequence);

				// Each page holds 24 icons; symbol 30, for example, lands on page 1 at slot 6,
				// which is column 0, row 1.
				int currentIndex = i % (MAX_COLUMN * MAX_ROW);
				int pageIndex = i / (MAX_COLUMN * MAX_ROW);
				if (currentIndex == 0)
				{
					emoPage = NGUITools.AddChild(pageGrid.gameObject, EmoPage);
					emoPage.name = pageIndex.ToString();
					emoPage.SetActive(true);

					GameObject toggle = NGUITools.AddChild(markGrid, markPrefab);
					toggle.SetActive(true);

					markToggles.Add(toggle.GetComponent<UIToggle>());
				}

				GameObject emoIcon = NGUITools.AddChild(emoPage, EmoPrefab);
				emoIcon.GetComponent<UISprite>().spriteName = bm.spriteName;

				int columnIndex = currentIndex % MAX_COLUMN;
				int rowIndex = currentIndex / MAX_COLUMN;
				// Icons are laid out from the page's top-left corner, one cell width to the right
				// per column and one cell height down per row.
				emoIcon.transform.localPosition = new Vector3(-pageWidth / 2 + cellWidth * columnIndex, pageHeight / 2 - cellHeight * rowIndex, 0);
				emoIcon.SetActive(true);

				UIEventListener.VoidDelegate handler = g => {
					Debug.LogError(bm.sequence + "---------" + bm.spriteName);
					FriendChatWinController.Ins.InputEmoji(bm.sequence); };
				UIEventListener.Get(emoIcon).onClick += handler;

			}
		}

		Debug.LogError(fontSymbols.Count);

		// This needs at least one font symbol, since the first toggle must exist.
		markToggles[0].value = true;
		UICenterOnChild ucc = pageGrid.GetComponent<UICenterOnChild>();
		ucc.onFinished = () => {
			// Pages are named by their index when created, so the centered page's name parses back
			// to its toggle index.
			int pageIndex = int.Parse(ucc.centeredObject.name);
			markToggles[pageIndex].value = true;
		};
	}
}
