/*
 * Unity component with inspector-assigned references to a purchase info window's close and OK
 * buttons and its labels for title, body and total, paid and gifted crowns.
 */
using UnityEngine;

public class PurchaseInfoWinController : MonoBehaviour {

    public GameObject closeButton;
    public GameObject okButton;

    public UILabel titleLabel;
    public UILabel bodyLabel;
    public UILabel totalCrownsTitle;
    public UILabel totalCrownsLabel;
    public UILabel paidCrownsTitle;
    public UILabel paidCrownsLabel;
    public UILabel giftedCrownsTitle;
    public UILabel giftedCrownsLabel;
    public UILabel findPrint;
    public UILabel okLabel;
}
