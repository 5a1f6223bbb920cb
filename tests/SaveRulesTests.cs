/*
 * Checks that loading a local save or a cloud slot never builds types a save may not hold, and
 * that a bad save falls back to defaults. Forged data is written with BinaryFormatter, and
 * Foreign's deserialization hook records whether the loader built it. Play.Start(keepSave: true)
 * restarts the game over the file written just before, so the load path runs on it.
 */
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
        /// <summary>
        /// OnDeserialized runs only after BinaryFormatter has rebuilt an instance, so Created
        /// becomes true only if a loader built a Foreign.
        /// </summary>
        [OnDeserialized] void Mark(StreamingContext c) { Created = true; }
    }

    /// <summary>
    /// Produces a BinaryFormatter stream of any serializable object, used to forge save files and
    /// cloud slots.
    /// </summary>
    static byte[] Bytes(object o)
    {
        var m = new MemoryStream();
        new BinaryFormatter().Serialize(m, o);
        return m.ToArray();
    }

    static void AssertDefaults(GameDataRecord d)
    {
        // The defaults are sound on, character 1 owned out of 100 slots, selection 1, zero
        // counters and every flag off.
        Assert.True(d.sfx && d.characters[1]);
        Assert.Equal(100, d.characters.Length);
        Assert.Equal(1, d.selectedIndex);
        Assert.Equal(0, d.coins + d.best + d.last + d.gamesPlayed);
        Assert.False(d.noAds || d.easyMode || d.notFirstGame || d.unlockedAllCharacters);
    }

    // Job 10: a missing save, or one that is not a save, starts the game from defaults.
    [Fact]
    public void MissingOrCorruptSaveStartsFromDefaults()
    {
        var s = Play.Start();
        AssertDefaults(GameData.Instance.data);
        string file = Path.Combine(Play.DataPath, "DontTouchThis.bin");
        // Three bad inputs: text that is not base64, a few bytes that are no serialized stream,
        // and a valid stream of a type a save may not hold.
        foreach (string bad in new[] { "not base64!", Convert.ToBase64String(new byte[] { 1, 2, 3 }), Convert.ToBase64String(Bytes(new Foreign())) })
        {
            File.WriteAllText(file, bad);
            Foreign.Created = false;
            s = Play.Start(keepSave: true);
            AssertDefaults(GameData.Instance.data);
            Assert.False(Foreign.Created);
        }
        string screen = s.Look();
        Assert.Contains("best: 0", screen);
        Assert.Contains("gamesPlayed: 0", screen);
    }

    [Fact]
    public void CloudSaveBinderRefusesOtherTypes()
    {
        var s = Play.Start();
        // Signing in first makes the androidLoadGame option appear.
        s.Do("tap settings", "wait 1", "tap androidGameCenter", "wait 1");
        GameDataRecord d = GameData.Instance.data;
        string slot = Path.Combine(Play.DataPath, "PluginManager", "cloud", "save1");
        Directory.CreateDirectory(Path.GetDirectoryName(slot));
        // A dictionary with a foreign value type and a plain list must both be refused. Setting
        // best to 1 beforehand shows that nothing was copied in.
        foreach (object bad in new object[] { new Dictionary<string, Foreign> { { "best", new Foreign() } }, new List<string> { "best" } })
        {
            File.WriteAllBytes(slot, Bytes(bad));
            Foreign.Created = false;
            d.best = 1;
            int from = Play.Output.Length;
            s.Do("tap androidLoadGame", "wait 0.5", "answer save1", "wait 0.5");
            Assert.Contains("LoadGameData save1", Play.Output.Substring(from));
            Assert.Equal(1, d.best);
            Assert.False(Foreign.Created);
        }
    }

    [Fact]
    public void CloudSaveWithFewerCharactersLoadsWhatItHolds()
    {
        var s = Play.Start();
        s.Do("tap settings", "wait 1", "tap androidGameCenter", "wait 1");
        var cloud = new Dictionary<string, string> { { "best", "7" }, { "easyModeUnlocked", "0" }, { "easyMode", "0" }, { "coins", "33" }, { "gamesPlayed", "2" }, { "last", "5" } };
        // Only 22 character flags are given, with index 3 owned. Index 50 stays owned from the
        // local data because the slot holds nothing for it, and index 1 becomes false because the
        // slot says "0".
        for (int i = 0; i < 22; i++) cloud["characters" + i] = i == 3 ? "1" : "0";
        string slot = Path.Combine(Play.DataPath, "PluginManager", "cloud", "save1");
        Directory.CreateDirectory(Path.GetDirectoryName(slot));
        File.WriteAllBytes(slot, Bytes(cloud));
        GameData.Instance.data.characters[50] = true;
        s.Do("tap androidLoadGame", "wait 0.5", "answer save1", "wait 0.5");
        // Reading the file again shows that the loaded values were also written to disk.
        GameDataRecord d = GameData.LoadFromFile();
        Assert.Equal((7, 33, 2), (d.best, d.coins, d.gamesPlayed));
        Assert.True(d.characters[3] && d.characters[50]);
        Assert.False(d.characters[1]);
    }
}
