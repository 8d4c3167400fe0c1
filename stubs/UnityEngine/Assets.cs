// Stand-in for Unity's asset loading: UnityEngine.Resources, AssetBundle, TextAsset and the
// load requests. The game's prefabs, textures, clips and bundles are not here: a loaded asset is
// a blank placeholder named after its key (a prefab is a placeholder GameObject that stands for
// what it held, see EngineHost). Resources.Load returns a real file from EngineHost.ResourcesPath
// as a TextAsset when one exists under that key (the text data the game ships in Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] mBytes = new byte[0];

        public TextAsset() { }

        public string text { get { return Encoding.UTF8.GetString(mBytes); } }

        public byte[] bytes { get { return mBytes; } }

        public override string ToString() { return text; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object mAsset;

        public Object asset { get { return mAsset; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object mAsset;

        public Object asset { get { return mAsset; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle mAssetBundle;

        public AssetBundle assetBundle { get { return mAssetBundle; } }
    }

    /// <summary>The placeholder assets: one per (type, key), as Unity returns the same asset object.</summary>
    internal static class Assets
    {
        static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

        internal static Object Placeholder(Type type, string key)
        {
            if (type == null || type == typeof(Object)) type = typeof(GameObject);
            string cacheKey = type.FullName + "|" + key;
            Object found;
            if (sCache.TryGetValue(cacheKey, out found) && !found.mDestroyed) return found;
            string name = Path.GetFileNameWithoutExtension(key ?? string.Empty);
            Object asset;
            if (type == typeof(GameObject))
            {
                asset = EngineHost.CreatePlaceholderAsset(name);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = (GameObject)Placeholder(typeof(GameObject), key);
                asset = go.GetComponent(type);
            }
            else
            {
                Type concrete = type == typeof(Texture) ? typeof(Texture2D) : type;
                if (concrete.IsAbstract) return null;
                asset = (Object)Activator.CreateInstance(concrete, true);
                asset.name = name;
            }
            if ((object)asset != null) sCache[cacheKey] = asset;
            return asset;
        }

        /// <summary>A real file under EngineHost.ResourcesPath for that key (any extension), or null.</summary>
        internal static TextAsset FromFile(string path)
        {
            string folder = EngineHost.ResourcesPath;
            if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(path)) return null;
            string full = Path.Combine(folder, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = null;
            if (File.Exists(full)) file = full;
            else
            {
                foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                {
                    file = f;
                    break;
                }
            }
            if (file == null) return null;
            TextAsset asset = new TextAsset();
            asset.name = Path.GetFileNameWithoutExtension(file);
            asset.mBytes = File.ReadAllBytes(file);
            return asset;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
            {
                TextAsset file = Assets.FromFile(path);
                if ((object)file != null) return file;
            }
            return Assets.Placeholder(systemTypeInstance, path);
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.mAsset = Load(path, type);
            request.Complete();
            return request;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    /// <summary>A bundle named after its file; every asset asked of it is a placeholder named after its key.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileNameWithoutExtension(path);
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            request.mAssetBundle = LoadFromFile(path);
            request.Complete();
            return request;
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }

        public Object LoadAsset(string name, Type type) { return Assets.Placeholder(type, this.name + "/" + name); }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            request.mAsset = LoadAsset(name, type);
            request.Complete();
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects) { mDestroyed = true; }
    }
}
