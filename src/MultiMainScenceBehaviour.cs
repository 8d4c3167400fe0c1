/*
 * Sets up a lobby scene's building signs and scrolls. It picks sign textures for the current
 * language and loads them asynchronously into two materials. It also shows or hides the scroll
 * meshes of buildings, which it finds by their title type. Init applies the current localization
 * language first, then opens the scrolls of the two campsite buildings. ChangeLanguage can also be
 * called on its own later to swap the textures.
 */
using UnityEngine;
using System.Collections.Generic;


public class MultiMainScenceBehaviour : MonoBehaviour
{
    private static Dictionary<string, int> ny = null;

    private enum BuildingBehavior
    {
        CloseTo = 0,
        Leave
    }

    private enum ScrollAnimation
    {
        Appear = 0,
        Disappear
    }

    public LobbyBuilding[] BuildingTitle;
    public Material WT_UI_Paizi;
    public Material WT_UI_Paizi_liang;


    string mScrollIdleAnim = "run";
    string mScrollOpenAnim = "idle_f";
    /// <summary>
    /// This array runs parallel to Texture_Paizi_liang: both are indexed by the same language key
    /// from ChangeLanguage, so they must keep the same length and order.
    /// </summary>
    string[] Texture_Paizi = new string[]
    {
        "WT_UI_Paizi2_jian",
        "WT_UI_Paizi2_fan",
        "WT_UI_Paizi2_En",
    };

    string[] Texture_Paizi_liang = new string[]
    {
        "WT_UI_Paizi2_liang_jian",
        "WT_UI_Paizi2_liang_fan",
        "WT_UI_Paizi2_liang_En",
    };

    public void Init()
    {
        ChangeLanguage(LTLocalization.Instance.Language);
        SetSetScrollBehavior(LobbyBuilding.LobbyTitle.MultiDunCampsiteShop, ScrollAnimation.Appear);
        SetSetScrollBehavior(LobbyBuilding.LobbyTitle.MultiDunCampsiteTask, ScrollAnimation.Appear);

    }

    public void ChangeLanguage(string language)
    {
        // Every language other than CN (key 1) and EN (key 2), listed or not, keeps key 0 and gets
        // the first texture name; for example, "FR" loads index 0 from both arrays.
        int key = 0;
        switch (language)
        {
            case "CN":
                key = 1;
                break;
            case "EN":
                key = 2;
                break;
            case "FR":
                break;
            case "GE":
                break;
            case "IT":
                break;
            case "JP":
                break;
            case "KR":
                break;
            case "RU":
                break;
            case "SP":
                break;
        }


        // Only the length of Texture_Paizi is checked, and that also guards the second array as
        // long as the two arrays stay equal in length.
        if (key < Texture_Paizi.Length)
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_WT_UI, Texture_Paizi[key],
                delegate(Texture tex)
                {
                    // If a load fails, the material keeps its current texture.
                    if (tex != null)
                    {
                        WT_UI_Paizi.mainTexture = tex;
                    }
                }
                );

             AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_WT_UI, Texture_Paizi_liang[key],
                delegate(Texture tex)
                {
                    if (tex != null)
                    {
                        WT_UI_Paizi_liang.mainTexture = tex;
                    }
                }
                );

        }
        else
        {
            LogListener.LogError("Key值越界，key = " + key + " Texture_Paizi的长度为" + Texture_Paizi.Length);
        }
    }

    void SetSetScrollBehavior(LobbyBuilding.LobbyTitle title, ScrollAnimation type)
    {
        int i;
        LobbyBuilding building = null;
        // The first building whose TitleType matches is used; if none matches, the method returns
        // without doing anything.
        for (i = 0; i < BuildingTitle.Length; ++i)
        {
            if (BuildingTitle[i].TitleType == title)
            {
                building = BuildingTitle[i];
                break;
            }
        }
        if (building == null)
        {
            return;
        }
        switch (type)
        {
            case ScrollAnimation.Appear:
                // The open clip is requested before the scroll meshes are activated.
                ScrollPlayAnimation(building, mScrollOpenAnim);        
                for (i = 0; i < building.ScrollMesh.Length; ++i)
                {
                    building.ScrollMesh[i].gameObject.SetActive(true);
                }
                break;
            case ScrollAnimation.Disappear:
                for (i = 0; i < building.ScrollMesh.Length; ++i)
                {
                    building.ScrollMesh[i].gameObject.SetActive(false);
                }
                break;
            default:
                break;
        }
    }

    void ScrollPlayAnimation(LobbyBuilding building, string animClip)
    {
    }
}
