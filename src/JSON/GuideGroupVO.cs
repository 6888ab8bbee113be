/*
 * Serializable guide group whose steps are looked up by id and which links to the next group by
 * key.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GuideGroupVO
{
	public string Key;

	public string Type;

	public string NextKey;

	public int EndStepId;

	public List<GuideStepVO> Steps;

	public GuideStepVO GetStep(int id)
	{
		return Steps.Find(x => x.Id == id);
	}

	public GuideStepVO GetNextStep(int id)
	{
		int index = Steps.FindIndex(x => x.Id == id);
		// An unknown id gives index -1 and so the first step; the last step returns itself.
		return Steps[Math.Min(index + 1, Steps.Count - 1)];
	}

	public bool HasNext()
	{
		return !string.IsNullOrEmpty(NextKey);
	}
}
