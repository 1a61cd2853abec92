using static Build;
using UnityEngine;

// The credits roll up, then the title screen.
public static class Credits
{
    public static void Build()
    {
        Cam();
        Manager("TitleScreen");
        Go("Panel", Go("UI Root (3D)"), 0, -10, 5).Add<TweenPosition>(t => { t.from = new Vector3(0, -10, 5); t.to = new Vector3(0, 10, 5); t.duration = 10; });
        Go("Credits").Add<CreditsSceneScript>();
    }
}
