// Stand-in of the time-of-day sky plug-in's sky and its component references, written from their callers; nothing is drawn.
using UnityEngine;

public class TOD_Components : MonoBehaviour {
    public Transform BillboardTransform;
}

public class TOD_Sky : MonoBehaviour {
    TOD_Components components;

    // The TOD_Components beside the sky, added when the scene has none.
    public TOD_Components Components {
        get {
            if (components == null) {
                components = GetComponent<TOD_Components>();
                if (components == null) {
                    components = gameObject.AddComponent<TOD_Components>();
                }
            }
            return components;
        }
    }
}
