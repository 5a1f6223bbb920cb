/*
 * Plays one game, restarts from its save and expects the menu to show that score as both last and
 * best, one game played and the same coins.
 */
using Xunit;

public class StartTest
{
    [Fact]
    public void NextStartShowsTheSaveOfAPlayedGame()
    {
        var s = Play.Start();
        Assert.Contains("gamesPlayed: 0", s.Look());
        ServiceTests.PlayToGameOver(s);
        int last = GameData.Instance.data.last, coins = GameData.Instance.data.coins;
        Assert.True(last > 0);
        s = Play.Start(keepSave: true);
        string screen = s.Look();
        Assert.Contains("last: " + last, screen);
        Assert.Contains("best: " + last, screen);
        Assert.Contains("gamesPlayed: 1", screen);
        Assert.Contains("coins: " + coins, screen);
    }
}
