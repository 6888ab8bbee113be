/*
 * Asset that holds the level count and the chapter list.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameVO : ScriptableObject
{
	public int NumberOfLevels;

	public List<ChapterVO> Chapters;
}
