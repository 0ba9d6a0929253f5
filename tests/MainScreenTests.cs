/*
 * Main-screen tests that drive the built scene through text commands: `tap` presses a button by
 * path, `wait` advances time, and `show` prints the visible screen, where tappable buttons carry
 * "[tap]". Each test checks that printed log, often the Audio, OpenURL and analytics lines, along
 * with the PlayerPrefs values the screen writes. Calling start() again inside a test relaunches
 * the scene on the same prefs file, which is how settings are checked across a restart. Every test
 * begins on a later launch unless it asks for the first one.
 */
using System;
using UnityEngine;
using Xunit;

public class MainScreenTests : GameTest
{
    // The subject escaped once: UTF-8 bytes as %XX, no %25.
    const string mailto = @"\[OpenURL\] mailto:appinfo@company\.example\?subject=(%[0-9A-F]{2}|GO)+&body=\n";

    [Fact]
    public void MenuOpensViewsAndLinks()
    {
        start();
        // The menu starts closed; the settings button appears under _menu only after _btnMenu is
        // tapped.
        Assert.Contains("_menu/_btnSetting [tap]", run("tap _btnMenu\nshow"));
        // The four link buttons run in one batch, so their URLs land in one string and each is
        // then looked for separately.
        string urls = run("tap _btnTerms\ntap _btnPrivacy\ntap _btnCompany\ntap _btnContact");
        Assert.Contains("[OpenURL] http://www.company.example/jp/terms.html", urls);
        Assert.Contains("[OpenURL] http://www.company.example/jp/privacy.html", urls);
        // The trailing newline pins this URL to the end of its line, so it cannot match as a
        // prefix of the terms or privacy URLs.
        Assert.Contains("[OpenURL] http://www.company.example/jp/\n", urls);
        Assert.Matches(mailto, urls);
        Assert.Contains("GA event: Library / Access", run("tap _btnLibrary"));
        Assert.Contains("_library/_btnClose [tap]", run("show"));
        Assert.Contains("_storyView/page1", run("tap _btnStory\nshow"));
        Assert.Contains("_settingView/_btnBgmOn [tap]", run("tap _btnSetting\nshow"));
        Assert.Contains("_howToView/_btnBack [tap]", run("tap _menu/_btnHowTo\nshow"));
        // Opening the level list from the menu is expected to close the menu as well.
        string screen = run("tap _menu/_btnLevel\nshow");
        Assert.DoesNotContain("Canvas/_menu", screen);
        Assert.Contains("_levelView/_btnLevel0 [tap]", screen);
        Assert.DoesNotContain("Canvas/_menu", run("tap _btnMenu\ntap _menu/_btnClose\nshow"));
    }

    [Fact]
    public void MenuInitializedTwiceKeepsOneListenerAndEscapesOnce()
    {
        start();
        // A second initialize is the case under test: a listener added twice would play se_enter
        // twice, and a subject escaped twice would contain %25.
        find<MenuController>().initialize();
        run("tap _btnMenu");
        string output = run("tap _btnContact");
        // Anchored at both ends, so exactly one sound line and one mailto line may appear; any
        // duplicate fails the match.
        Assert.Matches("^\\[Audio\\] play se_enter\n" + mailto + "$", output);
    }

    [Fact]
    public void SettingsSwitchBgmAcrossRestartAndSe()
    {
        Assert.Contains("[Audio] play bgm_main", start());
        Assert.Contains("[Audio] stop bgm_main", run("tap _btnMenu\ntap _btnSetting\ntap _btnBgmOff"));
        // The BGM switch is saved as isBgm 0, and the relaunch on the next line must honor it.
        Assert.Equal(0, PlayerPrefs.GetInt("isBgm"));
        Assert.DoesNotContain("bgm_main", start());
        Assert.Contains("[Audio] play bgm_main", run("tap _btnMenu\ntap _btnSetting\ntap _btnBgmOn"));
        // With SE off, going back and reopening the menu must play no enter sound.
        Assert.DoesNotContain("se_enter", run("tap _btnSeOff\ntap _settingView/_btnBack\ntap _btnMenu"));
        Assert.DoesNotContain("_settingView", run("show"));
    }

