/*
 * Builds the intro with a fading camera and a GameManager that loads BlairWitchWoods and selects
 * by gaze. The Begin button's collider, the Overlay shape, the Notice label and the panel are all
 * handed to the IntroCheck component.
 */
using static Build;
using UnityEngine;

// The woods story's intro screen: a notice fades, then a gazed button starts the woods scene.
public static class BlairWitchIntro
{
    public static void Build()
    {
        Cam();
        Manager("BlairWitchWoods").Add<GazeSelectionManager>();
        var panel = Go("Panel", Go("UI Root (3D)"));
        var ui = panel.Add<UIPanel>();
        var label = Go("Notice", panel, 0, 1, 5).Add<UILabel>(l => l.text = "Use headphones. Look at a button to select it.");
        var button = Go("Begin", panel, 0, -1.5f, 5);
        button.Add<UILabel>(l => l.text = "begin");
        var box = button.Target();
        button.Add<UIButtonSelect>(b => { b.start = true; b.levelName = "BlairWitchWoods"; });
        Go("Fill", button).Add<UITexture>();
        var overlay = Go("Overlay", null, 0, 0, 1).Shape();
        Go("IntroCheck").Add<BlairIntroCheckPlayed>(c => { c.buttonCollider = box; c.transparent = overlay; c.label = label; c.alpha = ui; });
    }
}
