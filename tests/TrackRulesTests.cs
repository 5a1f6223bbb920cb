using System.Linq;
using System.Reflection;
using ConsoleHost;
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
        // Random.seed 2038 and 56310 both draw the same gameSeed first but leave Random in different
        // states: only StartGame's re-seeding with gameSeed gives both plays the same track.
        var a = PlayWithSeed(2038);
        var b = PlayWithSeed(56310);
        Assert.Equal(a.seed, b.seed);
        Assert.Equal(a.track, b.track);
        var c = PlayWithSeed(778);
        Assert.NotEqual(a.seed, c.seed);
        Assert.NotEqual(a.track, c.track);

        GameDataStructure[] d = GameScript.Instance.gameData;
        Assert.Equal(10000, d.Length);
        for (int i = 0; i < 15; i++)
            Assert.Equal(i >= 8 && i <= 11 ? 1 : 0, d[i].elementTypeIndex);
        // The first coin is drawn 15 to 24 tiles in; one on a gap or a jaw moves on, two tiles at most.
        Assert.InRange(System.Array.FindIndex(d, g => g.coin), 15, 26);
        bool Bad(int i) => d[i].elementTypeIndex < 0 || d[i].elementTypeIndex == 4;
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
            if (d[i].coin && Bad(i) && i < d.Length - 1)
                Assert.True(Bad(i - 1) && Bad(i - 2), "coin on type " + t + " at " + i);
        }
        Assert.Contains(d, g => g.elementTypeIndex < 0);
    }

    static Vector3 BoxAt(int tile)
    {
        return GameScript.Instance.elementBufor[(tile / 32) % 3].GetBox(tile % 32).trans.position;
    }

    static int Type(int tile)
    {
        return GameScript.Instance.gameData[tile].elementTypeIndex;
    }

    // The splash's blood tint (its colours swapped), not visible on the white placeholder materials.
    static bool Blood()
    {
        return (bool)typeof(WaterSplash).GetField("blood", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameScript.Instance.waterSplash);
    }

    // Hops on to the tile, two tiles when the box there holds (no gap or piranha) and no piranha is
    // jumped over, else one; where neither holds, rides the moving box stood on. Boxes on the way
    // are left before they sink, bite or move.
    static void HopTo(Session s, int tile)
    {
        GameScript g = GameScript.Instance;
        while (g.currentDistance < tile)
        {
            int d = g.currentDistance;
            bool Holds(int i) => i == tile || (Type(i) >= 0 && Type(i) != 9);
            if (d + 2 <= tile && Type(d + 1) != 9 && Holds(d + 2))
                s.Do("touch 500 500", "wait 0.15");
            else if (Holds(d + 1))
                s.Do("touch 100 500", "wait 0.15");
            else
            {
                Assert.True(Type(d) == 10, "no way on from tile " + d);
                s.Do("wait 0.7");
            }
            Assert.False(g.gameOver, "run ended on tile " + g.currentDistance);
        }
        Assert.Equal(tile, g.currentDistance);
    }

    [Fact]
    public void HopsLandOnTheirTilesMeetEachBoxTypeAndAdvanceTheElementRing()
    {
        var s = Play.Start();
        GameData.Instance.data.notFirstGame = true;
        // A track with a moving box at 24 before two gaps, a way on past 96 and crocodiles after it.
        Random.seed = 70;
        s.Do("tap play", "wait 2.5");
        GameScript g = GameScript.Instance;
        Assert.Equal(8, g.currentDistance);
        Assert.Equal(new[] { 0f, 88f, 176f }, g.elementBufor.Select(e => e.transform.position.z));

        // Stone holds.
        float y = BoxAt(9).y;
        s.Do("touch 100 500", "wait 2");
        Assert.False(g.gameOver);
        Assert.Equal(9, g.currentDistance);
        Assert.Equal(y, BoxAt(9).y);
        Assert.True(Vector3.Distance(BoxAt(9), g.playerParent.position) < 0.1f);

        // A moving box carries the player one tile, over the first of two gaps.
        Assert.Equal(new[] { 10, -1, -1 }, new[] { Type(24), Type(25), Type(26) });
        HopTo(s, 24);
        s.Do("wait 0.8");
        Assert.Equal(25, g.currentDistance);
        Assert.True(Vector3.Distance(BoxAt(25), g.playerParent.position) < 0.1f);

        // Past tile 65 the element 32 tiles ahead spawns into the ring slot left behind; past 96 the
        // hops land in that slot.
        HopTo(s, 66);
        Assert.Equal(new[] { 3 * 88f, 88f, 176f }, g.elementBufor.Select(e => e.transform.position.z));
        for (int i = 0; i < 32; i++)
            Assert.Equal(Type(96 + i), g.elementBufor[0].GetBox(i).myType);
        Assert.True(Type(97) == 4 && Quaternion.Angle(g.elementBufor[0].GetBox(1).jaw.jawUp.localRotation, Quaternion.identity) > 1, "the jaw at 97 stands open");
        HopTo(s, 96);
        s.Do("wait 0.2");
        Assert.True(Vector3.Distance(BoxAt(96), g.playerParent.position) < 0.5f);

        // The open jaw bites: the run ends in blood.
        s.Do("touch 100 500", "wait 0.6");
        Assert.Equal(97, g.currentDistance);
        Assert.True(g.gameOver);
        Assert.True(g.showBlood);
        s.Do("wait 0.5");
        Assert.True(g.waterSplash.gameObject.activeSelf);
        Assert.True(Blood());

        // Wood sinks and ends the run, in water.
        s.Do("wait 5", "tap play", "wait 2.5", "touch 500 500", "wait 0.15", "touch 500 500", "wait 1.5");
        Assert.Equal(0, Type(12));
        Assert.Equal(12, g.currentDistance);
        Assert.False(g.gameOver);
        Assert.True(BoxAt(12).y < y);
        for (int i = 0; i < 100 && !g.gameOver; i++) s.Do("wait 0.1");
        Assert.True(g.gameOver);
        Assert.True(BoxAt(12).y < -2);
        s.Do("wait 0.5");
        Assert.True(g.waterSplash.gameObject.activeSelf);
        Assert.False(Blood());
    }

    [Fact]
    public void APiranhaBoxReusedDuringItsLeapWaitsForItsNextLeap()
    {
        var s = Play.Start();
        s.Do("tap play", "wait 1");
        Box box = GameScript.Instance.elementBufor[2].GetBox(5);
        FieldInfo eat = typeof(Piranha).GetField("allowToEatInAir", BindingFlags.NonPublic | BindingFlags.Instance);
        box.SetState(new GameDataStructure((int)Box.BoxType.piranha));
        for (int i = 0; i < 60 && !(bool)eat.GetValue(box.piranha); i++) s.Do("wait 0.05");
        Assert.True((bool)eat.GetValue(box.piranha));
        box.SetState(new GameDataStructure((int)Box.BoxType.piranha));
        box.JumpOn(false);
        Assert.False(GameScript.Instance.showBlood);
    }
}
