using UnityEngine;

/// <summary>
/// The stars of the battle result window, one per kind of victory the battle earned.
/// </summary>
public class ResultVictoryStarsController : MonoBehaviour
{
    public UISprite starVictory50;
    public UISprite starVictory75;
    public UISprite starVictory100;
    public UISprite starVictoryCivic;
    public UISprite starVictoryClock;

    private UISprite GetStar(TagEnum victory)
    {
        switch (victory)
        {
            case TagEnum.victory_50:
                return starVictory50;
            case TagEnum.victory_75:
                return starVictory75;
            case TagEnum.victory_100:
                return starVictory100;
            case TagEnum.victory_civic:
                return starVictoryCivic;
            case TagEnum.victory_clock:
                return starVictoryClock;
        }
        return null;
    }

    private UISprite[] Stars()
    {
        return new UISprite[] { starVictory50, starVictory75, starVictory100, starVictoryCivic, starVictoryClock };
    }

    public void ResetStars()
    {
        foreach (UISprite star in Stars())
        {
            star.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the stars of the victories the battle manager recorded; the caller repositions the
    /// grid after this.
    /// </summary>
    public void Show()
    {
        foreach (TagEnum victory in Main.GetInstance().battleMgr.GetVictoryMessages())
        {
            UISprite star = GetStar(victory);
            if (star != null)
            {
                star.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Plays the tweens of the shown stars from their start.
    /// </summary>
    public void Animate()
    {
        foreach (UISprite star in Stars())
        {
            if (!star.gameObject.activeSelf)
            {
                continue;
            }
            foreach (UITweener tween in star.GetComponents<UITweener>())
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
    }
}
