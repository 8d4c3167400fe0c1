/*
 * Runs the frozen-trap tap minigame for a dungeon event. Beging locks the camera, disables the
 * player collider and opens a dialogue whose callback starts a coroutine. The coroutine zooms in,
 * adds an ice effect and opens the minigame UI in the tutorial state. Tapping the tutorial
 * snowflake calls StartGame, which loads its settings from the chapter's IceEventFoster. Doing
 * then advances a millisecond clock, spawns snowflakes and ends the game on timeout, while taps
 * add combo-weighted points toward IceValue. SettlementFrozenTrap reports the result, and End
 * restores the camera and UI, commits the event and destroys the ground.
 */
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Drama;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.EnumSpace;
using System.Collections.Generic;

public class MultiFrozenEventBehaviour : EventBehaviour
{

    //待机动画用时啊
    public const float WalkTime = 0.48f;

    /// <summary>
    /// How many units above the player the exclamation effect appears.
    /// </summary>
    public const int SpriteHeight = 3;

    //冰事件界面逻辑
    private UI_FrozenTrapEvent_Logic mFrozenTrapEventView;

    //冰事件builder
    private IceEventFoster mFoster;

    /// <summary>
    /// Number of snowflakes to spawn in one game, taken from the foster's IceCount.
    /// </summary>
    private int mIceCount;

    private int mBornIceCount;

    /// <summary>
    /// Game clock in milliseconds. StartGame sets it to 0 and Doing advances it by frame time.
    /// </summary>
    private long mCurrtGameTime;

    private long mStartTime;

    private long mDuration;

    /// <summary>
    /// Milliseconds between snowflake spawns.
    /// </summary>
    private long mSpacingTime;

    /// <summary>
    /// Clock time from which the next snowflake may spawn.
    /// </summary>
    private long mBornTime;

    //连击无效时间 2s后连击清零
    private long InvalidTime = 2000;

    /// <summary>
    /// Clock time of the last scoring tap. Together with InvalidTime it decides whether a tap
    /// continues a combo.
    /// </summary>
    private long mLastClickTime;

    /// <summary>
    /// Points earned so far; the game is won once this reaches IceValue.
    /// </summary>
    private int mClearCount;

    //冰的血量 = 点击次数
    private int IceValue;

    //冰的生命时间 / s
    private float IceLifeTime = 10f;

    private GameState mGameState;

    /// <summary>
    /// Current combo length; it is 0 for the first tap after a gap.
    /// </summary>
    private int mDoublehit;

    //冰块特效
    private GameObject mIceCube;

    private bool mIfEncounterFrozenTrap;

    private GameObject mMainCameraObj;

