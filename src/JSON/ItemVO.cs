/*
 * Serializable item record that exposes its fields through ICollectable. IsTool is always false,
 * which tells items apart from ToolVO, and the drop asset has a field of its own here.
 */
using System;

[Serializable]
public class ItemVO : ICollectable
{
	public int Id;

	public string Name;

	public int UnlockLevel;

	public string AssetName;

	public string DropAssetName;

	public string DramaTag;

	public string Desc;

	public string UpgradeDesc;

	public bool IsTool
	{
		get
		{
			return false;
		}
	}

	public int GetId() => Id;

	public string GetName() => Name;

	public int GetUnlockLevel() => UnlockLevel;

	public string GetAssetName() => AssetName;

	public string GetDropAssetName() => DropAssetName;

	public string GetDramaTag() => DramaTag;

	public string GetDesc() => Desc;

	public string GetUpgradeDesc() => UpgradeDesc;
}
