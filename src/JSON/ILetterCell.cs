/*
 * Letter-cell contract with a RectTransform, a LetterInfo and a settable LetterIndex. It adds
 * setters for size, clickability, colour and letter, paired UnityAction listener calls, and
 * Dispose.
 */
using UnityEngine;
using UnityEngine.Events;

public interface ILetterCell
{
	RectTransform MyTransform
	{
		get;
	}

	LetterInfo LetterInfo
	{
		get;
	}

	int LetterIndex
	{
		get;
		set;
	}

	void SetSize(Vector2 size);

	void SetClickable(bool clickable);

	void SetLetterColor(string htmlColor);

	void SetLetter(LetterInfo info, bool isReset = false);

	void RegisterListener(UnityAction action);

	void UnregisterListener(UnityAction action);

	void ShowTip();

	void Dispose();
}
