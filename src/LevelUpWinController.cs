/*
 * Shows a level-up popup: Init rewinds the animation and stores both texts, each enable plays the
 * tween, animation and level-up sound and fills the labels, and OnFinished hides the object.
 */
using UnityEngine;

using XLua;
public class LevelUpWinController : MonoBehaviour {
    public UILabel messageLabel;
    public UILabel rewardLabel;
    public Animation levelAnim;

    private string m_message;
    private string m_rewardMessage;

    [LuaCallCSharp]
    public LevelUpWinController() { }

    [LuaCallCSharp]
    public void Init(string message, string rewardMessage)
    {
        levelAnim.Rewind();
        m_message = message;
        m_rewardMessage = rewardMessage;
    }

    [LuaCallCSharp]
    public void OnEnable() 
    {
        this.gameObject.GetComponent<TweenAlpha>().Play(false);
        levelAnim.Play();
        AudioMgr.Play(TagEnum.level_up);

        // Texts come from the latest Init call; enabling before any Init sets both labels to null.
        messageLabel.text = m_message;
        rewardLabel.text = m_rewardMessage;
    }

    [LuaCallCSharp]
    public void OnFinished()
    {
        this.gameObject.SetActive(false);
    }
}
