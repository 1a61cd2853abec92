using UnityEngine;

/// <summary>
/// Property attribute that sets the lower limit.
/// </summary>

public class TOD_MinAttribute : PropertyAttribute
{
    public float min;

    /// <summary>
    /// Stores the bound only; this attribute clamps nothing itself.
    /// </summary>
    public TOD_MinAttribute(float min)
    {
        this.min = min;
    }
}

/// <summary>
/// Property attribute that sets the upper limit.
/// </summary>

public class TOD_MaxAttribute : PropertyAttribute
{
    public float max;

    /// <summary>
    /// Stores the bound only; this attribute clamps nothing itself.
    /// </summary>
    public TOD_MaxAttribute(float max)
    {
        this.max = max;
    }
}
