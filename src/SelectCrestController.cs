using UnityEngine;

/// <summary>
/// The crest picker of the alliance create window. The crest slots come with the prefab; clicking
/// one shows it in the preview and selects it.
/// </summary>
public class SelectCrestController : MonoBehaviour
{
    public UISprite previewSprite;
    public string previewId;
    public int selectedCrestId;

    private const string CREST_PREFIX = "alliance_crest_";

    public void Init()
    {
        foreach (SelectCrestSlotController slot in GetComponentsInChildren<SelectCrestSlotController>(true))
        {
            SelectCrestSlotController clicked = slot;
            clicked.frontSprite.SetUISpriteNameUsingXmlId(clicked.spriteID, false);
            UIEventListener.Get(clicked.gameObject).onClick = delegate(GameObject go)
            {
                int crestId;
                if (int.TryParse(clicked.spriteID.Substring(CREST_PREFIX.Length), out crestId))
                {
                    SetPreview(clicked.spriteID, crestId);
                }
            };
        }
        SetPreview(previewId, selectedCrestId);
    }

    public void SetPreview(string spriteId, int crestId)
    {
        previewId = spriteId;
        selectedCrestId = crestId;
        if (!string.IsNullOrEmpty(previewId))
        {
            previewSprite.SetUISpriteNameUsingXmlId(previewId, false);
        }
    }
}
