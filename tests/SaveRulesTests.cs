using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class SaveRulesTests
{
    // A type no save may hold: creating it while loading leaves a mark.
    [Serializable]
    public class Foreign
    {
        public static bool Created;
        [OnDeserialized] void Mark(StreamingContext c) { Created = true; }
    }

    static byte[] Bytes(object o)
    {
        var m = new MemoryStream();
        new BinaryFormatter().Serialize(m, o);
        return m.ToArray();
    }

    static void AssertDefaults(GameDataRecord d)
    {
        Assert.True(d.sfx && d.firstAppRun && d.characters[1]);
        Assert.Equal(100, d.characters.Length);
        Assert.Equal(1, d.selectedIndex);
        Assert.Equal(Player.Hero.duck, d.currentHero);
        Assert.Equal(0, d.coins + d.best + d.last + d.gamesPlayed);
        Assert.False(d.noAds || d.easyMode || d.notFirstGame || d.unlockedAllCharacters);
    }

    [Fact]
    public void GameDataStartsFromDefaultsAndItsBinderRefusesOtherTypes()
    {
        Play.Start();
        AssertDefaults(GameData.LoadFromFile());
        GameData.Instance.data.coins = 9;
        GameData.Instance.data.characters[7] = true;
        GameData.Instance.data.currentHero = Player.Hero.RANDOM_HERO;
        GameData.Instance.data.lastGCPlayerName = "me";
        GameData.Instance.Save();
        GameDataRecord r = GameData.LoadFromFile();
        Assert.True(r.coins == 9 && r.characters[7] && r.currentHero == Player.Hero.RANDOM_HERO && r.lastGCPlayerName == "me");

        string file = Path.Combine(Play.DataPath, "DontTouchThis.bin");
        foreach (string bad in new[] { "not base64!", Convert.ToBase64String(new byte[] { 1, 2, 3 }), Convert.ToBase64String(Bytes(new Foreign())) })
        {
            File.WriteAllText(file, bad);
            Foreign.Created = false;
            AssertDefaults(GameData.LoadFromFile());
            Assert.False(Foreign.Created);
        }
    }

    [Fact]
    public void CloudSaveRoundTripsAndItsBinderRefusesOtherTypes()
    {
        var s = Play.Start();
        s.Do("tap settings", "wait 1", "tap androidGameCenter", "wait 1");
        Assert.True(PluginsBinding.Instance.IsGameCenterSignedIn());
        GameDataRecord d = GameData.Instance.data;
        d.best = 42; d.last = 3; d.coins = 77; d.gamesPlayed = 5; d.easyMode = d.easyModeUnlocked = true; d.characters[5] = true;
        PluginsBinding.Instance.AndroidSaveGame();
        s.Do("wait 0.5");
        d.best = d.last = d.coins = d.gamesPlayed = 0; d.easyMode = d.easyModeUnlocked = d.characters[5] = false; d.characters[1] = false;
        s.Do("tap androidLoadGame", "wait 0.5", "answer save1", "wait 0.5");
        Assert.True(d.best == 42 && d.last == 3 && d.coins == 77 && d.gamesPlayed == 5);
        Assert.True(d.easyMode && d.easyModeUnlocked && d.characters[5] && d.characters[1] && !d.characters[6]);

        string slot = Path.Combine(Play.DataPath, "PluginManager", "cloud", "save1");
        foreach (object bad in new object[] { new Dictionary<string, Foreign> { { "best", new Foreign() } }, new List<string> { "best" } })
        {
            File.WriteAllBytes(slot, Bytes(bad));
            Foreign.Created = false;
            d.best = 1;
            s.Do("tap androidLoadGame", "wait 0.5", "answer save1", "wait 0.5");
            Assert.Equal(1, d.best);
            Assert.False(Foreign.Created);
        }
    }
}
