/*
 * Serializable tool record that exposes its fields through ICollectable. IsTool is true, and
 * GetDropAssetName returns AssetName because a tool has no separate drop asset.
 */
using System;

[Serializable]
public class ToolVO : ICollectable
{
	public int Id;

	public string Name;

	public int UnlockLevel;

	public float Speed;

	public string AssetName;

	public string DramaTag;

	public string Desc;

	public string UpgradeDesc;

	public bool IsTool
	{
		get
		{
			return true;
		}
	}

	public int GetId() => Id;

	public string GetName() => Name;

	public int GetUnlockLevel() => UnlockLevel;

	public string GetAssetName() => AssetName;

	public string GetDropAssetName() => AssetName;

	public string GetDramaTag() => DramaTag;

	public string GetDesc() => Desc;

	public string GetUpgradeDesc() => UpgradeDesc;
}
