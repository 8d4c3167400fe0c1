/*
 * Switches the lobby between several "tables", each a root object with an optional camera, and
 * plays the recruit screen's hero effects. ChangeScene turns off the current table and turns on
 * the requested one. SetEffects and SetHeroBg create their effects through GUIBridge on first use
 * and keep them for later calls, parenting them under the recruit table's root.
 */
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class LobbyInfo : MonoBehaviour {


    public enum LobbyTable
    {
        Main,
        Recruit,
        Dinnger,
        Gambling,
        Fusion
    }
    
    [System.Serializable]
    public class TableDesc
    {
        /// <summary>
        /// The Active property is write-only and skips any member that is null.
        /// </summary>
        public GameObject MainTable;
        public Camera MainCamera;

        public bool Active
        {
            set
            {
                if (MainTable != null)
                {
                    MainTable.SetActive(value);
                }
                if (MainCamera != null)
                {
                    MainCamera.gameObject.SetActive(value);
                }

            }
        }
    }

    private TableDesc mCurrentTable;
    public TableDesc MainTable;
    public TableDesc DinngerTable;
    public TableDesc GamblingTable;
    public TableDesc RecruitTable;
    public TableDesc FusionTable;

    public Transform mRecruitHeroPos;
    public CameraPathAnimator mRecruitCPA;
    public GameObject mEffect;

    public GameObject mGoldBackEffect;
    private string effectName1 = "fx_recruit_trail_move001";
    private string effectName2 = "fx_recruit_trail_move002";
    private GameObject GetHeroFlyEffect;
    private GameObject SavedGetHeroFlyEffect;
    private GameObject SavedHeroGolFlyEffect;

    public UI_Recruit_OpenDoor[] Doors;
    public Transform IdlePlace;
    // Use this for initialization
    void Start () {
	
	}

    private void Awake()
    {
        // Overrides any camera assigned to the main table with Camera.main.
        MainTable.MainCamera = Camera.main;
        mCurrentTable = MainTable;
        MainTable.Active = true;
        // Gambling and Recruit are turned off only if their root is assigned; Dinnger and Fusion
        // are left as they are.
        if(GamblingTable.MainTable != null)
        {
            GamblingTable.Active = false;
        }
        if(RecruitTable.MainTable != null)
        {
            RecruitTable.Active = false;
        }
    }

    /// <summary>
    /// Dinnger and Fusion leave mCurrentTable unchanged, so the current table is turned off and
    /// straight back on.
    /// </summary>
    public void ChangeScene(LobbyTable type)
    {

        mCurrentTable.Active = false;
        switch (type)
        {
            case LobbyTable.Main:
                mCurrentTable = MainTable;
                break;
            case LobbyTable.Gambling:
                mCurrentTable = GamblingTable;
                break;
            case LobbyTable.Dinnger:
                break;
            case LobbyTable.Fusion:
                break;
            case LobbyTable.Recruit:
                mCurrentTable = RecruitTable;
                break;
        }
        mCurrentTable.Active = true;
    }

    public bool InMainLobby()
    {
        return mCurrentTable == MainTable;
    }

    /// <summary>
    /// Hides the previous effects, then picks the SS effect or the default one. Each is created
    /// once and reused; a failed creation stays null and is retried on the next call. Every door
    /// gets the effect's first child as its move_light.
    /// </summary>
    public void SetEffects(Hero.Rarity rarity)
    {
        if(mGoldBackEffect != null)
        {
            mGoldBackEffect.SetActive(false);
        }
        if (GetHeroFlyEffect != null)
        {
            GetHeroFlyEffect.gameObject.SetActive(false);
        }

        switch(rarity)
        {
            case Hero.Rarity.SS:
                if (SavedHeroGolFlyEffect == null)
                {
                    SavedHeroGolFlyEffect = InitFLyEffect(effectName2);
                }
                GetHeroFlyEffect = SavedHeroGolFlyEffect;
                break;
            default:
                if (SavedGetHeroFlyEffect == null)
                {
                    SavedGetHeroFlyEffect = InitFLyEffect(effectName1);
                }
                GetHeroFlyEffect = SavedGetHeroFlyEffect;
                break;
        }
        if (GetHeroFlyEffect != null)
        {
            for (int i = 0; i < Doors.Length; i++)
            {
                if(Doors[i] != null)
                {
                    Doors[i].move_light = GetHeroFlyEffect.transform.GetChild(0).gameObject;
                }
            }
            if (GetHeroFlyEffect.GetComponent<UtilPlaySound>())
            {
                GetHeroFlyEffect.GetComponent<UtilPlaySound>().enabled = true;
            }


            GetHeroFlyEffect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns null when creation fails; otherwise places the effect under the recruit table at
    /// local (600, 0, 0) with unit scale.
    /// </summary>
    private GameObject InitFLyEffect(string effectName)
    {
        GameObject effect = null;
        effect = GUIBridge.Instance.CreatEffect(effectName);
        if (effect != null)
        {
            effect.transform.parent = RecruitTable.MainTable.transform;
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = new Vector3(600f, 0f, 0f);
        }
        return effect;
    }

    /// <summary>
    /// Puts the backlight at the x/y of the second anchor on the TSprite under mRecruitHeroPos, at
    /// world z -1, or at x/y 0 if there is no sprite. SetParent keeps the world position by
    /// default, so positioning before parenting still holds.
    /// </summary>
    public void SetHeroBg()
    {
        if (mGoldBackEffect == null)
        {
            mGoldBackEffect = GUIBridge.Instance.CreatEffect("Fx_hero_backlight");
        }
        if (mGoldBackEffect != null)
        {
            TSprite objTSprite = mRecruitHeroPos.GetComponentInChildren<TSprite>();

            Vector3 vetParent = Vector3.zero;

            if (objTSprite != null)
            {
                vetParent = objTSprite.AnchorTemplate[1].AnchorPoint.position;
            }
            mGoldBackEffect.transform.position = new Vector3(vetParent.x, vetParent.y, -1);
            mGoldBackEffect.transform.SetParent(RecruitTable.MainTable.transform);
            mGoldBackEffect.transform.localScale = Vector3.one;
            mGoldBackEffect.SetActive(true);
        }
    }
	
	void OnDestroy () {

	}
}
