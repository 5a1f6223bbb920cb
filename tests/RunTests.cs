using System.Text.RegularExpressions;
using ConsoleHost;
using Xunit;

public class RunTests
{
    // Big hops until the game-over popup shows; returns that screen.
    static string HopToPopup(Session s)
    {
        string screen = "";
        for (int i = 0; i < 60 && !screen.Contains("title: game over"); i++)
        {
            s.Do("touch 500 500", "wait 0.4");
            screen = s.Look();
        }
        Assert.Contains("title: game over", screen);
        return screen;
    }

    static int Points(string screen)
    {
        return int.Parse(Regex.Match(screen, @"points: (\d+)").Groups[1].Value);
    }

    [Fact]
    public void RunHopsScoresAndDiesIntoGameOverPopup()
    {
        var s = Play.Start();
        s.Do("tap play", "wait 3", "touch 100 500", "wait 0.4", "touch 500 500", "wait 0.4");
        Assert.Contains("points: 3", s.Look());
        s.Do("touch 500 900", "wait 0.4");
        Assert.Contains("points: 3", s.Look());
        string popup = HopToPopup(s);
        Assert.True(Points(popup) > 3);
        Assert.Contains("gameoverSaveMe", popup);
        Assert.Contains("saveMePrice: 20", popup);
    }

    [Fact]
    public void FirstGameTeachesSmallThenBigHopLaterGamesQuickTutorial()
    {
        var s = Play.Start();
        s.Do("tap play", "wait 3", "touch 500 500", "wait 0.4");
        string screen = s.Look();
        Assert.Contains("tutorialLeft", screen);
        Assert.DoesNotContain("points:", screen);
        s.Do("touch 100 500", "wait 0.4");
        screen = s.Look();
        Assert.Contains("tutorialRight", screen);
        Assert.DoesNotContain("tutorialLeft", screen);
        s.Do("touch 100 500", "wait 0.4", "touch 500 500", "wait 0.4");
        screen = s.Look();
        Assert.DoesNotContain("tutorial", screen);
        Assert.Contains("points: 3", screen);
        HopToPopup(s);
        s.Do("tap gameoverExit", "wait 2", "tap play", "wait 3");
        screen = s.Look();
        Assert.Contains("tutorialLeft", screen);
        Assert.Contains("tutorialRight", screen);
        s.Do("touch 500 500", "wait 0.4");
        screen = s.Look();
        Assert.DoesNotContain("tutorial", screen);
        Assert.Contains("points: 2", screen);
    }

    [Fact]
    public void GameOverSavesStatsAndSaveMeCostsCoins()
    {
        var s = Play.Start();
        GameData.Instance.data.coins = 50;
        s.Do("tap play", "wait 3", "touch 100 500", "wait 0.4");
        HopToPopup(s);
        int coins = GameData.Instance.data.coins - 20;
        s.Do("tap gameoverSaveMe", "wait 1");
        string screen = s.Look();
        Assert.Equal(coins, GameData.Instance.data.coins);
        Assert.Contains("coins: " + coins, screen);
        Assert.DoesNotContain("game over", screen);
        int before = Points(screen);
        s.Do("touch 100 500", "wait 0.4");
        Assert.True(Points(s.Look()) > before);
        Assert.Contains("saveMePrice: 40", HopToPopup(s));
        GameData.Instance.data.coins = 39;
        s.Do("tap gameoverSaveMe", "wait 0.2");
        Assert.Contains("BuyInapp smallCoinPack", Play.Output);
        Assert.Equal(39, GameData.Instance.data.coins);
        s.Do("answer Ok", "wait 5");
        screen = s.Look();
        int p = GameData.Instance.data.last;
        Assert.True(p > 3);
        Assert.Equal(p, GameData.Instance.data.best);
        Assert.Equal(1, GameData.Instance.data.gamesPlayed);
        Assert.Contains("last: " + p, screen);
        Assert.Contains("best: " + p, screen);
        Assert.Contains("gamesPlayed: 1", screen);
        Assert.Contains("newBest", screen);
        Assert.Contains("ReportScore " + p, Play.Output);
    }

    [Fact]
    public void PauseAndBackKey()
    {
        var s = Play.Start();
        s.Do("tap play", "wait 3", "back");
        Assert.DoesNotContain("tutorial", s.Look());
        s.Do("touch 100 500", "wait 1", "tap pause", "wait 1");
        string screen = s.Look();
        Assert.Contains("PausePanel", screen);
        s.Do("tap pauseResume", "wait 1");
        Assert.DoesNotContain("PausePanel", s.Look());
        s.Do("background", "foreground", "wait 1");
        Assert.Contains("PausePanel", s.Look());
        s.Do("back", "wait 1");
        Assert.DoesNotContain("PausePanel", s.Look());
        s.Do("back", "wait 1", "tap pauseMenu", "wait 2");
        Assert.Contains("gamesPlayed: 1", s.Look());
        s.Do("tap settings", "wait 1", "back", "wait 1");
        Assert.Contains("Stats", s.Look());
        s.Do("back", "answer NO", "wait 1");
        Assert.False(s.Ended);
        s.Do("back", "answer YES");
        Assert.True(s.Ended);
    }
}
