/*
 * Collection extensions: a null-or-empty test, an in-place Fisher–Yates shuffle using Unity's
 * random generator, and an Array.Find wrapper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CollectionHelper
{
    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        return collection == null || collection.Count == 0;
    }

    /// <summary>
    /// Shuffles the list in place.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            // The integer Range excludes its upper bound, so i + 1 lets an item keep its place.
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static T Find<T>(this T[] array, Predicate<T> match)
    {
        return Array.Find(array, match);
    }
}
