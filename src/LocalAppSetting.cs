using UnityEngine;
using System;
using ElvaZoEngine.Pojo.Json;
#if UNITY_IPHONE
using UnityEngine.iOS;
#endif

/**
 * 应用程序本地设置,目前主要是音效处理
 */ 
public class LocalAppSetting : MonoBehaviour {

    #region BGM
    public static string BGM_Login = "bg_main_loading";
    public static string BGM_MainCity = "bg_main_tree";
    public static string BGM_MainCityNight = "bg_main_treenight";
    #endregion
    
    #region PVP
    public static string BGM_PVP = "bg_battle_02";
    public static string BGM_PVPSearch = "bg_pvp_rolling";
    #endregion

    #region 公会
    public static string BGM_Recruit = "bg_recruit_main";
    #endregion
    #region 无尽之塔
    public static string BGM_EndlessTower = "bg_battle_01";
    #endregion 
    
    #region 刷食材关卡
    public static string BGM_Food = "";
    #endregion
    
    #region 主线
    public static string BGM_Dungeons = "5-1";
    #endregion
    #region BOSS
    public static string BGM_Boss = "bg_battle_boss";
    #endregion
    #region 英雄召唤师
    public static string BGM_GoblinHounter = "bg_brand_goblin";
    #endregion
    
    #region 冒险岛
    public static string BGM_SpineHell = "bg_brand_spine";
    #endregion
    
    #region 序章
    public static string BGM_Prologue = "bg_opening";
    #endregion 
    
    #region 世界
    public static string BGM_World = "bg_main_worldmap";
    #endregion
    
    #region 造物空间
    public static string BGM_Dungeons_GamePlay = "bg_dungeon_gameplay";
    #endregion
    #region 迷雾森林
    public static string BGM_Dungeons_Forest01 = "bg_dungeon_forest01";
    #endregion
    #region 古老树林
    public static string BGM_Dungeons_Forest02 = "bg_dungeon_forest02";
    #endregion
    #region 水晶山谷
    public static string BGM_Dungeons_ctystal = "bg_dungeon_ctystal";
    #endregion
    #region 怪异沙滩
    public static string BGM_Dungeons_desert = "bg_dungeon_desert";
    #endregion
    #region 硬叉沼泽
    public static string BGM_Dungeons_swamp = "bg_dungeon_swamp";
    #endregion
    #region 故事BGM
    public static string BGM_Story = "bg_prologue";
    #endregion
    
    #region 疯狂的金币
    public static string BGM_CrazyGold = "bg_crazygold";
    #endregion
    
    private static LocalAppSetting mInstance;
    public static LocalAppSetting Instance { get { return mInstance; } }
    
    public AudioSource BGMPlayer;
    private float mCurBGMVolume;
    private AudioClip mCurBGMClip;
    private string BGM_Type = "sound_bgm";
    
    public AudioSource VoicePlayer;
    private float mCurVoiceVolume;
    private string Voice_Type = "sound_character";

    private float mCurSoundVolume;

    public float FadeSpeed = 5f;
    public float DefaultVolume = 0.7f;
    
    private string BGMVolume = "BGMVolume";
    private string SoundVolume = "SoundVolume";
    private string VoiceVolume = "VoiceVolume";
    
    private bool mIsOpenNotify;

    private void Awake() {
        mInstance = this;

        InitSounds();

        InitLocalSetting();
        
        PlayerPrefs.Save();
    }

    private void InitSounds() {
        float volume = PlayerPrefs.GetFloat(BGMVolume);
        if (volume <= 0) {
            mCurBGMVolume = DefaultVolume;
            PlayerPrefs.SetFloat(BGMVolume, mCurBGMVolume);
        } else {
            mCurBGMVolume = volume;
        }
        BGMPlayer.volume = mCurBGMVolume;

        volume = PlayerPrefs.GetFloat(SoundVolume);
        if (volume <= 0) {
            mCurSoundVolume = DefaultVolume;
            PlayerPrefs.SetFloat(SoundVolume, mCurSoundVolume);
        } else {
            mCurSoundVolume = volume;
        }

        volume = PlayerPrefs.GetFloat(VoiceVolume);
        if (volume <= 0) {
            mCurVoiceVolume = DefaultVolume;
            PlayerPrefs.SetFloat(VoiceVolume, mCurVoiceVolume);
        } else {
            mCurVoiceVolume = volume;
        }
        VoicePlayer.volume = mCurVoiceVolume;
    }

    /**
     * 切换背景音乐
     */ 
    public void ChangeBGM(string bgmName) {
        if (mCurBGMClip == null || mCurBGMClip.name != bgmName) {
            if(!string.IsNullOrEmpty(bgmName)) {
                AssetsBridge.Instance.AsyncSpawnBunlde<AudioClip>(BGM_Type, bgmName, (AudioClip clip) => {
					if (clip == null)
						return;

                    mCurBGMClip = clip;
                    BGMPlayer.clip = clip;
                    BGMPlayer.Play();
                    BGMPlayer.loop = true;
                });
            }
        }
    }
    
    /**
     * 停止背景音乐
     */ 
    public void StopBGM() {
        if (BGMPlayer != null) {
            BGMPlayer.Stop();
        }
    }

