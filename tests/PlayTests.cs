/*
 * Gameplay tests covering level selection, the per-level ball stock and its refill over time,
 * throwing by flick, catching monsters, the library, SNS sharing and the catch and spawn formulas.
 * Most tests seed PlayerPrefs before start(), with ball stacks, check dates and owned monsters, so
 * the scene loads in a known state. Random.InitState is called after start() to make hits, escapes
 * and spawns repeatable. The refill and formula tests also call UserInfo and MonsterController
 * directly.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Both flicks start at (540, 460); Up ends straight above and hits, while Side ends to the
    /// right and up and, in these tests, misses.
    /// </summary>
    const string Up = "flick 540 460 540 1000", Side = "flick 540 460 1000 1000";
    /// <summary>
    /// Uses one sleep item: opens the item view, presses the sleep entry's button, confirms and
    /// closes the view.
    /// </summary>
    const string Sleep = "tap _btnItem\ntap sleep/_btnClose\ntap _btnYes\ntap _item/_btnClose\n";

    static string ago(int seconds)
    {
        // Gives a last_check_date value in ticks for a moment the given number of seconds ago.
        return DateTime.Now.AddSeconds(-seconds).Ticks.ToString();
    }

    static Transform tiles()
    {
        // Child i of the library list shows monster id i + 1; the checks on GetChild(6) and
        // GetChild(5) depend on that order.
        return find<LibraryViewController>()._listView;
    }

    [Fact]
    public void LevelSelectShowsItsStockAndMonsterAndBackRemovesIt()
    {
        start();
        for (int i = 0; i < 3; i++)
        {
            // Limits are 10, 15 and 20 for levels 0, 1 and 2.
            string limit = (10 + 5 * i).ToString();
            string o = run("tap _btnLevel" + i + "\nshow");
            Assert.Contains("_ballCountText \"" + limit + " / " + limit + "\"", o);
            Assert.Contains("\nMonster sprite Image/", o);
            Assert.True(find<Throw>().getCanTouch());
            o = run("tap _btnLevelBack\nshow");
            // Going back to the level list saves the level, records its check date and leaves
            // throwing disabled.
            Assert.Contains("Save : ", o);
            Assert.Contains("_levelView/_btnLevel0 [tap]", o);
            Assert.DoesNotContain("\nMonster ", o);
            Assert.False(find<Throw>().getCanTouch());
            Assert.True(PlayerPrefs.HasKey("last_check_date_" + i));
        }
    }

    [Fact]
    public void StockBelowLimitRefillsByWholeIntervalsCapped()
    {
        PlayerPrefs.SetInt("countTime", 300);
        // difficult_mode 1 makes level 1 the level shown at start.
        PlayerPrefs.SetInt("difficult_mode", 1);
        PlayerPrefs.SetInt("ball_stack_1", 5);
        PlayerPrefs.SetString("last_check_date_1", ago(700));
        PlayerPrefs.SetInt("ball_stack_2", 19);
        PlayerPrefs.SetString("last_check_date_2", ago(700));
        start();
        // 700 s holds two whole 300 s intervals, so 5 + 2 = 7, and the leftover 100 s adds
        // nothing.
        Assert.Contains("_ballCountText \"7 / 15\"", run("show"));
        // Two intervals would take 19 to 21, which is capped at level 2's limit of 20.
        Assert.Contains("_ballCountText \"20 / 20\"", run("tap _btnLevel2\nshow"));
    }

    [Fact]
    public void FlickThrowsMissResetsAndNoBallsPromptLeadsToShopOrLevels()
    {
        // A check date of now keeps any refill from changing the counts during the test.
        PlayerPrefs.SetString("last_check_date_0", ago(0));
        PlayerPrefs.SetInt("ball_stack_0", 2);
        start();
        Ball ball = find<Ball>();
        // Neither a 10 px flick nor a downward one throws: the count stays at 2 and the ball stays
        // at y -5.
        string o = run("tap _btnLevel0\nflick 540 460 540 470\nflick 540 460 540 200\nshow");
        Assert.Contains("\"2 / 10\"", o);
        Assert.Equal(-5f, ball.transform.position.y);
        // A real throw hides the menu button and saves the reduced stack right away.
        o = run(Side + "\nshow");
        Assert.Contains("se_attack", o);
        Assert.DoesNotContain("_btnMenu", o);
        Assert.Equal(1, PlayerPrefs.GetInt("ball_stack_0"));
        // After 2.5 s the missed ball is back at y -5 and touch is enabled again.
        o = run("wait 2.5\nshow");
        Assert.Contains("_btnMenu [tap]", o);
        Assert.Contains("\"1 / 10\"", o);
        Assert.Equal(-5f, ball.transform.position.y);
        Assert.True(find<Throw>().getCanTouch());
        Assert.DoesNotContain("_notEnoughView", o);
        // This throw uses the last ball, so the not-enough prompt appears once the miss resets.
        o = run(Side + "\nwait 2.5\nshow");
        Assert.Contains("_notEnoughView/_notEnoughOk [tap]", o);
        o = run("tap _notEnoughOk\nshow");
        Assert.Contains("GA event: Shop / Access", o);
        Assert.Contains("Canvas/_shop/_btnClose [tap]", o);
        // Closing the shop keeps the prompt; No then returns to the level list and removes the
        // monster.
        o = run("tap _shop/_btnClose\ntap _notEnoughNo\nshow");
        Assert.Contains("_levelView/_btnLevel0 [tap]", o);
        Assert.DoesNotContain("_notEnoughView", o);
        Assert.DoesNotContain("\nMonster ", o);
    }

    [Fact]
    public void HitEscapesOrCatchesShowsDetailOwnsItAndCompletes()
    {
        // Owning monsters 1 to 6 leaves monster 7 as the one to catch and makes this catch
        // complete level 1.
        for (int id = 1; id <= 6; id++) PlayerPrefs.SetInt("Monster" + id, 1);
        PlayerPrefs.SetInt("item_stock_sleep", 2);
        start();
        UnityEngine.Random.InitState(12);
        // With seed 12 this first hit lets the monster escape.
        string o = run("tap _btnLevel0\n" + Up + "\nwait 1\nshow");
        Assert.Contains("逃げられた : オオゾラオウ", o);
        Assert.Contains("_btnMenu [tap]", o);
        Assert.Contains("_detailGetView (below the screen)", o);
        // A sleep item before the same throw turns the hit into a catch.
        o = run(Sleep + Up + "\nwait 1\nshow");
        Assert.Contains("_detailGetView/_monsterName \"オオゾラオウ\"", o);
        Assert.Contains("_detailGetView/_monsterDetails \"雲の上", o);
        // A rarity of 8 shows as "×8" with the high-rarity mark instead of star icons.
        Assert.Contains("_detailGetView/_rareText \"×8\"", o);
        Assert.Contains("_detailGetView/_highStar", o);
        Assert.DoesNotContain("_StarPanel/star", o);
        Assert.Contains("_levelText \"レベル1 コンプリート！", o);
        Assert.Equal(1, PlayerPrefs.GetInt("Monster7"));
        // The library tile updates straight away, without reopening the library.
        Assert.Equal("オオゾラオウ", tiles().GetChild(6).GetComponent<LibraryContentController>()._nameText.text);
        float wind = find<MainController>()._window;
        // Closing the detail spawns exactly one new monster and sets a new wind value.
        o = run("tap mCloseButton\nwait 1\nshow");
        Assert.Single(Regex.Matches(o, "Monster : "));
        Assert.Contains("_detailGetView (below the screen)", o);
        Assert.Contains("_btnMenu [tap]", o);
        Assert.True(find<Throw>().getCanTouch());
        Assert.NotEqual(wind, find<MainController>()._window);
        // The second sleep item gives a second catch that also spawns exactly once.
        Assert.Single(Regex.Matches(run(Sleep + Up + "\nwait 1\ntap mCloseButton"), "Monster : "));
    }

    [Fact]
    public void LibraryListsAllOwnedOpenDetailUnownedShowIds()
    {
        PlayerPrefs.SetInt("Monster1", 1);
        PlayerPrefs.SetInt("Monster6", 1);
        string o = start() + run("tap _btnMenu\ntap _btnLibrary\nshow");
        // All seven monsters get a tile, whether owned or not.
        Assert.Equal(7, Regex.Matches(o, "_listView/LibraryItem\\(Clone\\) \\[").Count);
        Assert.Contains("LibraryItem(Clone) [tap]\nCanvas/_library/_listView/LibraryItem(Clone)/_itemImage sprite Image/01\nCanvas/_library/_listView/LibraryItem(Clone)/_nameText \"ピヨマル\"", o);
        // An unowned tile cannot be tapped and shows its id in place of a name.
        Assert.Contains("[cannot tap]\nCanvas/_library/_listView/LibraryItem(Clone)/_itemImage sprite Image/02\nCanvas/_library/_listView/LibraryItem(Clone)/_nameText \"2\"", o);
        Assert.Contains("_nameText \"ツキミミ\"", o);
        o = run("tap LibraryItem(Clone)\nshow");
        Assert.Contains("_detail/_itemName \"ピヨマル\"", o);
        // Rarity 1 shows one star.
        Assert.Contains("_StarsPanel/star1", o);
        Assert.DoesNotContain("_StarsPanel/star2", o);
        // `tap` reaches only the first tile with a given name, so the sixth tile's button is
        // invoked directly.
        tiles().GetChild(5).GetComponent<Button>().onClick.Invoke();
        o = run("show");
        Assert.Contains("_detail/_rareText \"×6\"", o);
        Assert.Contains("_detail/_highStar", o);
        Assert.DoesNotContain("_StarsPanel/star1", o);
        LibraryContentController tile = tiles().GetChild(1).GetComponent<LibraryContentController>();
        // A thumbnail with id "99" is expected to make the tile show Image/01.
        tile.SetThumbnail(new MonsterInfo("x", 1, "", "99", 2));
        Assert.Equal("Image/01", tile._itemImage.sprite.name);
    }

    [Fact]
    public void BothDetailViewsShareToEachSns()
    {
        start();
        UnityEngine.Random.InitState(1);
        // The same three SNS buttons are pressed once on the catch detail and once on the library
        // detail.
        string o = run("tap _btnLevel0\n" + Up + "\nwait 1\ntap _detailGetView/_btnTwitter\ntap _detailGetView/_btnFacebook\ntap _detailGetView/_btnLine\ntap mCloseButton\n"
            + "tap _btnMenu\ntap _btnLibrary\ntap LibraryItem(Clone)\ntap _detail/_btnTwitter\ntap _detail/_btnFacebook\ntap _detail/_btnLine");
        foreach (string sns in new[] { "twitter", "facebook", "line" })
            Assert.Equal(2, Regex.Matches(o, "\\[SNS\\] " + sns + ": モンスターをつかまえたよ！").Count);
    }

    [Fact]
    public void RefillCountsWholeIntervalsPerLevelKeys()
    {
        PlayerPrefs.SetInt("countTime", 300);
        PlayerPrefs.SetInt("ball_stack_0", 3);
        PlayerPrefs.SetString("last_check_date_0", ago(0));
        start();
        UserInfo u = find<UserInfo>();
        // The argument is elapsed ticks; 299 s is short of one 300 s interval, so the stock stays
        // at 3.
        u.checkCount(299 * 10000000L);
        Assert.Equal(3, u.m_BallStock);
        // 600 s is two intervals: 3 + 2 = 5.
        u.checkCount(600 * 10000000L);
        Assert.Equal(5, u.m_BallStock);
        // 9000 s would add 30, capped at level 0's limit of 10.
        u.checkCount(9000 * 10000000L);
        Assert.Equal(10, u.m_BallStock);
        string d0 = PlayerPrefs.GetString("last_check_date_0");
        // Changing the mode switches the limit, and the keys used below, to level 1.
        u.m_DifficultMode = 1;
        Assert.Equal(15, u.m_BallLimit);
        u.checkCount(300 * 10000000L);
        u.useBall();
        // Only level 1's keys change; level 0's stack and check date are left as they were.
        Assert.Equal(14, PlayerPrefs.GetInt("ball_stack_1"));
        Assert.Equal(10, PlayerPrefs.GetInt("ball_stack_0"));
        Assert.True(PlayerPrefs.HasKey("last_check_date_1"));
        Assert.Equal(d0, PlayerPrefs.GetString("last_check_date_0"));
    }

    [Fact]
    public void CatchChanceSpawnWeightAndCompleteCheck()
    {
        // Rarity 1 is always caught, rarity 8 about 30% of the time and rarity 20 at 10%.
        Assert.Equal(1f, MonsterController.catchChance(1));
        Assert.Equal(0.3f, MonsterController.catchChance(8), 3);
        Assert.Equal(0.1f, MonsterController.catchChance(20));
        // A rarer monster spawns less often, and either of the other two arguments raises its
        // weight.
        Assert.True(MonsterController.spawnWeight(1, 0, false) > MonsterController.spawnWeight(8, 0, false));
        Assert.True(MonsterController.spawnWeight(8, 2, false) > MonsterController.spawnWeight(8, 0, false));
        Assert.True(MonsterController.spawnWeight(8, 0, true) > MonsterController.spawnWeight(8, 0, false));
        for (int id = 1; id <= 7; id++) PlayerPrefs.SetInt("Monster" + id, 1);
        start();
        MonsterController monster = find<MonsterController>();
        // Every flag set to 1 counts as complete.
        Assert.True(monster.isComplete());
        UnityEngine.Random.InitState(1);
        // A catch in a level that is already complete does not show the completion dialog again.
        Assert.DoesNotContain("_completeDialog", run("tap _btnLevel0\n" + Up + "\nwait 1\nshow"));
        PlayerPrefs.SetInt("Monster3", 2);
        // A flag of 2 instead of 1 is expected to count as not complete.
        Assert.False(monster.isComplete());
    }
}
