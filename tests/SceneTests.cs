/*
 * Checks scene-level behaviour through a Play session: sound output following the sfx setting, the
 * fps and update counters, fades on sprites and planes, tree scales, the water splash and dimmer
 * at game over, and the clickable cross-promo scene. Objects are found by FindObjectOfType or
 * through GameScript.Instance, and their state is read after given waits.
 */
using System;
using ConsoleHost;
using UnityEngine;
using Xunit;

public class SceneTests
{
    static bool AnyPlaying()
    {
        // True when any AudioSource under the SoundManager is playing at that moment.
        return Array.Exists(SoundManager.Instance.GetComponentsInChildren<AudioSource>(), a => a.isPlaying);
    }

    [Fact]
    public void SoundPlaysOnlyWhenOn()
    {
        var s = Play.Start();
        s.Do("tap play", "wait 4", "touch 100 500");
        Assert.True(AnyPlaying());
        // A fresh session, so sound is on again until it is switched off here.
        s = Play.Start();
        s.Do("tap settings", "wait 1", "tap settingsSound", "tap backSettings", "wait 1");
        Assert.False(GameData.Instance.data.sfx);
        s.Do("tap play", "wait 4", "touch 100 500");
        Assert.False(AnyPlaying());
    }

    [Fact]
    public void DebugAndSceneHelpersShowTheirResults()
    {
        var s = Play.Start(wait: 2.5f);
        Assert.Contains("Fps: FPS: 30.0", s.Look());
        // 30 frames per second over 2 s gives 60 updates, and the pattern allows one more or one
        // fewer.
        Assert.Matches("updates counted during 2 seconds: (59|60|61)", Play.Output);
        Assert.Equal("123", UnityEngine.Object.FindObjectOfType<testsc>().tj.settings.IosSettings.SdkKey);
        Assert.Equal(1f, GameScript.Instance.menuBgAnim.GetComponent<exSprite>().color.a);
        s.Do("tap settings", "wait 1");
        Assert.Contains("androidNotifications", s.Look());
        s.Do("tap backSettings", "wait 1");

        BlackPlane plane = UnityEngine.Object.FindObjectOfType<BlackPlane>();
        Assert.False(plane.renderer.enabled);
        // The plane fades in and settles at an alpha of 0.75 within 2 s.
        plane.Anim(true);
        s.Do("wait 2");
        Assert.Equal(0.75f, plane.renderer.material.color.a);

        s.Do("tap play", "wait 4", "touch 100 500", "wait 0.5");
        Assert.Equal(0f, GameScript.Instance.menuBgAnim.GetComponent<exSprite>().color.a);
        foreach (Element e in GameScript.Instance.elementBufor)
            foreach (RandomTree t in e.GetComponentsInChildren<RandomTree>())
                Assert.InRange(t.transform.GetChild(0).localScale.y, 0.79f, 1.31f);
        // Big hops every 0.1 s, up to 200 of them, until the run ends.
        for (int i = 0; i < 200 && !GameScript.Instance.gameOver; i++) s.Do("touch 500 500", "wait 0.1");
        s.Do("wait 0.5");
        Assert.True(GameScript.Instance.waterSplash.gameObject.activeSelf);
        s.Do("wait 2.5");
        // The dimmer reaches an alpha of about 0.75 and is later switched off.
        Assert.InRange(DimmerAnim.Instance.renderer.material.color.a, 0.74f, 0.75f);
        s.Do("wait 4");
        Assert.False(DimmerAnim.Instance.renderer.enabled);
    }

    [Fact]
    public void CrossPromoLoadsThenOpensTheStorePage()
    {
        var s = Play.Start(scene: "crosspromo", wait: 0);
        s.Do("click 250 480");
        // Clicks made while the scene is loading open no store page.
        Assert.Contains("gui: LOADING", s.Look());
        s.Do("click 300 300");
        Assert.DoesNotContain("DisplayAppInStore", Play.Output);
        s.Do("wait 0.5");
        Assert.Contains("gui: CROSS PROMO 2", s.Look());
        s.Do("click 250 480", "wait 0.1");
        Assert.Contains("gui: cp1_phone5", s.Look());
        Assert.Contains("gui: redCross", s.Look());
        // Closing the promo with the red cross and then clicking elsewhere opens nothing. Only the
        // button at 400,480 opens the store.
        s.Do("click 580 80", "click 300 300");
        Assert.DoesNotContain("DisplayAppInStore", Play.Output);
        s.Do("click 400 480", "click 300 300");
        Assert.Contains("DisplayAppInStore 875820148", Play.Output);
    }
}
