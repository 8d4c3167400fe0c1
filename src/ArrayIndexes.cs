/*
 * Serializable holder for an integer array that Unity can edit and store.
 */
using UnityEngine;

[System.Serializable]
public class ArrayIndexes
{
    public int[] indexes;
}
