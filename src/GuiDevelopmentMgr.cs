using UnityEngine;

public class GuiDevelopmentMgr : MonoBehaviour
{
	public SettingsMenu SettingMenu;
	static public bool EnableWindows; 
	// Use this for initialization
	void Awake () {
		if(SettingMenu != null)
		{
			SettingMenu.gameObject.SetActive(false);
		}
    }
 
	// Update is called once per frame
	void Update () {
		// Recomputed every frame, so the flag follows the menu's visibility and is false with no
		// menu assigned.
		EnableWindows = SettingMenu != null && SettingMenu.gameObject.activeSelf;
	}
}
