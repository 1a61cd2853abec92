/*
 * Launches the example's scenes afresh for each test, plays scripted player actions through them,
 * then checks scenes, components, the host log and the save folder. Game.Start resets the host and
 * the cached save singletons, picks or keeps a temporary save folder, registers the scenes and
 * loads the first one. Play then hands each action string to the returned Player. Tests run one at
 * a time because the host, the save folder and these singletons are static state shared by every
 * launch.
 */
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example as a new launch would; the tests then play the player's actions through it.
public static class Game
{
    /// <summary>
    /// Save folder of the latest launch. A launch with keepSave reuses it, so it reads what the
    /// previous launch wrote.
    /// </summary>
    public static string Data;

    public static Player Start(string scene = null, bool keepSave = false)
    {
        Host.Reset();
        Host.Echo = false;
        // Clears the cached save instance and the manager's created flag, so this launch builds
        // its own instead of keeping the previous test's.
        typeof(PersistentData).GetField("_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(DataManager).GetField("_created", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        if (!keepSave)
        {
            // A fresh temporary folder gives the launch an empty save, which is what sends the
            // first test's launch to the woods intro.
            Data = Directory.CreateTempSubdirectory().FullName;
        }
        Host.PersistentDataPath = Data;
        Build.AdsUrl = "http://127.0.0.1:9";
        Program.RegisterScenes();
        Host.LoadFirst(scene);
        return new Player();
    }

    /// <summary>
    /// Actions run in the order given, one Player.Do call each, such as "wait 0.1" or "look"
    /// followed by an object path.
    /// </summary>
    public static void Play(this Player p, params string[] actions)
    {
        foreach (var a in actions)
        {
            p.Do(a);
        }
    }

    public static T Get<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }
}

// The game's jobs 1-5 and 8-12, and the issue-5 mends #1 and #2, played from the example's scenes.
public class GameTests
{
    const string Menu = "UI Root (3D)/UIMenu/";

    [Fact]
    public void FirstLaunchGoesToTheWoodsIntroALaterOneToTheTitleScreen()
    {
        Game.Start().Play("wait 0.1");
        Assert.Equal("BlairWitchIntro", Game.Scene);
        // The first launch has already written its save, with playedOnce still false.
        Assert.Contains("\"playedOnce\":false", File.ReadAllText(Path.Combine(Game.Data, "Sisters_Velvivio.ow")));
        PersistentData.Instance.PlayedOnce = true;
        // Start clears the cached save instance, so this launch can learn of the flag only from
        // the kept folder.
        Game.Start(null, true).Play("wait 0.1");
        Assert.Equal("TitleScreen", Game.Scene);
    }

    [Fact]
    public void TitleSequenceFadesTheMenuIn()
    {
        var p = Game.Start("TitleScreen");
        // At 5.5 s the Presents label is mid-fade and Start takes no clicks. By 17.5 s the menu is
        // fully shown and clickable.
        p.Play("wait 5.5");
        Assert.InRange(Game.Get<UILabel>("UI Root (3D)/Panel/Presents").alpha, 0.3f, 0.7f);
        Assert.False(Game.Get<BoxCollider>(Menu + "Start").enabled);
        p.Play("wait 12");
        Assert.Equal(1, Game.Get<UIPanel>("UI Root (3D)/UIMenu").alpha);
        Assert.True(Game.Get<BoxCollider>(Menu + "Start").enabled);
        Assert.Contains("[sound] Play thunderFlash on LogoScene", Host.Log);
        Assert.Contains("[sound] Play menuSong on Song", Host.Log);
    }

    [Fact]
    public void GazedMenuButtonLoadsItsSceneAfterTwoSecondsAndResetsWhenTheGazeLeaves()
    {
        var p = Game.Start("TitleScreen");
        // The menu is ready by 17.5 s, and one second of a two-second gaze leaves the fill near
        // half.
        p.Play("wait 17.5", "look " + Menu + "Start", "wait 1");
        Assert.InRange(Game.Get<UITexture>(Menu + "Start/Fill").fillAmount, 0.4f, 0.6f);
        Assert.Equal(Color.red, Game.Get<UILabel>(Menu + "Start").color);
        p.Play("look UI Root (3D)/Panel/Sisters", "wait 0.1");
        Assert.Equal(0, Game.Get<UITexture>(Menu + "Start/Fill").fillAmount);
        // The gaze moving straight to the other button resets this one too.
        p.Play("look " + Menu + "Start", "wait 1", "look " + Menu + "BlairWitch", "wait 0.1");
        Assert.Equal(0, Game.Get<UITexture>(Menu + "Start/Fill").fillAmount);
        // A full gaze starts the song fading out, and the scene changes about two seconds later.
        p.Play("look " + Menu + "Start", "wait 2.1");
        Assert.InRange(Game.Get<AudioSource>("Song").volume, 0.5f, 0.99f);
        p.Play("wait 2.1");
        Assert.Equal("main2", Game.Scene);
    }

    [Fact]
    public void SceneFadesFromBlackBlacksOutAndFadesToTheNextScene()
    {
        var p = Game.Start("main2");
        var tint = Camera.main.GetComponent<GUITexture>();
        Assert.Equal(1, tint.color.a);
        p.Play("look BirdsManager/Candle0", "wait 2.1");
        Assert.Equal(0, tint.color.a);
        // The messages, sent by name, start the blackout, which is part-way dark after 1.5 s, and
        // then the move to Credits.
        p.Play("send Main Camera CueBlackout", "wait 1.5");
        Assert.InRange(tint.color.a, 0.6f, 0.7f);
        p.Play("send GameManager End", "wait 2.1");
        Assert.Equal("Credits", Game.Scene);
    }

