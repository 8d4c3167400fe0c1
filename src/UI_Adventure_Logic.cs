/*
 * Runs the adventure-screen HUD on top of the UI_Adventure_View it finds on the same object. It
 * wires the button callbacks handed to OpenUI and shows treasure-map search progress. It also
 * plays the treasure-piece pickup and full-map reveal sequences, keeps a hero speech bubble pinned
 * over a world transform with typewriter text, and toggles task and exit-state widgets. The timed
 * sequences are coroutines that chain iTween tweens with WaitForSeconds delays. The one-shot
 * callbacks stored in fields are fired at the end of those sequences. Update drives the bubble
 * through its BubbleState values, and HideUI uses mUpdateTreasureValue, written by the search
 * animation, to catch the percentage label up.
 */
using UnityEngine;
using System.Collections;

public class UI_Adventure_Logic : BaseUIView
{
    public const float PreEventTipsTime = 1.3f; //  屏蔽旋风测试之前事件提示的时间

    public enum UIPartOpration
    {
        Hide,
        Show
    }

    /// <summary>
    /// Nine screen regions in order from TopLeft to BottomRight, the same count as the
    /// UIPartOriLocalPos array.
    /// </summary>
    public enum UI_Part
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    /// <summary>
    /// Bubble lifecycle: Scale while the pop-in tween runs, TypeWrite while text is revealed, Idle
    /// while the post-typing timer runs down, and Die when the bubble is hidden and Update skips
    /// it.
    /// </summary>
    private enum BubbleState
    {
        Idle,
        Scale,
        TypeWrite,
        Die
    }

    /// <summary>
    /// Static, so the character list is loaded once and shared by every instance; FixBrokenWord
    /// fills it on first use.
    /// </summary>
    private static string mChineseTxt = null;

    private UI_Adventure_View mView;
    /// <summary>
    /// One slot per UI_Part value.
    /// </summary>
    private Vector3[] UIPartOriLocalPos = new Vector3[9];

    private TypewriterEffect mTypeWrite;                                    // 英雄说话气泡的打字机
    /// <summary>
    /// OpenUI appends the quest guide template on every call, so ClosedUI detaches each entry's
    /// click handler and empties the list.
    /// </summary>
    private ArrayList<GameObject> mQuestDirections = new ArrayList<GameObject>();
    private Transform mHeroLeader;                        // 英雄说话的人
    private Transform mControllerHead;                    // 作为比较的队员 为空或者和说话的人一样则和主角一个规则
    private BubbleState mBubbleState;                               // 英雄气泡显示、说话状态
    private string mBubbleContent;                                  // 英雄说话的内容
    /// <summary>
    /// Reset to 3 seconds by ShowHeroBubble; Update only counts it down in the Idle state.
    /// </summary>
    private float mBubbleTime;                                      // 说话的时间
    /// <summary>
    /// Stored by OpenUI and cleared in ClosedUI.
    /// </summary>
    private UIEventListener.VoidDelegate mChangeQuestDelegate;
    /// <summary>
    /// One-shot callback: called and nulled either at once in _UpdateSearchProcessAnimation when
    /// the map is not yet full, or later in DelayHideTreasureMap after the full map has been shown.
    /// </summary>
    private UIEventListener.VoidDelegate mGetPieceCallBack;
    /// <summary>
    /// Captured in OpenUI and restored at the start of each pickup, because GetSuiPianAnimation
    /// moves the picture along its path and leaves it at the origin.
    /// </summary>
    private Vector3 mPieceLocation;                                 // 拾取图片初始化位置

    private bool mFirstChapter = false;                             // 是否第一章节

    /// <summary>
    /// Target progress as a whole percent, e.g. 0.456 becomes 45 by truncation; HideUI compares the
    /// label against it.
    /// </summary>
    private int mUpdateTreasureValue = 0;
    /// <summary>
    /// Kept so HideUI can destroy the search effect if the UI is hidden before the one-second wait
    /// in _UpdateSearchProcessAnimation ends.
    /// </summary>
    private GameObject mUpdateTreasureEffect;
    private GameObject mUpdateTreasureFlyEffect;
    // 地图显示逻辑相关
    private Vector3[] mTreasureLocationList = new Vector3[]{new Vector3(47f, -98f, 0), 
                                                            new Vector3(-124f, -214),
                                                            new Vector3( -98f, 193f, 0),
                                                            new Vector3(190f, -50f, 0),
                                                            new Vector3(90f, 163f, 0)};

    private long mCloseTotalMapTime = 0L;
    private bool mShouldHideTreasureMap = false;

    /// <summary>
    /// Invoked at the end of every _UpdateSearchProcessAnimation run and not cleared afterwards.
    /// </summary>
    private UIEventListener.VoidDelegate mGetTreasurePieceAnimCb;

