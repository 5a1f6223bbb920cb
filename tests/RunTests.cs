/*
 * Plays runs through the console host with touches: a touch at x 100 is the small hop and a touch
 * at x 500 the big hop, worth 1 and 2 points going by the asserted scores. The tests check
 * scoring, the first-game tutorial, the game-over popup with its save-me price, stats and score
 * reporting, and pause and back-key handling. HopToPopup and Points are shared helpers that read
 * the screen text from s.Look().
 */
using System.Text.RegularExpressions;
using ConsoleHost;
using Xunit;

public class RunTests
{
    // Big hops until the game-over popup shows; returns that screen.
    internal static string HopToPopup(Session s)
    {
        string screen = "";
        // At most 60 hops of 0.4 s each, stopping once the popup title shows. The assert after the
        // loop fails the test if it never shows.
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
        // When the screen has no points label, the group is empty and int.Parse throws a
        // FormatException.
        return int.Parse(Regex.Match(screen, @"points: (\d+)").Groups[1].Value);
    }

    [Fact]
    public void RunHopsScoresAndDiesIntoGameOverPopup()
    {
        var s = Play.Start();
        // A small hop and then a big hop give 1 + 2 = 3 points.
        s.Do("tap play", "wait 3", "touch 100 500", "wait 0.4", "touch 500 500", "wait 0.4");
        Assert.Contains("points: 3", s.Look());
        // A touch at y 900 scores nothing, so the points stay at 3.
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
        // In the first game a big hop is refused: it shows the left hint and no score until the
        // small hop is done.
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
        // Later games show both hints together, and a single big hop clears them and scores 2.
        s.Do("tap gameoverExit", "wait 2", "tap play", "wait 3");
        screen = s.Look();
        Assert.Contains("tutorialLeft", screen);
        Assert.Contains("tutorialRight", screen);
        s.Do("touch 500 500", "wait 0.4");
        screen = s.Look();
        Assert.DoesNotContain("tutorial", screen);
        Assert.Contains("points: 2", screen);
    }

    // Save-me costs 20, then doubles in the run; short of coins it asks to buy some; a new run
    // starts at 20 again. The character's random sounds stop at the popup and resume with the run.
    [Fact]
    public void GameOverSavesStatsAndSaveMeCostsCoins()
    {
        var s = Play.Start();
        GameData.Instance.data.coins = 60;
        s.Do("tap play", "wait 3", "touch 100 500", "wait 0.4");
        CharacterSoundsController sounds = GameScript.Instance.characterSoundController;
        Assert.True(sounds.sounds[GameScript.Instance.currentCharacterId].enableRandomSounds);
        Assert.True(sounds.enabled);
        // The price doubles within the run: 60 coins less 20 leaves 40, and 40 less 40 leaves 0.
        // The next price, 80, can then not be paid.
        foreach (int price in new[] { 20, 40 })
        {
            Assert.Contains("saveMePrice: " + price, HopToPopup(s));
            // Random character sounds are switched off while the popup shows and come back once
            // the run continues.
            Assert.False(sounds.enabled);
            int coins = GameData.Instance.data.coins - price;
            s.Do("tap gameoverSaveMe", "wait 1");
            string screen = s.Look();
            Assert.Equal(coins, GameData.Instance.data.coins);
            Assert.Contains("coins: " + coins, screen);
            Assert.DoesNotContain("game over", screen);
            Assert.True(sounds.enabled);
            int before = Points(screen);
            s.Do("touch 100 500", "wait 0.4");
            Assert.True(Points(s.Look()) > before);
        }
        Assert.Contains("saveMePrice: 80", HopToPopup(s));
        int left = GameData.Instance.data.coins;
        Assert.True(left < 80);
        // Short of coins, save-me offers smallCoinPack, which fails because it is not completed,
        // so the coins stay unchanged.
        s.Do("tap gameoverSaveMe", "wait 1.2");
        Assert.Contains("BuyInapp smallCoinPack", Play.Output);
        Assert.Contains("dialog \"Purchase Failed\"", Play.Output);
        Assert.Equal(left, GameData.Instance.data.coins);
        // After the failure dialog closes, the run ends in the menu. As the first game, its score
        // is both last and best, it shows newBest, and it is reported.
        s.Do("answer Ok", "wait 5");
        string menu = s.Look();
        int p = GameData.Instance.data.last;
        Assert.True(p > 3);
        Assert.Equal(p, GameData.Instance.data.best);
        Assert.Equal(1, GameData.Instance.data.gamesPlayed);
        Assert.Contains("last: " + p, menu);
        Assert.Contains("best: " + p, menu);
        Assert.Contains("gamesPlayed: 1", menu);
        Assert.Contains("newBest", menu);
        Assert.Contains("ReportScore " + p, Play.Output);
        s.Do("tap play", "wait 3");
        // A new run starts the save-me price from 20 again.
        Assert.Contains("saveMePrice: 20", HopToPopup(s));
    }

    [Fact]
    public void PauseAndBackKey()
    {
        var s = Play.Start();
        // A back press right after the run starts leaves no tutorial on screen.
        s.Do("tap play", "wait 3", "back");
        Assert.DoesNotContain("tutorial", s.Look());
        s.Do("touch 100 500", "wait 1", "tap pause", "wait 1");
        string screen = s.Look();
        Assert.Contains("PausePanel", screen);
        s.Do("tap pauseResume", "wait 1");
        Assert.DoesNotContain("PausePanel", s.Look());
        // Leaving for the background and returning pauses the run, and back closes the pause panel
        // again.
        s.Do("background", "foreground", "wait 1");
        Assert.Contains("PausePanel", s.Look());
        s.Do("back", "wait 1");
        Assert.DoesNotContain("PausePanel", s.Look());
        s.Do("back", "wait 1", "tap pauseMenu", "wait 2");
        Assert.Contains("gamesPlayed: 1", s.Look());
        s.Do("tap settings", "wait 1", "back", "wait 1");
        Assert.Contains("Stats", s.Look());
        // Back in the main menu asks before quitting: NO keeps the session running and YES ends
        // it.
        s.Do("back", "answer NO", "wait 1");
        Assert.False(s.Ended);
        s.Do("back", "answer YES");
        Assert.True(s.Ended);
    }
}
