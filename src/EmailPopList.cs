/*
 * Shows a pop-up list with one row per account in the login-by-email account list. Awake wires the
 * button and the grey backdrop, fills the grid if it is empty, and hooks LoginByEmail's callback
 * so the rows are rebuilt whenever it fires. Each rebuild first destroys the old rows and then
 * resizes the backdrop to the new count. Opening the pop-up replays a scale tween that grows the
 * backdrop vertically from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmailPopList : MonoBehaviour {

	public  GameObject     m_popBtn;
	public  GameObject     m_popView;
	public  UIGrid         m_grid;
	public  GameObject     m_item;
	public  GameObject     m_backGray;
	public  UISprite	   m_backImage;
	public  TweenScale     m_tween;
	/// <summary>
	/// Used as a scale, not a position: x and z stay 1 while y starts at 0.
	/// </summary>
	private Vector3        m_startPos = new Vector3(1.0f, 0.0f, 1.0f);
	
    public static EmailPopList m_instance = null;
    public static EmailPopList GetInstance()
    {
        return m_instance;
    }

	void Awake ()
    {
        // Only the first instance to wake becomes the shared one; later instances still wire their
        // own buttons.
        if (m_instance == null)
        {
            m_instance = this;
        }

		Listener ();
		InputFilter.Whitelist (m_popBtn.collider);
		InputFilter.Whitelist (m_backGray.collider);

		if (m_grid.transform.childCount == 0) {
			InitItems();
		}
		LoginByEmail.GetInstance().m_CallBack = () => {
			InitItems();
		};
	}

	void Listener(){
		UIEventListener.Get (m_popBtn).onClick = (GameObject go) => {
			Show ();
		};

		UIEventListener.Get (m_backGray.gameObject).onClick = (GameObject obj) => {
			HidePopView ();
		};
  }

	public void HidePopView(){
		m_popView.SetActive (false);
	}

	void Show(){
		m_backImage.transform.localScale = m_startPos;
		// The button toggles the pop-up, so a second click closes it, though the tween still
		// replays.
		m_popView.SetActive (!m_popView.activeSelf);
		PlayAnimation ();
	}

	void DestoryItems(){

		if (m_grid.transform.childCount == 0) {
			return;
		}

		for (int i=0;i<m_grid.transform.childCount;i++){
			Destroy(m_grid.transform.GetChild(i).gameObject);
		}
	}

	void InitItems(){
		DestoryItems ();
		List<PlayerAccount> playeraccountList = LoginByEmail.GetInstance().PlayerAccountList;
		for (int i=0;i<playeraccountList.Count;i++){
			GameObject cell = Instantiate(m_item) as GameObject;
			cell.SetActive(true);
			cell.transform.parent = m_grid.transform;
			cell.transform.localEulerAngles = Vector3.zero;
			cell.transform.localScale = Vector3.one;
			cell.transform.localPosition = new Vector3(0.0f, -m_grid.cellHeight * i,0.0f);
			cell.name = (i+1).ToString();
			UIEmailItem item = cell.GetComponent<UIEmailItem>();
			item.Init(playeraccountList[i].account);
		}
        // The backdrop's shape depends only on how many rows were built.
        m_backImage.aspectRatio = SwitchRatio(playeraccountList.Count);
	}

	void PlayAnimation(){
		m_tween.ResetToBeginning();
		m_tween.from = m_startPos;
		m_tween.to = Vector3.one;
		m_tween.Play(true);
	}

    float SwitchRatio(int count)
    {
        switch (count)
        {
            case 0:
                return 6.0f;
            case 1:
                return 6.0f;
            case 2:
                return 3.0f;
            case 3:
                return 2.2f;
            case 4:
                return 1.7f;
            case 5:
                return 1.35f;
            default:
                // Counts of 6 or more fall here, so 6 gives 3.0 - 4 * 0.5 = 1.0 and 7 gives 0.5.
                return 3.0f - (count - 2) * 0.5f;
        }
    }
}
