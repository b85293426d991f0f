/*
 * Holds one FAQ entry's number and writes its question and answer text into two NGUI labels.
 */
using UnityEngine;

public class CustomerSupportSlotController : MonoBehaviour
{
	public int questionNumber;
	public UILabel questionLabel;
	public UILabel answerLabel;

	public void Init(int questionNumber, string question, string answer)
	{
		this.questionNumber = questionNumber;
		this.questionLabel.text = question;
		this.answerLabel.text = answer;
	}
}