    protected override void Awake()
    {
        mIfEncounterFrozenTrap = false;
    }

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);

        int mChapterId = PlayerPrefsBridge.Instance.MainChapterIdx;
        EventFoster foster = EventFoster.EventFosterFetcher.GetEventFosterByChapterId(EventFoster.EType.FrozenTrap, mChapterId);
        // A null foster casts to null and makes End run at once, which commits and tears down the
        // event before it starts.
        mFoster = (IceEventFoster)foster;
        if (mFoster == null)
        {
            End();
        }
    }

    public override void Visible()
    {
        mEvent.State = BaseEvent.EState.Visible;
    }

    public override bool Beging()
    {
        mMainCameraObj = Camera.main.gameObject;
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Battle, 0x77, S2C_TrapEvent);

        mEvent.State = BaseEvent.EState.Begin;
        (mBaseApp as MultiDungeonsApp).DungeonsCamera.ForbitTap = true;
        (mBaseApp as MultiDungeonsApp).DungeonsCamera.IfForbitGestureControl = true;

        // The player's collider stays off for the whole event, and End turns it back on.
        Collider collider = ((mBaseApp as MultiDungeonsApp).Controller).GetComponent<Collider>();
        collider.enabled = false;
        GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, ActiveFrozenTrap, false, false);

        return true;
    }

    private void ActiveFrozenTrap(GameObject btn)
    {
        // Waits WalkTime (0.48 s) before starting. Invoke binds by method name, so renaming
        // StartActiveForzenTrap silently breaks this call.
        Invoke("StartActiveForzenTrap", WalkTime);
    }

    private void StartActiveForzenTrap()
    {
        GameObject gameObject = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AdventureTips, GUIBridge.UI_Root);
		if(gameObject!=null)
		{
            (mBaseApp as MultiDungeonsApp).MultiDungeonsView.HideUI(false);
            UI_AdventureTips_Logic listener = gameObject.AddComponent<UI_AdventureTips_Logic>();
            listener.OpenUI();
            listener.ShowPreEventTips(mEvent, null);
            // The coroutine only starts if the tips UI opened.
            StartCoroutine(_ActiveFrozenTrap());
        }
    }

    IEnumerator _ActiveFrozenTrap()
    {
        // 关闭各项关卡UI
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
        (mBaseApp as MultiDungeonsApp).MultiDungeonsView.HideUI(false);

        yield return new WaitForSeconds(1.3f);

        // 聚焦冰事件主角
        (mBaseApp as MultiDungeonsApp).DungeonsCamera.PreDistance = (mBaseApp as MultiDungeonsApp).DungeonsCamera.Distance;
        // Zooms to 70% of the initial distance; for example, 10 becomes 7.
        float forcusDistance = (mBaseApp as MultiDungeonsApp).DungeonsCamera.InitialDistance * 0.7f;
        (mBaseApp as MultiDungeonsApp).DungeonsCamera.FocusObject((mBaseApp as MultiDungeonsApp).Controller.transform.position, forcusDistance);

        GameObject fx_exclamation = GUIBridge.Instance.CreatEffect("Fx_exclamation_small");
        if (fx_exclamation != null)
        {
            fx_exclamation.transform.parent = mEvent.Ground.transform;
            fx_exclamation.transform.position = (mBaseApp as MultiDungeonsApp).Controller.transform.position + Vector3.up * SpriteHeight;
            // The 0.5 s pause happens only when the exclamation effect was created.
            yield return new WaitForSeconds(0.5f);
            Destroy(fx_exclamation);
        }
        // 步骤一：游戏玩法
        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_FrozenTrapEvent, GUIBridge.UI_Root);
        if (go != null)
        { //初始化公用UI
            mFrozenTrapEventView = go.AddComponent<UI_FrozenTrapEvent_Logic>();
            mFrozenTrapEventView.OpenUI(_OnClickIce, _OnClickBG);

            // An existing ice cube effect is reused: it is moved to the player and reactivated.
            if (mIceCube == null)
            {
                mIceCube = GUIBridge.Instance.CreatEffect("Fx_ice_box_small");
                if (mIceCube != null)
                {
                    mIceCube.transform.parent = mEvent.Ground.transform;
                    mIceCube.transform.position = (mBaseApp as MultiDungeonsApp).Controller.transform.position;
                }
                else
                {
                    LogListener.LogError("生成冰块特效失败！Fx_ice_box_small");
                }
            }
            else
            {
                mIceCube.transform.position = (mBaseApp as MultiDungeonsApp).Controller.transform.position;
                mIceCube.SetActive(true);
            }
            mClearCount = 0;
            mDoublehit = 0;
            // Course is the tutorial state: taps are accepted, but the first one starts the real
            // game instead of scoring.
            mGameState = GameState.Course;
        }
    }

    //步骤二：正式游戏
    private void StartGame(GameObject btn)
    {
        mFrozenTrapEventView.CloseGameCourse();

        mDuration = mFoster.DurationTime;
        IceValue = mFoster.IceValue;
        mIceCount = mFoster.IceCount;
        //切换游戏状态 开始游戏
        mGameState = GameState.Started;
        mBornIceCount = 0;
        // IceCount must not be zero. This is integer division; for example, 10000 ms over 8 ice
        // gives 1250 ms.
        mSpacingTime = mDuration / mIceCount;
        mCurrtGameTime = 0;
        // The clock restarts at 0, and since mBornTime equals the start, the first snowflake is
        // due on the next frame.
        mStartTime = mCurrtGameTime;
        mBornTime = mStartTime;
    }

    public override void Doing()
    {
        if (mGameState == GameState.Started)
        {                
            // Frame time becomes whole milliseconds with the fraction truncated; for example,
            // 0.0166 s adds 16.
            mCurrtGameTime += (long)(Time.deltaTime * 1000);

            string time = GUIBridge.ConvertToTimeString(mStartTime + mDuration, mCurrtGameTime, false, GUIBridge.TimeFormat.HHMMSS);
            mFrozenTrapEventView.UpdateCountDown(time);

            //生成1个冰块
            if (mBornTime <= mCurrtGameTime && mBornIceCount < mIceCount)
            {
                Vector3 newPos = mFrozenTrapEventView.GetRandomSnowflakePos();
                mFrozenTrapEventView.CreateSnowflake(UI_TrapSnowflake_Logic.GameState.Lively, IceLifeTime, newPos);
                mBornIceCount++;
                mBornTime = mCurrtGameTime + mSpacingTime;
            }
            //游戏结束判断
            if (mStartTime + mDuration < mCurrtGameTime)
            {
                mGameState = GameState.End;
                OnGameOver();
            }
        }
    }

    private void _OnClickIce(GameObject btn)
    {
        // Taps are handled in the Course and Started states and ignored in None and End.
        if (mGameState == GameState.End || mGameState == GameState.None)
        {
            return;
        }

        UI_TrapSnowflake_Logic snowflakeLogic = btn.GetComponent<UI_TrapSnowflake_Logic>();
        if (snowflakeLogic == null)
        {
            // The tapped object may be a child of the snowflake, so the component is also searched
            // for in its parents.
            snowflakeLogic = NGUITools.FindInParents<UI_TrapSnowflake_Logic>(btn);
        }

        // During the tutorial the tap callback is StartGame and scores nothing; afterwards it is
        // UpdateGameProgress with a fly-trail animation.
        if (mFrozenTrapEventView.GameCourceState)
        {
            //游戏教程不加分 & 游戏开始
            snowflakeLogic.ClickSnowflake(mFrozenTrapEventView.FailIcon.transform.position, StartGame, UI_TrapSnowflake_Logic.ClickSnowAnim.NoAnim);
        }
        else
        {
            //正式游戏加分
            snowflakeLogic.ClickSnowflake(mFrozenTrapEventView.FailIcon.transform.position, UpdateGameProgress, UI_TrapSnowflake_Logic.ClickSnowAnim.FlyTrail);
        }
    }

    private void UpdateGameProgress(GameObject btn)
    {
        int speed = 0;

        // A tap more than InvalidTime (2000 ms) after the last scoring tap resets the combo and
        // scores 1.
        if (mCurrtGameTime - mLastClickTime > InvalidTime)
        {
            speed = 1;
            mDoublehit = 0;
            mFrozenTrapEventView.HideDoubleTimesClick();
        }
        else 
        {
            speed = 1;
            mDoublehit++;

            // DoubleHit rows are [combo threshold, points]. A combo at or past the last threshold
            // uses the last row. Otherwise the scan takes the row before the first threshold above
            // the combo, so the first row also covers smaller combos. With rows
            // [0,1],[5,2],[10,3], combo 7 stops at index 2 (7 < 10) and scores 2, while combo 12
            // scores 3.
            int length = mFoster.DoubleHit.GetLength(0);
            if(mDoublehit >= mFoster.DoubleHit[length-1][0])
            {
                speed = mFoster.DoubleHit[length - 1][1];
            }
            else
            {
                for(int i = 1; i < length; i ++)
                {
                    if (mDoublehit < mFoster.DoubleHit[i][0])
                    {
                        speed = mFoster.DoubleHit[i - 1][1];
                        break;
                    }
                }
            }

            mFrozenTrapEventView.AddDoubleTimesClick(mDoublehit);
        }
        //增加过关进度
        mClearCount += speed;
        // The progress bar counts down from 1 to 0; for example, 3 points out of an IceValue of 12
        // gives 0.75.
        float progress = 1 - (float)mClearCount/ IceValue;
        mFrozenTrapEventView.UpdateGameProgress(progress);

        // Only scoring taps update this, so the combo window is measured between scoring taps.
        mLastClickTime = mCurrtGameTime;

        //游戏结束判断 
        if (mClearCount >= IceValue)
        {
            mGameState = GameState.End;
            OnGameOver();
        }
    }

    private void _OnClickBG(GameObject btn)
    {
        // Tapping the background during play breaks the combo. Because mLastClickTime becomes 0,
        // the next tap counts as combo 1 if the clock is at most 2000 ms, and resets the combo
        // otherwise.
        if (mGameState == GameState.Started)
        {
            mDoublehit = 0;
            mLastClickTime = 0;
            mFrozenTrapEventView.HideDoubleTimesClick();
        }
    }

    private void OnGameOver()
    {
        // A win means mClearCount reached IceValue, whether this runs from a tap or on timeout.
        if (mClearCount < IceValue)
        {
            SettlementFrozenTrap(false);
        }
        else
        {
            SettlementFrozenTrap(true);
        }
    }

    private void CloseUI()
    {
        mFrozenTrapEventView.ClosedUI(0.0f);
    }

    public override void CheckRange(Vector3 playerPos)
    {
    }

    public void S2C_TrapEvent(System.IO.BinaryReader ios)
    {
        MultiDungeonsTrapEvent trapEvent = ProtocolBridge.Instance.MultiDungeonsTrapEvent(ios);
    }

    private void PreEnd()
    {
        End();
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.OpenDialogueUI(mEvent.DialogIdx , null, false ,false);
    }
    private void ResetGameSpeed()
    {
        AppBridge.Instance.SetGameSpeed(BattleData.DEFAULT_SPEED);
    }

    //结算冰雪奇缘
    public void SettlementFrozenTrap(bool qteSuccess)
    {
        mIfEncounterFrozenTrap = false;
        if (mIceCube != null)
        {
            mIceCube.SetActive(false);
        }

        // Speed drops to HYPERSLOW_SPEED for the explosion, and ResetGameSpeed restores the
        // default 0.3 s later.
        AppBridge.Instance.SetGameSpeed(BattleData.HYPERSLOW_SPEED);

        (mBaseApp as MultiDungeonsApp).DungeonsCamera.IfReleaseCameraControl = false;
        (mBaseApp as MultiDungeonsApp).DungeonsCamera.ResetCamera(false, (mBaseApp as MultiDungeonsApp).DungeonsCamera.PreDistance); 
        GameObject fx_ice_explosion = GUIBridge.Instance.CreatEffect("Fx_ice_explosion_small");
        if (fx_ice_explosion != null)
        {
            fx_ice_explosion.transform.parent = mEvent.Ground.transform;
            fx_ice_explosion.transform.position = (mBaseApp as MultiDungeonsApp).Controller.transform.position;
            // The explosion effect is destroyed after 3 seconds.
            Destroy(fx_ice_explosion , 3.0f);
        }

        if (qteSuccess)
        {
            (mBaseApp as MultiDungeonsApp).Controller.PlayerSprite.AnimationPlay(Hero.AnimationName.Fly, Hero.AnimationName.Idle, false);
            mFrozenTrapEventView.ShowQteResultTips(UI_FrozenTrapEvent_Logic.QTEGameResule.Win);
        }
        else
        {
            (mBaseApp as MultiDungeonsApp).Controller.PlayerSprite.AnimationPlay(Hero.AnimationName.Frozen, Hero.AnimationName.Idle, true);
            mFrozenTrapEventView.ShowQteResultTips(UI_FrozenTrapEvent_Logic.QTEGameResule.Fail);
            // A loss costs vigor equal to the event's Coefficient, truncated to int and shown as a
            // negative change.
            int value = -(int)mEvent.Coefficient;
            GUIBridge.Instance.TopController.MyVeiw.RefreshVigorValue(value,(mBaseApp as MultiDungeonsApp).Controller.transform.position, false);
        }

        // The result is sent for both win and loss, before the delayed teardown.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsTrapEvent(qteSuccess));

        // After 1.5 s, PreEnd calls End and then opens the event's DialogIdx dialogue. Both Invoke
        // calls here bind by string name.
        Invoke("PreEnd", 1.5f);
        Invoke("ResetGameSpeed", 0.3f);
    }

    public override void End()
    {
        // Teardown order: remove the ice effect, restore the camera flags and player collider,
        // close the minigame UI, show the dungeon UI, commit the event, drop it from the app's
        // cache, then destroy the ground.
        if (mIceCube != null)
        {
            Destroy(mIceCube);
            mIceCube = null;
        }
        MultiDungeonsApp MultiDungeonsApp = (mBaseApp as MultiDungeonsApp);
        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;
        Collider collider = (MultiDungeonsApp.Controller).GetComponent<Collider>();
        collider.enabled = true;

        if (mFrozenTrapEventView != null)
        {
            mFrozenTrapEventView.ClosedUI(0f);
            mFrozenTrapEventView = null;
        }
        MultiDungeonsApp.MultiDungeonsView.ShowUI(false);

        MultiDungeonsApp.CommitEventOver(base.Event.Idx);
        MultiDungeonsApp.RemoveEventBehaviour(base.Id);

        Destroy();
    }

    public override void Destroy()
    {
        // Closing the minigame UI here as well lets OnDestroy clean it up even when End never ran.
        // The ground's BoxCollider is disabled before the ground is destroyed.
        if (mFrozenTrapEventView != null)
        {
            mFrozenTrapEventView.ClosedUI(0f);
            mFrozenTrapEventView = null;
        }
        BoxCollider boxColliderAgent = mEvent.Ground.GetComponent<BoxCollider>();
        if (boxColliderAgent != null)
        {
            boxColliderAgent.enabled = false;
        }
        Destroy(mEvent.Ground);
    }

    private void OnDestroy()
    {
        Destroy();
    }

    /// <summary>
    /// States go Course (tutorial), then Started, then End; None is the field's default before the
    /// minigame UI opens.
    /// </summary>
    private enum GameState
    {
        None = 0,
        Started = 1,
        End = 2,
        Course = 3
    }
}
