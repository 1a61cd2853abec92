/*
 * Plays scripted input through the example's scenes and checks the story state, effects and
 * helpers that result. Each test starts a scene with Game.Start and feeds the returned player
 * command strings: waits in seconds, looks at a named object and key presses. It then reads shared
 * state: the current segment through TimeManager.main, the lines in Host.Log, the loaded scene
 * name and objects in the scene. Waits add up, so every timing asserted in a test depends on all
 * earlier steps in that test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The two stories, the lightmap sets, the effects and two helpers, played through the example's scenes.
public class StoryTests
{
    /// <summary>
    /// Reads the live segment from the TimeManager singleton, so each access reflects the most
    /// recent Play call.
    /// </summary>
    static TimeManager.StorySegment Seg
    {
        get { return TimeManager.main.storySeg; }
    }

    [Fact]
    public void HouseStoryRunsFromIntroToCredits()
    {
        var p = Game.Start("main2");
        p.Play("wait 3", "look TVManager", "wait 6");
        Assert.Equal(TimeManager.StorySegment.TV, Seg);
        // GameObject.Find returns only active objects, so null here means the Lights object is
        // inactive or gone once the TV segment starts.
        Assert.Null(GameObject.Find("Lights"));
        // The TV's blackout fades from black over 4 s.
        Assert.InRange(Camera.main.GetComponent<GUITexture>().color.a, 0.3f, 0.5f);
        p.Play("look Doll", "wait 6");
        Assert.Equal(TimeManager.StorySegment.Birds, Seg);
        // Thirty seconds into Birds the segment has not moved on yet; the next 21 s wait is what
        // carries it to Ghost.
        p.Play("wait 24");
        // The second voice line, 21 s, plays to its end.
        Assert.Equal(TimeManager.StorySegment.Birds, Seg);
        p.Play("wait 21");
        Assert.Equal(TimeManager.StorySegment.Ghost, Seg);
        Assert.NotEqual(0, GameObject.Find("BirdsManager").transform.Find("Birds").eulerAngles.y);
        // Index 1 takes the second AudioSource on Ambience as the rain track, so this depends on
        // component order.
        var rain = GameObject.Find("Ambience").GetComponents<AudioSource>()[1];
        p.Play("look GhostManager", "wait 1");
        // One second after looking, the volume is checked partway through its change, between 0.4
        // and 0.6.
        Assert.InRange(rain.volume, 0.4f, 0.6f);
        p.Play("wait 20");
        Assert.Equal(TimeManager.StorySegment.End, Seg);
        Assert.True(rain.isPlaying);
        p.Play("look EndManager", "wait 8", "look EndDoll", "wait 2", "look ScaryDoll", "wait 1");
        Assert.Equal(Color.black, Camera.main.GetComponent<GUITexture>().color);
        // Host.Log keeps entries from earlier segments, so this counts tvHum plays across the
        // whole run.
        Assert.Equal(2, Host.Log.Count(l => l == "[sound] Play tvHum on TVManager"));
        p.Play("wait 7");
        Assert.Equal("Credits", Game.Scene);
    }

    [Fact]
    public void WoodsStoryMarksTheSaveFilePlayedAndLoadsTheTitleCard()
    {
        var p = Game.Start("BlairWitchWoods");
        p.Play("wait 8", "look WalkieTalkieManager", "wait 12", "look HandprintsManager/Door", "wait 10", "look SilhouetteManager",
            "wait 2", "look BlairSymbolsManager", "wait 12", "look BigStickmanManager", "wait 5");
        // Substring(13) strips the 13-character "New Segment: " prefix and leaves the segment
        // name.
        var segs = Host.Log.Where(l => l.StartsWith("New Segment: ")).Select(l => l.Substring(13));
        // BlairSymbols is expected twice, so entering that segment is logged twice in this run.
        Assert.Equal(new[] { "HelpMe", "Handprints", "BlairSymbols", "BlairSymbols", "BigStickman", "End" }, segs);
        Assert.Equal("BlairWitchTitleCard", Game.Scene);
        // Checks for the JSON flag in the raw text of the save file under Game.Data.
        Assert.Contains("\"playedOnce\":true", File.ReadAllText(Path.Combine(Game.Data, "Sisters_Velvivio.ow")));
    }

    [Fact]
    public void NumberKeysSwitchTheLightmapSet()
    {
        var p = Game.Start("main2");
        p.Play("wait 1", "key Alpha3");
        // Alpha3 selects the Ghost set and Alpha0 the Intro set; only the first lightmap slot is
        // compared.
        var set = LightmapSettings.lightmaps[0];
        Assert.Same(Resources.Load("Lightmaps/Ghost/Lightmap-0_comp_light"), set.lightmapColor);
        Assert.Same(Resources.Load("Lightmaps/Ghost/Lightmap-0_comp_dir"), set.lightmapDir);
        p.Play("key Alpha0");
        Assert.Same(Resources.Load("Lightmaps/Intro/Lightmap-0_comp_light"), LightmapSettings.lightmaps[0].lightmapColor);
    }

    [Fact]
    public void TvBlackoutSwapsTheProbeCubemapToItsSet()
    {
        var p = Game.Start("main2");
        // The probe is captured before play so that the same instance is checked after the
        // blackout.
        var probe = Object.FindObjectOfType<ReflectionProbe>();
        p.Play("wait 3", "look TVManager", "wait 4");
        Assert.Equal(UnityEngine.Rendering.ReflectionProbeMode.Custom, probe.mode);
        Assert.NotNull(probe.customBakedTexture);
        Assert.Same(Resources.Load("Lightmaps/TV/ReflectionProbe-0"), probe.customBakedTexture);
    }

    [Fact]
    public void EffectsMoveLightsSoundsAndSky()
    {
        var p = Game.Start("main2");
        var lamp = Game.Get<Light>("Lights/Lamp");
        var levels = new HashSet<float>();
        int flips = 0;
        // Sixty samples 0.1 s apart cover 6 s, and flips counts the samples where the intensity
        // changed.
        for (int i = 0; i < 60; i++)
        {
            float was = lamp.intensity;
            p.Do("wait 0.1");
            levels.Add(lamp.intensity);
            flips += was != lamp.intensity ? 1 : 0;
        }
        // SetEquals requires that both levels appear and that no other level does.
        Assert.True(levels.SetEquals(new[] { 0.6f, 1f }));
        // One flicker each 0.6 to 1 s.
        Assert.InRange(flips, 5, 10);
        Assert.Contains(Host.Log, l => l.StartsWith("[sound] Play creak"));
        Assert.NotEqual(Vector3.one, GameObject.Find("Candle0").transform.localScale);
        Assert.True(Game.Get<Renderer>("TVManager/Screen").material.GetTextureOffset("_MainTex").y > 5);

        p = Game.Start("BlairWitchWoods");
        var sky = GameObject.Find("Sky Dome/Billboards").transform;
        p.Play("wait 1");
        var before = sky.localRotation;
        Assert.False(Camera.main.GetComponent<GlitchEffect>().enabled);
        p.Play("wait 5");
        // Between 1 s and 6 s the billboards turn 0.1 to 0.3 degrees, about 0.02 to 0.06 degrees
        // per second.
        Assert.InRange(Quaternion.Angle(before, sky.localRotation), 0.1f, 0.3f);
    }

    [Fact]
    public void NaturalSortOrdersNumbersByValue()
    {
        var names = new List<string> { "Lightmap-10", "Lightmap-2", "Lightmap-1" };
        // The default order is ascending and compares digit runs by value, so 2 sorts before 10.
        names.Sort(new NaturalSortComparer<string>());
        Assert.Equal(new[] { "Lightmap-1", "Lightmap-2", "Lightmap-10" }, names);
        // Passing false reverses the order.
        names.Sort(new NaturalSortComparer<string>(false));
        Assert.Equal(new[] { "Lightmap-10", "Lightmap-2", "Lightmap-1" }, names);
    }

    [Fact]
    public void RendererIsVisibleFromTheCameraItFaces()
    {
        var p = Game.Start("main2");
        var screen = Game.Get<Renderer>("TVManager/Screen");
        p.Play("look TVManager");
        Assert.True(screen.IsVisibleFrom(Camera.main));
        p.Play("look EndManager");
        Assert.False(screen.IsVisibleFrom(Camera.main));
        // A null camera yields false rather than an exception.
        Assert.False(screen.IsVisibleFrom(null));
    }
}
