using System.IO;
using UnityEngine;

/// <summary>
/// One scene object of a packed dungeon level (MultiDungeonsHelper): which prefab, under which
/// parent node and on which ground tile it stands, and its transform, layer and tag. Records are
/// read from the level's binary asset and spawned from the dungeon's bundle when its ground group
/// loads.
/// </summary>
public class BinaryObject
{
    /// <summary>
    /// The ground tile the object stands on, "x|z" of the tile's position.
    /// </summary>
    public string TreeKey;

    /// <summary>
    /// Name of the node the object is grouped under.
    /// </summary>
    public string Parent;

    /// <summary>
    /// Prefab name in the dungeon's bundle.
    /// </summary>
    public string AssetName;

    public Vector3 Position;
    public Vector3 Rotation;
    public Vector3 Scale;
    public int Layer;
    public string Tag;

    /// <summary>
    /// Reads one record: TreeKey, Parent, AssetName (length-prefixed strings), position, euler
    /// rotation and scale (three floats each), layer (Int32) and tag (string, empty for none).
    /// </summary>
    public void ReadFrom(BinaryReader br)
    {
        TreeKey = br.ReadString();
        Parent = br.ReadString();
        AssetName = br.ReadString();
        Position = ReadVector3(br);
        Rotation = ReadVector3(br);
        Scale = ReadVector3(br);
        Layer = br.ReadInt32();
        Tag = br.ReadString();
    }

    /// <summary>
    /// Spawns the object from bundle under parent with its transform, layer and tag; null when
    /// the bundle has no such prefab.
    /// </summary>
    public GameObject Encode(string bundle, Transform parent)
    {
        GameObject obj = AssetsBridge.Instance.ImmediateSpawn<GameObject>(bundle, AssetName, parent);
        if (obj == null)
        {
            return null;
        }
        obj.name = AssetName;
        obj.transform.position = Position;
        obj.transform.eulerAngles = Rotation;
        obj.transform.localScale = Scale;
        obj.layer = Layer;
        if (!string.IsNullOrEmpty(Tag))
        {
            obj.tag = Tag;
        }
        return obj;
    }

    private static Vector3 ReadVector3(BinaryReader br)
    {
        float x = br.ReadSingle();
        float y = br.ReadSingle();
        float z = br.ReadSingle();
        return new Vector3(x, y, z);
    }
}
