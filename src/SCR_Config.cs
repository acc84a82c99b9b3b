using UnityEngine;

/// <summary>
/// Counts are read by index 0..3 from these arrays.
/// </summary>
public class SCR_Config
{
    /// <summary>
    /// Anchors numbers 0~4
    /// </summary>
    public static readonly int[] NUMBER_ANCHORS = { 1, 1, 3, 4 };

    /// <summary>
    /// Walls numbers 0~3
    /// </summary>
    public static readonly int[] NUMBER_WALLS = { 0, 1, 2, 3 };
}