    [Fact]
    public void SeOffAcrossRestartKeepsBgmAndMutesStoryVoice()
    {
        start();
        run("tap _btnMenu\ntap _btnSetting\ntap _btnSeOff");
        Assert.Contains("[Audio] play bgm_main", start());
        // The default of 1 lets this pass whether isBgm was written as 1 or never written, so
        // turning SE off must not set it to 0.
        Assert.Equal(1, PlayerPrefs.GetInt("isBgm", 1));
        string output = run("tap _btnMenu\ntap _btnStory\nshow");
        Assert.DoesNotContain("voice_", output);
        // With SE off, the story plays no voices and its sound toggle opens switched off.
        Assert.Contains("_storySoundToggle [tap] switch off", output);
    }

    [Fact]
    public void StoryPagesWithVoicesThenFirstFlagAndMainBgm()
    {
        // On a first launch the story opens by itself with the title BGM and the first page's
        // voice.
        string output = start(firstLaunch: true);
        Assert.Contains("[Audio] play bgm_title", output);
        Assert.Contains("[Audio] play voice_1", output);
        Assert.Contains("[Audio] play voice_2", run("tap _btnNext"));
        // Page 3 plays voice_3 at once and voice_4 within the 1.5 s wait.
        output = run("tap _btnNext\nwait 1.5\nshow");
        Assert.Contains("[Audio] play voice_3", output);
        Assert.Contains("[Audio] play voice_4", output);
        Assert.Contains("_storyView/page3/text \"ストーリー 3\"", output);
        // The first-launch flag stays unset while the story is still open.
        Assert.Equal(0, PlayerPrefs.GetInt("first", 0));
        // Leaving the last page ends the story, starts the main BGM and only then sets first to 1.
        Assert.Contains("[Audio] play bgm_main", run("tap _btnNext"));
        Assert.Equal(1, PlayerPrefs.GetInt("first", 0));
        Assert.DoesNotContain("_storyView", run("show"));
    }

    [Fact]
    public void StoryVoiceToggleSwitchesSoundOffAndOn()
    {
        start();
        string output = run("tap _btnMenu\ntap _btnStory\ntap _storySoundToggle");
        Assert.Contains("[Audio] stop bgm_title", output);
        Assert.Contains("[Audio] stop voice_1", output);
        // The story toggle writes both isBgm and isSe, so a sum of 0 means both are off and a sum
        // of 2 means both are on.
        Assert.Equal(0, PlayerPrefs.GetInt("isBgm") + PlayerPrefs.GetInt("isSe"));
        // While sound is off, turning the page must print no Audio line at all.
        Assert.DoesNotContain("[Audio]", run("tap _btnNext"));
        Assert.Contains("[Audio] play voice_2", run("tap _storySoundToggle"));
        Assert.Equal(2, PlayerPrefs.GetInt("isBgm") + PlayerPrefs.GetInt("isSe"));
    }

    [Fact]
    public void HowToFromMenuAndOnFirstLaunch()
    {
        start();
        string screen = run("tap _btnMenu\ntap _menu/_btnHowTo\nshow");
        Assert.Contains("_howToView/_btnMenu [tap]", screen);
        // The how-to opened from the menu has a menu button but no start button.
        Assert.DoesNotContain("_btnStart", screen);
        Assert.Contains("se_enter", run("tap _howToView/_btnBack"));
        Assert.DoesNotContain("_howToView", run("show"));
        run("tap _menu/_btnHowTo\ntap _howToView/_btnMenu");
        Assert.DoesNotContain("_howToView", run("show"));
        // start(firstLaunch: true) does not clear the flag the earlier start() set, so it is reset
        // here to get a real first launch.
        PlayerPrefs.SetInt("first", 0);
        start(firstLaunch: true);
        // On the first-launch path, the start button closes the how-to and begins the main BGM.
        Assert.Contains("[Audio] play bgm_main", run("tap _btnStart"));
        Assert.DoesNotContain("_howToView", run("show"));
    }

