/*
 * Builds a dungeon scene's node tree and loads its tile assets. Init creates a MainScene root and
 * reads a binary level asset of BinaryObject records, grouped by TreeKey. It then spawns the light
 * and sky layers, creates one area node per ground layer, and appends each tile's records to its
 * Ground.AssetList by matching an "x|z" key. Load needs Init first: it instantiates a group's
 * records under per-parent nodes inside the area node of the tile's layer, optionally playing the
 * drop animation. EventNode lazily adds a child node under MainScene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using ElvaZoEngine.Utils;
using UnityEngine;

public class MultiDungeonsHelper
{
    private Transform mEventNode;

    private Dungeons mConfig;

    public GameObject LightLayer;

    public GameObject SkyLayer;

    /// <summary>
    /// Holds "MainScene" plus one area node per ground layer name. Load and EventNode index it
    /// directly, so they throw KeyNotFoundException if Init has not filled it.
    /// </summary>
    private Dictionary<string, GameObject> mNodeTree = new Dictionary<string, GameObject>(5);

    private Dictionary<string, GameObject> NodeTree = new Dictionary<string, GameObject>(5);
	
    public void Init(Dungeons config)
    {
        // "MainScene" is added with Add, so calling Init twice on one instance throws
        // ArgumentException.
        GameObject scene = new GameObject("MainScene");
        mNodeTree.Add("MainScene", scene);
        mConfig = config;

        // 先把关卡内的资源解析出来
        TextAsset binaryAsset = AssetsBridge.Instance.ImmediateSpawn<TextAsset>(mConfig.AssetsName, mConfig.LevelName);
        MemoryStream ms = new MemoryStream((binaryAsset).bytes);
        BinaryReader br = new BinaryReader(ms);
        // The asset is laid out as one version byte, then a 32-bit record count, then that many
        // records, each read by BinaryObject.ReadFrom.
        int version = br.ReadByte();
        int count = br.ReadInt32();
        List<BinaryObject> list = null;
        TLog.Trace("scene level version:{0}", version);
        Dictionary<string, List<BinaryObject>> dicobj = new Dictionary<string, List<BinaryObject>>();
        for (int i = 0; i < count; i++)
        {
            BinaryObject assetObj = new BinaryObject();
            assetObj.ReadFrom(br);
            //把资源按坐标关系收集到list
            if (dicobj.TryGetValue(assetObj.TreeKey, out list))
            {
                list.Add(assetObj);
            }
            else
            {
                list = new List<BinaryObject>();
                list.Add(assetObj);
                if (!dicobj.ContainsKey(assetObj.TreeKey))
                {
                    dicobj.Add(assetObj.TreeKey, list);
                }
            }
        }

        // 生成光效层与天空层
        LightLayer = AssetsBridge.Instance.ImmediateSpawn<GameObject>(mConfig.AssetsName, "LightLayer_" + mConfig.LevelName, mNodeTree["MainScene"].transform);
        SkyLayer = AssetsBridge.Instance.ImmediateSpawn<GameObject>(mConfig.AssetsName, "SkyLayer_" + mConfig.LevelName, mNodeTree["MainScene"].transform);
        // 生成地图格子和格子父节点
        foreach (KeyValuePair<Ground.GroundLayer, GroundGroup> groundGroupPair in config.GroundGroups)
        {
            Ground ground;
            GameObject areaNode;
            Ground.GroundLayer gLayer = groundGroupPair.Key;
            GroundGroup groundGroup = groundGroupPair.Value;
            // 创建格子组父节点
            areaNode = CreateNode("Area|" + gLayer + "|" + (int)gLayer, Vector3.zero, Vector3.zero, Vector3.one, 0);
            areaNode.transform.parent = mNodeTree["MainScene"].transform;
            string name = gLayer.ToString();
            if (!mNodeTree.ContainsKey(name))
            {
                mNodeTree.Add(name, areaNode);
            }
            for (int j = 0; j < groundGroup.GroundChild.Count; j++)
            {
                ground = groundGroup.GroundChild[j];
                // Builds the key that tile records are matched against; Position (3, 0, 5) gives
                // "3|5", and y is ignored.
                string key = ground.Position.x + "|" + ground.Position.z;
                //把所有生成出来的资源挂载到对应格子下面
                if (dicobj.TryGetValue(key, out list))
                {
                    ground.AssetList.AddRange(list);
                }
                else
                {
                    // A tile with no records only logs an error, and Init goes on.
                    Debug.LogError("这个格子下面没有资源:" + ground.Idx + "坐标:" + ground.Position);
                }
            }
        }
    }

    /// <summary> 
    /// 创建节点 
    /// </summary>
    private GameObject CreateNode(string name, Vector3 position, Vector3 angles, Vector3 scale, int layer)
    {
        // The object initializer sets world position, rotation from Euler angles and local scale
        // on the new transform, then the layer.
        GameObject node = new GameObject(name)
        {
            transform =
            {
                position = position,
                rotation = Quaternion.Euler(angles),
                localScale = scale,
            },
            layer = layer
        };
        return node;
    }

    public void Load(GroundGroup groundGroup , bool playDropAnimation = true)
    {
        Ground ground = null;
        BinaryObject objSaveInfo = null;
        GameObject obj = null;
        GameObject parent = null;
        Dictionary<string, GameObject> nodelist = new Dictionary<string, GameObject>(0);
        for (int i = 0; i < groundGroup.GroundChild.Count; i++)
        {
            ground = groundGroup.GroundChild[i];
            for (int j = 0; j < ground.AssetList.Count; j++)
            {
                objSaveInfo = ground.AssetList[j];

                // Parent nodes are shared only within one call. Records with the same Parent name
                // reuse one node, but each Load call creates fresh ones.
                if (!nodelist.TryGetValue(objSaveInfo.Parent, out parent))
                {
                    parent = CreateNode(objSaveInfo.Parent, Vector3.zero, Vector3.zero, Vector3.one , 0);
                    parent.transform.parent = mNodeTree[ground.Layer.ToString()].transform;
                    nodelist.Add(objSaveInfo.Parent, parent);
                }

                obj = objSaveInfo.Encode(mConfig.AssetsName, parent.transform);
                // A null from Encode skips the record, so it gets no collider or animation.
                if (obj == null)
                {
                    continue;
                }
                // Colliders go only to objects on layer 9 tagged "Obstacles", or on layer 10 or
                // 11.
                if ((obj.layer == 9 && obj.CompareTag("Obstacles")) || obj.layer == 10 || obj.layer == 11)
                {
                    obj.AddComponent<BoxCollider>();
                }

                if (playDropAnimation)
                {
                    MultiDungeonsGroundDropAnimation dormAni = obj.AddComponent<MultiDungeonsGroundDropAnimation>();
                    // Each object drops onto its tile's Position, not onto the position Encode
                    // gave it.
                    dormAni.Play(ground.Position);
                }

            }
        }
    }

    public Transform EventNode
    {
        get
        {
            // The node is created on first access under MainScene, with unit local scale and zero
            // local position. Later accesses return the same transform.
            if (mEventNode == null)
            {
                mEventNode = new GameObject("EventNode").transform;
                mEventNode.parent = mNodeTree["MainScene"].transform;
                mEventNode.localScale = Vector3.one;
                mEventNode.localPosition = Vector3.zero;
            }
            return mEventNode;
        }
    }

    public void OnDestroy()
    {
        SkyLayer = null;
        LightLayer = null;
        // Drops the layer references and forces a full garbage collection; the layer objects are
        // not destroyed here.
        System.GC.Collect();
    }
}
