/*
 * Read-only contract of an IsTool flag and getters, with no setters or events.
 */
using UnityEngine;

public interface ICollectable
{
	bool IsTool
	{
		get;
	}

	int GetId();

	string GetName();

	int GetUnlockLevel();

	string GetAssetName();

	string GetDropAssetName();

	string GetDramaTag();

	string GetDesc();

	string GetUpgradeDesc();
}
