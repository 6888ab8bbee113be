/*
 * Asset that holds a plain list of word strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordListVO : ScriptableObject
{
	public List<string> Words;
}
