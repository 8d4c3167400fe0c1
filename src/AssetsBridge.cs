using System.Collections.Generic;
using UnityEngine;
using ElvaZoEngine.Utils;

/// <summary>
/// Called with the loaded asset, or null when it could not be loaded.
/// </summary>
public delegate void AsyncLoadBundleCallback<T>(T obj);

/// <summary>
/// The game's way to its assets: local assets from Resources, bundle assets through
/// AssetsLoader. A key alone names a bundle whose asset has the same name. Spawned objects
/// are named after their asset.
/// </summary>
public class AssetsBridge
{
    /// <summary>
    /// A pooled object: Release gives it back to the pool, where the next PoolSpawn of the same
    /// asset takes it again.
    /// </summary>
    public class ObjectElement
    {
        private readonly GameObject mAssets;
        private bool mInUse;

        internal ObjectElement(GameObject assets)
        {
            mAssets = assets;
        }

        public GameObject Assets
        {
            get { return mAssets; }
        }

        internal bool InUse
        {
            get { return mInUse; }
            set { mInUse = value; }
        }

        public void Release()
        {
            if (!mInUse)
                return;
            mInUse = false;
            if (mAssets != null)
                mAssets.SetActive(false);
        }
    }

    private static AssetsBridge mInstance;

    private readonly Dictionary<string, List<ObjectElement>> mPools = new Dictionary<string, List<ObjectElement>>();

