/*
 * Builds the woods scene. A camera carries a glitch effect shared by the gear test and the fuzz
 * caller, and a GameManager runs the timeline and loads the title card. A six-track ambience array
 * is set up, and each segment gets one object whose manager is added disabled with its sounds,
 * children and lights wired in. The walkie-talkie's two screens go to the handprints manager too,
 * and the three symbols built first go to the silhouette manager. A sky dome with a billboard
 * child ends the build.
 */
using static Build;
using UnityEngine;

// The woods story: Intro, HelpMe, Handprints, Silhouette, BlairSymbols, BigStickman, End. Each segment's manager is
// enabled by the timeline; the walkie-talkie, the door and the stickman are gazed on layer 8, the silhouette, the
// corner man and the symbols on layer 9, further off for the wide sweep.
public static class Woods
{
    public static void Build()
    {
        var cam = Cam();
        var glitch = cam.Add<GlitchEffect>();
        cam.Add<GearGlitchTest>(g => g.glitch = glitch);
        var gm = Manager("BlairWitchTitleCard");
        gm.Add<WoodsTimelineManager>();
        gm.Add<GazeSelectionManager>();
        var fuzz = Go("Fuzz").Tag("GameController");
        fuzz.Add<AudioSource>();
        var call = fuzz.Add<CallTheFuzz>(c => { c.glitches = new[] { glitch }; c.audio = new[] { AudioClip.Create("static1", 1), AudioClip.Create("static2", 1) }; });
        var sun = Go("Directional Light").Add<Light>();
        var a = Go("Ambience");
        // Only forest loops and plays on awake; darkWoods, insects, wolves, storm and point are
        // one-shots. The managers take slices by index, from 0 forest to 5 point.
        var amb = new[] { a.Sound("forest", 30, true), a.Sound("darkWoods", 30), a.Sound("insects", 30), a.Sound("wolves", 30), a.Sound("storm", 30), a.Sound("point", 3) };

        var walkie = Go("WalkieTalkieManager", null, 0, -1, 4);
        walkie.Target();
        // ScreenTalk starts hidden; the same array goes to the handprints manager.
        var screens = new[] { Go("ScreenIdle", walkie), Go("ScreenTalk", walkie) };
        screens[1].SetActive(false);
        var wolves = Go("WolfSounds", walkie);
        wolves.Add<WolfSFXManager>(w =>
        {
            w.sounds = new[] { wolves.Sound("wolf1", 2), wolves.Sound("wolf2", 2), wolves.Sound("wolf3", 2), wolves.Sound("wolf4", 2), wolves.Sound("wolf5", 2) };
            w.enabled = false;
        });
        walkie.Add<WalkieTalkieManager>(w =>
        {
            w.sounds = new[] { walkie.Sound("whatTheHell", 3), walkie.Sound("reaction", 2), walkie.Sound("helpMeIdle", 5) };
            w.screens = screens;
            // Paired start and end values: ambient colour, and sun intensity 1 and 0.2.
            w.origAmbient = new Color(0.2f, 0.2f, 0.25f);
            w.newAmbient = new Color(0.05f, 0.05f, 0.1f);
            w.directional = sun;
            w.origIntensity = 1;
            w.newIntensity = 0.2f;
            w.enabled = false;
        });

        var hands = Go("HandprintsManager");
        var door = Go("Door", hands, 4, 0, 0);
        door.Target();
        hands.Add<HandprintsManager>(h =>
        {
            h.sounds = new[] { hands.Sound("walkieVO", 3), hands.Sound("hand1", 1), hands.Sound("hand2", 1), hands.Sound("hand3", 1) };
            h.ambientSounds = new[] { amb[0], amb[1], amb[2], amb[3] };
            h.screens = screens;
            h.doorAnim = door.Anim(("doorKnock", 1));
            h.handprints = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                // The prints stack up the door at heights 0, 0.3 and 0.6, half a unit in front of
                // it.
                h.handprints[i] = Go("Handprint" + i, door, 0, i * 0.3f, -0.5f);
                h.handprints[i].Shape();
                h.handprints[i].SetActive(false);
            }
            h.enabled = false;
        });

        var symbols = new BlairSymbol[3];
        for (int i = 0; i < 3; i++)
        {
            // Symbols sit at x 12, heights 0 to 2 and z -5, 0 and 5, gazed on layer 9.
            var s = Go("BlairSymbol" + i, null, 12, i, i * 5 - 5);
            s.Target(9);
            Go("Stick", s).Shape();
            s.Anim(("symbolRise", 1));
            if (i == 0)
            {
                s.Sound("twig", 1);
            }
            // Add runs the setter at once, so the lambda sees this pass's i: appearAfterTime is 0,
            // 1 and 2, and only symbol 0, the one given the twig sound, has hasSound set.
            symbols[i] = s.Add<BlairSymbol>(b => { b.appearAfterTime = i; b.hasSound = i == 0; });
        }
        var sil = Go("SilhouetteManager", null, 0, 0, 12);
        sil.Target(9);
        sil.Add<SilhouetteManager>(m =>
        {
            m.sounds = new[] { sil.Sound("silhouetteSting", 2), sil.Sound("idleVO", 30), sil.Sound("rustle", 30) };
            m.ambientSounds = new[] { amb[0], amb[1], amb[2] };
            m.silhouette = Go("Silhouette", sil);
            m.silhouette.Shape();
            m.silhouette.SetActive(false);
            m.glitch = call;
            m.blairWitchSymbols = symbols;
            m.enabled = false;
        });

        var corner = Go("BlairSymbolsManager", null, -12, 0, 0);
        // Its collider starts disabled.
        corner.Target(9).enabled = false;
        corner.Add<BlairSymbolsManager>(m =>
        {
            m.sounds = new[] { corner.Sound("rustle2", 2), corner.Sound("cornerManOnset", 4) };
            m.ambientSounds = new[] { amb[0], amb[1], amb[4] };
            m.cornerMan = Go("CornerMan", corner);
            m.cornerMan.Add<Animator>();
            m.cornerMan.SetActive(false);
            m.lights = new Light[2];
            for (int i = 0; i < 2; i++)
            {
                // Symbol lights start inactive, at zero intensity.
                m.lights[i] = Go("SymbolLight" + i, corner).Add<Light>(l => l.intensity = 0);
                m.lights[i].gameObject.SetActive(false);
            }
            m.enabled = false;
        });

        var big = Go("BigStickmanManager", null, 0, 0, -6);
        // Mesh and collider both start disabled.
        big.Shape().enabled = false;
        big.Target().enabled = false;
        big.Anim(("stickmanReveal", 1));
        big.Add<BigStickmanManager>(m =>
        {
            m.sounds = new[] { big.Sound("stickmanBreath", 2), big.Sound("stickmanWind", 30), big.Sound("revealSting", 2), big.Sound("idleVO2", 30) };
            // Takes forest, darkWoods, insects, storm and point, and shares the directional light
            // with the walkie-talkie manager.
            m.ambientSounds = new[] { amb[0], amb[1], amb[2], amb[4], amb[5] };
            m.lights = new[] { sun, Go("StickLight", big).Add<Light>() };
            m.enabled = false;
        });

        var dome = Go("Sky Dome");
        var bill = Go("Billboards", dome);
        bill.Add<TOD_Billboard>();
        // TOD_Sky's billboard transform is set to the Billboards child.
        dome.Add<TOD_Sky>().Components.BillboardTransform = bill.transform;
        dome.Add<TOD_Animation>();
    }
}
