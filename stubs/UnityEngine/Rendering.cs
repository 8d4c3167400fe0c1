// Stand-in for Unity's renderer side: Camera (real projection math for the screen/viewport/world
// conversions), Renderer/MeshRenderer/SkinnedMeshRenderer, Material, Shader, Texture/Texture2D,
// Mesh, Font, Light, RenderSettings, LightmapSettings, GL, Gizmos, LayerMask and their enums.
// Nothing is drawn: these hold the values the code sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Depth = 3,
        Nothing = 4
    }

    public enum FontStyle
    {
        Normal = 0,
        Italic = 2
    }

    public enum FogMode
    {
        ExponentialSquared = 3
    }

    public enum LightType
    {
        Directional = 1,
        Point = 2
    }

    public enum LightShadows
    {
        None = 0
    }

    public enum LightRenderMode
    {
        Auto = 0,
        ForcePixel = 1
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        internal float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = (Camera)go.GetComponentNoPlaceholder(typeof(Camera));
                    if ((object)c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> found = new List<Camera>();
                foreach (GameObject go in EngineHost.LiveObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    Camera c = (Camera)go.GetComponentNoPlaceholder(typeof(Camera));
                    if ((object)c != null && c.enabled) found.Add(c);
                }
                return found.ToArray();
            }
        }

        /// <summary>Width over height of the view (cameras render to the whole screen here).</summary>
        float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        /// <summary>Half extents of the view at distance z in front of the camera.</summary>
        void HalfExtents(float z, out float halfWidth, out float halfHeight)
        {
            halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            halfWidth = halfHeight * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hw, hh;
            HalfExtents(d.z, out hw, out hh);
            if (hw == 0f || hh == 0f) return new Vector3(0.5f, 0.5f, d.z);
            return new Vector3(0.5f + d.x / (2f * hw), 0.5f + d.y / (2f * hh), d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hw, hh;
            HalfExtents(position.z, out hw, out hh);
            Vector3 d = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * d;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }

    public class Shader : Object
    {
        /// <summary>A shader placeholder named after the name asked for.</summary>
        public static Shader Find(string name)
        {
            // Unlike Unity, which gives null for a shader it cannot find, this stub always returns
            // a new shader under any name, so a null check on the result never fires here.
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, object> mProperties = new Dictionary<string, object>();
        Shader mShader;
        int mRenderQueue = -1;

        public Material(Shader shader)
        {
            mShader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            mShader = source.mShader;
            mRenderQueue = source.mRenderQueue;
            mProperties = new Dictionary<string, object>(source.mProperties);
            name = source.name;
        }

        internal Material() : this((Shader)null) { }

        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy.mProperties = new Dictionary<string, object>(mProperties);
            return copy;
        }

        public Shader shader
        {
            get { return mShader; }
            set { mShader = value; }
        }

        public int renderQueue
        {
            get { return mRenderQueue; }
            set { mRenderQueue = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        T Get<T>(string key, T fallback)
        {
            object v;
            return mProperties.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        public void SetColor(string name, Color value) { mProperties[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetTexture(string name, Texture value) { mProperties[name] = value; }
        Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { mProperties[name + "_ST.offset"] = value; }
        public void SetTextureScale(string name, Vector2 value) { mProperties[name + "_ST.scale"] = value; }
        Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
    }

    public class Texture : Object
    {
        internal int mWidth;
        internal int mHeight;

        public virtual int width { get { return mWidth; } }

        public virtual int height { get { return mHeight; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            mWidth = width;
            mHeight = height;
        }

        internal Texture2D() : this(2, 2) { }

        /// <summary>Takes the image's size from a PNG or JPEG header (no pixels are kept, nothing
        /// is drawn); false when the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                mWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                mHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        mHeight = (data[i + 5] << 8) | data[i + 6];
                        mWidth = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
    }

    public sealed class Mesh : Object
    {
        internal Bounds mBounds;

        /// <summary>
        /// Unity's Mesh.bounds can also be set; here it is read-only and only a placeholder fill
        /// sets it.
        /// </summary>
        public Bounds bounds
        {
            get { return mBounds; }
        }
    }

    public sealed class Font : Object
    {
        /// <summary>Glyphs are rendered into the font texture by the renderer; nothing to do here.</summary>
        public void RequestCharactersInTexture(string characters) { }
    }

    public abstract class Renderer : Component
    {
        Material[] mSharedMaterials = new Material[0];
        bool mMaterialsInstanced;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);


        public Material sharedMaterial
        {
            get { return mSharedMaterials.Length > 0 ? mSharedMaterials[0] : null; }
            set
            {
                if (mSharedMaterials.Length == 0) mSharedMaterials = new Material[1];
                mSharedMaterials[0] = value;
                mMaterialsInstanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])mSharedMaterials.Clone(); }
            set
            {
                mSharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                mMaterialsInstanced = false;
            }
        }

        /// <summary>As in Unity: the first access makes this renderer's own copies of its shared materials.</summary>
        public Material material
        {
            get
            {
                InstanceMaterials();
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                InstanceMaterials();
                return (Material[])mSharedMaterials.Clone();
            }
        }

        void InstanceMaterials()
        {
            if (mMaterialsInstanced) return;
            if (mSharedMaterials.Length == 0) mSharedMaterials = new Material[] { new Material(Shader.Find("Standard")) };
            for (int i = 0; i < mSharedMaterials.Length; i++)
            {
                Material m = mSharedMaterials[i];
                if ((object)m == null) continue;
                Material copy = new Material(m);
                copy.name = m.name + " (Instance)";
                mSharedMaterials[i] = copy;
            }
            mMaterialsInstanced = true;
        }

        internal override void FillAsPlaceholder()
        {
            if (mSharedMaterials.Length > 0) return;
            Material m = new Material(Shader.Find("Standard"));
            m.name = name;
            sharedMaterial = m;
        }

        /// <summary>No static batching is done here.</summary>
        public bool isPartOfStaticBatch { get { return false; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        /// <summary>A placeholder's mesh: a unit box around its origin.</summary>
        internal override void FillAsPlaceholder()
        {
            base.FillAsPlaceholder();
            if ((object)sharedMesh != null) return;
            sharedMesh = new Mesh();
            sharedMesh.name = name;
            sharedMesh.mBounds = new Bounds(Vector3.zero, Vector3.one);
        }
    }

    public sealed class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1f;
        public Color color = Color.white;
        public float cookieSize = 10f;
        public LightShadows shadows = LightShadows.None;
        public LightRenderMode renderMode = LightRenderMode.Auto;
        public int cullingMask = -1;
        public bool alreadyLightmapped;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapLight;
    }

    public static class LightmapSettings
    {
        static LightmapData[] sLightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return sLightmaps; }
            set { sLightmaps = value ?? new LightmapData[0]; }
        }
    }

    public sealed class GL
    {
        public static bool invertCulling { get; set; }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public struct LayerMask
    {
        int m_Mask;


        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>Unity's built-in layers plus the project's layer 8, "Sprite" (the hero models:
        /// UI_RecruitHero renders 1 &lt;&lt; 8 to show a hero, UI_HeroQualityUp shows the Sprite
        /// layer to show one). Unknown names give -1, as in Unity.</summary>
        static readonly string[] sLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Sprite" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(sLayers, layerName); }
    }
}
