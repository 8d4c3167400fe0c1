/*
 * Runs one chest event in a multiplayer dungeon. Visible spawns the chest model, its light effect
 * and a floating label. Beging registers a server handler, and the server reply drives the rest.
 * If another player triggered it, only their chest's label changes. For the local player, a chain
 * of callbacks runs in order: the trigger dialogue, the chest reward UI, an optional
 * treasure-piece pickup, then End. End reports completion, and Destroy unregisters the handler and
 * tears down every spawned object.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using UnityEngine;

/// <summary>
/// Can run alone, or as a child component driven by MultiChestMonsterEventBehaviour, which calls
/// Init and Visible on it.
/// </summary>
public class MultiChestEventBehaviour : EventBehaviour
{
    public readonly UnityEngine.Color mEventChestColor = UnityEngine.Color.yellow;
	
    private string mEventTitleText = string.Empty;
    private string mEventDescText = string.Empty;
    private string mEventConfirmBtnText = string.Empty;
	
    public ChestController mChest;
    public GameObject mChestBirthEffect;
    
	private SceneUI_Logic mSceneUI;
	private UI_ChestEvent_Logic mChestEventView;
	private List<Goods> mRewardList;
    private bool mBigChest;
    /// <summary>
    /// Icon names the floating label accepts; Visible falls back to the first entry for any other
    /// event icon.
    /// </summary>
    private string[] mChestEventIcon = {"suiji", "shicai", "yuansu", "liaotian"};
    /// <summary>
    /// Set by the server reply when the treasure count rose; it makes OnRewardFinishDelegate run
    /// the pickup step before End.
    /// </summary>
    private bool mHasFragment;
    /// <summary>
    /// Holds the new count from the server until PickUpDropFinishDelegate passes it to the app.
    /// </summary>
    private int mCurrentTreasureNum;
    private UI_SmallEvent_Logic mSmallEventView;

    /// <summary>
    /// Reward chest from the server reply; null sends OpenChest straight to the finish callback.
    /// </summary>
    private Chest mRewardChest;

    /// <summary>
    /// Empty override, so the base Awake body does not run for this behaviour.
    /// </summary>
    protected override void Awake()
    {
    }

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);
        // Points the shared event at this behaviour; a wrapping behaviour that calls this Init
        // must set it back afterwards.
        mEvent.EventBehaviour = this;

        mEventTitleText = LTLocalization.Get(928160001);
        mEventDescText = LTLocalization.Get(928160002);
        mEventConfirmBtnText = LTLocalization.Get(928160003);
    }

    public override void Visible()
    {
		// An empty resource name falls back to the default chest prefab, and the same name serves
		// as both the bundle suffix and the asset name.
		string bundleIconName = string.IsNullOrEmpty(mEvent.ResName) ? "ChestPrefab" : mEvent.ResName;
        GameObject chestObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + bundleIconName, bundleIconName, transform);
        if (chestObj == null)
        {
            LogListener.LogWarning("宝箱bundle资源[ " + bundleIconName + " ]加载失败");
            return;
        }

        chestObj.transform.parent = this.transform;
        chestObj.transform.localPosition = UnityEngine.Vector3.zero;
        chestObj.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        if (chestObj.layer != 8)
            chestObj.layer = 8;

		// Only the prefab named BigChest takes the big-chest path: full size at once, the big
		// effect, and no grow animation.
		mBigChest = bundleIconName == "BigChest";
		
		//scaleNum 宝箱放大系数
		float scaleNum = 1;

        if (mBigChest)
        {
            chestObj.transform.localScale = UnityEngine.Vector3.one;
            mChest = chestObj.GetComponent<ChestController>();
            if (mChest == null)
                mChest = chestObj.AddComponent<ChestController>();

            mChestBirthEffect = GUIBridge.Instance.CreatEffect("Fx_chest_big_y", transform.position, Quaternion.identity, this.transform);
         	scaleNum = 1.5f;//地下城入口大宝箱放大倍数
        }
        else
        {
            // Small chests start at zero scale so the tween further down can grow them into view.
            chestObj.transform.localScale = UnityEngine.Vector3.zero;
            mChest = chestObj.GetComponent<ChestController>();

            string chestEffectid = "Fx_chestlight_w";
            // Quality-based sizing and effect choice only run when the prefab did not already
            // carry a ChestController.
            if (mChest == null)
            {
                mChest = chestObj.AddComponent<ChestController>();
                //宝箱颜色效果
                UI_GameEvent_Chest chestGameEvent = chestObj.GetComponent<UI_GameEvent_Chest>();
                if (chestGameEvent != null)
                {
                    chestGameEvent.SetChestEventChest(mChest);
                    chestObj.transform.localScale = UnityEngine.Vector3.zero;
                    // Quality is compared by enum order. At or below C, the chest is scaled to 0.8
                    // and keeps the default light. Up to SR, it gets the second light. Anything
                    // above gets the third.
                    if (chestGameEvent.ChestQuality <= Quality.C)
                    {
                        scaleNum = 0.8f;
                    }
                    else if (chestGameEvent.ChestQuality <= Quality.SR)
                    {
                        chestEffectid = "Fx_chestlight_b";
                    }
                    else
                    {
                        chestEffectid = "Fx_chestlight_y";
                    }
                }
            }

            mChestBirthEffect = GUIBridge.Instance.CreatEffect(chestEffectid, transform.position, Quaternion.identity, this.transform);
        }

        mChest.BigChest = mBigChest;
        mEvent.State = BaseEvent.EState.Visible;

        // The tween grows the small chest from zero to scaleNum over 2 seconds after a 0.5-second
        // delay. For a C-quality chest, that ends at scale 0.8.
        if (!mBigChest)
        {
            float chestAppearTime = 2f;
            Hashtable param = new Hashtable();
            Vector3 scaleVec3 = UnityEngine.Vector3.one * scaleNum;
            param.Add("scale", scaleVec3);
            param.Add("time", chestAppearTime);
			param.Add("delay", 0.5f);
            iTween.ScaleTo(this.mChest.gameObject, param);
        }

		GameObject uiSceneUIPrefab = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SceneUIPrefab, transform);
		if (uiSceneUIPrefab != null)
		{
			// The label height follows chest size: 2.5 units for the big chest, 2.0 at scale 1,
			// and 1.5 for the 0.8-scaled chest.
			if (mBigChest == true)
			{
				uiSceneUIPrefab.transform.localPosition = UnityEngine.Vector3.up * 2.5f;
			}
			else if (scaleNum == 1f)
			{
				uiSceneUIPrefab.transform.localPosition = UnityEngine.Vector3.up * 2.0f;
			}
			else
			{
				uiSceneUIPrefab.transform.localPosition = UnityEngine.Vector3.up * 1.5f;
			}
			mSceneUI = uiSceneUIPrefab.AddComponent<SceneUI_Logic>();
			mSceneUI.ShowWordTitle(mEvent.Name, false);
			// If the icon matches a later entry, earlier iterations briefly show the first entry
			// before the match overwrites it. With no match, the first entry stays.
			for (int i = 0; i < mChestEventIcon.Length; i++)
			{
				if (mEvent.Icon == mChestEventIcon[i])
				{
					mSceneUI.ShowTexure(mEvent.Icon, false);
					break;
				}
				else
				{
					mSceneUI.ShowTexure(mChestEventIcon[0], false);
				}
			}
			mSceneUI.SetChestEventShow();
		}
		
        // Applied recursively at the end, so every child of the chest model, not just its root,
        // ends up on layer 8.
        NGUITools.SetLayer(chestObj, 8);
    }

    public override bool Beging()
    {
        mEvent.State = BaseEvent.EState.Begining;

        RegisterEventMessage();

        return true;
    }

    /// <summary>
    /// The handler stays registered until Destroy registers null for the same category and id.
    /// </summary>
    public void RegisterEventMessage()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTI_MONSTER_CHEST_EVENT, (short)ProtocolDefineServ.EVENT_MULTI_MONSTER_CHEST_SERVID, S2C_MultiDungeonsChestEvent);
    }

    private void ActiveChestEvent()
    {
        MultiDungeonsApp multiDungeonsApp = mBaseApp as MultiDungeonsApp;

        //隐藏游戏界面
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
        multiDungeonsApp.MultiDungeonsView.HideUI(false);

        //玩家信息
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
        GameCamera.Instance.ForbitTap = true;
        GameCamera.Instance.IfForbitGestureControl = true;

        if (mSceneUI != null)
            mSceneUI.gameObject.SetActive(false);

        //更改主角雾化   
        (multiDungeonsApp.Controller as MultiDungeonsController).HeroBusyState();
        mChestBirthEffect.SetActive(false);
        //播放宝箱开启效果
        mChest.OnMultiAdventurePickUp((ChestEvent)mEvent, mRewardList.ToArray(), GameCamera.Instance, 0f);
    }

    /// <summary>
    /// The server reply is handled for every player in the dungeon, not only for the player who
    /// triggered it.
    /// </summary>
    private void S2C_MultiDungeonsChestEvent(BinaryReader ios)
    {
        //初始化服务器数据
        MultiDungeonsApp multiDungeonsApp = mBaseApp as MultiDungeonsApp;

        NetPacket.MultiDungeonsChestEvent rspInit =   ProtocolBridge.Instance.MultiDungeonsChestEvent(ios);
        int playerId = rspInit.S_PlayerIdx;
        int myPlayerId = multiDungeonsApp.Controller.PlayerIdx;
        LogListener.Log("S2C_MultiChestEventMessage 被调用，initiatorId = " + playerId + "playerId = " + myPlayerId);
        
        //判断触发者是不是本地的玩家
        if (playerId != myPlayerId)
        {
            LogListener.Log("宝箱被别人打开啦~");
            //不是 做UI显示
            int gid = rspInit.S_GId;
            int idx = rspInit.S_Idx;
            Ground ground = multiDungeonsApp.GetGround(gid, idx);
            if (ground == null)
                return;

            BaseEvent multiEvent = ground.GroundEvent;
            if (multiEvent == null || multiEvent.Ground == null)
            {
                return;
            }

            Transform tranTemp = multiEvent.Ground.transform;

            for (int i = 0; i < tranTemp.childCount; ++i)
            {
                Transform tran = tranTemp.GetChild(i);
                if (tran.name.StartsWith("UI_SceneUIPrefab"))
                {
                    SceneUI_Logic prefab = tran.GetComponent<SceneUI_Logic>();
                    if (prefab != null)
                    {
                        prefab.ShowWordTitle(LTLocalization.Get(920950041), false);
                    }
                    break;
                }

            }

            return;
        }

        LogListener.Log("Origin treasure piece = " + multiDungeonsApp.CurrentTreasureNum + " | Current treasure piece = " + rspInit.S_TreasureNum);
        // A fragment counts as found only when the server's treasure count exceeds the app's. For
        // example, 3 against 2 sets the flag and stores 3.
        if (rspInit.S_TreasureNum > multiDungeonsApp.CurrentTreasureNum)
        {
            mHasFragment = true;
            mCurrentTreasureNum = rspInit.S_TreasureNum;
        }

        mRewardChest = rspInit.S_Chest;
        // The behaviour is removed from the app before the dialogue opens. The chest model is
        // hidden but kept until Destroy.
        multiDungeonsApp.RemoveEventBehaviour(Id);
        // When the trigger dialogue finishes, it calls OpenChest, which continues the reward
        // chain.
        GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx,OpenChest,false,false);
        mChest.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the reward chest, adds it to the app's drop list, and hands control to
    /// OnRewardFinishDelegate when the chest UI closes.
    /// </summary>
    private void OpenChest(GameObject btn)
    {
         if (mRewardChest != null)
         {
             GUIBridge.Instance.OpenChestUI(mRewardChest, OnRewardFinishDelegate, true, false);
             MultiDungeonsApp multiDungeonsApp = mBaseApp as MultiDungeonsApp;
             if (multiDungeonsApp != null)
                 multiDungeonsApp.AddDropList(mRewardChest);
         }
         else
         {
             OnRewardFinishDelegate(null);
         }
    }

    private void PrintRewardLog(GoodsToDrop[] drops)
    {
        string RewardLogMessage = "Gold:" + PlayerPrefsBridge.Instance.Gold + ", Vigor:" + PlayerPrefsBridge.Instance.Vigor + ", Fragment:" + PlayerPrefsBridge.Instance.Fragment + " | ";
        for (int i = 0; i < drops.Length; i++)
        {
            RewardLogMessage += drops[i].Idx + ":" + drops[i].Amount + " | ";
        }
        LogListener.Log("掉落奖励  " + RewardLogMessage);
    }

    private void OnRewardFinishDelegate(GameObject btn)
    {
        if (mHasFragment)
        {
            PickUpDropCoroutine();
        }
        else
        {
            End();
        }
    }

    /// <summary>
    /// Opens the small-event UI and plays the treasure-piece pickup toward the player.
    /// PickUpDropFinishDelegate runs when it is done.
    /// </summary>
    private void PickUpDropCoroutine()
    {
        MultiDungeonsApp multiDungeonsApp = mBaseApp as MultiDungeonsApp;
        GameObject smallEvent = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SmallEvent, GUIBridge.UI_Root);
        if (smallEvent != null)
        {
            mSmallEventView = smallEvent.AddComponent<UI_SmallEvent_Logic>();
            mSmallEventView.OpenUI();
            mSmallEventView.GetMapTreasurePieces(multiDungeonsApp.Controller.transform, UnityEngine.Vector3.zero, PickUpDropFinishDelegate);
        }
    }

    /// <summary>
    /// Pushes the stored treasure count to the app, closes the pickup UI, then ends the event.
    /// </summary>
    private void PickUpDropFinishDelegate(GameObject btn)
    {
        MultiDungeonsApp multiDungeonsApp = mBaseApp as MultiDungeonsApp;
        multiDungeonsApp.UpdateTreasureNum(mCurrentTreasureNum);
        if (mSmallEventView != null)
        {
            mSmallEventView.ClosedUI(0);
            mSmallEventView = null;
        }
        End();
    }

    public void _OnCompleteCollectionDelegate()
    {
    }

    public void _OnCompleteTreasureHuntExpUpDelegate(GameObject btn)
    {

    }

    public override void Doing()
    {
    }



    public override void CheckRange(UnityEngine.Vector3 playerPos)
    {
    }

    //更改为打开状态
    public void ChangeToOpenChest()
    {
        if (mChestBirthEffect != null)
        {
            GameObject.Destroy(mChestBirthEffect);
            mChestBirthEffect = null;
        }

        Transform chestAppearEffect = mChest.transform.Find("Fx_chest_flash(Clone)");
        if (chestAppearEffect != null)
        {
            GameObject.Destroy(chestAppearEffect.gameObject);
            chestAppearEffect = null;
        }

        ChestPlayAnimation("idle_f02");
    }

    /// <summary>
    /// Looks for an Animation on the chest root first, then on its children. It does nothing if
    /// neither has one.
    /// </summary>
    private void ChestPlayAnimation(string name)
    {
        Animation chestAnimation = mChest.GetComponent<Animation>();
        if (chestAnimation == null)
        {
            chestAnimation = mChest.GetComponentInChildren<Animation>();
        }

        if (chestAnimation != null)
        {
            chestAnimation.Play(name);
        }
    }
    //更改为关闭状态
    public void ChangeToCloseChest()
    {
        if (mChestBirthEffect == null)
        {
            mChestBirthEffect = GUIBridge.Instance.CreatEffect("Fx_chestlight_w", transform.position, Quaternion.identity, this.transform);
        }
        mChest.SetIdleState();
        ChestPlayAnimation("idle");
    }

    /// <summary>
    /// Reports completion before Destroy tears down the objects. The closing dialogue opens after
    /// that, with no callback.
    /// </summary>
    public override void End()
    {
        MultiDungeonsApp multiDungeonsApp = mBaseApp as MultiDungeonsApp;
        multiDungeonsApp.CommitEventOver(Event.Idx);

        Destroy();
        GUIBridge.Instance.OpenDialogueUI(mEvent.DialogIdx, null);
    }

    /// <summary>
    /// Each released field is set to null, so a second call, such as OnDestroy after End, skips
    /// those objects.
    /// </summary>
    public override void Destroy()
    {
        if (AppBridge.Instance != null)
        {
            NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTI_MONSTER_CHEST_EVENT, (short)ProtocolDefineServ.EVENT_MULTI_MONSTER_CHEST_SERVID, null);
        }

        if (mChestBirthEffect != null)
        {
            GameObject.Destroy(mChestBirthEffect);
            mChestBirthEffect = null;
        }

        if (mChest != null)
        {
            GameObject.Destroy(mChest.gameObject);
            mChest = null;
        }

        if (mChestEventView != null)
        {
            mChestEventView.ClosedUI(0f);
            mChestEventView = null;
        }

        if (mSceneUI != null)
        {
            GameObject.Destroy(mSceneUI.gameObject);
            mSceneUI = null;
        }

        if (mEvent.Ground != null)
        {
            GameObject.Destroy(mEvent.Ground);
        }
    }

    void OnDestroy()
    {
        Destroy();
    }

    /// <summary>
    /// Lets other code attach a chest event view, which Destroy then closes.
    /// </summary>
    public UI_ChestEvent_Logic ChestEventView
    {
        get { return mChestEventView; }
        set { mChestEventView = value; }
    }
}
