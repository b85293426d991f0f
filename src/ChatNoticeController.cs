/*
 * Shows one notice's text in a reusable list item; GetItemHeight refreshes the background, copies
 * its height to the root widget and returns it, or with false returns the last height.
 */
using UnityEngine;

public class ChatNoticeController : MonoBehaviour
{
	public UILabel content;
	public UIWidget messageBg;

	public ChatMessage chatMessage;

	public void Init(ChatMessage chatMessage)
	{
		this.chatMessage = chatMessage;
	}

	public void Reset()
	{
		content.text = string.Empty;
	}

	public void UpdateUI()
	{
		content.text = chatMessage.content;
	}

	public float GetItemHeight(bool isUpdate = true)
	{
		if (isUpdate)
		{
			messageBg.Update();
			gameObject.GetComponent<UIWidget>().height = messageBg.height;
		}
		return messageBg.height;
	}
}
