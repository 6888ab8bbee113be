// Stand-in for DOTween's StringPlugin (DG.Tweening.Plugins): the text shown while DOText types a string.
using System;
using System.Text;

namespace DG.Tweening.Plugins
{
    public static class StringPlugin
    {
        // The first `progress` part of endValue (rich-text tags copied whole), then what is left of startValue.
        public static string Evaluate(string startValue, string endValue, float progress, bool richTextEnabled)
        {
            startValue = startValue ?? "";
            endValue = endValue ?? "";
            if (progress >= 1) return endValue;
            int endLength = Visible(endValue, richTextEnabled);
            int startLength = Visible(startValue, richTextEnabled);
            int typed = (int)Math.Round(Math.Max(endLength, startLength) * Math.Max(0f, progress));
            var text = new StringBuilder();
            int shown = 0;
            for (int i = 0; i < endValue.Length && shown < Math.Min(typed, endLength); i++)
            {
                int close = richTextEnabled && endValue[i] == '<' ? endValue.IndexOf('>', i) : -1;
                if (close > 0) { text.Append(endValue, i, close - i + 1); i = close; continue; }
                text.Append(endValue[i]);
                shown++;
            }
            if (typed < startLength && !richTextEnabled) text.Append(startValue, typed, startLength - typed);
            return text.ToString();
        }

        static int Visible(string s, bool richTextEnabled)
        {
            if (!richTextEnabled) return s.Length;
            int n = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int close = s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > 0) i = close; else n++;
            }
            return n;
        }
    }
}
