/*
 * Turns a coin count into display text, or "Unlimited" when isInfinite is set.
 */
using UnityEngine;

public static class Formatter
{
    #region FormatCoins

    public static string FormatCoins(int coins, bool isInfinite = false)
    {
        return isInfinite ? "Unlimited" : string.Format("{0}",coins);
    }

    #endregion
}
