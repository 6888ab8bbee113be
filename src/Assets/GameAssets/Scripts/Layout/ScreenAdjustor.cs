/*
 * Shrinks this UI element uniformly in Awake so its preferred width plus side padding fits the
 * screen, and leaves it unscaled when it already fits.
 */
using UnityEngine;

public class ScreenAdjustor : MonoBehaviour
{
    [SerializeField]
    private float preferredWidth = 762f;
    [SerializeField]
    private float horizontalPadding = 150f;

    public float ScaleValue
    {
        get; private set;
    }

    private void Awake()
    {
        // Example: a 1000-wide screen leaves 1000 - 2 * 150 = 700, so scale = 700 / 762 ≈ 0.92.
        float width = Reg.ScreenSize.x - horizontalPadding * 2f;
        float scale = width / preferredWidth;
        if(scale >= 1)
        {
            ScaleValue = 1f;
        }
        else
        {
            ScaleValue = scale;
            var rectTrans = GetComponent<RectTransform>();
            rectTrans.localScale = new Vector3(ScaleValue, ScaleValue, 1f);
        }
    }
}
