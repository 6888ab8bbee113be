/*
 * Asset that holds the list of level records.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLevelVOList : ScriptableObject
{
	public List<LevelVO> Levels;
}
