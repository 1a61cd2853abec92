// Stand-in of the glitch image-effect plug-in, written from its callers; nothing is drawn.
using UnityEngine;

public class GlitchEffect : MonoBehaviour {
    // Shared by every glitch effect.
    public static float intensity;
}
