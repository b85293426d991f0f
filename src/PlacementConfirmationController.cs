/*
 * Holds a confirmation button and a cancel button, lets callers show or hide the cancel button,
 * and gives each button's UIEventListener to callers so they can subscribe to its events.
 */
using XLua;
using UnityEngine;

[Hotfix]
public class PlacementConfirmationController : MonoBehaviour
{
    [SerializeField]
    private GameObject m_confirmationButton;
    [SerializeField]
    private GameObject m_cancelButton;

    public void SetCancelVisibility(bool onoff)
    {
        this.m_cancelButton.SetActive(onoff);
    }

    public UIEventListener CancelButton
    {
        get
        {
            return UIEventListener.Get(this.m_cancelButton);
        }
    }

    public UIEventListener ConfirmationButton
    {
        get
        {
            return UIEventListener.Get(this.m_confirmationButton);
        }
    }
}
