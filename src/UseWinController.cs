/*
 * Drives a quantity picker for using an item. SetData shows the item and caps the count at its
 * quantity; add and sub step the count on press and repeat while held, max jumps to the cap, and
 * use clamps the count to between 1 and the cap, passes item and count to the callback, then hides
 * and resets the window. Init wires the buttons and localized labels.
 */
using UnityEngine;

public class UseWinController : MonoBehaviour {

    public GameObject closeWin;

    public GameObject addButton;
    public GameObject subButton;
    public GameObject maxButton;
    public GameObject useButton;

    public UISprite goodsShow;
    public UILabel goodsName;
    public UILabel goodsNum;

    public UIInput inputNum;
    bool isPressAdd;
    bool isPressSub;
    int maxNum;
    int num = 1;
    int inputCache = 1;
    /// <summary>
    /// pressColdTime is the repeat interval and firstPressColdTime the hold delay before repeating
    /// starts, both in seconds.
    /// </summary>
    float pressColdTime = 0.2f;
    float firstPressColdTime = 0.7f;

    public UILabel title;
    public UILabel maxButtonLabel;
    public UILabel useButtonLabel;

    /// <summary>
    /// Static, so one callback is shared across instances; SetData clears it before adding, leaving
    /// a single handler.
    /// </summary>
    public static System.Action<ItemBase, int> useCallBack;
    public ItemBase currentSelectItem;
    /// <summary>
    /// Held buttons change num here without checking maxNum or 1; OnClickInput and the use button
    /// clamp it back to that range.
    /// </summary>
    void Update() {
        if (isPressAdd) {
            firstPressColdTime -= Time.deltaTime;
            if (firstPressColdTime < 0) {
                pressColdTime -= Time.deltaTime;
                if (pressColdTime < 0) {
                    // Holding add for 1 s with a fresh 0.2 s interval gives one step on press and
                    // another once the 0.7 s delay and then 0.2 s more pass, at about 0.9 s; the
                    // next would need another 0.2 s.
                    pressColdTime = 0.2f;
                    num++;
                    inputNum.value = "" + num;
                }
            } 
            

        }
        if (isPressSub) {
            firstPressColdTime -= Time.deltaTime;
            if (firstPressColdTime < 0) {
                pressColdTime -= Time.deltaTime;
                if (pressColdTime < 0) {
                    pressColdTime = 0.2f;
                    num--;
                    inputNum.value = "" + num;
                }
            }
            

        }
        // An emptied field is refilled with 1 only once it loses focus, so it can be cleared while
        // typing.
        if (inputNum.value == string.Empty && inputNum.isSelected == false) {
            num = 1;
            inputNum.value = "1";
        }
	}

    public void Init() {
        UIEventListener.Get(closeWin).onClick = OnClickCloseButton;
        UIEventListener.Get(addButton).onPress = OnClickAddButton;
        UIEventListener.Get(subButton).onPress = OnClickSubButton;
        UIEventListener.Get(maxButton).onClick = OnClickMaxButton;
        UIEventListener.Get(useButton).onClick = OnClickOkButton;

        title.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.useInterface_text.ToString() + "_title");
        maxButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.useInterface_text.ToString() + "_button_max");
        useButtonLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc(TagEnum.bag_text.ToString() + "_button_use");
        // Same defaults as InitInterface, except num keeps its value.
        goodsShow.spriteName = null;
        goodsName.text = string.Empty;
        goodsNum.text = "x1";
        inputNum.value ="1";
        maxNum = 1;
    }

    void InitInterface() {
        goodsShow.spriteName = null;
        goodsName.text = string.Empty;
        goodsNum.text = "x1";
        inputNum.value = "1";
        maxNum = 1;
        num = 1;
    }

    public void SetData(ItemBase _useItem, System.Action<ItemBase, int> _callBack) {
        useCallBack = null;

        currentSelectItem = _useItem;
        useCallBack += _callBack;

        goodsShow.SetUISpriteNameUsingXmlId(_useItem.IconName(), false);
        goodsName.text = _useItem.GetName();
        goodsNum.text = "x" + _useItem.num;
        // maxNum is the item's count and caps both OnClickInput and the use button.
        maxNum = _useItem.num;
    }

    public void OnClickInput() {
        if (inputNum.value == string.Empty) {
            return;
        }
        // Example: with maxNum 5, 9 becomes 5, and 0 or -3 becomes 1.
        if (int.Parse(inputNum.value) > maxNum) {
            inputNum.value = maxNum.ToString();
        }
        if (int.Parse(inputNum.value) < 1) {
            inputNum.value = "1";
        }
        inputCache = int.Parse(inputNum.value);
        num = int.Parse(inputNum.value);
    }

    public void OnClickAddButton(GameObject go, bool isPress) {
         
        if (isPress) {
            num++;
            inputNum.value = num.ToString();
            // Each press restarts the 0.7 s delay before repeating.
            firstPressColdTime = 0.7f;
        }
        // Release clears the flag, which stops repeating in Update.
        isPressAdd = isPress;
    }

    public void OnClickSubButton(GameObject go, bool isPress) {
        

        if (isPress) {
            num--;
            inputNum.value = num.ToString();
            firstPressColdTime = 0.7f;
        }
        isPressSub = isPress;
    }

    void OnClickCloseButton(GameObject go) {
        gameObject.SetActive(false);
        // Resets so the next open shows 1; maxNum stays 1 until SetData runs.
        InitInterface();
    }

    void OnClickMaxButton(GameObject go) {
        num = maxNum;
        inputNum.value = num.ToString();
    }

    void OnClickOkButton(GameObject go) {
        if (inputNum.value == string.Empty) {
            return;
        }
        // Example: with maxNum 10, num 12 becomes 10 and -2 becomes 1.
        num = Mathf.Clamp(num, 1, maxNum);
        useCallBack(currentSelectItem, num);
        gameObject.SetActive(false);
        InitInterface();
    }
}
