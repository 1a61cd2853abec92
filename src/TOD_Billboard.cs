/*
 * Holds placement values for a billboard, plus a helper that walks up the parent chain from this
 * transform to find the nearest component of a type.
 */
using UnityEngine;

public class TOD_Billboard : MonoBehaviour
{
    public float Altitude;
    public float Azimuth;

    public float Distance = 1f;

    public float Size = 1f;

    T GetComponentInParents<T>() where T : Component
    {
        Transform ts = transform;

        T comp = ts.GetComponent<T>();

        while (comp == null && ts.parent != null)
        {
            ts = ts.parent;
            comp = ts.GetComponent<T>();
        }

        return comp;
    }
}
