/*
 * Hosts the report's scrolling list of one alliance's members and tracks the single popup opened
 * from any row. Init localizes the column headers and installs the grid callback. UpdateUI picks
 * the friendly or the enemy list, sets the cell count and refreshes, and the callback then rebinds
 * each visible row to players[index]. Row controllers close, query and register popups through
 * ClosePlayerWin, GetPlayerWin and RegisterPlayerWin, which share one playerWin reference.
 */
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class WorldWarReportAllianceWinController : MonoBehaviour
{
private static __Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
private static __Gen_Hotfix_Delegate0 __Hitfix0_ClosePlayerWin;
private static __Gen_Hotfix_Delegate38 __Hitfix0_GetPlayerWin;
private static __Gen_Hotfix_Delegate0 __Hitfix0_Init;
private static __Gen_Hotfix_Delegate0 __Hitfix0_PopulateAlliances;
private static __Gen_Hotfix_Delegate17 __Hitfix0_RegisterPlayerWin;
private static __Gen_Hotfix_Delegate95 __Hitfix0_UpdateUI;
public WorldWarReportAllianceWinController()
{
if (null != _c__Hitfix0_ctor) _c__Hitfix0_ctor(this);
}
/// <summary>
/// This field is static, so all instances share one scroller and whichever callback was installed
/// last.
/// </summary>
private static InfiniteScrollingGridHelper infScroller = new InfiniteScrollingGridHelper();
public void ClosePlayerWin()
{
if (__Hitfix0_ClosePlayerWin!=null) { __Hitfix0_ClosePlayerWin(this); return; }
// Closing with no open popup does nothing, and after a close GetPlayerWin returns null.
if(playerWin != null) {
playerWin.SetActive(false);
playerWin = null;
}
}
public UnityEngine.GameObject GetPlayerWin()
{
if (__Hitfix0_GetPlayerWin!=null) { return __Hitfix0_GetPlayerWin(this); }
return playerWin;
}
public void Init()
{
if (__Hitfix0_Init!=null) { __Hitfix0_Init(this); return; }
m_worldWarMgr = Main.GetInstance().worldWarMgr;
Util.Parent(playerSlot,gameObject);
NGUITools.SetActive(playerSlot,false);
playerWin = null;
playerLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_report_header_player");
attack1Label.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_report_header_attack"), 1);
attack2Label.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_report_header_attack"), 2);
defensesLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("worldwar_report_header_defenses");
PopulateAlliances();
}
private void PopulateAlliances()
{
if (__Hitfix0_PopulateAlliances!=null) { __Hitfix0_PopulateAlliances(this); return; }
infScroller.OnGridElementActivated = (gridElementNumber, gridSlot) =>
                       {
                               // Until the first UpdateUI sets players, activated cells are left
                               // untouched.
                               if(players != null) {
                               gridSlot.GetComponent<WorldWarReportAllianceSlotController>().Init(players[gridElementNumber], gridElementNumber, false);
                               gridSlot.GetComponent<WorldWarReportAllianceSlotController>().UpdateUI();
                           }
                       };
// The initial cell count is a fixed 50, and UpdateUI replaces it with the chosen list's size.
infScroller.Init(grid,playerSlot,10,165f,50);
}
public void RegisterPlayerWin( UnityEngine.GameObject win)
{
if (__Hitfix0_RegisterPlayerWin!=null) { __Hitfix0_RegisterPlayerWin(this, win); return; }
playerWin = win;
}
public void UpdateUI( bool isGoodGuy)
{
if (__Hitfix0_UpdateUI!=null) { __Hitfix0_UpdateUI(this, isGoodGuy); return; }
// The scroll is reset before the list swaps, and the refresh after totalNumberCells is set rebinds
// the visible rows to the new members.
infScroller.ResetScrollView();
if(!isGoodGuy) {
players = m_worldWarMgr.GetBadGuys();
} else {
players = m_worldWarMgr.GetGoodGuys();
}
infScroller.totalNumberCells = players.Count;
infScroller.ForceUpdateAllVisibleCells();
}
public UnityEngine.GameObject grid;
public UnityEngine.GameObject playerSlot;
public UILabel playerLabel;
public UILabel attack1Label;
public UILabel attack2Label;
public UILabel defensesLabel;
WorldWarMgr m_worldWarMgr;
List<WorldWarDotData> players;
GameObject playerWin;
}
