/*
 * Generic helpers for sequences and lists. DistinctBy lazily yields the first element for each key
 * and keeps the source order. Shuffle reorders a list in place with a Fisher–Yates pass driven by
 * UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
    public static IEnumerable<TSource> DistinctBy<TSource, TKey>
        (this IEnumerable<TSource> source, System.Func<TSource, TKey> keySelector)
    {
        HashSet<TKey> seenKeys = new HashSet<TKey>();
        foreach (TSource element in source)
        {
            // HashSet.Add returns false for a key it already holds, so later elements with that
            // key are dropped.
            if (seenKeys.Add(keySelector(element)))
            {
                yield return element;
            }
        }
    }

    /// <summary>
    /// Extension method to Shuffle lists
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        var n = list.Count;
        while (n > 1)
        {
            n--;
            // The int overload of Random.Range excludes its max, so k falls in 0..n and an element
            // may stay in place.
            var k = Random.Range(0, n + 1);
            var value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
