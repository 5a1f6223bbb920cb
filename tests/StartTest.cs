using Xunit;

public class StartTest
{
    [Fact]
    public void MenuShowsTheSavedStats()
    {
        var s = Play.Start();
        string first = s.Look();
        Assert.Contains("gamesPlayed: 0", first);
        GameData.Instance.data.best = 7;
        GameData.Instance.data.gamesPlayed = 3;
        GameData.Instance.Save();
        s = Play.Start(keepSave: true);
        string screen = s.Look();
        Assert.Contains("best: 7", screen);
        Assert.Contains("gamesPlayed: 3", screen);
    }
}
