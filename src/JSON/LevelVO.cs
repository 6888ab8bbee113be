/*
 * Serializable level record with answer, hint, letter settings and story tags; LengthOfAnswer
 * gives 0 for a null or empty answer.
 */
using System;

[Serializable]
public class LevelVO
{
	public int Id;

	public string Answer;

	public string Hint;

	public string GiveLetters;

	public int LettersNum;

	public bool KeepLetters;

	public string FrozenLetters;

	public string SceneDramaTag;

	public string ProgressDramaTag;

	public int LengthOfAnswer
	{
		get
		{
			return string.IsNullOrEmpty(Answer) ? 0 : Answer.Length;
		}
	}
}
