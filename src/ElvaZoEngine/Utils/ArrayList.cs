using System.Collections.Generic;

// Global: the files name ArrayList<T> with no using of ElvaZoEngine.Utils (most of them import
// System.Collections, whose ArrayList takes no type argument, so the two never clash).

/// <summary>
/// Growable list of T.
/// </summary>
public class ArrayList<T> : List<T>
{
    public ArrayList()
    {
    }

    public ArrayList(IEnumerable<T> collection) : base(collection)
    {
    }
}
