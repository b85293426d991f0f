/*
 * Lazily creates and caches the game's UI windows on first read. Each accessor checks its backing
 * field; if empty, it instantiates a prefab by name through GetOneFromPrefab and stores the
 * result. Controller-typed windows go into m_registeredControllers, while plain GameObject windows
 * go into m_registeredWindows. Many accessors then call Init, and later reads return the cached
 * instance. A few accessors also re-run Init on a cached controller that is neither initialized
 * nor initializing, some only hand back a field that is set elsewhere, and marketWin updates
 * Main's market tab on every read before its cache check.
 */
using System;
using UnityEngine;

public partial class WinMgr : MonoBehaviour
{
    public BattlePrepWinController battlePrep
    {
        get
        {
            // Unity overloads == for UnityEngine.Object, so this is also true after the cached
            // window has been destroyed, and the next read builds a fresh one from the prefab.
            if (m_battlePrep == null)
            {
                m_battlePrep = GetOneFromPrefab("BattlePrepWin").GetComponent<BattlePrepWinController>();
                // The controller is added to the list before Init runs, so it is already
                // registered while its own initialisation executes.
                m_registeredControllers.Add(m_battlePrep);
                m_battlePrep.Init();
            }
            return m_battlePrep;
        }
    }

    public GameObject battleReplayWin
    {
        get
        {
            if (m_battleReplayWin == null)
            {
                // A bare GameObject accessor: no component is fetched and no Init is called; the
                // object goes into the window list instead of the controller list.
                m_battleReplayWin = GetOneFromPrefab("BattleReplayWin");
                m_registeredWindows.Add(m_battleReplayWin);
            }
            return m_battleReplayWin;
        }
    }

    public GameObject battleResultWin
    {
        get
        {
            if (m_battleResultWin == null)
            {
                // The same creation path as battleReplayWin, with only the prefab name and backing
                // field changed.
                m_battleResultWin = GetOneFromPrefab("BattleResultWin");
                m_registeredWindows.Add(m_battleResultWin);
            }
            return m_battleResultWin;
        }
    }

    public BattleWinController battleWin
    {
        get
        {
            if (m_battleWin == null)
            {
                // On first creation the controller is registered and then initialised.
                m_battleWin = GetOneFromPrefab("BattleWin").GetComponent<BattleWinController>();
                m_registeredControllers.Add(m_battleWin);
                m_battleWin.Init();
            }
            else if (!m_battleWin.IsInitialized() && !m_battleWin.IsInitializing())
            {
                // A cached controller that reports neither initialized nor in progress gets Init
                // again. A read therefore never returns it uninitialised, and a read during a
                // running Init does not start a second one.
                m_battleWin.Init();
            }
            return m_battleWin;
        }
    }

    public ChatWinController chatWin
    {
        get
        {
            if (m_chatWin == null)
            {
                // No Init is called here; the controller is returned in whatever state the prefab
                // gives it.
                m_chatWin = GetOneFromPrefab("ChatWin").GetComponent<ChatWinController>();
                m_registeredControllers.Add(m_chatWin);
            }
            return m_chatWin;
        }
    }

    public FriendChatWinController friendChatWin
    {
        get
        {
            if (m_friendChatWin == null)
            {
                // The same pattern as chatWin, but with its own prefab and field, so the two chat
                // windows are separate instances.
                m_friendChatWin = GetOneFromPrefab("FriendChatWin").GetComponent<FriendChatWinController>();
                m_registeredControllers.Add(m_friendChatWin);
            }
            return m_friendChatWin;
        }
    }

    public ChatSettingWinController chatSettingWin
    {
        get
        {
            if (m_chatSettingWin == null)
            {
                // This accessor registers the controller before running Init, as battlePrep does.
                m_chatSettingWin = GetOneFromPrefab("ChatSettingWin").GetComponent<ChatSettingWinController>();
                m_registeredControllers.Add(m_chatSettingWin);
                m_chatSettingWin.Init();
            }
            return m_chatSettingWin;
        }
    }

    public ClanInfoWinController clanInfoWin
    {
        get
        {
            if (m_clanInfoWin == null)
            {
                // Created, registered and initialised only once; there is no re-init branch, so a
                // cached instance is returned as it is.
                m_clanInfoWin = GetOneFromPrefab("ClanInfoWin").GetComponent<ClanInfoWinController>();
                m_registeredControllers.Add(m_clanInfoWin);
                m_clanInfoWin.Init();
            }
            return m_clanInfoWin;
        }
    }

