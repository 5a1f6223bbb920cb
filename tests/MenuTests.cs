/*
 * Drives the main menu through scripted taps, waits and dialog answers in a Play session. It
 * checks the shop, coin packs, the settings toggles, and the rate and follow rewards against both
 * GameData.Instance.data and the text the screen shows. Store purchases stay pending and fail
 * unless PluginManager.TestCompletePurchase completes them, so each test can check both outcomes.
 * Each "answer" closes the dialog that the step before it opened.
 */
using Xunit;

public class MenuTests
{
    [Fact]
    public void ShopBuysLockedCharacterWithCoinsOrAsksToBuyCoins()
    {
        var s = Play.Start();
        // Two moves right from the first character reach the one stored at index 2, whose price is
        // 50.
        s.Do("tap shopCharacter", "wait 1", "tap shopRight", "wait 1.5", "tap shopRight", "wait 1.5");
        Assert.Contains("price: 50", s.Look());
        // With no coins, choosing the character offers smallCoinPack. That purchase is never
        // completed, so the character stays locked.
        s.Do("tap shopChoose", "wait 1");
        Assert.Contains("BuyInapp smallCoinPack", Play.Output);
        Assert.False(GameData.Instance.data.characters[2]);
        GameData.Instance.data.coins = 60;
        // 60 coins minus the price of 50 leaves 10, and the character at index 2 becomes owned.
        s.Do("answer Ok", "tap shopChoose", "wait 1");
        Assert.True(GameData.Instance.data.characters[2]);
        Assert.Equal(10, GameData.Instance.data.coins);
        Assert.Contains("coins: 10", s.Look());
    }

    [Fact]
    public void CoinPackFailsUnpaidAndSucceedsOnlyWhenTheStoreCompletesIt()
    {
        var s = Play.Start();
        // The first pack is tapped but not completed, so it reports a failure and grants neither
        // coins nor noAds.
        s.Do("tap shopCoin", "wait 1", "tap coinPack0", "wait 1.2");
        Assert.Contains("Purchase Failed", Play.Output);
        Assert.Equal(0, GameData.Instance.data.coins);
        Assert.False(GameData.Instance.data.noAds);
        s.Do("answer Ok", "tap coinPack1");
        // Completing mediumCoinPack grants 2000 coins and also sets noAds. The screen shows the
        // number with a group separator, as "2,000".
        PluginManager.TestCompletePurchase("mediumCoinPack");
        s.Do("wait 0.2");
        Assert.Equal(2000, GameData.Instance.data.coins);
        Assert.True(GameData.Instance.data.noAds);
        Assert.Contains("coins: 2,000", s.Look());
        s.Do("tap backCoinShop", "wait 1", "tap settings", "wait 1", "tap settingsRestore", "wait 0.2");
        Assert.Contains("Restore purchase successful", Play.Output);
    }

    [Fact]
    public void SoundToggleIsKeptInTheSave()
    {
        var s = Play.Start();
        s.Do("tap settings", "wait 1");
        Assert.Contains("sound on", s.Look());
        // Sound is turned off, then a round is played and left through the pause menu. The restart
        // that keeps the save must still have sfx off.
        s.Do("tap settingsSound", "wait 0.2", "back", "wait 1", "tap play", "wait 3", "back");
        s.Do("touch 100 500", "wait 1", "tap pause", "wait 1", "tap pauseMenu", "wait 1");
        s = Play.Start(keepSave: true);
        s.Do("tap settings", "wait 1");
        Assert.DoesNotContain("sound on", s.Look());
        Assert.False(GameData.Instance.data.sfx);
    }

    [Fact]
    public void RateAndFollowRewardsAreGivenOnce()
    {
        var s = Play.Start();
        s.Do("tap settings", "wait 1", "back", "wait 1");
        // The first rating pays 15 coins. After two more visits to settings, rateMe is still on
        // screen but has no reward label.
        Assert.Contains("rateReward: +15", s.Look());
        s.Do("tap rateMe", "answer Rate", "wait 0.2");
        Assert.Equal(15, GameData.Instance.data.coins);
        for (int i = 0; i < 2; i++) s.Do("tap settings", "wait 1", "back", "wait 1");
        string screen = s.Look();
        Assert.Contains("rateMe", screen);
        Assert.DoesNotContain("rateReward", screen);
        // Only the output written after this point is searched, so the earlier rating prompt does
        // not count. A second tap shows no prompt and pays nothing.
        int from = Play.Output.Length;
        s.Do("tap rateMe", "wait 0.2");
        Assert.DoesNotContain("Rate this app", Play.Output.Substring(from));
        Assert.Equal(15, GameData.Instance.data.coins);
        // Follow: the reward comes only when the player stayed away over 5 s.
        for (int i = 0; i < 3 && !s.Look().Contains("twReward: +10"); i++) s.Do("tap settings", "wait 1", "back", "wait 1");
        // 2 s away pays nothing and coins stay at 15. 6 s away passes the limit and adds 10,
        // giving 25.
        s.Do("tap socialTwitter", "background", "wait 2", "foreground", "wait 0.5");
        Assert.Equal(15, GameData.Instance.data.coins);
        s.Do("tap socialTwitter", "background", "wait 6", "foreground", "wait 0.5");
        Assert.Equal(25, GameData.Instance.data.coins);
    }

    [Fact]
    public void SettingsDifficultyNotificationsAndSignIn()
    {
        var s = Play.Start();
        // Easy mode is locked at first, so tapping difficulty offers the easyMode purchase. Once
        // that purchase completes, it both unlocks easy mode and turns it on.
        s.Do("tap settings", "wait 1", "tap gameDifficulty", "wait 1.2");
        Assert.Contains("BuyInapp easyMode", Play.Output);
        Assert.False(GameData.Instance.data.easyModeUnlocked);
        s.Do("answer Ok", "tap gameDifficulty");
        PluginManager.TestCompletePurchase("easyMode");
        s.Do("wait 1");
        Assert.True(GameData.Instance.data.easyModeUnlocked && GameData.Instance.data.easyMode);
        Assert.Contains("modeTxt: difficulty easy", s.Look());
        // Once easy mode is unlocked, each tap switches between easy and normal.
        s.Do("tap gameDifficulty", "wait 0.3");
        string screen = s.Look();
        Assert.Contains("modeTxt: difficulty normal", screen);
        Assert.Contains("notifications on", screen);
        // The game-center button signs in and shows androidLoadGame. Signing out needs an Ok
        // confirmation and removes that option again.
        s.Do("tap androidNotifications", "wait 0.3", "tap androidGameCenter", "wait 1");
        screen = s.Look();
        Assert.Contains("notifications off", screen);
        Assert.Contains("gameCenterTxt: sign out", screen);
        Assert.Contains("androidLoadGame", screen);
        s.Do("tap androidGameCenter", "wait 0.2", "answer Ok", "wait 1");
        screen = s.Look();
        Assert.Contains("gameCenterTxt: sign in", screen);
        Assert.DoesNotContain("androidLoadGame", screen);
    }
}
