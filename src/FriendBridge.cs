/*
 * Connects the friend panels to the network layer. Awake registers handlers for six server friend
 * replies. OpenUI builds the friend window and asks the server for gift, friend and request data,
 * and InitFriendUI fills the friend and application lists from PlayerPrefsBridge. Button callbacks
 * handed to the UI send requests through ProtocolBridge and NetworkApp, while the S2C_ handlers
 * decode replies and update the window when it is open. A second path looks up a player from a
 * chat line or guild member row, remembers that row in mPlayerInfo, and opens a detail card
 * through OpenAddFriendInfo once the search reply arrives.
 */
using UnityEngine;
using WelbeDex.Classes.Utility;
using WelbeDex.UI;
using System.IO;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Goods;
using WelbeDex.Classes;

public class FriendBridge : MonoBehaviour
{

    #region 好友申请

    /// <summary>
    /// Logic component of the open friend window. OpenUI sets it and CloseFriendUI clears it, so
    /// reply handlers that check it for null skip UI work while the window is closed.
    /// </summary>
    UI_PlayerFriend_Logic mFriendUI;

    /// <summary>
    /// Holds the close callback passed to the latest OpenUI call.
    /// </summary>
    UIEventListener.VoidDelegate OnClosedDelegate;

    /// <summary>
    /// 好友数据
    /// </summary>
    public class FriendInfo
    {
        public string Name;
        public int Idx;
        public int Level;
        public string Icon;
        public string Info;
        /// <summary>
        /// Filled from the friend's LoginTime.
        /// </summary>
        public long Time;
        public string GuildName;
        public string GuildIcon;
        public FriendInfo() { }
        /// <summary>
        /// Copies the plain fields from the server record. For the portrait, it looks up a hero
        /// copy keyed by the friend's Icon value and falls back to the local player's hero at
        /// position 0. If both lookups fail, Icon stays null and an error is logged.
        /// </summary>
        public FriendInfo(BaseFriend firend)
        {
            this.Name = firend.Name;
            this.Idx = firend.Idx;
            this.Level = firend.Level;
            this.Time = firend.LoginTime;
            this.GuildName = firend.GuildName;
            this.Info = firend.Info;

            Hero ico = Hero.HeroFetcher.GetHeroCopy(firend.Icon);
            if (ico == null)
            {
                ico = PlayerPrefsBridge.Instance.GetHeroByPos(0);
            }

            if (ico != null)
            {
                this.Icon = ico.Icon;
            }
            else
            {
                LogListener.LogError("好友头像为空，检查代码！");
            }
            // The same Icon value is used as the guild flag key; when no flag is found, GuildIcon
            // defaults to "1-1".
            GuildFlag guildFlag = GuildFlag.GuildFlagFetcher.GetGuildFlagCopy(firend.Icon);
            this.GuildIcon = guildFlag != null ? guildFlag.ResName : "1-1";

        }
        /// <summary>
        /// getGiftState casts an int from PlayerPrefsBridge to this enum, so the declared order (0,
        /// 1, 2) must match the values that IsGetGift returns.
        /// </summary>
        public enum GetGiftState
        {
            None,// 不可领取
            Canget,//可领取
            AlreadyGet,// 已领取
        }

        /// <summary>
        /// Read live from PlayerPrefsBridge on every access rather than stored, so it reflects gift
        /// changes made after this object was built.
        /// </summary>
        public GetGiftState getGiftState
        {
            get
            {
                return (GetGiftState)PlayerPrefsBridge.Instance.IsGetGift(Idx);

            }
        }
        /// <summary>
        /// 已发送
        /// </summary>
        public bool IsSendGift
        {
            get
            {
                // Also queried on every access, keyed by this friend's Idx.
                return PlayerPrefsBridge.Instance.IsSendGift(Idx);
            }

        }
    }

    #region 初始化

