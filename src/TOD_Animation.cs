/*
 * Animates cloud offsets over time. Start seeds CloudUV at random, and each Update drifts it with
 * the wind and turns the sky's billboard transform using its V component. OffsetUV returns a
 * position-based offset for sky views, rotated to cancel the object's yaw.
 */
using System;
using UnityEngine;

/// <summary>
/// Component for time-of-day animations.
/// </summary>

public class TOD_Animation : MonoBehaviour
{
    /// <summary>
    /// Wind direction in degrees.
    /// </summary>
    [Tooltip("Wind direction in degrees.")]
    public float WindDegrees;

    /// <summary>
    /// Speed of the wind that is acting on the clouds.
    /// </summary>
    [Tooltip("Speed of the wind that is acting on the clouds.")]
    public float WindSpeed = 1f;

    TOD_Sky sky;

    protected void Start()
    {
        sky = GetComponent<TOD_Sky>();

        // Each axis starts at a random value in [0,1], so cloud patterns differ between runs.
        CloudUV = new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value);
    }

    protected void Update()
    {
        float WindRad = Mathf.Deg2Rad * WindDegrees;

        float WindSin = Mathf.Sin(WindRad);
        float WindCos = Mathf.Cos(WindRad);

        // With the 0.001 scale, V advances 0.0001 per second, while U and W move WindSpeed*0.001
        // per second along the wind's sine and cosine.
        float deltaT = 0.001f * Time.deltaTime;
        float deltaL = WindSpeed * deltaT;

        float offU = CloudUV.x;
        float offV = CloudUV.y;
        float offW = CloudUV.z;

        offV += deltaT * 0.1f;
        offU -= deltaL * WindSin;
        offW -= deltaL * WindCos;

        // Subtracting the floor wraps each offset into [0,1); for example, -0.2 becomes 0.8.
        offU -= Mathf.Floor(offU);
        offV -= Mathf.Floor(offV);
        offW -= Mathf.Floor(offW);

        CloudUV = new Vector3(offU, offV, offW);

        // V maps to a yaw of 0 to 360 degrees, so the billboards make one full turn every 10000
        // seconds.
        float roll = offV * 360f;

        sky.Components.BillboardTransform.localRotation = Quaternion.Euler(0f, roll, 0f);
    }

    public Vector3 CloudUV
    {
        get;
        set;
    }

    /// <summary>
    /// Get UV animation offset for sky views.
    /// </summary>
    public Vector3 OffsetUV
    {
        get
        {
            Vector3 vec = transform.position * 0.0001f;

            Quaternion rotation = Quaternion.Euler(0f, -transform.rotation.eulerAngles.y, 0f);

            vec = rotation * vec;

            return vec;
        }
    }
}
