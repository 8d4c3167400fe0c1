using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using ElvaZoEngine.Base;
using ElvaZoEngine.Utils;

/// <summary>
/// Loads and keeps the asset bundles. Bundles are read from the downloaded folder
/// (persistentDataPath/AssetBundles) when a bundle is there, else from the one shipped with the
/// app (streamingAssetsPath/AssetBundles); names are lower case, as the bundle build writes them.
/// Lives on a kept object of its own, which also runs the asynchronous loads.
/// </summary>
public class AssetsLoader : MonoBehaviour, ILoader
{
    public const string BUNDLE_FOLDER = "AssetBundles";

    private static AssetsLoader mInstance;

    private bool mInited;
    private string mDownloadRoot;
    private string mShippedRoot;
    private readonly Dictionary<string, AssetBundle> mBundles = new Dictionary<string, AssetBundle>();
    // Bundles whose asynchronous load is running, with the callbacks waiting for them.
    private readonly Dictionary<string, List<AsyncLoadBundleCallback<AssetBundle>>> mLoading = new Dictionary<string, List<AsyncLoadBundleCallback<AssetBundle>>>();

    public static AssetsLoader Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject loader = new GameObject("AssetsLoader");
                DontDestroyOnLoad(loader);
                mInstance = loader.AddComponent<AssetsLoader>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Finds the bundle folders; the loader is ready once they are known.
    /// </summary>
    public bool Init()
    {
        mDownloadRoot = Path.Combine(Application.persistentDataPath, BUNDLE_FOLDER);
        mShippedRoot = Path.Combine(Application.streamingAssetsPath, BUNDLE_FOLDER);
        mInited = true;
        return true;
    }

    public bool Inited
    {
        get { return mInited; }
    }

    /// <summary>
    /// The bundle, loaded now if it is not yet; null when it cannot be loaded.
    /// </summary>
    public AssetBundle LoadBundle(string bundleName)
    {
        if (string.IsNullOrEmpty(bundleName))
            return null;
        string key = bundleName.ToLowerInvariant();
        AssetBundle bundle;
        if (mBundles.TryGetValue(key, out bundle) && bundle != null)
            return bundle;
        bundle = AssetBundle.LoadFromFile(BundlePath(key));
        if (bundle == null)
        {
            TLog.Warning("load bundle failed", "bundle:{0}", key);
            return null;
        }
        mBundles[key] = bundle;
        return bundle;
    }

    /// <summary>
    /// Loads the bundle without blocking; the callback gets it (or null) on a later frame. Loads
    /// of a bundle already being loaded wait for that one.
    /// </summary>
    public void LoadBundleAsync(string bundleName, AsyncLoadBundleCallback<AssetBundle> callback)
    {
        string key = string.IsNullOrEmpty(bundleName) ? string.Empty : bundleName.ToLowerInvariant();
        List<AsyncLoadBundleCallback<AssetBundle>> waiting;
        if (mLoading.TryGetValue(key, out waiting))
        {
            waiting.Add(callback);
            return;
        }
        waiting = new List<AsyncLoadBundleCallback<AssetBundle>>();
        waiting.Add(callback);
        mLoading.Add(key, waiting);
        StartCoroutine(LoadBundleRoutine(key));
    }

    /// <summary>
    /// Loads an asset of a bundle without blocking; the callback gets it (or null) on a later
    /// frame.
    /// </summary>
    public void LoadAssetAsync<T>(string bundleName, string assetName, AsyncLoadBundleCallback<T> callback) where T : Object
    {
        LoadBundleAsync(bundleName, delegate (AssetBundle bundle)
        {
            if (bundle == null)
            {
                Call(callback, null);
                return;
            }
            StartCoroutine(LoadAssetRoutine(bundle, assetName, callback));
        });
    }

    /// <summary>
    /// Unloads every bundle; assets already spawned stay.
    /// </summary>
    public void UnloadAll()
    {
        foreach (AssetBundle bundle in mBundles.Values)
        {
            if (bundle != null)
                bundle.Unload(false);
        }
        mBundles.Clear();
    }

    private IEnumerator LoadBundleRoutine(string key)
    {
        AssetBundle bundle;
        if (!mBundles.TryGetValue(key, out bundle) || bundle == null)
        {
            bundle = null;
            if (key.Length > 0)
            {
                AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(BundlePath(key));
                yield return request;
                bundle = request.assetBundle;
            }
            if (bundle != null)
                mBundles[key] = bundle;
            else
                TLog.Warning("load bundle failed", "bundle:{0}", key);
        }
        else
        {
            // Already loaded: the callbacks still come a frame later, as for a real load.
            yield return null;
        }

        List<AsyncLoadBundleCallback<AssetBundle>> waiting = mLoading[key];
        mLoading.Remove(key);
        for (int i = 0; i < waiting.Count; i++)
        {
            Call(waiting[i], bundle);
        }
    }

    private IEnumerator LoadAssetRoutine<T>(AssetBundle bundle, string assetName, AsyncLoadBundleCallback<T> callback) where T : Object
    {
        AssetBundleRequest request = bundle.LoadAssetAsync(assetName, typeof(T));
        yield return request;
        T asset = request.asset as T;
        if (asset == null)
            TLog.Warning("load asset failed", "bundle:{0},asset:{1}", bundle.name, assetName);
        Call(callback, asset);
    }

    private string BundlePath(string key)
    {
        if (!mInited)
            Init();
        string downloaded = Path.Combine(mDownloadRoot, key);
        return File.Exists(downloaded) ? downloaded : Path.Combine(mShippedRoot, key);
    }

    private static void Call<T>(AsyncLoadBundleCallback<T> callback, T value)
    {
        if (callback == null)
            return;
        try
        {
            callback(value);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }
}
