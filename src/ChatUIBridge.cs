/*
 * Keeps the client-side chat state for world, guild, campsite and command channels and connects it
 * to the network layer and the chat window. Incoming packets go through the S2C_ handlers into the
 * Update*Content methods, and local sends go through _OnSendChatMsg. Every entry then passes
 * through AppendChatInfo, which filters words, stores the entry in a capped per-channel list,
 * pushes it to the open UI_GuildChat_Logic if there is one, and builds a short tip string. The
 * handlers pass that tip to the current scene app's UpdateOtherChatUI. The shared field mChatType
 * holds the active tab and decides where outgoing messages go.
 */
using System;
using UnityEngine;
using WelbeDex.Classes;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using System.IO;
using System.Collections.Generic;

public class ChatUIBridge : MonoBehaviour
{
    /// <summary>
    /// The open chat window's logic component, or null while the window is closed; AppendChatInfo
    /// only pushes live entries to it when it is set.
    /// </summary>
    private UI_GuildChat_Logic mChatLogic;
    /// <summary>
    /// The active tab, which decides the protocol used in _OnSendChatMsg, the list returned by
    /// ChatList and the list that local sends are appended to.
    /// </summary>
    private UI_GuildChat_Logic.ChatType mChatType;
    /// <summary>
    /// Per-channel histories, created lazily on first use by AddChatList or a tab switch, so each
    /// may still be null when read through the public properties.
    /// </summary>
    private List<ChatInfo> mWorldChatList;
    private List<ChatInfo> mCommandList;
    private List<ChatInfo> mGuildChatList;
    private List<ChatInfo> mCampsiteChatList;
    private List<string> NgWordsList;
    /// <summary>
    /// Upper bound per channel list: once a list holds this many entries, AddChatList drops the
    /// oldest before adding.
    /// </summary>
    private int Maxcount = 50;

    void Awake()
    {
        // Handlers run with a BinaryReader over the packet body; OnDestroy clears the first three
        // of these registrations by registering null.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cGuildChat_UDP, S2C_GuildChat_UDP);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cPublicChat, S2C_PublicChat);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cCommand, S2C_Command);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cChatHistory, S2C_ChatHistory);
        

        // Loads the filtered-word list as plain text, one word per line.
        TextAsset text = Resources.Load("SmallAssets/ngword_list") as TextAsset;
        NgWordsList = new List<string>();
        // Stripping '\r' keeps CRLF line endings from leaving a trailing carriage return on each
        // word, which would stop it matching chat text.
        String txtdata = text.text.Replace("\r", string.Empty);
        string[] lines = txtdata.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            // Empty lines are skipped because an empty word would match every string in Contains,
            // and string.Replace rejects an empty search value.
            if (!string.IsNullOrEmpty(lines[i]))
            {
                NgWordsList.Add(lines[i]);
            }
        }

