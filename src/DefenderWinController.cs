/*
 * Shows the defender panel of a battle: the defender's name, nation, age, level and clan, the
 * trade goods on offer, and food, gold and oil amounts read from BattleMgr. Init stores the
 * BattleMgr and sets fixed captions, and GatherStartingInfo fills the static fields and resets the
 * displayed amounts. After that, each FixedUpdate step moves each label a fraction of the way
 * toward the manager's current value, so changes count up or down over several steps. Init must
 * run before the other methods, since they all read m_stats.
 */
using UnityEngine;


public class DefenderWinController : MonoBehaviour
{
    public GameObject     foodContainer; 
    public GameObject     goldContainer;
    public UILabel        currentGoldLabel;
    public UILabel        currentFoodLabel;
    public GameObject     oilContainer;
    public GameObject     trophiesContainer;
    public UILabel        currentOilLabel;
    public UILabel        availableLootLabel;
    public UILabel        nameLabel;
    public UILabel        nationLabel;
    public UILabel        levelLabel;     
    public UILabel        clanLabel;
    public UISprite       clanSprite; 
    public GameObject     availableTradeGoodsWin;   // attacker could steal some trade goods
    public UILabel        availableTradeGoodsTitle; // availabled trade goods title label
    public UIGrid         rareItemsGrid;
    /// <summary>
    /// Template object that is cloned under rareItemsGrid once for each trade good.
    /// </summary>
    public GameObject     rareItemsSlot;

    BattleMgr            m_stats;
    /// <summary>
    /// These three hold the amounts currently shown, which can lag behind BattleMgr while they
    /// animate.
    /// </summary>
    int                  m_currentFood;
    int                  m_currentGold;
    int                  m_currentOil;  
    /// <summary>
    /// Multiplied by Time.deltaTime to give the Lerp fraction for each step.
    /// </summary>
    float  interpolationValue = 10.0f;


    /// <summary>
    /// TagEnum.DEFAULT is skipped, so it never produces a slot.
    /// </summary>
    void CreateTradeGoodSlot(TagEnum collectible)
    {
        if (collectible != TagEnum.DEFAULT)
        {
            GameObject slot = NGUITools.AddChild(rareItemsGrid.gameObject , rareItemsSlot);
            slot.SetActive(true);
            NGUITools.SetActive(slot, true);                      

            GameObject sprite = slot.transform.FindChild("ItemSprite").gameObject;
            sprite.SetActive(true);

            // The icon name is the enum name with a prefix, so a value named X looks up
            // "icon_action_X".
            sprite.GetComponent<UISprite>().SetUISpriteNameUsingXmlId("icon_action_" + collectible.ToString(), false);
            WinMgr.MakePixelPerfectTimesPercent(sprite.GetComponent<UISprite>(),1);
        }  
    }
    
    void FixedUpdate()
    {
        UpdateResources();
    }
    
    /// <summary>
    /// Builds the nation line as "Nation - AgeName", or only the age name when the nation is
    /// DEFAULT.
    /// </summary>
    public void GatherStartingInfo()
    {
        TagEnum defenderNation = m_stats.GetDefenderModel().GetNation();
        int     defenderAge    = m_stats.GetDefenderModel().GetAge();
        string nationLabelText = string.Empty;

        if (defenderNation != TagEnum.DEFAULT)
        {
            nationLabelText = NationConfig.Get(defenderNation).GetDisplayName() + " - ";
        }
        nationLabelText += Age.GetAgeName(defenderAge);
        nationLabel.text = nationLabelText;

        // -1 makes the first UpdateResources see every non-negative amount as changed, so the
        // labels count up from -1.
        m_currentFood = -1;
        m_currentGold = -1;
        m_currentOil  = -1;
   
        if (GlobalVars.STOREHOUSE_ENABLED && m_stats.GetAvailableTradeGoods().Count > 0)
        {
            availableTradeGoodsWin.SetActive(true);

            // Old slots are cleared first, so calling this again does not duplicate icons.
            Util.DestroyChildren(rareItemsGrid.gameObject, true);

            foreach (TagEnum collectible in m_stats.GetAvailableTradeGoods())
            {
                CreateTradeGoodSlot(collectible);    // create slot
            }
            // Asks the grid to lay out the newly added slots.
            rareItemsGrid.repositionNow = true;
        }
        else
        {
            availableTradeGoodsWin.SetActive(false);
        }   

        UpdateUI();    
    }        
    
    /// <summary>
    /// Only stores the manager and sets the localized captions; the rest is filled by
    /// GatherStartingInfo.
    /// </summary>
    public void Init(BattleMgr stats)
    {
        m_stats = stats;      

        availableLootLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_available_loot_label");
        availableTradeGoodsTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("battle_available_trade_goods");
    }                   

    void UpdateFoodInfo(int targetFood)
    {
        // Mathf.Lerp clamps its fraction to 0..1; inside FixedUpdate, Unity's deltaTime is the
        // fixed step, so 0.02 gives 0.2. From -1 toward 1000, this gives -1 + 0.2 * 1001 = 199.2,
        // shown as 199.
        float t = Mathf.Lerp(m_currentFood, targetFood, interpolationValue * Time.deltaTime);
        int nextFood = Mathf.RoundToInt(t);
        // Near the target, the rounded step stops moving, for example 998 toward 1000 gives 998.4,
        // which rounds to 998. Snapping to the target here keeps the value from stalling two
        // short.
        m_currentFood = (nextFood == m_currentFood) ? targetFood : nextFood;

        currentFoodLabel.text = NumericFormatter.ToDelimitedString(m_currentFood);
    }
    
