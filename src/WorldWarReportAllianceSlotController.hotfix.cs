/*
 * Fills one row of the war report's alliance list with a member's name, age and nation, level, up
 * to two attacks made, and defence tally, plus a popup for visiting, scouting or attacking that
 * member. Init binds the row to a dot and its list position, resets both popups, localizes the
 * fixed labels, collects the star objects and assigns the button handlers. UpdateUI then writes
 * the dot's data into the widgets. Only one popup is open across all rows at a time, because each
 * is registered with the report's alliance window, which keeps a single reference. Each method
 * defers to its static delegate when one is set.
 */
using System.Text;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using XLua;

public class WorldWarReportAllianceSlotController : MonoBehaviour
{
private static __Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
private static __Gen_Hotfix_Delegate938 __Hitfix0_Init;
private static __Gen_Hotfix_Delegate0 __Hitfix0_ScoutPlayer;
private static __Gen_Hotfix_Delegate0 __Hitfix0_UpdateUI;
public WorldWarReportAllianceSlotController()
{
if (null != _c__Hitfix0_ctor) _c__Hitfix0_ctor(this);
}
public void Init( WorldWarDotData dot,  int numberInList,  bool enableZoom = false)
{
if (__Hitfix0_Init!=null) { __Hitfix0_Init(this, dot, numberInList, enableZoom); return; }
this.dot = dot;
this.numberInList = numberInList;
m_worldWarMgr = Main.GetInstance().worldWarMgr;
m_allianceWin = WinMgr.GetInstance().worldWarReport.allianceWin;
// Rows are reused for different members. A popup from this row that is still registered as the
// open one is therefore closed through the alliance window before it is hidden, leaving no stale
// reference there.
if(m_allianceWin.GetPlayerWin() == visitContainer) {
m_allianceWin.ClosePlayerWin();
}
visitContainer.SetActive(false);
if(m_allianceWin.GetPlayerWin() == attackContainer) {
m_allianceWin.ClosePlayerWin();
}
attackContainer.SetActive(false);
// The counter text is a format string that receives 1 or 2 as the attack's number.
attack1Title.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_attack_counter"), 1);
attack2Title.text = string.Format(Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_attack_counter"), 2);
attack1NoBattle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_not_used");
attack2NoBattle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_not_used");
defensesTitle.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("player_info_progress_defenses");
visitLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
attackLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("ctw_event_attack_button");
// Star lists are rebuilt from the containers' children in child order on each Init, and UpdateUI
// lights them by index.
attack1Stars = new List<GameObject>();
for(int i = 0; i < attack1StarsContainer.transform.childCount; i++) {
GameObject star = attack1StarsContainer.transform.GetChild(i).gameObject;
if(star != null) {
attack1Stars.Add(star);
}
}
attack2Stars = new List<GameObject>();
for(int i = 0; i < attack2StarsContainer.transform.childCount; i++) {
GameObject star = attack2StarsContainer.transform.GetChild(i).gameObject;
if(star != null) {
attack2Stars.Add(star);
}
}
// Handlers are assigned with =, so running Init again on a reused row replaces them instead of
// stacking copies.
UIEventListener.Get(actionButton).onClick = (go) =>
                        {
                               // Nothing happens for the local player's own row or once the war is
                               // in its results state. Otherwise an attackable enemy outside the
                               // planning day gets the attack popup, and every other member gets
                               // the visit popup.
                               if(!dot.IsPlayer() && m_worldWarMgr.GetState() != WorldWarState.RESULTS) {
                               if(m_worldWarMgr.GetState() != WorldWarState.PLANNING_DAY
                                  && !dot.IsGoodGuy() && WinMgr.GetInstance().worldWarWin.CanAttack(dot)) {
                               // Clicking the same row again closes its open popup. Otherwise the
                               // popup open elsewhere, if any, is closed first, and then this one
                               // is shown and registered.
                               if(m_allianceWin.GetPlayerWin() == attackContainer) {
                               m_allianceWin.ClosePlayerWin();
                           } else {
                               m_allianceWin.ClosePlayerWin();
                               attackContainer.SetActive(true);
                               m_allianceWin.RegisterPlayerWin(attackContainer);
                           }
                           } else {
                           if(m_allianceWin.GetPlayerWin() == visitContainer) {
                           m_allianceWin.ClosePlayerWin();
                       } else {
                           m_allianceWin.ClosePlayerWin();
                           visitContainer.SetActive(true);
                           m_allianceWin.RegisterPlayerWin(visitContainer);
                       }
                       }
                       }
                       };
UIEventListener.Get(visitButton).onClick = (go) =>
                        {
                               ScoutPlayer();
                       };
UIEventListener.Get(attackButton).onClick = (go) =>
                        {
                               WorldWarDotController attackTarget = WinMgr.GetInstance().worldWarWin.GetDotController(dot);
                               WinMgr.GetInstance().ShowBattlePrepWin(attackTarget);
                       };
UIEventListener.Get(scoutButton).onClick = (go) =>
                        {
                               ScoutPlayer();
                       };
}
private void ScoutPlayer()
{
if (__Hitfix0_ScoutPlayer!=null) { __Hitfix0_ScoutPlayer(this); return; }
// Nothing happens unless the rails manager allows a world-war action. After a two-second wait
// behind the loading window, the world-war view is hidden and the scout request is sent. The dot
// is read from the field when the wait ends, so an Init in between changes the target.
if(RailsMgr.Instance.ShouldAllowWorldWarAction()) {
WinMgr.GetInstance().SetLoadingWinActive(true);
Util.WaitSeconds(2.0f, () =>
          {
                  WinMgr.GetInstance().HideWorldWar();
                 m_worldWarMgr.ScoutPlayer(dot.clanMember.id);
          });
}
}
 public void UpdateUI()
{
if (__Hitfix0_UpdateUI!=null) { __Hitfix0_UpdateUI(this); return; }
// Numbering is one-based, so numberInList 0 shows "1".
slotNumber.text = (numberInList + 1).ToString();
// The local player's name is also wrapped in the player-colour markup, on top of the label colour
// set below.
if(dot.IsPlayer()) {
playerName.text = UIMarkup.playerColor + Util.UnicodeUnEscape(dot.clanMember.id.name) + UIMarkup.endMarkup;
} else {
playerName.text = Util.UnicodeUnEscape(dot.clanMember.id.name);
}
// Colours are mirrored by side: friendly rows get a blue rank sprite and orange names for the
// players they attacked, and enemy rows get the reverse. Popup labels read visit for friends and
// scout for enemies.
if(dot.IsGoodGuy()) {
rankSprite.color = new Color(0.5f, 0.75f, 1f);
attack1PlayerName.color = new Color(1f, 0.5f, 0.37f);
attack2PlayerName.color = new Color(1f, 0.5f, 0.37f);
if(dot.IsPlayer()) {
playerName.color = new Color(1f, 1f, 1f);
} else {
playerName.color = new Color(0.37f, 0.65f, 1f);
}
scoutLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
visitLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("alliance_visit_button");
} else {
rankSprite.color = new Color(1f, 0.5f, 0.5f);
attack1PlayerName.color = new Color(0.37f, 0.65f, 1f);
attack2PlayerName.color = new Color(0.37f, 0.65f, 1f);
playerName.color = new Color(1f, 0.5f, 0.37f);
scoutLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_scout");
visitLabel.text = Main.GetInstance().miscMessagesMgr.GetWithLoc("world_war_scout");
}
System.Text.StringBuilder builder = new System.Text.StringBuilder();
// Rank text is the age name, " - ", then the nation's display name.
string age = Age.GetAgeName(dot.clanMember.age);
string nation = NationConfig.Get(dot.clanMember.nation).GetDisplayName();
builder.Append(age);
builder.Append(" - ");
builder.Append(nation);
allianceRank.text = builder.ToString();
level.text = Main.GetInstance().pm.GetLevel(dot.clanMember.xp).ToString ();
// Each attack section shows data when attacksDone has that entry and otherwise shows only the
// not-used label. Stars are lit for indexes below starsWon: with three star objects and starsWon
// 2, the first two show and the third hides.
if(dot.attacksDone.Count > 0) {
AttackHistoryData attack1 = dot.attacksDone[0];
attack1NoBattle.gameObject.SetActive(false);
attack1DamageLabel.gameObject.SetActive(true);
attack1StarsContainer.SetActive(true);
attack1StarSlotsContainer.SetActive(true);
attack1PlayerName.gameObject.SetActive(true);
attack1DamageLabel.text = attack1.damage.ToString() + "%";
for(int i = 0; i < attack1Stars.Count; i++) {
if(i < attack1.starsWon) {
attack1Stars[i].SetActive(true);
} else {
attack1Stars[i].SetActive(false);
}
}
attack1PlayerName.text = Util.UnicodeUnEscape(attack1.attackee.name);
} else {
attack1NoBattle.gameObject.SetActive(true);
attack1DamageLabel.gameObject.SetActive(false);
attack1StarsContainer.SetActive(false);
attack1StarSlotsContainer.SetActive(false);
attack1PlayerName.gameObject.SetActive(false);
}
// The second attack works the same way, using attacksDone[1] when the list holds at least two
// entries.
if(dot.attacksDone.Count > 1) {
AttackHistoryData attack2 = dot.attacksDone[1];
attack2NoBattle.gameObject.SetActive(false);
attack2DamageLabel.gameObject.SetActive(true);
attack2StarsContainer.SetActive(true);
attack2StarSlotsContainer.SetActive(true);
attack2PlayerName.gameObject.SetActive(true);
attack2DamageLabel.text = attack2.damage.ToString() + "%";
for(int i = 0; i < attack2Stars.Count; i++) {
if(i < attack2.starsWon) {
attack2Stars[i].SetActive(true);
} else {
attack2Stars[i].SetActive(false);
}
}
attack2PlayerName.text = Util.UnicodeUnEscape(attack2.attackee.name);
} else {
attack2NoBattle.gameObject.SetActive(true);
attack2DamageLabel.gameObject.SetActive(false);
attack2StarsContainer.SetActive(false);
attack2StarSlotsContainer.SetActive(false);
attack2PlayerName.gameObject.SetActive(false);
}
// Shown as successful over total, so 2 successful defences out of 3 appear as "2/3".
defensesCount.text = "" + dot.successfulDefenses + "/" + dot.totalDefenses;
}
public UILabel slotNumber;
public UILabel playerName;
public UILabel allianceRank;
public UILabel level;
public UILabel attack1Title;
public UILabel attack1DamageLabel;
public UnityEngine.GameObject attack1StarsContainer;
public UnityEngine.GameObject attack1StarSlotsContainer;
List<GameObject> attack1Stars;
public UILabel attack1PlayerName;
public UILabel attack1NoBattle;
public UILabel attack2Title;
public UILabel attack2DamageLabel;
public UnityEngine.GameObject attack2StarsContainer;
public UnityEngine.GameObject attack2StarSlotsContainer;
List<GameObject> attack2Stars;
public UILabel attack2PlayerName;
public UILabel attack2NoBattle;
public UILabel defensesTitle;
public UILabel defensesCount;
public UISprite rankSprite;
public UnityEngine.GameObject actionButton;
public UnityEngine.GameObject visitContainer;
public UILabel visitLabel;
public UnityEngine.GameObject visitButton;
public UnityEngine.GameObject attackContainer;
public UILabel scoutLabel;
public UILabel attackLabel;
public UnityEngine.GameObject scoutButton;
public UnityEngine.GameObject attackButton;
WorldWarDotData dot;
int numberInList;
WorldWarMgr m_worldWarMgr;
WorldWarReportAllianceWinController m_allianceWin;
}