    public static AssetsBridge Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new AssetsBridge();
            return mInstance;
        }
    }

    #region local assets
    /// <summary>
    /// An asset of Resources; a GameObject is instantiated when instantiate is set, otherwise the
    /// asset itself is returned.
    /// </summary>
    public Object LoadLocalAsset(string path, bool instantiate = true)
    {
        Object asset = Resources.Load(path);
        if (asset == null)
        {
            TLog.Warning("local asset not found", "path:{0}", path);
            return null;
        }
        if (instantiate && asset is GameObject)
        {
            Object spawned = Object.Instantiate(asset);
            spawned.name = asset.name;
            return spawned;
        }
        return asset;
    }

    public Object LoadLocalAsset(string path, Vector3 position, Quaternion rotation, bool instantiate)
    {
        Object asset = Resources.Load(path);
        if (asset == null)
        {
            TLog.Warning("local asset not found", "path:{0}", path);
            return null;
        }
        if (instantiate && asset is GameObject)
        {
            Object spawned = Object.Instantiate(asset, position, rotation);
            spawned.name = asset.name;
            return spawned;
        }
        return asset;
    }
    #endregion

    #region bundle assets, now
    public T ImmediateSpawn<T>(string key) where T : Object
    {
        return ImmediateSpawn<T>(key, key, null);
    }

    public T ImmediateSpawn<T>(string key, Transform parent) where T : Object
    {
        return ImmediateSpawn<T>(key, key, parent);
    }

    public T ImmediateSpawn<T>(string bundleName, string assetName) where T : Object
    {
        return ImmediateSpawn<T>(bundleName, assetName, null);
    }

    /// <summary>
    /// The asset, loaded now; a GameObject is instantiated under parent (keeping its local
    /// transform). Null when it cannot be loaded.
    /// </summary>
    public T ImmediateSpawn<T>(string bundleName, string assetName, Transform parent) where T : Object
    {
        T asset = LoadBundleAsset<T>(bundleName, assetName);
        if (asset == null)
            return null;
        return Spawn(asset, parent);
    }

    /// <summary>
    /// As ImmediateSpawn, with the GameObject placed at the world position and rotation and
    /// given the local scale.
    /// </summary>
    public T ImmediateSpawn<T>(string bundleName, string assetName, Vector3 position, Quaternion rotation, Vector3 scale, Transform parent) where T : Object
    {
        T spawned = ImmediateSpawn<T>(bundleName, assetName, parent);
        Place(spawned as GameObject, position, rotation, scale);
        return spawned;
    }

    /// <summary>
    /// An object of the pool of that asset: a released one when there is one, else a new one.
    /// It is placed, made active and marked in use until its Release.
    /// </summary>
    public ObjectElement PoolSpawn(string bundleName, string assetName, Vector3 position, Quaternion rotation, Vector3 scale, Transform parent)
    {
        string key = bundleName + "/" + assetName;
        List<ObjectElement> pool;
        if (!mPools.TryGetValue(key, out pool))
        {
            pool = new List<ObjectElement>();
            mPools.Add(key, pool);
        }

        ObjectElement element = null;
        for (int i = pool.Count - 1; i >= 0; i--)
        {
            if (pool[i].Assets == null)
            {
                // Destroyed with its parent or its scene.
                pool.RemoveAt(i);
                continue;
            }
            if (!pool[i].InUse)
            {
                element = pool[i];
                break;
            }
        }

        if (element == null)
        {
            GameObject go = ImmediateSpawn<GameObject>(bundleName, assetName, parent);
            if (go == null)
                return null;
            element = new ObjectElement(go);
            pool.Add(element);
        }
        else if (element.Assets.transform.parent != parent)
        {
            element.Assets.transform.SetParent(parent, false);
        }

        element.InUse = true;
        element.Assets.SetActive(true);
        Place(element.Assets, position, rotation, scale);
        return element;
    }
    #endregion

    #region bundle assets, later
    public void AsyncSpawnBunlde<T>(string bundleName, string assetName, AsyncLoadBundleCallback<T> callback) where T : Object
    {
        AsyncSpawnBunlde<T>(bundleName, assetName, null, callback);
    }

    public void AsyncSpawnBunlde<T>(string key, Transform parent, AsyncLoadBundleCallback<T> callback) where T : Object
    {
        AsyncSpawnBunlde<T>(key, key, parent, callback);
    }

    /// <summary>
    /// Loads the asset without blocking; on a later frame a GameObject is instantiated under
    /// parent and the callback gets the result (null when it could not be loaded).
    /// </summary>
    public void AsyncSpawnBunlde<T>(string bundleName, string assetName, Transform parent, AsyncLoadBundleCallback<T> callback) where T : Object
    {
        AssetsLoader.Instance.LoadAssetAsync<T>(bundleName, assetName, delegate (T asset)
        {
            T spawned = asset == null ? null : Spawn(asset, parent);
            if (callback != null)
                callback(spawned);
        });
    }

    /// <summary>
    /// As AsyncSpawnBunlde with a key, the GameObject placed at the world position.
    /// </summary>
    public void AsyncSpawnBunlde<T>(string key, Vector3 position, Transform parent, AsyncLoadBundleCallback<T> callback) where T : Object
    {
        AsyncSpawnBunlde<T>(key, key, parent, delegate (T spawned)
        {
            GameObject go = spawned as GameObject;
            if (go != null)
                go.transform.position = position;
            if (callback != null)
                callback(spawned);
        });
    }

    /// <summary>
    /// Loads the bundle of a level, which must be loaded before its scene; the callback gets the
    /// level name on a later frame, whether or not the bundle loaded.
    /// </summary>
    public void AsyncSpawnLevel(string levelName, AsyncLoadBundleCallback<string> callback)
    {
        AssetsLoader.Instance.LoadBundleAsync(levelName, delegate (AssetBundle bundle)
        {
            if (callback != null)
                callback(levelName);
        });
    }

    /// <summary>
    /// Before a scene change: the pools are emptied and the bundles unloaded.
    /// </summary>
    public void Release()
    {
        foreach (List<ObjectElement> pool in mPools.Values)
        {
            for (int i = 0; i < pool.Count; i++)
            {
                if (pool[i].Assets != null)
                    Object.Destroy(pool[i].Assets);
            }
        }
        mPools.Clear();
        AssetsLoader.Instance.UnloadAll();
    }
    #endregion

    #region inner_methods
    private T LoadBundleAsset<T>(string bundleName, string assetName) where T : Object
    {
        AssetBundle bundle = AssetsLoader.Instance.LoadBundle(bundleName);
        if (bundle == null)
            return null;
        T asset = bundle.LoadAsset<T>(assetName);
        if (asset == null)
            TLog.Warning("load asset failed", "bundle:{0},asset:{1}", bundleName, assetName);
        return asset;
    }

    private static T Spawn<T>(T asset, Transform parent) where T : Object
    {
        GameObject prefab = asset as GameObject;
        if (prefab == null)
            return asset;
        GameObject go = Object.Instantiate(prefab, parent);
        go.name = prefab.name;
        return go as T;
    }

    private static void Place(GameObject go, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        if (go == null)
            return;
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.transform.localScale = scale;
    }
    #endregion
}
