/*
 * Serializable chapter record: its index, name, starting level order and an integer list of
 * levels.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ChapterVO
{
	public int Index;

	public string Name;

	public int StartLevelOrder;

	public List<int> Levels;
}
