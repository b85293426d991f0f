using UnityEngine;

/// <summary>
/// Tells the player that the next age is not in the game yet.
/// </summary>
public class ComingSoonAgeWinController : MonoBehaviour
{
    public GameObject closeButton;
    public UILabel titleLabel;

    public void Init()
    {
        WinMgr.ModalInitHelper(gameObject, closeButton);
    }

    public void Show(int age)
    {
        titleLabel.text = Age.GetAgeName(age);
    }
}
