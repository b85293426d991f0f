/*
 * Shows one hero deployment slot and forwards its interactions to the owning HerosDeployWin. Init
 * stores display values, lock state and hero tag, and wires three handlers: an icon click selects
 * this slot and dismisses, a drag start selects the hero through the parent's own parent, and a
 * drag end over an object selects the deploy slot by that object's name and deploys. UpdateUI
 * applies the stored values and toggles the extra button, lock markers and hero name by whether a
 * hero is set. Every frame Update shows or hides a cooldown bar for the entity's deployed general.
 */
using System;
using UnityEngine;

[Serializable]
public class deployIconSlot : MonoBehaviour
{
    public UISprite icon;
    public UILabel label, nameLabel;
    public UISprite spBg;
    public GameObject btnAnotherButton;
    public UISlider progressBar;
    public UILabel timeLeftLab;
    public UILabel recoverLab;
    Action<object, GameObject> anotherClickAction;
    string spriteName;
    string labelTxt;
    string spBgString;
    object data;
    private EntityController ec;
    public GameObject lockSp;
    public GameObject unlockSp;
    public HeroDragItemController dragController;
    TagEnum hero;
    HerosDeployWin parent;
    private bool isLock;

    public void Init(HerosDeployWin _parent, string _spriteName, string _labelTxt, string _bg, object _data, TagEnum heroName, bool _islock)
    {
        parent = _parent;
        spriteName = _spriteName;
        labelTxt = _labelTxt;
        spBgString = _bg;
        hero = heroName;
        isLock = _islock;
        data = _data;
        // The click handler reads the data field, so after Reset it passes null; the drag start
        // uses the heroName captured from this call.
        UIEventListener.Get(icon.gameObject).onClick = (GameObject x) =>
        {
            parent.SelectSlot(data, this.gameObject);
            parent.OnDismiss(null);
        };
        // ec is null when the data is not an EntityController, which keeps the cooldown bar
        // hidden.
        ec = _data as EntityController;
        dragController.OnDragStartEvent = () =>
        {
            parent.GetParent().SelectSlotByTagEnum(heroName);
        };

        dragController.OnDragEndEvent = (GameObject obj) =>
        {
            if(obj!=null)
            {
                parent.SelectDeploySlotByTagEnum(obj.name);
                parent.OnDeploy(obj);
            }
        };
    }

    public void UpdateUI()
    {
        if (icon != null)
        {
            if (Main.gameConfig.uiImages.ContainsKey(spriteName))
            {
                icon.SetUISpriteNameUsingXmlId(spriteName);
            }
            else
            {
                icon.spriteName = spriteName;
            }
            WinMgr.MakePixelPerfectTimesPercent(icon, 1f);
        }

        if (label != null)
        {
            label.text = labelTxt;
        }

        // A set hero shows the extra button; a locked slot shows the lock marker; an unlocked slot
        // without a hero shows the unlock marker.
        btnAnotherButton.gameObject.SetActive(hero != TagEnum.NULL);
        lockSp.gameObject.SetActive(isLock);
        unlockSp.gameObject.SetActive(!isLock && hero==TagEnum.NULL);
        if (spBg != null)
        {
            if (Main.gameConfig.uiImages.ContainsKey(spBgString))
            {
                spBg.SetUISpriteNameUsingXmlId(spBgString);
            }
            else
            {
                // An unknown background name falls back to the sprite "0" instead of being used
                // directly.
                spBg.spriteName = "0";
            }
        }
        nameLabel.text = hero != TagEnum.NULL ? TroopConfig.GetDisplayName(hero) : string.Empty;
        recoverLab.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_deploy_recover");
    }

    /// <summary>
    /// ec, hero, isLock and the drag handlers keep their values, so the cooldown bar still tracks
    /// the previous entity.
    /// </summary>
    public void Reset()
    {
        data = null;
        spriteName = String.Empty;
        labelTxt = string.Empty;
        spBgString = string.Empty;
    }

    /// <summary>
    /// Init does not wire this; unlike the icon click it deploys with null instead of dismissing.
    /// </summary>
    public void OnClickMe(GameObject obj)
    {
        parent.SelectSlot(data, this.gameObject);
        parent.OnDeploy(null);
    }

    public bool IsDataNull()
    {
        return data == null;
    }

    public object GetData()
    {
        return data;
    }
    public void SetSprite(string _spriteName)
    {
        spriteName = _spriteName;
    }

    public void SetLab(string _Lab)
    {
        labelTxt = _Lab;
    }

    public void Update()
    {
        UpdateProgressBar();
    }

    private void UpdateProgressBar()
    {
        // The bar shows only while the deployed general is on cooldown; the name label then moves
        // from x -2 to -41 to make room.
        if (ec != null && ec.GetDeployGeneral()!=TagEnum.NULL && HerosWinController.IsOnCooldown(ec.GetDeployGeneral()))
        {
            timeLeftLab.text = HerosWinController.heroCoolDownShow[ec.GetDeployGeneral()].timeLeft;
            progressBar.value = HerosWinController.heroCoolDownShow[ec.GetDeployGeneral()].percent;
            progressBar.gameObject.SetActive(true);
            nameLabel.transform.localPosition = new Vector3(-41, -124, 0);
        }
        else
        {
            progressBar.gameObject.SetActive(false);
            nameLabel.transform.localPosition = new Vector3(-2, -124, 0);
        }
    }
}
