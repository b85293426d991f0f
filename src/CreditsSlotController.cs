/*
 * Sets up one credits row, showing the name when it is non-empty and otherwise the localized text
 * for descID, and keeps order for sorting.
 */
using UnityEngine;

public class CreditsSlotController : MonoBehaviour{
    public UILabel nameLabel;
    public UILabel descLabel;
    public int order;

    public void Init(string name, int descID, int order){
        this.order = order;

        // Hiding both labels first leaves exactly one of them visible.
        nameLabel.gameObject.SetActive(false);
        descLabel.gameObject.SetActive(false);

        if(!string.IsNullOrEmpty(name)){
            nameLabel.text = name;
            nameLabel.gameObject.SetActive(true);
        }
        else{
            descLabel.text = LocMgr.instance.Get(descID);
            descLabel.gameObject.SetActive(true);
        }
    }
}
