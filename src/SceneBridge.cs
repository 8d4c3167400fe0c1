/*
 * Loads game scenes and swaps in the controller component that runs each one. OnLoadLevel drops a
 * repeat of the previous map, closes mail UI, releases assets, locks guides and shows the progress
 * bar. It then spawns the level prefab and starts OnLoadLevelAsync. That coroutine loads the Unity
 * scene, plus a day or night overlay for the lobby, animates the progress bar, destroys the
 * previous BaseApp and attaches a new one chosen by LevelType. The guide lock set at the start is
 * cleared only when the coroutine reaches its end, and the static fields hold values that outlive
 * any one scene.
 */
using System;
using System.Collections;
using ElvaZoEngine.Net;
using ElvaZoEngine.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneBridge : MonoBehaviour {

  // 加载场景动态创建的root的名称。
  public static string AppLaucher = "GameLaucher";
  public static string Pvp = "level_arena1";
  public static string Lobby = "level_lobby";
  public static string LobbyDay = "level_lobby_day";
  public static string LobbyNight = "level_lobby_night";
  public static string EndLessTower1 = "level_qiancengta1";
  public static string EndLessTower2 = "level_qiancengta2";
  public static string Dungeons = "level_11_w_02_sub_test";
  public static string WorldMap = "level_worldmap";
  public static string GoblinHunter = "level_hd_gebulin_1";
  public static string SpineHell = "hd_jiancidiyu_01";
  public static string BranchActivity = "branchactivity";
  public static string NewGuide = "level_000";
  public static string MultiDungeons = "level_sl_test1";
  public static string GuildFight = "level_qiancengta2";
  public static string MultiCampsite_XueDi = "xuedi_yingdi";
  public static string MultiCampsite_Senlinbai = "senlinbai_yingdi";
  public static string GVGMap = "level_gonghui_01";


  /// <summary>
  /// Set in Awake, so it stays null until a SceneBridge component has awoken; each later Awake
  /// overwrites it.
  /// </summary>
  protected static SceneBridge mInstance;

  public static SceneBridge Instance { get { return mInstance; } }


  public static string LastScene = string.Empty;
  public static string FailedBattle = string.Empty;
  public static int[] GuideHeroIdxes = new int[3];//引导位置
  public static int[] MaterialGuideIdx;// 引导攻略位置
  public static int NewGetHeirloomIdx = 0;//背包中刚获得的圣物的ID
  public static int MaterialIdx = 0;//刚进行培养的材料ID
  public static int LastFriendPvpCipher = 0;//记录最后一个离线数据的玩家的数据块Id.
  public static bool IsGuildFightWin = false;//刷新定点的工会副本的战斗（true=胜利，false=失败）
  public static int GuildFightPos = 0;
  public static WelbeDex.Classes.DataDesc.Serialize.Hero[] GuildFightHeroInfo;

  public static string Paramater;

  private void Awake() {
    mInstance = this;
  }

  /// <summary>
  /// Name of the most recent map requested. It is set before loading finishes, so a second request
  /// for the same map while it is still loading is also dropped.
  /// </summary>
  private string mLastScene = string.Empty;

  public void OnLoadLevel(string mapName, LevelType type, IPacket request = null) {
    // The launcher scene may be reloaded over itself; any other map equal to the last request is
    // ignored.
    if (mLastScene == mapName && mLastScene != AppLaucher) {
      ElvaZoEngine.Utils.TLog.Trace("重复加载同一场景，舍弃加载！");
      return;
    }

    mLastScene = mapName;
    CommonMailApp.Instance.CloseUI();

    AssetsBridge.Instance.Release();
    AppBridge.Instance.GuideBridge.IsLock = true;
    GUIBridge.Instance.ShowProgressBar(mapName);

    // The Unity scene load starts only once the level prefab has spawned; the callback's string
    // argument is not used.
    AssetsBridge.Instance.AsyncSpawnLevel(mapName,delegate(string async) {//加载 场景预设
      StartCoroutine(OnLoadLevelAsync(mapName, type, request));
    });

    //加载完毕之后在-报告
    if (AppBridge.Instance.SDKBridge != null) {
      // Reported in the same call that requests the spawn, before the asynchronous load has run.
      AppBridge.Instance.SDKBridge.DisplayMainScene(PlayerPrefsBridge.Instance.PlayerIdx, mapName);
    }
  }

  private BaseApp mBaseApp;

  public BaseApp BaseApp { get { return mBaseApp; } }

  private IEnumerator OnLoadLevelAsync(string levelName, LevelType type, IPacket packet) {
    //每帧进度 以当前进度为准主要限制加速例如：（真实进度从20到89）假如在当前显示进度10，
    //加速后10++就会到20，  
    int displayProgress = 0; //假设每帧的进度条增加是线性的（增加量不变，这里每帧只能加1，）
    int toProgress = 0;//从displayProgress:=>toProgress渐变过程


    AsyncOperation async = SceneManager.LoadSceneAsync(levelName);

    // False only for the lobby, and only until its day or night overlay has spawned and the
    // additive load has started; the loop below waits on it.
    bool lobbyLoadOver = true;
    if (levelName == Lobby) {
      lobbyLoadOver = false;
      int hour = DateTime.Now.Hour;

      string lvname = string.Empty;
      // Local hours 8 through 18 pick the day overlay, while hours such as 7 or 19 pick night.
      if (hour > 7 && hour < 19) {
        lvname = LobbyDay;
      } else {
        lvname = LobbyNight;
      }

      AssetsBridge.Instance.AsyncSpawnLevel(lvname, delegate(string asyncLobby) {
        // Replaces the base load handle, so the progress loop below tracks the additive overlay
        // load.
        async = SceneManager.LoadSceneAsync(lvname, LoadSceneMode.Additive);
        lobbyLoadOver = true;
      });

    }

    while (!lobbyLoadOver)
      yield return new WaitForEndOfFrame();


    // The progress view must exist before UpdateProgressInfo can be called on it, so this waits
    // frame by frame.
    while (GUIBridge.Instance.ProgressBarView == null)
      yield return new WaitForEndOfFrame();

    GUIBridge.Instance.ProgressBarView.UpdateProgressInfo(0);
    // 设置更远距离 可以看到背景
    if (Camera.main != null) Camera.main.farClipPlane = 0.31f;

    if (async == null) {
      LogListener.LogError("加载场景失败.......,levelName:" + levelName);
      OnLoadLevel(Lobby, LevelType.LobbyApp);
      GUIBridge.Instance.ShowSystemTips(UnityEngine.Vector3.zero, LTLocalization.Get(920010018),null);
      yield break;
    }

    // Unity reports progress up to 0.9 while loading. The bar climbs one unit per frame toward the
    // real value: at progress 0.45, toProgress is 45, and a bar showing 10 takes 35 frames to
    // reach it.
    while (async.progress < 0.9f) {
      toProgress = (int)(async.progress * 100);
      while (displayProgress < toProgress) {
        ++displayProgress;
        GUIBridge.Instance.ProgressBarView.UpdateProgressInfo(displayProgress);
        yield return new WaitForEndOfFrame();
      }

      //real progress
      yield return new WaitForEndOfFrame();
    }

    // Once loading is done, the bar runs from its current value to 100 at one unit per frame, and
    // the view is re-checked on each step.
    toProgress = 100;
    while (displayProgress < toProgress) {
      ++displayProgress;
      if (GUIBridge.Instance.ProgressBarView != null) GUIBridge.Instance.ProgressBarView.UpdateProgressInfo(displayProgress);

      yield return new WaitForEndOfFrame();
    }
    yield return new WaitForEndOfFrame();


    // Old app before destroy

    if (mBaseApp != null) {
      // The previous controller is destroyed before the new root is made.
      UnityEngine.Object.Destroy(mBaseApp.gameObject);
      mBaseApp = null;
    }

    // The root is named from the level type, for example "LobbyApp Root(Dynamic)".
    GameObject root = new GameObject(type + " Root(Dynamic)");

    if (type == LevelType.LobbyApp) {
      mBaseApp = root.AddComponent<GameApp>();
    } else if (type == LevelType.GVGApp) {
      mBaseApp = root.AddComponent<GVGApp>();
    } else if (type == LevelType.PVPApp) {
      mBaseApp = root.AddComponent<PVPApp>();
    } else if (type == LevelType.EndLessTower) {
      mBaseApp = root.AddComponent<EndlessTowerApp>();
    } else if (type == LevelType.LurKerTrapApp) {
      mBaseApp = root.AddComponent<LurKerTrapApp>();
    } else if (type == LevelType.WorldApp) {
      mBaseApp = root.AddComponent<WorldApp>();
    } else if (type == LevelType.NewGuideApp) {
      mBaseApp = root.AddComponent<NewGuideApp>();
    } else if (type == LevelType.MultiDungeonsApp) {
      mBaseApp = root.AddComponent<MultiDungeonsApp>();
    } else if (type == LevelType.ChallengeApp) {
      mBaseApp = root.AddComponent<ChallengeApp>();
    }else if (type == LevelType.GuildTrialApp) {
      mBaseApp = root.AddComponent<GuildFightApp>();
    }

    // A LevelType with no branch above leaves mBaseApp null, so no controller is started and the
    // wait is skipped.
    if (mBaseApp != null) {
      mBaseApp.OnLevelLoaded(root, packet);

      //确保默认场景第一个控制器便是GameApp的控制器
      while (!mBaseApp.AppLoaded) {
        // Polls every 0.1 seconds, and the progress bar stays up until the new controller reports
        // AppLoaded.
        yield return new WaitForSeconds(0.1f);
      }
    }

    // 恢复相机远场景，看不到背景
    if (Camera.main != null) Camera.main.farClipPlane = 5000;

    GUIBridge.Instance.HideProgressBarBar();
    // Releases the guide lock taken in OnLoadLevel.
    AppBridge.Instance.GuideBridge.IsLock = false;
  }

}
