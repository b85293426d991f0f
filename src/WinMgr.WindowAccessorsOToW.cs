/*
 * Creates window controllers, HUDs and world-war map objects for the window manager on first
 * access and caches each one in its backing field so later reads return the same instance. Each
 * getter builds its object from a named prefab through GetOneFromPrefab, and many then add the
 * controller to m_registeredControllers and call Init once. A few getters also call Init again on
 * later reads when the controller reports that it is neither initialized nor initializing. The
 * world-war maps are parented through ParentWWMap instead of being registered. The rest of the
 * file covers spawning a reward effect, hiding chat windows that are no longer shown, and the
 * not-enough-crowns prompt callbacks.
 */
using UnityEngine;

public partial class WinMgr : MonoBehaviour {
	
	/// <summary>
	/// The setter only takes effect when both add buttons exist. If either reference is null, the
	/// assignment is dropped and the getter keeps returning the previous m_showAddButtons value.
	/// </summary>
	public bool ShowAddButtons {
		get { return m_showAddButtons; }
		set {
			// This check guards both the stored flag and the SetActive calls, so the flag never
			// goes out of step with buttons that are missing.
			if (addGemButton != null && addCitizenButton != null)
			{
				m_showAddButtons = value;
				if (m_showAddButtons)
				{
					addGemButton.SetActive(true);
					addCitizenButton.SetActive(true);
				}
				else
				{
		            addGemButton.SetActive(false);
		            addCitizenButton.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// This getter neither registers the controller nor calls Init. Any setup has to come from the
	/// component itself or from the caller.
	/// </summary>
	public ObjectViewWinController objectViewWin {
		get {
			// Unity overloads == for UnityEngine.Object, so a destroyed window also compares equal
			// to null here. The next read then builds a fresh instance from the prefab.
			if(m_objectViewWin == null) {
				m_objectViewWin = GetOneFromPrefab("ObjectViewWin", true, false).GetComponent<ObjectViewWinController>();
			}
			return m_objectViewWin;
		}	
	}	
	
    /// <summary>
    /// The new controller is registered before Init runs. Because the null check wraps both steps,
    /// Init runs once for each instance created here and is not repeated on later reads.
    /// </summary>
    public PickNameWinController	pickNameWin {
		get {			
			if(null == m_pickNameWin) {
				m_pickNameWin = GetOneFromPrefab("PickNameWin", true, false).GetComponent<PickNameWinController>();
				m_registeredControllers.Add(m_pickNameWin);
				m_pickNameWin.Init();
            }
            return m_pickNameWin;
        }	
    }

    public PlayerInfoWinController	playerInfoWin {
		get {			
			if(null == m_playerInfoWin) {
				m_playerInfoWin = GetOneFromPrefab("PlayerInfoWin", true, false).GetComponent<PlayerInfoWinController>();
				m_registeredControllers.Add(m_playerInfoWin);
				m_playerInfoWin.Init();
            }
            return m_playerInfoWin;
        }	
    }

    /// <summary>
    /// Same lazy pattern as the other windows. The property name is capitalized, but the backing
    /// field is m_profileWin.
    /// </summary>
    public ProfileWinController ProfileWin {
		get {			
			if(null == m_profileWin) {
				m_profileWin = GetOneFromPrefab("ProfileWin" , true, false).GetComponent<ProfileWinController>();
				m_registeredControllers.Add(m_profileWin);
				m_profileWin.Init();
            }
            return m_profileWin;
        }	
    }

	public CrownPurchaseWinController purchaseCrownWin {
		get {			
			if(null == m_purchaseCrownWin) {
				m_purchaseCrownWin = GetOneFromPrefab("CrownPurchaseWin", true, false).GetComponent<CrownPurchaseWinController>();
				m_registeredControllers.Add(m_purchaseCrownWin);
				m_purchaseCrownWin.Init();
            }
            return m_purchaseCrownWin;
        }	
    }

	/// <summary>
	/// Unlike most getters, this one can call Init again on an existing controller.
	/// </summary>
	public QuestWinController questWin {
		get {	
			if(null == m_questWin) {
				m_questWin = GetOneFromPrefab("QuestWin", true, false).GetComponent<QuestWinController>();
				m_registeredControllers.Add(m_questWin);
				m_questWin.Init();			
			} else if (!m_questWin.IsInitialized() && !m_questWin.IsInitializing())
			{
				m_questWin.Init();
			}
			return m_questWin;
		}	
	}

	/// <summary>
	/// The LevelBuilderWin prefab is registered but never given Init here, unlike the windows
	/// above.
	/// </summary>
	public RandomLevelBuilder randomLevelBuilderWin {
		get {
			if(null == m_randomLevelBuilderWin) {
				m_randomLevelBuilderWin = GetOneFromPrefab("LevelBuilderWin", true, false).GetComponent<RandomLevelBuilder>();
				m_registeredControllers.Add(m_randomLevelBuilderWin);
			}
			return m_randomLevelBuilderWin;
		}
	}

    public ReplayHudController replayHud
    {
        get
        {
            if (null == m_replayHud)
            {
                m_replayHud = GetOneFromPrefab("ReplayHud", true, false).GetComponent<ReplayHudController>();
                m_registeredControllers.Add(m_replayHud);
                m_replayHud.Init();
            }
            else if (!m_replayHud.IsInitialized() && !m_replayHud.IsInitializing())
            {
                m_replayHud.Init();
            }
            return m_replayHud;
        }
    }

    /// <summary>
    /// The controller is registered but Init is not called, so any setup must happen elsewhere
    /// before use.
    /// </summary>
    public ReplayResultWinController replayResultWin
    {
        get
        {
            if (null == m_replayResultWin)
            {
                m_replayResultWin = GetOneFromPrefab("ReplayResultWin", true, false).GetComponent<ReplayResultWinController>();
                m_registeredControllers.Add(m_replayResultWin);
            }
            return m_replayResultWin;
        }
    }

    public ReplaysWinController replaysWin
    {
        get
        {
            if (null == m_replaysWin)
            {
                m_replaysWin = GetOneFromPrefab("ReplaysWin", true, false).GetComponent<ReplaysWinController>();
                m_registeredControllers.Add(m_replaysWin);
                m_replaysWin.Init();
            }
            return m_replaysWin;
        }
    }

	public ResearchCompleteWinController researchCompleteWin {
		get {	
			if(null == m_researchCompleteWin) {
				m_researchCompleteWin = GetOneFromPrefab("ResearchCompleteWin", true, false).GetComponent<ResearchCompleteWinController>();
				m_registeredControllers.Add(m_researchCompleteWin);
				m_researchCompleteWin.Init();			
			}
			return m_researchCompleteWin;
		}	
	}

	public ResearchWinController researchWin {
		get {	
			if(null == m_researchWin) {
				m_researchWin = GetOneFromPrefab("ResearchWin", true, false).GetComponent<ResearchWinController>();
				m_registeredControllers.Add(m_researchWin);
				m_researchWin.Init();			
			}
			return m_researchWin;
		}	
	}

	public ResourcePurchaseWinController resourcePurchaseWin {
		get {	
			if(null == m_resourcePurchaseWin) {
				m_resourcePurchaseWin = GetOneFromPrefab("ResourcePurchaseWin", true, false).GetComponent<ResourcePurchaseWinController>();
				m_registeredControllers.Add(m_resourcePurchaseWin);
				m_resourcePurchaseWin.Init();			
			}
			return m_resourcePurchaseWin;
		}	
	}

	/// <summary>
	/// Lazy creation with registration and a single Init, as in the other windows in this file.
	/// </summary>
	public RetrainArmyWinController RetrainArmyWin {
		get {
			if(null == m_retrainArmyWin) {
				m_retrainArmyWin = GetOneFromPrefab("RetrainArmyWin", true, false).GetComponent<RetrainArmyWinController>();
				m_registeredControllers.Add(m_retrainArmyWin);
				m_retrainArmyWin.Init();
			}
			return m_retrainArmyWin;
		}
	}

	/// <summary>
	/// The settings window is registered without an Init call.
	/// </summary>
	public SettingsWinController settingsWin {
		get {
			if(null == m_settingsWin) {
				m_settingsWin = GetOneFromPrefab("SettingsWin", true, false).GetComponent<SettingsWinController>();
				m_registeredControllers.Add(m_settingsWin);
			}
			return m_settingsWin;
		}
	}

	public SpecialDealWinController specialDealWin {
		get {	
			if(null == m_specialDealWin) {
				m_specialDealWin = GetOneFromPrefab("SpecialDealWin", true, false).GetComponent<SpecialDealWinController>();
				m_registeredControllers.Add(m_specialDealWin);
				m_specialDealWin.Init();			
			}
			return m_specialDealWin;
		}	
	}

    /// <summary>
    /// The four talking-heads getters share one controller type but keep separate cached instances
    /// built from different prefabs. None of them call Init.
    /// </summary>
    public TalkingHeadsController talkingHeadsFlipWin
    {
        get
        {
            if (null == m_talkingHeadsFlipWin)
            {
                m_talkingHeadsFlipWin = GetOneFromPrefab("TalkingHeadWinFlip", true, false).GetComponent<TalkingHeadsController>();
                m_registeredControllers.Add(m_talkingHeadsFlipWin);
            }
            return m_talkingHeadsFlipWin;
        }
    }

    public TalkingHeadsController talkingHeadsHelmetFlipWin
    {
        get
        {
            if (null == m_talkingHeadsHelmetFlipWin)
            {
                // The helmet variants load the WW_ prefixed prefabs, while the plain variants load
                // the unprefixed names.
                m_talkingHeadsHelmetFlipWin = GetOneFromPrefab("WW_TalkingHeadWinFlip", true, false).GetComponent<TalkingHeadsController>();
                m_registeredControllers.Add(m_talkingHeadsHelmetFlipWin);
            }
            return m_talkingHeadsHelmetFlipWin;
        }
    }

    public TalkingHeadsController talkingHeadsHelmetWin
    {
        get
        {
            if (null == m_talkingHeadsHelmetWin)
            {
                m_talkingHeadsHelmetWin = GetOneFromPrefab("WW_TalkingHeadWin", true, false).GetComponent<TalkingHeadsController>();
                m_registeredControllers.Add(m_talkingHeadsHelmetWin);
            }
            return m_talkingHeadsHelmetWin;
        }
    }

    public TalkingHeadsController talkingHeadsWin
    {
        get
        {
            if (null == m_talkingHeadsWin)
            {
                m_talkingHeadsWin = GetOneFromPrefab("TalkingHeadWin", true, false).GetComponent<TalkingHeadsController>();
                m_registeredControllers.Add(m_talkingHeadsWin);
            }
            return m_talkingHeadsWin;
        }
    }

    /// <summary>
    /// A bare GameObject is returned and is not added to either registry.
    /// </summary>
    public GameObject terminalWin
    {
        get
        {
            if (null == m_terminalWin)
            {
                m_terminalWin = GetOneFromPrefab("TerminalWin", true, false);
            }
            return m_terminalWin;
        }
    }

	public TollCollectorWinController tollCollectorWin {
		get {	
			if(null == m_tollCollectorWin) {
				m_tollCollectorWin = GetOneFromPrefab("TollCollectorWin", true, false).GetComponent<TollCollectorWinController>();
				m_registeredControllers.Add(m_tollCollectorWin);
				m_tollCollectorWin.Init();			
			}
			return m_tollCollectorWin;
		}	
	}

	public TrainGeneralWinController trainGeneralWin {
		get {	
			if(null == m_trainGeneralWin) {
				m_trainGeneralWin = GetOneFromPrefab("TrainGeneralsWin", true, false).GetComponent<TrainGeneralWinController>();
				m_registeredControllers.Add(m_trainGeneralWin);
				m_trainGeneralWin.Init();			
			}
			return m_trainGeneralWin;
		}	
	}

	public TrainNavWinController trainNavWin {
		get {			
			if(null == m_trainNavWin) {
				m_trainNavWin = GetOneFromPrefab("TrainNavWin", true, false).GetComponent<TrainNavWinController>();
				m_registeredControllers.Add(m_trainNavWin);
				m_trainNavWin.Init();
			}
			return m_trainNavWin;
		}	
	}

	public TrainSpellsWinController trainSpellsWin {
		get {	
			if(null == m_trainSpellsWin) {
				m_trainSpellsWin = GetOneFromPrefab("TrainSpellsWin", true, false).GetComponent<TrainSpellsWinController>();
				m_registeredControllers.Add(m_trainSpellsWin);
				m_trainSpellsWin.Init();			
			} else if (!m_trainSpellsWin.IsInitialized() && !m_trainSpellsWin.IsInitializing())
			{
				m_trainSpellsWin.Init();
			}
			return m_trainSpellsWin;
		}	
	}

	public TrainTroopsWinController trainTroopsWin {
		get {	
			if(null == m_trainTroopsWin) {
				m_trainTroopsWin = GetOneFromPrefab("TrainTroopsWin", true, false).GetComponent<TrainTroopsWinController>();
				m_registeredControllers.Add(m_trainTroopsWin);
				m_trainTroopsWin.Init();			
			} else if (!m_trainTroopsWin.IsInitialized() && !m_trainTroopsWin.IsInitializing())
			{
				m_trainTroopsWin.Init();
			}
			return m_trainTroopsWin;
		}	
	}

	/// <summary>
	/// Static callers reach the singleton through GetInstance, so the first static read also
	/// triggers the lazy creation in uiPrefabs.
	/// </summary>
	public static UIPrefabFactory uiPrefabFactory {
		get {
			return GetInstance().uiPrefabs;
		}
	}

	/// <summary>
	/// The prefab factory is registered like a window controller but gets no Init call.
	/// </summary>
	public UIPrefabFactory uiPrefabs {
		get	{
			if (null == m_uiPrefabs) {
				m_uiPrefabs = GetOneFromPrefab("UIPrefabs", true, false).GetComponent<UIPrefabFactory>();
				m_registeredControllers.Add(m_uiPrefabs);
			}
			
			return m_uiPrefabs;
		}
	}

	public UnitTestWinController unitTestWin {
		get {	
			if(null == m_unitTestWin) {
				m_unitTestWin = GetOneFromPrefab("UnitTestWin", true, false).GetComponent<UnitTestWinController>();
				m_registeredControllers.Add(m_unitTestWin);
				m_unitTestWin.Init();			
			}
			return m_unitTestWin;	
		}
	}

	public UpgradeWinController upgradeWin {
		get {	
			if(null == m_upgradeWin) {
				m_upgradeWin = GetOneFromPrefab("UpgradeWin", true, false).GetComponent<UpgradeWinController>();
				m_registeredControllers.Add(m_upgradeWin);
				m_upgradeWin.Init();			
			}
			return m_upgradeWin;
		}	
	}

	public UseWinController useWin {
		get {	
			if(null == m_useWin) {
				m_useWin = GetOneFromPrefab("UseWin", true, false).GetComponent<UseWinController>();
				m_registeredControllers.Add(m_useWin);
				m_useWin.Init();			
			}
			return m_useWin;
		}	
	}

	public VaultWinController vaultWin {
		get {	
			if(null == m_vaultWin) {
				m_vaultWin = GetOneFromPrefab("VaultWin", true, false).GetComponent<VaultWinController>();
				m_registeredControllers.Add(m_vaultWin);
				m_vaultWin.Init();			
			}
			return m_vaultWin;
		}	
	}

    public WonderReplaceWinController WonderReplaceWin
    {
        get
        {
            if (null == m_wonderReplaceWin)
            {
                m_wonderReplaceWin = GetOneFromPrefab("WonderReplaceWin", true, false).GetComponent<WonderReplaceWinController>();
                m_registeredControllers.Add(m_wonderReplaceWin);
                m_wonderReplaceWin.Init();
            }
            return m_wonderReplaceWin;
        }
    }

    /// <summary>
    /// This object goes into m_registeredWindows rather than m_registeredControllers, because it is
    /// kept as a GameObject and not as a controller.
    /// </summary>
    public GameObject wonderSelectWin
    {
        get
        {
            if (m_wonderSelectWin == null)
            {
                m_wonderSelectWin = GetOneFromPrefab("WonderSelectWin", true, false);
                m_registeredWindows.Add(m_wonderSelectWin);
            }

            return m_wonderSelectWin;
        }
    }

	/// <summary>
	/// The trailing space after the closing brace aside, this getter registers without calling
	/// Init.
	/// </summary>
	public WorldEditorWinController worldEditorWin {
		get {	
			if(null == m_worldEditorWin) {
				m_worldEditorWin = GetOneFromPrefab("WorldEditorWin", true, false).GetComponent<WorldEditorWinController>();
				m_registeredControllers.Add(m_worldEditorWin);
			} 
			return m_worldEditorWin;
		}	
	}

	public WorldWarChooseParticipantsWinController worldWarChooseParticipants {
		get {	
			if(null == m_worldWarChooseParticipants) {
				m_worldWarChooseParticipants = GetOneFromPrefab("WorldWarChooseParticipantsWin", true, false).GetComponent<WorldWarChooseParticipantsWinController>();
				m_registeredControllers.Add(m_worldWarChooseParticipants);
				m_worldWarChooseParticipants.Init();			
			}
			return m_worldWarChooseParticipants;
		}	
	}

	public WorldWarDonateTroopsWinController worldWarDonateTroopsWin {
		get {	
			if(null == m_worldWarDonateTroopsWin) {
				m_worldWarDonateTroopsWin = GetOneFromPrefab("WorldWarDonateTroopsWin", true, false).GetComponent<WorldWarDonateTroopsWinController>();
				m_registeredControllers.Add(m_worldWarDonateTroopsWin);
				m_worldWarDonateTroopsWin.Init();			
			}
			return m_worldWarDonateTroopsWin;
		}	
	}

	public WorldWarHudController worldWarHud {
		get {	
			if(null == m_worldWarHud) {
				m_worldWarHud = GetOneFromPrefab("WorldWarHud", true, false).GetComponent<WorldWarHudController>();
				m_registeredControllers.Add(m_worldWarHud);
				m_worldWarHud.Init();			
			}
			return m_worldWarHud;
		}	
	}

	public WorldWarInfoController worldWarInfo {
		get {	
			if(null == m_worldWarInfo) {
				m_worldWarInfo = GetOneFromPrefab("WorldWarInfo", true, false).GetComponent<WorldWarInfoController>();
				m_registeredControllers.Add(m_worldWarInfo);
				m_worldWarInfo.Init();			
			}
			return m_worldWarInfo;
		}	
	}

	/// <summary>
	/// Each map getter passes false as the second argument to GetOneFromPrefab, where the windows
	/// pass true. It then hands the new object to ParentWWMap instead of registering it.
	/// </summary>
	public GameObject worldWarMap100 {
		get {
			if(m_worldWarMap100 == null)
			{
				m_worldWarMap100 = GetOneFromPrefab("WorldWar_Map_100",false,false);
				ParentWWMap(m_worldWarMap100);
			}
			
			return m_worldWarMap100;
		}
	}
	
	public GameObject worldWarMap24 {
		get {
			if(m_worldWarMap24 == null)
			{
				m_worldWarMap24 = GetOneFromPrefab("WorldWar_Map_24",false,false);
				ParentWWMap(m_worldWarMap24);
			}
			
			return m_worldWarMap24;
		}
	}
	
	public GameObject worldWarMap50 {
		get {
			if(m_worldWarMap50 == null)
			{
				// The fifty-slot map uses the prefab named WorldWar_Map with no size suffix,
				// unlike the 24 and 100 versions.
				m_worldWarMap50 = GetOneFromPrefab("WorldWar_Map",false,false);
				ParentWWMap(m_worldWarMap50);
			}
			
			return m_worldWarMap50;
		}
	}

	public WorldWarPlansWinController worldWarPlansWin {
		get {	
			if(null == m_worldWarPlansWin) {
				m_worldWarPlansWin = GetOneFromPrefab("WorldWarPlansWin", true, false).GetComponent<WorldWarPlansWinController>();
				m_registeredControllers.Add(m_worldWarPlansWin);
				m_worldWarPlansWin.Init();			
			}
			return m_worldWarPlansWin;
		}	
	}

	public WorldWarPostScreenController worldWarPostScreen {
		get {	
			if(null == m_worldWarPostScreen) {
				m_worldWarPostScreen = GetOneFromPrefab("WorldWarPostScreen", true, false).GetComponent<WorldWarPostScreenController>();
				m_registeredControllers.Add(m_worldWarPostScreen);
				m_worldWarPostScreen.Init();			
			}
			return m_worldWarPostScreen;
		}	
	}

	public WorldWarReportController worldWarReport {
		get {	
			if(null == m_worldWarReport) {
				m_worldWarReport = GetOneFromPrefab("WorldWarReport", true, false).GetComponent<WorldWarReportController>();
				m_registeredControllers.Add(m_worldWarReport);
				m_worldWarReport.Init();			
			}
			return m_worldWarReport;
		}	
	}

	/// <summary>
	/// This window is created with false as the second argument, like the maps. After Init, it
	/// fills the static dotInfoPool with copies of its dotInfo object.
	/// </summary>
	public WorldWarWinController worldWarWin {
		get {	
			if(null == m_worldWarWin) {
				m_worldWarWin = GetOneFromPrefab("WorldWarWin", false, false).GetComponent<WorldWarWinController>();
				m_registeredControllers.Add(m_worldWarWin);
				m_worldWarWin.Init();
				// The map type is read from the world-war manager only when the window is first
				// created. The pool size therefore follows the map in effect at that moment and is
				// not adjusted on later reads.
				switch(Main.GetInstance().worldWarMgr.GetMap())
				{
				// For example, with WorldWarMap.TWENTY the loop runs for i = 0 to 23, pushing 24
				// copies. FIFTY pushes 50, and any other value falls to default and pushes 100.
				case WorldWarMap.TWENTY:
					for(int i = 0; i < 24; i++)
					{
						// Because dotInfoPool is static, each time this window is recreated, a new
						// batch is pushed on top of whatever the pool already holds.
						WorldWarWinController.dotInfoPool.Push(UnityEngine.Object.Instantiate(m_worldWarWin.dotInfo) as GameObject);
					}
					break;
				case WorldWarMap.FIFTY:
					for(int i = 0; i < 50; i++)
					{
						WorldWarWinController.dotInfoPool.Push(UnityEngine.Object.Instantiate(m_worldWarWin.dotInfo) as GameObject);
					}
					break;
				default:
					for(int i = 0; i < 100; i++)
					{
						WorldWarWinController.dotInfoPool.Push(UnityEngine.Object.Instantiate(m_worldWarWin.dotInfo) as GameObject);
					}
					break;
				}
			}
			return m_worldWarWin;
		}	
	}

    #region Object prefab factory
	/// <summary>
	/// Loads the RewardEffect prefab, spawns an instance through the effect factory and places it
	/// under the UI root at the first point of path. It then hands the whole path and the object to
	/// RewardEffectController.Init. Path must contain at least one element, or reading path[0]
	/// throws.
	/// </summary>
	public void GetEffectObj(Vector3[] path)
	{
		GameObject prefab = UIAssetMgr.LoadPrefab("RewardEffect",false);
		GameObject effectObj = GameObjectFactory.GetOneFromEffectPrefab(prefab);
		// The UI root is taken from the singleton through GetInstance rather than from this
		// instance.
		Util.Parent(effectObj, GetInstance().UIRoot);
		effectObj.transform.position = path[0];
		// The object is hidden before Init is called.
		effectObj.SetActive(false);

		// The spawned object is renamed to the prefab's name so that it matches the asset it came
		// from.
		effectObj.name = prefab.name;
		effectObj.GetComponent<RewardEffectController>().Init(path,effectObj);
	}

    #endregion
    /// <summary>
    /// Hiding is deferred by half a second. DespawnChatWin reads isChatShown again when the timer
    /// fires, so a chat reopened within that delay stays active.
    /// </summary>
    private void StartChatWinDespawnTimer()
    {
        Util.WaitSeconds(0.5f, DespawnChatWin);
    }

	private void DespawnChatWin()
    {
		// The window is only deactivated, not destroyed, so m_chatWin stays cached for reuse.
		if(m_chatWin!= null && !isChatShown)
        {
            m_chatWin.gameObject.SetActive(false);
		}
	}

	private void DespawnFriendChatWin()
    {
		// This is the same rule as DespawnChatWin, applied to the friend chat and its
		// isFriendChatShown flag.
		if(m_friendChatWin != null && !isFriendChatShown)
        {
            m_friendChatWin.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// The "no" choice only records an analytics step.
    /// </summary>
    private static void NotEnoughCrownHelperNo()
    {
        Analytics.GetEvent<PaymentEvent>(null).Step("click_not_enough_crowns_no");
		//nothing to really do here...
	}

	/// <summary>
	/// After logging the analytics step, NotEnoughCrownHelper carries on the purchase flow.
	/// </summary>
	private void NotEnoughCrownHelperYes()
    {
        Analytics.GetEvent<PaymentEvent>(null).Step("click_not_enough_crowns_yes");
        NotEnoughCrownHelper();
	}

	/// <summary>
	/// The map variant applies the same checks as DespawnChatWin, deactivating the chat only when
	/// it exists and is not marked as shown.
	/// </summary>
	private void DespawnChatWin_Map()
    {
		if(m_chatWin!= null && !isChatShown)
        {
			m_chatWin.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// This matches DespawnFriendChatWin: the friend chat is hidden only when the window exists and
	/// isFriendChatShown is false.
	/// </summary>
	private void DespawnFriendChatWin_Map()
    {
		if(m_friendChatWin != null && !isFriendChatShown)
        {
			m_friendChatWin.gameObject.SetActive(false);
		}
	}
}
