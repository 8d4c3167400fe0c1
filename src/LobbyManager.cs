/*
 * Runs the lobby scene. It picks the day or night background music name from the local hour and
 * plays the login camera path. It also toggles hide point 24 and the building titles through the
 * shared Lobby_Hide and camera listener, and enables or disables the capsule colliders of two
 * buildings depending on whether the heirloom looked up by each building's key exists. It also
 * swaps the sign textures by language on two materials captured in Awake. InitHeirloomFunction
 * must fill the building map before the check, lock and unlock methods run, and Awake must capture
 * the materials before ChangeLanguage's load callbacks write to them.
 */
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes;
using UnityEngine;

public class LobbyManager : MonoBehaviour
{
    public CameraPathAnimator CameraMovePathAnimator;
    public LobbyInfo LobbyScence;
    public LobbyCameraPathEventListener CameraPathEventListener;
    public CameraPathAnimator DebutCameraPathAnimatior;
    public CameraPathAnimator StorageToStorage;
    public CameraPathAnimator StorageToHeroList;
    public CameraPathAnimator StorageToSmithy;
    public CameraPathAnimator StorageToActivity;
    public CameraPathAnimator AdvenureToAdventure;
    public CameraPathAnimator AdvenureToMultiDungeons;
    public CameraPathAnimator DrawCardToDrawCard;
    public CameraPathAnimator DrawCardToFriends;
    public CameraPathAnimator JJCToMail;
    public CameraPathAnimator JJCToJJC;
    public CameraPathAnimator UnionToUnion;
    public CameraPathAnimator KitchenToKitchen;
    public CameraPathAnimator EndlessTowarToEndlessTowar;
    public GameObject UIName;
    public Lobby_Hide LobbyHide;
    [HideInInspector]
    public bool IsDayTime = true;

    public CameraPathAnimator LogInCameraPath;

    private Dictionary<int, GameObject> m3DUIBuildings = new Dictionary<int, GameObject>();

    string[] Texture_Paizi = {"WT_UI_Paizi", "WT_UI_Paizi_ri", "WT_UI_Paizi_En"};
    string[] Texture_Paizi_liang = { "WT_UI_Paizi_liang", "WT_UI_Paizi_liang_ri", "WT_UI_Paizi_liang_En" };

    [HideInInspector]
    public string LobbyBG = string.Empty;
    Material WT_UI_Paizi;
    Material WT_UI_Paizi_liang;

    void Awake()
    {
        // Both materials come from the first building title: ScrollMesh[1] gives the plain sign
        // and ScrollMesh[0] the lit one. Because sharedMaterial is used, a later texture change
        // shows on every renderer that shares the material.
        if (WT_UI_Paizi == null || WT_UI_Paizi_liang == null)
        {
            if (CameraPathEventListener != null && CameraPathEventListener.BuildingTitle[0] != null)
            {
                WT_UI_Paizi = CameraPathEventListener.BuildingTitle[0].ScrollMesh[1].sharedMaterial;
                WT_UI_Paizi_liang = CameraPathEventListener.BuildingTitle[0].ScrollMesh[0].sharedMaterial;              
            }
        }
    }

    void Start()
    {
        int hour = System.DateTime.Now.Hour;
        // Day means hours 8 to 18 inclusive: hour 7 picks night music and hour 18 picks day music.
        if (hour > 7 && hour < 19)
        {
            LobbyBG = LocalAppSetting.BGM_MainCity;
        }
        else
        {
            LobbyBG = LocalAppSetting.BGM_MainCityNight;
        }

        SetLogInCameraState(true);
    }

    public void InitHeirloomFunction(WorldTreeInfo info)
    {
        // Dictionary.Add throws on a key that is already present, so a second call to this method
        // raises an ArgumentException.
        m3DUIBuildings.Add(130130002, info.DrawcardHouse);
        m3DUIBuildings.Add(130130006, info.KitchenHouse);

        if (info != null)
        {
            LobbyHide = info.gameObject.GetComponent<Lobby_Hide>();
        }
    }

