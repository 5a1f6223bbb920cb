/*
 * Checks the character shop and the remote parameters. Buying walks every slot in order, a drag
 * must snap the scroller onto one slot, and a finger that leaves the scroll area must stop the
 * scroll. Values read from PMParameters.txt must reach the game or fall back to defaults. The
 * parameter test rewrites the shipped file for its session and always puts it back.
 */
using System.IO;
using Xunit;

public class ShopRulesTests
{
    // Shop slots 0-10: the name shown, its price, the character id it unlocks and plays (slot 1 is unlocked at start).
    static readonly (string name, int price, int id)[] Slots =
    {
        ("duck", 0, 1), ("lion", 20, 4), ("elephant", 50, 2), ("pinguin", 100, 5), ("hippo", 200, 10), ("squirrel", 300, 8),
        ("pig", 500, 9), ("poo", 1000, 6), ("sheep", 2000, 7), ("flaming", 3000, 11), ("dino", 5000, 0),
    };

    [Fact]
    public void EachSlotCostsItsPriceAndUnlocksItsCharacter()
    {
        var s = Play.Start();
        NewShop shop = GameScript.Instance.shop;
        // The prices of all slots except slot 1 add up to 12150, so 12155 buys every character and
        // leaves exactly the 5 checked after the loop.
        GameData.Instance.data.coins = 12155;
        s.Do("tap shopCharacter", "wait 1");
        for (int slot = 0; slot < Slots.Length; slot++)
        {
            var (name, price, id) = Slots[slot];
            string screen = s.Look();
            Assert.Contains("name: " + name, screen);
            // Slot 1 is owned from the start, so it shows no price and is not bought.
            if (slot == 1)
            {
                Assert.DoesNotContain("price:", screen);
                Assert.True(shop.IsCharacterOrSpecialCharacterUnlocked(id));
            }
            else
            {
                Assert.Contains("price: " + price.ToString("N0"), screen);
                Assert.False(shop.IsCharacterOrSpecialCharacterUnlocked(id));
                int coins = GameData.Instance.data.coins;
                s.Do("tap shopChoose", "wait 1");
                Assert.Equal(coins - price, GameData.Instance.data.coins);
                Assert.True(shop.IsCharacterOrSpecialCharacterUnlocked(id), name + " stays locked");
            }
            // The last slot has nothing to its right, so the walk stops there.
            if (slot < Slots.Length - 1) s.Do("tap shopRight", "wait 0.5");
        }
        Assert.Equal(5, GameData.Instance.data.coins);
        // Choosing the dino after buying it selects it: the played id becomes 0 and the saved hero
        // must be dino.
        s.Do("tap shopChoose", "wait 1");
        Assert.Equal(0, GameScript.Instance.currentCharacterId);
        Assert.Equal(Player.Hero.dino, GameData.LoadFromFile().currentHero);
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
        // Each slot sits 12 units further left, so after snapping, x must lie within 0.2 of -12
        // times the slot, for example -12 for slot 1.
        Assert.InRange(sc.transform.localPosition.x, -12 * slot - 0.2f, -12 * slot + 0.2f);
    }

    [Fact]
    public void AFingerHeldOutsideTheScrollAreaStopsMovingTheShop()
    {
        var s = Play.Start();
        Scroller sc = GameScript.Instance.shop.scroller;
        s.Do("tap shopCharacter", "wait 1");
        UnityEngine.Host.PointerDown(620, 480);
        // Moves the finger left 80 pixels in steps of 20, with a frame after each, then jumps it
        // to y 900; the shop must settle back on slot 0.
        for (int x = 600; x >= 520; x -= 20) { UnityEngine.Host.PointerMove(x, 480); UnityEngine.Host.Frame(); }
        UnityEngine.Host.PointerMove(520, 900);
        s.Do("wait 1");
        UnityEngine.Host.PointerUp(520, 900);
        s.Do("wait 1");
        Assert.Equal(0, sc.GetTargetIndex());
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
            // The second case shows the fallbacks: unreadable numbers give 10, 10, 1 and 4, the
            // missing try count gives 2, "on" counts as off, and a promo entry without its third
            // field leaves character 12 locked.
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
            // Restoring in finally keeps a failed assertion from leaving the rewritten file for
            // later tests.
            File.WriteAllText(file, shipped);
        }
    }
}
