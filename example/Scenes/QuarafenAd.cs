using static Build;

// The ad break: plays the placement's video when it is ready, else goes on after a few seconds.
public static class QuarafenAd
{
    public static void Build()
    {
        Cam();
        Manager("main2");
        Placement("vast-interstitial");
        Go("Presents", Go("UI Root (3D)"), 0, 0, 5).Add<UILabel>(l => l.text = "a word from our sponsor");
    }
}
