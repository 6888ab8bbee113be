/*
 * Asset that holds the tool and item lists and a total tunnel length.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectListVO : ScriptableObject
{
	public float TotalTunnelLength;

	public List<ToolVO> Tools;

	public List<ItemVO> Items;
}