    public CollectionsWinController collectionsWin
    {
        get
        {
            if (m_collectionsWin == null)
            {
                // The same single-creation path as clanInfoWin.
                m_collectionsWin = GetOneFromPrefab("CollectionsWin").GetComponent<CollectionsWinController>();
                m_registeredControllers.Add(m_collectionsWin);
                m_collectionsWin.Init();
            }
            return m_collectionsWin;
        }
    }

    public CombatSelectWinController combatSelectWin
    {
        get
        {
            if (m_combatSelectWin == null)
            {
                // The combat select controller comes from the "CampaignWin" prefab.
                m_combatSelectWin = GetOneFromPrefab("CampaignWin").GetComponent<CombatSelectWinController>();
                m_registeredControllers.Add(m_combatSelectWin);
                // Campaign data is loaded after registration and before Init, and only on first
                // creation. The re-init branch below calls Init without reloading the campaign.
                Main.GetInstance().campaignMgr.LoadCampaign();
                m_combatSelectWin.Init();
            }
            else if (!m_combatSelectWin.IsInitialized() && !m_combatSelectWin.IsInitializing())
            {
                // Handles the same re-init case as battleWin, for a cached controller that is
                // neither initialized nor initializing.
                m_combatSelectWin.Init();
            }
            return m_combatSelectWin;
        }
    }

    public CombatTestArmyConfigWinController combatTestArmyConfigWin
    {
        get
        {
            // Nothing here creates this window; the getter returns whatever the field holds, which
            // can be null if nothing else assigned it.
            return m_combatTestArmyConfigWin;
        }
    }

    public CombatTestWinController combatTestWin
    {
        get
        {
            // This getter only returns the field and never instantiates a window.
            return m_combatTestWin;
        }
    }

    public CombatTestDeployTroopWinController combatTestDeployTroopWin
    {
        get
        {
            // This getter also only returns the field, with no creation or registration.
            return m_combatTestDeployTroopWin;
        }
    }

    public ComingSoonAgeWinController comingSoonAgeWin
    {
        get
        {
            if (m_comingSoonAgeWin == null)
            {
                // The prefab name differs from the property name.
                m_comingSoonAgeWin = GetOneFromPrefab("AgeComingSoonWin").GetComponent<ComingSoonAgeWinController>();
                // Init runs before registration here, the reverse of the order most other
                // accessors use.
                m_comingSoonAgeWin.Init();
                m_registeredControllers.Add(m_comingSoonAgeWin);
            }
            return m_comingSoonAgeWin;
        }
    }

    public PopupWinController confirmWin
    {
        get
        {
            if (m_confirmWin == null)
            {
                // This popup loads the "OkConfirmWin" prefab. Several other accessors below share
                // the PopupWinController type but each has its own prefab and field.
                m_confirmWin = GetOneFromPrefab("OkConfirmWin").GetComponent<PopupWinController>();
                m_registeredControllers.Add(m_confirmWin);
            }
            return m_confirmWin;
        }
    }

    public GameObject creditsWin
    {
        get
        {
            if (m_creditsWin == null)
            {
                m_creditsWin = GetOneFromPrefab("creditsWin");
                m_registeredWindows.Add(m_creditsWin);
                // The property returns the GameObject, but Init is called on its
                // CreditsWinController component, so that component must be on the prefab root or
                // GetComponent returns null.
                m_creditsWin.GetComponent<CreditsWinController>().Init();
            }
            return m_creditsWin;
        }
    }

    public GameObject loginByEmail
    {
        get
        {
            if (m_loginByEmail == null)
            {
                m_loginByEmail = GetOneFromPrefab("LoginbyEmail");
                m_registeredWindows.Add(m_loginByEmail);
                // Init is called on the LoginByEmail component of the root object, after the
                // window is registered.
                m_loginByEmail.GetComponent<LoginByEmail>().Init();
            }
            return m_loginByEmail;
        }
    }

    public GameObject SystemNotice
    {
        get
        {
            if (m_systemNotice == null)
            {
                // This plain window is registered but gets no component lookup or setup.
                m_systemNotice = GetOneFromPrefab("SystemNoticeWin");
                m_registeredWindows.Add(m_systemNotice);
            }
            return m_systemNotice;
        }
    }

