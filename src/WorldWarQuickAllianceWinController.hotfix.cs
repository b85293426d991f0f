/*
 * Drives a slide-in panel that lists one alliance's members in a recycled scrolling grid, and lets
 * the user switch between the friendly and the enemy side. Init wires the tab and close buttons,
 * and PopulateAlliance installs the per-cell callback on the shared grid. UpdateUI opens the panel
 * and calls UpdateAllianceTabs, which swaps currentDots and refreshes the visible cells. Selection
 * and recommended-attack highlights are each held as a single dot reference, and the cell callback
 * applies them on every refresh, so the setters mostly change a field and force a refresh. Each
 * method first hands the call to its static delegate when one is set, and then skips its own body.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class WorldWarQuickAllianceWinController : MonoBehaviour
{
/// <summary>
/// When one of these static delegates is non-null, the matching method forwards `this` and its
/// arguments to it and returns without running its own code.
/// </summary>
private static __Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
private static __Gen_Hotfix_Delegate0 __Hitfix0_ClosePanel;
private static __Gen_Hotfix_Delegate0 __Hitfix0_Init;
private static __Gen_Hotfix_Delegate41 __Hitfix0_IsPanelShown;
private static __Gen_Hotfix_Delegate0 __Hitfix0_PopulateAlliance;
private static __Gen_Hotfix_Delegate0 __Hitfix0_Reset;
private static __Gen_Hotfix_Delegate17 __Hitfix0_ScrollToPlayer;
private static __Gen_Hotfix_Delegate0 __Hitfix0_TurnOffRecommenedAttack;
private static __Gen_Hotfix_Delegate0 __Hitfix0_TurnOffSelectedSprite;
private static __Gen_Hotfix_Delegate17 __Hitfix0_TurnOnRecommendedAttack;
private static __Gen_Hotfix_Delegate17 __Hitfix0_TurnOnSelectedSprite;
private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateAllianceTabs;
private static __Gen_Hotfix_Delegate17 __Hitfix0_UpdateGoodPlayer;
private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI;
public WorldWarQuickAllianceWinController()
{
if (null != _c__Hitfix0_ctor) _c__Hitfix0_ctor(this);
}
/// <summary>
/// This field is static, so every instance shares one grid helper and its one
/// OnGridElementActivated callback, and the most recent PopulateAlliance call decides what cells
/// show.
/// </summary>
public static InfiniteScrollingGridHelper infiniteGrid = new InfiniteScrollingGridHelper();
public void ClosePanel()
{
if (__Hitfix0_ClosePanel!=null) { __Hitfix0_ClosePanel(this); return; }
panelAnimation.PlayReverse();
panelShown = false;
}
public void Init()
{
if (__Hitfix0_Init!=null) { __Hitfix0_Init(this); return; }
m_worldWarMgr = Main.GetInstance().worldWarMgr;
// The slot template is moved under this object and hidden, and PopulateAlliance later hands it to
// infiniteGrid.Init.
Util.Parent(playerSlot,gameObject);
NGUITools.SetActive(playerSlot,false);
panelShown = false;
// Handlers are appended with +=, so each further Init call adds another copy. Each tab stores its
// side on the world-war window before UpdateUI reads it back, and UpdateUI already ends with
// UpdateAllianceTabs, so a click runs the tab update twice.
UIEventListener.Get(goodGuyTab).onClick += (UIEventListener.VoidDelegate)((go) =>
                        {
                                WinMgr.GetInstance().worldWarWin.SetShouldShowGoodGuys(true);
                                WinMgr.GetInstance().worldWarWin.UpdateZoomVisibility();
                                UpdateUI();
                                UpdateAllianceTabs();
                        });
UIEventListener.Get(badGuyTab).onClick += (UIEventListener.VoidDelegate)((go) =>
                        {
                                WinMgr.GetInstance().worldWarWin.SetShouldShowGoodGuys(false);
                                WinMgr.GetInstance().worldWarWin.UpdateZoomVisibility();
                                UpdateUI();
                                UpdateAllianceTabs();
                        });
UIEventListener.Get(closeButton).onClick += (UIEventListener.VoidDelegate)((go) =>
                        {
                                ClosePanel();
                        });
}
public bool IsPanelShown()
{
if (__Hitfix0_IsPanelShown!=null) { return __Hitfix0_IsPanelShown(this); }
return panelShown;
}
public void PopulateAlliance()
{
if (__Hitfix0_PopulateAlliance!=null) { __Hitfix0_PopulateAlliance(this); return; }
IList<WorldWarDotData> goodGuys = m_worldWarMgr.GetGoodGuys();
IList<WorldWarDotData> badGuys = m_worldWarMgr.GetBadGuys();
if(WinMgr.GetInstance().worldWarWin.ShouldShowGoodGuys()) {
currentDots = goodGuys;
} else {
currentDots = badGuys;
}
// The callback reads currentDots when a cell is activated, not when the callback is installed, so
// a later swap in UpdateAllianceTabs changes what the cells show without installing the callback
// again.
infiniteGrid.OnGridElementActivated = (gridElementNumber, gridSlot) =>
                       {
                               // Indexes outside the current list hide the cell, for example grid
                               // positions past the last member after switching to a shorter side.
                               if(gridElementNumber < 0 || gridElementNumber >= currentDots.Count) {
                               gridSlot.SetActive(false);
                               return;
                           }
                               WorldWarDotData item = currentDots[gridElementNumber];
                               var newGridSlot = gridSlot;
                               newGridSlot.SetActive(true);
                               var playerSlotController = newGridSlot.GetComponent<WorldWarQuickAllianceSlotController>();
                               playerSlotController.Init(item);
                               int slotNumber = gridElementNumber + 1;
                               // Names are zero-padded to two digits: element 0 becomes slot 1
                               // named "01", and element 9 becomes "10".
                               newGridSlot.name = slotNumber >= 10 ? slotNumber.ToString() : "0" + slotNumber.ToString();
                               playerSlotController.SetSlotNumber(slotNumber);
                               playerSlotController.UpdateUI();
                               // Highlights are decided here by comparing references with the
                               // stored dots, so a change to selectedDot or recommendedAttackDot
                               // appears only when a refresh reaches this callback.
                               if(selectedDot == item) {
                               playerSlotController.TurnOnSelectedSprite();
                           } else {
                               playerSlotController.TurnOffSelectedSprite();
                           }
                               if(recommendedAttackDot == item) {
                               playerSlotController.TurnRecommendedAttackOn();
                           } else {
                               playerSlotController.TurnRecommendedAttackOff();
                           }
                       };
// The cell count comes from the list chosen above, and later side switches set totalNumberCells
// instead of calling Init again.
infiniteGrid.Init(grid,playerSlot,10,129f,currentDots.Count);
}
public void Reset()
{
if (__Hitfix0_Reset!=null) { __Hitfix0_Reset(this); return; }
// Clears the grid's children and both highlight references, but leaves the grid callback
// installed.
Util.DestroyChildren(grid,false);
selectedDot = null;
recommendedAttackDot = null;
}
public void ScrollToPlayer( WorldWarDotData dot)
{
if (__Hitfix0_ScrollToPlayer!=null) { __Hitfix0_ScrollToPlayer(this, dot); return; }
// The selection is stored before the refresh so that this dot's cell comes back highlighted. The
// index is looked up in the list for the dot's own side, and IndexOf yields -1 when the dot is
// absent.
selectedDot = dot;
int number = 0;
if(dot.IsGoodGuy()) {
number = m_worldWarMgr.GetGoodGuys().IndexOf(dot);
} else {
number = m_worldWarMgr.GetBadGuys().IndexOf(dot);
}
infiniteGrid.GoToElement(number);
infiniteGrid.ForceUpdateAllVisibleCells();
}
public void TurnOffRecommenedAttack()
{
if (__Hitfix0_TurnOffRecommenedAttack!=null) { __Hitfix0_TurnOffRecommenedAttack(this); return; }
recommendedAttackDot = null;
infiniteGrid.ForceUpdateAllVisibleCells();
}
public void TurnOffSelectedSprite()
{
if (__Hitfix0_TurnOffSelectedSprite!=null) { __Hitfix0_TurnOffSelectedSprite(this); return; }
selectedDot = null;
infiniteGrid.ForceUpdateAllVisibleCells();
}
public void TurnOnRecommendedAttack( WorldWarDotData dot)
{
if (__Hitfix0_TurnOnRecommendedAttack!=null) { __Hitfix0_TurnOnRecommendedAttack(this, dot); return; }
// Clearing first costs one extra refresh, and only one dot can be recommended because a single
// field holds it.
TurnOffRecommenedAttack();
recommendedAttackDot = dot;
infiniteGrid.ForceUpdateAllVisibleCells();
}
public void TurnOnSelectedSprite( WorldWarQuickAllianceSlotController selected)
{
if (__Hitfix0_TurnOnSelectedSprite!=null) { __Hitfix0_TurnOnSelectedSprite(this, selected); return; }
// Only the given slot is lit here. Other visible slots keep their sprite state until the next
// ForceUpdateAllVisibleCells, when the callback reapplies it from selectedDot.
selectedDot = selected.GetDot();
selected.TurnOnSelectedSprite();
}
 void UpdateAllianceTabs()
{
if (__Hitfix0_UpdateAllianceTabs!=null) { __Hitfix0_UpdateAllianceTabs(this); return; }
goodGuyTabActive.SetActive(false);
badGuyTabActive.SetActive(false);
if(WinMgr.GetInstance().worldWarWin.ShouldShowGoodGuys()) {
goodGuyTabActive.SetActive(true);
currentDots = m_worldWarMgr.GetGoodGuys();
infiniteGrid.totalNumberCells = currentDots.Count;
infiniteGrid.ForceUpdateAllVisibleCells();
} else {
badGuyTabActive.SetActive(true);
currentDots = m_worldWarMgr.GetBadGuys();
infiniteGrid.totalNumberCells = currentDots.Count;
infiniteGrid.ForceUpdateAllVisibleCells();
}
// The scroll view is reset after the cell count and visible cells change.
infiniteGrid.ResetScrollView();
// Both tabs' labels and crests are refreshed whichever side is shown. The crest sprite id is
// "alliance_crest_" followed by the alliance's crest value.
goodGuyTabLabel.text = Util.UnicodeUnEscape(m_worldWarMgr.GetGoodAlliance().info.clanName);
goodGuyTabCrest.SetUISpriteNameUsingXmlId("alliance_crest_" + m_worldWarMgr.GetGoodAlliance().info.crest, false);
badGuyTabLabel.text = Util.UnicodeUnEscape(m_worldWarMgr.GetBadAlliance().info.clanName);
badGuyTabCrest.SetUISpriteNameUsingXmlId("alliance_crest_" + m_worldWarMgr.GetBadAlliance().info.crest, false);
}
public void UpdateGoodPlayer( WorldWarDotData dot)
{
if (__Hitfix0_UpdateGoodPlayer!=null) { __Hitfix0_UpdateGoodPlayer(this, dot); return; }
infiniteGrid.ForceUpdateAllVisibleCells();
}
public void UpdateUI()
{
if (__Hitfix0_UpdateUI!=null) { __Hitfix0_UpdateUI(this); return; }
// The open tween plays only while the panel is hidden, so repeated UpdateUI calls on an open panel
// don't replay it.
if(panelShown == false) {
panelAnimation.PlayForward();
panelShown = true;
}
if(WinMgr.GetInstance().worldWarWin.ShouldShowGoodGuys()) {
background.color = new Color(0.09f, 0.34f, 0.49f);
} else {
background.color = new Color(0.44f, 0.15f, 0.14f);
}
UpdateAllianceTabs();
}
WorldWarMgr m_worldWarMgr;
bool panelShown;
public UnityEngine.GameObject grid;
public UnityEngine.GameObject playerSlot;
public UnityEngine.GameObject goodGuyTab;
public UILabel goodGuyTabLabel;
public UISprite goodGuyTabCrest;
public UnityEngine.GameObject goodGuyTabActive;
public UnityEngine.GameObject badGuyTab;
public UILabel badGuyTabLabel;
public UISprite badGuyTabCrest;
public UnityEngine.GameObject badGuyTabActive;
public UnityEngine.GameObject closeButton;
public UITweener panelAnimation;
public UISprite background;
public WorldWarDotData selectedDot;
public WorldWarDotData recommendedAttackDot;
public IList<WorldWarDotData> currentDots;
}
