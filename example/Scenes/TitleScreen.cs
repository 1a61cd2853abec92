/*
 * Builds the title screen on the camera rig, with a GameManager that loads main2, gaze selection
 * and the title ad placement. Three NextSceneSoundFade components each fade their own source: the
 * menu song, the rain loop and the intro wind. The song is a one-shot that does not play on awake,
 * and it is handed to both its fade and MenuLightning.
 */
using static Build;
using UnityEngine;

// Build index 2: the title sequence, the menu with two gazed buttons and the VR/standard mode choice.
public static class TitleScreen
{
    public static void Build()
    {
        Rig();
        var song = Go("Song").Sound("menuSong", 60);
        var gm = Manager("main2");
        gm.Add<GazeSelectionManager>();
        gm.Add<NextSceneSoundFade>(f => f.fadeThese = new[] { song });
        Placement("title-interstitial");
        Go("DataManager").Add<DataManager>();
        Go("LogoLight").Add<Light>();

        var root = Go("UI Root (3D)");
        root.Add<UIGyroscopeFlip>();
        var panel = Go("Panel", root);
        Go("Presents", panel, 0, 1, 5).Add<UILabel>(l => l.text = "presents");
        Go("Screentint2", panel, 0, 0, 6).Add<UITexture>(t => t.alpha = 0);
        Go("Sisters", panel, 0, 0, 5).Add<UILabel>(l => l.text = "SISTERS");
        var menu = Go("UIMenu", root);
        menu.Add<UIPanel>();
        menu.Add<UIMenuManager>();
        // Start gets an empty level name and BlairWitch gets BlairWitchWoods; the two buttons sit
        // 1.5 units either side of centre.
        foreach (var (name, level, x) in new[] { ("Start", "", -1.5f), ("BlairWitch", "BlairWitchWoods", 1.5f) })
        {
            var b = Go(name, menu, x, 0, 5);
            b.Add<UILabel>(l => l.text = name);
            b.Target();
            b.Add<UIButtonSelect>(s => { s.start = true; s.levelName = level; });
            Go("Fill", b).Add<UITexture>();
        }
        var mode = Go("Mode", root, 0, -2, 5);
        var vr = Go("VR", mode, -1, 0, 0).Add<UILabel>(l => l.text = "play in VR");
        var std = Go("Standard", mode, 1, 0, 0).Add<UILabel>(l => l.text = "switch to standard");
        // Both toggles get the same two private label fields; only the VR one has stereo and
        // activeButton set.
        vr.gameObject.Add<TriggerMonoStereoPlay>(t => { t.stereo = true; t.activeButton = true; }).Set("labelStereo", vr).Set("labelMono", std);
        std.gameObject.Add<TriggerMonoStereoPlay>().Set("labelStereo", vr).Set("labelMono", std);
        // Corners at (-2,2) and (2,-2), five units out, are handed to the viewport camera.
        var tl = Go("TopLeft", root, -2, 2, 5).transform;
        var br = Go("BottomRight", root, 2, -2, 5).transform;
        Go("ViewportCamera").Add<Camera>().gameObject.Add<UIViewport>(v => { v.topLeft = tl; v.bottomRight = br; });

        var rain = Go("EnvironmentAudio").Sound("rain", 30, true);
        // The rain fades through its own NextSceneSoundFade, and the intro wind through the
        // logo's.
        rain.gameObject.Add<NextSceneSoundFade>(f => f.fadeThese = new[] { rain });
        var intro = Go("IntroAmbience").Sound("introWind", 30, true);
        var logo = Go("LogoScene");
        logo.Sound("thunderFlash", 3);
        logo.Add<NextSceneSoundFade>(f => f.fadeThese = new[] { intro });
        logo.Add<LogoSceneScript>();
        Go("Lightning").Add<MenuLightning>(m =>
        {
            m.trees = new[] { Go("Tree1", null, -4, 0, 10), Go("Tree2", null, 4, 0, 10) };
            foreach (var t in m.trees)
            {
                t.Shape();
            }
            m.thunderSounds = new[] { Go("Thunder1").Sound("thunder1", 4), Go("Thunder2").Sound("thunder2", 4) };
            m.song = song;
        });
        Go("AndroidQuit").Add<AndroidQuit>();
    }
}
