using static Build;
using Quarafen.Internal;

// The SDK's demo: a box where a 3D object ad appears.
public static class QuarafenDemo
{
    public static void Build()
    {
        Cam();
        AdManagerObject();
        var box = Go("Object3d Placement", null, 0, 0, 5);
        box.transform.localScale = UnityEngine.Vector3.one * 2;
        box.Add<Object3dPlacement>(p => p.placementId = "demo-object3d");
    }
}
