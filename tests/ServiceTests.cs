/*
 * Drives the game through scripted sessions to check the calls it makes to platform services:
 * cloud saves, the multiplayer battle file, achievements, leaderboards, ads, analytics events and
 * sharing. Each test starts a session with Play.Start and feeds it command strings through Do. It
 * then checks Play.Output, the screen text from Look, and the GameScript and GameData singletons.
 * The static helpers share one way to end a run: hop until the game-over popup shows, wait out the
 * countdown, then expect the main menu. Passing keepSave to Play.Start begins a new session from
 * the save the previous one wrote.
 */
using System;
using System.IO;
using ConsoleHost;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    /// <summary>Plays a run with big hops until it ends, then lets the countdown finish.</summary>
    public static void PlayToGameOver(Session s, string start = "tap play")
    {
        // The first touch at x 100 comes after a four-second wait; callers that entered the run by
        // tapping multiplayer pass "wait 0" in place of tapping play.
        s.Do(start, "wait 4", "touch 100 500", "wait 0.5");
        ToGameOver(s);
    }

    /// <summary>Big hops until the run ends and the game-over popup shows.</summary>
    internal static void HopToPopup(Session s)
    {
        // The loop allows at most 200 hops of 0.3 seconds, about 60 seconds of game time, and
        // stops as soon as the popup shows; if the popup never shows, the loop simply ends and the
        // caller's checks fail.
        for (int i = 0; i < 200 && !GameScript.Instance.gameOverPopup.show; i++) s.Do("touch 500 500", "wait 0.3");
    }

    /// <summary>
    /// Expects the popup to be up already: five seconds cover the countdown, after which the game
    /// must be back on the main menu.
    /// </summary>
    static void ToGameOver(Session s)
    {
        HopToPopup(s);
        s.Do("wait 5");
        Assert.Equal(GameScript.Boards.mainMenu, GameScript.Instance.currentBoard);
    }

    [Fact]
    public void CloudSaveOnGameOverAndLoadGame()
    {
        var s = Play.Start();
        s.Do("tap settings", "wait 1", "tap androidGameCenter", "wait 1", "tap backSettings", "wait 1");
        Assert.Contains("signed in as", Play.Output);
        PlayToGameOver(s);
        int best = GameData.Instance.data.best;
        Assert.True(best > 0);
        Assert.Contains("SaveGame save1", Play.Output);
        Assert.Contains("create game success", Play.Output);
        // Zeroing best and gamesPlayed makes the load visible: after answering save1, both must
        // come back as saved, with the run's best score and one game played.
        GameData.Instance.data.best = 0;
        GameData.Instance.data.gamesPlayed = 0;
        s.Do("tap settings", "wait 1", "tap androidLoadGame", "wait 0.2", "answer save1", "wait 0.5");
        Assert.Equal(best, GameData.Instance.data.best);
        Assert.Equal(1, GameData.Instance.data.gamesPlayed);
        // SavedGamesScript's Play Games saved game, written at the same game over.
        GameData.Instance.data.best = 0;
        GameData.Instance.data.gamesPlayed = 0;
        SavedGamesScript.instance.ShowSelectUI();
        s.Do("wait 0.5");
        Assert.Equal(best, GameData.Instance.data.best);
        Assert.Equal(1, GameData.Instance.data.gamesPlayed);
    }

    /// <summary>
    /// Joins each track element's elementTypeIndex with commas, for example "0,2,1", so two runs'
    /// tracks can be compared as one string.
    /// </summary>
    static string Track()
    {
        return string.Join(",", Array.ConvertAll(GameScript.Instance.gameData, g => g.elementTypeIndex));
    }

    [Fact]
    public void MultiplayerBattleThenChallengeReplaysItsTrackAndGhost()
    {
        var s = Play.Start();
        // The reward shows on the menu before the first battle and is paid on tapping multiplayer,
        // taking coins from 0 to 20.
        Assert.Contains("mpReward: +20", s.Look());
        s.Do("tap multiplayer", "wait 1");
        Assert.Equal(20, GameData.Instance.data.coins);
        PlayToGameOver(s, "wait 0");
        int seed = GameScript.Instance.gameSeed;
        string track = Track();
        Assert.Contains("AMPWF: new battle", Play.Output);
        Assert.DoesNotContain("mpReward", s.Look());
        // Reads the first line of ampwf_battles.txt, splits it on tabs and unescapes each field.
        // Field 0 must be "waiting", 1 the last score, and 2 the seed and character id joined by
        // ';'. Field 4 must be comma pairs separated by ';', the first pair ending in 1.
        string[] f = Array.ConvertAll(File.ReadAllLines(Path.Combine(Play.DataPath, "ampwf_battles.txt"))[0].Split('\t'), Uri.UnescapeDataString);
        Assert.Equal(new[] { "waiting", GameData.Instance.data.last.ToString(), seed + ";" + GameScript.Instance.currentCharacterId }, f[0..3]);
        Assert.Matches("^\\d+,1(;\\d+,\\d+)+$", f[4]);

        // A second session from the same save plays the stored battle as a challenge: no reward is
        // paid again, and the seed and track must equal the first run's.
        s = Play.Start(keepSave: true);
        int coins = GameData.Instance.data.coins;
        s.Do("tap multiplayer", "wait 1");
        Assert.Contains("AMPWF: challenge from Guest, score " + f[1], Play.Output);
        Assert.Equal(coins, GameData.Instance.data.coins);
        Assert.True(GameScript.Instance.challenged);
        Assert.Equal(seed, GameScript.Instance.gameSeed);
        Assert.Equal(track, Track());
        Assert.Contains("ghostName: Guest", s.Look());
        // The ghost of a random character's run picks one of the characters.
        Player ghostHero = GameScript.Instance.ghostManager.ghost;
        // Three hundred rolls keep a lucky single roll from passing; every roll must leave exactly
        // one hero body active.
        for (int i = 0; i < 300; i++)
        {
            ghostHero.RandomHero();
            Assert.Single(ghostHero.heroBody, b => b.activeSelf);
        }
        Transform ghost = ghostHero.transform;
        float z = ghost.position.z;
        s.Do("wait 2");
        // Two seconds without a touch must move the ghost more than five units along z.
        Assert.True(ghost.position.z > z + 5, "the ghost stays at " + ghost.position.z);
        PlayToGameOver(s, "wait 0");
        Assert.Contains("AMPWF: duel " + GameData.Instance.data.last + " against Guest's " + f[1], Play.Output);
    }

    [Fact]
    public void MultiplayerReminderEveryFiveGamesUntilOk()
    {
        var s = Play.Start();
        for (int game = 1; game <= 5; game++)
        {
            Assert.DoesNotContain("mpPopupOk", s.Look());
            PlayToGameOver(s);
        }
        string screen = s.Look();
        Assert.Contains("mpPopupOk", screen);
        Assert.Contains("mpReward2: +20", screen);
        s.Do("tap mpPopupOk", "wait 1");
        Assert.DoesNotContain("mpPopupOk", s.Look());
    }

    [Fact]
    public void TapAndSaveMeAchievementsAndLeaderboards()
    {
        // The first start creates a save; the tap counter is then set to 98 and read by the second
        // start, so the two touches bring it to 100 and log Taps100.
        Play.Start();
        UnityEngine.PlayerPrefs.SetInt("achievementTaps", 98);
        var s = Play.Start(keepSave: true);
        // Twenty coins pay for exactly one save-me at price 20, which logs SaveFor20 but not
        // SaveFor80.
        GameData.Instance.data.coins = 20;
        s.Do("tap play", "wait 4", "touch 100 500", "wait 0.5", "touch 500 500", "wait 0.5");
        Assert.Contains("LogEvent ACHIEVEMENT_Taps100", Play.Output);
        HopToPopup(s);
        s.Do("tap gameoverSaveMe", "wait 1");
        Assert.Contains("LogEvent ACHIEVEMENT_SaveFor20", Play.Output);
        Assert.DoesNotContain("ACHIEVEMENT_SaveFor80", Play.Output);
        ToGameOver(s);
        s.Do("tap leaderboards", "tap achievements");
        Assert.Contains("ShowLeaderboards all: leaderboard_total " + GameData.Instance.data.best, Play.Output);
        Assert.Contains("ShowAchievements: Taps100, SaveFor20", Play.Output);
    }

    [Fact]
    public void AdsInTheMenuAndNoneOnceAdsAreOff()
    {
        var s = Play.Start();
        Assert.Contains("ShowBannerWithVariant MENU", Play.Output);
        Assert.Contains("ShowAdWithVariant APP_START_AD", Play.Output);
        Assert.True(PluginsBinding.Instance.iconAdsBg.activeSelf);
        s.Do("tap multiplayer", "wait 0.9");
        Assert.Contains("ShowBannerWithVariant MULTIPLAYER", Play.Output);
        // Ads are turned off in the saved data before the restart, so the new session must log no
        // banner or ad call apart from HideBanner, even after a background and foreground.
        GameData.Instance.data.noAds = true;
        GameData.Instance.Save();
        s = Play.Start(keepSave: true);
        PlayToGameOver(s);
        s.Do("background", "foreground", "wait 1");
        Assert.DoesNotContain("Banner", Play.Output.Replace("HideBanner", ""));
        Assert.DoesNotContain("AdWithVariant", Play.Output);
        Assert.False(PluginsBinding.Instance.iconAdsBg.activeSelf);
    }

    [Fact]
    public void EventsReachThePluginManager()
    {
        var s = Play.Start();
        s.Do("tap shopCoin", "wait 1", "tap coinPack0", "wait 1.2");
        Assert.Contains("LogEvent PURCHASE_STARTED_SmallCoinsPack", Play.Output);
        s.Do("answer OK", "tap backCoinShop", "wait 1", "tap menuVideoFreeCoins", "answer Close", "wait 0.5");
        Assert.Contains("LogEvent VIDEO_AD_COINS", Play.Output);
        Assert.Contains("LogEvent VIDEO_AD_REQUESTED", Play.Output);
        Assert.Contains("LogEvent VIDEO_AD_CANCEL", Play.Output);
        s.Do("answer Ok");
        // Seventy coins cover the 50 for the character two taps to the right, whose id 2 and price
        // appear in the purchase event.
        GameData.Instance.data.coins = 70;
        s.Do("tap shopCharacter", "wait 1", "tap shopRight", "tap shopRight", "wait 1", "tap shopChoose", "wait 1");
        Assert.Contains("LogEvent PURCHASE_FOR_COINS_BIRD_2 {bird ID=2, price=50}", Play.Output);
        s.Do("tap backCharacterShop", "wait 1", "tap moreGames", "tap share", "wait 0.5");
        Assert.Contains("LogEvent MORE_GAMES", Play.Output);
        Assert.Contains("LogEvent SHARE", Play.Output);
        s.Do("tap play", "wait 1");
        Assert.Contains("LogEvent MAIN_MENU_BIG_BUTTON_single", Play.Output);
        // Character id 4 is the one owned at start, so the purchase above must not change the
        // character that plays.
        Assert.Contains("LogEvent GAME_STARTED {character ID=4, games played=0, game mode=single}", Play.Output);
        s.Do("wait 3", "touch 100 500", "wait 0.5");
        HopToPopup(s);
        // The points text is read before the save-me so the SAVE_ME event can be matched against
        // the score at that moment.
        string points = GameScript.Instance.pointsTxt.text;
        s.Do("tap gameoverSaveMe", "wait 1");
        Assert.Contains("LogEvent SAVE_ME {character ID=4, price=20, points=" + points + ", game mode=single}", Play.Output);
        ToGameOver(s);
        Assert.Contains("LogEvent GAME_FINISHED {character ID=4, points=" + GameData.Instance.data.last + ", game mode=single}", Play.Output);
    }

    [Fact]
    public void ShareWritesTheScreenshotAndTheScoreText()
    {
        var s = Play.Start();
        PlayToGameOver(s);
        s.Do("tap share", "wait 0.5");
        Assert.True(File.Exists(Path.Combine(Play.DataPath, "screenshot.png")));
        Assert.Contains("OpenSharePanel \"Share your score\": I just hopped " + GameData.Instance.data.last + " points in this hopping game!", Play.Output);
    }
}
