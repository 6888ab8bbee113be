/*
 * Clamps value to 0..1 every frame, in edit mode too, and shows it as the image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
    [Range(0, 1f)]
    [SerializeField]
    public float value = 0;

    [SerializeField]
    private Image valueImage;

    
    private void Update()
    {
        value = value < 0 ? 0 : value > 1f ? 1f :value;
        valueImage.fillAmount = value;
    }
}
