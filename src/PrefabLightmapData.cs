/*
 * Stores up to nine lightmap setups for the renderers under a prefab and switches between them.
 * SaveLightmap copies into the SceneInfos slot for a Type the scene's lightmap textures, its fog,
 * and each lightmapped MeshRenderer's index and scale-offset. LoadLightmap writes a slot's
 * per-renderer data back and selects that slot's textures and fog. OnEnable swaps those textures
 * and fog into the global LightmapSettings and RenderSettings and remembers the previous values,
 * and OnDisable puts them back. Renderers are matched to saved data by position in m_RendererInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PrefabLightmapData : MonoBehaviour
{
    /// <summary>
    /// Selects a SceneInfos slot; the nine values map to indexes 0 to 8, matching the array length
    /// of 9.
    /// </summary>
    [Serializable]
    public enum Type
    {
        LightMap1,
        LightMap2,
        LightMap3,
        LightMap4,
        LightMap5,
        LightMap6,
        LightMap7,
        LightMap8,
        LightMap9,
    }
    /// <summary>
    /// One renderer's lightmap slot and its scale-offset within that lightmap.
    /// </summary>
    [Serializable]
    public struct RendererInfo
    {
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }
    [Serializable]
    public struct FogInfo
    {
        public bool fog;
        public Color fogColor;
        public FogMode fogMode;
        public float fogStartDistance;
        public float fogEndDistance;
    }

    /// <summary>
    /// One saved setup; a null RendererList marks a slot that was never saved, which is how the
    /// default array entries read.
    /// </summary>
    [Serializable]
    public struct SceneInfo
    {
        public List<RendererInfo> RendererList;
        public FogInfo Fog;
        public Texture2D[] Maps;
        public SceneInfo(Texture2D[] maps)
        {
            RendererList= new List<RendererInfo>();
            Fog = new FogInfo();
            Fog.fog = false;
            Maps = maps;
        }
    };

    //当前光照
    public Type LightType;

    public Texture2D[] LigthMap;
    private Texture2D[] OldMap;
    /// <summary>
    /// Renderers from the last SaveLightmap in GetComponentsInChildren order; LoadLightmap pairs
    /// entry i with RendererList[i] of whichever slot it loads.
    /// </summary>
    public List<Renderer> m_RendererInfo;

    //保存数据
    public SceneInfo[] SceneInfos=new SceneInfo[9];
    public FogInfo Fog;
    private FogInfo OldFog;
    /// <summary>
    /// Unity runs Awake before OnEnable, so the textures chosen here are the ones OnEnable
    /// installs.
    /// </summary>
    void Awake()
    {
        LoadLightmap(LightType);
    }

    public bool SaveLightmap(Type type)
    {
        LightType = type;
        if (SceneInfos == null)
        {
            return false;
        }

        // Slots must be saved in order: saving LightMap3 (index 2) fails unless indexes 1 and 0
        // are saved already. LightType is set even when this returns false.
        for (int i = (int)type - 1; i >= 0; --i)
        {
            if (SceneInfos[i].RendererList == null)
            {
                return false;
            }
        }

        // The renderer list is rebuilt on every save, so all slots share the renderer order of the
        // latest save.
        if (m_RendererInfo != null)
            m_RendererInfo.Clear();
        else
            m_RendererInfo = new List<Renderer>();

        if (SceneInfos[(int)type].RendererList != null)
            SceneInfos[(int)type].RendererList.Clear();
        else
            SceneInfos[(int)type].RendererList = new List<RendererInfo>();

        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer r in renderers)
        {
            // Renderers with lightmapIndex -1 are not lightmapped and are left out of both lists,
            // which keeps the two lists the same length.
            if (r.lightmapIndex != -1)
            {
                RendererInfo info = new RendererInfo();
                info.lightmapOffsetScale = r.lightmapScaleOffset;
                info.lightmapIndex = r.lightmapIndex;

                SceneInfos[(int)type].RendererList.Add(info);
                m_RendererInfo.Add(r);
            }
            
        }
        // Starts from the slot's stored fog. Colour, mode and distances are updated only when
        // scene fog is on; otherwise the old values stay and fog is marked off.
        this.Fog = SceneInfos[(int)type].Fog;
        this.Fog.fog = RenderSettings.fog;
        if (RenderSettings.fog)
        {
            this.Fog.fogColor = RenderSettings.fogColor;
            this.Fog.fogMode = RenderSettings.fogMode;
            this.Fog.fogStartDistance = RenderSettings.fogStartDistance;
            this.Fog.fogEndDistance = RenderSettings.fogEndDistance;
        }
        SceneInfos[(int)type].Fog = this.Fog;

        // Keeps only each lightmap's lightmapLight texture. With no scene lightmaps the slot
        // stores null, and OnEnable then swaps nothing.
        LightmapData[] lightmaps = LightmapSettings.lightmaps;
        LigthMap = null;
        if (lightmaps != null && lightmaps.Length > 0)
        {
            LigthMap = new Texture2D[lightmaps.Length];
            for (int i = 0; i < lightmaps.Length; i++)
            {
                LigthMap[i] = lightmaps[i].lightmapLight;
            }
        }
        SceneInfos[(int)type].Maps = LigthMap;



        return true;
    }

    public void LoadLightmap(Type type)
    {
        LightType = type;
        // An unsaved slot is logged and skipped, which leaves Fog and LigthMap from the previous
        // setup even though LightType has changed.
        if (SceneInfos[(int)type].RendererList == null)
        {
            LogListener.LogError(type + "没有保存，无法加载！");
            return;
        }

        this.Fog = SceneInfos[(int)type].Fog;
        LigthMap = SceneInfos[(int)type].Maps;

        List<RendererInfo> rendererList = SceneInfos[(int)type].RendererList;
        // Only per-renderer values are applied here; the textures and fog take effect on the next
        // OnEnable.
        for (int i = 0; i < rendererList.Count; i++)
        {
            if (m_RendererInfo[i] != null)
            {
                // Statically batched renderers keep their current lightmap settings.
                if (!m_RendererInfo[i].isPartOfStaticBatch)
                {
                    m_RendererInfo[i].lightmapIndex = rendererList[i].lightmapIndex;
                    m_RendererInfo[i].lightmapScaleOffset = rendererList[i].lightmapOffsetScale;
                }
            }
            else
            {
                LogListener.LogError("光照数据有错，检查" + gameObject.name + "PrefabLightmapData:" + i);
            }
        }
    }

    void OnEnable()
    {


        // Replaces the first scene lightmaps with LigthMap and keeps the replaced textures in
        // OldMap; with 3 scene lightmaps and 2 stored ones, only indexes 0 and 1 are swapped.
        // Assigning the array back to LightmapSettings.lightmaps is what applies the change.
        if (LigthMap != null && LigthMap.Length > 0)
        {
            LightmapData[] lightmaps = LightmapSettings.lightmaps;
            if (lightmaps.Length > 0)
            {
                OldMap = new Texture2D[LigthMap.Length];
                for (int i = 0; i < lightmaps.Length; i++)
                {
                    if (i < LigthMap.Length)
                    {
                        OldMap[i] = lightmaps[i].lightmapLight;
                        lightmaps[i].lightmapLight = LigthMap[i];
                    }
                }
                LightmapSettings.lightmaps = lightmaps;
            }
        }

        // Scene fog is overridden only when this setup has fog on, and the previous fog is kept in
        // OldFog for OnDisable.
        if (Fog.fog)
        {
            OldFog = new FogInfo();
            OldFog.fog = RenderSettings.fog;
            if (RenderSettings.fog)
            {
                OldFog.fogColor = RenderSettings.fogColor;
                OldFog.fogMode = RenderSettings.fogMode;
                OldFog.fogStartDistance = RenderSettings.fogStartDistance;
                OldFog.fogEndDistance = RenderSettings.fogEndDistance;
            }
            RenderSettings.fog = Fog.fog;
            RenderSettings.fogColor = Fog.fogColor;
            RenderSettings.fogMode = Fog.fogMode;
            RenderSettings.fogStartDistance = Fog.fogStartDistance;
            RenderSettings.fogEndDistance = Fog.fogEndDistance;
        }
    }

    void OnDisable()
    {
        // Puts the textures saved by OnEnable back into the same indexes.
        if (OldMap != null && OldMap.Length > 0)
        {
            LightmapData[] lightmaps = LightmapSettings.lightmaps;
            if (lightmaps.Length > 0)
            {
                for (int i = 0; i < lightmaps.Length; i++)
                {
                    if (i < OldMap.Length)
                    {
                        lightmaps[i].lightmapLight = OldMap[i];
                    }
                }
                LightmapSettings.lightmaps = lightmaps;
            }
        }

        // Restores fog only under the same Fog.fog test that OnEnable used; the old colour, mode
        // and distances are written back only when the old fog was on.
        if (Fog.fog)
        {
            RenderSettings.fog = OldFog.fog;
            if (OldFog.fog)
            {
                RenderSettings.fogColor = OldFog.fogColor;
                RenderSettings.fogMode = OldFog.fogMode;
                RenderSettings.fogStartDistance = OldFog.fogStartDistance;
                RenderSettings.fogEndDistance = OldFog.fogEndDistance;
            }
        }
    }

    /// <summary>
    /// Only drops references; the global lightmaps and fog are put back by OnDisable, which Unity
    /// calls before OnDestroy.
    /// </summary>
    void OnDestroy()
    {
        OldMap = null;
        LigthMap = null;
        m_RendererInfo = null;
        SceneInfos = null;
    }
}
