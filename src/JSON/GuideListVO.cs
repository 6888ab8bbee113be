/*
 * Asset that holds the list of guide groups.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideListVO : ScriptableObject
{
	public List<GuideGroupVO> Groups;
}
