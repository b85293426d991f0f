/*
 * Tests the player's music and sound switches, the rate-the-game prompt and the settings window
 * against a Main built in the test. The switches are checked across Player objects made with the
 * same and a different id. The prompt is checked through NativeServices' alert: Prompt reads the
 * first button of the alert on screen and Tap invokes the callback stored for it, so each check
 * depends on which alert is open at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The settings window's music and sound switches, and the rate-the-game prompt.
public class SettingsTests : HomeTest
{
    // The switches are kept in the player's local profile (Player.Set*Enabled, as the settings
    // window's buttons call them) and sound effects play only while sound is on.
    [Fact]
    public void MusicAndSoundSwitchesOutliveTheSessionAndGateSoundEffects()
    {
        // One clip tagged town_hall gives AudioMgr.Play a sound to play or refuse.
        LoadConfig("<Audio><AudioClips><AudioClip tag=\"town_hall\" files=\"click\" interval=\"0\"/></AudioClips><AudioStreams/></Audio>");
        Main main = NewMain();
        LocalServer server = Serve((path, body) => null);
        NewServer(main, server.Url);
        main.player = new Player();
        // Id 8 is the profile the switches are stored under; the Player made at 483 shares it and
        // the one at 487 does not.
        main.player.Init(8, null);
        GlobalVars.AUDIO_MAX_CONCURRENT_CLIPS = GlobalVars.AUDIO_MAX_CONCURRENT_CLIPS_SD = 4;
        AudioMgr.Initialize();
        Assert.True(main.player.IsSoundEnabled());
        Assert.True(AudioMgr.Play(TagEnum.town_hall));

        main.player.SetSoundEnabled(false);
        // Music goes off and back on so that its stored value ends up true while sound stays
        // false, showing that each switch is kept on its own.
        main.player.SetMusicEnabled(false);
        main.player.SetMusicEnabled(true);
        Assert.False(AudioMgr.Play(TagEnum.town_hall));

        Player next = new Player();
        next.Init(8, null);
        // A fresh Player with id 8 reads back sound off and music on, so the switches were stored,
        // not just held in the first object.
        Assert.False(next.IsSoundEnabled());
        Assert.True(next.IsMusicEnabled());
        Player other = new Player();
        other.Init(9, null);
        // Id 9 has nothing stored and starts with sound on.
        Assert.True(other.IsSoundEnabled());
    }

    // Main.RerateApp asks once per game version; "not now" leads to the feedback prompt, and
    // declining that stops the prompts for good. "Rate" opens the store page of the platform.
    [Fact]
    public void RatePromptAsksOncePerVersionUntilThePlayerDeclines()
    {
        // Only the Android link is expected at 515, so that is the platform the test runs as.
        LoadConfig("<gameReviewRating><node platform=\"Kindle\" link=\"amzn://apps/game\"/><node platform=\"Android\" link=\"market://details?id=game\"/></gameReviewRating>");
        Main main = NewMain();
        main.buildVersion = new GameObject("BuildVersion").AddComponent<BuildVersion>();
        main.buildVersion.Init();
        main.pm = new PlayerModel();
        main.miscMessagesMgr = new MiscMessageMgr();
        GlobalVars.localStatisticser = new LocalStatistics();
        GlobalVars.ENABLE_GAME_REVIEW_RATING_RE_PROMPT = true;
        // The button texts go straight into the pre-config localization table so that Prompt and
        // Tap can match them by name.
        Dictionary<string, string> texts = (Dictionary<string, string>)typeof(PreConfigLocMgr).GetField("m_locs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PreConfigLocMgr.instance);
        texts["game_review_rating_button_positive"] = "Rate";
        texts["game_review_rating_button_negative"] = "Not now";
        texts["game_feedback_button_positive"] = "Write";
        texts["game_feedback_button_negative"] = "No thanks";
        List<string> log = new List<string>();
        Application.RegisterLogCallback((text, stack, type) => log.Add(text));
        main.RerateApp();
        Assert.Equal("Rate", Prompt());
        // Asking once records the major version; the call at 517 then finds it already asked and
        // shows nothing.
        Assert.Equal(main.buildVersion.VersionMajor, main.pm.GetTotalStat(TagEnum.STAT_GAME_RATING_VERSION));
        Tap("Rate");
        Assert.Contains("Application.OpenURL: market://details?id=game", log);
        // Clears the alert left by the tap, so Prompt returns null unless RerateApp opens a new
        // one.
        NativeServices.WipeNativePrompts();
        main.RerateApp();
        Assert.Null(Prompt());

        // A stored version one below the current major counts as not yet asked, so the prompt
        // comes back.
        main.pm.DebugSetResource(TagEnum.STAT_GAME_RATING_VERSION, main.buildVersion.VersionMajor - 1);
        main.RerateApp();
        Tap("Not now");
        Assert.Equal("Write", Prompt());
        Tap("No thanks");
        Assert.Null(Prompt());
        Assert.Equal(1, main.pm.GetTotalStat(TagEnum.STAT_GAME_RATING_DONT_SHOW));
        // Even with the stored version reset to 0, the do-not-show flag of 1 keeps RerateApp
        // silent.
        main.pm.DebugSetResource(TagEnum.STAT_GAME_RATING_VERSION, 0);
        main.RerateApp();
        Assert.Null(Prompt());
    }

    // The HUD's settings button (WinMgr.ShowSettingsWin) opens the window with the current language's
    // name; its music and sound buttons switch them, and an entry of its language list asks to load it.
    [Fact]
    public void SettingsWindowShowsTheLanguageAndItsButtonsWork()
    {
        Home();
        main.player.Init(1, null);
        main.pm.id = main.player.id;
        main.buildVersion.Init();
        SetField(main, "m_inputArbitrator", new GameInputArbitrator());
        PopupWinController popup = new GameObject("OkCancelWin").AddComponent<PopupWinController>();
        Widgets(popup);
        SetField(popup, "bodyLabel", new GameObject("body").AddComponent<UILabel>());
        SetField(WinMgr.GetInstance(), "m_okCancelWin", popup);
        // With ja-jp set, the window is expected to show that language's own name, not an English
        // one.
        LocMgr.instance.SetLanguage("ja-jp");
        GlobalVars.UnlockLanguages = true;
        SettingsWinController win = new GameObject("SettingsWin").AddComponent<SettingsWinController>();
        Widgets(win);
        win.panelAnimation = win.gameObject.AddComponent<TweenScale>();
        // The window's code reaches a Frame sprite, a TitleLabel and a UIButton on each of these
        // buttons, so each must exist.
        foreach (GameObject button in new[] { win.googlePlayButton, win.facebookButton, win.toyLogin })
        {
            Child<UISprite>(button, "Frame");
            Child<UILabel>(button, "TitleLabel");
            button.AddComponent<UIButton>();
        }
        Child<UILabel>(win.languageEntryButton, "TitleLabel");
        Child<TweenScale>(win.musicButton, "checkSprite").gameObject.AddComponent<TweenAlpha>();
        Child<TweenScale>(win.soundEffectsButton, "checkSprite").gameObject.AddComponent<TweenAlpha>();
        SetField(WinMgr.GetInstance(), "m_settingsWin", win);

        WinMgr.GetInstance().ShowSettingsWin();
        Assert.Equal("日本語 (日本)", win.locLabel.text);
        UICamera.Notify(win.musicButton, "OnClick", null);
        Assert.False(main.player.IsMusicEnabled());
        UICamera.Notify(win.soundEffectsButton, "OnClick", null);
        Assert.False(main.player.IsSoundEnabled());
        UICamera.Notify(win.languageButton, "OnClick", null);
        // With UnlockLanguages on, the list holds 7 entries, and English (United States) is the
        // first.
        Assert.Equal(7, win.scrollGrid.transform.childCount);
        Transform english = win.scrollGrid.transform.GetChild(0);
        Assert.Equal("English (United States)", english.GetComponentInChildren<UILabel>().text);
        UICamera.Notify(english.gameObject, "OnClick", null);
        // Picking a language opens the ok-cancel popup, whose title is the raw key because no text
        // is loaded for it.
        Assert.Equal("language_change_title", popup.titleLabel.text);
    }

    // The first button of the alert on screen, null when none is.
    static string Prompt()
    {
        // The field is static, hence the null target.
        return (string)typeof(NativeServices).GetField("m_alertButtonOne", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    // The player taps a button of the device's alert box.
    static void Tap(string button)
    {
        // The alert's callback is handed the button text, just as a tap on that button would do.
        Action<string> onClick = (Action<string>)typeof(NativeStuff).GetField("s_onClick", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        onClick(button);
    }
}
