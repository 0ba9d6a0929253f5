/*
 * Two xUnit tests launch the game, once as a first launch and once later, and check its startup
 * output and the screen listing that "show" returns.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstLaunchShowsStoryAndHowTo()
    {
        start(firstLaunch: true);
        string screen = run("show");
        Assert.Contains("_storyView/page1", screen);
        Assert.Contains("_howToView/_btnStart [tap]", screen);
        // On the first launch the how-to screen has no back button listed.
        Assert.DoesNotContain("_howToView/_btnBack", screen);
    }

    [Fact]
    public void LaterLaunchStartsAnalyticsAdsAndMainBgmAndShowsLevels()
    {
        // The later launch omits firstLaunch.
        string output = start();
        Assert.Contains("GA event: Application / StartUp", output);
        Assert.Contains("AppLovin InitializeSdk", output);
        Assert.Contains("[Audio] play bgm_main", output);
        string screen = run("show");
        Assert.Contains("_levelView/_btnLevel0 [tap]", screen);
        Assert.DoesNotContain("_storyView", screen);
    }
}