    public GameObject activityWin
    {
        get
        {
            if (m_activityWin == null)
            {
                // The same plain-window path: instantiate, register, return.
                m_activityWin = GetOneFromPrefab("ActivityWin");
                m_registeredWindows.Add(m_activityWin);
            }
            return m_activityWin;
        }
    }

    public GameObject balckMarketWin
    {
        get
        {
            if (m_blackMarketWin == null)
            {
                // The backing field is m_blackMarketWin, even though the property name is spelled
                // differently.
                m_blackMarketWin = GetOneFromPrefab("BlackMarketWin");
                m_registeredWindows.Add(m_blackMarketWin);
            }
            return m_blackMarketWin;
        }
    }

    public GameObject equmentWin
    {
        get
        {
            if (m_equmentWin == null)
            {
                // The window comes from the "EquipmentWin" prefab; the property and field names
                // are kept as they stand.
                m_equmentWin = GetOneFromPrefab("EquipmentWin");
                m_registeredWindows.Add(m_equmentWin);
            }
            return m_equmentWin;
        }
    }

    public GameObject customerSupportWin
    {
        get
        {
            if (m_customerSupportWin == null)
            {
                m_customerSupportWin = GetOneFromPrefab("CustomerSupportWin");
                m_registeredWindows.Add(m_customerSupportWin);
                // As with creditsWin, the GameObject is returned while Init is called on its
                // controller component.
                m_customerSupportWin.GetComponent<CustomerSupportWinController>().Init();
            }
            return m_customerSupportWin;
        }
    }

    public GameObject debugMessageWin
    {
        get
        {
            if (m_debugMessageWin == null)
            {
                m_debugMessageWin = GetOneFromPrefab("DebugMessageLabel");
                m_registeredWindows.Add(m_debugMessageWin);
                // On creation only, the scale is reset to one on every axis and the object is
                // switched on. Later reads do not touch either value.
                m_debugMessageWin.transform.localScale = new Vector3(1f, 1f, 1f);
                m_debugMessageWin.SetActive(true);
            }
            return m_debugMessageWin;
        }
    }

    public GameObject debugTooltip
    {
        get
        {
            if (m_debugTooltip == null)
            {
                // This is a plain window with no extra setup.
                m_debugTooltip = GetOneFromPrefab("DebugTooltip");
                m_registeredWindows.Add(m_debugTooltip);
            }
            return m_debugTooltip;
        }
    }

    public DonateTroopsWinController donateTroopsWin
    {
        get
        {
            if (m_donateTroopsWin == null)
            {
                // No Init is called, so the controller is returned as it comes from the prefab.
                m_donateTroopsWin = GetOneFromPrefab("DonateTroopsWin").GetComponent<DonateTroopsWinController>();
                m_registeredControllers.Add(m_donateTroopsWin);
            }
            return m_donateTroopsWin;
        }
    }

    public EventCompleteWinController eventCompleteWin
    {
        get
        {
            if (m_eventCompleteWin == null)
            {
                // The controller is registered and then initialised once, on creation.
                m_eventCompleteWin = GetOneFromPrefab("EventCompleteWin").GetComponent<EventCompleteWinController>();
                m_registeredControllers.Add(m_eventCompleteWin);
                m_eventCompleteWin.Init();
            }
            return m_eventCompleteWin;
        }
    }

    public EventWinController eventWin
    {
        get
        {
            if (m_eventWin == null)
            {
                // The same create, register and Init order as eventCompleteWin.
                m_eventWin = GetOneFromPrefab("EventWin").GetComponent<EventWinController>();
                m_registeredControllers.Add(m_eventWin);
                m_eventWin.Init();
            }
            return m_eventWin;
        }
    }

    public GameObject ftueHandWin
    {
        get
        {
            if (m_ftueHandWin == null)
            {
                // This hand window and the one-point variant below are separate prefabs and
                // separate cached objects.
                m_ftueHandWin = GetOneFromPrefab("FTUEHandWin");
                m_registeredWindows.Add(m_ftueHandWin);
            }
            return m_ftueHandWin;
        }
    }

    public GameObject ftueHandWinOnePoint
    {
        get
        {
            if (m_ftueHandWinOnePoint == null)
            {
                m_ftueHandWinOnePoint = GetOneFromPrefab("FTUEHandWinOnePoint");
                m_registeredWindows.Add(m_ftueHandWinOnePoint);
            }
            return m_ftueHandWinOnePoint;
        }
    }