    [Fact]
    public void ModeChosenOnTheMenuReachesTheNextScenesCameras()
    {
        var p = Game.Start("TitleScreen");
        p.Play("wait 0.1", "click UI Root (3D)/Mode/Standard", "wait 0.1");
        Assert.Equal("switch to VR", Game.Get<UILabel>("UI Root (3D)/Mode/VR").text);
        // A second click on the same button leads to main2, where the mono-tagged camera is on and
        // every stereo-tagged one is off.
        p.Play("click UI Root (3D)/Mode/Standard", "wait 2.2");
        Assert.Equal("main2", Game.Scene);
        Assert.True(GameObject.FindGameObjectWithTag("MonoController").GetComponent<Camera>().enabled);
        Assert.All(GameObject.FindGameObjectsWithTag("StereoController"), c => Assert.False(c.GetComponent<Camera>().enabled));
    }

    [Fact]
    public void WoodsIntroFadesItsNoticeThenItsGazedButtonStartsTheWoods()
    {
        // With no scene named, a fresh launch opens the woods intro, whose Begin button takes
        // clicks only once the notice has faded.
        var p = Game.Start();
        p.Play("wait 4");
        Assert.False(Game.Get<BoxCollider>("UI Root (3D)/Panel/Begin").enabled);
        p.Play("wait 4.3");
        Assert.True(Game.Get<UILabel>("UI Root (3D)/Panel/Notice").alpha <= 0);
        Assert.True(Game.Get<BoxCollider>("UI Root (3D)/Panel/Begin").enabled);
        p.Play("look UI Root (3D)/Panel/Begin", "wait 4.2");
        Assert.Equal("BlairWitchWoods", Game.Scene);
    }

    [Fact]
    public void TitleCardFadesInOpensTheViewerPageAndGoesToTheTitleScreen()
    {
        var p = Game.Start("BlairWitchTitleCard");
        p.Play("wait 4.2");
        var card = GameObject.Find("UI Root (3D)/Sept") ?? GameObject.Find("UI Root (3D)/NowPlaying");
        // Either card may be in the scene; its alpha is compared to two decimal places.
        Assert.Equal(1, card.GetComponent<SpriteRenderer>().color.a, 2);
        p.Play("click UI Root (3D)/GetViewer", "click UI Root (3D)/Sisters", "wait 2.2");
        Assert.Contains("[url] https://www.google.com/get/cardboard/get-cardboard.html", Host.Log);
        Assert.Equal("TitleScreen", Game.Scene);
    }

    [Fact]
    public void CreditsLoadTheNextSceneOnceTheRollEnds()
    {
        var p = Game.Start("Credits");
        p.Play("wait 9.5");
        Assert.True(Game.Get<TweenPosition>("UI Root (3D)/Panel").enabled);
        p.Play("wait 2.6");
        Assert.Equal("TitleScreen", Game.Scene);
    }

    [Fact]
    public void RestartButtonStartsOverFromTheLoadingScene()
    {
        var p = Game.Start("main2");
        // A press and release at (1060, 50) hits the restart button. Loading then leads on to the
        // woods intro, as on a first launch.
        p.Play("wait 1", "mouse 1060 50", "wait 0.1", "release");
        Assert.Contains("[scene] Loaded Loading", Host.Log);
        Assert.Equal("BlairWitchIntro", Game.Scene);
    }

    [Fact]
    public void CameraAndDeviceFollowThePlayer()
    {
        var p = Game.Start("TitleScreen");
        p.Play("wait 0.1");
        // The corners, 2 m left, right, up and down at 5 m, as the 60-degree main camera sees them on a 16:9 screen.
        var r = Game.Get<Camera>("ViewportCamera").rect;
        // Traced: a 60-degree view has a half-height of 5·tan 30° ≈ 2.887 m at 5 m, so 4 m is
        // 0.693 of the height, starting at 0.5 − 0.346 ≈ 0.154. At 16:9 the half-width is 5.132 m,
        // so 4 m is 0.390 wide, starting at 0.305.
        Assert.Equal(new[] { 0.305f, 0.154f, 0.39f, 0.693f }, new[] { r.x, r.y, r.width, r.height }.Select(v => (float)System.Math.Round(v, 3)));
        p.Play("orient LandscapeLeft", "wait 0.1");
        // Landscape-left turns the UI root 180° about x and y, within a tenth of a degree.
        Assert.True(Quaternion.Angle(Quaternion.Euler(180, 180, 0), GameObject.Find("UI Root (3D)").transform.rotation) < 0.1f);
        p.Play("key Escape");
        Assert.True(Host.QuitRequested);
        p = Game.Start("main2");
        // Dragging 480 pixels right from (960, 540) sets the heading to 25°, compared to one
        // decimal place.
        p.Play("wait 0.1", "mouse 960 540", "wait 0.1", "drag 1440 540", "wait 0.1");
        Assert.Equal(25, Object.FindObjectOfType<FirstPersonGyroscopic>().Heading, 1);
    }
}
