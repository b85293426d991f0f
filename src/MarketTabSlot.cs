/*
 * Drives one market tab button. Init fills the icon, label text and object name from a
 * MarketTabConfig and saves the starting colors as the unselected look. UpdateUI takes the last
 * selected tab by reference, highlights this slot when its key matches the current store tab, dims
 * the previous tab, and stores this slot as the new selection.
 */
using UnityEngine;

public class MarketTabSlot : MonoBehaviour {
    public UISprite tabIcon;
    public UISprite notifyIcon;
    public UISprite selectingIcon;
    public UILabel tabLabel;
    public UILabel notifyLabel;
	public GameObject notifyPanel;

    private Color32 tabLabelEnableColor = new Color32(150,76,26,211);
    private Color32 tabLabelUnEnableColor;
    private Color32 tabIconEnableColor = new Color32(150,76,26,211);
    private Color32 tabIconUnEnableColor;

    public string key;
    public GameObject child;

    public void Init(MarketTabConfig config) 
	{
		key=config.key; 
		Extensions.SetUISpriteNameUsingXmlId(tabIcon, config.icon);
		// Saved after the sprite is set, so dimming later restores the prefab's original color.
		tabIconUnEnableColor = tabIcon.color;
		tabLabel.text =Main.GetInstance().miscMessagesMgr.GetWithLoc(config.name);
		tabLabelUnEnableColor = tabLabel.color;
        gameObject.name = config.gameObjectName;
        selectingIcon.gameObject.SetActive(false);
    }

    public void UpdateUI(ref MarketTabSlot preClickTab, bool showTabs = false) 
	{
		// Dims the previous tab using this slot's saved colors, then clears the selection.
		if(Main.GetInstance().pm.GetCurrentStoreTab()=="treaty" && preClickTab!=null)
		{
			//如果是条约页面的话 之前的就需要不显示
			preClickTab.tabIcon.color = tabIconUnEnableColor;
			preClickTab.tabLabel.color = tabLabelUnEnableColor;
			preClickTab.selectingIcon.gameObject.SetActive(false);
			preClickTab=null;
			return;
		}
		if(Main.GetInstance().pm.GetCurrentStoreTab()!=key)
			return ;
		if(preClickTab==null)
		{
			tabIcon.color = tabIconEnableColor;
			tabLabel.color = tabLabelEnableColor;
			selectingIcon.gameObject.SetActive(true);
		}
		else if(!preClickTab.gameObject.name.Equals(this.gameObject.name))
		{
			tabIcon.color = tabIconEnableColor;
			tabLabel.color = tabLabelEnableColor;
			selectingIcon.gameObject.SetActive(true);

			preClickTab.tabIcon.color = tabIconUnEnableColor;
			preClickTab.tabLabel.color = tabLabelUnEnableColor;
			preClickTab.selectingIcon.gameObject.SetActive(false);
		}
		// Also reached when preClickTab is already this slot, which leaves its highlight as it is.
		preClickTab=this;
    }


}
