using UnityEngine;

public static class RandomUtil
{
    /// <summary>
    /// True with the given probability (0..1).
    /// </summary>
    public static bool GetBool(float probability)
    {
        return Random.value < probability;
    }
}
