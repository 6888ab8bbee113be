/*
 * Holds sprite lists for tools, items, item drops and holes. Each lookup matches sprite names
 * against the asset name in the object's data record, and an unknown id gives null.
 */
using UnityEngine;

public class ObjectList : MonoSingleton<ObjectList> {

    [SerializeField]
    private Sprite[] escapeToolSprites;

    public Sprite GetToolSprite(int toolId)
    {
        ToolVO toolVo = ObjectManager.GetToolVoById(toolId);
        return toolVo == null ? null : escapeToolSprites.Find(x => x.name == toolVo.AssetName);
    }

    [SerializeField]
    private Sprite[] escapeItemSprites;
    public Sprite GetItemSprite(int itemId)
    {
        ItemVO itemVo = ObjectManager.GetItemVoById(itemId);
        return itemVo == null ? null : escapeItemSprites.Find(x => x.name == itemVo.AssetName);
    }

    [SerializeField]
    private Sprite[] escapeDropItemSprites;
	
    public Sprite GetItemDropSprite(int itemId)
    {
        ItemVO itemVo = ObjectManager.GetItemVoById(itemId);
        return itemVo == null ? null : escapeDropItemSprites.Find(x => x.name == itemVo.DropAssetName);
    }

    /// <summary>
    /// Tools use their normal sprite, while items use the drop sprite named by DropAssetName.
    /// </summary>
    public Sprite GetDropObjectSprite(ICollectable collectable)
    {
        return collectable.IsTool
            ? GetToolSprite(collectable.GetId())
            : GetItemDropSprite(collectable.GetId());
    }

    [SerializeField]
    private Sprite[] holeSprites;

    public Sprite GetHoleSprite()
    {
        if (ObjectManager.CurrentTunnelLength == 0)
        {
            return null;
        }
        // Spreads 51 passed levels evenly over the hole sprites. With 3 sprites each slice is 17:
        // 20 passed levels gives index 1 and sprite 0, 40 gives sprite 1, and 100 is clamped to 3
        // and gives sprite 2.
        float sliceLength = 51f / holeSprites.Length;
        int index = (int)(GameData.MaxPassedLevel / sliceLength);
        if (index > holeSprites.Length)
        {
            index = holeSprites.Length;
        }
        return holeSprites[index - 1 >= 0 ? index - 1 : 0];
    }
}