    void UpdateGoldInfo(int targetGold)
    {
        float t = Mathf.Lerp(m_currentGold, targetGold, interpolationValue * Time.deltaTime);
        int nextGold = Mathf.RoundToInt(t);
        m_currentGold = (nextGold == m_currentGold) ? targetGold : nextGold;

        currentGoldLabel.text = NumericFormatter.ToDelimitedString(m_currentGold);
    }

    void UpdateOilInfo(int targetOil)
    {   
        // While oil is hidden, m_currentOil is left as it is, so this method is entered on every
        // step. The activeSelf checks make each layout move happen only once per switch.
        if (!Util.ShouldShowOil())
        {   
            if (oilContainer.activeSelf)
            {
                oilContainer.SetActive(false);
                Vector3 newPosition3 = trophiesContainer.transform.localPosition;
                // Each of the two branches sets fixed y positions for the trophies and trade-goods
                // blocks to go with the oil row being hidden or shown.
                newPosition3.y = -181.052f; 
                trophiesContainer.transform.localPosition = newPosition3;
                Vector3 newPosition4 = availableTradeGoodsWin.transform.localPosition;
                newPosition4.y = -575.0f; 
                availableTradeGoodsWin.transform.localPosition = newPosition4;
            }
        }   
        else
        {   
            if (!oilContainer.activeSelf)
            {
                oilContainer.SetActive(true);
                Vector3 newPosition5 = trophiesContainer.transform.localPosition;
                newPosition5.y = -277.3045f; 
                trophiesContainer.transform.localPosition = newPosition5;
                Vector3 newPosition6 = availableTradeGoodsWin.transform.localPosition;
                newPosition6.y = -741.7789f; 
                availableTradeGoodsWin.transform.localPosition = newPosition6;
            }

            // update window statistics
            float t           =  Mathf.Lerp(m_currentOil, targetOil, interpolationValue * Time.deltaTime);
            int nextOil       = Mathf.RoundToInt(t);
            // Same lerp-and-snap step as for food and gold.
            m_currentOil      = (nextOil == m_currentOil) ? targetOil : nextOil;
            currentOilLabel.text = NumericFormatter.ToDelimitedString(m_currentOil);
        }
    }
    
    public void Update()
    {
		// debug keys that add test resources
		if (UnityEngine.Input.GetKeyDown(KeyCode.Insert))
		{
			// Each key press asks BattleMgr for test gold (Insert) or test food (Home); the labels
			// then animate to the new amount through UpdateResources.
			m_stats.GetTestResource(TagEnum.GOLD);
		}
		if (UnityEngine.Input.GetKeyDown(KeyCode.Home))
		{
			m_stats.GetTestResource(TagEnum.FOOD);
		}
    }

    public void UpdateResources()
    {   
        int foodIn = m_stats.GetResource(TagEnum.FOOD);   
        int goldIn = m_stats.GetResource(TagEnum.GOLD); 
        int oilIn  = m_stats.GetResource(TagEnum.OIL); 
        
        // Each label is touched only when BattleMgr's value differs from the one shown.
        if (foodIn != m_currentFood) UpdateFoodInfo(foodIn);
        if (goldIn != m_currentGold) UpdateGoldInfo(goldIn);
        if (oilIn  != m_currentOil)  UpdateOilInfo(oilIn);
    }

    public void UpdateUI()
    {
        if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Single_Player)
            nameLabel.text = Util.TotallyUnEscape(m_stats.GetName());
        else
        {
            if (GlobalVars.isShipBuild)
            {
                // In ship builds, only the unescaped name follows the league icon. Other builds
                // also append the player id in parentheses.
                nameLabel.text = m_stats.GetDefenderModel().GetLeagueIcon() + " " + string.Format ("{0}", Util.TotallyUnEscape(m_stats.GetDefenderModel().id.name));
            }
            else
            {
                nameLabel.text = m_stats.GetDefenderModel().GetLeagueIcon() + " " + string.Format ("{0} ( {1} )", Util.TotallyUnEscape(m_stats.GetDefenderModel().id.name), m_stats.GetDefenderModel().id.id);
            }
        }

        // Appends the literal suffix "bot" only when both flags are set.
        if(PackageConfig.instance.showRobort && GlobalVars.jalrerexPlayer)
        {
            nameLabel.text += "bot";
        }

        levelLabel.text = m_stats.GetDefenderModel().GetLevel().ToString();

        // Clan crest and name are shown only in multiplayer attack and Visit states; otherwise the
        // label is emptied and the sprite hidden.
        if (Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Multi_Player
            || Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Visit)
        {
            clanLabel.text = m_stats.GetDefenderModel().GetAllianceCrestIcon() +  Util.TotallyUnEscape(m_stats.GetDefenderModel().GetAllianceName());
            clanSprite.gameObject.SetActive(true);
        }
        else
        {
            clanLabel.text = string.Empty;
            clanSprite.gameObject.SetActive(false);
        }


        foodContainer.SetActive(true);   
        goldContainer.SetActive(true);
        bool IsWorldWar = Main.GetInstance().battleMgr.IsWorldWar();
        // Trophies appear only in multiplayer attack, and not when BattleMgr reports a world war.
        trophiesContainer.SetActive(Main.GetInstance().GetCurrentPlayState() == Main.GamePlayState.Attack_Multi_Player && !IsWorldWar);     
        availableLootLabel.gameObject.SetActive(true);
    }
}
