/*
 * Runs a step-by-step newbie guide over the game's UI and scene objects. InitGuideUI loads every
 * guide definition into AllGuideList; SetCurGuide filters it into two pending queues, one for app
 * guides and one for function guides, and CheckTrigger picks the current guide from them.
 * FixedUpdate polls each tick: DoUIGuide finds the guide's trigger object by name and waits out
 * any delay. It then shows either a timed hint (UnClickGuide) or a forced click (ClickGuide). A
 * forced click is replayed by OnClickTarget through a raycast, and MoveToNext records the finished
 * guide id and advances. InitGuideUI must run before SetCurGuide, or the filters scan an empty
 * list.
 */
using LitJson;
using ElvaZoEngine.Preload;
using ElvaZoEngine.Resource;
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.Net.Protocol;
using DG;
using WelbeDex.Classes.DataDesc.Serialize.Unit;
using ElvaZoEngine.Language;
using WelbeDex;
using WelbeDex.Classes.DataDesc;
using static WelbeDex.Classes.DataDesc.Serialize.Building;
using System;

public class NewGuideBridge : MonoBehaviour
{

    /// <summary>
    /// The guide being shown now; null means no guide is active, and FixedUpdate then calls
    /// ClearGuide every tick.
    /// </summary>
    private Guide mGuide;
    /// <summary>
    /// The last guide whose target was clicked; OnClickTarget compares it with mGuide to ignore a
    /// second click on the same step, and ClearGuide resets it.
    /// </summary>
    private Guide mLastGuide;
    /// <summary>
    /// Pending guides of trigger types 1, 2 and 3 (and any current guide pushed back); used only
    /// when mFunctionGuideList is empty.
    /// </summary>
    private List<Guide> mAppGuideList = new List<Guide>();
    /// <summary>
    /// Pending guides of trigger types 0 and 4; CheckTrigger gives this queue priority over
    /// mAppGuideList.
    /// </summary>
    private List<Guide> mFunctionGuideList = new List<Guide>();
    /// <summary>
    /// Every guide definition, filled once by InitGuideUI and read by SetCurGuide.
    /// </summary>
    private List<Guide> AllGuideList = new List<Guide>();

    /// <summary>
    /// The live object the current guide points at; null makes the next FixedUpdate search for it
    /// again through DoUIGuide.
    /// </summary>
    private GameObject mTriggerObj;

    public UI_NewbieGuide_Logic mNewbieGuideView;
    private UI_NewbieGuide_Logic mFreeLockView;

    /// <summary>
    /// Absolute time in milliseconds before which DoUIGuide does nothing; 0 means no delay is
    /// pending.
    /// </summary>
    private long mDelayTime;
    /// <summary>
    /// Absolute deadline in milliseconds for a timed guide; 0 means no timed guide has started.
    /// </summary>
    private long mClosedTime;

    /// <summary>
    /// While true, FixedUpdate clears the current guide on every tick instead of running it.
    /// </summary>
    public bool IsLock;

    /// <summary>
    /// Non-null while a tips window is open; FixedUpdate hides the guide view for as long as it
    /// stays set.
    /// </summary>
    private UI_NewGuideTips_Logic mNewGuideTips;

