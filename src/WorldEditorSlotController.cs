/*
 * Sets up one slot of the world editor's object list from a name and category. The name resolves
 * to a tag, the entity config fills the labels, and the category and image config decide where the
 * front sprite comes from. Init then installs a click handler that creates the named object,
 * clears selection in two windows, highlights this slot and passes the name on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldEditorSlotController : MonoBehaviour
{
	private string m_name = null;
	private TagEnum m_type = TagEnum.NULL;
	private string m_category;
	public UILabel titleLabel = null;
	public UILabel idLabel = null;
	public GameObject frontWin = null;
	public tkUISprite frontSprite = null;
	public UISprite backSprite = null;

    // Callbacks:
    public Action<string> onClickAction;

	public string GetCategory()
	{
		return m_category;
	}

    public void init(string name, string category)
    {
		m_name = name;
		m_type = Tag.GetTagFromString(name);
		m_category = category;

        // An unknown tag returns before labels, sprite or click handler are set, so the slot stays
        // inert.
        if (m_type == TagEnum.NULL)
        {
            Debug.Log(name + "'s tag is NULL, ending it's world editor init call");
            return;
        }

        EntityConfig ec = EntityConfig.Get(m_type);
        titleLabel.text = ec.GetDisplayName();
        idLabel.text = ec.tag.ToString();

		if (m_category == "units")
		{
			string unitFrontImageName = Util.GetUnitSpriteName(m_type, 1);
			frontSprite.SetUISpriteNameUsingXmlId(unitFrontImageName);
            frontSprite.SetUIZPosition(-100.0f);

		}
		else
		{
            // For other categories, an image config found by name wins. A non-empty tk sprite name
            // selects the tk path at 0.35 scale; otherwise the older xml-id sprite is sized to 35%
            // of pixel-perfect.
            UIImageConfig imgConfig = UIImageConfig.Get(m_name);
            if (imgConfig != null)
            {
                if (!string.IsNullOrEmpty(imgConfig.tkSpriteName))
                {
                    string tkSpriteName = imgConfig.tkSpriteName;
                    frontSprite.UsesTK = true;
                    SpriteConversionMgr.GetUISprite(tkSpriteName, frontSprite);
                    frontSprite.ScaleVertsToTransform(0.35f);
                    frontSprite.SetUIZPosition(-100.0f);
                }
                else
                {
                    // There also needs to be an option to use the older UISprite setup
                    frontSprite.UsesTK = false;
                    frontSprite.SetUISpriteNameUsingXmlId(m_name);
                    WinMgr.MakePixelPerfectTimesPercent(frontSprite, 0.35f);
                    frontSprite.SetUIZPosition(-100.0f);
                }

            }
            else
            {
                
                // With no image config, the first asset of the entity's "default" display state is
                // used at 0.65 scale. A missing or empty state leaves the sprite unset.
                List<DisplayAssetConfig> configs = null;
                if (ec.displayConfig.states.TryGetValue("default", out configs) && configs.Count > 0)
                {
                    try
                    {
                        DisplayAssetConfig assetConfig = configs[0];
                        string tkSpriteName = assetConfig.assetName;
						frontSprite.UsesTK = true;
                        SpriteConversionMgr.GetUISprite(tkSpriteName, frontSprite);


                        float assetScaleToUse = 0.65f;

                        frontSprite.ScaleVertsToTransform(assetScaleToUse);
                        frontSprite.SetUIZPosition(-100.0f);

                      

                    }
                    catch (Exception e)
                    {
                        // Errors while loading the fallback sprite are logged, not thrown, so the
                        // click handler below is still installed.
                        DBG.Log(e.ToString(), DBG.LogSeverity.ERROR);
                    }
                }
            }
		}


        // Each init call replaces any earlier handler on the InputHandler.
        GetComponent<InputHandler>().OnClickAction = delegate() 
        {

            Main.GetInstance().GameInput.CreateSelectedObject(m_name);

            // Both windows are reset before SetSelected, so this slot ends up as the only
            // highlighted one.
            WinMgr.GetInstance().worldEditorWin.ResetSelected();
            WinMgr.GetInstance().objectViewWin.ResetSelected();
            
            SetSelected();
            
            if(onClickAction != null)
            {
                onClickAction(m_name);
            }
            

            
        };
    }

    /// <summary>
    /// Selection is shown only by the title color: white is normal, green is selected.
    /// </summary>
    public void ResetSelected()
    {
        titleLabel.color = Color.white;
    }

    public void SetSelected()
    {
        titleLabel.color = Color.green;
    }


}
