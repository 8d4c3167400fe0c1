/*
 * Runs a 25-point dice board and its five-mushroom collection. The view is built on open, protocol
 * replies drive it, and a chain of animation callbacks moves play from one step to the next.
 * OpenDuobaoUI builds reward tables per collection count from configured chests, opens the view
 * and requests board state. The info reply rebuilds mushroom states from five bits, the point list
 * and the remaining dice count. A roll sends a request whose reply works out the step count from
 * mLastpoint and the new position, records any mushroom and filters chests. The chain then runs
 * ThrowDice, an extra six animation if needed, MovePoint, the chest list or CheckDuobaoRewards,
 * and at the last point the mushroom, reward and Refresh callbacks that reset the board.
 * mCurpoint, mLastpoint, MushroomDic and LeftThrowTimes are shared across those callbacks, so
 * their order matters.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.Net.Protocol;

public class DuobaoUIController : MonoBehaviour
{
    /// <summary>
    /// Handed to the view. It is also invoked with null when board info arrives after the view is
    /// gone.
    /// </summary>
    private UIEventListener.VoidDelegate OnClosedDelegate;
    private UI_Snatch7Days_Logic mDuobaoLogic;
	
	/// <summary>
	/// Entry n holds rows of [appearance idx, amount] for the reward earned at collection count n.
	/// Chests that are missing or empty are skipped, which shifts later entries down.
	/// </summary>
	private List<int[,]> SevenDayCollectionAward;//七日丢骰子集齐奖励领取表

	private List<WelbeDex.Classes.DataDesc.Serialize.Chest> mRewardChestDataList;
    
	private List<UI_Snatch7Days_Point_Logic.PointInfo> PointList;
    
	private Dictionary<UI_Snatch7Days_Collection_Logic.MushroomType, UI_Snatch7Days_Collection_Logic.ActiveState> MushroomDic;
    
	
	private List<WelbeDex.Classes.DataDesc.Serialize.Goods> mBigRewardList;
    private WelbeDex.Classes.DataDesc.Serialize.Chest mBigRewardChest;
    private UI_Snatch7Days_Collection_Logic.MushroomType mGetMushroom;
    private int LeftThrowTimes;

    /// <summary>
    /// Board positions are 0-based; -1 means no point reached yet.
    /// </summary>
    private int mCurpoint = -1;//当前所在点
    /// <summary>
    /// Set just before a roll request, so the reply can count how many points were moved.
    /// </summary>
    private int mLastpoint = -1;//上次的点
    /// <summary>
    /// Points run from index 0 to 24, and index 24 is the final point.
    /// </summary>
    private int mPointCount = 25;//骰子点的数量
    /// <summary>
    /// -1 means the mushroom just obtained was new. A value of 0 or more is the diamond amount
    /// given in place of a duplicate.
    /// </summary>
    private int Change2DiamondCount = -1;
	/// <summary>
	/// Goods id of the dice; the owned count of that goods is the number of rolls left.
	/// </summary>
	private int DiceIdx;
    

#region//构造

	void Awake()
    {
	    // Registered in Awake so the handlers exist before OpenDuobaoUI sends its first request.
	    NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.PTCG_GAME, (short)ProtocolIDGame.SC_SEVEN_DAY_INFO, S2C_SevenDaySignInfo);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.PTCG_GAME, (short)ProtocolIDGame.SC_SEVEN_DAY_REWARD, S2C_SevenDaySignReward);
    }

    public void OpenDuobaoUI(UIEventListener.VoidDelegate onClosedDelegate)
    {
	    DiceIdx = GameSetting.Instance.SevenDayGoodsIdx;
        OnClosedDelegate = onClosedDelegate;
		//获取奖励索引;
	    SevenDayCollectionAward = new List<int[,]>();
	    int[] seventDayRewardslist = GameSetting.Instance.SevenDayCollectionAward;
	    WelbeDex.Classes.DataDesc.Serialize.Chest chest;
	    int[,] award;
	    int count;
	    for (int i = 0; i < seventDayRewardslist.Length; i ++)
	    {
		    // Configured reward ids are expected to be chests; the cast treats the fetched goods
		    // as a Chest.
		    chest = (WelbeDex.Classes.DataDesc.Serialize.Chest)WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(seventDayRewardslist[i]);
		    if (chest == null || chest.AppearanceIdx.Length <= 0) continue;
		    count = chest.AppearanceIdx.Length;
		    award = new int[count, 2];
		    for (int j = 0; j < count; j ++)
		    {
			    award[j, 0] = chest.AppearanceIdx[j];
			    // AppearanceAmount has to be at least as long as AppearanceIdx, since both are
			    // read with the same index.
			    award[j, 1] = chest.AppearanceAmount[j];
		    }
		    SevenDayCollectionAward.Add(award);
	    }

        GameObject uiObject = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Snatch7Days, GUIBridge.UI_Root);
        if (uiObject != null)
        {
            mDuobaoLogic = uiObject.AddComponent<UI_Snatch7Days_Logic>();
            // The view receives the close, reward-info and roll handlers, which start every later
            // callback chain.
            mDuobaoLogic.OpenUI(OnClosedDelegate, _OnCheckDuobaoRewards, _RollMessageDelegate);
			//获取骰子信息;
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SevenDaySignInfo());
            // Input stays blocked until S2C_SevenDaySignInfo clears the collider.
            GUIBridge.Instance.SetMsgColliderState(true);
        }
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.HideLeftTopInfo();
    }

    //接收服务器发来的数据
    private void S2C_SevenDaySignInfo(System.IO.BinaryReader ios)
    {
        NetPacket.SevenDaySignInfo packet = ProtocolBridge.Instance.SevenDaySignInfo(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        
        // If the view was closed before the reply arrived, the close callback runs instead of
        // initializing.
        if (mDuobaoLogic == null)
        { OnClosedDelegate(null); return; }
        //需要用的数值
        mCurpoint = packet.S_Pos - 1;
        int collectionCount = 0;
        if (MushroomDic == null)
        { MushroomDic = new Dictionary<UI_Snatch7Days_Collection_Logic.MushroomType, UI_Snatch7Days_Collection_Logic.ActiveState>(); }
        else { MushroomDic.Clear(); }
        UI_Snatch7Days_Collection_Logic.ActiveState state;
        for (int i = 0; i < 5; i++)
        {
            // Bit i of S_RewardMark becomes the state of mushroom type i+1. The bit value is cast
            // straight to ActiveState, so the enum's numbers must match what the bits mean.
            state = (UI_Snatch7Days_Collection_Logic.ActiveState)TUtils.GetBit(packet.S_RewardMark, i);
            MushroomDic.Add((UI_Snatch7Days_Collection_Logic.MushroomType)(i + 1), state);
            if (state == UI_Snatch7Days_Collection_Logic.ActiveState.Actived)
            { collectionCount++; }
        }
        if (PointList == null)
        { PointList = new List<UI_Snatch7Days_Point_Logic.PointInfo>(); }
        else { PointList.Clear(); }
		var signData = WelbeDex.Classes.DataDesc.Serialize.SevenDaySign.SevenDaySignFetcher.GetSevenDaySignRange(0, mPointCount);
        for (int i = 0; i < signData.Count; i++)
        {
            UI_Snatch7Days_Point_Logic.PointInfo pointInfo = new UI_Snatch7Days_Point_Logic.PointInfo();
            // Index is set before the null check, so a skipped entry leaves a gap rather than
            // renumbering later points.
            pointInfo.Index = i;//每次要刷一下Index，因为只发送一部分数据
            if (signData[i] == null)
            { LogListener.LogError("当i = " + i + " signInfo为null"); continue; }
            // Points with no configured chest fall back to a fixed reward id.
            if (signData[i].ChestIdx > 0)
            { pointInfo.RewardId = signData[i].ChestIdx; }
            else
            { pointInfo.RewardId = 130000001; }
            pointInfo.IsFinalPos = (i == mPointCount - 1);
            if (i <= mCurpoint)
            { pointInfo.ExploreState = UI_Snatch7Days_Point_Logic.ExploreState.Explored; }
            else
            { pointInfo.ExploreState = UI_Snatch7Days_Point_Logic.ExploreState.Unexplored; }
            PointList.Add(pointInfo);
        }
        // Picks the tier for the current collection count, e.g. 2 collected gives the third table,
        // and null once every tier has been passed.
        int[,] nextReward = (collectionCount >= SevenDayCollectionAward.Count) ? null : SevenDayCollectionAward[collectionCount];
        UI_Snatch7Days_Collection_Logic.MushroomType[] mushroomTypes = new UI_Snatch7Days_Collection_Logic.MushroomType[MushroomDic.Count];
        UI_Snatch7Days_Collection_Logic.ActiveState[] mushroomStates = new UI_Snatch7Days_Collection_Logic.ActiveState[MushroomDic.Count];
        // Keys and Values of one dictionary enumerate in matching order, so the two arrays pair up
        // by index.
        MushroomDic.Keys.CopyTo(mushroomTypes, 0);
        MushroomDic.Values.CopyTo(mushroomStates, 0);
        //因为派发物品对象后，要修改物品对象内的值的问题，所以这里需要这么做，总之是不用加入PlayerInfo类
        var goods = PlayerPrefsBridge.Instance.GetGoodsById(DiceIdx);
        // With no dice goods held, zero rolls are left.
        LeftThrowTimes = (goods == null) ? 0 : goods.Count;
        mDuobaoLogic.Init(mCurpoint, 
            nextReward, LeftThrowTimes,
            mushroomTypes, mushroomStates,
            PointList, 
            GUIBridge.Instance.ShowGoodsInfo);
    }
    #endregion

    
    //丢骰子,deleagte是按子控件中的那个丢骰子的按钮
    private void _RollMessageDelegate(GameObject obj)
    {
        // With no rolls left, a tip is shown and no request goes out.
        if (LeftThrowTimes <= 0)
        {
            GUIBridge.Instance.ShowSystemTips(new Vector3(0, 0), LTLocalization.Get(929990091));
            return;
        }
        C2S_SevenDaySignReward(null);
    }
    private void C2S_SevenDaySignReward(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
        // Saving the position before the request is what lets the reply and MovePoint work out the
        // step count.
        mLastpoint = mCurpoint;
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SevenDaySignReward());
        GUIBridge.Instance.SetMsgColliderState(true, 20);
    }
    #region//以下事S2C相关函数
    //
    private void S2C_SevenDaySignReward(System.IO.BinaryReader ios)
    {
        //解析packet
        NetPacket.SevenDaySignReward packet = ProtocolBridge.Instance.SevenDaySignReward(ios);
        GUIBridge.Instance.SetMsgColliderState(false);
        //用于显示
        #region//---------------获得蘑菇伴处理---------------------;

        if (packet.S_Mark >= 0 && packet.S_Mark < 5)
        {
            mGetMushroom = (UI_Snatch7Days_Collection_Logic.MushroomType)(packet.S_Mark + 1);
            if (packet.S_Mark + 1 > MushroomDic.Count)
            {
                LogListener.LogError("出错!获得的蘑菇编号超界！");
                mGetMushroom = (UI_Snatch7Days_Collection_Logic.MushroomType)(MushroomDic.Count - 1);
            }
            // A duplicate mushroom turns into the configured diamond amount; a new one is marked
            // active in MushroomDic right away.
            if (MushroomDic[mGetMushroom] == UI_Snatch7Days_Collection_Logic.ActiveState.Actived)
            {
                Change2DiamondCount = GameSetting.Instance.SevenDaySameDiamondAward;
            }
            else
            {
                MushroomDic[mGetMushroom] = UI_Snatch7Days_Collection_Logic.ActiveState.Actived;
                Change2DiamondCount = -1;
            }
        }
        #endregion

        //刷新Point上的状态
        int realPoint = packet.S_SignIdx - 1 - mLastpoint;
        mCurpoint = packet.S_SignIdx - 1;
        // S_SignIdx 0 is treated as landing on the final point. From last 21 this gives mCurpoint
        // 24 and realPoint 3.
        if (packet.S_SignIdx == 0)
        {
            realPoint = mPointCount - 1 - mLastpoint;
            mCurpoint = mPointCount - 1;
        }
        //刷新骰子剩余次数
        var goods = PlayerPrefsBridge.Instance.GetGoodsById(DiceIdx);
        // Dice count is re-read after the roll, so the view shows the updated number.
        LeftThrowTimes = (goods == null) ? 0 : goods.Count;
        //VIP信息
        WelbeDex.Classes.DataDesc.Serialize.Vip vip = WelbeDex.Classes.DataDesc.Serialize.Vip.VipFetcher.GetVipCopy(PlayerPrefsBridge.Instance.VIP);
        //获取宝箱对象
        #region//---------------获得宝箱物品---------------------------


        if (packet.S_Rewards != null)
        {
            if (mRewardChestDataList == null)
            { mRewardChestDataList = new List<WelbeDex.Classes.DataDesc.Serialize.Chest>(); }
            else { mRewardChestDataList.Clear(); }

            for (int i = 0; i < packet.S_Rewards.Length; i++)
            {
                // Keeps reward i only when board index mLastpoint+1+i is a multiple of 4. With
                // mLastpoint 2, i=1 maps to index 4 and is kept, while i=0, 2 and 3 map to 3, 5
                // and 6 and are dropped.
                if (packet.S_Rewards[i] != null && ((mLastpoint + 1 + i) % 4) == 0)
                { mRewardChestDataList.Add(packet.S_Rewards[i]); }
            }
        }

        #endregion
        if (mBigRewardList != null)
        { mBigRewardList.Clear(); } else { mBigRewardList = new List<WelbeDex.Classes.DataDesc.Serialize.Goods>(); }
        mBigRewardChest = null;
        if(packet.S_BigReward != null)
        {
            mBigRewardChest = packet.S_BigReward;
            // Count is set to 1 on the chest object that is later passed to OpenChestUI.
            packet.S_BigReward.Count = 1;
            for (int i = 0; i < mBigRewardChest.AppearanceIdx.Length; i++)
            {
                WelbeDex.Classes.DataDesc.Serialize.Goods goods_diaplay = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(mBigRewardChest.AppearanceIdx[i]);
                // Display copies take their amount from the matching AppearanceAmount entry; ids
                // with no goods or no amount are left out.
                if (goods_diaplay != null && i < mBigRewardChest.AppearanceAmount.Length)
                { goods_diaplay.Count = mBigRewardChest.AppearanceAmount[i]; mBigRewardList.Add(goods_diaplay); }
            }
        }

        //调动动画
        if (realPoint != 6)
        {
            if (realPoint > 6 || realPoint <= 0)
            { LogListener.LogError("消息有错！骰子丢了 " + realPoint + " 点"); }
            mDuobaoLogic.ThrowDice(realPoint, LeftThrowTimes, MovePoint);
        }
        //骰子动画
        else
        {//如果丢到点6
            mDuobaoLogic.ThrowDice(realPoint, LeftThrowTimes, ThrowNum6Callback);
        }
    }
    private void ThrowNum6Callback(GameObject btn)
    {
        mDuobaoLogic.ThrowSpecialNum6(LeftThrowTimes, MovePoint);
    }
    private void MovePoint(GameObject btn)
    {

        //骰子点
        int realPoint = mCurpoint - mLastpoint;
        if (realPoint < 0)
        {
            realPoint = 0;
            LogListener.LogError("出错mLastpoint = " + mLastpoint + " mCurpoint = " + mCurpoint);
        }
        //骰的点对应的物品
        WelbeDex.Classes.DataDesc.Serialize.Goods[] gotGoodses = new WelbeDex.Classes.DataDesc.Serialize.Goods[realPoint];
		//获取客户端静态配置
        var signList = WelbeDex.Classes.DataDesc.Serialize.SevenDaySign.SevenDaySignFetcher.GetSevenDaySignRange(0, mPointCount);
        //界面得到点的对象
        int index = (mLastpoint < 0) ? 0 : mLastpoint;
        // Without chest rewards the board check follows the marker animation directly; with them,
        // the chest list opens first and the check follows it.
        if (mRewardChestDataList == null || mRewardChestDataList.Count == 0)
        { 
        mDuobaoLogic.ActiveMarker(mLastpoint, mCurpoint, gotGoodses, CheckDuobaoRewards); 
    }
	else
	{
        //如果有宝箱则等丢步数窗口关闭后弹出宝箱即可
        mDuobaoLogic.ActiveMarker(mLastpoint, mCurpoint, gotGoodses, ProcessChest);
    }
		// Top bar is refreshed because the roll changed the dice count.
		GUIBridge.Instance.TopController.UpdatePlayerInfo();
    }
    private void ProcessChest(GameObject btn)
    {
        // Dice are disabled while the chest list is open; CheckDuobaoRewards enables them again
        // afterwards unless the final point was reached.
        mDuobaoLogic.SetDiceState(false);
        GUIBridge.Instance.OpenChestListUI(mRewardChestDataList, CheckDuobaoRewards);
    }
    private void CheckDuobaoRewards(GameObject btn)
    {
        CheckDuobaoRewards();
    }
    private void CheckDuobaoRewards()
    {
        // Chest rewards are dropped here so they are not shown again on the next roll.
        mRewardChestDataList = null;
        // Reaching index 24 or beyond ends the board, which plays the final mushroom animation
        // instead of re-enabling the dice.
        if (mCurpoint >= mPointCount - 1)
        {
            mDuobaoLogic.SetDiceState(false);
            // Normal means the mushroom was new, with no diamond conversion.
            bool normal = (this.Change2DiamondCount < 0);
            mDuobaoLogic.ActiveFinalMushroom(mGetMushroom, normal, GetMushroomCallBack);
        }
        else
        {
            mDuobaoLogic.SetDiceState(true);
        }
    }
	//获得蘑菇后的回调
    private void GetMushroomCallBack(GameObject btn)
    {
        // A duplicate converts to diamonds and goes straight to Refresh; a new mushroom goes
        // through collection and rewards first.
        if (Change2DiamondCount >= 0)
        {
			mDuobaoLogic.MushroomTurnIntoDiamond(Change2DiamondCount,Refresh);
        }
        else
        {
			mDuobaoLogic.CollectMushroom(GetRewards);
        }
        // Reset so the next board starts with no pending conversion.
        this.Change2DiamondCount = -1;
        mDuobaoLogic.SetDiceState(true);
    }
    private void GetRewards(GameObject btn)
    {
        // The view's collection is updated from MushroomDic before the big reward list is shown.
        UI_Snatch7Days_Collection_Logic.ActiveState[] mushroomStates = new UI_Snatch7Days_Collection_Logic.ActiveState[MushroomDic.Count];
        MushroomDic.Values.CopyTo(mushroomStates,0);
        mDuobaoLogic.UpdateCollection(mushroomStates); 
        mDuobaoLogic.ShowRewards(this.mBigRewardList, GetGoods);
    }
    private void GetGoods(GameObject btn)
    {
        //宝箱物品派发
        if (mBigRewardChest != null && mBigRewardChest.Loots != null)
        {
            mDuobaoLogic.SetDiceState(false);
            GUIBridge.Instance.OpenChestUI(mBigRewardChest, ShowDice, true);
        }
        // Refresh runs immediately, without waiting for the chest UI to close.
        Refresh(null);
    }
    private void ShowDice(GameObject btn)
    {
        mDuobaoLogic.SetDiceState(true);
    }
    /// <summary>
    /// 蘑菇必须每次都刷新，否则lastpoint的刷新有问题，会出现一进蘑菇界面就有点在动的情况
    /// </summary>
    /// <param name="btn"></param>
    private void Refresh(GameObject btn)
    {
        // -1 puts the marker back before the first point for the new round.
        this.mCurpoint = -1;
        //更新收集进度
        UI_Snatch7Days_Collection_Logic.MushroomType[] mushroomTypes = new UI_Snatch7Days_Collection_Logic.MushroomType[MushroomDic.Count];
        UI_Snatch7Days_Collection_Logic.ActiveState[] mushroomStates = new UI_Snatch7Days_Collection_Logic.ActiveState[MushroomDic.Count];
        MushroomDic.Keys.CopyTo(mushroomTypes, 0);
        MushroomDic.Values.CopyTo(mushroomStates, 0);
        int collectionCount = 0;
        for (int i = 0; i < mushroomStates.Length; i++)
        {
            if (mushroomStates[i] == UI_Snatch7Days_Collection_Logic.ActiveState.Actived)
            { collectionCount++; }
        }
        int[,] nextReward;
        // Fewer than 5 collected leads to the next tier. With all 5, the round restarts from tier
        // 0 and every mushroom is reset to inactive, so SevenDayCollectionAward needs at least 5
        // entries.
        if (collectionCount < 5)
        { nextReward = SevenDayCollectionAward[collectionCount]; }
        else
        {
            nextReward = SevenDayCollectionAward[0];
            for (int i = 0; i < mushroomStates.Length; i++)
            {
                mushroomStates[i] = UI_Snatch7Days_Collection_Logic.ActiveState.Unactived;
                if ( MushroomDic.ContainsKey((UI_Snatch7Days_Collection_Logic.MushroomType)(i + 1)))
                { MushroomDic[(UI_Snatch7Days_Collection_Logic.MushroomType)(i + 1)] = UI_Snatch7Days_Collection_Logic.ActiveState.Unactived; }
            }
        }
        // Every point is marked unexplored again to match the reset position.
        for (int i = 0; i < PointList.Count; i++)
        { PointList[i].ExploreState = UI_Snatch7Days_Point_Logic.ExploreState.Unexplored; }
        mDuobaoLogic.ReBeginGame(mCurpoint,
            nextReward, LeftThrowTimes,
            mushroomTypes, mushroomStates, PointList);
    }
    #endregion
    //查看奖励按钮
    private void _OnCheckDuobaoRewards(GameObject btn)
    {
        // Row i shows i+1 mushrooms and counts as claimed once more than i mushrooms are active.
        // With types 1 and 4 active, rows 0 and 1 are claimed and row 1 shows types 1 and 4. Row 2
        // shows types 1 to 3 as inactive.
        UI_Snatch7Days_RewardsInfo_Logic.RewardsInfo[] rewardsInfo = new UI_Snatch7Days_RewardsInfo_Logic.RewardsInfo[5];
        UI_Snatch7Days_RewardsInfo_Logic.RewardsInfo info;
        UI_Snatch7Days_Collection_Logic.MushroomType[][] mushroomsArr = new UI_Snatch7Days_Collection_Logic.MushroomType[5][];
        UI_Snatch7Days_Collection_Logic.ActiveState[][] mushroomStatesArr = new UI_Snatch7Days_Collection_Logic.ActiveState[5][];
        bool[] getState = new bool[5];//领取状态
		List<UI_Snatch7Days_Collection_Logic.MushroomType> GetMushroomList = new List<UI_Snatch7Days_Collection_Logic.MushroomType>();
		UI_Snatch7Days_Collection_Logic.MushroomType type;
		// Walks types 1 to Count, which relies on keys running contiguously from 1, as
		// S2C_SevenDaySignInfo builds them.
		for(int i = 1; i <= MushroomDic.Count; i ++){
			type = (UI_Snatch7Days_Collection_Logic.MushroomType)i;
			if(MushroomDic[type] == UI_Snatch7Days_Collection_Logic.ActiveState.Actived){
				GetMushroomList.Add(type);//返回已集齐的蘑菇集合
			}
		}
        for (int i = 0; i < 5; i++)
        { 
            mushroomsArr[i] = new UI_Snatch7Days_Collection_Logic.MushroomType[i + 1];
            mushroomStatesArr[i] = new UI_Snatch7Days_Collection_Logic.ActiveState[i + 1];
            getState[i] = (i < GetMushroomList.Count);//如果蘑菇集合数量大于该行显示则表示领取完成
			for (int j = 0; j <= i; j ++){
				if(getState[i]){
					mushroomsArr[i][j] = GetMushroomList[j];
					mushroomStatesArr[i][j] = UI_Snatch7Days_Collection_Logic.ActiveState.Actived;
				}else{
					type = (UI_Snatch7Days_Collection_Logic.MushroomType)(j + 1);
					mushroomsArr[i][j] = type;
					mushroomStatesArr[i][j] = UI_Snatch7Days_Collection_Logic.ActiveState.Unactived;
				}
			}
        }
        for (int i = 0; i < rewardsInfo.Length; i++)
        {
            info = new UI_Snatch7Days_RewardsInfo_Logic.RewardsInfo();
            // Tier i of the collection rewards feeds row i, so the first five configured chests
            // are shown.
            info.RewardsId = SevenDayCollectionAward[i];
            info.Mushrooms = mushroomsArr[i];
            info.MushroomsState = mushroomStatesArr[i];
            info.ReceivedReward = getState[i];
            rewardsInfo[i] = info;
        }
        mDuobaoLogic.CheckRewardsInfo(rewardsInfo);
        // Dice stay disabled while the reward info is on screen.
        mDuobaoLogic.SetDiceState(false);
    } 
    private void _OnBuyDice(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
    }
    public void ClosedDuobaoUI()
    {
        // Releases the view and every cached table, so IsUIActive reports false afterwards.
        if (mDuobaoLogic != null) { mDuobaoLogic.ClosedUI(0f); mDuobaoLogic = null; }
        OnClosedDelegate = null;
        if (mBigRewardList != null) { mBigRewardList.Clear(); mBigRewardList = null; }
        if ( SevenDayCollectionAward != null) {  SevenDayCollectionAward.Clear();  SevenDayCollectionAward = null; }
        if (MushroomDic != null) { MushroomDic.Clear(); MushroomDic = null; }
    }
    public bool IsUIActive
    {
        get
        {
            return (mDuobaoLogic != null);
        }
    }
    void OnDestroy()
    {
        // Destroying the object closes the UI the same way an explicit close does.
        ClosedDuobaoUI();
    }
}
