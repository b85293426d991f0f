using UnityEngine;

/// <summary>
/// One troop button in the donate troops windows; the windows fill in the troop and read it back on
/// click.
/// </summary>
public class DonateTroopsSlotController : MonoBehaviour
{
    public UISprite slotBack;
    public UISprite slotImage;
    public UILabel countLabel;
    public TagEnum troopType;
    public int troopPop;
}
