using static Build;
using Quarafen.Internal;

// The SDK's ad player: the launcher plays the loaded ad; a gazed call-to-action button sends its link.
public static class QuarafenPlayer
{
    public static void Build()
    {
        var cam = Cam();
        var reticle = Go("Reticle", cam, 0, 0, 2);
        reticle.Shape();
        reticle.SetActive(false);
        var cta = Go("CtaButton", null, 0, -1.5f, 4);
        cta.Target(0);
        var button = cta.Add<CtaButton>(b => b.fillRenderer = Go("Fill", cta).Shape());
        cta.SetActive(false);
        cam.Add<GazeSelector>(g => g.enabled = false);
        cam.Add<InterstitialLauncher>(l => { l.reticle = reticle; l.ctaButton = button; });
    }
}
