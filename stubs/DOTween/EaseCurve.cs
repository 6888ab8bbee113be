// Stand-in for DOTween's EaseManager: the standard ease curves (progress 0..1 to eased 0..1).
using System;

namespace DG.Tweening
{
    internal static class EaseCurve
    {
        /// <summary>
        /// The Back overshoot is fixed here, whereas DOTween takes it from the overshoot passed
        /// with SetEase.
        /// </summary>
        const float S = 1.70158f, Pi = (float)Math.PI;

        static float Pow(float a, float b) => (float)Math.Pow(a, b);
        static float Sqrt(float a) => (float)Math.Sqrt(Math.Max(0f, a));

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * Pi / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Pi / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Pi * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return Pow(t - 1, 3) + 1;
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Pow(-2 * t + 2, 3) / 2;
                case Ease.InQuart: return Pow(t, 4);
                case Ease.OutQuart: return 1 - Pow(1 - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8 * Pow(t, 4) : 1 - Pow(-2 * t + 2, 4) / 2;
                case Ease.InQuint: return Pow(t, 5);
                case Ease.OutQuint: return 1 - Pow(1 - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16 * Pow(t, 5) : 1 - Pow(-2 * t + 2, 5) / 2;
                case Ease.InExpo: return t <= 0 ? 0 : Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - Pow(2, -10 * t);
                case Ease.InOutExpo: return t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? Pow(2, 20 * t - 10) / 2 : (2 - Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1 - Sqrt(1 - t * t);
                case Ease.OutCirc: return Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return t < 0.5f ? (1 - Sqrt(1 - 4 * t * t)) / 2 : (Sqrt(1 - Pow(-2 * t + 2, 2)) + 1) / 2;
                case Ease.InBack: return t * t * ((S + 1) * t - S);
                case Ease.OutBack: return (t - 1) * (t - 1) * ((S + 1) * (t - 1) + S) + 1;
                case Ease.InOutBack:
                    {
                        float s = S * 1.525f;
                        return t < 0.5f ? Pow(2 * t, 2) * ((s + 1) * 2 * t - s) / 2 : (Pow(2 * t - 2, 2) * ((s + 1) * (t * 2 - 2) + s) + 2) / 2;
                    }
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                // This includes the Elastic and Flash eases, which DOTween evaluates with curves
                // of their own.
                default: return -t * (t - 2); // OutQuad, DOTween's default, and the curves not written here
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