    public GameObject ftueDeployHeroWin
    {
        get
        {
            if (m_ftueDeployHeroWin == null)
            {
                // The window is built from the "hand_drag" prefab.
                m_ftueDeployHeroWin = GetOneFromPrefab("hand_drag");
                m_registeredWindows.Add(m_ftueDeployHeroWin);
            }
            return m_ftueDeployHeroWin;
        }
    }

    public TalkingHeadsController genghisTalkingHeadsFlipWin
    {
        get
        {
            if (m_genghisTalkingHeadsFlipWin == null)
            {
                // Both Genghis accessors use TalkingHeadsController but load different prefabs,
                // giving two independent instances; neither calls Init.
                m_genghisTalkingHeadsFlipWin = GetOneFromPrefab("GenghisTalkingHeadWinFlip").GetComponent<TalkingHeadsController>();
                m_registeredControllers.Add(m_genghisTalkingHeadsFlipWin);
            }
            return m_genghisTalkingHeadsFlipWin;
        }
    }

    public TalkingHeadsController genghisTalkingHeadsWin
    {
        get
        {
            if (m_genghisTalkingHeadsWin == null)
            {
                m_genghisTalkingHeadsWin = GetOneFromPrefab("GenghisTalkingHeadWin").GetComponent<TalkingHeadsController>();
                m_registeredControllers.Add(m_genghisTalkingHeadsWin);
            }
            return m_genghisTalkingHeadsWin;
        }
    }

