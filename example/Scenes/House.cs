/*
 * Builds the house scene with a camera rig, gyroscope control and a blackout fade, then adds the
 * baked lighting and five ambience loops shared by the segment managers. The GameManager gets
 * timing, lightmap switching, sound fades, fog blending and gaze selection. Each segment then gets
 * one object whose manager receives its sounds and child objects. Objects that a manager reveals
 * later start inactive.
 */
using static Build;
using UnityEngine;

// main2, the house story: Intro, TV, Birds, Ghost, End, each moved on by looking at one of six targets set in a ring
// around the player; five lightmap sets, one per segment, and a reflection probe.
public static class House
{
    public static void Build()
    {
        var cam = Rig();
        cam.Add<FirstPersonGyroscopic>(f => f.TouchRotatesHeading = true);
        cam.Add<MonoStereoSceneCheck>();
        cam.Add<Blackout>();
        Go("DataManager").Add<DataManager>();
        // One lightmap entry, holding 1×1 textures that carry the baked asset names.
        LightmapSettings.lightmaps = new[] { new LightmapData { lightmapColor = Tex("Lightmap-0_comp_light"), lightmapDir = Tex("Lightmap-0_comp_dir") } };
        Go("Reflection Probe").Add<ReflectionProbe>(p => p.bakedTexture = Tex("ReflectionProbe-0"));

        var a = Go("Ambience");
        // Indices are 0 house tone, 1 roof rain, 2 rumble, 3 wind and 4 heartbeat; the managers
        // below take slices of this array by index, so its order matters.
        var amb = new[] { a.Sound("houseTone", 30, true), a.Sound("rainRoof", 30, true), a.Sound("rumble", 30, true), a.Sound("wind", 30, true), a.Sound("heartbeat", 30, true) };
        var gm = Manager("Credits");
        gm.Add<TimeManager>();
        // Set writes the private lightmaps field by reflection, with five segment names, one per
        // lightmap set.
        gm.Add<LightMapSwitcher>().Set("lightmaps", new[] { "Intro", "TV", "Birds", "Ghost", "End" });
        // Fades only roof rain, rumble and wind (amb 1 to 3); the house tone and heartbeat are
        // left alone.
        gm.Add<NextSceneSoundFade>(f => { f.fadeThese = new[] { amb[1], amb[2], amb[3] }; f.loadNext = true; });
        gm.Add<AmbienceFogBlend>(f =>
        {
            f.ambientColors = new[] { new Color(0.3f, 0.3f, 0.35f), new Color(0.05f, 0.05f, 0.08f) };
            f.fogColors = new[] { Color.grey, Color.black };
            // Each array holds two entries, paired by index across ambient color, fog color and
            // fog density.
            f.fogDensity = new[] { 60f, 20f };
        });
        gm.Add<GazeSelectionManager>();
        // The same placement id that the ad break scene uses.
        Placement("vast-interstitial");

        var env = Go("EnvironmentSounds");
        env.Add<EnvironmentSoundManager>(e =>
        {
            // Three closed-room and three open-window rain variants, each a 60-second one-shot.
            e.closedRain = new[] { env.Sound("rainClosed1", 60), env.Sound("rainClosed2", 60), env.Sound("rainClosed3", 60) };
            e.openRain = new[] { env.Sound("rainOpen1", 60), env.Sound("rainOpen2", 60), env.Sound("rainOpen3", 60) };
            e.wind = env.Sound("windOpen", 60);
            e.creaking = env.Sound("creaking", 60);
        });
        var sky = Go("Lightning", null, 0, 10, 0);
        sky.Add<Light>();
        sky.Add<Lightning>(l =>
        {
            l.quietThunder = new[] { sky.Sound("thunderQuiet1", 3), sky.Sound("thunderQuiet2", 3) };
            l.loudThunder = new[] { sky.Sound("thunderLoud", 3) };
            l.loudOpenThunder = new[] { sky.Sound("thunderOpen", 3) };
        });
        var lamp = Go("Lamp", Go("Lights"), 0, 2, 0);
        lamp.Add<Light>();
        lamp.Add<LightFlicker>();
        var creaks = Go("HouseCreaks");
        creaks.Add<RandomSound>(r => r.randomSounds = new[] { creaks.Sound("creak1", 1), creaks.Sound("creak2", 1) });
        Go("Restart").Add<RestartExperience>();

        // Ring targets sit 5 units from the origin, 60 degrees apart: TV (0,0,5), doll
        // (4.33,0,2.5), ghost (4.33,0,-2.5), end (0,0,-5), end doll (-4.33,0,-2.5) and scary doll
        // (-4.33,0,2.5). The value 4.33 is 5 × sin 60°.
        var tv = Go("TVManager", null, 0, 0, 5);
        tv.Target();
        var screen = Go("Screen", tv);
        screen.Shape();
        screen.Add<VFX_PanUVs>(p => p.panY = 2);
        var face = Go("GhostFace", tv);
        face.Shape();
        tv.Add<TVManager>(t =>
        {
            // Only the hum loops and plays on awake; broadcast, whisper and sting wait for
            // TVManager. The TV's ambient is the house tone.
            t.tvAudio = new[] { tv.Sound("tvHum", 30, true), tv.Sound("broadcast", 3), tv.Sound("tvWhisper", 6), tv.Sound("tvSting", 2) };
            t.ambientAudio = amb[0];
            t.tvScreen = screen;
            t.ghostFace = face;
        });

        var doll = Go("Doll", null, 4.33f, 0, 2.5f);
        doll.Target();
        var door = Go("Door", doll, 1, 0, 1);
        door.Anim(("doorOpen", 1));
        var fall = Go("DollFall", doll);
        fall.SetActive(false);
        doll.Add<Doll1Manager>(d =>
        {
            d.dollAudio = new[] { doll.Sound("dollHide", 1), doll.Sound("footsteps", 3), doll.Sound("doorSlam", 1), doll.Sound("doorClose", 1), doll.Sound("dollFall", 1) };
            d.ambientSounds = new[] { amb[0], amb[1], amb[2] };
            d.doorAnim = door;
            d.doll2Anim = Go("Doll2", doll);
            d.dollFall = fall;
            d.doll1 = Go("Doll1", doll);
        });

        var birds = Go("BirdsManager", null, 0, 3, 0);
        birds.Add<BirdsManager>(b =>
        {
            b.window1 = Go("Window1", birds, -2, 0, 2);
            b.window1.Anim(("windowOpen", 1));
            b.window2 = Go("Window2", birds, 2, 0, 2);
            b.window2.Anim(("windowOpen", 1));
            b.birds = Go("Birds", birds);
            // Spins about y at speed 40 while active; the flock starts hidden.
            b.birds.Add<Rotator>(r => { r.rotationVector = Vector3.up; r.speed = 40; });
            b.birds.SetActive(false);
            b.walls = Go("Walls", birds);
            b.walls.SetActive(false);
            b.candles = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // Candles sit at x -1, 0 and 1, two units below the manager.
                b.candles[i] = Go("Candle" + i, birds, i - 1, -2, 1);
                b.candles[i].Add<RotateTilt>();
            }
            // Eight one-shots, from index 0 windowOpen to index 7 wings.
            b.birdsSounds = new[] { birds.Sound("windowOpen", 1), birds.Sound("glassCrack", 1), birds.Sound("birds", 10), birds.Sound("adr1", 15),
                birds.Sound("adr2", 21), birds.Sound("birdsGone", 1), birds.Sound("whispers", 3), birds.Sound("wings", 2) };
            b.ambientSounds = new[] { amb[0], amb[1], amb[2], amb[3] };
        });

