using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class UserAnswerState {

	public string Word;
	public WordState WordState;

	public Dictionary<int, ColorState> CharStateDict;

	public int NumOfWords {
		get {
			return string.IsNullOrEmpty (Word) ? 0 : Word.Length;
		}
	}

	public UserAnswerState () {
		CharStateDict = new Dictionary<int, ColorState>();
	}

	/// <summary>
	/// Puts the state of the char.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="colorState">Color state.</param>
	public void PutCharState(int index, ColorState colorState) {
		// Dictionary.Add throws if the index already has a state. Use ChangeCharState to
		// overwrite.
		CharStateDict.Add (index, colorState);
	}

	/// <summary>
	/// Changes the state of the char.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="colorState">Color state.</param>
	public void ChangeCharState(int index, ColorState colorState) {
		// Indexes never put are ignored, so this never adds entries.
		if (CharStateDict.ContainsKey (index)) {
			CharStateDict [index] = colorState;
		}
	}

	/// <summary>
	/// Gets the color state by index.
	/// </summary>
	/// <returns>The color state.</returns>
	/// <param name="index">Index.</param>
	public ColorState GetColorState(int index) {
		var state = ColorState.None;
		// Gives ColorState.None at or beyond the Word length, or where no state was put. A null or
		// empty Word always gives None.
		if (index < NumOfWords && CharStateDict.ContainsKey(index)) {
			state = CharStateDict [index];
		}
		return state;
	}
}