    public GameObject globalMessageWin
    {
        get
        {
            if (m_globalMessageWin == null)
            {
                m_globalMessageWin = GetOneFromPrefab("GlobalMessageLabel");
                m_registeredWindows.Add(m_globalMessageWin);
                // Only the scale is reset to one here. Unlike debugMessageWin, the object is not
                // activated, so its active state is whatever the prefab has.
                m_globalMessageWin.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            return m_globalMessageWin;
        }
    }

    public HudWinController hudWin
    {
        get
        {
            if (m_hudWin == null)
            {
                // Reading laypWin also goes through this accessor, so HudWin can be created as a
                // side effect of that read.
                m_hudWin = GetOneFromPrefab("HudWin").GetComponent<HudWinController>();
                m_registeredControllers.Add(m_hudWin);
                m_hudWin.Init();
            }
            return m_hudWin;
        }
    }

    public InfoWinController infoWin
    {
        get
        {
            if (m_infoWin == null)
            {
                // The controller is created, registered and then initialised.
                m_infoWin = GetOneFromPrefab("InfoWin").GetComponent<InfoWinController>();
                m_registeredControllers.Add(m_infoWin);
                m_infoWin.Init();
            }
            return m_infoWin;
        }
    }

    public InfoWinTradeItemController infoWinTradeItem
    {
        get
        {
            if (m_infoWinTradeItem == null)
            {
                // The trade-item info window loads the "TradeItemInfoWin" prefab and has its own
                // field, apart from infoWin.
                m_infoWinTradeItem = GetOneFromPrefab("TradeItemInfoWin").GetComponent<InfoWinTradeItemController>();
                m_registeredControllers.Add(m_infoWinTradeItem);
                m_infoWinTradeItem.Init();
            }
            return m_infoWinTradeItem;
        }
    }

    public PopupWinController inputWin
    {
        get
        {
            if (m_inputWin == null)
            {
                // This is the input variant of the popup, from the "OkCancelInputWin" prefab; no
                // Init is called.
                m_inputWin = GetOneFromPrefab("OkCancelInputWin").GetComponent<PopupWinController>();
                m_registeredControllers.Add(m_inputWin);
            }
            return m_inputWin;
        }
    }

    public LAYPWinController laypWin
    {
        get
        {
            if (m_laypWin == null)
            {
                // No prefab is loaded here; the controller is taken from hudWin, and reading
                // hudWin creates and initialises the HUD first if needed. If hudWin.laypWin is
                // null, the field stays null and the next read repeats this branch.
                m_laypWin = hudWin.laypWin;
                m_registeredControllers.Add(m_laypWin);
            }
            return m_laypWin;
        }
    }

    public LeaderboardWinController leaderboardWin
    {
        get
        {
            if (m_leaderboardWin == null)
            {
                // The prefab name starts with a lower-case letter.
                m_leaderboardWin = GetOneFromPrefab("leaderboardWin").GetComponent<LeaderboardWinController>();
                m_registeredControllers.Add(m_leaderboardWin);
                m_leaderboardWin.Init();
            }
            return m_leaderboardWin;
        }
    }

    public LeagueBonusWinController LeagueBonusWin
    {
        get
        {
            if (m_leagueBonusWin == null)
            {
                // The league bonus window is created, registered and initialised on first read.
                m_leagueBonusWin = GetOneFromPrefab("LeagueBonusWin").GetComponent<LeagueBonusWinController>();
                m_registeredControllers.Add(m_leagueBonusWin);
                m_leagueBonusWin.Init();
            }
            return m_leagueBonusWin;
        }
    }

    public LevelUpWinController levelUpWin
    {
        get
        {
            if (m_levelUpWin == null)
            {
                // No Init is called for the level-up window.
                m_levelUpWin = GetOneFromPrefab("LevelUpWin").GetComponent<LevelUpWinController>();
                m_registeredControllers.Add(m_levelUpWin);
            }
            return m_levelUpWin;
        }
    }

    public LibraryTreeWinController libraryWin
    {
        get
        {
            if (m_libraryWin == null)
            {
                // The library window loads the "LibraryTreeWin" prefab, then is registered and
                // initialised.
                m_libraryWin = GetOneFromPrefab("LibraryTreeWin").GetComponent<LibraryTreeWinController>();
                m_registeredControllers.Add(m_libraryWin);
                m_libraryWin.Init();
            }
            return m_libraryWin;
        }
    }

    public LinkDeviceWinController linkDeviceWin
    {
        get
        {
            if (m_linkDeviceWin == null)
            {
                // The device-link window follows the standard create, register and Init path.
                m_linkDeviceWin = GetOneFromPrefab("LinkDeviceWin").GetComponent<LinkDeviceWinController>();
                m_registeredControllers.Add(m_linkDeviceWin);
                m_linkDeviceWin.Init();
            }
            return m_linkDeviceWin;
        }
    }

    public LoadingGlobeWinController loadinGlobeWin
    {
        get
        {
            if (m_loadingGlobeWin == null)
            {
                // This controller is not added to either registration list. On creation its
                // version label text is set to Main's pid and the label is hidden, so the text is
                // present but not shown.
                m_loadingGlobeWin = GetOneFromPrefab("loading_globe_win").GetComponent<LoadingGlobeWinController>();
                m_loadingGlobeWin.versionLabel.text = Main.GetInstance().pid;
                m_loadingGlobeWin.versionLabel.gameObject.SetActive(false);
            }
            return m_loadingGlobeWin;
        }
    }

    public LoadingSnakeController loadingSnakeWin
    {
        get
        {
            if (m_loadingSnakeWin == null)
            {
                // The loading snake window is registered but not initialised here.
                m_loadingSnakeWin = GetOneFromPrefab("LoadingSnakeWin").GetComponent<LoadingSnakeController>();
                m_registeredControllers.Add(m_loadingSnakeWin);
            }
            return m_loadingSnakeWin;
        }
    }

    public LoadingWifiWinController LoadingWifiWin
    {
        get
        {
            if (m_loadWifiWin == null)
            {
                // The backing field is m_loadWifiWin; the window is registered with no Init.
                m_loadWifiWin = GetOneFromPrefab("LoadingWifiWin").GetComponent<LoadingWifiWinController>();
                m_registeredControllers.Add(m_loadWifiWin);
            }
            return m_loadWifiWin;
        }
    }

    public LoadingWinController loadingWin
    {
        get
        {
            if (m_loadingWin == null)
            {
                // The plain loading controller is registered with no Init.
                m_loadingWin = GetOneFromPrefab("LoadingWin").GetComponent<LoadingWinController>();
                m_registeredControllers.Add(m_loadingWin);
            }
            return m_loadingWin;
        }
    }

    public MapEditorWinController mapEditorWin
    {
        get
        {
            if (m_mapEditorWin == null)
            {
                // The map editor window is created, registered and initialised once.
                m_mapEditorWin = GetOneFromPrefab("MapEditorWin").GetComponent<MapEditorWinController>();
                m_registeredControllers.Add(m_mapEditorWin);
                m_mapEditorWin.Init();
            }
            return m_mapEditorWin;
        }
    }

    public MarketWinController marketWin
    {
        get
        {
            // This block runs on every read, before the cache check. When the current rails step
            // carries the marketTabType tag, its TAB_TYPE attribute is parsed with Enum.Parse into
            // Main.MarketTabType and stored on Main. Enum.Parse is case-sensitive by default and
            // also accepts numeric strings. It throws if the attribute is null or matches no
            // member, so a bad value makes this getter throw before any window is returned.
            if (RailsMgr.Instance != null && RailsMgr.Instance.CurrentStep() != null && RailsMgr.Instance.CurrentStep().config.tags.Contains(TagEnum.marketTabType))
                Main.GetInstance().m_tabType = (Main.MarketTabType)Enum.Parse(typeof(Main.MarketTabType), RailsMgr.Instance.CurrentStep().config.GetAttribValue("TAB_TYPE"));

            if (m_marketWin == null)
            {
                m_marketWin = GetOneFromPrefab("MarketWin").GetComponent<MarketWinController>();
                m_registeredControllers.Add(m_marketWin);
                m_marketWin.Init();
            }
            else if (!m_marketWin.IsInitialized() && !m_marketWin.IsInitializing())
            {
                // Handles the same re-init case as battleWin. It runs after the tab type above has
                // already been updated, so Init sees the new value.
                m_marketWin.Init();
            }
            return m_marketWin;
        }
    }

    public bool MarketNotBeInstantiate()
    {
        // This lets callers check whether the market window exists without triggering the getter's
        // creation and tab-type side effects. Because Unity's == is used, it is also true after
        // the window has been destroyed.
        return m_marketWin == null;
    }

    public MercWinController mercWin
    {
        get
        {
            if (m_mercWin == null)
            {
                // The window loads the "TrainMercWin" prefab, then is registered and initialised.
                m_mercWin = GetOneFromPrefab("TrainMercWin").GetComponent<MercWinController>();
                m_registeredControllers.Add(m_mercWin);
                m_mercWin.Init();
            }
            return m_mercWin;
        }
    }

    public NationInfoWinController nationInfoWin
    {
        get
        {
            if (m_nationInfoWin == null)
            {
                // The nation info window is created, registered and initialised once.
                m_nationInfoWin = GetOneFromPrefab("NationInfoWin").GetComponent<NationInfoWinController>();
                m_registeredControllers.Add(m_nationInfoWin);
                m_nationInfoWin.Init();
            }
            return m_nationInfoWin;
        }
    }

    public NationSelectWinController nationSelectWin
    {
        get
        {
            if (m_nationSelectWin == null)
            {
                // The nation select window follows the same single-creation path.
                m_nationSelectWin = GetOneFromPrefab("NationSelectWin").GetComponent<NationSelectWinController>();
                m_registeredControllers.Add(m_nationSelectWin);
                m_nationSelectWin.Init();
            }
            return m_nationSelectWin;
        }
    }

    public PopupWinController nativeWin
    {
        get
        {
            if (m_nativeWin == null)
            {
                // This popup and the ones below share PopupWinController but use separate prefabs
                // and fields, so showing one does not reuse another; none of them calls Init.
                m_nativeWin = GetOneFromPrefab("NativePopupWin").GetComponent<PopupWinController>();
                m_registeredControllers.Add(m_nativeWin);
            }
            return m_nativeWin;
        }
    }

    public PopupWinController okCancelWin
    {
        get
        {
            if (m_okCancelWin == null)
            {
                // The two-button popup loads the "OkCancelWin" prefab.
                m_okCancelWin = GetOneFromPrefab("OkCancelWin").GetComponent<PopupWinController>();
                m_registeredControllers.Add(m_okCancelWin);
            }
            return m_okCancelWin;
        }
    }

    public PopupWinController okCloseWin
    {
        get
        {
            if (m_okCloseWin == null)
            {
                // The "OkCloseWin" variant is cached in its own field.
                m_okCloseWin = GetOneFromPrefab("OkCloseWin").GetComponent<PopupWinController>();
                m_registeredControllers.Add(m_okCloseWin);
            }
            return m_okCloseWin;
        }
    }

    public PopupWinController okPurchaseWin
    {
        get
        {
            if (m_okPurchaseWin == null)
            {
                // The purchase popup loads the "OkPurchaseWin" prefab and is registered without
                // Init.
                m_okPurchaseWin = GetOneFromPrefab("OkPurchaseWin").GetComponent<PopupWinController>();
                m_registeredControllers.Add(m_okPurchaseWin);
            }
            return m_okPurchaseWin;
        }
    }
}
