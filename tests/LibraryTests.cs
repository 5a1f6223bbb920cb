/*
 * Checks the game's helper library directly, outside the menu flow. It covers the XML and binary
 * serializer round trips, the XmlNode lookup extensions, and the internal GalmeLorExtensions
 * methods, which it reaches by reflection. It also covers GalmeLorLibrary's signed angles, its
 * screen factors, a wait on real time that runs while game time is frozen, and log output that is
 * hidden or forced. The last test needs a session from Play.Start, because the coroutine runs on
 * GameScript.Instance and advances only through s.Do waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MelveTia;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void SerializerRoundTripsXmlAndBinary()
    {
        // The empty array under "coins" checks that a zero-length value survives both formats.
        var data = new Dictionary<string, int[]> { { "best", new[] { 7, 3 } }, { "coins", new int[0] } };
        byte[] xml = Serializer.SerializeXML(data);
        Assert.Contains("best", System.Text.Encoding.UTF8.GetString(xml));
        Assert.Equal(data, Serializer.DeserializeXML<Dictionary<string, int[]>>(xml));
        Assert.Equal(data, Serializer.Deserialize<Dictionary<string, int[]>>(Serializer.Serialize(data)));
        // Reading the XML back as a different type gives null instead of throwing, and null bytes
        // also give null.
        Assert.Null(Serializer.DeserializeXML<List<string>>(xml));
        Assert.Null(Serializer.Deserialize<List<string>>(null));
    }

    [Fact]
    public void XmlExtensionsFindAttributesAndChildren()
    {
        var doc = new XmlDocument();
        doc.LoadXml("<a x=\"1\"><b/><c><b/></c><b y=\"2\"/></a>");
        XmlNode a = doc.DocumentElement;
        Assert.True(a.HasAttribute("x"));
        Assert.False(a.HasAttribute("y"));
        Assert.Equal("1", a.GetAttribute("x"));
        Assert.Null(a.GetAttribute("y"));
        // GetChild and GetChildsWithName look only at direct children, so the b nested inside c is
        // not counted and two b nodes are found.
        Assert.Equal("c", a.GetChild("c").Name);
        Assert.Null(a.GetChild("d"));
        List<XmlNode> bs = a.GetChildsWithName("b");
        Assert.Equal(2, bs.Count);
        Assert.Equal("2", bs[1].GetAttribute("y"));
        Assert.Empty(a.GetChildsWithName("d"));
    }

    // GalmeLorExtensions is internal to the game's assembly.
    static void Extension(string name, Type generic, params object[] args)
    {
        // Randomize is generic, so it is closed over the element type. SetActiveOnLayer takes no
        // type argument and is invoked as found.
        var m = typeof(GameScript).Assembly.GetType("GalmeLorExtensions").GetMethod(name);
        (generic != null ? m.MakeGenericMethod(generic) : m).Invoke(null, args);
    }

    [Fact]
    public void ExtensionsRandomizeAndSetActiveOnLayer()
    {
        List<int> list = Enumerable.Range(0, 20).ToList();
        Extension("Randomize", typeof(int), list);
        // A shuffle of 20 items gives back the original order only once in 20! tries, so this
        // check treats that case as never happening. The next line checks that the list is still a
        // permutation.
        Assert.NotEqual(Enumerable.Range(0, 20), list);
        Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));

        var root = new GameObject("root");
        var child = new GameObject("child");
        child.transform.parent = root.transform;
        Extension("SetActiveOnLayer", null, root, true);
        // Active puts the whole tree on layer 8 and inactive puts it on layer 9, which are
        // "Obstacles" and "Disabled" in the LayerMask table, so children follow their root.
        Assert.Equal(new[] { 8, 8 }, new[] { root.layer, child.layer });
        Extension("SetActiveOnLayer", null, root, false);
        Assert.Equal(new[] { 9, 9 }, new[] { root.layer, child.layer });
    }

    [Fact]
    public void LibraryAnglesRealTimeWaitScreenFactorsAndLog()
    {
        var s = Play.Start();
        GalmeLorLibrary lib = new GameObject("lib").AddComponent<GalmeLorLibrary>();
        // The angle is signed, with counterclockwise positive. (0,1) sits at 90° and (1,0) at 0°,
        // giving -90. (-1,-1) sits at 225° and (1,-1) at 315°, giving +90.
        Assert.Equal(-90f, lib.GetVectorsAngle2D(new Vector2(0, 1), new Vector2(1, 0)), 3);
        Assert.Equal(90f, lib.GetVectorsAngle2D(new Vector2(-1, -1), new Vector2(1, -1)), 3);
        Assert.Equal(0.375f, GalmeLorLibrary.ScreenProportiesNormalizedFactor, 3);
        Assert.Equal(640f / 960f * 5.3333333f - 3, GalmeLorLibrary.ScreenProportiesNormalizedFactor2, 3);

        bool done = false;
        IEnumerator Wait()
        {
            yield return GalmeLorLibrary.WaitForRealSeconds(GameScript.Instance, 1f);
            done = true;
        }
        // A time scale of 0 freezes scaled time, so only a wait on real seconds can finish. After
        // 0.8 s it is still pending, and by 1.2 s it has passed 1 s. The finally block restores
        // the scale so that later code runs normally.
        Time.timeScale = 0;
        try
        {
            GameScript.Instance.StartCoroutine(Wait());
            s.Do("wait 0.8");
            Assert.False(done);
            s.Do("wait 0.4");
            Assert.True(done);
        }
        finally
        {
            Time.timeScale = 1;
        }

        // A plain Log is suppressed, while LogW with true is printed anyway.
        GalmeLorLibrary.Log("hidden line");
        GalmeLorLibrary.LogW("forced line", true);
        Assert.DoesNotContain("hidden line", Play.Output);
        Assert.Contains("forced line", Play.Output);
    }
}
