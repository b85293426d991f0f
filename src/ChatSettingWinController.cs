/*
 * Hides its own GameObject when the close button is clicked, once Init has attached the handler.
 */
using UnityEngine;

public class ChatSettingWinController : MonoBehaviour {

    public GameObject closeBtn;


	public ChatSettingWinController () {
		
	}
	
	public void Init () {
        UIEventListener.Get(closeBtn).onClick = delegate(GameObject go) {
            this.gameObject.SetActive(false);
        };
        
	}
}
