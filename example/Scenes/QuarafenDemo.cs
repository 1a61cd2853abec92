using static Build;
using Quarafen.Internal;
using UnityEngine;

// The SDK's demo: a box where a 3D object ad appears, beside a wall the camera faces at first.
public static class QuarafenDemo
{
    public static void Build()
    {
        var cam = Cam();
        AdManagerObject();
        var wall = Go("Wall", null, -5, 0, 0);
        cam.transform.rotation = Quaternion.LookRotation(wall.transform.position);
        var box = Go("Object3d Placement", null, 0, 0, 5);
        box.transform.localScale = Vector3.one * 2;
        box.Add<Object3dPlacement>(p => p.placementId = "demo-object3d");
    }
}