    public void InitGuideUI()
    {
        // The definitions are loaded only when the view is first created, so later calls do
        // nothing.
        if (mNewbieGuideView == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_NewbieGuide, GUIBridge.UI_Root);
            if (obj != null)
            {
                mNewbieGuideView = obj.AddComponent<UI_NewbieGuide_Logic>();
                // OpenUI followed by HideUI leaves the view created but hidden until a guide needs
                // it.
                mNewbieGuideView.OpenUI();
                mNewbieGuideView.HideUI();
            }
            AllGuideList = Guide.GuideFetcher.GetAllGuide();
        }
    }

    private void FixedUpdate()
    {
        if (Time.frameCount % 1 != 0)
        {
            return;
        }
        // Either no guide is active or the guide is locked; both cases reset all guide state
        // below.
        if (mGuide != null && !IsLock)
        {
            if (mNewGuideTips == null && !GUIBridge.Instance.IsShowWaitingBar)
            {
                if (mTriggerObj != null)
                {
                    if (mNewbieGuideView != null)
                    {
                        // A timed guide whose deadline has passed ends here, even if its trigger
                        // object is no longer shown.
                        if (mClosedTime > 0 && mClosedTime < TUtils.CurrentTimeMillis)
                        {
                            HideNewGuideUI();
                            MoveToNext();
                        }
                        else if (!mTriggerObj.activeInHierarchy)
                        {
                            // The target is hidden but still held, so the guide comes back once
                            // the target is active again.
                            mNewbieGuideView.HideUI();
                        }
                        else if (mNewbieGuideView.UpdatePosition(mTriggerObj, mGuide.Dialogue, false))
                        {
                            mNewbieGuideView.ShowUI();
                        }
                        else
                        {
                            // When the view cannot place itself on the target, the reference is
                            // dropped so the next tick finds the object again.
                            mTriggerObj = null;
                        }
                    }
                }
                else
                {
                    DoUIGuide();
                }
            }
            else
            {
                // A tips window or the waiting bar takes precedence; hiding also clears
                // mTriggerObj, so the guide restarts its search once they close.
                HideNewGuideUI();
            }
        }
        else
        {
            ClearGuide();
        }
    }

    private void DoUIGuide()
    {
        // Two passes are needed for a delayed guide. With DelayTime 500 first found at 1000,
        // mDelayTime becomes 1500 and the target is dropped. Calls before 1500 return here. A call
        // after 1500 finds the target again and goes on.
        if (TUtils.CurrentTimeMillis < mDelayTime)//等待延迟时间越过
            return;

        // A guide with no TriggerObj does nothing here and stays current.
        if (!string.IsNullOrEmpty(mGuide.TriggerObj))
        {
            mTriggerObj = GameObject.Find(mGuide.TriggerObj);
            if (mTriggerObj == null)//获取入口不存在
                return;

            // The first sighting with a positive DelayTime only starts the timer; a guide with
            // DelayTime 0 falls through to the next branch at once.
            if (mDelayTime <= 0 && mGuide.DelayTime > 0)
            {
                mDelayTime = TUtils.CurrentTimeMillis + mGuide.DelayTime;
                mTriggerObj = null;
            }
            else if (TUtils.CurrentTimeMillis > mDelayTime)
            {
                mDelayTime = 0;
                Camera cma = GUIBridge.Instance.UICamera;
                if (mTriggerObj == null)//延时后入口不存在
                {
                    return;
                }
                // A positive Duration selects the timed hint that ends by itself; otherwise the
                // player must click the target.
                if (mGuide.Duration > 0)
                {
                    UnClickGuide(cma);
                }
                else
                {
                    ClickGuide(cma);
                }
            }
        }
    }
    private void UnClickGuide(Camera camera)
    {
        // The first call starts the timer and shows the hint once; later calls only check whether
        // the deadline has passed.
        if (mClosedTime <= 0)
        {
            mClosedTime = TUtils.CurrentTimeMillis + mGuide.Duration;
            if (mNewbieGuideView == null)
            {
                GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_NewbieGuide, GUIBridge.UI_Root);
                if (obj != null)
                {
                    mNewbieGuideView = obj.AddComponent<UI_NewbieGuide_Logic>();
                }
            }
            mNewbieGuideView.UnForceGuide(mGuide, mTriggerObj, camera);
        }
        else
        {
            if (mClosedTime <= TUtils.CurrentTimeMillis)
            {
                HideNewGuideUI();
                MoveToNext();
            }
        }
    }

    /// <summary>
    /// 点击操作指引
    /// </summary>
    private void ClickGuide(Camera camera)
    {
        //点击到建筑上了
        if (mTriggerObj != null && !mTriggerObj.transform.IsChildOf(GUIBridge.UI_Root))
        {
            //建筑_151000002_1_Collider
            if (SceneBridge.Instance.BaseApp is WorldApp)
            {
                // Takes the last path segment, splits it on underscores and parses the final
                // piece. For example, a name ending "_2" gives 2, which becomes 151000002. A piece
                // that fails to parse leaves 0, which becomes 151000000.
                string[] strs = mGuide.TriggerObj.Split('/');
                strs = strs[strs.Length - 1].Split('_');
                int tmpNumber = 0;
                int.TryParse(strs[strs.Length - 1], out tmpNumber);
                if (tmpNumber < 151000000)
                {
                    tmpNumber += 151000000;
                }

                (SceneBridge.Instance.BaseApp as WorldApp).SetCameraProGress(tmpNumber);

                // Scene objects in the world app are projected through the world camera instead of
                // the UI camera passed in.
                if (GameObject.Find("World Camera"))
                {
                    camera = GameObject.Find("World Camera").GetComponent<Camera>();
                }
            }
            else
            {
                // Layer 5 is Unity's built-in UI layer; any other layer is drawn by the main
                // camera.
                if (GameObject.Find(mGuide.TriggerObj).layer != 5)
                {
                    camera = Camera.main;
                }
            }
        }
        if (mNewbieGuideView == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_NewbieGuide, GUIBridge.UI_Root);
            if (obj != null)
            {
                mNewbieGuideView = obj.AddComponent<UI_NewbieGuide_Logic>();
                mNewbieGuideView.OpenUI();
            }
        }
        // OnClickTarget is handed to the view as the callback for a click on the highlighted
        // target.
        mNewbieGuideView.ForceGuide(mGuide, camera, mTriggerObj, OnClickTarget);
        mNewbieGuideView.ShowUI();
    }

    /// <summary>
    /// 点击可触发的UI
    /// </summary>
    public void OnClickTarget(GameObject obj)
    {
        // Guards against a double click on one step. ClearGuide and ChangeGuide are the only other
        // places that move this reference.
        if (mLastGuide != mGuide)
            mLastGuide = mGuide;
        else
        {
            TLog.Error("新手引导:重复的点击!");
            return;
        }

        // The camera choice below mirrors ClickGuide, so the replayed ray matches what the player
        // saw.
        Camera tmpcamera = GUIBridge.Instance.UICamera;

        bool otherobj = false;
        string buildingname = string.Empty;


        if (mTriggerObj != null && !mTriggerObj.transform.IsChildOf(GUIBridge.UI_Root))
        {
            if (SceneBridge.Instance.BaseApp is WorldApp)
            {
                if (GameObject.Find("World Camera"))
                {
                    tmpcamera = GameObject.Find("World Camera").GetComponent<Camera>();
                }
            }
            else
            {
                tmpcamera = Camera.main;
            }
        }
        else if (SceneBridge.Instance.BaseApp is GameApp)
        {
            GameApp gameapp = SceneBridge.Instance.BaseApp as GameApp;
            // A target inside the main logic's UI is treated as a building: its hit name is later
            // passed to FocusOnBuilding.
            if (gameapp.MainLogic != null && mTriggerObj != null && mTriggerObj.transform.IsChildOf(gameapp.MainLogic.UIName.transform))
            {
                tmpcamera = Camera.main;
                otherobj = true;
            }
        }

        // RaycastAll returns hits in no guaranteed order, so the first hit that qualifies in the
        // loop wins.
        RaycastHit[] hits = Physics.RaycastAll(tmpcamera.ScreenPointToRay(Input.mousePosition));
        RaycastHit hit;
        UIEventListener TUIeventlist = null;
        for (int i = 0; i < hits.Length; ++i)
        {
            hit = hits[i];
            UIEventListener findlinsterer = hit.collider.gameObject.GetComponent<UIEventListener>();
            // Only colliders with a click handler count as UI targets, and objects tagged UItask
            // are skipped.
            if (hit.collider.gameObject.tag != "UItask" && findlinsterer != null && findlinsterer.onClick != null)
            {
                TLog.Warning("本次可以触发点击的物体 " + hit.collider.name + "      TriggerUI = " + mGuide.TriggerObj);
                //这个判断为了避免在宝箱界面点击宝箱的collider被检测到
                if (hit.collider.GetComponent<BoxCollider>().size.y > 1000 && SceneBridge.Instance.BaseApp is GameApp && !GUIBridge.Instance.IsChestChildren(hit.collider.transform))
                {
                    continue;
                }
                // Both the collider's name and its parent's name must appear in the guide's
                // TriggerObj path, so that same-named objects under other parents are not picked.
                if (mGuide.TriggerObj.Contains(hit.collider.name) && mGuide.TriggerObj.Contains(hit.collider.transform.parent.name))
                {
                    TUIeventlist = findlinsterer;
                    break;
                }
            }
            else if (tmpcamera.tag == "MainCamera")
            {
                if (otherobj == true)
                {
                    buildingname = hit.collider.name;
                    break;
                }
                if (SceneBridge.Instance.BaseApp is NewGuideApp)
                {
                    (SceneBridge.Instance.BaseApp as NewGuideApp).OnHeroMove(hit);
                    break;
                }
                else if (GameCamera.Instance != null && GameCamera.Instance.OnClick != null)
                {
                    int layer = hit.collider.gameObject.layer;
                    if (layer == 10)// 战斗地形碰撞检测
                    {
                        GameCamera.Instance.OnClick(hit);
                        break;
                    }
                    else if (layer == 11)//可放置英雄地块
                    {
                        GameCamera.Instance.OnClick(hit);
                        break;
                    }
                }
            }
        }

        // Hiding before advancing lets the next guide start from a clean search on the next tick.
        HideNewGuideUI();

        // The matched listener is called inside MoveToNext after the next guide is already chosen,
        // so the original click handler runs against the new guide state.
        MoveToNext(TUIeventlist, otherobj, buildingname);
    }

    private void MoveToNext(UIEventListener listener = null, bool isbuilding = false, string bname = "")
    {
        // Resets the timing state so the next guide starts fresh.
        mClosedTime = 0;
        mDelayTime = 0;
        mTriggerObj = null;

        // A completed id is added to the saved list and synced to the server only once;
        // SetCurGuide and later filters skip ids already in that list.
        if (mGuide != null && mGuide.IsSendToSever)
        {
            List<int> gidList = PlayerPrefsBridge.Instance.OffshootGuideList;
            if (!gidList.Contains(mGuide.Gid))
            {
                gidList.Add(mGuide.Gid);
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SyncGuide(mGuide.Gid));
            }
        }

        CheckTrigger();

        if (listener != null)
        {
            // Replays the player's click on the real button, since the guide view intercepted it.
            listener.onClick(listener.gameObject);
        }

        // This flag is set only in OnClickTarget's GameApp branch, so the cast there matches the
        // running app.
        if (isbuilding)
            (SceneBridge.Instance.BaseApp as GameApp).FocusOnBuilding(bname, null);
    }

    /// <summary>
    /// Hides the view but keeps mGuide, so the same guide is searched for again on the next
    /// FixedUpdate.
    /// </summary>
    public void HideNewGuideUI()
    {
        mDelayTime = 0;
        mTriggerObj = null;
        if (mNewbieGuideView != null && mNewbieGuideView.gameObject.activeSelf)
        {
            mNewbieGuideView.HideUI();
        }
    }

    public int CurGuideIdx
    {
        get
        {
            // Returns 0 when no guide is active.
            return mGuide == null ? 0 : mGuide.Idx;
        }
    }

    public void ClearGuide()
    {
        mLastGuide = null;
        mGuide = null;
        HideNewGuideUI();
    }

    /// <summary>
    /// 设置秘宝/布阵引导
    /// </summary>
    /// <param name="isBuilding"></param>
    /// <param name="function"></param>
    public void OnFreeLock(bool isBuilding, GameApp.LobbyFunction function)
    {
        // Each call opens a new view instance, which is kept in mFreeLockView, separate from
        // mNewbieGuideView.
        GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_NewbieGuide, GUIBridge.UI_Root);
        if (obj != null)
        {
            mFreeLockView = obj.AddComponent<UI_NewbieGuide_Logic>();
            mFreeLockView.OpenUI();
            mFreeLockView.FreeBuildingLock(isBuilding, function, _FreeLockCallBack);
        }
        else
            LogListener.LogError(GUIBridge.UI_NewbieGuide + "未加载到!");
    }

    /// <summary>
    /// Passed to the tips window to choose which tip it shows.
    /// </summary>
    public enum NewGuideTipsType
    {
        None = 0,
        EnterDungeons = 1,          // 第一关进去出引导从进入副本
        EnterBattle = 2,            // 第一关因为进去后无引导可直接进入战斗
        StartFight = 3,             // 前往战斗
        ToggleEvent = 4,            // 进入副本后，出现切换小伙伴和切换敌人的引导tips
        ChooseEvent = 5,            // 职业选择事件，（卡牌事件和毒液陷阱事件）
        GetTreasurePiece = 6,       // 出现精灵碎片引导tips。
        ShootBatEvent = 7,          // 射蝙蝠
        CardEvent = 8,              // 卡牌
        LurKerTrapEvent = 9,        // 穿过雾气后出现
        FrozenTrapEvent = 10,       // 寒冰之力事件
    }

    /// <summary>
    /// 回调秘宝／布阵
    /// </summary>
    /// <param name="idx"></param>
    private void _FreeLockCallBack(int idx)
    {
        // The explicit cast throws if the fetched goods is not a Heirloom, while a null result
        // stays null and reaches the error branch.
        Heirloom heirloom = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(idx);
        if (heirloom != null)
            SetCurGuide(Guide.TriggerType.TriggerOpen_1, heirloom.Idx, string.Empty);
        else
            LogListener.LogError("秘宝有误 heirloomIdx = " + idx);

        if (mFreeLockView != null)
        {
            mFreeLockView.ClosedUI(0);
            mFreeLockView = null;
        }
    }

    /// <summary>
    /// 打开引导Tips
    /// </summary>
    public void OpenNewGuideTips(NewGuideTipsType type)
    {
        // Only one tips window may exist at a time; a second request is logged and ignored.
        if (mNewGuideTips == null)
        {
            GameObject newGuideTipsObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_NewGuideTips, GUIBridge.UI_Root);
            if (newGuideTipsObj != null)
            {
                mNewGuideTips = newGuideTipsObj.AddComponent<UI_NewGuideTips_Logic>();
                mNewGuideTips.OpenUI(type, CloseNewGuideTips);
            }
        }
        else
            LogListener.LogError("已存在UI_NewGuideTips");
    }

    /// <summary>
    /// 关闭引导Tips
    /// </summary>
    /// <param name="btn"></param>
    private void CloseNewGuideTips(GameObject btn)
    {
        // Restores the default game speed before the window closes.
        AppBridge.Instance.SetGameSpeed(BattleData.DEFAULT_SPEED);

        if (mNewGuideTips != null)
        {
            mNewGuideTips.ClosedUI(0);
            // Clearing the reference lets FixedUpdate resume the guide on its next tick.
            mNewGuideTips = null;
        }
    }

    /// <summary>
    /// 设置当前会触发的引导
    /// </summary>
    /// <param name="type">引导类型</param>
    /// <param name="coff">引导系数</param>
    /// <param name="uiname">UI界面名称标志</param>
    public void SetCurGuide(Guide.TriggerType type, int coff, string uiname = "")
    {
        // Guides whose id is already in this saved list are excluded in every case below.
        List<int> gidList = PlayerPrefsBridge.Instance.OffshootGuideList;
        switch (type)
        {
            // Rebuilds the app queue from guides whose coefficient equals coff, and empties the
            // function queue.
            case Guide.TriggerType.TriggerOpen_1:
            {
                mAppGuideList.Clear();
                mFunctionGuideList.Clear();
                for (int i = 0; i < AllGuideList.Count; i++)
                {
                    if (AllGuideList[i].TType == type && !gidList.Contains(AllGuideList[i].Gid) && AllGuideList[i].Coefficient == coff)
                    {
                        if (IsAddable(mAppGuideList, AllGuideList[i].Idx))
                        {
                            mAppGuideList.Add(AllGuideList[i]);
                        }
                    }
                }

            }
                break;
            // Ignores coff and accepts a coefficient equal to any of three chapter indexes. With
            // main chapter 3, for example, guides with coefficient 3 qualify.
            case Guide.TriggerType.TriggerComplete_2:
            {
                mAppGuideList.Clear();
                mFunctionGuideList.Clear();
                for (int i = 0; i < AllGuideList.Count; i++)
                {
                    if (AllGuideList[i].TType == type && !gidList.Contains(AllGuideList[i].Gid))
                    {
                        if (AllGuideList[i].Coefficient == PlayerPrefsBridge.Instance.MainChapterIdx
                        || AllGuideList[i].Coefficient == PlayerPrefsBridge.Instance.ChallengeChapterIdx
                        || AllGuideList[i].Coefficient == PlayerPrefsBridge.Instance.TreasureChapterIdx)
                        {
                            if (IsAddable(mAppGuideList, AllGuideList[i].Idx))
                            {
                                mAppGuideList.Add(AllGuideList[i]);
                            }
                        }
                    }
                }
            }
                break;
            case Guide.TriggerType.TriggerComplete_3:
            {
                mAppGuideList.Clear();
                mFunctionGuideList.Clear();
                for (int i = 0; i < AllGuideList.Count; i++)
                {
                    if (AllGuideList[i].TType == type && !gidList.Contains(AllGuideList[i].Gid) && AllGuideList[i].Coefficient == coff)
                    {
                        if (IsAddable(mAppGuideList, AllGuideList[i].Idx))
                        {
                            mAppGuideList.Add(AllGuideList[i]);
                        }
                    }
                }
            }
                break;
            // Rebuilds only the function queue and leaves the app queue as it was.
            case Guide.TriggerType.TriggerComplete_4:
            {
                mFunctionGuideList.Clear();
                for (int i = 0; i < AllGuideList.Count; i++)
                {
                    if (AllGuideList[i].TType == type && !gidList.Contains(AllGuideList[i].Gid))
                    {
                        if (AllGuideList[i].Coefficient == coff)
                        {
                            if (IsAddable(mFunctionGuideList, AllGuideList[i].Idx))
                            {
                                mFunctionGuideList.Add(AllGuideList[i]);
                            }
                        }
                    }
                }
            }
            break;
            // Appends without clearing. It accepts guides whose coefficient is at or below the
            // main chapter index and whose TriggerObj contains uiname.
            case Guide.TriggerType.TriggerComplete_0:
            {
                for (int i = 0; i < AllGuideList.Count; i++)
                {
                    if (AllGuideList[i].TType == type && !gidList.Contains(AllGuideList[i].Gid) && AllGuideList[i].Coefficient <= PlayerPrefsBridge.Instance.MainChapterIdx && AllGuideList[i].TriggerObj.Contains(uiname))
                    {
                        if (IsAddable(mFunctionGuideList, AllGuideList[i].Idx))
                        {
                            mFunctionGuideList.Add(AllGuideList[i]);
                        }
                    }
                }
            }
                break;
            default:
                TLog.Error("未知引导类型 ", "type :",type);
                return;
        }

        // Starts a guide only when none is running; otherwise the queues just wait for
        // CheckTrigger.
        if (mGuide == null)//当没有正在进行的引导时，查找新引导;
        {
            CheckTrigger();
        }
        else if (mFunctionGuideList != null && mFunctionGuideList.Count > 0 && mGuide.TType != Guide.TriggerType.TriggerComplete_0
            && mGuide.TType != Guide.TriggerType.TriggerComplete_4)//当前有进行的引导，且有其他更新或相同类型更新的引导
        {
            // A function guide takes over from a running app guide; the app guide goes back to its
            // queue unless its id is already complete.
            if (!gidList.Contains(mGuide.Gid))
            {
                mAppGuideList.Add(mGuide);
            }
            ClearGuide();
            CheckTrigger();
        }
        else if (type == Guide.TriggerType.TriggerComplete_0 && mGuide.TType != Guide.TriggerType.TriggerComplete_0
            && mGuide.TType != Guide.TriggerType.TriggerComplete_4)//当前有进行的引导，且有其他app引导更新，清除当前所有引导
        {
            if (!gidList.Contains(mGuide.Gid))
            {
                mAppGuideList.Add(mGuide);
            }
            ClearGuide();
        }
    }

    /// <summary>
    /// 判断当前所有引导数据中有无需要引导
    /// </summary>
    /// <returns></returns>
    public bool IsInAppGuide()
    {
        // A running guide of trigger type 1, 2 or 3, or any pending app guide, counts as an app
        // guide.
        if (mGuide != null)
        {
            if (mGuide.TType == Guide.TriggerType.TriggerOpen_1
            || mGuide.TType == Guide.TriggerType.TriggerComplete_2
            || mGuide.TType == Guide.TriggerType.TriggerComplete_3)
            {
                return true;
            }
        }

        if (mAppGuideList != null && mAppGuideList.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// 判断列表是否添加该引导
    /// </summary>
    private bool IsAddable(List<Guide> list, int idx)
    {
        // Rejects the guide that is already current and any Idx already in the list, so a queue
        // never holds the same Idx twice through this path.
        if (mGuide != null && mGuide.Idx == idx)
        {
            return false;
        }
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Idx == idx)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 检查下一个引导
    /// </summary>
    private void CheckTrigger()
    {
        List<Guide> list = new List<Guide>();
        List<int> gidList = PlayerPrefsBridge.Instance.OffshootGuideList;
        // Works on the queue field itself, so the guide taken below is consumed from that queue.
        if (mFunctionGuideList != null && mFunctionGuideList.Count > 0)
        {
            list = mFunctionGuideList;
        }
        else
        {
            list = mAppGuideList;
        }
        if (list != null && list.Count > 0)
        {
            // Ascending Idx order makes the lowest Idx the default next guide.
            list.Sort(SortByIdx);
            // A NextIdx link overrides queue order. With NextIdx 1002 and queue [1001, 1002], 1002
            // is taken and 1001 stays queued.
            if (mGuide != null && mGuide.NextIdx > 0 && mGuide.NextIdx != list[0].Idx)
            {
                bool flag = false;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Idx == mGuide.NextIdx)
                    {
                        mGuide = list[i];
                        list.Remove(mGuide);

                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    TLog.Trace("引导配置有错，检查TriggerType");
                    int nextidx = mGuide.NextIdx;
                    // If the linked guide is not queued, a fresh copy is fetched; a null result
                    // leaves no current guide.
                    mGuide = Guide.GuideFetcher.GetGuideCopy(nextidx);
                    if (mGuide == null)
                    {
                        TLog.Trace("引导配置有错，检查引导ID", "NextIdx: ", nextidx);
                    }
                }
            }
            else
            {
                mGuide = list[0];
                list.Remove(mGuide);
            }
        }
        else if (mGuide != null && mGuide.NextIdx > 0)//上一个Guide还有下一条
        {
            int nextidx = mGuide.NextIdx;
            mGuide = Guide.GuideFetcher.GetGuideCopy(nextidx);
            if (mGuide == null)
            {
                TLog.Trace("引导配置有错，检查引导ID", "NextIdx: ", nextidx);
            }
        }
        else
        {
            ClearGuide();
        }

    }

    /// <summary>
    /// 修改当前引导
    /// </summary>
    /// <param name="guideidx">引导gui</param>
    public void ChangeGuide(int guideidx)
    {
        // Jumping to the guide that is already current does nothing.
        if (mGuide == null || mGuide.Idx != guideidx)//当前引导存在时并不是要跳转的引导;
        {
            if (mGuide != null)//先加入引导
            {
                // The interrupted guide is requeued by its trigger type so it can resume later.
                if (mGuide.TType == Guide.TriggerType.TriggerComplete_0 || mGuide.TType == Guide.TriggerType.TriggerComplete_4)
                {
                    mFunctionGuideList.Add(mGuide);
                }
                else
                {
                    mAppGuideList.Add(mGuide);
                }
            }
            // A failed lookup leaves mGuide null, and FixedUpdate then clears the guide.
            mGuide = Guide.GuideFetcher.GetGuideCopy(guideidx);
            if (mGuide == null)
            {
                TLog.Trace("查找引导失败,引导配置有错，检查引导ID", "guideidx: ", guideidx);
            }
            // The first queued copy of the target Idx is removed so the same guide is not picked
            // again afterwards.
            if (mAppGuideList != null && mAppGuideList.Count > 0)
            {
                for (int i = 0; i < mAppGuideList.Count; i++)
                {
                    if (mAppGuideList[i].Idx == guideidx)
                    {
                        mAppGuideList.Remove(mAppGuideList[i]);
                        break;
                    }
                }
            }
            if (mFunctionGuideList != null && mFunctionGuideList.Count > 0)
            {
                for (int i = 0; i < mFunctionGuideList.Count; i++)
                {
                    if (mFunctionGuideList[i].Idx == guideidx)
                    {
                        mFunctionGuideList.Remove(mFunctionGuideList[i]);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 界面关闭后触发的方法用于检查引导记录
    /// </summary>
    /// <param name="uiname">关闭的界面名</param>
    public void OnCloseFunction(Guide.TriggerType type, int coff, string uiname = "")
    {
        bool needcheck = true;
        if (mFunctionGuideList != null && mFunctionGuideList.Count > 0)
        {
            switch (type)
            {
                // The index moves on only when nothing was removed, because Remove shifts the
                // later items down into slot i.
                case Guide.TriggerType.TriggerComplete_0://只有一个对应的引导
                    for (int i = 0; i < mFunctionGuideList.Count;)
                    {
                        if (mFunctionGuideList[i].TType == type && mFunctionGuideList[i].TriggerObj.Contains(uiname))
                        {
                            mFunctionGuideList.Remove(mFunctionGuideList[i]);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    break;
                case Guide.TriggerType.TriggerComplete_4://有多个对应的引导
                    for (int i = 0; i < mFunctionGuideList.Count;)
                    {
                        if (mFunctionGuideList[i].TType == type && mFunctionGuideList[i].Coefficient == coff)
                        {
                            mFunctionGuideList.Remove(mFunctionGuideList[i]);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    break;
                // Any other trigger type empties the whole function queue.
                default:
                    mFunctionGuideList.Clear();
                    break;
            }
        }

        if (type == Guide.TriggerType.TriggerComplete_0)
        {
            // A running guide that belongs to another interface is kept, and no new guide is
            // picked.
            if (mGuide != null && !mGuide.TriggerObj.Contains(uiname))
            {
                needcheck = false;
            }
            else
            {
                ClearGuide();
            }
        }
        else if (type == Guide.TriggerType.TriggerComplete_4)
        {
            // Same rule as above, matched by coefficient instead of interface name.
            if (mGuide != null && mGuide.Coefficient != coff)
            {
                needcheck = false;
            }
            else
            {
                ClearGuide();
            }

        }

        // For other trigger types the current guide is not cleared first, so CheckTrigger may
        // replace it with the queue head or its NextIdx, or clear it.
        if (needcheck)
        {
            CheckTrigger();
        }
    }

    /// <summary>
    /// Drops both queues and the current guide together.
    /// </summary>
    public void OnCloseApp()
    {
        mFunctionGuideList.Clear();
        mAppGuideList.Clear();
        ClearGuide();
    }

    /// <summary>
    /// Ascending comparison by Idx, used by CheckTrigger to order the queue; equal Idx values
    /// compare as 0.
    /// </summary>
    private int SortByIdx(Guide g1, Guide g2)
    {
        if (g1.Idx < g2.Idx)
        {
            return -1;
        }
        if (g1.Idx > g2.Idx)
        {
            return 1;
        }
        return 0;
    }
}
