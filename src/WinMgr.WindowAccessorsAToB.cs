/*
 * Window properties that build each window from a named prefab the first time they are read and
 * cache it in a backing field. Every controller window is added to m_registeredControllers, and
 * some also get Init right after; ageUpWin and battleLaunchWin go to m_registeredWindows, while
 * bagWin registers in neither and initialises its CellsControl. Because Unity's == treats a
 * destroyed object as null, a window destroyed elsewhere is rebuilt on its next read.
 */
using UnityEngine;
using Ionic.Zlib;

#region ActivityMon
public partial class WinMgr
{		
		public AccountSyncWinController accountSyncWin {
			get {
					if(m_accountSyncWin == null) {
						// Registration comes before Init, and Init runs once per created instance.
						m_accountSyncWin = GetOneFromPrefab("AccountSyncWin", true).GetComponent<AccountSyncWinController>();
						m_registeredControllers.Add(m_accountSyncWin);
						m_accountSyncWin.Init();
					}
				return m_accountSyncWin; 
			}
		}
}

public partial class WinMgr
{		
		public ExchangeCodrExtra cdkeyWin {
			get {
					if(m_cdkeyWin == null) {
						// No Init call here; the window is only created and registered.
						m_cdkeyWin = GetOneFromPrefab("ExchangeCode", true).GetComponent<ExchangeCodrExtra>();
						m_registeredControllers.Add(m_cdkeyWin);
					}
				return m_cdkeyWin; 
			}
		}
}		


public partial class WinMgr
{		
		public AchievementWinController achievementWin {
			get {
					if(m_achievementWin == null) {
						m_achievementWin = GetOneFromPrefab("AchievementWin", true).GetComponent<AchievementWinController>();
						m_registeredControllers.Add(m_achievementWin);
						m_achievementWin.Init();
					}
					else if (!m_achievementWin.IsInitialized() && !m_achievementWin.IsInitializing()) {
						m_achievementWin.Init();
					}
				return m_achievementWin; 
			} 
		} 
} 


public partial class WinMgr
{		
		public HerosWinController herosWin {
			get {
					if(m_herosWin == null) {
						// No Init here; ShowHerosWin passes hero data through its own Init call.
						m_herosWin = GetOneFromPrefab("HerosWin", true).GetComponent<HerosWinController>();
						m_registeredControllers.Add(m_herosWin);
					}
				return m_herosWin; 
			}
		}
}

public partial class WinMgr
{	
		public GameObject bagWin {
			get {
					if(m_bagWin == null) {
						m_bagWin = GetOneFromPrefab("KnapsackPanel", true);
						// init runs once per created panel; CreateBagWin checks isInit before
						// refreshing tabs.
						m_bagWin.GetComponent<CellsControl>().init();
					}
				return m_bagWin; 
			}
		} 
		
}	

public partial class WinMgr
{		
		public PopupWinController afkWin {
			get {
					if(m_afkWin == null) {
						m_afkWin = GetOneFromPrefab("AfkInputWin", true).GetComponent<PopupWinController>();
						m_registeredControllers.Add(m_afkWin);
					}
				return m_afkWin; 
			}
		}
} 


public partial class WinMgr
{		
		public GameObject ageUpWin {
			get {
					if(m_ageUpWin == null) {
						m_ageUpWin = GetOneFromPrefab("AgeUpLabel", true);
						m_registeredWindows.Add(m_ageUpWin);
						// Scale is reset to 1 only when the label is created, not on later reads.
						m_ageUpWin.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					}
				return m_ageUpWin; 
			}
		}
} 



public partial class WinMgr
{		
		public AllianceWinController AllianceWin {
			get {
					if(m_allianceWin == null) {
						m_allianceWin = GetOneFromPrefab("AllianceWin", true).GetComponent<AllianceWinController>();
						m_registeredControllers.Add(m_allianceWin);
						// Init runs once, right after registration.
						m_allianceWin.Init();
					} 
				return m_allianceWin; 
			}
		}
} 


public partial class WinMgr
{		
		public AttackHistoryLoginWinController attackHistoryLoginWin {
			get {
					if(m_attackHistoryLoginWin == null) {
						// Built from the AttackLoginWin prefab, then registered and initialised.
						m_attackHistoryLoginWin = GetOneFromPrefab("AttackLoginWin", true).GetComponent<AttackHistoryLoginWinController>();
						m_registeredControllers.Add(m_attackHistoryLoginWin);
						m_attackHistoryLoginWin.Init();
					}
				return m_attackHistoryLoginWin; 
			}
		}
} 

public partial class WinMgr
{
		
		public AttackHistoryWinController attackHistoryWin {
			get {
					if(m_attackHistoryWin == null) {
						m_attackHistoryWin = GetOneFromPrefab("AttackHistoryWin", true).GetComponent<AttackHistoryWinController>();
						m_registeredControllers.Add(m_attackHistoryWin);
						m_attackHistoryWin.Init();
					}
				return m_attackHistoryWin; 
			}
		}
} 

public partial class WinMgr
{
		
		public PopupWinController banWin {
			get {
					if(m_banWin == null) {
						// Created and registered without Init, like afkWin.
						m_banWin = GetOneFromPrefab("BanWin", true).GetComponent<PopupWinController>();
						m_registeredControllers.Add(m_banWin);
					}
				return m_banWin; 
			}
		}
} 


public partial class WinMgr
{		
		public GameObject battleLaunchWin {
			get {
					if(m_battleLaunchWin == null) {
						// Kept as a plain GameObject, so it goes to m_registeredWindows.
						m_battleLaunchWin = GetOneFromPrefab("BattleLaunchWin", true);
						m_registeredWindows.Add(m_battleLaunchWin);
				}
					return m_battleLaunchWin; 
				}
		}
}
#endregion //ActivityMon
