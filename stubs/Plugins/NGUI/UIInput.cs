// Stands in for NGUI's UIInput: keeps the typed value (cut to the character limit), shows it or the default text on its label, and runs its change and submit delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose delegates are running.</summary>
    public static UIInput current;

    public UILabel label;
    public int characterLimit;
    public Color activeTextColor = Color.white;
    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string mValue = string.Empty;
    private string mDefaultText = string.Empty;
    private bool mSelected;

    public string defaultText
    {
        get { return mDefaultText; }
        set { mDefaultText = value ?? string.Empty; UpdateLabel(); }
    }

    /// <summary>
    /// Read-only flag set by OnSelect, unlike NGUI, where setting isSelected selects or deselects
    /// the input.
    /// </summary>
    public bool isSelected
    {
        get { return mSelected; }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? string.Empty;
            if (characterLimit > 0 && v.Length > characterLimit)
            {
                v = v.Substring(0, characterLimit);
            }
            if (v == mValue)
            {
                return;
            }
            mValue = v;
            UpdateLabel();
            Execute(onChange);
        }
    }

    private void OnSelect(bool selected)
    {
        mSelected = selected;
        UpdateLabel();
    }

    private void UpdateLabel()
    {
        if (label != null)
        {
            label.text = mValue.Length == 0 && !mSelected ? mDefaultText : mValue;
        }
    }

    private void Execute(List<EventDelegate> list)
    {
        UIInput previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = previous;
        }
    }
}
