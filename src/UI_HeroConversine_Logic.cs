/*
 * Runs a hero chat screen. It shows the hero's fragment progress and the goods a chat costs, then
 * plays one dialogue picked at random from the hero's dialogue list, one entry at a time, as
 * typewriter rows. OpenUI wires the buttons and picks mConversationID, and OnClickBegin shows
 * entry 1. Each row's finish callback reaches OnShowNext, which either schedules _ShowNextAnim
 * (auto-advance or a choice panel) or ends the chat through the result delegate. mEntryIdx is the
 * shared cursor into the dialogue table that OnShowNext, the choice handler and _ShowNextAnim read
 * and move. BackToReadyConversineView destroys the rows, refreshes the counts and picks a new
 * dialogue, and FavorDegreeChange animates the fragment change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;


public class UI_HeroConversine_Logic : BaseUIView
{
    /// <summary>
    /// Cached in Awake; every other method reaches the widgets through it, so Awake must have run
    /// before OpenUI.
    /// </summary>
    private UI_HeroConversine_View mView;
    /// <summary>
    /// Chosen at random from the hero's DialogueIdx in OpenUI and again in
    /// BackToReadyConversineView; every DialogueFetcher lookup pairs it with mEntryIdx.
    /// </summary>
    private int mConversationID;
    /// <summary>
    /// Rows created by CreatConversine; BackToReadyConversineView destroys them and empties the
    /// list. The list itself is only created in OpenUI.
    /// </summary>
    private List<GameObject> mConversationsObjectsList;

    /// <summary>
    /// Current entry of the dialogue: OnClickBegin sets it to 1, _ShowNextAnim moves it to a single
    /// follow-up, and the choice handler moves it to the picked option's entry.
    /// </summary>
    private int mEntryIdx = 0;
    /// <summary>
    /// Typewriter of the newest row; clicking ConversationBG finishes it at once.
    /// </summary>
    private TypewriterEffect mTypeEffect;
    private Hero mCurHero;
    /// <summary>
    /// True while the newest row is typing; Update plays the typing sound only then. OnShowNext
    /// clears it.
    /// </summary>
    private bool mIsSoundOpen = false;
    /// <summary>
    /// Character count of the typing label at the last sound, so Update can detect growth; reset to
    /// 0 by OnShowNext for the next row.
    /// </summary>
    private int mCharSize = 0;

    /// <summary>
    /// Receives the message index and the final StateIdx when a dialogue ends.
    /// </summary>
    private SendConversineResultDelegate mSendConversineResultDelegate;

    private string mHeroName;
    private string mPlayerselfName;

    /// <summary>
    /// Kept so that later steps (errors, end of chat, the goods element) can rebind AssistQuitBtn
    /// or the goods click to them.
    /// </summary>
    private UIEventListener.VoidDelegate mQuitDelegate;
    private UIEventListener.VoidDelegate mReplayDelegate;
    private UIEventListener.VoidDelegate mShowNeedGoodsDelegate;

    /// <summary>
    /// Set by SetHeroFragmentInfo to the owned fragment count, or 0 when none are owned.
    /// </summary>
    private int mPreFragmentCount;

    /// <summary>
    /// Loaded asynchronously by OpenUI only while null and cleared by ClosedUI, so each opening
    /// loads it again; until the load callback runs, typing stays silent.
    /// </summary>
    private AudioClip mTypeClip;
    private UILabel mTypeLabel;
    /// <summary>
    /// Goods element for the chat cost, created on the first SetConversationMaterialInfo and then
    /// reused.
    /// </summary>
    private UI_Goods_Element mConversationNeedGoods;

    protected override void Awake()
    {
        mView = gameObject.GetComponent<UI_HeroConversine_View>();
        base.Awake();
    }

    /// <summary>
    /// Toggles only the UISprite on Bg: true shows the background sprite, false hides it.
    /// </summary>
    public void SetBg(bool isClosed)
    {
        mView.Bg.GetComponent<UISprite>().enabled = isClosed;
    }

    /// <summary>
    /// 打开页面
    /// </summary>
    /// <param name="quitDelegate"></param>
    /// <param name="replayDelegate"></param>
    /// <param name="begineDelegate"></param>
    /// <param name="sendConversineResultDelegate">发送的对话的结果的代理</param>
    public void OpenUI(Hero hero, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate replayDelegate,
        UIEventListener.VoidDelegate begineDelegate, SendConversineResultDelegate sendConversineResultDelegate, UIEventListener.VoidDelegate showNeedGoodsDelegate, GameApp mGameapp)
    {
        base.OpenUI();

        // A fresh row list for each opening.
        mConversationsObjectsList = new List<GameObject>();
        UIEventListener.Get(mView.QuitBtn).onClick = quitDelegate;
        UIEventListener.Get(mView.BegineBtn).onClick = begineDelegate;

        // All choice buttons share one handler, which learns the picked option from the button's
        // name that ShowChoose assigns.
        for (int i = 0; i < mView.ChooseBtn.Length; i++)
        {
            UIEventListener.Get(mView.ChooseBtn[i]).onClick = _OnClickChooseBtnDelegate;
        }

        // A click anywhere on the chat background skips the current typewriter to its end.
        UIEventListener.Get(mView.ConversationBG.gameObject).onClick = _OnStopTypeEffectDelegate;
        mSendConversineResultDelegate = sendConversineResultDelegate;

        mQuitDelegate = quitDelegate;
        mReplayDelegate = replayDelegate;
        mShowNeedGoodsDelegate = showNeedGoodsDelegate;

        mCurHero = hero;
        mHeroName = hero.Name;
        // Localized name for the player side, kept with the hero name.
        mPlayerselfName = LTLocalization.Get(920570016);

        // Order matters: SetConversationMaterialInfo creates mConversationNeedGoods, so the guide
        // button check below must follow it.
        SetHeroBaseInfo(hero);
        SetHeroFragmentInfo(hero);
        SetConversationMaterialInfo(hero);

        if (mConversationNeedGoods != null)
        {
            mConversationNeedGoods.ActiveGuideInfoBtn(mGameapp);
        }

        // Random.Range with ints excludes the upper bound, so a list of 3 ids yields index 0, 1 or
        // 2.
        mConversationID = hero != null ? hero.DialogueIdx[Random.Range(0, hero.DialogueIdx.Length)] : 0;

        if (mTypeClip == null)
        {
            // The callback keeps only a non-null clip, so a failed load leaves the field null and
            // a later opening tries again.
            AssetsBridge.Instance.AsyncSpawnBunlde<AudioClip>(SoundBridge.Sound_Ui, "UI_herochat", (AudioClip clip) =>
            {
                if (clip != null)
                {
                    mTypeClip = clip;
                }
            });
        }
    }

    public override void ClosedUI(float delay = 0f)
    {
        // The clip is dropped here, so OpenUI requests it again on the next opening.
        this.mTypeClip = null;
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        UIEventListener.Get(mView.BegineBtn).onClick = null;
        for (int i = 0; i < mView.ChooseBtn.Length; i++)
        {
            UIEventListener.Get(mView.ChooseBtn[i]).onClick = null;
        }
        // The object is hidden before the base close runs.
        gameObject.SetActive(false);
        base.ClosedUI();
    }

    /// <summary>
    /// Plays the typing sound once per change in the label's character count while a row is typing.
    /// For example, text growing from 4 to 5 characters plays the clip, and the next frame at 5
    /// characters plays nothing.
    /// </summary>
    protected override void Update()
    {
        if (mIsSoundOpen)
        {
            if (mTypeLabel != null && mTypeLabel.text.ToCharArray().Length != mCharSize)
            {
                mCharSize = mTypeLabel.text.ToCharArray().Length;
                if (mTypeClip != null)
                {
                    SoundBridge.Instance.Play(mTypeClip, false);
                }
            }
        }
    }

    /// <summary>
    /// 设置英雄基本信息
    /// </summary>
    /// <param name="hero"></param>
    private void SetHeroBaseInfo(Hero hero)
    {
        // The name tag is created once and cached on the view, with its description hidden. If
        // creation fails, the method logs and returns before the name and profession icon are set.
        if (mView.HeroNameTagElement == null)
        {
            UI_HeroNameTag_Element tagElemnet = GUIBridge.Instance.CreateHeroNameTagElement(mView.HeroNameTagContainer.transform);
            if (tagElemnet == null)
            {
                LogListener.LogError("CreateHeroNameTagElement failed");
                return;
            }

            tagElemnet.heroDescriptionLabel.gameObject.SetActive(false);
            mView.HeroNameTagElement = tagElemnet;
        }

        if (mView.HeroNameTagElement != null)
        {
            mView.HeroNameTagElement.SetNameTag(hero);
            // Shown as title and name joined by a space.
            mView.HeroName.text = hero.DispTitle + " " + hero.Name;
            mView.HeroType.spriteName = GUIBridge.GetHeroProfIcon(hero.Type);
        }
    }

    /// <summary>
    /// 设置英雄碎片信息
    /// </summary>
    /// <param name="hero"></param>
    private void SetHeroFragmentInfo(Hero hero)
    {
        string fragmentInfo = string.Empty;
        // Owned fragments of this hero; null when the player has none.
        Goods goods = PlayerPrefsBridge.Instance.GetGoodsById(hero.FragmentIdx);
        Hero heroInInventory = PlayerPrefsBridge.Instance.GetHeroByGId(hero.Idx);

        // A hero not yet owned needs FragmentAmount fragments; an owned hero needs the amount in
        // UpQualityGoods1[1].
        int needFragment = (heroInInventory == null ? hero.FragmentAmount : heroInInventory.UpQualityGoods1[1]);

        if (goods != null)
        {
            mPreFragmentCount = goods.Count;
            // Progress is owned over needed: 30 of 50 gives 0.6. A surplus gives a value above 1.
            mView.RecruitProgress.value = (float)goods.Count / (float)needFragment;

            // NGUI color tags: green when the count meets the need, red otherwise; [-] closes the
            // color.
            string countColor = goods.Count >= needFragment ? "[00ff00]" : "[ff0000]";
            fragmentInfo = LTLocalization.Get(920000013, countColor + goods.Count + "[-]", needFragment);
        }
        else
        {
            mPreFragmentCount = 0;
            mView.RecruitProgress.value = 0;
            fragmentInfo = LTLocalization.Get(920000013, "[ff0000]" + 0 + "[-]", needFragment);
        }

        mView.CurFrogmentInfo.text = fragmentInfo;
        // The bar turns light cyan once the value reaches 1.
        mView.RecruitProgress.foregroundWidget.color = mView.RecruitProgress.value < 1.0f ? Color.white : new Color(100 / 255.0f, 1, 1);
        mView.CurFrogmentInfo.color = Color.white;
    }

    /// <summary>
    /// Restyles a generic goods element for this screen. Both labels get left alignment and a dark
    /// brown outline. The count label is anchored to the name label's right edge with offsets 8 to
    /// 96 across and -7 to 7 vertically. The component is disabled while the anchors change and
    /// then enabled again. Clicking the element calls the show-needs delegate, which must already
    /// be stored, as OpenUI does before calling SetConversationMaterialInfo.
    /// </summary>
    private void ProcessConversationNeedGoods()
    {
        if (mConversationNeedGoods == null) return;

        mConversationNeedGoods.Name.alignment = NGUIText.Alignment.Left;
        mConversationNeedGoods.Name.pivot = UIWidget.Pivot.Left;
        mConversationNeedGoods.Name.effectColor = new Color(72 / 255.0f, 48 / 255.0f, 21 / 255.0f);
        mConversationNeedGoods.Name.effectStyle = UILabel.Effect.Outline8;
        mConversationNeedGoods.Name.width = 76;
        mConversationNeedGoods.Name.overflowMethod = UILabel.Overflow.ResizeFreely;
        mConversationNeedGoods.Name.transform.localPosition = Vector3.right * 54;
        mConversationNeedGoods.Name.color = Color.white;
        mConversationNeedGoods.CountLabel.alignment = NGUIText.Alignment.Left;
        mConversationNeedGoods.CountLabel.pivot = UIWidget.Pivot.Left;
        mConversationNeedGoods.CountLabel.effectColor = new Color(72 / 255.0f, 48 / 255.0f, 21 / 255.0f);
        mConversationNeedGoods.CountLabel.effectStyle = UILabel.Effect.Outline8;
        mConversationNeedGoods.CountLabel.transform.localPosition = Vector3.right * 140;
        mConversationNeedGoods.enabled = false;
        mConversationNeedGoods.CountLabel.SetAnchor(mConversationNeedGoods.Name.transform);
        mConversationNeedGoods.CountLabel.leftAnchor.relative = 1.0f;
        mConversationNeedGoods.CountLabel.leftAnchor.absolute = 8;
        mConversationNeedGoods.CountLabel.rightAnchor.relative = 1.0f;
        mConversationNeedGoods.CountLabel.rightAnchor.absolute = 96;
        mConversationNeedGoods.CountLabel.topAnchor.relative = 1.0f;
        mConversationNeedGoods.CountLabel.topAnchor.absolute = 7;
        mConversationNeedGoods.CountLabel.bottomAnchor.relative = 0.0f;
        mConversationNeedGoods.CountLabel.bottomAnchor.absolute = -7;

        mConversationNeedGoods.enabled = true;
        UIEventListener.Get(mConversationNeedGoods.gameObject).onClick = this.mShowNeedGoodsDelegate;
        // The add button's collider is disabled, so it takes no clicks itself.
        BoxCollider boxCollder = mConversationNeedGoods.AddBtn.GetComponent<BoxCollider>();
        if (boxCollder != null)
        {
            boxCollder.enabled = false;
        }
    }

    /// <summary>
    /// TalkGoods[0] is the goods id a chat costs and TalkGoods[1] the amount needed. When none are
    /// owned, a copy is fetched for display and ownedCount stays 0. If even the copy is null, the
    /// element is left unchanged.
    /// </summary>
    private void SetConversationMaterialInfo(Hero hero)
    {
        Goods goodsOwned = PlayerPrefsBridge.Instance.GetGoodsById(hero.TalkGoods[0]);
        int ownedCount = 0;
        if (goodsOwned != null)
        {
            ownedCount = goodsOwned.Count;
        }
        else
        {
            goodsOwned = Goods.GoodsFetcher.GetGoodsCopy(hero.TalkGoods[0]);
        }

        if (goodsOwned != null)
        {
            if (mConversationNeedGoods == null)
            {
                mConversationNeedGoods = GUIBridge.Instance.CreateGoodsElement(mView.NeedGoodsParent);
                ProcessConversationNeedGoods();
            }
            goodsOwned.Count = goodsOwned.Count;
            mConversationNeedGoods.SetValue(goodsOwned, false);
            mConversationNeedGoods.AddBtn.gameObject.SetActive(true);
            // The owned count is red when short. For example, 2 owned of 5 shows a red 2; at 5 or
            // more the count is plain.
            mConversationNeedGoods.CountLabel.text = ownedCount < hero.TalkGoods[1] ? LTLocalization.Get(920000013, "[ff0000]" + ownedCount + "[-]", hero.TalkGoods[1]) : LTLocalization.Get(920000013, ownedCount, hero.TalkGoods[1]);
        }
    }

    /// <summary>
    /// 立即聊天按钮被点击
    /// </summary>
    public void OnClickBegin()
    {
        // Switches to the chat panel: quit and dragging are off until the chat ends or fails.
        mView.QuitBtn.SetActive(false);
        mView.ConversinePanel.SetActive(true);
        mView.BegineConversine.SetActive(false);
        mView.ConversationBG.gameObject.SetActive(true);
        mView.ConversationDragBtn.enabled = false;

        // Every dialogue starts at entry 1.
        mEntryIdx = 1;

        Dialogue conversion = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mEntryIdx);
        if (conversion != null)
        {
            string conversionStr = conversion.DialogueText;
            CreatConversine(conversion.ActorName, conversionStr);
        }
        else
        {
            ExceptionOut();
        }
    }

    /// <summary>
    /// Recovery path for a missing entry: quit is shown again, AssistQuitBtn is bound to the quit
    /// delegate, dragging is restored, and the dialogue id is logged.
    /// </summary>
    private void ExceptionOut()
    {
        mView.QuitBtn.SetActive(true);
        Collider QuitBtnCollider = mView.AssistQuitBtn.GetComponent<Collider>();
        QuitBtnCollider.enabled = true;
        UIEventListener.Get(mView.AssistQuitBtn).onClick = mQuitDelegate;
        mView.ConversationDragBtn.enabled = true;

        LogListener.LogError("对话出错 对话已结束 请检查对话id = " + mConversationID);
    }

    /// <summary>
    /// 创建一句对话
    /// </summary>
    public void CreatConversine(string speaker, string conversine)
    {
        EventDelegate eventDelegate = null;
        // Exact match on the hero name; any other speaker, including the localized player name, is
        // drawn on the player side.
        UI_HeroConversation_SubDialogue.SpeakerType speakerType =
            speaker.Equals(mHeroName) ? UI_HeroConversation_SubDialogue.SpeakerType.Hero : UI_HeroConversation_SubDialogue.SpeakerType.Player;

        UI_HeroConversation_SubDialogue newSubDialogue = GameObject.Instantiate(mView.SubDialogueTemple);

        if (newSubDialogue != null)
        {
            newSubDialogue.transform.SetParent(mView.SubDialogueParent.transform);
            newSubDialogue.transform.localScale = Vector3.one;

            // The parent's child count includes the new row, so the third row sits at -2 *
            // cellHeight.
            newSubDialogue.transform.localPosition = Vector3.down * mView.SubDialogueParent.cellHeight * (mView.SubDialogueParent.transform.childCount - 1);
            newSubDialogue.gameObject.SetActive(true);

            // OnShowNext is named only through this string, so a rename breaks the link to the
            // row's finish callback without a compile error.
            eventDelegate = new EventDelegate(this, "OnShowNext");
            newSubDialogue.Init(speaker, conversine, speakerType, eventDelegate);
            mTypeEffect = newSubDialogue.ContentTypewriterEffect;
            mTypeLabel = mTypeEffect.GetComponent<UILabel>();

            mConversationsObjectsList.Add(newSubDialogue.gameObject);

            // Enables the typing sound in Update for this row.
            mIsSoundOpen = true;

            // Scrolls the container up one cell from where it is now, over 0.2 seconds;
            // BackToReadyConversineView restores the start position.
            Vector3 targetPos = mView.SubDialogueParent.transform.localPosition + Vector3.up * mView.SubDialogueParent.cellHeight;

            iTween.MoveTo(mView.SubDialogueParent.gameObject, iTween.Hash("islocal", true, "position", targetPos, "time", 0.2f));
        }
    }

    /// <summary>
    /// 显示下一句对话
    /// </summary>
    private void OnShowNext()
    {
        // The typing sound stops and the count resets before the next row.
        mIsSoundOpen = false;
        mCharSize = 0;
        Dialogue curConversation = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mEntryIdx);

        if (curConversation != null)
        {
            // An entry ends the dialogue when NextIdx is missing or empty, or when its first value
            // is 0; its StateIdx is then sent as the outcome.
            if (curConversation.NextIdx != null && curConversation.NextIdx.Length > 0 && curConversation.NextIdx[0] != 0)
            {
                StartCoroutine(_ShowNextAnim(1.0f));
            }
            else
            {
                _EndConversine(curConversation.StateIdx);
            }
        }
        else
        {
            ExceptionOut();
        }
    }

    /// <summary>
    /// 聊天结束 发送聊天结果（包含心情状态）
    /// </summary>
    /// <param name="stateId"></param>
    private void _EndConversine(int stateId)
    {
        // Reports GetMsgIdx and the end state through the delegate, then shows the quit button.
        mSendConversineResultDelegate(GetMsgIdx(), stateId);
        mView.QuitBtn.SetActive(true);

        LogListener.Log("对话结束");
    }

    /// <summary>
    /// After 2 seconds, shows the tap-to-quit tip and enables AssistQuitBtn, bound to the replay
    /// delegate, and restores dragging.
    /// </summary>
    public IEnumerator ProcessEnd()
    {
        yield return new WaitForSeconds(2.0f);
        mView.ClickQuitTips.gameObject.SetActive(true);
        Collider QuitBtnCollider = mView.AssistQuitBtn.GetComponent<Collider>();
        QuitBtnCollider.enabled = true;
        UIEventListener.Get(mView.AssistQuitBtn).onClick = mReplayDelegate;
        mView.ConversationDragBtn.enabled = true;

        LogListener.Log("对话结束");
    }

    /// <summary>
    /// 显示选项
    /// </summary>
    private void ShowChoose(Dictionary<int, string> contextDic)
    {
        // Only 2 or 3 options are valid: ChoosePanel[0] serves two and ChoosePanel[1] serves
        // three. Any other count logs an error and re-enables quitting.
        int choiceCount = contextDic.Count;

        if (choiceCount == 2 || choiceCount == 3)
        {
            Transform choseBtnTrans;
            int[] choiceIndex = new int[choiceCount];

            int choiceCountIdx = choiceCount == 2 ? 0 : 1;

            mView.ChoosePanel[choiceCountIdx].SetActive(true);

            // Keys are copied in the dictionary's enumeration order. Child i gets that key's text
            // and the key as its name, and the key is the NextIdx position the click handler reads
            // back. For keys 2, 0, 1, child 0 is named "2".
            contextDic.Keys.CopyTo(choiceIndex, 0);

            for (int i = 0; i < choiceCount; i++)
            {
                choseBtnTrans = mView.ChoosePanel[choiceCountIdx].transform.GetChild(i);
                choseBtnTrans.GetComponentInChildren<UILabel>().text = contextDic[choiceIndex[i]];
                choseBtnTrans.name = choiceIndex[i].ToString();
            }
        }
        else
        {
            LogListener.LogError("出错了：不能存在只有一个的选项,或Actor信息不匹配，或ID = " + mConversationID + " 对话内容过短，检查对话");

            mView.QuitBtn.SetActive(true);
            Collider QuitBtnCollider = mView.AssistQuitBtn.GetComponent<Collider>();
            QuitBtnCollider.enabled = true;
            UIEventListener.Get(mView.AssistQuitBtn).onClick = mQuitDelegate;
        }
    }

    /// <summary>
    /// 选项被点击
    /// </summary>
    public void _OnClickChooseBtnDelegate(GameObject obj)
    {
        int index = 0;
        // A name that fails to parse leaves index at 0.
        int.TryParse(obj.name, out index);
        Dialogue curConversation = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mEntryIdx);

        // The parsed index must fall inside the current entry's NextIdx.
        if (curConversation != null && curConversation.NextIdx != null && curConversation.NextIdx.Length > index)
        {
            // The cursor jumps to the chosen entry. After a 1 second delay its full text is shown
            // as the reply, while the button showed only the text before the first comma.
            mEntryIdx = curConversation.NextIdx[index];
            curConversation = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mEntryIdx);
            string curContext = curConversation.DialogueText;
            StartCoroutine(_PlayerAnswerAnim(curConversation.ActorName, curContext));
        }
        else
        {
            ExceptionOut();
        }

        // Both choice panels are hidden whatever the outcome.
        for (int i = 0; i < mView.ChoosePanel.Length; i++)
        {
            mView.ChoosePanel[i].SetActive(false);
        }
    }

    /// <summary>
    /// 显示玩家选择的回复的话
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    private IEnumerator _PlayerAnswerAnim(string actorname, string selectionContent)
    {
        // A 1 second pause before the reply row appears.
        yield return new WaitForSeconds(1.0f);

        CreatConversine(actorname, selectionContent);
    }

    /// <summary>
    /// 显示下一个Entry
    /// </summary>
    private IEnumerator _ShowNextAnim(float delay)
    {
        // Re-reads the entry at the cursor; a missing entry ends through ExceptionOut without
        // waiting.
        Dialogue curConversation = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mEntryIdx);

        if (curConversation == null)
        {
            ExceptionOut();
            yield break;
        }

        yield return new WaitForSeconds(delay); //让主角台词显示停顿一会

        // More than one follow-up means a choice; exactly one follows on automatically.
        if (curConversation.NextIdx.Length > 1)
        {
            int count = curConversation.NextIdx.Length;
            // At most 3 options are offered; any follow-ups beyond the first three are ignored.
            int optCount = Mathf.Min(3, count);
            int[] NextIdxArr = curConversation.NextIdx;
            Dictionary<int, string> contextDic = new Dictionary<int, string>();
            int index = 0;

            System.Collections.Generic.List<int> randomNum = new System.Collections.Generic.List<int>();
            // Draws values in [0, optCount) until each has been drawn once, which shuffles the
            // option order. With 3 options the order could be 2, 0, 1.
            while (randomNum.Count < optCount)
            {
                index = Random.Range(0, optCount);
                if (!randomNum.Contains(index))
                {
                    randomNum.Add(index);
                }
            }

            for (int i = 0; i < optCount; i++)
            {
                index = randomNum[i];
                curConversation = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, NextIdxArr[index]);
                if (curConversation != null)
                {
                    // Keyed by the position in NextIdxArr, not by entry id. A missing entry is
                    // skipped, which can leave a count that ShowChoose rejects.
                    contextDic.Add(index, curConversation.DialogueText);

                    // Option text is cut at the first ASCII comma, or else at the first full-width
                    // comma.
                    if (contextDic[index].Contains(","))
                    {
                        contextDic[index] = contextDic[index].Split(',')[0];
                    }
                    else if (contextDic[index].Contains("，"))
                    {
                        contextDic[index] = contextDic[index].Split('，')[0];
                    }
                }
            }

            ShowChoose(contextDic);
        }
        else if (curConversation.NextIdx.Length > 0)
        {
            // Single follow-up: the cursor advances and the row is shown at once.
            mEntryIdx = curConversation.NextIdx[0];
            curConversation = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mEntryIdx);

            if (curConversation != null)
            {
                string curContext = curConversation.DialogueText;
                CreatConversine(curConversation.ActorName, curContext);
            }
            else
            {
                ExceptionOut();
            }
        }
        else
        {
            LogListener.Log("对话结束,沒有下一句");
        }
    }

    /// <summary>
    /// 对话内容Panel被点击，跳过特效到最后
    /// </summary>
    /// <param name="btn"></param>
    private void _OnStopTypeEffectDelegate(GameObject btn)
    {
        // Finish jumps the current typewriter to its full text.
        if (mTypeEffect != null)
        {
            mTypeEffect.Finish();
        }
    }

    /// <summary>
    /// 获取发送给服务器的Idx
    /// </summary>
    /// <returns></returns>
    public int GetMsgIdx()
    {
        // Sends the hero index when GetHeroById finds the hero, otherwise the hero's fragment
        // index.
        int heroIdx = (mCurHero.Idx);
        Hero hero = PlayerPrefsBridge.Instance.GetHeroById(mCurHero.Idx);
        if (hero == null)
        {
            heroIdx = mCurHero.FragmentIdx;
        }

        return heroIdx;
    }

    /// <summary>
    /// 回到准备对话界面
    /// </summary>
    public void BackToReadyConversineView()
    {
        // Resets the page to the ready state: tips and chat panel hidden, AssistQuitBtn collider
        // off, rows destroyed.
        mView.AddTips.SetActive(false);
        mView.ReduceTips.SetActive(false);
        mView.ConversinePanel.SetActive(false);
        mView.ConversationBG.gameObject.SetActive(false);
        mView.ClickQuitTips.gameObject.SetActive(false);
        Collider QuitBtnCollider = mView.AssistQuitBtn.GetComponent<Collider>();
        QuitBtnCollider.enabled = false;
        mView.BegineConversine.SetActive(true);
        mView.QuitBtn.SetActive(true);
        foreach (GameObject go in mConversationsObjectsList)
        {
            GameObject.Destroy(go);
        }

        mConversationsObjectsList.Clear();
        // The start position that each CreatConversine moves up from by one cell.
        mView.SubDialogueParent.transform.localPosition = new Vector3(0.0f, -160.0f, 0.0f);


        // Counts are read again here to reflect the chat's result.
        SetHeroFragmentInfo(mCurHero);
        SetConversationMaterialInfo(mCurHero);

        // A new random dialogue for the next chat.
        mConversationID = mCurHero != null ? mCurHero.DialogueIdx[Random.Range(0, mCurHero.DialogueIdx.Length)] : 0;
    }

    /// <summary>
    /// 心情值发生变化导致英雄碎片数的增加和减少（与服务器交互后）
    /// </summary>
    /// <param name="addFavorDegree"></param>
    public void FavorDegreeChange(bool addFavorDegree, int fragmentChangeCount)
    {
        StartCoroutine(_FavorDegreeChange(addFavorDegree, fragmentChangeCount));
    }

    /// <summary>
    /// Shows good or bad mood tips with two effects and then animates the fragment count. The tips
    /// object must have at least two children, since the effects go under child 0 and child 1.
    /// </summary>
    private IEnumerator _FavorDegreeChange(bool addFavorDegree, int fragmentChangeCount)
    {
        GameObject tips = null;
        GameObject heartEffect = null;
        GameObject boxEffect = null;
        if (addFavorDegree)
        {
            tips = mView.AddTips;
            heartEffect = GUIBridge.Instance.CreatEffect("Fx_feel_good_heart");
            boxEffect = GUIBridge.Instance.CreatEffect("Fx_feel_good_heart_box");
        }
        else
        {
            tips = mView.ReduceTips;
            heartEffect = GUIBridge.Instance.CreatEffect("Fx_feel_bad_heart");
            boxEffect = GUIBridge.Instance.CreatEffect("Fx_feel_bad_tears");
        }

        if (heartEffect != null)
        {
            heartEffect.transform.SetParent(tips.transform.GetChild(0));
            heartEffect.transform.localPosition = Vector3.zero;
            heartEffect.transform.localScale = Vector3.one;
        }

        if (boxEffect != null)
        {
            boxEffect.transform.SetParent(tips.transform.GetChild(1));
            boxEffect.transform.localPosition = Vector3.zero;
            boxEffect.transform.localScale = Vector3.one;
        }

        if (addFavorDegree)
        {
            mView.AddFragmentTips.text = "+" + fragmentChangeCount;
            // The change label gets its text now but stays hidden until the end, about 1.5 seconds
            // later.
            mView.AddFragmentTips.enabled = false;
        }
        else
        {
            mView.ReduceFragmentTips.text = "-" + fragmentChangeCount;
            mView.ReduceFragmentTips.enabled = false;
        }

        tips.SetActive(true);

        yield return new WaitForSeconds(1.0f);

        // The count label starts at 3x scale and shrinks to 1.2x over 0.3 seconds.
        mView.CurFrogmentInfo.transform.localScale = Vector3.one * 3.0f;
        iTween.ScaleTo(mView.CurFrogmentInfo.gameObject, Vector3.one * 1.2f, 0.3f);
        string fragmentInfo = string.Empty;

        Hero heroInInventory = PlayerPrefsBridge.Instance.GetHeroByGId(mCurHero.Idx);
        int curFragmentCount = 0;
        // Fragments are read by FragmentIdx directly, as in SetHeroFragmentInfo, whether or not
        // the hero is in inventory.
        Goods goods = PlayerPrefsBridge.Instance.GetGoodsById(mCurHero.FragmentIdx);
        if (goods != null)
        {
            curFragmentCount = goods.Count;
        }

        // Same need rule as SetHeroFragmentInfo: FragmentAmount when not owned, UpQualityGoods1[1]
        // when owned.
        int needFragment = (heroInInventory == null ? mCurHero.FragmentAmount : heroInInventory.UpQualityGoods1[1]);

        // The color follows the direction of the change, green for a gain and red for a loss, not
        // whether the need is met.
        fragmentInfo = addFavorDegree ? LTLocalization.Get(920000013, "[00ff00]" + curFragmentCount + "[-]", needFragment) : LTLocalization.Get(920000013, "[ff0000]" + curFragmentCount + "[-]", needFragment);
        mView.RecruitProgress.value = (float)curFragmentCount / (float)needFragment;

        mView.CurFrogmentInfo.text = fragmentInfo;
        mView.RecruitProgress.foregroundWidget.color = mView.RecruitProgress.value < 1.0f ? Color.white : new Color(100 / 255.0f, 1, 1);

        yield return new WaitForSeconds(0.5f);
        // After a further 0.5 seconds, the change label appears and scales down from 3x over 0.5
        // seconds.
        if (addFavorDegree)
        {
            mView.AddFragmentTips.enabled = true;
            iTween.ScaleFrom(mView.AddFragmentTips.gameObject, Vector3.one * 3.0f, 0.5f);
        }
        else
        {
            mView.ReduceFragmentTips.enabled = true;
            iTween.ScaleFrom(mView.ReduceFragmentTips.gameObject, Vector3.one * 3.0f, 0.5f);
        }
    }

    /// <summary>
    /// Exposes the current dialogue entry index.
    /// </summary>
    public int Idx
    {
        get { return mEntryIdx; }
    }

    /// <summary>
    /// Exposes the hero passed to OpenUI.
    /// </summary>
    public Hero CurHero
    {
        get { return mCurHero; }
    }
}
