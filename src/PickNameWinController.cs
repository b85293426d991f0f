/*
 * Runs the window where the player picks or changes a name. Show chooses between a free pick and a
 * paid change, and sets the cost from the stored rename count. It reloads the random-name list
 * when the language changes, then refreshes and opens the window. Init wires the buttons. OK
 * validates the trimmed name, checks gems, writes the name to both player models, updates stats,
 * takes the gems, saves and posts a chat notice. Dice fills in a random name. OnEnable and
 * OnDisable add and remove the window in WinMgr's list of open windows.
 */
using System;
using System.Xml;
using UnityEngine;
using static Analytics;
using ForbiddenKey;
using Solnoren;

public class PickNameWinController : MonoBehaviour
{
	public UILabel title;
	public GameObject okButton;
	public GameObject diceNameButton;
	public UILabel buttonLabel;
	public UIInput nameInput;
	public UILabel errorLabel;
	public Animation popAnimation;
	public GameObject closeBtn;

	/// <summary>
	/// Stays null until Show loads the name list; while it is null the dice button does nothing.
	/// </summary>
	private NameCreateMachine nameCreateMachine;
	private bool isPurchased;
	private int changeNameCost;
	/// <summary>
	/// Language the name list was loaded for; while it is empty, Show loads the list.
	/// </summary>
	private string lastLanguage;
	private Vector3 popAnimationPurchasedScale = new Vector3(1.2f, 1.2f, 1f);
	private Vector3 popAnimationNoPurchasedScale = Vector3.one;

	public UILabel pickNamePrompt;

	public void Hide()
	{
		WinMgr.GetInstance().SetActiveAnimated(this.gameObject, false);
	}

	private void OnEnable()
	{
		// Registers the window with a close action that goes through OnClose; OnDisable removes
		// it.
		WinMgr.GetInstance().AddOpenedWindowWithAction(this.gameObject, () => {
			this.OnClose();
		});
	}

	private void OnDisable()
	{
		// Resets the prompt and clears the input so the next opening starts blank.
		pickNamePrompt.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("user_create_name");
		nameInput.value = string.Empty;
		WinMgr.GetInstance().RemoveOpenedWindow(this.gameObject);
	}

	//检查用户输入的名字是否合法
	private string getNameErrorCode(string newName)
	{
		//检查名字的合法性，名字中不能出现敏感词
		if (System.Text.Encoding.Default.GetBytes(newName).Length <= 2)
			return "pick_name_min_chars";
		else if(System.Text.Encoding.Default.GetBytes(newName).Length > 20)
			return "pick_name_max_chars";
		else if(CheckWords.instance.CheckIsUncontainForbiddenKeys(newName, FbdKey.enterName) == false)
			return "pick_name_contain_illegal_keys";
		else if(!Util.ProfanityCheck(newName))
			return "pick_name_rejected";

		// Empty means the name passed every check. Otherwise the first failing check's
		// localisation key is returned and shown in errorLabel. Lengths are counted in bytes of
		// Encoding.Default, not in characters.
		return string.Empty;
	}