        var ghost = Go("GhostManager", null, 4.33f, 0, -2.5f);
        ghost.Target();
        ghost.Add<GhostManager>(g =>
        {
            g.ghostLoop = Go("GhostLoop", ghost);
            // The loop plays on awake, so on this inactive object it sounds only once GhostLoop is
            // activated.
            g.ghostLoop.Sound("ghostLoop", 30, true);
            g.ghostLoop.SetActive(false);
            g.ghost = Go("Ghost", ghost);
            g.ghost.Anim(("ghostAppear", 2));
            g.ghost.SetActive(false);
            g.ghost2 = Go("Ghost2", ghost);
            // playAutomatically makes the pass clip start on its own when Ghost2 is activated.
            g.ghost2.Anim(("ghostPass", 2)).playAutomatically = true;
            g.ghost2.SetActive(false);
            g.ghostSounds = new[] { ghost.Sound("ghostScream", 2), ghost.Sound("ghostBreath", 2), ghost.Sound("hands", 8) };
            // The ghost and end managers get all five ambience tracks.
            g.ambientSounds = amb;
        });

        var end = Go("EndManager", null, 0, 0, -5);
        end.Target();
        end.Add<EndManager>(e =>
        {
            e.endSounds = new[] { end.Sound("picFall", 1), end.Sound("creeper", 4), end.Sound("giggle", 1), end.Sound("dollTurn", 1) };
            e.ambientSounds = amb;
            e.twinPic = Go("TwinPic", end);
            e.disappearDoll = Go("DisappearDoll", end);
            // Both dolls sit at root level on the ring, not under EndManager.
            e.doll = Go("EndDoll", null, -4.33f, 0, -2.5f);
            e.scaryDoll = Go("ScaryDoll", null, -4.33f, 0, 2.5f);
            foreach (var d in new[] { e.doll, e.scaryDoll })
            {
                d.Target();
                // Clip names follow the object name: EndDollTurn and ScaryDollTurn.
                d.Anim((d.name + "Turn", 1));
                d.SetActive(false);
            }
            e.dollLight = Go("DollLight", end);
            e.dollLight.Add<Light>();
            e.dollLight.SetActive(false);
        });
    }

    /// <summary>
    /// A 1×1 texture that carries only the asset name.
    /// </summary>
    static Texture2D Tex(string name)
    {
        return new Texture2D(1, 1) { name = name };
    }
}