    [Fact]
    public void ArToggleShowsCameraIsRememberedAndStops()
    {
        start();
        Assert.Contains("[Camera] play", run("tap _btnTggle"));
        Assert.Contains("Canvas/_rawImage texture WebCamTexture", run("show"));
        // The relaunch reopens the camera because the AR state was saved.
        Assert.Contains("[Camera] play", start());
        Assert.Contains("_btnTggle [tap] switch on", run("show"));
        Assert.Contains("[Camera] stop", run("tap _btnTggle"));
        Assert.DoesNotContain("texture", run("show"));
        // Stopping the camera saves ar_mode as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("ar_mode"));
    }

    [Fact]
    public void RewardVideoGivesOneBallCappedAtLimit()
    {
        // Nine balls against a limit of 10 for level 0, so one reward fills the stock exactly.
        PlayerPrefs.SetInt("ball_stack_0", 9);
        start();
        Assert.Contains("[Audio] stop bgm_main", run("tap _rewardButton"));
        // The two waits place the end of the reward between 1.9 s and 2.1 s after the tap.
        Assert.DoesNotContain("finished", run("wait 1.9"));
        string output = run("wait 0.2\nshow");
        Assert.Contains("[Audio] play bgm_main", output);
        Assert.Contains("_ballCountText \"10 / 10\"", output);
        Assert.Contains("_rewardDialog/_rewardCloseButton [tap]", output);
        Assert.DoesNotContain("_rewardDialog", run("tap _rewardCloseButton\nshow"));
        // A second reward at 10 / 10 is expected to leave the count at the cap.
        Assert.Contains("_ballCountText \"10 / 10\"", run("tap _rewardButton\nwait 2.1\nshow"));
    }

    [Fact]
    public void DebugSlidersSetRefillAndUseCount()
    {
        // 700000000 ticks is 70 s, at 10,000,000 ticks per second.
        PlayerPrefs.SetInt("ball_stack_0", 5);
        PlayerPrefs.SetString("last_check_date_0", (DateTime.Now.Ticks - 700000000L).ToString());
        start();
        Assert.Contains("_debugView/_recoveryTime slider 60", run("tap _btnDebug\nshow"));
        // The 70 s covers one whole 60 s interval; at 2 balls per interval that gives 5 + 2 = 7.
        Assert.Contains("_ballCountText \"7 / 10\"", run("slide _recoveryCount 2.7\nwait 1.1\nshow"));
        run("slide _recoveryTime 300\nslide _useCount 3");
        // The slider value 2.7 is saved as 2, so it is truncated rather than rounded.
        Assert.Equal(new[] { 2, 300, 3 }, new[] { PlayerPrefs.GetInt("upCount"), PlayerPrefs.GetInt("countTime"), PlayerPrefs.GetInt("useCount") });
        // The 300 s interval printed in ticks is 300 × 10,000,000 = 3000000000.
        Assert.Contains("count : 3000000000", run("tap _btnLevelBack"));
        Assert.DoesNotContain("_debugView", run("tap _debugView/_btnClose\nshow"));
    }

    [Fact]
    public void FpsTextCountsFramesEachSecond()
    {
        start();
        // No FPS number is shown before the first full second has passed.
        Assert.DoesNotContain("_fpsText \"", run("wait 0.5\nshow"));
        // The count for the first second is allowed to be anywhere from 30 to 32.
        Assert.Matches("_fpsText \"3[0-2]\"", run("wait 1\nshow"));
    }

    [Fact]
    public void ReloadBuildsTheSceneAgain()
    {
        start();
        MenuController old = find<MenuController>();
        // The reload runs startup again, so the StartUp analytics event is logged a second time.
        Assert.Contains("GA event: Application / StartUp", run("tap _btnMenu\ntap _btnReload\nwait 0.1"));
        // Unity's overloaded == makes a destroyed object compare equal to null, so this is the
        // check that the old controller was destroyed; Assert.Null would still see a live
        // reference.
        Assert.True(old == null);
        Assert.NotNull(find<MenuController>());
        // The rebuilt scene comes up with the menu closed.
        Assert.DoesNotContain("Canvas/_menu", run("show"));
    }

    [Fact]
    public void WebButtonOpensSite()
    {
        start();
        Assert.Contains("[OpenURL] http://game-site.example/", run("tap _btnWeb"));
    }
}
