using System.IO;
using ConsoleHost;
using Xunit;

public class ShopRulesTests
{
    // Small hops until the run ends and the game-over popup counts down.
    static void HopUntilDeath(Session s)
    {
        for (int i = 0; i < 200 && !GameScript.Instance.gameOverPopup.show; i++) s.Do("touch 100 500", "wait 0.3");
        Assert.True(GameScript.Instance.gameOverPopup.show);
    }

    [Fact]
    public void SaveMePriceDoublesInARunAndStartsAt20Again()
    {
        var s = Play.Start();
        GameData.Instance.data.notFirstGame = true;
        GameData.Instance.data.coins = 100;
        UnityEngine.Random.seed = 3;
        s.Do("tap play", "wait 2.5");
        // 20 and 40 are paid; 80 is more than the 40 left, so it asks to buy coins instead.
        foreach (var (price, paid) in new[] { (20, 20), (40, 40), (80, 0) })
        {
            HopUntilDeath(s);
            Assert.Equal(price.ToString(), GameScript.Instance.saveMePriceTxt.text);
            int coins = GameData.Instance.data.coins;
            s.Do("wait 1.2", "tap gameoverSaveMe", "wait 1");
            Assert.Equal(coins - paid, GameData.Instance.data.coins);
            Assert.Equal(paid > 0, !GameScript.Instance.gameOverPopup.show);
        }
        Assert.Contains("BuyInapp", Play.Output);
        s.Do("wait 1", "answer OK", "wait 4", "tap play", "wait 2.5");
        HopUntilDeath(s);
        Assert.Equal("20", GameScript.Instance.saveMePriceTxt.text);
    }

    // Shop slot, its price, the character id it unlocks.
    [Theory]
    [InlineData(2, 50, 2)]
    [InlineData(4, 200, 10)]
    [InlineData(10, 5000, 0)]
    public void BuyingASlotCostsItsPriceAndUnlocksItsCharacter(int slot, int price, int id)
    {
        var s = Play.Start();
        NewShop shop = GameScript.Instance.shop;
        GameData.Instance.data.coins = price - 1;
        s.Do("tap shopCharacter", "wait 1");
        for (int i = 0; i < slot; i++) s.Do("tap shopRight");
        s.Do("wait 1", "tap shopChoose", "wait 1");
        Assert.Equal(slot, shop.scroller.GetTargetIndex());
        Assert.Equal(price - 1, GameData.Instance.data.coins);
        Assert.False(shop.IsCharacterOrSpecialCharacterUnlocked(id));
        Assert.Contains("BuyInapp", Play.Output);
        s.Do("answer OK", "wait 0.5");
        GameData.Instance.data.coins = price + 5;
        s.Do("tap shopChoose", "wait 1");
        Assert.Equal(5, GameData.Instance.data.coins);
        Assert.True(GameData.Instance.data.characters[slot]);
        Assert.True(shop.IsCharacterOrSpecialCharacterUnlocked(id));
        s.Do("tap shopChoose", "wait 1");
        Assert.Equal(id, GameScript.Instance.currentCharacterId);
        Assert.Equal((Player.Hero)id, GameData.LoadFromFile().currentHero);
    }

    [Theory]
    [InlineData(100, 0)]
    [InlineData(400, 1)]
    [InlineData(600, 2)]
    public void ADragSnapsTheShopToTheNearestSlot(int pixels, int slot)
    {
        var s = Play.Start();
        Scroller sc = GameScript.Instance.shop.scroller;
        s.Do("tap shopCharacter", "wait 1", "drag 620 480 " + (620 - pixels) + " 480", "wait 1");
        Assert.Equal(slot, sc.GetTargetIndex());
        Assert.InRange(sc.transform.localPosition.x, -12 * slot - 0.2f, -12 * slot + 0.2f);
    }

    // Remote parameters as the server sends them; a bad or missing value falls back to its default.
    [Theory]
    [InlineData("REWARD_FB=7|REWARD_RATE=15|VIDEO_SAVE_ME_IN_ONE_GAME_COUNT=3|VIDEO_SAVE_ME_MAX_TRY_NUMBER=5|END_GAME_AD_INTERVAL=6|ENABLE_CAMERA_MOVEMENT=yes|CROSSPROMO_CHARACTER_0=12;app;true", 7, 15, 3, 5, 6, true)]
    [InlineData("REWARD_FB=x|REWARD_RATE=|VIDEO_SAVE_ME_IN_ONE_GAME_COUNT=one|END_GAME_AD_INTERVAL=four|ENABLE_CAMERA_MOVEMENT=on|CROSSPROMO_CHARACTER_0=12;app", 10, 10, 1, 2, 4, false)]
    public void RemoteParametersFallBackToDefaults(string remote, int fb, int rate, int videoSaves, int videoTries, int adInterval, bool on)
    {
        string file = Path.Combine(System.AppContext.BaseDirectory, "Resources", "PMParameters.txt");
        string shipped = File.ReadAllText(file);
        try
        {
            File.WriteAllText(file, "[remote]\n" + remote.Replace('|', '\n'));
            Play.Start();
            GameScript g = GameScript.Instance;
            Assert.Equal("\n+" + fb + "  ", g.fbReward.text);
            Assert.Equal("\n+" + rate + "  ", g.rateReward.text);
            Assert.Equal(videoSaves, g.gameOverPopup.videoSaveInOneGameCount);
            Assert.Equal(videoTries, g.gameOverPopup.videoSaveMaxTry);
            Assert.Equal(adInterval, PluginsBinding.EndGameAdInterval);
            Assert.Equal(on, g.allowToRotateCamera);
            Assert.Equal(on, g.shop.IsCharacterOrSpecialCharacterUnlocked(12));
        }
        finally
        {
            File.WriteAllText(file, shipped);
        }
    }
}
