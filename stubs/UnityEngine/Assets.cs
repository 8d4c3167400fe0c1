// Stand-in for Unity's asset loading: UnityEngine.Resources, AssetBundle, TextAsset and the
// load requests. The game's prefabs, textures, clips and bundles are not here: a loaded asset is
// a blank placeholder named after its key (a prefab is a placeholder GameObject that stands for
// what it held, see EngineHost). Text data is real when a file for its key exists under
// EngineHost.ResourcesPath: Resources.Load returns it as a TextAsset, and so does a bundle asked
// for a TextAsset (file <bundle>/<name>.*).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] mBytes = new byte[0];

        internal TextAsset() { }

        public string text { get { return Encoding.UTF8.GetString(mBytes); } }

        public byte[] bytes { get { return mBytes; } }

        public override string ToString() { return text; }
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
                asset = go.PlaceholderComponent(type);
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
        /// <summary>The file under that key when there is one (a TextAsset), else a blank prefab
        /// placeholder: an untyped load cannot tell a texture or material from a prefab, and the
        /// code loads its prefabs this way.</summary>
        public static Object Load(string path)
        {
            TextAsset file = Assets.FromFile(path);
            if ((object)file != null) return file;
            return Assets.Placeholder(typeof(GameObject), path);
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

        /// <summary>A TextAsset comes from the file &lt;bundle&gt;/&lt;name&gt;.* under
        /// EngineHost.ResourcesPath when there is one (data the game keeps in bundles, such as
        /// the dungeon levels); every other asset is a placeholder.</summary>
        Object LoadAsset(string name, Type type)
        {
            if (type == typeof(TextAsset))
            {
                TextAsset file = Assets.FromFile(this.name + "/" + name);
                if ((object)file != null) return file;
            }
            return Assets.Placeholder(type, this.name + "/" + name);
        }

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
