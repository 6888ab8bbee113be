/*
 * Helpers for Graphic colors: change only the alpha, or set the color from an HTML color string.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UnityUtil
{
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    public static void SetColor(Graphic graphic, string htmlColor)
    {
        Color color;
        // A string that cannot be parsed leaves the color unchanged.
        if (ColorUtility.TryParseHtmlString(htmlColor, out color))
        {
            graphic.color = color;
        }
    }
}
