/*
 * Drives the guild chat window. OpenUI wires the tab, quit and send callbacks, locks or hides
 * tabs, and hands off to SwitchChat. SwitchChat shows one of four sub-chat panels indexed by
 * ChatType, builds that panel's entries through InitPage the first time it is shown after each
 * open, and restarts the UpdateScrollView coroutine. GetNewChat appends or refreshes a single
 * entry, stacking entries downward from mLastChatPos and capping each page's size. Each edit of
 * the input runs _OnUpdateInputContentDelegate, which trims the text to a width budget and resizes
 * the input frame through InputFrame.UpdateFrame.
 */
using LT.Tween;
using static ChatUIBridge;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_GuildChat_Logic : BaseUIView
{
    /// <summary>
    /// Values double as indices into mValued, SubChatPanel and SubChatParent, so their order must
    /// match the four panels in the view.
    /// </summary>
    public enum ChatType
    {
        WorldChat,
        GuildChat,
        CampsiteChat,
        Command,
    }

    /// <summary>
    /// Holds the input widgets that UpdateFrame switches between a compact layout with a 168-high
    /// background and a taller one with a 198-high background.
    /// </summary>
    [Serializable]
    public class InputFrame
    {
        public UILabel Content;

        public UITexture FrameBg;

        public GameObject ChatIcon;

        public UIPanel ChatViewPanel;

        public BoxCollider InputCollider;

        public void UpdateFrame()
        {
            // Each branch fires only from the opposite background height, so repeated calls with
            // the same label height change nothing. The icon, label offset, chat clip region and
            // collider are moved together in each branch, and changing one without its partner in
            // the other branch leaves the two layouts out of step.
            if (Content.height > mMaxInputCharCount && FrameBg.height == 168)
            {
                ChatIcon.transform.localPosition = new Vector3(-284.4f, -244f, 0f);
                FrameBg.height = 198;
                Content.transform.localPosition = Vector3.up * 35f;
                Vector4 baseClipRegion = ChatViewPanel.baseClipRegion;
                baseClipRegion.x = 0f;
                baseClipRegion.y = 250f;
                baseClipRegion.z = 612.3f;
                baseClipRegion.w = 642f;
                ChatViewPanel.baseClipRegion = baseClipRegion;
                InputCollider.center = new Vector3(272.8f, -28.2f, 0f);
                InputCollider.size = new Vector3(573.8f, 156f, 0f);
            }
            else if (Content.height <= mMaxInputCharCount && FrameBg.height == 198)
            {
                ChatIcon.transform.localPosition = new Vector3(-284.4f, -274f, 0f);
                FrameBg.height = 168;
                Content.transform.localPosition = Vector3.up * 6.3f;
                Vector4 baseClipRegion = ChatViewPanel.baseClipRegion;
                baseClipRegion.x = 0f;
                baseClipRegion.y = 264f;
                baseClipRegion.z = 612.3f;
                baseClipRegion.w = 619f;
                ChatViewPanel.baseClipRegion = baseClipRegion;
                InputCollider.center = new Vector3(272.8f, -43.2f, 0f);
                InputCollider.size = new Vector3(573.8f, 126f, 0f);
            }
            // Set on every call so the label's height follows its text, which is the height the
            // checks above read on the next call.
            Content.overflowMethod = UILabel.Overflow.ResizeHeight;
        }
    }

    /// <summary>
    /// Shared by the input budget (twice this many width units), the displayed remaining count, and
    /// UpdateFrame's label-height threshold.
    /// </summary>
    private const int mMaxInputCharCount = 50;

    private UI_GuildChat_View mView;

    private UI_GuildChat_Logic.ChatType mCurChatType;

    /// <summary>
    /// One built-flag per ChatType, indexed by the enum value.
    /// </summary>
    private bool[] mValued;

    /// <summary>
    /// Local position for the next new entry; reset by InitPage and advanced by each entry's height
    /// plus mHeightSpace.
    /// </summary>
    private Vector3 mLastChatPos;

    private float mHeightSpace = 40f;

    /// <summary>
    /// Entries that GetNewChat matches against incoming chats by sender index and text; a matched
    /// entry is refreshed and removed from the list.
    /// </summary>
    private List<UI_SubChat_Logic> mSendList = new List<UI_SubChat_Logic>();

    public UI_GuildChat_Logic.ChatType CurChatType
    {
        get
        {
            return this.mCurChatType;
        }
    }

    protected override void Awake()
    {
        this.mView = base.gameObject.GetComponent<UI_GuildChat_View>();
        base.Awake();
    }

    public void OpenUI(UI_GuildChat_Logic.ChatType chatType, List<ChatInfo> chatInfo, List<UI_GuildChat_Logic.ChatType> activedChatType, UIEventListener.VoidDelegate chooseWorldChatDelegate, UIEventListener.VoidDelegate chooseGuildChatDelegate, UIEventListener.VoidDelegate chooseCampsiteChatDelegate, UIEventListener.VoidDelegate chooseCommandDelegate, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate sendChatDelegate, UIEventListener.VoidDelegate sendAgainDelegate)
    {
        // Reset on every open, so each page goes through InitPage again the first time SwitchChat
        // shows it.
        this.mValued = new bool[4];
        if (this.mView == null)
        {
            return;
        }
        UIEventListener.Get(this.mView.QuitBtn).onClick = quitDelegate;
        this.mView.WorldChatTag.SetDelegate(chooseWorldChatDelegate);
        this.mView.GuildChatTag.SetDelegate(chooseGuildChatDelegate);
        this.mView.CampsiteChatTag.SetDelegate(chooseCampsiteChatDelegate);
        this.mView.CommandTag.SetDelegate(chooseCommandDelegate);
		// The campsite tab is hidden regardless of activedChatType, although UpdateTag still sets
		// its lock state.
		this.mView.CampsiteChatTag.gameObject.SetActive(false);
        // The command tab is shown only for a GM level above zero.
        if (PlayerPrefsBridge.Instance.GMLevel > 0)
        {
            this.mView.CommandTag.gameObject.SetActive(true);
        }
        else
        {
            this.mView.CommandTag.gameObject.SetActive(false);
        }
        this.UpdateTag(activedChatType);
		// SwitchChat runs before base.OpenUI, so the first page is built before the base open
		// runs.
		this.SwitchChat (chatInfo, chatType,sendChatDelegate, sendAgainDelegate);
        base.OpenUI();
    }

    public override void ClosedUI(float delayTime = 1f)
    {
        base.ClosedUI(delayTime);
    }

    public void SwitchChat(List<ChatInfo> chatInfo, UI_GuildChat_Logic.ChatType type, UIEventListener.VoidDelegate sendChatDelegate, UIEventListener.VoidDelegate sendAgainDelegate)
    {
        this.mCurChatType = type;
        // The send button is rebound on every switch, so each channel can use its own send
        // handler.
        UIEventListener.Get(this.mView.SendContentBtn).onClick = sendChatDelegate;
        this.mView.WorldChatTag.SetChooseState(this.mCurChatType == UI_GuildChat_Logic.ChatType.WorldChat);
        this.mView.GuildChatTag.SetChooseState(this.mCurChatType == UI_GuildChat_Logic.ChatType.GuildChat);
        this.mView.CommandTag.SetChooseState(this.mCurChatType == UI_GuildChat_Logic.ChatType.Command);
        int typeIndex = (int)this.mCurChatType;
        bool swit = false;
        // Only the panel matching the type is active, and only its scroll view keeps the shared
        // scrollbar; the others are detached from it.
        for (int i = 0; i < 4; i++)
        {
            swit = (i == typeIndex);
            this.mView.SubChatPanel[i].SetActive(swit);
            this.mView.SubChatPanel[i].transform.GetChild(0).GetComponent<UIScrollView>().verticalScrollBar = (swit ? this.mView.ScrollBar : null);
        }
        // InitPage runs once per type per open.
        if (!this.mValued[typeIndex])
        {
            this.InitPage(chatInfo, this.mCurChatType, sendAgainDelegate);
        }
        this.mValued[typeIndex] = true;
        // Stopping first keeps a scroll animation started for another tab from running alongside
        // the new one; on a first build InitPage has already started one, which is restarted here.
        base.StopAllCoroutines();
        base.StartCoroutine(this.UpdateScrollView(type));
    }

    /// <summary>
    /// Instantiates one copy of SubChatTemplate per ChatInfo under the type's parent, stacks them
    /// downward from zero, and links each to the enclosing UIScrollView so dragging an entry
    /// scrolls the list. A null chatInfo yields an empty page. It also rewires the input's change
    /// handler and shows the full remaining count.
    /// </summary>
    private void InitPage(List<ChatInfo> chatInfo, UI_GuildChat_Logic.ChatType type, UIEventListener.VoidDelegate sendAgainDelegate)
    {        
        Transform subChatParent = this.mView.SubChatParent[(int)type].transform;
        UI_SubChat_Logic subChatLogic = null;
        GameObject entry = null;
        this.mLastChatPos = Vector3.zero;
        if (chatInfo != null)
        {
            for (int i = 0; i < chatInfo.Count; i++)
            {
                entry = UnityEngine.Object.Instantiate<GameObject>(this.mView.SubChatTemplate.gameObject);
                entry.transform.parent = subChatParent;
                entry.transform.localScale = Vector3.one;
                entry.transform.localPosition = this.mLastChatPos;
                entry.SetActive(true);
                subChatLogic = entry.AddComponent<UI_SubChat_Logic>();
                UIScrollView scrollView = subChatParent.parent.GetComponent<UIScrollView>();
                UIDragScrollView dragScroll = entry.GetComponent<UIDragScrollView>();
                if (scrollView != null)
                {
                    dragScroll.scrollView = scrollView;
                }
                subChatLogic.OpenUI(chatInfo[i], sendAgainDelegate);
                // Height is read after OpenUI fills the entry; a 60-high entry moves the next
                // position down by 100 with the 40 gap.
                this.mLastChatPos += Vector3.down * (subChatLogic.ChatUIHeight + this.mHeightSpace);
            }
        }
        base.StopAllCoroutines();
        base.StartCoroutine(this.UpdateScrollView(type));
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.target = this;
        eventDelegate.methodName = "_OnUpdateInputContentDelegate";
        // Cleared first so repeated builds do not stack handlers; the delegate is resolved by
        // method name, so renaming _OnUpdateInputContentDelegate breaks input handling.
        this.mView.ChatContent.onChange.Clear();
        this.mView.ChatContent.onChange.Add(eventDelegate);
        // Shows the full allowance of 50 as the remaining count.
        this.mView.RemainInputableChar.text = LTLocalization.Get(920560005, new object[]
		{
			UI_GuildChat_Logic.mMaxInputCharCount.ToString()
		});
    }

    /// <summary>
    /// Each tab is unlocked only when its type is in activedChatType, otherwise locked.
    /// </summary>
    private void UpdateTag(List<UI_GuildChat_Logic.ChatType> activedChatType)
    {
        bool hasGuildTab = activedChatType.Contains(UI_GuildChat_Logic.ChatType.GuildChat);
        if (hasGuildTab)
        {
            this.mView.GuildChatTag.SetTagUnlockState();
        }
        else
        {
            this.mView.GuildChatTag.SetTagLockState();
        }
        bool hasWorldTab = activedChatType.Contains(UI_GuildChat_Logic.ChatType.WorldChat);
        if (hasWorldTab)
        {
            this.mView.WorldChatTag.SetTagUnlockState();
        }
        else
        {
            this.mView.WorldChatTag.SetTagLockState();
        }
        bool hasCampsiteTab = activedChatType.Contains(UI_GuildChat_Logic.ChatType.CampsiteChat);
        if (hasCampsiteTab)
        {
            this.mView.CampsiteChatTag.SetTagUnlockState();
        }
        else
        {
            this.mView.CampsiteChatTag.SetTagLockState();
        }
        bool hasCommandTab = activedChatType.Contains(UI_GuildChat_Logic.ChatType.Command);
        if (hasCommandTab)
        {
            this.mView.CommandTag.SetTagUnlockState();
        }
        else
        {
            this.mView.CommandTag.SetTagLockState();
        }
        // Re-lays out the tag row after the lock states change.
        this.mView.TagSortor.Reposition();
    }

    /// <summary>
    /// Runs on every change of the input. Newlines are stripped, then characters are kept while a
    /// budget of 100 units lasts: characters above 0x7F cost 2, others 1. A character is kept
    /// before its cost is charged, so a 2-unit character with 1 unit left still fits and the budget
    /// clamps to 0. For example "ab" plus one CJK character leaves 96 units.
    /// </summary>
    public void _OnUpdateInputContentDelegate()
    {
        string input = this.mView.ChatContent.value;
        string keptInput = string.Empty;
        int unitBudget = 2 * UI_GuildChat_Logic.mMaxInputCharCount;
        int unitsLeft = unitBudget;
        input = input.Replace("\r", string.Empty);
        input = input.Replace("\n", string.Empty);
        for (int i = 0; i < input.Length && unitsLeft > 0; i++)
        {
            keptInput += input[i];
            if (input[i] > '\u007f')
            {
                unitsLeft = Mathf.Max(unitsLeft - 2, 0);
            }
            else
            {
                unitsLeft = Mathf.Max(unitsLeft - 1, 0);
            }
        }
        this.mView.ChatContent.value = keptInput;
        // Integer halving turns units back into displayed characters: 96 units show as 48, and 1
        // unit shows as 0.
        unitsLeft /= 2;
        this.mView.RemainInputableChar.text = LTLocalization.Get(920560005, new object[]
		{
			unitsLeft.ToString()
		});
        // Called after trimming so the frame height reflects the final text.
        this.mView.ChatInputFrame.UpdateFrame();
    }

    /// <summary>
    /// While mSendList has entries, the incoming chat only refreshes the first entry with the same
    /// sender index and text and removes it from the list; this branch creates no entry. Otherwise
    /// a new entry is appended at mLastChatPos as the last sibling, and the scroll animation
    /// restarts only when the type is the one currently shown.
    /// </summary>
    public void GetNewChat(ChatInfo chatInfo, UI_GuildChat_Logic.ChatType type, UIEventListener.VoidDelegate sendAgainDelegate)
    {
        Transform subChatParent = this.mView.SubChatParent[(int)type].transform;
        if (this.mSendList != null && this.mSendList.Count > 0)
        {
            for (int i = 0; i < this.mSendList.Count; i++)
            {
                if (this.mSendList[i].MChatInfo.SenderIdx == chatInfo.SenderIdx && this.mSendList[i].MChatInfo.Context == chatInfo.Context)
                {
                    this.mSendList[i].OpenUI(chatInfo, sendAgainDelegate);
                    this.mSendList.Remove(this.mSendList[i]);
                    break;
                }
            }
        }
        else
        {
            UI_SubChat_Logic subChatLogic = null;
            GameObject entry = UnityEngine.Object.Instantiate<GameObject>(this.mView.SubChatTemplate.gameObject);
            entry.transform.parent = subChatParent;
            entry.transform.localScale = Vector3.one;
            entry.transform.localPosition = this.mLastChatPos;
            entry.transform.SetAsLastSibling();
            entry.SetActive(true);
            UIScrollView scrollView = subChatParent.parent.GetComponent<UIScrollView>();
            UIDragScrollView dragScroll = entry.GetComponent<UIDragScrollView>();
            if (scrollView != null)
            {
                dragScroll.scrollView = scrollView;
            }
            subChatLogic = entry.AddComponent<UI_SubChat_Logic>();
            subChatLogic.OpenUI(chatInfo, sendAgainDelegate);
            this.mLastChatPos += Vector3.down * (subChatLogic.ChatUIHeight + this.mHeightSpace);
            if (this.mCurChatType == type)
            {
                base.StopAllCoroutines();
                base.StartCoroutine(this.UpdateScrollView(type));
            }
        }
        // Keeps at most 50 entries per page; the template is moved to the front before the oldest
        // entry is removed.
        if (subChatParent.childCount >= 51)
        {
            this.mView.SubChatTemplate.transform.SetAsFirstSibling();
            Transform oldest = subChatParent.GetChild(0) == this.mView.SubChatTemplate.transform ? subChatParent.GetChild(1) : subChatParent.GetChild(0);
            UnityEngine.Object.DestroyImmediate(oldest.gameObject);
        }
    }

    /// <summary>
    /// Adds a one-column UITable to the page on first use, asks it to reposition, and waits 0.2 s
    /// before reading positions. Pages with one child or fewer are left alone. When the newest
    /// entry's PlayerPortrait is disabled, the scrollbar moves over about 0.5 s toward 1 if that
    /// entry sits in the lower half of the camera viewport (y below 0.5), toward 0 otherwise, then
    /// snaps to the target.
    /// </summary>
    private IEnumerator UpdateScrollView(UI_GuildChat_Logic.ChatType type)
    {
        Transform parent = this.mView.SubChatParent[(int)type].transform;
        UITable table = parent.GetComponent<UITable>();
        if (table == null)
        {
            table = parent.gameObject.AddComponent<UITable>();
            table.columns = 1;
            table.hideInactive = true;
            table.keepWithinPanel = true;
        }
        table.repositionNow = true;
        yield return new WaitForSeconds(0.2f);
        if (parent.childCount > 1)
        {
            Transform lastestRecord = parent.GetChild(parent.childCount - 1);
            UI_SubChat_View subChat = lastestRecord.GetComponent<UI_SubChat_View>();
            if (!subChat.PlayerPortrait.enabled)
            {
                Vector3 viewPos = GUIBridge.Instance.UICamera.WorldToViewportPoint(lastestRecord.position);
                float targetValue = viewPos.y < 0.5f ? 1f : 0f;
                float animTime = 0f;
                while (animTime < 0.5f)
                {
                    // Lerping from the current value with a growing factor eases the move;
                    // onChange is fired by hand so the scroll view follows each value set in code.
                    this.mView.ScrollBar.value = Mathf.Lerp(this.mView.ScrollBar.value, targetValue, animTime / 0.5f);
                    EventDelegate.Execute(this.mView.ScrollBar.onChange);
                    animTime += Time.deltaTime;
                    yield return new WaitForSeconds(Time.deltaTime);
                }
                this.mView.ScrollBar.value = targetValue;
                EventDelegate.Execute(this.mView.ScrollBar.onChange);
            }
        }
        yield break;
    }

    public UIInput ChatContent
    {
        get
        {
            return this.mView.ChatContent;
        }
    }

    /// <summary>
    /// Empties the pending list when the window object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        this.mSendList.Clear();
    }
}
