/*
 * Links the hero window controller with the equipment bag and comparison panes for one equipment
 * slot of the current hero. The controller supplies the hero and the selected slot, and Init
 * supplies the full equipment list. This class filters that list for the bag, finds what the hero
 * wears in the slot, and carries out wearing and removing through the hero store. After either
 * change it copies the hero's stored equipsID into the controller's current hero and refreshes the
 * bag labels and the comparison. Init must run first, since it wires both panes and keeps the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroEquipmentsWin : MonoBehaviour
{
    private HerosWinController parent;
    public HeroEquipMentcompareWIn equipmentCompareWin;
    public HeroEquipmentBagWin equipmentBagWin;
    public GameObject equipMentSlot;
    public IconSlot equipMentSlotPrefab;
    public List<Transform> slotArchorLst;
    List<Equipment> equipemts;
    /// <summary>
    /// Resolved through parent on each read, not cached.
    /// </summary>
    [HideInInspector]
    public Transform currentSlot
    {
        get
        {
            return parent.GetEquipmentCurrentSlot();
        }
    }
    [HideInInspector]
    public Equipment currentSelectEq
    {
        get
        {
            return parent.GetEquipmentSelected();
        }
    }

    public GameObject selectedSp;
    public UILabel optionName;
    
    /// <summary>
    /// Both panes are given this window before Reset clears them.
    /// </summary>
    public void Init(HerosWinController _parent, List<Equipment> _equipemts)
    {
        parent = _parent;
        equipmentBagWin.Init(this);
        equipmentCompareWin.Init(this);
        equipemts = _equipemts;
        Reset();
    }
    public void Reset()
    {
        equipmentCompareWin.Reset();
        equipmentBagWin.Reset();
    }
    /// <summary>
    /// Sets the option title from the slot's name parsed as a tag, refreshes the comparison, closes
    /// the bag and hides the parent's close button.
    /// </summary>
    public void UpdateUI()
    {
        string slotName = currentSlot.name;
        TagEnum curTE = Tag.GetTagFromString(slotName);
        optionName.text = EquipmentSystem.EquipmentOptionsConfig.GetSingleOptions(curTE).GetName();
        equipmentCompareWin.UpdateUI(false);
        equipmentBagWin.Reset();
        equipmentCompareWin.OnSwitch(null);
        parent.SetCloseBtnActive(false);
    }
    public void UpdateCompareUI()
    {
        equipmentCompareWin.UpdateCompareLab(false);
    }
    /// <summary>
    /// Follows the order of hero.equipsID and takes the first equipment with each define id; ids
    /// with no match are skipped.
    /// </summary>
    List<Equipment> GetCurrentHeroEquipments(HeroData hero)
    {
        List<Equipment> result = new List<Equipment>();
        for (int i = 0; i < hero.equipsID.Count; i++)
        {
            for (int j = 0; j < equipemts.Count; j++)
            {
                if (equipemts[j].defineID == hero.equipsID[i])
                {
                    result.Add(equipemts[j]);
                    break;
                }
            }
        }
        return result;
    }
    public HeroData GetCurrentHero()
    {
        return parent.CurrentHero;
    }
    /// <summary>
    /// Part indices 0 to 5; any other value gives an empty string.
    /// </summary>
    string GetPartName(int part)
    {
        string result = string.Empty;
        switch (part)
        {
            case 0:
                result = "weapon";
                break;
            case 1:
                result = "helmet";
                break;
            case 2:
                result = "armor";
                break;
            case 3:
                result = "gloves";
                break;
            case 4:
                result = "boots";
                break;
            case 5:
                result = "accessory";
                break;

        }
        return result;
    }
    /// <summary>
    /// Compares each anchor's name with the equipment option's text; if several match the last one
    /// wins, and a null input gives null.
    /// </summary>
    Transform GetSlotArchor(Equipment ep)
    {
        Transform result = null;
        if (ep != null)
        {
            for (int i = 0; i < slotArchorLst.Count; i++)
            {
                if (slotArchorLst[i].name == ep.option.ToString())
                {
                    result = slotArchorLst[i];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// First worn item whose option matches slotId, or null.
    /// </summary>
    Equipment GetSlotEp(List<Equipment> currentWear, TagEnum slotId)
    {
        for (int i = 0; i < currentWear.Count; i++)
        {
            if (currentWear[i].option == slotId)
                return currentWear[i];
        }
        return null;
    }

    public EquipIconSlot GetCurrentSelectSlot()
    {
        return parent.GetCurrentSelectSlot();
    }
    /// <summary>
    /// Clears the IconSlot on the first child of each anchor, skipping anchors that have no
    /// children or no IconSlot.
    /// </summary>
    void ResetAllSlot()
    {
        for (int i = 0; i < slotArchorLst.Count; i++)
        {
            if (slotArchorLst[i].transform.childCount > 0)
            {
                IconSlot tmp = slotArchorLst[i].transform.GetChild(0).GetComponent<IconSlot>();
                if (tmp != null)
                {
                    tmp.Reset();
                    tmp.UpdateUI();
                }
            }
        }
    }
    /// <summary>
    /// refresh equipwin info
    /// </summary>
    public void ReFreshEqipWin()
    {
        // Returns the controller to the tab that was open before equipment, then redraws it.
        parent.SetCurrentState(HerosWinController.lastTabBeforeEquip, null);
        parent.UpdateUI(false, false);
    }

    /// <summary>
    /// Keeps items whose option text equals the current slot's name and that are unworn (heroID 0)
    /// or worn by the current hero.
    /// </summary>
    public List<Equipment> GetCurrentPartEquipments()
    {
        List<Equipment> res = new List<Equipment>();

        for (int i = 0; i < equipemts.Count; i++)
        {
            if (equipemts[i].option.ToString() == currentSlot.name)
            {
                if ((int)equipemts[i].heroID == 0 || equipemts[i].heroID == parent.CurrentHero.HeroName)
                {
                    res.Add(equipemts[i]);
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Item for the current slot whose define id is in the hero's equipsID; the break leaves only
    /// the inner loop, so with several matches the last one in the list is returned.
    /// </summary>
    public Equipment currentEquipment
    {
        get
        {
            Equipment res = null;
            List<Equipment> temp = equipemts;
            for (int i = 0; i < temp.Count; i++)
            {
                for (int j = 0; j < parent.CurrentHero.equipsID.Count; j++)
                {
                    if (parent.CurrentHero.equipsID[j] == temp[i].defineID && temp[i].option == Tag.GetTagFromString(currentSlot.name))
                    {
                        res = temp[i];
                        break;
                    }
                }
            }
            return res;
        }
    }
    public void OpenEquipmentBag()
    {
        // The bag is activated before its UpdateUI builds the grid.
        parent.heroShow.gameObject.SetActive(false);
        equipMentSlot.SetActive(false);
        equipmentBagWin.gameObject.SetActive(true);
        equipmentBagWin.UpdateUI();
    }
    public Equipment currentSelectEquipment()
    {
        return equipmentBagWin.GetSelectEquipment();
    }

    /// <summary>
    /// Only items that are unworn or already on this hero can be worn; any other item shows the
    /// localized "hero_equip_banned" message.
    /// </summary>
    public void WearEquipment()
    {
        Equipment temp = currentSelectEquipment();
        if ((int)temp.heroID == 0 || temp.heroID == parent.CurrentHero.HeroName)
        {
            // The item now in the slot, or -1 when the slot is empty, is passed as the one being
            // replaced.
            int afterID = currentEquipment!=null? currentEquipment.defineID:-1;
            Main.GetInstance().pm.GetHero().ChangeHeroEquipment(parent.CurrentHero.HeroName, afterID, temp.defineID);
            // Copies the stored equipsID into a new list so the controller's hero reflects the
            // change.
            List<int> tempList = new List<int>();
            tempList.AddRange(Main.GetInstance().pm.GetHero().GetHerosDic()[parent.CurrentHero.HeroName].equipsID);
            parent.CurrentHero.equipsID = tempList;
            equipmentBagWin.UpdateSelectSlot(true);
            UpdateCompareUI();
        }
        else
        {
            GlobalMessage.Add(Main.GetInstance().miscMessagesMgr.GetWithLoc("hero_equip_banned"));
        }


    }

    /// <summary>
    /// active tells whether the bag holds any items for this slot.
    /// </summary>
    public void SetEquipmentState(bool active)
    {
        equipmentCompareWin.SetNoEquipState(active);
    }

    /// <summary>
    /// Passes -1 as the new id to empty the slot, and relies on currentEquipment being non-null.
    /// </summary>
    public void UnLoadEquipment()
    {
        Main.GetInstance().pm.GetHero().ChangeHeroEquipment(parent.CurrentHero.HeroName, currentEquipment.defineID, -1);
        List<int> tempList = new List<int>();
        tempList.AddRange(Main.GetInstance().pm.GetHero().GetHerosDic()[parent.CurrentHero.HeroName].equipsID);
        parent.CurrentHero.equipsID = tempList;
        equipmentBagWin.UpdateSelectSlot(false);
        UpdateCompareUI();
    }

    public HerosWinController Parent()
    {
        return parent;
    }
}