    /// <summary>
    /// 检测传世装备解锁功能
    /// </summary>
    public bool CheckHeirloomFunction(GameObject obj)
    {
        // Returns true only when obj is one of the mapped buildings and the heirloom lookup for
        // that building's key is non-null; an unmapped object gives false.
        List<int> keys = new List<int>(m3DUIBuildings.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (m3DUIBuildings[keys[i]] == obj)
            {
                Heirloom heirloom = PlayerPrefsBridge.Instance.GetHeirloomById(keys[i]);
                if (heirloom == null)
                {
                    return false;
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 解锁传世装备所得到的功能
    /// </summary>
    public void CheckHeirloomFunction()
    {
        // Disables the collider of every mapped building whose heirloom is missing, which makes
        // the building unclickable; it never re-enables one, so UnLockHeirloomFunction is the only
        // way back.
        List<int> keys = new List<int>(m3DUIBuildings.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            Heirloom heirloom = PlayerPrefsBridge.Instance.GetHeirloomById(keys[i]);
            if (heirloom == null)
            {
                // The collider is looked up on the building first, then the first one found in its
                // children is used.
                CapsuleCollider col = m3DUIBuildings[keys[i]].GetComponent<CapsuleCollider>();
                if(col != null)
                {
                    col.enabled = false;
                }
                else
                {
                    col = m3DUIBuildings[keys[i]].GetComponentInChildren<CapsuleCollider>();
                    if(col != null)
                    {
                        col.enabled = false;
                    }
                }
            }
        }
    }

    public void LockHeirloomFuntions(int idx)
    {
        // idx is a dictionary key, not a position, so a key that was never added throws
        // KeyNotFoundException.
        CapsuleCollider col = m3DUIBuildings[idx].GetComponent<CapsuleCollider>();
        if (col != null)
        {
            col.enabled = false;
        }
        else
        {
            col = m3DUIBuildings[idx].GetComponentInChildren<CapsuleCollider>();
            if (col != null)
            {
                col.enabled = false;
            }
        }
    }

    public void UnLockHeirloomFunction(int idx)
    {
        CapsuleCollider col = m3DUIBuildings[idx].GetComponent<CapsuleCollider>();
        if (col != null)
        {
            col.enabled = true;
        }
        else
        {
            col = m3DUIBuildings[idx].GetComponentInChildren<CapsuleCollider>();
            if (col != null)
            {
                col.enabled = true;
            }
        }
    }

    public void SetLogInCameraState(bool isShow)
    {
        // The path is bound to the main camera's transform and played even when isShow is false
        // and its object has just been deactivated.
        if (LogInCameraPath != null)
        {
            LogInCameraPath.gameObject.SetActive(isShow);
            LogInCameraPath.animationObject = Camera.main.transform;
            LogInCameraPath.Play();
        }

        if (LobbyHide != null)
        {
            // Point 24 is at least 7, so Lobby_Hide.SetPoint toggles its objects without changing
            // LastPoint.
            LobbyHide.SetPoint(24, !isShow);
        }
        if (CameraPathEventListener != null)
        {
            if (!isShow)
            {
                // The listener resets the camera only when leaving the login view; the building
                // titles are shown or hidden opposite to the login path.
                CameraPathEventListener.InitCamera();
            }  
            CameraPathEventListener.TitleParent.SetActive(!isShow);
        }
    }

    public void ChangeLanguage(string language)
    {
        // Only CN and EN change the index, to 1 and 2; every other code, listed or not, keeps 0.
        // For example, "EN" picks "WT_UI_Paizi_En" and "WT_UI_Paizi_liang_En".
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
        if (key < Texture_Paizi.Length)
        {
            // Both textures load asynchronously from the same bundle, and each callback replaces a
            // material's main texture only when the load returned a texture.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_WT_UI, Texture_Paizi[key], (tex) =>
            {
                if (tex != null)
                {
                    WT_UI_Paizi.mainTexture = tex;
                }
            });
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_WT_UI, Texture_Paizi_liang[key], (tex) =>
            {
                if (tex != null)
                {
                    WT_UI_Paizi_liang.mainTexture = tex;
                }
            });
        }
        else
        {
            LogListener.LogError("Key值越界，key = " + key + " Texture_Paizi的长度为" + Texture_Paizi.Length);
        }
    }

    void OnDestroy()
    {
        WT_UI_Paizi = null;
        WT_UI_Paizi_liang = null;
        Texture_Paizi = null;
        Texture_Paizi_liang = null;
    }
}