        // Requests stored history at start-up, and the replies arrive in S2C_ChatHistory; guild
        // history is only asked for when the player has a guild name.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChatHistory((int)UI_GuildChat_Logic.ChatType.WorldChat));
        if (!string.IsNullOrEmpty(PlayerPrefsBridge.Instance.GuildName))
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ChatHistory((int)UI_GuildChat_Logic.ChatType.GuildChat));
        }
    }

    private void S2C_Command(BinaryReader ios)
    {
        // Command replies only reach the scene UI when BaseApp is a GameApp; other scene apps
        // still get the entry stored in mCommandList.
        GMCommand msg = ProtocolBridge.Instance.GMCommand(ios);
        string str = UpdateCommandContent(msg);
        // A null result from AppendChatInfo means the entry is the player's own, so no tip is
        // shown.
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            ((GameApp)SceneBridge.Instance.BaseApp).UpdateOtherChatUI(str, UI_GuildChat_Logic.ChatType.Command);
        }
    }

    private void S2C_PublicChat(BinaryReader ios)
    {
        PublicChat msg = ProtocolBridge.Instance.PublicChat(ios);
        // Type 0 is a player message; one whose title equals the local player's name is dropped
        // because _OnSendSubChatDelegate has already appended that message locally, so it would
        // otherwise be listed twice.
        if (msg.Type == 0 && msg.S_DispTitle.Equals(PlayerPrefsBridge.Instance.PlayerName))
        {
            return;
        }
        // Calls through AppBridge.Instance.ChatUIBridge, so the entry goes into that instance's
        // lists.
        string str = AppBridge.Instance.ChatUIBridge.UpdateWorldChatContent(msg);
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            ((GameApp)SceneBridge.Instance.BaseApp).UpdateOtherChatUI(str, UI_GuildChat_Logic.ChatType.WorldChat);
        }
        else if (SceneBridge.Instance.BaseApp is MultiBaseApp)
        {
            ((MultiBaseApp)SceneBridge.Instance.BaseApp).UpdateOtherChatUI(str, UI_GuildChat_Logic.ChatType.WorldChat);
        }
    }

    private void S2C_GuildChat_UDP(BinaryReader ios)
    {
        GuildChat_UDP msg = ProtocolBridge.Instance.GuildChat_UDP(ios);
        // Unlike world chat there is no type check, so any guild message titled with the local
        // player's name is dropped.
        if (msg.S_DispTitle.Equals(PlayerPrefsBridge.Instance.PlayerName))
        {
            return;
        }
        string str = AppBridge.Instance.ChatUIBridge.UpdateGuildChatContent(msg);
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            ((GameApp)SceneBridge.Instance.BaseApp).UpdateOtherChatUI(str, UI_GuildChat_Logic.ChatType.GuildChat);
        }
        else if (SceneBridge.Instance.BaseApp is MultiBaseApp)
        {
            ((MultiBaseApp)SceneBridge.Instance.BaseApp).UpdateOtherChatUI(str, UI_GuildChat_Logic.ChatType.GuildChat);
        }
    }

    private void S2C_ChatHistory(BinaryReader ios)
    {
        // History arrives as parallel arrays indexed together; S_Context's length drives the loop,
        // so the other arrays are read at the same indices.
        ChatHistory msg = ProtocolBridge.Instance.ChatHistory(ios);
        UI_GuildChat_Logic.ChatType type = (UI_GuildChat_Logic.ChatType)msg.Type;
        string str = string.Empty;
        if (msg.S_Context != null && msg.S_Context.Length > 0)
        {
            for (int i = 0; i < msg.S_Context.Length; i++)
            {
                ChatInfo info = new ChatInfo();
                info.SenderName = msg.S_DispTitle[i];
                info.Context = msg.S_Context[i];
                // A head value of 0 is replaced with 111056001, the same substitution used by the
                // live handlers.
                info.IconIdx = msg.S_Head[i] == 0 ? 111056001 : msg.S_Head[i];
                info.SendState = UI_SubChat_Logic.ChatSendState.SendSuccess;
                // History entries keep the server-sent time instead of GameClient.ServerTime.
                info.ReciveTime = msg.S_Time[i];

                // Each entry is appended in turn, but str is overwritten every pass, so only the
                // last entry's tip (or null if it was the player's own) reaches the UI.
                str = AppendChatInfo(info, type);
            }
        }
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            ((GameApp)SceneBridge.Instance.BaseApp).UpdateOtherChatUI(str, type);
        }
        else if (SceneBridge.Instance.BaseApp is MultiBaseApp)
        {
            ((MultiBaseApp)SceneBridge.Instance.BaseApp).UpdateOtherChatUI(str, type);
        }
    }

    /// <summary>
    /// Opens the chat window synchronously and attaches a fresh UI_GuildChat_Logic, seeding it with
    /// the stored list for guild or world chat. For any other type an empty list is passed even if
    /// a stored one exists.
    /// </summary>
    public void OpenUI(UI_GuildChat_Logic.ChatType chatType, UIEventListener.VoidDelegate quitDelegate)
    {
        mChatType = chatType;
        GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GuildChat, GUIBridge.UI_Root);
        if (obj != null)
        {
            mChatLogic = obj.AddComponent<UI_GuildChat_Logic>();
            List<ChatInfo> chatInfoList = null;
            if (mChatType == UI_GuildChat_Logic.ChatType.GuildChat)
            {
                chatInfoList = mGuildChatList;
            }
            else if (mChatType == UI_GuildChat_Logic.ChatType.WorldChat)
            {
                chatInfoList = mWorldChatList;
            }
            if (chatInfoList == null)
            {
                chatInfoList = new List<ChatInfo>();
            }
            // Tabs offered: world always, guild only when the player has a guild name, and command
            // always.
            List<UI_GuildChat_Logic.ChatType> pageList = new List<UI_GuildChat_Logic.ChatType>();
            pageList.Add(UI_GuildChat_Logic.ChatType.WorldChat);
            if (!string.IsNullOrEmpty(PlayerPrefsBridge.Instance.GuildName))
            {
                pageList.Add(UI_GuildChat_Logic.ChatType.GuildChat);
            }
            pageList.Add(UI_GuildChat_Logic.ChatType.Command);
            // The campsite switch slot is passed as null, so this window offers no campsite tab.
            mChatLogic.OpenUI(
                chatType,
                chatInfoList,
                pageList,
                new UIEventListener.VoidDelegate(_SwichToWorldChat),
                new UIEventListener.VoidDelegate(_SwichToGuildChat),
                null,
                new UIEventListener.VoidDelegate(_SwichToCommand),
                quitDelegate,
                new UIEventListener.VoidDelegate(_OnSendSubChatDelegate),
                new UIEventListener.VoidDelegate(_OnSendSubChatAgainDelegate));
        }
    }

    /// <summary>
    /// Closing clears mChatLogic so later appends update only the lists and not the destroyed
    /// window.
    /// </summary>
    public void CloseUI(float delay = 0.0f)
    {
        if (mChatLogic != null)
        {
            mChatLogic.ClosedUI(delay);
            mChatLogic = null;
        }
    }

    /// <summary>
    /// Builds a world-chat entry from a public packet and returns the tip text from AppendChatInfo.
    /// </summary>
    public string UpdateWorldChatContent(PublicChat msg)
    {
        ChatInfo info = new ChatInfo();
        // Type 0 uses the sender's title, text and head directly.
        if (msg.Type == 0)
        {
            info.SenderName = msg.S_DispTitle;
            info.Context = msg.Context;
            info.IconIdx = msg.S_Head == 0 ? 111056001 : msg.S_Head;
        }
        else
        {
            // Non-zero types are system notices: Context is split on '|' into arguments for the
            // localized string keyed by S_Head, so "A|B" gives the arguments ["A","B"].
            string[] message = msg.Context.Split('|');
            info.Context = LTLocalization.Get(msg.S_Head, message);
            // -1 marks a system entry; ChatInfo.Icon maps it to a fixed sprite.
            info.IconIdx = -1;
            info.SenderName = SystemName;

			// System notices are also shown as a notification right away, as well as being stored.
			GUIBridge.Instance.ShowNotification(info.Context, 10);
        }
        info.SendState = UI_SubChat_Logic.ChatSendState.SendSuccess;
        info.ReciveTime = GameClient.ServerTime;

        return AppendChatInfo(info, UI_GuildChat_Logic.ChatType.WorldChat);
    }

    /// <summary>
    /// Command replies carry no sender name, so AppendChatInfo formats them as "{null}:{text}",
    /// which renders as ":text".
    /// </summary>
    public string UpdateCommandContent(GMCommand msg)
    {
        ChatInfo info = new ChatInfo();
        info.Context = msg.Context;
        info.IconIdx = 111056001;
        info.SendState = UI_SubChat_Logic.ChatSendState.SendSuccess;
        info.ReciveTime = GameClient.ServerTime;
        return AppendChatInfo(info, UI_GuildChat_Logic.ChatType.Command);
    }

    /// <summary>
    /// Guild counterpart of UpdateWorldChatContent, with no system-notice branch.
    /// </summary>
    public string UpdateGuildChatContent(GuildChat_UDP msg)
    {
        ChatInfo info = new ChatInfo();
        info.SenderName = msg.S_DispTitle;
        info.Context = msg.Context;
        info.IconIdx = msg.S_Head == 0 ? 111056001 : msg.S_Head;
        info.SendState = UI_SubChat_Logic.ChatSendState.SendSuccess;
        info.ReciveTime = GameClient.ServerTime;

        return AppendChatInfo(info, UI_GuildChat_Logic.ChatType.GuildChat);
    }
    public UI_GuildChat_Logic.ChatType ChatType
    {
        get { return mChatType; }
    }

    /// <summary>
    /// Returns the list for the active tab, which is null if that channel has had no entries or tab
    /// switch yet.
    /// </summary>
    public List<ChatInfo> ChatList
    {
        get
        {
            List<ChatInfo> chatInfoList = null;
            switch (mChatType)
            {
                case UI_GuildChat_Logic.ChatType.WorldChat:
                    chatInfoList = mWorldChatList;
                    break;
                case UI_GuildChat_Logic.ChatType.GuildChat:
                    chatInfoList = mGuildChatList;
                    break;
                case UI_GuildChat_Logic.ChatType.CampsiteChat:
                    chatInfoList = mCampsiteChatList;
                    break;
                case UI_GuildChat_Logic.ChatType.Command:
                    chatInfoList = mCommandList;
                    break;
                default:
                    break;
            }
            return chatInfoList;
        }
    }

    /// <summary>
    /// Tab switch handlers create the channel list if needed, so the window always gets a non-null
    /// list to bind.
    /// </summary>
    private void _SwichToWorldChat(GameObject btn)
    {
        mChatType = UI_GuildChat_Logic.ChatType.WorldChat;
        if (mWorldChatList == null)
        {
            mWorldChatList = new List<ChatInfo>();
        }
        mChatLogic.SwitchChat(
            mWorldChatList,
            mChatType,
            new UIEventListener.VoidDelegate(_OnSendSubChatDelegate),
            new UIEventListener.VoidDelegate(_OnSendSubChatAgainDelegate));
    }

    private void _SwichToCommand(GameObject btn)
    {
        mChatType = UI_GuildChat_Logic.ChatType.Command;
        if (mCommandList == null)
        {
            mCommandList = new List<ChatInfo>();
        }
        mChatLogic.SwitchChat(
            mCommandList,
            mChatType,
            new UIEventListener.VoidDelegate(_OnSendSubChatDelegate),
            new UIEventListener.VoidDelegate(_OnSendSubChatAgainDelegate));
    }

    private void _SwichToGuildChat(GameObject btn)
    {
        mChatType = UI_GuildChat_Logic.ChatType.GuildChat;
        if (mGuildChatList == null)
        {
            mGuildChatList = new List<ChatInfo>();
        }
        mChatLogic.SwitchChat(
            mGuildChatList,
            mChatType, 
            new UIEventListener.VoidDelegate(_OnSendSubChatDelegate),
            new UIEventListener.VoidDelegate(_OnSendSubChatAgainDelegate));
    }
    
    private void _SwichToCampsiteChat(GameObject btn)
    {
        mChatType = UI_GuildChat_Logic.ChatType.CampsiteChat;
        if (mCampsiteChatList == null)
        {
            mCampsiteChatList = new List<ChatInfo>();
        }
        mChatLogic.SwitchChat(
            mCampsiteChatList,
            mChatType, 
            new UIEventListener.VoidDelegate(_OnSendSubChatDelegate),
            new UIEventListener.VoidDelegate(_OnSendSubChatAgainDelegate));
    }

    /// <summary>
    /// Sends the text from the window's input field on the active channel and shows it locally
    /// right away.
    /// </summary>
    private void _OnSendSubChatDelegate(GameObject btn)
    {
        string context = mChatLogic.ChatContent.value;
        // Empty input shows a localized tip and sends nothing.
        if (string.IsNullOrEmpty(context))
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010063), null, false);
            return;
        }

        ChatInfo info = new ChatInfo();
        info.SenderIdx = PlayerPrefsBridge.Instance.PlayerIdx;
        
        info.IconIdx = PlayerPrefsBridge.Instance.IconIdx;
        // An icon index of 0 falls back to 111056001, as it does for incoming messages.
        if (info.IconIdx == 0)
        {
            info.IconIdx = 111056001;
        }
        info.Context = context;
        info.ReciveTime = GameClient.ServerTime;
        info.SenderName = PlayerPrefsBridge.Instance.PlayerName;
        info.SendState = UI_SubChat_Logic.ChatSendState.SendSuccess;
        // The message is sent before it is appended, and the entry is marked SendSuccess before
        // any reply arrives. The returned tip is discarded because IsSelf makes it null.
        _OnSendChatMsg(info);
        AppendChatInfo(info, mChatType);
        // Clearing the input afterwards stops a second click from sending the same text again.
        mChatLogic.ChatContent.value = string.Empty;
    }

    /// <summary>
    /// Resend handler for a failed bubble: it finds the bubble's UI_SubChat_Logic by walking up
    /// from the clicked button.
    /// </summary>
    private void _OnSendSubChatAgainDelegate(GameObject btn)
    {
        UI_SubChat_Logic subChatLogic = NGUITools.FindInParents<UI_SubChat_Logic>(btn);
        if (subChatLogic != null)
        {
            subChatLogic.CloseSendFailTips();
            subChatLogic.ShowSendingTips();
            if (subChatLogic.MChatInfo != null)
            {
                // The resend goes through _OnSendChatMsg, which routes by the current mChatType
                // and not by the channel the entry was first posted in.
                subChatLogic.MChatInfo.SendState = UI_SubChat_Logic.ChatSendState.Sending;
                _OnSendChatMsg(subChatLogic.MChatInfo);
            }
        }
    }

    /// <summary>
    /// Maps the active tab to its outgoing message. Campsite chat is sent through the current
    /// scene's MultiBaseApp and not through NetworkApp.
    /// </summary>
    private void _OnSendChatMsg(ChatInfo chatInfo)
    {
        switch (mChatType)
        {
            case UI_GuildChat_Logic.ChatType.GuildChat:
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GuildChat_UDP(chatInfo.Context));
                break;
            case UI_GuildChat_Logic.ChatType.WorldChat:
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PublicChat(chatInfo.Context));
                break;
            case UI_GuildChat_Logic.ChatType.CampsiteChat:
                // Uses an 'as' cast, so this path relies on BaseApp being a MultiBaseApp while the
                // campsite tab is active.
                MultiBaseApp app = SceneBridge.Instance.BaseApp as MultiBaseApp;
                app.SendChatMessage(chatInfo.Context);
                break;
            case UI_GuildChat_Logic.ChatType.Command:
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GMCommand(chatInfo.Context));
                break;
            default:
                LogListener.LogError("未知聊天类型");
                break;
        }
    }

    /// <summary>
    /// Appends to the channel's list, creating it on first use. When the list is full the oldest
    /// entry is removed first, so with Maxcount 50 a list holding 50 entries loses index 0 and
    /// stays at 50.
    /// </summary>
    private void AddChatList(ChatInfo chat, UI_GuildChat_Logic.ChatType type)
    {
        if (type == UI_GuildChat_Logic.ChatType.GuildChat)
        {
            if (mGuildChatList == null)
                mGuildChatList = new List<ChatInfo>();
            else if (mGuildChatList.Count >= Maxcount)
            {
                mGuildChatList.RemoveAt(0);
            }
            mGuildChatList.Add(chat);
        }
        else if (type == UI_GuildChat_Logic.ChatType.WorldChat)
        {
            if (mWorldChatList == null)
                mWorldChatList = new List<ChatInfo>();
            else if (mWorldChatList.Count >= Maxcount)
            {
                mWorldChatList.RemoveAt(0);
            }
            mWorldChatList.Add(chat);
        }
        else if (type == UI_GuildChat_Logic.ChatType.CampsiteChat)
        {
            if (mCampsiteChatList == null)
                mCampsiteChatList = new List<ChatInfo>();
            else if (mCampsiteChatList.Count >= Maxcount)
            {
                mCampsiteChatList.RemoveAt(0);
            }
            mCampsiteChatList.Add(chat);
        }
        else if (type == UI_GuildChat_Logic.ChatType.Command)
        {
            if (mCommandList == null)
                mCommandList = new List<ChatInfo>();
            else if (mCommandList.Count >= Maxcount)
            {
                mCommandList.RemoveAt(0);
            }
            mCommandList.Add(chat);
        }
        else
        {
            LogListener.LogError("未知聊天类型");
        }
    }

    /// <summary>
    /// Common path for every new entry: it filters the text, stores the entry, updates the open
    /// window, then builds the tip string that the handlers pass to UpdateOtherChatUI.
    /// </summary>
    private string AppendChatInfo(ChatInfo chatInfo, UI_GuildChat_Logic.ChatType type)
    {
        // Filtering happens before storage, so lists and the window only ever hold the filtered
        // text.
        chatInfo.Context = CheckNgWorld(chatInfo.Context);
        AddChatList(chatInfo, type);
        if (mChatLogic != null)
        {
            mChatLogic.GetNewChat(
                chatInfo,
                type,
                new UIEventListener.VoidDelegate(_OnSendSubChatAgainDelegate));
        }

        // The player's own entries return null, which every caller treats as "show no tip".
        if (chatInfo.IsSelf)
            return null;
        string str;
        // System entries show their text alone; others use "sender:text", such as "Bob:hi".
        if (chatInfo.SenderName == SystemName)
        {
            str = chatInfo.Context;
        }
        else
        {
            str = string.Format("{0}:{1}", chatInfo.SenderName, chatInfo.Context);
        }
        // Each case first gets its localized prefix template filled with an empty string. If the
        // text already contains that prefix it is used as is; otherwise the simplified text is
        // wrapped in the template.
        string tipStr = string.Empty;
        switch (type)
        {
            case UI_GuildChat_Logic.ChatType.WorldChat:
                tipStr = LTLocalization.Get(920560008, tipStr);
                if (str.Contains(tipStr))
                {
                    tipStr = str;
                }
                else
                {
                    tipStr = LTLocalization.Get(920560008, GUIBridge.SimplifyChatContent(str));
                }
                break;
            case UI_GuildChat_Logic.ChatType.GuildChat:
                tipStr = LTLocalization.Get(920560009, tipStr);
                if (str.Contains(tipStr))
                {
                    tipStr = str;
                }
                else
                {
                    tipStr = LTLocalization.Get(920560009, GUIBridge.SimplifyChatContent(str));
                }
                break;
            case UI_GuildChat_Logic.ChatType.CampsiteChat:
                tipStr = LTLocalization.Get(920560011, tipStr);
                if (str.Contains(tipStr))
                {
                    tipStr = str;
                }
                else
                {
                    tipStr = LTLocalization.Get(920560011, GUIBridge.SimplifyChatContent(str));
                }
                break;
            // Command entries reuse the world-chat template 920560008.
            case UI_GuildChat_Logic.ChatType.Command:
                tipStr = LTLocalization.Get(920560008, tipStr);
                if (str.Contains(tipStr))
                {
                    tipStr = str;
                }
                else
                {
                    tipStr = LTLocalization.Get(920560008, GUIBridge.SimplifyChatContent(str));
                }
                break;
            // Types without a case return an empty string, which the handlers also treat as "show
            // no tip".
            default:
                break;
        }
        return tipStr;
    }

    private string CheckNgWorld(string str)
    {
        if(NgWordsList != null)
        {
           for(int i = 0;i<NgWordsList.Count;i++)
           {
               if(str.Contains(NgWordsList[i]))
               {
                   str = str.Replace(NgWordsList[i], "***");
               }
           }
        }
        if(str.Contains("http"))
        {
           str = "***************";
        }
        return str;
    }

	/// <summary>
	/// Same checks as CheckNgWorld but only reports whether a match exists, without changing the
	/// text.
	/// </summary>
	public bool IsContainsNGworld(string str){
		if(NgWordsList != null)
        {
           for(int i = 0;i<NgWordsList.Count;i++)
           {
               if(str.Contains(NgWordsList[i]))
               {
                    return true;
               }
           }
        }
        if(str.Contains("http"))
        {
           return true;
        }
		return false;
	}

    public List<ChatInfo> WorldChatList
    {
        get { return mWorldChatList; }
    }
    public List<ChatInfo> CommandList
    {
        get { return mCommandList; }
    }
    public List<ChatInfo> GuildChatList
    {
        get { return mGuildChatList; }
    }
    public List<ChatInfo> CampsiteChatList
    {
        get { return mCampsiteChatList; }
    }
    
    /// <summary>
    /// Looked up through localization on each read. AppendChatInfo compares sender names against it
    /// to spot system entries.
    /// </summary>
    public string SystemName
    {
        get { return LTLocalization.Get(929991000); }
    }

    /// <summary>
    /// Clears the three live-chat handlers by registering null for them, and closes any open window
    /// after a 1-second delay.
    /// </summary>
    void OnDestroy()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cGuildChat_UDP, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cPublicChat, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.sGame, (short)NetID.ChatApp.s2cCommand, null);
        if (mChatLogic != null)
        {
            mChatLogic.ClosedUI(1.0f);
            mChatLogic = null;
        }
        mCampsiteChatList = null;
        mGuildChatList = null;
        mCommandList = null;
        NgWordsList = null;
    }

    /// <summary>
    /// One chat line as stored in the channel lists and shown by the window.
    /// </summary>
    public class ChatInfo
    {
        /// <summary>
        /// Server time, taken from GameClient.ServerTime for live entries and from the packet for
        /// history entries.
        /// </summary>
        public long ReciveTime;

        public int SenderIdx;

        public string SenderName;

        public int IconIdx;

        public string Context;

        public UI_SubChat_Logic.ChatSendState SendState;

        /// <summary>
        /// Resolves the sprite name: -1 gives the fixed system sprite, and otherwise the hero copy
        /// for IconIdx supplies it. It returns null when no hero matches.
        /// </summary>
        public string Icon
        {
            get
            {
                if (IconIdx == -1)
                {
                    return "tx9999";
                }
                Hero hero = Hero.HeroFetcher.GetHeroCopy(IconIdx);
                if (hero != null)
                {
                    return Hero.HeroFetcher.GetHeroCopy(IconIdx).Icon;
                }
                return null;
            }
        }

        /// <summary>
        /// Compares names, not SenderIdx, so any entry whose sender name equals the local player's
        /// name counts as the player's own.
        /// </summary>
        public bool IsSelf
        {
            get
            {
                return SenderName == PlayerPrefsBridge.Instance.PlayerName;
            }
        }
    }

    public enum SystemNotify
    {
        None,
        GetSpicalhero,
        PVPLevelMan,
        HeroQualityMax,
        GuildChat,
    }
}
