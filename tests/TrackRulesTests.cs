using System.Linq;
using UnityEngine;
using Xunit;

public class TrackRulesTests
{
    // gameSeed is drawn from UnityEngine.Random, so fixing Random.seed before play fixes the track.
    static (int seed, string track) PlayWithSeed(int random)
    {
        var s = Play.Start();
        Random.seed = random;
        s.Do("tap play", "wait 1");
        var d = GameScript.Instance.gameData;
        return (GameScript.Instance.gameSeed, string.Join(",", d.Select(g => g.elementTypeIndex + (g.coin ? "c" : ""))));
    }

    [Fact]
    public void TrackFromSeedIsRepeatableAndKeepsItsRules()
    {
        var a = PlayWithSeed(777);
        var b = PlayWithSeed(777);
        Assert.Equal(a.seed, b.seed);
        Assert.Equal(a.track, b.track);
        var c = PlayWithSeed(778);
        Assert.NotEqual(a.seed, c.seed);
        Assert.NotEqual(a.track, c.track);

        GameDataStructure[] d = GameScript.Instance.gameData;
        Assert.Equal(10000, d.Length);
        for (int i = 0; i < 15; i++)
            Assert.Equal(i >= 8 && i <= 11 ? 1 : 0, d[i].elementTypeIndex);
        Assert.Contains(d.Skip(15).Take(12), g => g.coin);
        for (int i = 15; i < d.Length; i++)
        {
            int t = d[i].elementTypeIndex, prev = d[i - 1].elementTypeIndex;
            if (d[i - 2].elementTypeIndex != 10 && (prev < 0 || prev == 11))
                Assert.True(t >= 0, "gap after gap or type 11 at " + i);
            if (prev == 10) Assert.Equal(-1, t);
            if (prev >= 4 && prev <= 6) Assert.Equal(prev + 1, t);
            if (t >= 0 && (t < 5 || t > 7))
                Assert.True(Box.allowMask[t, (i / 64) % 4], "type " + t + " not allowed at " + i);
            if (t == 11) Assert.True(prev < 0 || prev == 11, "type 11 after " + prev + " at " + i);
            if (d[i].coin) Assert.True(t >= 0, "coin on type " + t + " at " + i);
        }
        Assert.Contains(d, g => g.elementTypeIndex < 0);
    }

    static Vector3 BoxAt(int tile)
    {
        return GameScript.Instance.elementBufor[(tile / 32) % 3].GetBox(tile % 32).trans.position;
    }

    [Fact]
    public void HopsLandOnTheirTilesAndTheElementRingAdvances()
    {
        var s = Play.Start();
        Random.seed = 5;
        s.Do("tap play", "wait 2.5");
        GameScript g = GameScript.Instance;
        Assert.Equal(8, g.currentDistance);
        s.Do("touch 100 500", "wait 0.4");
        Assert.Equal(9, g.currentDistance);
        Assert.True(Vector3.Distance(BoxAt(9), g.playerParent.position) < 0.1f);
        s.Do("touch 500 500", "wait 0.4");
        Assert.Equal(11, g.currentDistance);
        Assert.True(Vector3.Distance(BoxAt(11), g.playerParent.position) < 0.1f);

        // A moving box carries the player a tile at a time; the element 32 tiles ahead spawns
        // into the ring slot left behind once the player passes tile 65, 97, 129, 161.
        Assert.Equal(new[] { 0f, 88f, 176f }, g.elementBufor.Select(e => e.transform.position.z));
        while (g.currentDistance < 65) g.MoveOnBox(MovingBox.Move.forward);
        Assert.Equal(0f, g.elementBufor[0].transform.position.z);
        g.MoveOnBox(MovingBox.Move.forward);
        Assert.Equal(3 * 88f, g.elementBufor[0].transform.position.z);
        while (g.currentDistance < 162) g.MoveOnBox(MovingBox.Move.forward);
        Assert.Equal(new[] { 6 * 88f, 4 * 88f, 5 * 88f }, g.elementBufor.Select(e => e.transform.position.z));
        Assert.Equal(7, g.currentSpawnElementIndex);
        for (int i = 0; i < 32; i++)
            Assert.Equal(g.gameData[6 * 32 + i].elementTypeIndex, g.elementBufor[0].GetBox(i).myType);
        s.Do("touch 500 500", "wait 1");
        Assert.Equal(164, g.currentDistance);
        Assert.True(Vector3.Distance(BoxAt(164), g.playerParent.position) < 0.1f);
    }
}
