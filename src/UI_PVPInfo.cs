/*
 * Drives the PVP match loading screen. SetPlayers fills each side's rank, name and team,
 * StartShowAnimation slides both panels in and plays the VS symbol sequence, and LeavePVPInfo
 * slides them out and then hides the object. Loading progress follows a state set by calls in the
 * order SetLoadEndTime, SceneLoading, then SceneLoaded or EnemyLoaded, and finally StartFight.
 * FixedUpdate reads that state each step and turns server time, or the shared progress bar, into
 * alpha on three sliders per side.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc;



public class UI_PVPInfo : MonoBehaviour
{
    [System.Serializable]
    public class PlayerInfo
    {
        public Transform Parent;
        public UILabel Name;
        public UILabel StageInfo;
    }
    [System.Serializable]
    public class PVPTeammate
    {
        public UITexture Portrait;
        public UISprite ProfType;
        public UILabel Level;
        public UILabel Name;
        public GameObject[] QualityStars;
    }

    /// <summary>
    /// These sprite names are indexed by rank stage 0 to 6; BigLevelNums and LevelNums below are
    /// indexed by a digit 0 to 9.
    /// </summary>
    [HideInInspector]
    public readonly static string[] StageSymbol = new string[] { "huangtong3", "baiyin3", "huangjin3", "bojin3", "zuanshi3", "dashi3", "zuiqiangwangzhe3" };
    [HideInInspector]
    public readonly static string[] BigStageNames = new string[] { "huangtong1", "baiyin1", "huangjin1", "bojin1", "zuanshi1", "dashi1", "zuiqiangwangzhe1" };
    [HideInInspector]
    public readonly static string[] BigLevelNums = new string[]{
		"duanweishu0",
		"duanweishu1",
		"duanweishu2",
		"duanweishu3",
		"duanweishu4",
		"duanweishu5",
		"duanweishu6",
		"duanweishu7",
		"duanweishu8",
		"duanweishu9"};
    [HideInInspector]
    public readonly static string[] LevelNums = new string[]{
		"duanweishu00",
		"duanweishu01",
		"duanweishu02",
		"duanweishu03",
		"duanweishu04",
		"duanweishu05",
		"duanweishu06",
		"duanweishu07",
		"duanweishu08",
		"duanweishu09"};
    /// <summary>
    /// As UI_PVPLevelUp uses them, index 0 marks reached levels and index 1 marks the rest.
    /// </summary>
    [HideInInspector]
    public readonly static string[] JiangPai = new string[] { "jiangpai1", "jiangpai2" };

    public GameObject PlayerInfoParent;
    public PlayerInfo MyInfo;

    public GameObject EnemyInfoParent;
    public PlayerInfo EnemyInfo;
    public PVPTeammate[] EnemyTeam;
    public PVPTeammate[] MyTeam;

    public Transform PKSymbol;
    public GameObject PKBGIcon;

    public UISlider[] MyProgress;
    public UISlider[] EnemyProgress;

    public GameObject Bg;

    private float mEnemyLoad;
    /// <summary>
    /// Each side has three sliders, and each slider covers a third of the load range.
    /// </summary>
    private float mGradaint;

    /// <summary>
    /// Indexed by a hero's Type cast to int.
    /// </summary>
    private string[] mTypeNames = new string[]{"shuchu0", "mogong0", "fangyu0", "fangyu1", "fuzhu0", "fuzhu1"};

    private GameObject mFlashEffect;
    private GameObject mLightFlashEffect;

    private float mTimer = 0;
    /// <summary>
    /// After LeavePVPInfo, FixedUpdate counts mTimer up to mHidePVPQueueCountDown seconds and then
    /// deactivates the object.
    /// </summary>
    private bool mActiveHidePVPQueueCountDown;
    private float mHidePVPQueueCountDown;

    /// <summary>
    /// These times use the unit of GameClient.ServerTime; the enemy bar reads 1 minus remaining
    /// time over total time.
    /// </summary>
    private long mLoadEndTime;
    private long mLoadTotalTime;
    private long mEnemyTotalTime;

    /// <summary>
    /// In Init and Leave, FixedUpdate makes no progress updates at all.
    /// </summary>
    private enum LoadState
    {
        Init,
        Loading,
        Loaded,
        EnemyLoaded,
        Leave
    }
    private LoadState mSceneLoaded;
    private float mLoadSpeed;



    public struct PVPPlayer
    {
        public int Idx;
        public int stage;
        public int Level;
        public string Name;
        public WelbeDex.Classes.DataDesc.Serialize.Hero[] HeroList;
    }

    public struct PVPHero
    {
        public int Idx;
        public string name;
        public string icon;
        public int type;
        public int star;
        public int level;
        public int Hp;
        public int PhysicalAtk;
        public int MagicAtk;
        public int PhysicalDef;
        public int MagicDef;
    }

    void Awake()
    {
        mGradaint = 1.0f / 3;
        mEnemyLoad = 0.5f;

        mTimer = 0;

        mActiveHidePVPQueueCountDown = false;
    }
    void FixedUpdate()
    {
        // Once our scene has loaded, only the enemy bar moves; with a total of 10000 and 2500
        // left, it reads 0.75.
        if (mSceneLoaded == LoadState.Loaded)
        {
            long localTime = mLoadEndTime - GameClient.ServerTime;
            mEnemyLoad = 1.0f - (float)localTime / mLoadTotalTime;

            SetLoadProgress(mEnemyLoad, 1);
        }
        else if (mSceneLoaded == LoadState.Loading)
        {
            long localTime = mLoadEndTime - GameClient.ServerTime;
            mEnemyLoad = 1.0f - (float)localTime / mLoadTotalTime;

            // While loading, our bar mirrors the shared progress bar when one exists.
            if (GUIBridge.Instance.ProgressBarView != null)
            {
                SetLoadProgress(GUIBridge.Instance.ProgressBarView.ProgressValue, 0);
            }

            SetLoadProgress(mEnemyLoad, 1);
        }
        else if (mSceneLoaded == LoadState.EnemyLoaded)
        {
            // EnemyLoaded set a one-second window, so the enemy bar runs from 0 to 1 over that
            // second; values outside (0, 1] are skipped, which leaves the last one on screen.
            long localTime = mLoadEndTime - GameClient.ServerTime;
            mEnemyLoad = 1.0f - localTime / 1000f;
            if (mEnemyLoad <= 1f && mEnemyLoad > 0f)
                SetLoadProgress(mEnemyLoad, 1);
        }

        if (mActiveHidePVPQueueCountDown)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so mTimer still counts
            // seconds.
            mTimer += Time.deltaTime;
            if (mTimer >= mHidePVPQueueCountDown)
            {
                mActiveHidePVPQueueCountDown = false;
                mTimer = 0;
                gameObject.SetActive(false);
            }
        }
    }

    public void SetLoadEndTime(long time)
    {
        mSceneLoaded = LoadState.Init;
        mLoadEndTime = time;
    }

    /// <summary>
    /// The total time is measured from this call, so the enemy bar starts at 0 here; SetLoadEndTime
    /// must come first.
    /// </summary>
    public void SceneLoading()
    {
        mSceneLoaded = LoadState.Loading;
        mLoadTotalTime = mLoadEndTime - GameClient.ServerTime;
        mEnemyTotalTime = mLoadTotalTime;
    }

    public void SceneLoaded()
    {
        mSceneLoaded = LoadState.Loaded;
    }

    /// <summary>
    /// When mLoadSpeed is zero, the end time is replaced with one second from now so the enemy bar
    /// finishes quickly.
    /// </summary>
    public void EnemyLoaded()
    {

        if (mLoadSpeed == 0)
        {
            mLoadEndTime = GameClient.ServerTime + 1000;
            mSceneLoaded = LoadState.EnemyLoaded;
        }
    }

    public void StartFight()
    {
        mSceneLoaded = LoadState.Leave;
    }

    public void SetPlayers(PVPPlayer myPlayer, PVPPlayer enemyPlayer)
    {
        SetPlayerInfo(myPlayer, MyTeam, MyInfo);
        SetPlayerInfo(enemyPlayer, EnemyTeam, EnemyInfo);
    }

    /// <summary>
    /// The light effect is spawned in PKSymbol's place but kept hidden, and PKSymbol stays hidden
    /// until the coroutine shows it. MoveFrom animates from the given position back to the current
    /// one, so both panels slide in from 500 units out over 0.3 s.
    /// </summary>
    public void StartShowAnimation()
    {
        PKBGIcon.SetActive(false);
        mLightFlashEffect = GUIBridge.Instance.CreatEffect("Fx_ui_pvp_loading_light", PKSymbol.position, Quaternion.Euler(Vector3.zero), PKSymbol.parent);
        if (mLightFlashEffect != null)
        {
            mLightFlashEffect.transform.parent = PKSymbol.parent;
            mLightFlashEffect.transform.localPosition = PKSymbol.localPosition;
            mLightFlashEffect.transform.localScale = Vector3.one;
            mLightFlashEffect.transform.localRotation = Quaternion.identity;
            mLightFlashEffect.SetActive(false);
        }
        PKSymbol.gameObject.SetActive(false);
        StartCoroutine(_VSAnimation());
        
        iTween.MoveFrom(EnemyInfoParent, iTween.Hash("islocal", true, "position", EnemyInfoParent.transform.localPosition + Vector3.up * 500,
                                                                "easetype", iTween.EaseType.easeInQuint, "time", 0.3f));
        iTween.MoveFrom(PlayerInfoParent, iTween.Hash("islocal", true, "position", PlayerInfoParent.transform.localPosition - Vector3.up * 500,
                                                                "easetype", iTween.EaseType.easeInQuint, "time", 0.3f));
    }

    /// <summary>
    /// The VS symbol scales from 3 down to 0.5, then VSScaleSmallComplete takes it to 1.5 and
    /// VSScaleBigComplete to 1. iTween calls these methods by name on this gameObject, so renaming
    /// them breaks the chain.
    /// </summary>
    IEnumerator _VSAnimation()
    {
        yield return new WaitForSeconds(0.1f);
        PKSymbol.gameObject.SetActive(true);
        PKSymbol.gameObject.transform.localScale = Vector3.one * 0.5f;
        iTween.ScaleFrom(PKSymbol.gameObject, iTween.Hash("scale", Vector3.one * 3F, "time", 0.3f, "easetype", iTween.EaseType.easeInQuint, "oncomplete", "VSScaleSmallComplete", "oncompletetarget", gameObject, "oncompleteparams", PKSymbol.gameObject));

    }

    void VSScaleSmallComplete()
    {
        // The background and the light appear as the symbol reaches its smallest size.
        Bg.SetActive(true);
        iTween.ScaleTo(PKSymbol.gameObject, iTween.Hash("scale", Vector3.one * 1.5f, "time", 0.2f, "easetype", iTween.EaseType.linear, "oncomplete", "VSScaleBigComplete", "oncompletetarget", gameObject));
        if (mLightFlashEffect != null)
        {
            mLightFlashEffect.SetActive(true);
        }
    }
    void VSScaleBigComplete()
    {
        iTween.ScaleTo(PKSymbol.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "easetype", iTween.EaseType.linear));
    }

    void ShowLastVs()
    {
        PKSymbol.gameObject.SetActive(false);
    }

    public void LeavePVPInfo()
    {
        StartCoroutine(_LeavePVPInfo());
    }

    IEnumerator _LeavePVPInfo()
    {
        yield return new WaitForSeconds(2f);
        if (mLightFlashEffect != null)
        {
            Destroy(mLightFlashEffect);
            mLightFlashEffect = null;
        }
        if (mFlashEffect != null)
        {
            Destroy(mFlashEffect);
            mFlashEffect = null;
        }

        Bg.SetActive(false);

        // PKSymbol's parent must carry a TweenAlpha; enabling it plays the fade over 0.5 s.
        TweenAlpha tWA = PKSymbol.parent.GetComponent<TweenAlpha>();
        tWA.duration = 0.5f;
        tWA.enabled = true;

        iTween.MoveTo(EnemyInfoParent.gameObject, iTween.Hash("islocal", true, "position", EnemyInfoParent.transform.localPosition + Vector3.up * 1000,
                                                                 "easetype", iTween.EaseType.easeOutQuint, "time", 1f));
        iTween.MoveTo(PlayerInfoParent, iTween.Hash("islocal", true, "position", PlayerInfoParent.transform.localPosition - Vector3.up * 1000,
                                                                 "easetype", iTween.EaseType.easeOutQuint, "time", 1f));

        // The 1.1 s hide delay outlasts the 1 s slide, so the object deactivates only after the
        // panels are gone.
        mTimer = 0;
        mActiveHidePVPQueueCountDown = true;
        mHidePVPQueueCountDown = 1.1f;
    }

    private void SetPlayerInfo(PVPPlayer player, PVPTeammate[] teams, PlayerInfo info)
    {
        // These localized stage names are indexed by player.stage, which must be 0 to 6. Stage 6
        // shows the name alone, and the other stages add the player's level.
        string[] tSymbol = new string[] { LTLocalization.Get(920150058), LTLocalization.Get(920150059), LTLocalization.Get(920150060), LTLocalization.Get(920150061), LTLocalization.Get(920150063), LTLocalization.Get(920150062), LTLocalization.Get(920150064) };

        UILabel stageInfo = info.StageInfo;
        if (player.stage == 6)
        {
            stageInfo.text = tSymbol[player.stage];
        }
        else
        {
            stageInfo.text = LTLocalization.Get(920750008, tSymbol[player.stage], player.Level);
        }
        
        UILabel playerName = info.Name;
        playerName.text = player.Name;
        // teams needs at least as many entries as HeroList.
        for (int i = 0; i < player.HeroList.Length; i++)
        {
            UITexture icon = teams[i].Portrait;

            // The load is skipped when the portrait already shows a texture named after the icon.
            if (icon.mainTexture == null || icon.mainTexture.name != player.HeroList[i].Icon)
            {
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters,
                        player.HeroList[i].Icon,
                        (tex) =>
                        {
                            if (tex == null)
                            {
                                LogListener.LogError("pvp 大头像没加载到!");
                            }
                            else
                            {
                                icon.mainTexture = tex;
                            }
                        });
            }
            
            teams[i].ProfType.spriteName = mTypeNames[(int)player.HeroList[i].Type];
            teams[i].Level.text = "Lv." + player.HeroList[i].Level;
            teams[i].Name.text = player.HeroList[i].Name;
            // Stars from SpriteQuality + 1 up to index 4 are hidden, so quality 2 hides stars 3
            // and 4; QualityStars needs five entries.
            for (int j = (int)player.HeroList[i].SpriteQuality + 1; j < 5; j++)
            {
                teams[i].QualityStars[j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Index 0 drives our sliders, and any other value drives the enemy's.
    /// </summary>
    public void SetLoadProgress(float load, int index)
    {
        if (index == 0)
        {
            SetLoadProgress(MyProgress, load);
        }
        else
        {
            SetLoadProgress(EnemyProgress, load);
        }
    }

    /// <summary>
    /// Sliders below tIndex go fully clear, and the slider in the current third fades as load
    /// grows. A load of 0.5 gives tIndex 1, so slider 0 gets alpha 0 and slider 1 gets 1 - (0.5 -
    /// 0.333)/0.333 = 0.5. Any load over 0.9 counts as full and leaves all three near 0.
    /// </summary>
    private void SetLoadProgress(UISlider[] progress, float load)
    {
        if (load > 0.9f)
        {
            load = 3 * mGradaint;
        }

        int tIndex = (int)(load / mGradaint);
        if (load < 0f)
        {
            load = 0f;
            tIndex = 0;
        }
        else if (load > 3 * mGradaint)
        {
            load = 3 * mGradaint;
            tIndex = 3;
        }

        for (int i = 0; i < tIndex; i++)
        {
            progress[i].alpha = 0;
        }

        if (load > tIndex * mGradaint)
        {
            progress[tIndex].alpha = 1.0f - (load - tIndex * mGradaint) / mGradaint;
        }
        else
        {
            // At a boundary the previous slider is set instead, clamped to slider 0; a load of 0
            // therefore gives slider 0 an alpha of 1.
            progress[tIndex - 1 < 0 ? 0 : tIndex - 1].alpha = 1.0f - (load - (tIndex - 1 < 0 ? 0 : tIndex - 1) * mGradaint) / mGradaint;
        }
    }
}
