/*
 * Holds a player's answer as a list of letter slots that may contain null gaps. Value joins only
 * the non-null letters into a string, and NumLetters counts filled slots as Append, Insert,
 * BackSpace and Clear change them. Swap moves slots without changing the count.
 */
using System.Collections.Generic;
using System.Text;

public class AnswerInfo {
    public AnswerInfo(bool isCorrect = false, params LetterInfo[] letters) {
        IsCorrect = isCorrect;
        Letters = new List<LetterInfo>(letters);
        NumLetters = Letters.Count;
    }

    public List<LetterInfo> Letters { get; protected set; }

    public bool IsCorrect { get; protected set; }

    public int NumLetters { get; protected set; }

    public string Value {
        get {
            if (Letters == null) return null;
            var sb = new StringBuilder();
            Letters.ForEach(x => { if (x != null) sb.Append(x.Letter); });
            return sb.ToString();
        }
    }

    /// <summary>
    /// Fills the first null gap if there is one and otherwise adds at the end; for example [A,
    /// null, C] with X becomes [A, X, C].
    /// </summary>
    public void Append(LetterInfo info) {
        for (int i = 0; i < Letters.Count; i++) {
            if (Letters[i] == null) {
                Letters[i] = info;
                NumLetters++;
                return;
            }
        }

        //新字母
        Letters.Add(info);
        NumLetters++;
    }

    /// <summary>
    /// Pads the list with nulls up to index to, so a letter can be swapped into an empty trailing
    /// slot; from must already be a valid index.
    /// </summary>
    public void Swap(int from, int to) {
        while (Letters.Count <= to) Letters.Add(null);
        var tmp = Letters[from];
        Letters[from] = Letters[to];
        Letters[to] = tmp;
    }

    public void Insert(int slot, LetterInfo letterInfo) {
        while (Letters.Count <= slot) Letters.Add(null);
        Letters[slot] = letterInfo;
        NumLetters++;
    }

    public void Clear() {
        Letters.Clear();
        NumLetters = 0;
        IsCorrect = false;
    }

    /// <summary>
    /// Removes every slot from index to the end and decrements NumLetters only for the non-null
    /// ones. It returns false when index is at or past the end, because nothing is removed.
    /// </summary>
    public bool BackSpace(int index) {
        int count = 0;
        for (int i = index; i < Letters.Count; i++) {
            if (Letters[i] != null) NumLetters--;
            count++;
        }

        if (count > 0) {
            Letters.RemoveRange(index, count);

            return true;
        }

        return false;
    }
}
