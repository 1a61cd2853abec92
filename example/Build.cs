using System;
using System.Reflection;
using UnityEngine;
using Quarafen.Demo;
using Quarafen.Internal;

// Scene-building helpers: every scene is made in code with the objects its scripts look up.
public static class Build
{
    public static string AdsUrl;

    // An object under parent (or at the root) at a local position.
    public static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        var c = go.AddComponent<T>();
        if (set != null)
        {
            set(c);
        }
        return c;
    }

    // What the inspector sets in a private serialized field.
    public static T Set<T>(this T c, string field, object value) where T : Component
    {
        c.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, value);
        return c;
    }

    public static GameObject Tag(this GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    // A silent clip of that length; loops (ambience) play on awake, one-shots wait for a script.
    public static AudioSource Sound(this GameObject go, string clip, float seconds, bool loop = false)
    {
        return go.Add<AudioSource>(a => { a.playOnAwake = loop; a.clip = AudioClip.Create(clip, seconds); a.loop = loop; });
    }

    // Named placeholder clips with lengths; the first is the default clip.
    public static Animation Anim(this GameObject go, params (string name, float length)[] clips)
    {
        var a = go.Add<Animation>(x => x.playAutomatically = false);
        foreach (var c in clips)
        {
            var clip = AnimationClip.Create(c.name, c.length);
            a.AddClip(clip, c.name);
            if (a.clip == null)
            {
                a.clip = clip;
            }
        }
        return a;
    }

    // What the player looks at: a box collider on a gaze layer.
    public static BoxCollider Target(this GameObject go, int layer = 8)
    {
        go.layer = layer;
        return go.Add<BoxCollider>();
    }

    public static MeshRenderer Shape(this GameObject go)
    {
        go.Add<MeshFilter>();
        return go.Add<MeshRenderer>();
    }

    // The fading camera: tagged MainCamera, with the GUITexture that NextSceneLoad and Blackout tint.
    public static GameObject Cam()
    {
        var cam = Go("Main Camera").Tag("MainCamera");
        cam.Add<Camera>();
        cam.Add<GUITexture>(g => g.color = new Color(0.02f, 0.02f, 0.02f, 1));
        return cam;
    }

    // The fading camera with the mono camera and the two stereo cameras that the mode choice switches.
    public static GameObject Rig()
    {
        var cam = Cam();
        Go("MonoCamera", cam).Tag("MonoController").Add<Camera>();
        Go("LeftEye", cam, -0.03f).Tag("StereoController").Add<Camera>();
        Go("RightEye", cam, 0.03f).Tag("StereoController").Add<Camera>();
        return cam;
    }

    // "GameManager" with NextSceneLoad, and the ad trigger every fade looks up by the tag "AdManager".
    public static GameObject Manager(string levelName)
    {
        Go("AdTrigger").Tag("AdManager").Add<QuarafenAdTrigger>();
        var gm = Go("GameManager");
        gm.Add<NextSceneLoad>(n => n.levelName = levelName);
        return gm;
    }

    // The SDK's AdManager object with its inactive player prefabs (the ad player scene copies one).
    public static void AdManagerObject()
    {
        var go = Go("Quarafen_AdManager");
        go.Add<AdManager>(m => { m.apiKey = "demo-key"; m.appId = "demo-app"; if (AdsUrl != null) m.configBaseUrl = AdsUrl; });
        go.Add<RemoteConnectionManager>();
        go.Add<VideoLoadManager>();
        go.Add<DebugUi>();
        var prefabs = Go("QuarafenPrefabs_DoNotModify", go);
        foreach (var name in new[] { "InterstitialPlayer360", "InterstitialPlayer2d" })
        {
            var p = Go(name, prefabs);
            p.SetActive(false);
            p.Shape();
            p.Add<MoviePlayer>();
        }
    }

    // Where the game breaks for an ad: the SDK object and the interstitial placement (ids as in stubs/AdServer/ads.json).
    public static void Placement(string id)
    {
        AdManagerObject();
        var go = Go("Interstitial Placement");
        go.Add<InterstitialPlacement>(p => p.placementId = id);
        go.Add<InterstitialPlacementControl>();
    }
}