    /// <summary>
    /// Every handler is registered under ProtocolCategory.User. Replies can arrive while the window
    /// is closed, which is why most handlers guard on mFriendUI.
    /// </summary>
    private void Awake()
    {
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_FINDFRIENDS, S2C_FindFriends);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_REQUESTADDFRIENDS, S2C_RequestFriends);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_RESPONSEADDFRIENDS, S2C_ResponseAddFriends);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_DONATEFRIENDGIFT, S2C_DonateFriendGift);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_COLLECTFRIENDGIFT, S2C_CollectFriendGift);
        NetworkApp.Instance.RegisterProtocolHandler(WelbeDex.Classes.Net.Protocol.ProtocolCategory.User, (short)PT_PLAYERFRIEND.S2C_DELETEFRIENDS, S2C_DeleteFriends);
    }
    /// <summary>
    /// 进入好友界面
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate onClosedDelegate)
    {
        // If OpenUISync returns null, nothing else happens: no component is added and no requests
        // are sent.
        this.OnClosedDelegate = onClosedDelegate;
        GameObject fui = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PlayerFriend, GUIBridge.UI_Root);

        if (fui != null)
        {
            // A new logic component is added to the returned window object on each successful
            // open.
            mFriendUI = fui.AddComponent<UI_PlayerFriend_Logic>();

            mFriendUI.OpenUI(new UIEventListener.VoidDelegate(OpenFriendList),
                             new UIEventListener.VoidDelegate(OpenApplyInfo),
                             new UIEventListener.VoidDelegate(OpenSearchFriend),
                             onClosedDelegate,
                             this.ReceiveAllGift,
                             this.SendAllGift,
                             this.RefuseAllApplication,
                             this.SearchFriend);

            // Three requests follow: gift state, the friend list and pending applications. This
            // method does not fill the lists; InitFriendUI builds them from PlayerPrefsBridge.
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetFriendsGift());

            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.FriendsInfo());
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.RequestFriendsInfo());
        }
    }

    /// <summary>
    /// 关闭好友界面
    /// </summary>
    public void CloseFriendUI(GameObject btn = null)
    {
        // The button argument is ignored. Nulling mFriendUI makes later reply handlers skip their
        // UI updates.
        if (mFriendUI != null)
        {
            mFriendUI.CloseUI();
            mFriendUI = null;
        }
    }

    /// <summary>
    /// Does nothing while the window is closed. Friend rows are built from positions 0 to
    /// FriendCount-1; for example, a FriendCount of 3 reads positions 0, 1 and 2. Applications are
    /// read the same way, and the friend tab is shown last.
    /// </summary>
    public void InitFriendUI()
    {
        if (mFriendUI != null)
        {
            mFriendUI.SetTagValue();

            int FriendCount = PlayerPrefsBridge.Instance.FriendCount;
            int ApplyCount = PlayerPrefsBridge.Instance.RequestCount;

            List<FriendInfo> friendList = new List<FriendInfo>();
            for (int i = 0; i < FriendCount; i++)
            {
                friendList.Add(new FriendInfo(PlayerPrefsBridge.Instance.GetFriendByPos(i)));
            }

            mFriendUI.SetFriendListValue(friendList, OnClickBtn, OnDelateFriend);

            List<FriendInfo> requestList = new List<FriendInfo>();
            for (int i = 0; i < ApplyCount; i++)
            {
                requestList.Add(new FriendInfo(PlayerPrefsBridge.Instance.GetRequestByPos(i)));
            }

            mFriendUI.SetApplyListValue(requestList, ApproveApplication, RefuseApplication);


            OpenFriendList(null);
        }
    }


    #endregion

    #region 好友列表


    /// <summary>
    /// Calls mFriendUI without a null check; it runs as a tab button and from InitFriendUI after
    /// that method's own check.
    /// </summary>
    void OpenFriendList(GameObject btn)
    {
        mFriendUI.SwichTag(UI_PlayerFriend_Logic.PanelType.FriendList);
    }

    void OnClickBtn(GameObject btn)
    {

    }

    /// <summary>
    /// 删除好友
    /// </summary>
    /// <param name="btn"></param>
    void OnDelateFriend(GameObject btn)
    {
        // Walks up from the pressed button to the row's info component to find the friend's Idx.
        // Only the server request is sent here; neither the local store nor the UI list changes.
        UI_PlayerFriendInfo_Logic logic = NGUITools.FindInParents<UI_PlayerFriendInfo_Logic>(btn);
        if (logic != null)
        {
            LogListener.Log("要删除的好友ID = " + logic.Info.Idx);
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.DeleteFriends(logic.Info.Idx));
        }

        // The confirm box and the detail view close even if no info component was found.
        mFriendUI.OnCloseDelateFriend(btn);
        mFriendUI.OnHideDetail(btn);
    }


    /// <summary>
    /// Only logs; the reply is not read and no list changes.
    /// </summary>
    void S2C_DeleteFriends(BinaryReader ios)
    {
        LogListener.Log("删除好友成功");

    }
    #endregion



    #region  友情点礼物 

    /// <summary>
    /// 赠送礼物
    /// </summary>
    /// <param name="btn"></param>
    void SendAllGift(GameObject btn)
    {
        // Sends the donate request with argument 0 and marks gifts as sent locally at once, before
        // any reply arrives.
        LogListener.Log("一键送礼");
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.DonateFriendGift(0));
        PlayerPrefsBridge.Instance.SendAllGift();

    }
    void S2C_DonateFriendGift(BinaryReader ios)
    {
        // Decodes the reply, releases the message collider, converts the player count into a
        // fragment count, and refreshes the buttons.
        DonateFriendGift msg = ProtocolBridge.Instance.DonateFriendGift(ios);

        GUIBridge.Instance.SetMsgColliderState(false);

        int playerCount = msg.S_Count;
        int clipCount = GetClipCount(playerCount);

        if (mFriendUI != null) mFriendUI.SetGiftState(false, playerCount, clipCount);
        RefreshGiftState();
        LogListener.Log("好友送礼礼消息 msg.S_Count = " + msg.S_Count);
    }

    /// <summary>
    /// 领取礼物
    /// </summary>
    /// <param name="btn"></param>
    void ReceiveAllGift(GameObject btn)
    {
        // Sends the collect request, then asks for gift state again. The collider stays on until
        // S2C_CollectFriendGift turns it off.
        LogListener.Log("一键收礼");
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.CollectFriendGift());
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetFriendsGift());
        GUIBridge.Instance.SetMsgColliderState(true);

    }
    void S2C_CollectFriendGift(BinaryReader ios)
    {
        // Mirrors S2C_DonateFriendGift, but passes true to SetGiftState to mark a receive result.
        CollectFriendGift msg = ProtocolBridge.Instance.CollectFriendGift(ios);

        GUIBridge.Instance.SetMsgColliderState(false);

        int playerCount = msg.S_Count;
        int clipCount = GetClipCount(playerCount);

        mFriendUI.SetGiftState(true, playerCount, clipCount);

        RefreshGiftState();
        LogListener.Log("好友收礼消息 msg.S_Count = " + msg.S_Count);
    }


    /// <summary>
    /// Multiplies the first AppearanceAmount entry of the configured gift chest by the number of
    /// players. For example, an amount of 5 with 3 players gives 15. If the chest index is 0 or
    /// below, the result is 0. The lookup result is cast to Chest, so the configured goods must be
    /// a chest.
    /// </summary>
    int GetClipCount(int playerCount)
    {
        int chestIdx = GameSetting.Instance.FriendGiftChestIdx;

        int ClipCount = 0;

        if (chestIdx > 0)
        {
            Chest chest = ((Chest)Goods.GoodsFetcher.GetGoodsCopy(chestIdx));

            ClipCount = chest.AppearanceAmount[0] * playerCount;
        }

        return ClipCount;
    }

    /// <summary>
    /// Public refresh of all button states; does nothing while the window is closed.
    /// </summary>
    public void RefreshGiftState()
    {
        if (mFriendUI != null)
        {
            mFriendUI.RefreshAllBtnState();
        }
    }

    #endregion


    #region 好友申请
    /// <summary>
    /// 打开好申请列表
    /// </summary>
    /// <param name="btn"></param>
    void OpenApplyInfo(GameObject btn)
    {
        // Switches the window to the application tab.
        mFriendUI.SwichTag(UI_PlayerFriend_Logic.PanelType.ApplyList);
    }
    /// <summary>
    /// 同意好友申请
    /// </summary>
    /// <param name="btn"></param>
    void ApproveApplication(GameObject btn)
    {
        // Sends an acceptance for the row's Idx, then removes the request from the local store and
        // the UI at once, without waiting for the server reply.
        UI_PlayerFriendInfo_Logic logic = NGUITools.FindInParents<UI_PlayerFriendInfo_Logic>(btn);

        if (logic != null)
        {

            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ResponseAddFriends(logic.Info.Idx, true));
            PlayerPrefsBridge.Instance.RemoveFriendRequest(logic.Info.Idx);
            mFriendUI.RemoveApplyList(logic.Info.Idx);

        }
    }

    /// <summary>
    /// 拒绝好友申请
    /// </summary>
    /// <param name="btn"></param>
    void RefuseApplication(GameObject btn)
    {
        // Same flow as ApproveApplication, with false sent as the response.
        UI_PlayerFriendInfo_Logic logic = NGUITools.FindInParents<UI_PlayerFriendInfo_Logic>(btn);

        if (logic != null)
        {

            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ResponseAddFriends(logic.Info.Idx, false));
            PlayerPrefsBridge.Instance.RemoveFriendRequest(logic.Info.Idx);
            mFriendUI.RemoveApplyList(logic.Info.Idx);
        }
    }
    /// <summary>
    /// 拒绝所有好友申请
    /// </summary>
    /// <param name="btn"></param>
    void RefuseAllApplication(GameObject btn)
    {

        // Passes 0 as the index to both the server request and the local removal, then clears
        // every row in the UI list.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ResponseAddFriends(0, false));
        PlayerPrefsBridge.Instance.RemoveFriendRequest(0);


        mFriendUI.RemoveAllApplyList();
    }


    #endregion

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="friendlist"></param>
    /// <param name="isadd"></param>
    public void RefreshFriendList(List<BaseFriend> friendlist, bool isadd)
    {
        // Does nothing while the window is closed. When isadd is true, each entry becomes a new
        // row; when false, rows are removed by Idx. A FriendInfo, including its icon lookups, is
        // built in both cases.
        if (mFriendUI == null) return;
        for (int i = 0; i < friendlist.Count; i++)
        {

            FriendBridge.FriendInfo info = new FriendBridge.FriendInfo(friendlist[i]);

            if (isadd)
            {
                mFriendUI.AddFriendList(info, OnClickBtn);
            }
            else
            {
                mFriendUI.RemoveFriendList(info.Idx);
            }
        }

    }

    #region 好友协议处理

    void S2C_ResponseAddFriends(System.IO.BinaryReader ios)
    {
        // Decodes the reply, but nothing further is done with it.
        ResponseAddFriends msg = ProtocolBridge.Instance.ResponseAddFriends(ios);
    }

    #endregion
    #region 搜索好友
    void OpenSearchFriend(GameObject btn)
    {
        // Switches the window to the search tab.
        mFriendUI.SwichTag(UI_PlayerFriend_Logic.PanelType.SearchInfo);
    }

    /// <summary>
    /// 搜索好友
    /// </summary>
    /// <param name="btn"></param>
    void SearchFriend(GameObject btn)
    {
        // Handles three cases. Empty input clears the results. Input equal to the player's own
        // name or own index shows a localized tip. Any other input sends a search and turns the
        // message collider on.
        if (string.IsNullOrEmpty(mFriendUI.Inupt.value))
        {//清除内容

            mFriendUI.RefeshSearchList(null);

        }
        else if (mFriendUI.Inupt.value == PlayerPrefsBridge.Instance.PlayerName ||
            mFriendUI.Inupt.value == PlayerPrefsBridge.Instance.PlayerIdx.ToString())
        {
            string content = LTLocalization.Get(930040012);
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, content);
        }
        else
        {//输入不为空，发送好友搜索申请
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.FindFriends(mFriendUI.Inupt.value));
            GUIBridge.Instance.SetMsgColliderState(true);
        }

    }

    /// <summary>
    /// Serves two callers on one reply: the search panel of the open window, and a pending detail
    /// lookup marked by mPlayerInfo. Both can be updated by the same message.
    /// </summary>
    void S2C_FindFriends(System.IO.BinaryReader ios)
    {
        FindFriends msg = ProtocolBridge.Instance.FindFriends(ios);

        GUIBridge.Instance.SetMsgColliderState(false);

        if (mFriendUI != null)
        {
            if (msg.S_FriendInfo != null && msg.S_FriendInfo.Length > 0)//搜索结果不为空
            {
                List<FriendInfo> list = new List<FriendInfo>();
                for (int i = 0; i < msg.S_FriendInfo.Length; i++)
                {
                    FriendInfo info = new FriendInfo(msg.S_FriendInfo[i]);
                    list.Add(info);
                }
                //刷新搜索结果

                mFriendUI.RefeshSearchList(list, ApplyFriend);
            }
            else
            {
                mFriendUI.RefeshSearchList(null);
            }
        }

        //查看玩家详情
        if (mPlayerInfo != null)
        {
            // Only the first result is shown on the detail card.
            if (msg.S_FriendInfo != null && msg.S_FriendInfo.Length > 0)//搜索结果不为空
            {
                OpenAddFriendInfo(msg.S_FriendInfo[0]);
            }


            // Cleared even when the result is empty, so a later search from the friend window will
            // not open a card.
            mPlayerInfo = null;
        }
    }

    /// <summary>
    /// The friend request is sent by Name, while Idx is only logged. The search results are then
    /// hidden.
    /// </summary>
    void ApplyFriend(GameObject btn)
    {
        UI_PlayerFriendInfo_Logic logic = NGUITools.FindInParents<UI_PlayerFriendInfo_Logic>(btn);

        if (logic != null)
        {
            LogListener.Log("申请成为对方好友:idx = " + logic.Info.Idx);

            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.RequestAddFriends(logic.Info.Name));

            if (mFriendUI != null) mFriendUI.HideSearchResult();
        }
    }

    /// <summary>
    /// Shows the same localized tip whatever the decoded reply contains.
    /// </summary>
    void S2C_RequestFriends(System.IO.BinaryReader ios)
    {
        RequestAddFriends msg = ProtocolBridge.Instance.RequestAddFriends(ios);

        string content = LTLocalization.Get(920660035);
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, content);
    }



    #endregion


    #region 查看玩家信息
    /// <summary>
    /// Row that started a player lookup; while set, the next search reply opens a detail card.
    /// </summary>
    GameObject mPlayerInfo;

    /// <summary>
    /// Lookup without a custom button action.
    /// </summary>
    public void _OnSearchFriend(GameObject btn)
    {
        _OnSearchFriend(btn, null);
    }


    /// <summary>
    /// When set, the detail card's main button runs this delegate instead of sending a friend
    /// request.
    /// </summary>
    private UIEventListener.VoidDelegate mClickBtnDelegate;


    /// <summary>
    /// 搜索名称为 chatData名称 的玩家
    /// </summary>
    /// <param name="obj"></param>
    public void _OnSearchFriend(GameObject btn, UIEventListener.VoidDelegate btnDelegate)
    {
        // Reset on every lookup so a delegate from an earlier lookup does not carry over.
        mClickBtnDelegate = null;

        // Chat rows are checked first. mPlayerInfo is set even when no search is sent, such as
        // when the speaker is empty or is the player, so it stays set until the next search reply.
        UI_SubChat_Logic logic = NGUITools.FindInParents<UI_SubChat_Logic>(btn);

        if (logic != null)
        {
            mPlayerInfo = logic.gameObject;

            if (!string.IsNullOrEmpty(logic.SpeakerName) &&
           logic.SpeakerName != PlayerPrefsBridge.Instance.PlayerName)
            {
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.FindFriends(logic.SpeakerName));
                GUIBridge.Instance.SetMsgColliderState(true);
            }
        }
        else
        {
            // For guild member rows, the player's own name is still searched. The delegate is
            // stored only for the player's own row, and only when one was given.
            UI_GuildMember_Temp_Logic memberLogic = NGUITools.FindInParents<UI_GuildMember_Temp_Logic>(btn);

            if (memberLogic != null)
            {
                mPlayerInfo = memberLogic.gameObject;

                if (!string.IsNullOrEmpty(memberLogic.Member.Name))
                {

                    if (memberLogic.Member.Name == PlayerPrefsBridge.Instance.PlayerName && btnDelegate != null)
                    {
                        mClickBtnDelegate = btnDelegate;

                    }

                    NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.FindFriends(memberLogic.Member.Name));
                    GUIBridge.Instance.SetMsgColliderState(true);
                }
            }
        }



    }



    UI_PlayerFriendInfo_Logic mFriendDetail;
    public void OpenAddFriendInfo(BaseFriend friend)
    {
        // If the open returns null, any earlier mFriendDetail value is used instead.
        GameObject playerDetailObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PlayerFriendInfo, GUIBridge.UI_Root);
        if (playerDetailObj != null)
        {
            mFriendDetail = playerDetailObj.AddComponent<UI_PlayerFriendInfo_Logic>();
        }

        if (mFriendDetail != null)
        {
            FriendInfo info = new FriendInfo(friend);

            if (info != null)
            {
                // Fills the card and enables its add-player mode and buttons before it is shown.
                mFriendDetail.SetValue(info, true);

                mFriendDetail.SetAddPlayer(true);
                mFriendDetail.SetBtnType(true);
                mFriendDetail.SetBtnActive(true);

                mFriendDetail.gameObject.SetActive(true);

                // With a stored delegate, the main button is rewired to _OnExitGuild and given a
                // localized label; otherwise it sends a friend request.
                if (mClickBtnDelegate != null)
                {

                    mFriendDetail.SetClickDelegate(_OnExitGuild, _OnHideDetail);
                    string content = LTLocalization.Get(920370037);
                    mFriendDetail.SetBtnType(false);
                    mFriendDetail.SetBtnLabel(content);

                }
                else
                {
                    mFriendDetail.SetClickDelegate(_OnApplyFriend, _OnHideDetail);
                }

            }
        }
    }
    /// <summary>
    /// Sends the request by Name, disables the card's button and relabels it so it cannot be
    /// pressed twice.
    /// </summary>
    void _OnApplyFriend(GameObject btn)
    {
        UI_PlayerFriendInfo_Logic logic = NGUITools.FindInParents<UI_PlayerFriendInfo_Logic>(btn);

        if (logic != null)
        {
            LogListener.Log("申请成为对方好友:idx = " + logic.Info.Idx);
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.RequestAddFriends(logic.Info.Name));
            mFriendDetail.SetBtnActive(false);

            string content = LTLocalization.Get(920370048);
            logic.SetBtnLabel(content);
        }
    }

    /// <summary>
    /// Hides the card's object, then destroys only the logic component, not its GameObject; the
    /// field itself is not cleared.
    /// </summary>
    void _OnHideDetail(GameObject obj)
    {
        mFriendDetail.gameObject.SetActive(false);

        Destroy(mFriendDetail);
    }

    /// <summary>
    /// Runs the delegate stored by _OnSearchFriend, then closes the card.
    /// </summary>
    void _OnExitGuild(GameObject btn)
    {
        mClickBtnDelegate(btn);
        _OnHideDetail(btn);
    }
    #endregion

    #endregion
}
