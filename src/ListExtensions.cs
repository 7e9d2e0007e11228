using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Extensions on the game's collections.
/// </summary>
public static class ListExtensions
{
    /// <summary>
    /// Puts the list in a random order, in place. Declared on List so that it, not LINQ's
    /// Shuffle (which returns a shuffled copy), is what list.Shuffle() calls.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Shared.Next(i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    /// <summary>
    /// The first minute k from holeSize on such that the holeSize minutes k-holeSize+1 .. k are all
    /// unused: room for a decision tree that deep, which is written from k downwards.
    /// </summary>
    public static int GetFirstUnusedKeyHole(this SortedDictionary<int, MatchEventNode> dict, int holeSize)
    {
        int key = holeSize;
        while (Enumerable.Range(key - holeSize + 1, holeSize).Any(dict.ContainsKey))
        {
            key++;
        }
        return key;
    }
}
