/*
 * Shows an item icon chosen by Id from the ObjectList singleton, using the drop sprite set when
 * useDropAsset is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public int Id;
    public int maxId;
    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private bool useDropAsset;

    private void Awake()
    {
        iconImage.sprite = useDropAsset ?
                MonoSingleton<ObjectList>.Instance.GetItemDropSprite(Id) :
                MonoSingleton<ObjectList>.Instance.GetItemSprite(Id);

        // POSTER items show maxId's sprite instead once the current level is strictly above
        // maxId's unlock level.
        if (ObjectManager.GetItemVoById(Id).Name == "POSTER" && GameData.CurrentLevel > ObjectManager.GetItemVoById(maxId).UnlockLevel)
        {
            iconImage.sprite = useDropAsset ?
                    MonoSingleton<ObjectList>.Instance.GetItemDropSprite(maxId) :
                    MonoSingleton<ObjectList>.Instance.GetItemSprite(maxId);
        }
        // Resizes the image to whichever sprite was picked.
        iconImage.SetNativeSize();
    }
    public void ChangeSprite(Sprite sprite)
    {
        iconImage.sprite = sprite;
        iconImage.SetNativeSize();
    }

}
