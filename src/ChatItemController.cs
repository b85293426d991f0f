/*
 * Shows one chat message in a reusable list item. Init stores the message and wires the click
 * action for voice or picture content. UpdateUI fills the labels, shows the single element for the
 * content type and anchors the bubble background to it. GetItemHeight then reports the background
 * height, which the list uses to stack items.
 */
using UnityEngine;

public class ChatItemController : MonoBehaviour
{
	private const int defaultHeight = 510;

	public UISprite headIcon;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel content;
	public UIWidget bgWidget;
	public UITexture picture;
	public GameObject soundBtn;
	public GameObject messageBG;

	public ChatMessage cm;

	private Texture2D loadedTex;

	public void Init(ChatMessage _cm)
	{
		cm = _cm;

		if (cm.content_type == 1)
		{
			// Handlers are assigned rather than added, so an item reused for another message keeps
			// only one; they read the cm field when clicked.
			UIEventListener.Get(soundBtn).onClick = myGo => { FriendChatWinController.Ins.CheckAndDownloadAndPlayVoice(cm.content); };
		}
		else if (cm.content_type == 2)
		{
			UIEventListener.Get(picture.gameObject).onClick = myGo => { FriendChatWinController.Ins.Event_ShowChatPicture(picture.mainTexture, cm.content); };
		}
	}

	public void Reset()
	{
		cm = null;

		headIcon.gameObject.SetActive(false);
		nameLabel.text = string.Empty;
		levelLabel.text = string.Empty;
	}

	public void UpdateUI()
	{
		headIcon.gameObject.SetActive(true);

		nameLabel.text = cm.destuid.ToString();
		levelLabel.text = "9";

		if (cm.content_type == 0)//TXT
		{
			content.text = cm.content;
			// The label is first set to this width, then shrunk to the printed width: text
			// printing 300 wide gets width 300, while longer text keeps 510 and wraps.
			content.width = defaultHeight;
			int width = Mathf.RoundToInt(content.printedSize.x);
			content.width = Mathf.Min(content.width, width);

			messageBG.GetComponent<UISprite>().SetAnchor(content.gameObject);
			messageBG.GetComponent<UISprite>().UpdateAnchors();

			content.gameObject.SetActive(true);
			soundBtn.SetActive(false);
			picture.gameObject.SetActive(false);
		}
		else if (cm.content_type == 1)//音频
		{
			messageBG.GetComponent<UISprite>().SetAnchor(soundBtn.gameObject);
			messageBG.GetComponent<UISprite>().UpdateAnchors();

			content.gameObject.SetActive(false);
			soundBtn.SetActive(true);
			picture.gameObject.SetActive(false);
		}
		else if (cm.content_type == 2)//图片
		{
			messageBG.GetComponent<UISprite>().SetAnchor(picture.gameObject);
			messageBG.GetComponent<UISprite>().UpdateAnchors();

			content.gameObject.SetActive(false);
			soundBtn.SetActive(false);
			picture.gameObject.SetActive(true);

			// The download callback drops its result if the item has since been given another
			// message, and it destroys the previous texture before keeping the new one.
			ChatMessage requested = cm;
			ChatPicture.Ins.CheckAndDownloadPic(cm.content, "thumb",
				bytes => {
					if (cm != requested)
						return;
					Texture2D tex = new Texture2D(128, 128);
					tex.LoadImage(bytes);
					if (loadedTex != null)
						Destroy(loadedTex);
					loadedTex = tex;
					picture.mainTexture = tex;
					picture.MakePixelPerfect();
				});
		}
	}

	public float GetItemHeight(bool isUpdate = true)
	{
		// Passing false returns the last computed height without refreshing the widgets.
		if (isUpdate)
		{
			bgWidget.Update();
			gameObject.GetComponent<UIWidget>().height = bgWidget.height;
			gameObject.GetComponent<UIWidget>().Update();
		}
		return bgWidget.height;
	}
}
