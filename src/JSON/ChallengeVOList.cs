/*
 * Asset data for challenge mode: a day count and each day's levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeVOList : ScriptableObject
{
	public int NumDays;

	public List<ChallengeDayVO> Days;
}

[Serializable]
public class ChallengeDayVO
{
	public int day;

	public List<LevelVO> Levels;
}
