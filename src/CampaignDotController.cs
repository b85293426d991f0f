/*
 * Drives one dot on the campaign map. Init binds the dot to a manager and a dot config, sets the
 * localised label and collects the star sprites under the two star containers. UpdateUI then picks
 * one of four looks (not attackable, conquered, reachable or locked) from the config and the
 * manager's state, and rescales the sprite. For conquered dots, star visibility uses the same
 * campaign_dot key and STARS resource as CampaignDotConfig. Init must run before UpdateUI, since
 * UpdateUI reads the dot, the manager and both star lists.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

[Hotfix]
public class CampaignDotController : MonoBehaviour {
  public UILabel label;
  public UISprite sprite;
  public UISprite lockSprite;
  public UISprite backingSprite;
  public UISprite pingSprite;
  public GameObject starSlotsContainer;
  public GameObject starsContainer;

  /// <summary>
  /// Filled in Init from the children of starsContainer and starSlotsContainer, skipping children
  /// with no UISprite; a list stays empty when its container is unset.
  /// </summary>
  List<UISprite> starSlots;
  List<UISprite> stars;

  private string m_spritename;
  private CampaignDotConfig m_dot;
  private CampaignMgr m_campaignMgr;
  /// <summary>
  /// Set while a deferred rescale is pending, so calls made before the next frame do not queue
  /// another one.
  /// </summary>
  private bool isScaling = false;

  public CampaignDotConfig GetDot() {
    return m_dot;
  }

  public void Init(CampaignMgr campaignMgr, CampaignDotConfig dot) {
    m_campaignMgr = campaignMgr;
    m_dot = dot;
    m_spritename = m_dot.spriteName;

    label.text = LocMgr.instance.Get(m_dot.displayNameID);

    starSlots = new List<UISprite>();
    stars = new List<UISprite>();

    UISprite s;
    if(this.starsContainer != null)
    {
      for (int i = 0; i < this.starsContainer.transform.GetChildCount(); i++)
      {
        s = this.starsContainer.transform.GetChild(i).gameObject.GetComponent<UISprite>();
        if(s != null)
        {
          stars.Add(s);
        }
      }
    }

    if(this.starSlotsContainer != null)
    {
      for (int i = 0; i < this.starSlotsContainer.transform.childCount; i++)
      {
        s = this.starSlotsContainer.transform.GetChild(i).gameObject.GetComponent<UISprite>();
        if(s != null)
        {
          starSlots.Add(s);
        }
      }
    }

    (sprite.GetComponent<TweenScale>()).enabled = false;
  }

  /// <summary>
  /// With onClick true the sprite is rescaled at once; with false the rescale waits until the next
  /// frame.
  /// </summary>
  public void UpdateUI(bool onClick = true) {
    // A dot that cannot be attacked gets the same pale-blue look as a conquered one, but shows no
    // stars and no star slots.
    if (!m_dot.canAttack) {
      sprite.spriteName = m_spritename;
      sprite.color = new Color32(152, 197, 255, 255);
      (sprite.GetComponent<TweenScale>()).enabled = false;
      pingSprite.enabled = false;
      label.color = new Color32(150, 190, 255, 255);
      label.fontSize = 48;
      label.effectStyle = UILabel.Effect.ShadowAndOutline;
      lockSprite.gameObject.SetActive(false);
      for (int i = 0; i < starSlots.Count; i++) {
        starSlots[i].gameObject.SetActive(false);
      }
      for (int i = 0; i < stars.Count; i++) {
        stars[i].gameObject.SetActive(false);
      }
    } else {
      // Conquered is checked before reachable, so a dot that is both gets the conquered look.
      if (m_campaignMgr.IsConquered(m_dot.id)) {
        sprite.spriteName = m_spritename;
        sprite.color = new Color32(152, 197, 255, 255);
        (sprite.GetComponent<TweenScale>()).enabled = false;
        pingSprite.enabled = false;
        label.color = new Color32(150, 190, 255, 255);
        label.fontSize = 48;
        label.effectStyle = UILabel.Effect.ShadowAndOutline;
        lockSprite.gameObject.SetActive(false);
        for (int i = 0; i < starSlots.Count; i++) {
          starSlots[i].gameObject.SetActive(true);
        }
        
        // ind advances with i, so the first currStars star sprites in child order are shown. For
        // example, with five sprites and a count of 3, stars 0 to 2 show and 3 to 4 hide; a count
        // above the number of sprites shows them all.
        int ind = 0;
        string key = Main.GetInstance().campaignMgr.GetCurrentCampaign() + "_" + m_dot.id.ToString();
        int currStars = Main.GetInstance().campaignMgr.GetResourceForCampaign(key, TagEnum.STARS);
        for (int i = 0; i < stars.Count; i++) {
          if(ind < currStars)
          {
            stars[i].gameObject.SetActive(true);
          }
          else
          {
            stars[i].gameObject.SetActive(false);
          }
          ind++;
        }
      } else if(m_campaignMgr.CanBeReached(m_dot)) {
        sprite.spriteName = m_spritename;
        sprite.color = new Color32(255, 255, 255, 255);
        label.color = new Color32(255, 252, 213, 255);
        label.fontSize = 64;
        pingSprite.enabled = true;
        label.effectStyle = UILabel.Effect.ShadowAndOutline;
        lockSprite.gameObject.SetActive(false);
        for (int i = 0; i < starSlots.Count; i++) {
          starSlots[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < stars.Count; i++) {
          stars[i].gameObject.SetActive(false);
        }
      } else {
        // Locked: orange tint, lock icon shown, faded backing and a label with no effect.
        sprite.spriteName = m_spritename;
        sprite.color = new Color32(255, 165, 140, 255);
        (sprite.GetComponent<TweenScale>()).enabled = false;
        backingSprite.color = new Color(1, 1, 1, 0.12f);
        pingSprite.enabled = false;
        label.color = new Color32(255, 204, 128, 255);
        label.effectStyle = UILabel.Effect.None;
        label.fontSize = 48;
        lockSprite.gameObject.SetActive(true);
        for (int i = 0; i < starSlots.Count; i++) {
          starSlots[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < stars.Count; i++) {
          stars[i].gameObject.SetActive(false);
        }
      }
    }

    // Scale is reset to one before MakePixelPerfectTimesPercent, so the 1.8 factor is applied from
    // unit scale each time.
    if(!isScaling)
    {
      if(onClick)
      {
        this.sprite.transform.localScale = Vector3.one;
        WinMgr.MakePixelPerfectTimesPercent(this.sprite, 1.8f);
      }
      else
      {
        // While this flag is set, later calls skip the rescale until the queued delegate runs and
        // clears it.
        isScaling = true;
        Util.WaitForNextFrame(delegate{
          this.sprite.transform.localScale = Vector3.one;
          WinMgr.MakePixelPerfectTimesPercent(this.sprite, 1.8f);
          isScaling = false;
        });
      }
    }
  }
}
