using System.Collections.Generic;
using UnityEngine;

// Global: the files name ArrayList<T> with no using of ElvaZoEngine.Utils (most of them import
// System.Collections, whose ArrayList takes no type argument, so the two never clash).

/// <summary>
/// Growable list of T.
/// </summary>
public class ArrayList<T> : List<T>
{
    /// <summary>
    /// Puts the items in a random order (every order equally likely).
    /// </summary>
    public void Shuffle()
    {
        for (int i = Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = this[i];
            this[i] = this[j];
            this[j] = item;
        }
    }
}
