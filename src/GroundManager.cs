/*
 * Indexes ground tiles by 2D position, keeps obstacles as lists per position, and groups tiles by
 * an integer layer. GetGround checks ground first and then takes the first obstacle at that spot.
 * GroundGroupAddElement appends the tile it finds to that layer's list, creating the list on first
 * use.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.Public;

public class GroundManager : MonoBehaviour {
    public Ground.BeBornType mGroundBornType;
    public Ground.BeBornType mObstaclesBornType;

    private Dictionary<Vector2, Ground> mGroundDictionary = new Dictionary<Vector2, Ground>();
    private Dictionary<Vector2, List<Ground>> mObstaclesDictionary = new Dictionary< Vector2, List<Ground> >();

    private Dictionary<int, List<Ground> > mGroundGroup = new Dictionary<int, List<Ground>>();

    private void GroundGroupAddElement(int groundGroupLayer, Vector3 groundPos)
    {
        Ground groundComponent = GetGround(groundPos);

        if (groundComponent == null)
        {
            return;
        }

        // Nothing prevents the same tile being appended twice when it is added again for the same
        // layer.
        if (mGroundGroup.ContainsKey(groundGroupLayer))
        {
            mGroundGroup[groundGroupLayer].Add(groundComponent);
        }
        else
        {
            List<Ground> groups = new List<Ground>();
            groups.Add(groundComponent);
            mGroundGroup.Add(groundGroupLayer, groups);
        }
    }

    private Ground GetGround(Vector3 groundPos)
    {
        Ground result = null;
        // Converting Vector3 to Vector2 drops z, so positions that differ only in z map to the
        // same key.
        Vector2 tempPos = groundPos;
        if (mGroundDictionary.ContainsKey(tempPos))
        {
            result = mGroundDictionary[tempPos];
        }
        else if (mObstaclesDictionary.ContainsKey(tempPos))
        {
            // Only the first obstacle stored at that position is returned.
            result = mObstaclesDictionary[tempPos][0];
        }

        return result;
    }

    public Dictionary< Vector2, Ground > GroundDictionary
    {
        get { return mGroundDictionary; }
    }

    public Dictionary<Vector2, List<Ground> > ObstaclesDictionary
    {
        get { return mObstaclesDictionary; }
    }

    public Dictionary<int, List<Ground> > GroundGroup
    {
        get { return mGroundGroup; }
    }
}
