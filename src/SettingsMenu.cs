/*
 * An in-game developer panel drawn with Unity's immediate-mode GUI: a fixed tab window selects
 * which sub-window fills a second window below it, and an optional battle-speed window can stay on
 * screen by itself. OnGUI runs each GUI event and draws only while isActive or isShowBattleSpeed
 * is set, and the Close buttons of the two windows work together to decide when the whole
 * GameObject is deactivated. Sub-windows change player resources through the Main singleton's
 * player model and save calls, set the medal rating through the server, or toggle test flags in
 * GlobalVars and SpellMgr. The age switch reads a per-age JSON save from disk, pushes each blob to
 * the server and polls per-frame completion flags before a soft reset.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class SettingsMenu : MonoBehaviour
{
    private const string TAG = "SettingsMenu";
    /// <summary>
    /// Per-axis GUI scale, recomputed at the start of every OnGUI pass from the current screen
    /// width.
    /// </summary>
    private Vector3 scale;
    private Rect windowRect;
    private Rect subWindowRect;
    private float topMenuHeight = 100;
    /// <summary>
    /// Static, so it is shared by every instance and survives disable and enable; the panel reopens
    /// on the last chosen tab.
    /// </summary>
    private static Window SelectedWindow = Window.Broswer;
    /// <summary>
    /// Reference layout width; the GUI is scaled by Screen.width / 750, so a 1500-pixel-wide screen
    /// draws everything at 2x.
    /// </summary>
    private const float width = 750f;
    private DebugWinController debugwin;
    /// <summary>
    /// Keeps the speed window drawn even while the main panel is hidden, and keeps Close on the tab
    /// window from deactivating the GameObject.
    /// </summary>
    private bool isShowBattleSpeed = false;
    /// <summary>
    /// Gates drawing of the tab window and sub-window; also read by the speed window's Close to
    /// decide whether to deactivate the object.
    /// </summary>
    private bool isActive = false;

    private int timeBoost;
    private int funMeter;
    private int foodMeter;
    private int toiletMeter;
    private int sleepyMeter;
    private string rating = string.Empty;
    /// <summary>
    /// Text fields keep their text only because IMGUI returns the edited string each frame and it
    /// is stored back here.
    /// </summary>
    private string inputStr = string.Empty;
    private int inputVal = 0;
    private string resourceTagStr = string.Empty;
    private string resourceAmountStr = string.Empty;

    /// <summary>
    /// Guard so only one ChangeAgeCoroutine run sends blobs at a time; set at its start and cleared
    /// on completion or timeout.
    /// </summary>
    private bool switchAgeing = false;

    private enum Window
    {
        Broswer = 0,
        AddResources = 1,
        ChangeAge = 2,
        Currency = 3,
        Misc = 4,
        ChallengePicker = 5,
        AddCollectibles = 6,
        BattleTest = 7,
    }

    void OnEnable()
    {
        isActive = true;
    }

    void OnDisable()
    {
        isActive =  false;
    }

    /// <summary>
    /// Moves the given object under parent rather than instantiating it, resets its local position,
    /// rotation and scale, and copies the parent's layer; with a null argument it returns the
    /// object unchanged.
    /// </summary>
    GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab != null && parent != null)
        {
            Transform t = prefab.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            prefab.layer = parent.layer;
        }
        return prefab;
    }

    void AppThrottler(float latency)
    {

    }

    /// <summary>
    /// 挑战测试
    /// </summary>
    void DoChallengeWindow(int windowID)
    {
        string tag = "21323321";
        // Substring(3, Length - 4) keeps four characters of the eight-character string, starting
        // at index 3, for the button label.
        tag = tag.Substring(3, tag.Length - 4);

        if (GUI.Button(new Rect(15, 70, 290, 120), string.Format("Current:\n{0}\n \n PRESS FOR NEXT", tag)))
        {
        }
        else if (GUI.Button(new Rect(110, 25, 100, 40), "Previous"))
        {
            
        }
    }

    void DoCurrencyWindow(int windowID)
    {
        int y = 30;

        if (GUI.Button(new Rect(15, y, 50, 35), "+100C"))
        {
        }
        else if (GUI.Button(new Rect(75, y, 50, 35), "+1k"))
        {
        }
        else if (GUI.Button(new Rect(135, y, 50, 35), "+10k"))
        {
        }
        else if (GUI.Button(new Rect(195, y, 50, 35), "+100k"))
        {
        }
        else if (GUI.Button(new Rect(255, y, 50, 35), "+500k"))
        {
        }

        y += 45;

        if (GUI.Button(new Rect(15, y, 50, 35), "Plenty"))
        {
        }
        else if (GUI.Button(new Rect(75, y, 50, 35), "Zero"))
        {
        }
        else if (GUI.Button(new Rect(135, y, 50, 35), "Minus"))
        {
        }
    }

    void DoMainWindow(int windowID)
    {
        // Runs InitDebugwin only on the frame the button is clicked.
        if (GUI.Button(new Rect(15, 30, 50, 35), "编辑器"))
        {
            InitDebugwin();
        }
    }

    void DoMetersWindow(int windowID)
    {
        int y = 15;

        // Each row draws its label at 10+y and its slider at 35+y, with y starting at 15 and
        // stepping by 40 per row.
        GUI.Label(new Rect(15, 10+y, 200, 20), "Time Boost: " + timeBoost);
        // The slider returns a float, so the cast truncates; the boost range is 1 to 1000 while
        // the meters use 0 to 200 or 0 to 100.
        timeBoost = (int)GUI.HorizontalSlider(new Rect(25, 35+y, 210, 30), timeBoost, 1, 1000);

        y += 40;

        GUI.Label(new Rect(15, 10 + y, 200, 20), "Fun Meter: " + funMeter);
        funMeter = (int)GUI.HorizontalSlider(new Rect(25, 35 + y, 210, 30), funMeter, 0, 200);

        y += 40;

        GUI.Label(new Rect(15, 10 + y, 200, 20), "Food Meter: " + foodMeter);
        foodMeter = (int)GUI.HorizontalSlider(new Rect(25, 35 + y, 210, 30), foodMeter, 0, 200);

        y += 40;

        GUI.Label(new Rect(15, 10 + y, 200, 20), "Toilet Meter: " + toiletMeter);
        toiletMeter = (int)GUI.HorizontalSlider(new Rect(25, 35 + y, 210, 30), toiletMeter, 0, 100);

        y += 40;

        GUI.Label(new Rect(15, 10 + y, 200, 20), "Sleepy Meter: " + sleepyMeter);
        sleepyMeter = (int)GUI.HorizontalSlider(new Rect(25, 35 + y, 210, 30), sleepyMeter, 0, 100);

        y -= 5;

        if (GUI.Button(new Rect(255, 130, 50, 30), "+Dirt"))
        {
        }
        else if (GUI.Button(new Rect(255, 170, 50, 30), "-Dirt"))
        {
        }
        else if (GUI.Button(new Rect(255, 30, 50, 30), "Max"))
        {
        }
        else if (GUI.Button(new Rect(255, 70, 50, 30), "Min"))
        {
        }
    }

    void DoMiscWindow(int windowID)
    {
        GUI.Label(new Rect(15, 30, 170, 100), "奖牌数量");
        // The field is limited to 5 characters.
        rating = GUI.TextField(new Rect(75, 30, 100, 20), rating, 5);

        if (GUI.Button(new Rect(15, 110, 50, 30), "Gone"))
        {
            int int_rating = 0;
            // int.Parse throws a FormatException when the field is empty or not a number, so no
            // request is sent in that case.
            int_rating = int.Parse(rating);
            // The callback runs when the server answers: it stores the new rating locally, then
            // feeds the returned "data" string to both the league manager and ParseOldLeagueInfo.
            Main.GetInstance().GetServer().SendChangeRating(int_rating, delegate(Dictionary<string, object> data) {
            Main.GetInstance().psm.rating = int_rating;
            LeagueMgr.instance.ParseLeagueIdDivision(data["data"] as string, true);
            ParseOldLeagueInfo(data["data"] as string);
            Debug.LogError("Add Success");
            } );
        }
    }

    private void ParseOldLeagueInfo(string leagueIdDivision)
    {
        // Expects a string of the form "id_division"; for "3_2" the new id is 3 and the division
        // is 2. A string without an underscore makes arr[1] throw.
        string[] arr = leagueIdDivision.Split('_');
        int newLeagueId = int.Parse(arr[0]);
        int newLeagueDivision = int.Parse(arr[1]);

         // Only acts when the id or the division differs from the stored old values.
         if (Main.GetInstance().pm.GetLeague().oldId != newLeagueId || Main.GetInstance().pm.GetLeague().oldDivision != newLeagueDivision)    
         {
            // A negative league id resets the old league through LeagueMgr instead of storing the
            // negative values.
            if (newLeagueId < 0) 
                LeagueMgr.instance.ResetLeagueOld();           
            else
            {
                Main.GetInstance().pm.SetLeagueIdOld(newLeagueId);
                Main.GetInstance().pm.SetLeagueDivisionOld(newLeagueDivision);
            }
         }
    }

    void DoTabWindow(int windowID)
    {
        int x = 5;
        int pad = 2;
        // A local width that shadows the 750 layout constant within this method.
        int width = 75;

        // Columns start at 5, 82, 159 and 236 (x plus 77 per step), in rows at y 20 and 60; the
        // else-if chain handles at most one click per event.
        if (GUI.Button(new Rect((0 + x), 20, width, 30), "预览工具"))
        {
            SelectedWindow = Window.Broswer;
        }
        else if (GUI.Button(new Rect((0 + x) + (width + pad), 20, width, 30), "增加资源"))
        {
            SelectedWindow = Window.AddResources;
        }
        else if (GUI.Button(new Rect((0 + x) + (width + pad) * 2, 20, width, 30), "切换时代"))
        {
            SelectedWindow = Window.ChangeAge;
        }
        else if (GUI.Button(new Rect((0 + x) + (width + pad) * 3, 20, width, 30), "更改奖牌"))
        {
            SelectedWindow = Window.Misc;
        }
        else if (GUI.Button(new Rect((0 + x), 60, width, 30), "增加贸易品"))
        {
            SelectedWindow = Window.AddCollectibles;
        }
        else if (GUI.Button(new Rect((0 + x) + (width + pad), 60, width, 30), "战斗测试"))
        {
            SelectedWindow = Window.BattleTest;
        }
        else if (GUI.Button(new Rect((0 + x) + (width + pad) * 3, 60, width, 30), "Close"))
        {
            // With the speed window open, Close only hides the main panel so OnGUI keeps drawing
            // the speed window; otherwise the whole object is deactivated, which also clears
            // isActive through OnDisable.
            if (!isShowBattleSpeed)
            {
                gameObject.SetActive(false);
            }
            else
            {
                isActive = false;
            }
        }
    }

    void AddResources(int windowID)
    {
        // GUI.skin is shared by all IMGUI drawing, so each alignment is saved and restored right
        // after its one control to avoid changing the look of others.
        TextAnchor anchor = GUI.skin.label.alignment;
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        GUI.Label(new Rect(15, 70, 80, 30), "输入数目");
        GUI.skin.label.alignment = anchor;

        TextAnchor anchor2 = GUI.skin.textField.alignment;
        GUI.skin.textField.alignment = TextAnchor.MiddleCenter;
        inputStr = GUI.TextField(new Rect(75, 70, 110, 30), inputStr);
        GUI.skin.textField.alignment = anchor2;

        // Any text that does not parse, including an empty field, counts as 0, so the add and
        // subtract buttons then pass 0.
        if (!int.TryParse(inputStr, out inputVal))
        {
            inputVal = 0;
        }

        if (GUI.Button(new Rect(15, 30, 50, 30), "GEMS"))
        {

        }
        else if (GUI.Button(new Rect(15, 110, 50, 30), "增加"))
        {
            FakeAdd(TagEnum.GEMS, inputVal);
        }
        else if (GUI.Button(new Rect(15, 150, 50, 30), "减少"))
        {
            FakeSub(TagEnum.GEMS, inputVal);
        }
        else if (GUI.Button(new Rect(75, 30, 50, 30), "FOOD"))
        {

        }
        else if (GUI.Button(new Rect(75, 110, 50, 30), "增加"))
        {
            FakeAdd(TagEnum.FOOD, inputVal);
        }
        else if (GUI.Button(new Rect(75, 150, 50, 30), "减少"))
        {
            FakeSub(TagEnum.FOOD, inputVal);
        }
        else if (GUI.Button(new Rect(135, 30, 50, 30), "GLOD"))
        {

        }
        else if (GUI.Button(new Rect(195, 70, 50, 30), "Reset"))
        {
            // Resets both the parsed value and the text so the field shows "0" on the next frame.
            inputVal = 0;
            inputStr = inputVal.ToString();
        }
        else if (GUI.Button(new Rect(135, 110, 50, 30), "增加"))
        {
            FakeAdd(TagEnum.GOLD, inputVal);
        }
        else if (GUI.Button(new Rect(135, 150, 50, 30), "减少"))
        {
            FakeSub(TagEnum.GOLD, inputVal);
        }
        else if (GUI.Button(new Rect(195, 30, 50, 30), "Oil"))
        {

        }
        else if (GUI.Button(new Rect(195, 110, 50, 30), "增加"))
        {
            FakeAdd(TagEnum.OIL, inputVal);
        }
        else if (GUI.Button(new Rect(195, 150, 50, 30), "减少"))
        {
            FakeSub(TagEnum.OIL, inputVal);
        }
    }

    void AddCollectibles(int windowID)
    {
        // 硬资源
        List<TagEnum> hardResources = new List<TagEnum>()
        {
            TagEnum.GEMS,
            TagEnum.FOOD,
            TagEnum.GOLD,
            TagEnum.OIL,
        };

        // 工艺部门资源
        List<TagEnum> tradeResources = new List<TagEnum>();
        // 从表格中读取所有收藏的资源
        foreach (var c in Main.gameConfig.collectibles)
        {
            // Collects the tags of every collectible in the loaded game config, to tell trade
            // goods apart from the hard resources.
            tradeResources.Add(c.tag);
        }

        // 绘制说明
        GUI.Label(new Rect(30, 40, 100, 30), "资源Tag");
        resourceTagStr = GUI.TextField(new Rect(135, 40, 150, 30), resourceTagStr);

        GUI.Label(new Rect(30, 90, 100, 30), "资源Name");
        string resourceName = "None";
        // Parses the typed tag on every frame; UNSET, or a tag in neither list, leaves the name as
        // "None" and makes Add and Sub do nothing.
        TagEnum tag = Tag.GetTagFromString(resourceTagStr);
        if (tag != TagEnum.UNSET)
        {
            if (hardResources.Contains(tag))
            {
                // OIL gets a fixed label; the other hard resources use the tag description.
                resourceName = tag == TagEnum.OIL ? "石油" : Tag.GetTagDescription(tag);
            }
            else if (tradeResources.Contains(tag))
            {
                resourceName = CollectibleConfig.Get(tag).GetDisplayName();
            }
        }
        GUI.Label(new Rect(135, 90, 100, 30), resourceName);

        GUI.Label(new Rect(30, 140, 100, 30), "资源Amount");
        resourceAmountStr = GUI.TextField(new Rect(155, 140, 100, 30), resourceAmountStr);

        // 增加
        if (GUI.Button(new Rect(80, 190, 75, 35), "Add"))
        {
            int amount;
            // A failed parse leaves amount at 0.
            int.TryParse(resourceAmountStr, out amount);

            if (hardResources.Contains(tag))
            {
                FakeAdd(tag, amount);
            }
            else if (tradeResources.Contains(tag))
            {
                var resourceTag = tag;
                // The same manager call handles both directions; Sub below passes the negated
                // amount.
                TradeGoodsManager.Instance.InitTradeGoods(resourceTag, amount);
            }
        }

        // 减少
        if (GUI.Button(new Rect(175, 190, 75, 35), "Sub"))
        {
            int amount;
            int.TryParse(resourceAmountStr, out amount);

            if (hardResources.Contains(tag))
            {
                FakeSub(tag, amount);
            }
            else if (tradeResources.Contains(tag))
            {
                var resourceTag = tag;
                TradeGoodsManager.Instance.InitTradeGoods(resourceTag, -amount);
            }
        }
    }

    void FakeAdd(TagEnum state, int count)
    {
        // Adds through the player model, then persists with SavePlayerState.
        Main.GetInstance().pm.SimAdd(state, count);
        Main.GetInstance().SavePlayerState();
    }

    void FakeSub(TagEnum state, int count)
    {
        // Clamps the amount to the player's current total, so a total of 30 and a request of 50
        // subtracts 30 and never goes below zero; this path saves with SavePlayerModel rather than
        // SavePlayerState.
        int playerV = Main.GetInstance().pm.GetTotalStat(state);
        Main.GetInstance().pm.SimSubtract(state, Math.Min(count, playerV));

        Main.GetInstance().SavePlayerModel();
    }

    void DoChangeAgeWindow(int windowID)
    {
        if (GUI.Button(new Rect(15, 30, 80, 30), "1_Dawn"))
        {
            // Starts the coroutine by name with the age level 1 to 9 as its argument; the three
            // rows are separate if-chains, each allowing one click per event.
            StartCoroutine("ChangeAgeCoroutine", 1);
        }
        else if (GUI.Button(new Rect(105, 30, 80, 30), "2_Stone"))
        {
            StartCoroutine("ChangeAgeCoroutine", 2);
        }
        else if (GUI.Button(new Rect(195, 30, 80, 30), "3_Bronze"))
        {
            StartCoroutine("ChangeAgeCoroutine", 3);
        }

        if (GUI.Button(new Rect(15, 70, 80, 30), "4_Iron"))
        {
            StartCoroutine("ChangeAgeCoroutine", 4);
        }
        else if (GUI.Button(new Rect(105, 70, 80, 30), "5_Classical"))
        {
            StartCoroutine("ChangeAgeCoroutine", 5);
        }
        else if (GUI.Button(new Rect(195, 70, 80, 30), "6_Medieval"))
        {
            StartCoroutine("ChangeAgeCoroutine", 6);
        }

        if (GUI.Button(new Rect(15, 110, 80, 30), "7_Gun"))
        {
            StartCoroutine("ChangeAgeCoroutine", 7);
        }
        else if (GUI.Button(new Rect(105, 110, 80, 30), "8_Enlight"))
        {
            StartCoroutine("ChangeAgeCoroutine", 8);
        }
        else if (GUI.Button(new Rect(195, 110, 80, 30), "9_Industrial"))
        {
            StartCoroutine("ChangeAgeCoroutine", 9);
        }
    }


    void DoBattleTestWindow(int windowID)
    {
        if (GUI.Button(new Rect(15, 30, 75, 35), "无限技能"))
        {
            // Toggles the spell test flag only when a SpellMgr instance exists.
            if(SpellMgr.instance != null)
                SpellMgr.instance.testing = !SpellMgr.instance.testing;
        }

        if (GUI.Button(new Rect(105, 30, 75, 35), "查看资源"))
        {
            string msg = string.Empty;
            int food = Main.GetInstance().battleMgr.GetStartingFood();
            int gold = Main.GetInstance().battleMgr.GetStartingGold();
            int oil = Main.GetInstance().battleMgr.GetStartingOil();
            msg += string.Format("Food : {0}, Gold : {1}, Oil : {2}", food, gold, oil);

            // Trade goods are added to the log line only when their value, read through the shared
            // battle coefficients, is above zero.
            var other = Main.GetInstance().battleMgr.GetStartingTradeGoods();
            foreach (var t in other)
            {
                string name = CollectibleConfig.Get(t.Key).GetDisplayName();
                int value = t.Value.Get(ref BattleMgr.battleCoefficients);

                if (value > 0)
                {
                    msg += string.Format(", {0} : {1}", name, value);
                }
            }
            Debug.LogWarning("Player info = " + msg);
        }

        if (GUI.Button(new Rect(195, 30, 75, 35), "测试商品"))
        {
            GlobalVars.isShowTestMarket = !GlobalVars.isShowTestMarket;
        }

        if (GUI.Button(new Rect(15, 70, 75, 35), "战斗加速"))
        {
             // Hides the main panel but keeps the GameObject active, so OnGUI goes on drawing the
             // speed window alone.
             isActive = false;
            isShowBattleSpeed = true;
        }

        if (GUI.Button(new Rect(105, 70, 75, 35), "存档-PVE"))
        {
            // The callback receives the save data as a dictionary; the entities and player parts
            // are hashed as text, the results are stored under the keys a, b, c and d, and the
            // whole dictionary is written as JSON to pveData.txt in the data folder.
            Main.GetInstance().GetSaveData(delegate(object saveData)
            {
                Dictionary<string, object> data = saveData as Dictionary<string, object>;
                object entityData = data["entities"];
                object playerData = data["player"];
                string a, c;
                int b, d;
                Util.GetHashForFile(entityData.ToString(), out a, out b);
                Util.GetHashForFile(playerData.ToString(), out c, out d);
                data["a"] = a;
                data["b"] = b;
                data["c"] = c;
                data["d"] = d;
                File.WriteAllText(UnityEngine.Application.dataPath + "/pveData.txt", JsonWriter.Serialize(data));
            }, true);
        }
    }

    void DoBattleSpeed(int id)
    {
        if (GUI.Button(new Rect(5, 20, 30, 35), "X2"))
        {
            // Each speed button takes effect only while the game is in the attack state; outside
            // it the click is ignored.
            if (Main.GetInstance().IsInAttackState())
            {
                Time.timeScale = 2.0f;
                GlobalVars.isBattleAccelerate = true;
            }
        }
        if (GUI.Button(new Rect(45, 20, 30, 35), "X4"))
        {
            if (Main.GetInstance().IsInAttackState())
            {
                Time.timeScale = 4.0f;
                GlobalVars.isBattleAccelerate = true;
            }
        }

        if (GUI.Button(new Rect(85, 20, 30, 35), "X8"))
        {
            if (Main.GetInstance().IsInAttackState())
            {
                Time.timeScale = 8.0f;
                GlobalVars.isBattleAccelerate = true;
            }
        }

        if (GUI.Button(new Rect(125, 20, 50, 35), "Close"))
        {
            // Restores normal time and clears the acceleration flag before hiding; the object is
            // deactivated only if the main panel is already hidden.
            Time.timeScale = 1.0f;
            GlobalVars.isBattleAccelerate = false;
            isShowBattleSpeed = false;
            if (!isActive)
            {
                gameObject.SetActive(false);
            }
        }
    }

    void OnGUI()
    {
        // Skips all drawing unless the main panel or the speed window is shown.
        if ((!isActive) && (!isShowBattleSpeed))
            return;
        scale.x = Screen.width / width;
        scale.y = scale.x;
        scale.z = 1;

        float x = Screen.width / width;
        // x equals scale.y, so the horizontal offset works out to zero and the matrix only scales
        // uniformly from the top-left corner.
        GUI.matrix = Matrix4x4.TRS(new Vector3((x - scale.y) / 2 * 350, 0, 0), Quaternion.identity, scale);

        if (isShowBattleSpeed)
        {
            // Window IDs 0, 1 and 2 are distinct so IMGUI can track the tab window, the sub-window
            // and the speed window separately.
            GUI.Window(2, new Rect(150, 45, 180, 60), DoBattleSpeed, "战斗加速");
        }

        if (!isActive)
        {
            return;
        }

        // GUI.Window returns the window rect, which is stored back so the rect carries over to the
        // next frame.
        windowRect = GUI.Window(0, windowRect, DoTabWindow, "设置");
        // Every sub-window reuses ID 1 and the same rect, so switching tabs replaces the content
        // in place.
        switch (SelectedWindow)
        {
            case Window.Broswer:
                subWindowRect = GUI.Window(1, subWindowRect, DoMainWindow, SelectedWindow.ToString());
                break;
            case Window.AddResources:
                subWindowRect = GUI.Window(1, subWindowRect, AddResources, SelectedWindow.ToString());
                break;
            case Window.ChangeAge:
                subWindowRect = GUI.Window(1, subWindowRect, DoChangeAgeWindow, SelectedWindow.ToString());
                break;
            case Window.Currency:
                subWindowRect = GUI.Window(1, subWindowRect, DoCurrencyWindow, SelectedWindow.ToString());
                break;
            case Window.Misc:
                subWindowRect = GUI.Window(1, subWindowRect, DoMiscWindow, SelectedWindow.ToString());
                break;
            case Window.ChallengePicker:
                subWindowRect = GUI.Window(1, subWindowRect, DoChallengeWindow, SelectedWindow.ToString());
                break;
            case Window.AddCollectibles:
                subWindowRect = GUI.Window(1, subWindowRect, AddCollectibles, SelectedWindow.ToString());
                break;
            case Window.BattleTest:
                subWindowRect = GUI.Window(1, subWindowRect, DoBattleTestWindow, SelectedWindow.ToString());
                break;
        }
    }

    void InitDebugwin()
    {
    }

    IEnumerator ChangeAgeCoroutine(int ageLevel)
    {
        // A second start while a run is in progress exits at once, since the body is skipped and
        // the coroutine ends.
        if (!switchAgeing)
        {
            switchAgeing = true;
            float switchTimeout = 0;
            bool bObjectDone = false;
            bool bModelDone = false;
            bool bAchieveDone = false;
            bool bCampaignDone = false;
            bool bLeaderbdDone = false;
            bool bPSMDone = false;
            bool bQuestDone = false;
            bool bKnapsackDone = false;

            // Loads userdata_<level>.txt from the AgeModel folder under the data path;
            // File.ReadAllText throws if that file is missing.
            var ageData = string.Format(UnityEngine.Application.dataPath + "/ResourcesSrc/TextAsset/AgeModel/userdata_{0}.txt", ageLevel);
            var text = File.ReadAllText(ageData);
            Dictionary<string, object> root = JsonReader.Deserialize(text) as Dictionary<string, object>;
            Dictionary<string, object> blobs = root["blobs"] as Dictionary<string, object>;
            // The Model blob is itself a JSON string; it is parsed so its id can be replaced with
            // the current player's id, then serialized again. The other blobs are sent as stored.
            Dictionary<string, object> playerModel = JsonReader.Deserialize(blobs["Model"] as string) as Dictionary<string, object>;
            playerModel["id"] = Main.GetInstance().player.id.id;

            string model =JsonWriter.Serialize(playerModel);
            string modelObject = blobs["objects"] as string;
            string achieve = blobs["Achieve"] as string;
            string campaign = blobs["Campaign"] as string;
            string leaderbd = blobs["Leaderbd"] as string;
            string pSM = blobs["PSM"] as string;
            string quest = blobs["Quest"] as string;
            string knapsack = blobs["Knapsack"] as string;

            // Eight blob updates are queued, the object blob with "change" and the rest with
            // "update"; each callback sets its own flag, and FlushBatch sends the CHANGE batch.
            Main.GetInstance().GetServer().UpdatePlayerBlobTest(Main.GetInstance().player.id, "object", modelObject, "change", () => { 
                bObjectDone = true;
            }
            );
            Main.GetInstance().GetServer().UpdatePlayerBlobTest(Main.GetInstance().player.id, "Model", model, "update", () => {
                bModelDone = true;
            }
            );
            Main.GetInstance().GetServer().UpdatePlayerBlobTest(Main.GetInstance().player.id, "Achieve", achieve, "update", () => {
                bAchieveDone = true;
            });
            Main.GetInstance().GetServer().UpdatePlayerBlobTest(Main.GetInstance().player.id, "Campaign", campaign, "update", () => {
                bCampaignDone = true;
            });
            Main.GetInstance().GetServer().UpdatePlayerBlobTest(Main.GetInstance().player.id, "Leaderbd", leaderbd, "update", () => {
                bLeaderbdDone = true;
            });
            Main.GetInstance().GetServer().UpdatePlayerBlobTest(Main.GetInstance().player.id, "PSM", pSM, "update", () => {
                bPSMDone = true;
            });
            Main.GetInstance().GetServer().UpdatePlayerBlobTest(Main.GetInstance().player.id, "Quest", quest, "update", () => {
                bQuestDone = true;
            });
            Main.GetInstance().GetServer().UpdatePlayerBlobTest(Main.GetInstance().player.id, "Knapsack", knapsack, "update", () => {
                bKnapsackDone = true;
            });
            Main.GetInstance().GetServer().FlushBatch(ServerNXMREST.BatchType.CHANGE);
            while (true)
            {
                // The else-if chain only finds whether any flag is still false; once all eight are
                // set, the soft reset runs and the guard is cleared.
                if (!bObjectDone)
                { }
                else if (!bModelDone)
                { }
                else if (!bAchieveDone)
                { }
                else if (!bCampaignDone)
                {}
                else if (!bLeaderbdDone)
                {}
                else if (!bPSMDone)
                {}
                else if (!bQuestDone)
                { }
                else if (!bKnapsackDone)
                { }
                else
                {
                    Main.GetInstance().SoftReset();
                    switchAgeing = false;
                    break;
                }
                // Time.deltaTime is scaled by Time.timeScale, so at a battle speed of 4 the
                // 10-second limit passes after about 2.5 real seconds.
                switchTimeout += Time.deltaTime;
                if (switchTimeout > 10)
                {
                    // The guard is cleared before restarting so the new run passes the check at
                    // its start and sends every blob again.
                    switchAgeing = false;
                    StartCoroutine("ChangeAgeCoroutine", ageLevel);
                    break;
                }
                yield return null;
            }
        }
    }

    void Start()
    {
        // The tab window starts at (15, 44.5) with size 320 by 100; the sub-window sits directly
        // below it at y 144.5 with the same width and a height of 250, so the two stacked windows
        // span 350.
        windowRect = new Rect(15, 30 + 14.5f, 320, topMenuHeight);
        subWindowRect = new Rect(windowRect.x, windowRect.y + topMenuHeight, windowRect.width, 350 - topMenuHeight);
    }
}
