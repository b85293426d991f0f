/*
 * Plays a click sound and then notifies the OnClickEventCallback subscribers and the OnClickAction
 * delegate; OnClick and ProcessClicks run the same steps in the same order.
 */
using System;
using UnityEngine;

/// <summary>
/// Attached as a component to game objects so that they can
/// automatically handle input processing.
/// </summary>
public class InputHandler : MonoBehaviour {
    public delegate void OnClickEvent();
    public string click_name;
    public event InputHandler.OnClickEvent OnClickEventCallback;
    
    public Action OnClickAction;
    
    public InputHandler() {
        this.click_name = string.Empty;
    }
    
    /// <summary>
    /// Private and not called here, so Unity reaches it by message name.
    /// </summary>
    void OnClick() {
        // An empty click_name falls back to the generic UI click sound; otherwise the name is
        // turned into a tag.
        if (String.IsNullOrEmpty(click_name)) {
			AudioMgr.Play(TagEnum.ui_click);
        } else {
            AudioMgr.Play(Tag.GetTagFromString(click_name));
        }
        
        if (OnClickEventCallback != null) {
            OnClickEventCallback();
        }
    
        if (OnClickAction != null) {
            OnClickAction();
        }
    }
    
    public void ProcessClicks() {
        if (String.IsNullOrEmpty(click_name)) {
            AudioMgr.Play(TagEnum.ui_click);
        } else {
            AudioMgr.Play(Tag.GetTagFromString(click_name));
        }
        
        if (OnClickEventCallback != null) {
            OnClickEventCallback();
        }

        if (OnClickAction != null) {
            OnClickAction();
        }
    }

    void Start() {
    }
    
    void Update() {
    }
}