	/// <summary>
	/// Each call adds another InputHandler, with its callback, to each of the three buttons.
	/// </summary>
	public void Init()
	{
		this.nameInput.label.trueTypeFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		pickNamePrompt.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("user_create_name");
		UpdateUI();

		this.okButton.AddComponent<InputHandler>().OnClickEventCallback += () => {
			DBG.AddEventHistory("pick name ok");
			// Trimmed before validation, so leading and trailing spaces don't count toward the
			// length limits.
			string newName = this.nameInput.value.Trim();
			string errCode = getNameErrorCode(newName);
			if(string.IsNullOrEmpty(errCode))
			{
				try
				{
					// For a free pick the cost is 0, so any gem total passes.
					if(Main.GetInstance().pm.GetTotalStat(TagEnum.GEMS) >= this.changeNameCost)
					{
						DBG.Log("StepName pick name " + newName, DBG.LogSeverity.WARN);
						// Kept for the chat notice, which formats the previous name into its text.
						string oldName = Main.GetInstance().pm.id.name;
						Main.GetInstance().pm.id.name = newName;
						Main.GetInstance().player.id.name = newName;
						Platform.UserEvent(TagEnum.event_nameplayer);
						RailsMgr.Instance.OnPickNameWinClosed();

						this.nameInput.value = string.Empty;
						WinMgr.GetInstance().SetActiveAnimated(this.gameObject, false);
						// Raises the rename count that Show multiplies by PICKNAME_COST, so every
						// later paid change costs more.
						Main.GetInstance().pm.SimAdd(TagEnum.STAT_PICKNAME_TIME, 1);
						Main.GetInstance().pm.SetLastPickNameTime(Main.getTime());
						Main.GetInstance().pm.SimSubtract(TagEnum.GEMS, this.changeNameCost);
						BgAnalysis.BackgroundAnalysis.StatisticsResourcesSub(TagEnum.GEMS, this.changeNameCost, BgAnalysis.ChangeReason.CHANGE_NAME);
						GlobalMessage.Add(string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("pick_name_success")));
						Main.GetInstance().SavePlayerModel();
						double time = Main.getTime();
						string text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("pick_name_message"), oldName);
						StandardMessage sm = CoreMessage.CreateStandardMessage(Main.GetInstance().pm, time, text);
						sm.userID = Main.GetInstance().pm.GetPlayerID().id;
						// The notice appears in chat at once. For a player in an alliance it is
						// also saved to the server, and it is deleted from chat again if that save
						// reports failure.
						WinMgr.GetInstance().chatWin.AddMessage(sm);
						sm.messageString = text;
						if(Main.GetInstance().pm.IsInAlliance())
						{
							Main.GetInstance().GetServer().SaveMessage(sm, (bool success) =>	{
								if(success == false)
									{
										WinMgr.GetInstance().chatWin.DeleteMessage(sm);
									}
								});
						}
					}
					else
					{
						WinMgr.GetInstance().NotEnoughCrowns();
					}
				}
				catch (Exception e)
				{
					// Any exception in the rename steps is logged, and the player sees a generic
					// localized error.
					DBG.Log(e.Message, DBG.LogSeverity.WARN);
					errorLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("pick_name_chars");
				}
			}
			else
			{
				errorLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(errCode);
			}
		};

		this.closeBtn.AddComponent<InputHandler>().OnClickEventCallback += () =>
		{
			this.OnClose();
		};

		this.diceNameButton.AddComponent<InputHandler>().OnClickEventCallback += () =>
		{
			if(this.nameCreateMachine != null)
			{
				string name = string.Empty;
				int times = 0;
				// Draws names until one is non-empty and passes the forbidden-word check, up to
				// 100 tries. Whatever the last try produced is still put in the input.
				while((string.IsNullOrEmpty(name) || CheckWords.instance.CheckIsUncontainForbiddenKeys(name, FbdKey.enterName) == false) && times < 100)
				{
					name = this.nameCreateMachine.GetName(NameNation.CHINA);
					times++;
				}
				if(times == 100)
				{
					Debug.LogError("cannot get legal name");
				}
				this.nameInput.value = name;
			}
		};
	}

	private void OnClose()
	{
		WinMgr.GetInstance().HidePickNameWin();
	}

	public void OnSubmit(string inputString)
	{
		// Clears any earlier error and writes the trimmed text back into the input.
		this.errorLabel.text = string.Empty;
		if (!string.IsNullOrEmpty(inputString))
		{
			inputString = inputString.Trim();
			this.nameInput.value = inputString;
		}
	}

	private void UpdateUI()
	{
		this.title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("pick_name_title");
		string okButtonText = Main.GetInstance().miscMessagesMgr.GetWithLoc("popup_ok");
		// A paid change that costs something shows the crown tag and the cost; otherwise the
		// button shows the localized OK text.
		if(this.isPurchased && this.changeNameCost > 0)
		{
			okButtonText = "[crown]" + changeNameCost.ToString();
		}
		this.buttonLabel.text = okButtonText;

		this.errorLabel.text = string.Empty;
		// The close and dice buttons are never shown together: a paid change can be closed, while
		// a free pick offers dice.
		this.closeBtn.SetActive( this.isPurchased );
		this.diceNameButton.SetActive( !this.isPurchased );
		this.popAnimation.GetComponent<UIAnchor>().relativeOffset.y = this.isPurchased ? 0f : 0.2f;
		this.popAnimation.transform.localScale = this.isPurchased? this.popAnimationPurchasedScale : this.popAnimationNoPurchasedScale;
	}

	public void Show(bool isPurchased)
	{
		if(string.IsNullOrEmpty(this.lastLanguage) || LocMgr.instance.Language != this.lastLanguage)
		{
			this.nameCreateMachine = null;
			XmlDocument doc = new XmlDocument();
			TextAsset textAsset = Resources.Load<TextAsset>("en-us-randomname");
			if(textAsset != null)
			{
				string randomNameList = textAsset.text;
				doc.LoadXml(randomNameList);
				this.nameCreateMachine = new NameCreateMachine();
				this.nameCreateMachine.Init(NameNation.CHINA, doc);
				// Set only after a successful load, so a missing asset is tried again on the next
				// Show.
				this.lastLanguage = LocMgr.instance.Language;
			}
			textAsset = null;
		}
		int changeNameTimes = Main.GetInstance().pm.GetTotalStat(TagEnum.STAT_PICKNAME_TIME);

		this.isPurchased = isPurchased;

		// A paid change costs the rename count times PICKNAME_COST; e.g. with 3 earlier renames it
		// is 3 × PICKNAME_COST, and with a count of 0 it is free.
		this.changeNameCost = this.isPurchased ? changeNameTimes * GlobalVars.PICKNAME_COST : 0;

		this.UpdateUI();

		WinMgr.GetInstance().SetActiveAnimated(this.gameObject, true);
	}
}
