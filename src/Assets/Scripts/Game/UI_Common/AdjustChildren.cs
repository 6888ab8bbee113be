/*
 * In Awake, scales the x and y of every direct child by the ratio of usable screen width
 * (Reg.ScreenSize.x less horizontalPadding on both sides) to preferredWidth, and exposes the
 * factor used as ScaleValue. isAmplify applies the ratio either way. onlyAmplify applies it only
 * above 1. With neither flag set it applies only below 1, and isAmplify takes precedence over
 * onlyAmplify.
 */
using UnityEngine;

public class AdjustChildren : MonoBehaviour
{
    [SerializeField]
    float horizontalPadding;
    [SerializeField]
    float preferredWidth = 1080;

    [SerializeField]
    private bool isAmplify;
    [SerializeField]
    private bool onlyAmplify;

    void Awake()
    {
        // Example: width 1000, padding 20, preferred 1080 gives 960/1080 ≈ 0.889. The default mode
        // shrinks children to that, while onlyAmplify leaves them and reports 1.
        float value = (Reg.ScreenSize.x - horizontalPadding * 2) / preferredWidth;
        if (isAmplify)
        {
            if (value >= 1)
            {
                ScaleValue = value;
                foreach (Transform t in transform)
                {
                    Vector3 scale = t.localScale;
                    // Multiplies the existing scale and keeps z; it runs once, so children added
                    // later are not scaled.
                    t.localScale = new Vector3(scale.x * ScaleValue, scale.y * ScaleValue, scale.z);
                }
            }
            else
            {
                ScaleValue = value;
                foreach (Transform t in transform)
                {
                    Vector3 scale = t.localScale;
                    t.localScale = new Vector3(scale.x * ScaleValue, scale.y * ScaleValue, scale.z);
                }
            }
        }
        else if (onlyAmplify)
        {
            if (value <= 1)
            {
                ScaleValue = 1;
            }
            else
            {
                ScaleValue = value;
                foreach (Transform t in transform)
                {
                    Vector3 scale = t.localScale;
                    t.localScale = new Vector3(scale.x * ScaleValue, scale.y * ScaleValue, scale.z);
                }
            }
        }
        else
        {
            if (value >= 1)
            {
                ScaleValue = 1;
            }
            else
            {
                ScaleValue = value;
                foreach (Transform t in transform)
                {
                    Vector3 scale = t.localScale;
                    t.localScale = new Vector3(scale.x * ScaleValue, scale.y * ScaleValue, scale.z);
                }
            }
        }
    }

    /// <summary>
    /// Stays 1 when no scaling is applied.
    /// </summary>
    public float ScaleValue { get; private set; }
}
