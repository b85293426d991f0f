/*
 * Builds a debug menu window. Init allocates the cheat list, has CreateCheats fill it with
 * captioned actions, clones a hidden button prefab into the grid for each entry, and wires each
 * clone's click to its action. Most actions hide this window and then open another window through
 * WinMgr; a few set global flags or the frame rate instead. CreateCheats expects the list Init
 * allocates, so it must not run before Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugWinController : MonoBehaviour
{
    /// <summary>
    /// Button prefab cloned once per cheat; Init reparents it under this window and deactivates it
    /// before cloning.
    /// </summary>
    public UnityEngine.GameObject button;
    public UIGrid buttonGrid;
    public UnityEngine.GameObject closeButton;

    List<SettingsButton> m_cheatList;

    public void CreateCheats()
    {
        // Buttons are created in the order entries are added here.
        m_cheatList.Add(new SettingsButton("上帝模式", () =>
        {
            Main.GetInstance().ToggleGodMode();
        }));

        // Unlike most entries, this one opens its editor without hiding this window first.
        m_cheatList.Add(new SettingsButton("地图编辑器",
            () => WinMgr.GetInstance().mapEditorWin.StartMapEditorMode(false, false)));

        m_cheatList.Add(new SettingsButton("选择国家", () =>
        {
            HideDebugWin();
            WinMgr.GetInstance().ShowNationSelect(false, null);
        }));

        m_cheatList.Add(new SettingsButton("世界编辑器", () =>
        {
            UnityEngine.Debug.Log("God Mod Running!!!");
            // Forces god mode on rather than toggling it, then opens the world editor.
            Main.godMode = true;
            HideDebugWin();
            WinMgr.GetInstance().ToggleWorldEditor();
        }));


        m_cheatList.Add(new SettingsButton("战斗测试", () =>
        {
            HideDebugWin();
            WinMgr.GetInstance().ToggleCombatTest();
        }));

        m_cheatList.Add(new SettingsButton("对象查看器", () =>
        {
            Main.godMode = true;
            HideDebugWin();
            WinMgr.GetInstance().ToggleObjectViewWin();
        }));

        m_cheatList.Add(new SettingsButton("防御登陆", () =>
        {
            HideDebugWin();
            WinMgr.GetInstance().ToggleAttackHistoryLoginWin();
        }));
        // The keyboard entry is added only on mobile devices, so other platforms get one fewer
        // button.
        if (Util.IsMobileDevice())
        {
            m_cheatList.Add(new SettingsButton("键盘", () =>
            {
                HideDebugWin();
                Main.GetInstance().inputHandler.ShowKeyboard();
            }));
        }

        m_cheatList.Add(new SettingsButton("回放", () =>
        {
            HideDebugWin();
            WinMgr.GetInstance().ToggleReplays();
        }));

        m_cheatList.Add(new SettingsButton("部落信息", () =>
        {
            HideDebugWin();
            WinMgr.GetInstance().ToggleClanInfo();
        }));

        m_cheatList.Add(new SettingsButton("60 FPS", () =>
        {
            // Switches between two rates: 30 becomes 60 and 60 becomes 30; any value of 30 or
            // less, negatives included, becomes 60.
            UnityEngine.Application.targetFrameRate = (UnityEngine.Application.targetFrameRate <= 30 ? 60 : 30);
        }));

        m_cheatList.Add(new SettingsButton("职员表", () =>
        {
            HideDebugWin();
            WinMgr.GetInstance().ShowCreditsWin();
        }));

        m_cheatList.Add(new SettingsButton("单元测试", () =>
        {
            HideDebugWin();
            WinMgr.GetInstance().ShowUnitTestWin();
        }));

        // This entry and the next call WinMgr directly and leave this window open.
        m_cheatList.Add(new SettingsButton("出湾", () =>
        {
            WinMgr.GetInstance().ShowLeagueBonusWinDebugNotInLeague();
        })); 
        
        m_cheatList.Add(new SettingsButton("入湾", () =>    
        {
            WinMgr.GetInstance().ShowLeagueBonusWinDebugInLeague();
        }));
    }

    public void Init()
    {
        // A new list on each call, so the list never holds entries from an earlier Init.
        m_cheatList = new List<SettingsButton>();
        CreateCheats();

        // the button prefab MUST be invisible when it's parented, otherwise it will render once until hidden right here
        Util.Parent(button.gameObject, this.gameObject);
        button.gameObject.SetActive(false);

        foreach (SettingsButton settingsButton in m_cheatList)
        {
            // Clones the prefab under the grid; the clone starts inactive because the prefab was
            // deactivated above.
            UnityEngine.GameObject buttonChild = NGUITools.AddChild(buttonGrid.gameObject, button.gameObject);
            // Spaces become line breaks, so "60 FPS" shows on two lines.
            buttonChild.transform.FindChild("Label").GetComponent<UILabel>().text = settingsButton.text.Replace(" ", "\n");
            // Adds InputHandler by its type name and casts the result; its click event is what
            // runs the cheat.
            InputHandler inputHandler = buttonChild.AddComponent("InputHandler") as InputHandler;

            // Subscribes the Invoke method of the current onClick delegate, so each click runs the
            // action held at this moment.
            inputHandler.OnClickEventCallback += new InputHandler.OnClickEvent(settingsButton.onClick.Invoke);
            // Only entries built with the three-argument constructor have setColor, and none in
            // CreateCheats do; such an entry stores the clone's UIButtonColor and gets its first
            // colour here.
            if (settingsButton.setColor != null)
            {
                settingsButton.buttonColor = buttonChild.GetComponent<UIButtonColor>();
                settingsButton.setColor(settingsButton.buttonColor);
            }

            buttonChild.SetActive(true); // turn it back on
        }
        // Asks the grid to lay out the new children on its next update.
        buttonGrid.repositionNow = true;

        // Passes the window and its close button to WinMgr's shared modal setup.
        WinMgr.ModalInitHelper(this.gameObject, closeButton, null);

        collider.enabled = false;
    }

    public void OnEnabled()
    {
    }

    void HideDebugWin()
    {
        // Deactivates the whole window; the list and the built buttons stay as they are.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Pairs a caption with its click action and an optional colour callback that receives the
    /// button's UIButtonColor.
    /// </summary>
    class SettingsButton
    {
        public System.Action onClick;
        public System.Action<UIButtonColor> setColor;
        public UIButtonColor buttonColor;
        public string text;

        public SettingsButton(string text, System.Action onClick)
        {
            this.text = text;
            this.onClick = onClick;
            this.setColor = null;
        }

        public SettingsButton(string text, System.Action onClick, System.Action<UIButtonColor> setColor)
        {
            this.text = text;
            this.setColor = setColor;
            // Wraps the action so every click runs it and then reapplies setColor with
            // buttonColor, which Init assigns before any click can happen.
            this.onClick = () =>
            {
                onClick();
                setColor(this.buttonColor);
            };
        }
    }
}