    protected override void Awake()
    {
        // Every other method reads the view through this cached reference.
        mView = gameObject.GetComponent<UI_Adventure_View>();
        // Starting as Die keeps Update from positioning a bubble before ShowHeroBubble has set
        // mHeroLeader.
        mBubbleState = BubbleState.Die;

        base.Awake();
    }

    /// <summary>
    /// Binds the caller's click handlers and stores the change-task handler. It then records the
    /// guide template and the piece picture's rest position, and pre-builds font glyphs. Finally it
    /// opens the base view and hides it at once, so the screen stays invisible until ShowUI is
    /// called.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate leaveDungeonsDelegate,
                        UIEventListener.VoidDelegate forcusPlayerDelegate,
                        UIEventListener.VoidDelegate switchCameraViewDelegate,
                        UIEventListener.VoidDelegate changeTeamDelegate,
                        UIEventListener.VoidDelegate showTaskDelegate,
                        UIEventListener.VoidDelegate changeTaskDelegate,
                        UIEventListener.VoidDelegate focusOnTreasureDelegate,
                        UIEventListener.VoidDelegate showMailUIDelegate)
    {
        // The mail app calls _OpenMailButton back when its icon should appear.
        CommonMailApp.Instance.SetMailIconDelegates(_OpenMailButton);

        UIEventListener.Get(mView.LeaveDungeonsWndBtnListener).onClick = leaveDungeonsDelegate;
        UIEventListener.Get(mView.ForcusPlayerBtnListener).onClick = forcusPlayerDelegate;
        UIEventListener.Get(mView.SwitchCameraTypeBtnListener).onClick = switchCameraViewDelegate;
        UIEventListener.Get(mView.ChangeTeamBtnListener).onClick = changeTeamDelegate;
		UIEventListener.Get(mView.ShowTask).onClick = showTaskDelegate;
        UIEventListener.Get(mView.GotoTreasureBtn).onClick = focusOnTreasureDelegate;
        UIEventListener.Get(mView.MailBtnListener).onClick = showMailUIDelegate;
		mChangeQuestDelegate = changeTaskDelegate;

        mQuestDirections.Add(mView.QuestGuideTemplate);
        mPieceLocation = mView.TreasurePiecePic.transform.localPosition;

        FixBrokenWord();
        
        base.OpenUI();

        HideUI();
    }

    /// <summary>
    /// Always shows the mail button; the new-mail badge and its count are only set when there is at
    /// least one new mail, and this method never hides the badge.
    /// </summary>
    public void _OpenMailButton()
    {
        mView.MailBtnListener.SetActive(true);

        if (CommonMailApp.Instance.NewMailNumber > 0)
        {
            mView.NewMailHint.SetActive(true);
            mView.NewMailNumberLabel.text = CommonMailApp.Instance.NewMailNumber.ToString();
        }
    }

    /// <summary>
    /// The delay argument is not read; the base close always receives 1.0 seconds.
    /// </summary>
    public override void ClosedUI(float delay = 0.0f)
    {
        UIEventListener.Get(mView.LeaveDungeonsWndBtnListener).onClick = null;
        UIEventListener.Get(mView.ForcusPlayerBtnListener).onClick = null;
        UIEventListener.Get(mView.SwitchCameraTypeBtnListener).onClick = null;
        UIEventListener.Get(mView.ChangeTeamBtnListener).onPress = null;
		UIEventListener.Get(mView.ShowTask).onClick = null;
        UIEventListener.Get(mView.GotoTreasureBtn).onClick = null;

		for(int i = 0; i < mQuestDirections.Count; ++i)
		{
			UIEventListener.Get(mQuestDirections[i]).onClick = null;
		}
		mQuestDirections.Clear();

        // The typewriter component lives on the label object, so it is destroyed here rather than
        // left running after close.
        if(mTypeWrite != null)
        {
            Destroy(mTypeWrite);
            mTypeWrite = null;
        }
        mHeroLeader = null;
        mControllerHead = null;

        mChangeQuestDelegate = null;

        gameObject.SetActive(false);

        base.ClosedUI(1.0f);
    }

    /// <summary>
    /// Destroys in-flight search effects, then makes sure the percentage label is not left behind
    /// the target set by the last search animation.
    /// </summary>
    public void HideUI()
    {
        if (mUpdateTreasureEffect != null)
        {
            Destroy(mUpdateTreasureEffect);
            mUpdateTreasureEffect = null;
        }
        if (mUpdateTreasureFlyEffect != null)
        {
            Destroy(mUpdateTreasureFlyEffect);
            mUpdateTreasureFlyEffect = null;
        }

        int percent = 0;
        // The label is parsed back after removing "%": "45%" gives 45; if mUpdateTreasureValue is
        // 60, the map is set to 0.6. Text that is not a plain integer after stripping fails
        // TryParse and nothing is changed.
        string percentStr = mView.TreasurePercent.text.Replace("%", string.Empty);
        if (int.TryParse(percentStr, out percent))
        {
            if (percent < mUpdateTreasureValue)
            {
                SetTreasureSearchProcess(mUpdateTreasureValue / 100f, null);
            }
        }

        base.HideUI(false);
    }

    public void ShowUI()
    {
        // The base view is shown before the check, and the treasure mark effect is then restored
        // if the top tip is still active.
        base.ShowUI(false);

        if (mView.TreasureTopTip.gameObject.activeSelf)
        {
            AddTreasureTopTipsEffect();
        }

    }

    protected override void Update()
    {
        base.Update();

        // Only Update moves a live bubble out of its states. UpdateHeroBubble runs every frame in
        // Scale, TypeWrite and Idle, so the bubble follows the moving hero.
        if (mBubbleState != BubbleState.Die)
        {
            UpdateHeroBubble();

            if (mBubbleState == BubbleState.Idle)
            {
                // The timer runs only after typing has finished, so the bubble stays 3 seconds
                // past the last character.
                mBubbleTime -= Time.deltaTime;
            }

            // On expiry the bubble is hidden and any leftover typewriter removed, returning to Die
            // so a new ShowHeroBubble can start cleanly.
            if (mBubbleTime < 0)
            {
                mBubbleState = BubbleState.Die;
                mView.HeroBubble.gameObject.SetActive(false);
                if (mTypeWrite != null)
                {
                    Destroy(mTypeWrite);
                    mTypeWrite = null;
                }
            }
        }
    }

    public void SetChapterState(bool firstChapter)
    {
        // When true, _ShowTreasureMapAnim always uses the first treasure location instead of a
        // random one.
        mFirstChapter = firstChapter;
    }

    private void TurnOnCameraBlur()
    {

    }

    private void TurnOffCameraBlur()
    {

    }

    public void ShowOrHideTreasureMapProcess(bool isShow)
    {
        // SetActive is only called when the state would actually change.
        if (mView.TreasureMap.gameObject.activeSelf != isShow)
            mView.TreasureMap.gameObject.SetActive(isShow);
    }

    public UI_AdventureView_HeroDirectionTips HeroDirectionTips
    {
        get { return mView.HeroDirectionTipsView; }
    }

    public UI_DungeonsExploreProgress ExploreProgress
    {
        get { return mView.ExploreProgress; }
    }

    public UI_AdventureView_ExploreInfo ExploreInfo
    {
        get { return mView.ExploreInfo; }
    }

    public UIFont BoldFond
    {
        // Exposes the bitmap font of the percentage label.
        get { return mView.TreasurePercent.bitmapFont; }
    }

    public GameObject TreasureMap
    {
        get { return mView.TreasureMap.gameObject; }
    }

    /// <summary>
    /// The tip and the direction indicator follow the same flag. The pop-in coroutine only starts
    /// when this object is active, because Unity cannot start coroutines on an inactive object. In
    /// that case ShowUI adds the mark effect later instead.
    /// </summary>
    public void UpdateGetTreasureTopTipState(bool isShow)
    {
        mView.TreasureTopTip.SetActive(isShow);

        if (isShow && gameObject.activeSelf)
        {
            StartCoroutine(_ShowTreasureTopTipsAnimation());
        }

        mView.TreasureDirection.gameObject.SetActive(isShow);
    }

    IEnumerator _ShowTreasureTopTipsAnimation()
    {
        // All tips are hidden first so they can reappear one by one.
        for (int i = 0; i < mView.TreasureTopTipList.Length; i++)
        {
            mView.TreasureTopTipList[i].SetActive(false);
        }

        for (int i = 0; i < mView.TreasureTopTipList.Length; i++)
        {
            mView.TreasureTopTipList[i].SetActive(true);
            // ScaleFrom tweens from the given scale back to the current one, so resetting to one
            // first makes each tip settle at normal size.
            mView.TreasureTopTipList[i].transform.localScale = Vector3.one;

            Hashtable sizeHash = new Hashtable();
            sizeHash.Add("time", 0.25f);
            sizeHash.Add("scale", Vector3.one * 4);
            sizeHash.Add("easetype", iTween.EaseType.easeOutBack);
            iTween.ScaleFrom(mView.TreasureTopTipList[i], sizeHash);
            
            // Each tip starts 0.15s after the previous one; with four tips the mark effect is
            // added about 0.6s after the first.
            yield return new WaitForSeconds(0.15f);
        }

        AddTreasureTopTipsEffect();
    }

    private void AddTreasureTopTipsEffect()
    {
        if (mView.TreasureTopTip.gameObject.activeSelf)
        {
            // A child named "effect" is reused or reactivated, so repeated calls from ShowUI and
            // the coroutine never stack duplicate effects.
            var effect = mView.TreasureTopTip.transform.Find("effect");
            if (effect == null)
            {
                GameObject effectGo = GUIBridge.Instance.CreatEffect("Fx_ui_treasure_mark");

                if (effectGo != null)
                {
                    effectGo.transform.parent = mView.TreasureTopTip.transform;
                    // Offset (-25, 5) in the tip's local space.
                    effectGo.transform.localPosition = Vector3.left * 25 + Vector3.up * 5;
                    effectGo.transform.localRotation = Quaternion.identity;
                    effectGo.transform.localScale = Vector3.one;
                    effectGo.name = "effect";
                }
            }
            else
            {
                if (!effect.gameObject.activeSelf)
                    effect.gameObject.SetActive(true);
            }
        }
    }


    public void GetTreasurePiece(bool showNewguideTips, UIEventListener.VoidDelegate updateDelegate)
    {
        StartCoroutine(GetTreasurePieceAnimation(showNewguideTips, updateDelegate));
    }

    /// <summary>
    /// Resets the piece picture and binds its click to updateDelegate with the collider disabled.
    /// It then plays the fly-in, adds a glow effect and pops in the text, and only re-enables
    /// clicking through ActiveGetTreasureBtn about one second later (0.6 + 0.4). This stops the
    /// player from clicking mid-animation.
    /// </summary>
    private IEnumerator GetTreasurePieceAnimation(bool showNewguideTips, UIEventListener.VoidDelegate updateDelegate)
    {
        mView.TreasurePieces.SetActive(true);
        mView.TreasurePiecePic.SetActive(true);
        mView.TreasurePiecePic.transform.localPosition = mPieceLocation;
        mView.ClickTreasurePieceTips.SetActive(false);

        GameObject treauseTip = mView.TreasurePieceContent.gameObject;
        treauseTip.SetActive(false);

        TurnOnCameraBlur();
        UIEventListener.Get(mView.TreasurePiecePic).onClick = updateDelegate;
        Collider coll = mView.TreasurePiecePic.GetComponent<Collider>();
        // Stays off until ActiveGetTreasureBtn, even though the click handler is already assigned.
        coll.enabled = false;

        GetSuiPianAnimation();

        yield return new WaitForSeconds(0.6f);

        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_treasuremap_fragment");
        if (effect != null)
        {
            // The effect is deactivated while it is reparented and placed, then reactivated so it
            // starts at the right spot.
            effect.gameObject.SetActive(false);
            effect.transform.parent = mView.TreasurePiecePic.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localScale = Vector3.one;
            // The name "effect" is how _UpdateSearchProcessAnimation finds and destroys this glow
            // when the piece is collected.
            effect.name = "effect";
            effect.gameObject.SetActive(true);
        }

        treauseTip.SetActive(true);

        Hashtable hash = new Hashtable();
        hash.Add("time", 0.3f);
        hash.Add("scale", Vector3.one * 5);
        hash.Add("easetype", iTween.EaseType.easeOutQuad);
        // Starts the content at five times its size and shrinks it to its current scale.
        iTween.ScaleFrom(treauseTip, hash);

        yield return new WaitForSeconds(0.4f);

        if (showNewguideTips)
        {
            AppBridge.Instance.GuideBridge.OpenNewGuideTips(NewGuideBridge.NewGuideTipsType.GetTreasurePiece);
        }
        // Called last so clicking is allowed only after any guide tips are open.
        ActiveGetTreasureBtn();   
    }

    private void ActiveGetTreasureBtn()
    {
        Collider coll = mView.TreasurePiecePic.GetComponent<Collider>();
        coll.enabled = true;
        mView.ClickTreasurePieceTips.SetActive(true);
    }

    /// <summary>
    /// Flies the piece picture from its rest position to the local origin along a five-node path
    /// while it grows from zero to full scale, both over 0.5 seconds.
    /// </summary>
    private void GetSuiPianAnimation()
    {
        mView.TreasurePieces.SetActive(true);
        mView.TreasurePiecePic.SetActive(true);

        Vector3 endPosition = Vector3.zero;

        // The peak is 250 units above the start; with a start y of -100 it sits at y 150, so
        // heightDiff is 150 and 75 is passed to GetParabolaHeight.
        Vector3 middlePosition = mView.TreasurePiecePic.transform.localPosition + Vector3.up * 250;

        float heightDiff = Mathf.Abs(middlePosition.y);
        // endPosition is the origin, so every node ends up with x 0 and only the heights differ:
        // 0.3, 0.5, 1, 0.5 and 0 times the peak height.
        middlePosition.x = endPosition.x * 0.5f;
        middlePosition.y = UI_ChestEvent_Logic.GetParabolaHeight(heightDiff * 0.5f);

        Vector3[] pathVector = new Vector3[5];
        pathVector[0] = middlePosition * 0.3f;
        pathVector[1].x = pathVector[0].x + middlePosition.x * 0.5f;
        pathVector[1].y = middlePosition.y * 0.5f;
        pathVector[2] = middlePosition;
        pathVector[3].x = middlePosition.x + (endPosition.x - middlePosition.x) * 0.5f;
        pathVector[3].y = middlePosition.y * 0.5f;
        pathVector[4] = endPosition;

        Hashtable hash = new Hashtable();
        hash.Add("path", pathVector);
        // With movetopath false, iTween does not add an extra leg from the current position to the
        // first node.
        hash.Add("movetopath", false);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.easeOutInSine);
        hash.Add("time", 0.5f);
        iTween.MoveTo(mView.TreasurePiecePic, hash);

        // Zero scale is set before the tween so ScaleTo grows the picture from nothing.
        mView.TreasurePiecePic.transform.localScale = Vector3.zero; 

        Hashtable hash2 = new Hashtable();
        hash2.Add("scale", Vector3.one);
        hash2.Add("time", 0.5f);
        hash2.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleTo(mView.TreasurePiecePic, hash2);
    }

    public void CloseMailUI(GameObject go)
    {
        // Closing mail also hides the mail button and brings back the top bar and its left-top
        // info.
        CommonMailApp.Instance.CloseUI();
        mView.MailBtnListener.SetActive(false);
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.ShowLeftTopInfo();
    }

    /// <summary>
    /// Both callbacks are stored before the coroutine reads them. The object is activated first
    /// because coroutines cannot run on an inactive GameObject.
    /// </summary>
    public void StartUpdateSearchProcess(float percent, UIEventListener.VoidDelegate overGetDelegate, UIEventListener.VoidDelegate getTreasurePieceAnimCb)
    {
        mGetPieceCallBack = overGetDelegate;
        mGetTreasurePieceAnimCb = getTreasurePieceAnimCb;

        gameObject.SetActive(true);

        StartCoroutine(_UpdateSearchProcessAnimation(percent));
    }

    IEnumerator _UpdateSearchProcessAnimation(float percent)
    {
        // Saved so HideUI can snap the label if this animation is cut short.
        mUpdateTreasureValue = (int)(percent * 100);

        mView.ClickTreasurePieceTips.SetActive(false);
        TurnOffCameraBlur();
        mView.TreasurePiecePic.SetActive(false);
        // Removes the glow added by GetTreasurePieceAnimation.
        var gradeEffect = mView.TreasurePiecePic.transform.Find("effect");
        if (gradeEffect != null)
        {
            Destroy(gradeEffect.gameObject);
            gradeEffect = null;
        }

        // Below full, the completion callback fires and the pieces panel closes at once. At full
        // both wait: the panel closes after the effect, and the callback waits for
        // DelayHideTreasureMap.
        if (percent < 1)
        {
            if (mGetPieceCallBack != null)
            {
                mGetPieceCallBack(null);
                mGetPieceCallBack = null;
            }
            mView.TreasurePieces.SetActive(false);
        }

        GameObject bgEffect = GUIBridge.Instance.CreatEffect("Fx_ui_treasuremap_s");
        if (bgEffect != null)
        {
            bgEffect.transform.parent = mView.TreasureMap.transform;
            bgEffect.transform.localPosition = Vector3.zero;
            bgEffect.transform.localRotation = Quaternion.identity;
            bgEffect.transform.localScale = Vector3.one;
            bgEffect.name = "effect";

            // Tracked so HideUI can destroy it early.
            mUpdateTreasureEffect = bgEffect;
        }

        yield return new WaitForSeconds(1f);

        // If HideUI already destroyed the effect, Unity's overloaded null check treats the
        // destroyed object as null and this block is skipped.
        if (bgEffect != null)
        {
            Destroy(bgEffect);
            bgEffect = null;
            mUpdateTreasureEffect = null;
        }

        if (percent >= 1)
        {
            mView.TreasurePieces.SetActive(false);
        }

        if (mGetTreasurePieceAnimCb != null)
        {
            mGetTreasurePieceAnimCb(null);
        }
    }

    /// <summary>
    /// Updates the fill and label. At full it also hides the direction arrow, makes sure this
    /// object is active and runs the full-map reveal, which ends by binding
    /// hideTotalTreasureMapDelegate to a click.
    /// </summary>
    public void UpdateTreasureSearchProcess(float percent, GameObject dest, UIEventListener.VoidDelegate hideTotalTreasureMapDelegate)
    {
        SetTreasureSearchProcess(percent, dest);

        if (percent >= 1)
        {
            TurnOnCameraBlur();
            mView.TreasureDirection.gameObject.SetActive(false);
            gameObject.SetActive(true);

            StartCoroutine(_ShowTreasureMapAnim(hideTotalTreasureMapDelegate));
        }
    }

    public void SetTreasureSearchProcess(float percent, GameObject dest)
    {
        // Only values above 1 are clamped; the fills and label take lower values as given.
        if (percent > 1)
        {
            percent = 1;
        }

        mView.TreasureMap.fillAmount = percent;
        // The two fills are complementary: 0.4 fills the map 40% and its background 60%, and the
        // label is formatted with 40.
        mView.TreasureMapBg.fillAmount = 1 - percent;
        mView.TreasurePercent.text = LTLocalization.Get(920000010, (int)(percent * 100));

        if (percent >= 1)
        {
            // At full, a "flage" child is hidden if present, and the direction indicator is
            // pointed at dest when one is given.
            var flagEffect = mView.TreasureMap.transform.Find("flage");
            if (flagEffect != null)
            {
                flagEffect.gameObject.SetActive(false);
            }

            if (dest != null)
            {
                mView.TreasureDirection.SetPlayer(dest, 0f);
            }
        }
    }

    /// <summary>
    /// Full-map reveal: the big map flies out of the small map and grows from zero. An effect is
    /// attached, then the position marker and its child each pop in with a short particle burst.
    /// After about 2.6 seconds of waits the OK tip appears and the dismiss click is bound, so the
    /// map cannot be closed earlier.
    /// </summary>
    IEnumerator _ShowTreasureMapAnim(UIEventListener.VoidDelegate hideTotalTreasureMapDelegate)
    {
        mView.TotalMap.SetActive(true);
        mView.TreasurePosTip.SetActive(false);
        mView.TreasureOkTip.SetActive(false);

        // MoveFrom in world space starts the big map at the small map's world position and tweens
        // it back to where it sits.
        iTween.MoveFrom(mView.TotalTreasureTex, iTween.Hash("time", 0.5f, "position", mView.TreasureMap.transform.position, "islocal", false, "easetype", iTween.EaseType.linear));
        iTween.ScaleFrom(mView.TotalTreasureTex, iTween.Hash("time", 0.5f, "scale", Vector3.zero, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.6f);

        GameObject bgEffect = GUIBridge.Instance.CreatEffect("Fx_ui_treasuremap_b");
        if (bgEffect != null)
        {
            bgEffect.transform.parent = mView.TotalTreasureTex.transform;
            bgEffect.transform.localPosition = Vector3.zero;
            bgEffect.transform.localRotation = Quaternion.identity;
            bgEffect.transform.localScale = Vector3.one;
            // Named "effect" so DelayHideTreasureMap can find and destroy it.
            bgEffect.name = "effect";
        }



        yield return new WaitForSeconds(0.5f);

        mView.TreasurePosTip.SetActive(true);
        // Random.Range with ints excludes the upper bound, so the index is 0 to 4 for the five
        // stored positions.
        mView.TreasurePosTip.transform.localPosition = mFirstChapter ? mTreasureLocationList[0] : mTreasureLocationList[Random.Range(0, mTreasureLocationList.Length)];

        // The marker's first child is hidden so it can pop in after the marker itself.
        GameObject find = mView.TreasurePosTip.transform.GetChild(0).gameObject;
        find.SetActive(false);

        iTween.ScaleFrom(mView.TreasurePosTip, iTween.Hash("time", 0.3f, "scale", Vector3.one * 5, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.3f);

        // 封印特效
        GameObject sealEffect = GUIBridge.Instance.CreatEffect("Fx_ui_sealparticle");
        if (sealEffect != null)
        {
            sealEffect.transform.parent = mView.TreasurePosTip.transform;
            sealEffect.transform.localPosition = Vector3.zero;
            sealEffect.transform.localRotation = Quaternion.identity;
            sealEffect.transform.localScale = Vector3.one;
        }

        yield return new WaitForSeconds(0.1f);
        
        find.SetActive(true);
        iTween.ScaleFrom(find, iTween.Hash("time", 0.3f, "scale", Vector3.one * 5, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.3f);

        GameObject sealFindEffect = GUIBridge.Instance.CreatEffect("Fx_ui_sealparticle");
        if (sealFindEffect != null)
        {
            sealFindEffect.transform.parent = find.transform;
            sealFindEffect.transform.localPosition = Vector3.zero;
            sealFindEffect.transform.localRotation = Quaternion.identity;
            sealFindEffect.transform.localScale = Vector3.one;
        }

        yield return new WaitForSeconds(0.8f);

        // Both particle objects are destroyed after 0.8s; the background effect stays until the
        // map is dismissed.
        if (sealEffect != null)
        {
            Destroy(sealEffect);
            sealEffect = null;
        }

        if (sealFindEffect != null)
        {
            Destroy(sealFindEffect);
            sealFindEffect = null;
        }

        mView.TreasureOkTip.SetActive(true);

        // Binding the click only now means the map cannot be dismissed while the sequence is still
        // playing.
        UIEventListener.Get(mView.TotalTreasureTex.transform.parent.gameObject).onClick = hideTotalTreasureMapDelegate;
    }

    public void HideTotalTreasureMap()
    {
        DelayHideTreasureMap();
        // Clearing the click makes any further click on the map do nothing.
        UIEventListener.Get(mView.TotalTreasureTex.transform.parent.gameObject).onClick = null;
    }

    private void DelayHideTreasureMap()
    {
        // Fires the completion callback that _UpdateSearchProcessAnimation held back for the
        // full-map case, at most once.
        if (mGetPieceCallBack != null)
        {
            mGetPieceCallBack(null);
            mGetPieceCallBack = null;
        }
        var gradeEffect = mView.TotalTreasureTex.transform.Find("effect");
        if (gradeEffect != null)
        {
            Destroy(gradeEffect.gameObject);
            gradeEffect = null;
        }
        // Restores the direction arrow hidden by UpdateTreasureSearchProcess.
        mView.TreasureDirection.gameObject.SetActive(true);

        mView.TotalMap.SetActive(false);

        TurnOffCameraBlur();
    }

    /// <summary>
    /// A request is ignored while the bubble is still popping in (Scale). From Die, TypeWrite or
    /// Idle it restarts: it stores the targets, resets the 3 second timer, clears the text and
    /// tweens the bubble in. iTween then calls ShowBubbleTypeWrite on this object by name.
    /// </summary>
    public void ShowHeroBubble(Transform heroLeader, string content, Transform controllerHead)
    {
		// 如果正在打字， 则停止
		if(mBubbleState == BubbleState.TypeWrite)
		{
			Destroy(mTypeWrite);
			mTypeWrite = null;
		}
		
        // 如果正在显示气泡， 则跳过。 CD状态（Die）应在运行时立马解除
        if (mBubbleState != BubbleState.Scale)
        {
            mBubbleState = BubbleState.Scale;
            mHeroLeader = heroLeader;
            mControllerHead = controllerHead;
            mBubbleContent = content;
            mBubbleTime = 3.0f;

            UpdateHeroBubble();
            if (!mView.HeroBubble.gameObject.activeSelf)
                mView.HeroBubble.gameObject.SetActive(true);
            mView.BubbleTips.text = string.Empty;
            iTween.ScaleFrom(mView.HeroBubble.gameObject, iTween.Hash("time", 0.3f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "ShowBubbleTypeWrite", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Converts the hero's world position to viewport space with the main camera, then back to a
    /// world point through the UI camera. With a separate controller head, it uses the leader's x
    /// and z at the head's height and lifts the bubble 45 units; otherwise it lifts the bubble 145
    /// units.
    /// </summary>
    private void UpdateHeroBubble()
    {
        Vector3 mBubleWorldPos = Vector3.zero;
        float loaclHeight = 0;
        if (mControllerHead != null && mControllerHead != mHeroLeader)
        {
            Vector3 pos = new Vector3(mHeroLeader.position.x, mControllerHead.position.y, mHeroLeader.position.z);
            mBubleWorldPos = Camera.main.WorldToViewportPoint(pos);
            loaclHeight = 45;
        }
        else
        {
            mBubleWorldPos = Camera.main.WorldToViewportPoint(mHeroLeader.position);
            loaclHeight = 145;
        }

        // 2D坐标固定z为0
        mBubleWorldPos.z = 0;

        Vector3 pos1 = GUIBridge.Instance.UICamera.ViewportToWorldPoint(mBubleWorldPos);
        pos1.z = 0;
        mView.HeroBubble.transform.position = pos1;
        // rotation.y is the y component of the quaternion, not an angle. At 0 or below the bubble
        // shifts right 25 and stays unflipped; above 0 it shifts left 35 and mirrors. The offsets
        // are added in local units after the world position is set.
        if (mHeroLeader.rotation.y <= 0)
        {
            mView.HeroBubble.flip = UIBasicSprite.Flip.Nothing;
            mView.HeroBubble.transform.localPosition += Vector3.right * 25 + Vector3.up * loaclHeight;
        }
        if (mHeroLeader.rotation.y > 0)
        {
            mView.HeroBubble.transform.localPosition += Vector3.left * 35 + Vector3.up * loaclHeight;
            mView.HeroBubble.flip = UIBasicSprite.Flip.Horizontally;
        }
    }

    // 由外部调用显示气泡的打字机
    public void ShowBubbleTypeWrite()
    {
        // The full text is set first and then revealed by an added TypewriterEffect at 10
        // characters per second, so 30 characters take about 3 seconds. Completion is routed to
        // BubbleTypeWriteCompletionDelegate by method name.
        mBubbleState = BubbleState.TypeWrite;
        mView.BubbleTips.text = mBubbleContent;
        mTypeWrite = mView.BubbleTips.gameObject.AddComponent<TypewriterEffect>();
        mTypeWrite.charsPerSecond = 10;

        EventDelegate e = new EventDelegate(this, "BubbleTypeWriteCompletionDelegate");
        mTypeWrite.onFinished.Add(e);
    }

    // 气泡的打字机打完字之后要回调的处理
    public void BubbleTypeWriteCompletionDelegate()
    {
        // Switching to Idle starts the 3 second countdown in Update that hides the bubble.
        Destroy(mTypeWrite);
        mTypeWrite = null;
        mBubbleState = BubbleState.Idle;
    }

    public void SetKillBossTask()
    {
        // Hides the normal task index, arrow and completion widgets, then shows the boss icon with
        // localized text.
        mView.TaskIndex.gameObject.SetActive(false);
        mView.TaskArrow.SetActive(false);
        mView.CompleteTaskTips.SetActive(false);
        mView.TaskState.SetActive(false);

        mView.TaskBossIcon.SetActive(true);
        mView.TaskContent.text = LTLocalization.Get(920140015);       // 击破Boss
        // Resizes the label to fit the new text.
        mView.TaskContent.MakePixelPerfect();
        mView.TaskTips.SetActive(true);
    }

	public void CloseTaskUI()
	{
		mView.TaskTips.SetActive(false);
	}

	public void EnterExitState()
	{
        // Hides the leave, camera, focus and team buttons.
        mView.LeaveDungeonsWndBtnListener.SetActive(false);
		mView.SwitchCameraTypeBtnListener.SetActive(false);
		mView.ForcusPlayerBtnListener.SetActive(false);
		mView.ChangeTeamBtnListener.SetActive(false);
	}

    public void FixBrokenWord()
    {
        // The character list is loaded once per process. Asking the font to add those characters
        // to its texture up front makes the glyphs exist before any label draws them.
        if (mChineseTxt == null)
        {
            var go = AssetsBridge.Instance.LoadLocalAsset("SmallAssets/chineseWord", false) as TextAsset;
            mChineseTxt = go.text;
        }

        if (mChineseTxt != null && mView.BaseFont != null)
        {
            mView.BaseFont.RequestCharactersInTexture(mChineseTxt);
        }
    }

    #region 进出动态UI（暂时使用的都是全屏分割的UI大背景，只针对通关界面和探索界面）

    // 显示UI进入相关动画
    public void ShowAnim()
    {
        // The top bar is shown even when no UI parts are set. Only the first entry is checked
        // before parts 0, 6, 7 and 8 slide in over 0.3s; part 0, for example, moves from x -425 to
        // -320.
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        GUIBridge.Instance.TopController.MyVeiw.ShowLeftTopInfo();

        if (mView.UIPart.Length == 0 || mView.UIPart[0] == null)
            return;

        GUIBridge.Instance.UIAnimMove(mView.UIPart[0], new Vector3(-425, 568f, 0), new Vector3(-320, 568f, 0), 0.3f);
		GUIBridge.Instance.UIAnimMove(mView.UIPart[6], new Vector3(-445, -568f, 0), new Vector3(-310, -568f, 0), 0.3f);
        GUIBridge.Instance.UIAnimMove(mView.UIPart[7], new Vector3(0, -630f, 0), new Vector3(0, -568f, 0), 0.3f);
		GUIBridge.Instance.UIAnimMove(mView.UIPart[8], new Vector3(423, -568f, 0), new Vector3(320, -568f, 0), 0.3f);
    }

    public void HideAnim()
    {
        // Plays the same moves in reverse with zero duration, so the parts jump straight to their
        // off-screen positions.
        GUIBridge.Instance.TopController.MyVeiw.HideUI();

        GUIBridge.Instance.UIAnimMove(mView.UIPart[0], new Vector3(-320, 568f, 0), new Vector3(-425, 568f, 0), 0f);
		GUIBridge.Instance.UIAnimMove(mView.UIPart[6], new Vector3(-310, -568f, 0), new Vector3(-445, -568f, 0), 0f);
        GUIBridge.Instance.UIAnimMove(mView.UIPart[7], new Vector3(0, -568f, 0), new Vector3(0, -630f, 0), 0f);
		GUIBridge.Instance.UIAnimMove(mView.UIPart[8], new Vector3(320, -568f, 0), new Vector3(423, -568f, 0), 0f);
    }

    #endregion

    #region 处于旋风攻击时，其他前摇事件的提示动画（采用前端提示，服务端实际并为处理或立马取消）

    /// <summary>
    /// The ScreenProtect object stays visible until DeactiveScreenProtect hides it.
    /// </summary>
    public void ActiveScreenProtect()
    {
        mView.ScreenProtect.SetActive(true);
    }

    public void DeactiveScreenProtect()
    {
        mView.ScreenProtect.SetActive(false);
    }

    #endregion
}