    /**
     * 播放配音
     */ 
    public void PlayVoice(string bundle, string voiceName) {
        if(!string.IsNullOrEmpty(voiceName)) {
            AssetsBridge.Instance.AsyncSpawnBunlde<AudioClip>(bundle, voiceName, (AudioClip clip) => {
                if (clip != null) {
                    VoicePlayer.PlayOneShot(clip, mCurVoiceVolume);
                }
            });
        }
    }

    /**
     * 停止配音
     */ 
    public void StopVoice() {
        if (VoicePlayer != null) {
            VoicePlayer.Stop();
        }
    }

    /**
     * 调整背景音乐音量
     */ 
    public void ChangeBGMVolume(float percent) {
        this.mCurBGMVolume = Mathf.Max(0.001f, percent);
        BGMPlayer.volume = mCurBGMVolume;

        PlayerPrefs.SetFloat(BGMVolume, mCurBGMVolume);
        PlayerPrefs.Save();
    }

    /**
     *  调整声音音量
     */
    public void ChangeSoundVolume(float percent) {
        this.mCurSoundVolume = Mathf.Max(0.001f, percent);

        PlayerPrefs.SetFloat(SoundVolume, mCurSoundVolume);
        PlayerPrefs.Save();
    }

    /**
     * 调整语音音量
     */ 
    public void ChangeVoiceVolume(float percent) {
        this.mCurVoiceVolume = Mathf.Max(0.001f, percent);
        VoicePlayer.volume = mCurVoiceVolume;

        PlayerPrefs.SetFloat(VoiceVolume, mCurVoiceVolume);
        PlayerPrefs.Save();
    }

    public float CurVolume {
        get {
            return mCurBGMVolume;
        }
    }

    public float CurSoundVolume {
        get {
            return mCurSoundVolume;
        }
    }

    public float CurVoiceVolume {
        get {
            return mCurVoiceVolume;
        }
    }

    /**
     * 1、允许休眠即 PlayerPrefs.SetInt("IsNeverSleep", (int)SleepTimeout.SystemSetting);
     * 2、永不休眠即 PlayerPrefs.SetInt("IsNeverSleep", (int)SleepTimeout.NeverSleep);
     */
    private void InitLocalSetting() {
        if (PlayerPrefs.HasKey("IsNeverSleep")) {
            int sleepMode = PlayerPrefs.GetInt("IsNeverSleep");
            Screen.sleepTimeout = sleepMode;
        } else {
            PlayerPrefs.SetInt("IsNeverSleep", Screen.sleepTimeout);
        }

        int chargeType = QualitySettings.GetQualityLevel();
        if (PlayerPrefs.HasKey("QualityLevel")) {
            chargeType = PlayerPrefs.GetInt("QualityLevel");
        } else {
            chargeType = (int)ChargeType.standard;
            PlayerPrefs.SetInt("QualityLevel", chargeType);
        }
        QualitySettings.SetQualityLevel(chargeType);

        if (PlayerPrefs.HasKey("IsOpenNotify")) {
            string isOpenValue = PlayerPrefs.GetString("IsOpenNotify");
            mIsOpenNotify = isOpenValue.Equals(bool.TrueString);
        } else {
            mIsOpenNotify = true;
            PlayerPrefs.SetString("IsOpenNotify", mIsOpenNotify.ToString());
        }
    }
    
    public enum ChargeType
    {
        /// <summary>
        /// 流畅
        /// </summary>
        fluency = 1,
        /// <summary>
        /// 标准
        /// </summary>
        standard = 2,
        /// <summary>
        /// 华丽
        /// </summary>
        fantasy = 3
    }

    /// <summary>
    /// 调整画质
    /// </summary>
    /// <returns>画质的等级</returns>
    public ChargeType ChangeChargeType() {
        int currQuaityLevel = QualitySettings.GetQualityLevel();

        if (currQuaityLevel < (int)ChargeType.fantasy) {
            currQuaityLevel++;
        } else {
            currQuaityLevel = (int)ChargeType.fluency;
        }

        QualitySettings.SetQualityLevel(currQuaityLevel);
        PlayerPrefs.SetInt("QualityLevel", currQuaityLevel);
        PlayerPrefs.Save();

        return (ChargeType)currQuaityLevel;
    }
    
    /// <summary>
    /// 应用锁屏状态调整
    /// </summary>
    /// <returns>是否锁定，true已锁定</returns>
    public bool ChangeLockScreenState() {// 应用不锁屏
        bool isLock = Screen.sleepTimeout == (int)SleepTimeout.NeverSleep;
        if (isLock) {
            Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
        } else {
            Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        }
        
        PlayerPrefs.SetInt("IsNeverSleep", Screen.sleepTimeout);
        PlayerPrefs.Save();
        
        return !isLock;
    }

    public bool ChangeNotifyState() {
        this.mIsOpenNotify = !mIsOpenNotify;
        PlayerPrefs.SetString("IsOpenNotify", mIsOpenNotify.ToString());
        PlayerPrefs.Save();
        return mIsOpenNotify;
    }
    
    public bool IsOpenNotify {
        get {
            return mIsOpenNotify;
        }
    }
}
