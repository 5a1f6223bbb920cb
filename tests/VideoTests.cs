/*
 * Checks rewarded videos: a video closed early logs a cancel and pays nothing, while one watched
 * to the end either resumes the run after game over or pays the menu coins.
 */
using Xunit;

public class VideoTests
{
    [Fact]
    public void VideoContinueResumesTheRunOnceWatchedToTheEnd()
    {
        var s = Play.Start();
        s.Do("tap play", "wait 3", "back", "touch 100 500", "wait 0.4");
        Assert.Contains("gameoverVideo", RunTests.HopToPopup(s));
        s.Do("tap gameoverVideo", "wait 0.2", "answer Close", "wait 0.2");
        Assert.Contains("LogEvent VIDEO_AD_CANCEL", Play.Output);
        // Closing the video early must leave the game-over popup up, so the run does not continue.
        Assert.True(GameScript.Instance.gameOverPopup.show);
        s.Do("answer Ok", "wait 0.9", "tap gameoverVideo", "wait 0.2", "answer Watch to the end", "wait 1");
        Assert.Contains("LogEvent SAVE_ME_VIDEO_AD", Play.Output);
        Assert.Contains("LogEvent VIDEO_AD_SUCCESS", Play.Output);
        Assert.False(GameScript.Instance.gameOverPopup.show);
        int tile = GameScript.Instance.currentDistance;
        s.Do("touch 100 500", "wait 0.4");
        // A touch after resuming must carry the player past the tile where the run stopped.
        Assert.True(GameScript.Instance.currentDistance > tile);
        // One video continue a game (VIDEO_SAVE_ME_IN_ONE_GAME_COUNT=1).
        Assert.DoesNotContain("gameoverVideo", RunTests.HopToPopup(s));
    }

    [Fact]
    public void MenuVideoPaysItsCoinsOnlyWhenWatched()
    {
        var s = Play.Start();
        s.Do("tap menuVideoFreeCoins", "wait 0.2", "answer Close", "wait 0.2", "answer Ok");
        Assert.Equal(0, GameData.Instance.data.coins);
        s.Do("wait 1", "tap menuVideoFreeCoins", "wait 0.2", "answer Watch to the end", "wait 0.2");
        // Only the watched video pays, taking coins from 0 to 10.
        Assert.Equal(10, GameData.Instance.data.coins);
        Assert.Contains("coins: 10", s.Look());
    }
}
