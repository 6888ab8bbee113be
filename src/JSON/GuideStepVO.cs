/*
 * Serializable struct of Id, ResetId and IsEnd, which default to 0, 0 and false.
 */
using System;

[Serializable]
public struct GuideStepVO
{
	public int Id;

	public int ResetId;

	public bool IsEnd;
}
