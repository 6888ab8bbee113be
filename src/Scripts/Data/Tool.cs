/*
 * Sets the icon on Awake from the inspector default sprite, else from ObjectList's sprite for Id;
 * ChangeSprite swaps it later, and both resize to native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tool : MonoBehaviour
{
    public int Id = 0;
    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Sprite defaultSprite;

    void Awake()
    {
        iconImage.sprite = null != defaultSprite ? defaultSprite : MonoSingleton<ObjectList>.Instance.GetToolSprite(Id);
        iconImage.SetNativeSize();
    }

    public void ChangeSprite(Sprite sprite)
    {
        iconImage.sprite = sprite;
        iconImage.SetNativeSize();
    }
}
