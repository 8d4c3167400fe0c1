/*
 * Drives an activity screen through four phases (loading, ready countdown, timed game and
 * settlement) by switching which node is active. OpenUI must run first: it records the ShowType
 * and the multi-activity flag, and later methods read these to choose the Goblin or LurkerTrap
 * widgets and to decide whether rank rows are shown. During play the caller feeds countdown ticks,
 * counts and rank lists. UpdateRankList sends the current player's entry on to UpdateGoblinData or
 * UpdateLurkerTrapData. Settlement or SettlementWithRank then start the _Settlement coroutine,
 * which reveals widgets one after another with iTween scale-ins and enables the exit click only at
 * the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Widget references are assigned in the scene; mShowType and mMultiActivity are set only by OpenUI
/// and steer the mode-specific branches of the other methods.
/// </summary>
public class UI_MultiActivityView : BaseUIView {
    /// <summary>
    /// Picks the ready tips, in-game panel and settlement panel that OpenUI activates; OpenUI sends
    /// any value other than Goblin down the LurkerTrap branch.
    /// </summary>
    public enum ShowType {
        Goblin,
        LurkerTrap
    }

    private ShowType mShowType;
    /// <summary>
    /// When true, the rank list and rank settlement are shown and both per-mode settlement panels
    /// are hidden.
    /// </summary>
    private bool mMultiActivity;

    public GameObject LoadingNode;
    public GameObject LoadingClickScreenTips;

    //Ready
    public GameObject ReadyNode;
    public UISprite ReadyCount;
    public GameObject GoblinReadyTips;
    public GameObject LurkerTrapTips;

    //Game
    public GameObject GameNode;
    public UISprite AppraiseLevel;
    public UISprite RemainsTime_Min_Ten;
    public UISprite RemainsTime_Min_One;
    public UISprite RemainsTime_Sec_Ten;
    public UISprite RemainsTime_Sec_One;
    public UISprite RemainsTime_colon;
    /// <summary>
    /// Looked up in OpenUI on the parent objects of the appraise sprite and the timer colon.
    /// </summary>
    private UtilPlaySound mTimeOutSound;
    private UtilPlaySound mAppraiseSound;

    //Goblin
    public GameObject GobulinGame;    
    public UILabel CurGoblinCount;
    public UILabel GainsGoldCount;

    //LurkerTrap
    public GameObject LurkerTrapGame;
    public UIGrid LifeGrid;
    public GameObject HPTemplate;

    //Settlement
    public GameObject SettlementNode;
    public GameObject SettlementTitle;
    public UISprite TitleLeftStar;
    public UISprite TitleRightStar;
    public UnityEngine.GameObject FrontGroundCollider;
    public GameObject SettlementAppraise;
    [HideInInspector]
    private string[] AppraiseLvIcon = new string[] { "s0", "a0", "b0", "c0" };
    public UISprite SettlementAppraiseLevel;
    public GameObject SettlementGrade;
    public UILabel SettlementGainsGrade;
    public GameObject ExitGameTips;
    private GameObject mAppraiseEffect;
    private GameObject mFlareEffect;
    /// <summary>
    /// Parallel to AppraiseLvIcon; _Settlement uses the same level index to pick the effect and its
    /// flare.
    /// </summary>
    private string[] mAppraiseEffectList = new string[] { "Fx_ui_gbl_s", "Fx_ui_gbl_a", "Fx_ui_gbl_b", "Fx_ui_gbl_c" };
    private string[] mFlareEffectList = new string[] { "Fx_ui_gbl_s_flare", "Fx_ui_gbl_a_flare", "Fx_ui_gbl_b_flare", "Fx_ui_gbl_c_flare" };

    public GameObject GoblinSettle;
    public GameObject SettlementGold;
    public UILabel SettlementGoldCount;
    public GameObject LurkerTrapSettle;
    public GameObject LifeCount;

    //ALL 
    public GameObject ViewMask;
    public GameObject RankList;
    /// <summary>
    /// RankeNameList, RankValueList and RankSkinList are parallel per-row arrays. The grandparent
    /// of each name label is the row object that UpdateRankList moves and hides.
    /// </summary>
    public UILabel[] RankeNameList;
    public UILabel[] RankValueList;
    public UISprite[] RankSkinList;
    public GameObject RankSettle;
    public UISprite RankNum;
    public GameObject CurrentPlayerSymble;
    /// <summary>
    /// Indexed by the zero-based rank in SettlementWithRank, so valid ranks are 0 to 5.
    /// </summary>
    private string[] mRankNumList = new string[]{ "1st", "2nd", "3rd", "4th" , "5th", "6th"};

    /// <summary>
    /// Resets the view to the loading phase and configures it for one mode. It must be called
    /// before any update or settlement method because it sets the fields those methods branch on.
    /// </summary>
    public void OpenUI(ShowType type, bool isMultiActivity, UIEventListener.VoidDelegate enterDelegate) {
        mMultiActivity = isMultiActivity;
        RankList.SetActive(mMultiActivity);
        mShowType = type;
        mAppraiseSound = AppraiseLevel.transform.parent.GetComponent<UtilPlaySound>();
        mTimeOutSound = RemainsTime_colon.transform.parent.GetComponent<UtilPlaySound>();

        RankSettle.SetActive(mMultiActivity);
        if (type == ShowType.Goblin) {
            GoblinReadyTips.SetActive(true);
            LurkerTrapTips.SetActive(false);
            GobulinGame.SetActive(true);
            LurkerTrapGame.SetActive(false);
            GoblinSettle.SetActive(true);
            LurkerTrapSettle.SetActive(false);
        }
        else {
            GoblinReadyTips.SetActive(false);
            LurkerTrapTips.SetActive(true);
            GobulinGame.SetActive(false);
            LurkerTrapGame.SetActive(true);
            GoblinSettle.SetActive(false);
            LurkerTrapSettle.SetActive(true);
            // In LurkerTrap mode, the background sprite behind every rank value is switched for
            // the whole session.
            for (int i = 0; i < RankValueList.Length; i++) {
                RankValueList[i].transform.parent.GetComponent<UISprite>().spriteName = "shengmingzhi1";

            }
        }
        // This runs after the mode branch, so in multi-activity it turns off whichever per-mode
        // settle panel was just enabled. RankSkinList is built from each name label's "touxiang"
        // sibling only when the inspector left it empty; later opens reuse it.
        if (mMultiActivity) {
            GoblinSettle.SetActive(false);
            LurkerTrapSettle.SetActive(false);
            if (RankSkinList == null || RankSkinList.Length == 0) {
                RankSkinList = new UISprite[RankeNameList.Length];
                for (int i = 0; i < RankeNameList.Length; i++) {
                    RankSkinList[i] = RankeNameList[i].transform.parent.Find("touxiang").GetComponent<UISprite>();
                }
            }
        }
        ViewMask.SetActive(false);
        ReadyNode.SetActive(false);
        // Clearing the sprite lets ReadyCountDown accept digits again after a previous "go3.psd"
        // locked it.
        ReadyCount.spriteName = string.Empty;
        LoadingNode.SetActive(true);
        if (enterDelegate == null) {
            LoadingClickScreenTips.SetActive(false);
        }
        else {
            LoadingClickScreenTips.SetActive(true);
        }
        // Assigned even when null so that a handler left by an earlier open is cleared.
        UIEventListener.Get(LoadingClickScreenTips).onClick = enterDelegate;
        // The base OpenUI runs last, after all child nodes are in their starting state.
        OpenUI();
    }

    /// <summary>
    /// Detaches both click handlers so stale delegates cannot fire, hides the object at once, and
    /// passes a fixed 1f to the base close.
    /// </summary>
    public override void ClosedUI(float delay = 0) {
        UIEventListener.Get(LoadingClickScreenTips).onClick = null;
        UIEventListener.Get(FrontGroundCollider).onClick = null;
        gameObject.SetActive(false);
        base.ClosedUI(1f);
    }

    //Shared
    public void UpdateGoblinData(MultiActivityApp.RankData data) {
        // Appending string.Empty turns the integer into label text.
        GainsGoldCount.text = data.value + string.Empty;
        // data.level must be 0 to 3 to index AppraiseLvIcon.
        SetAppraiseLevel(AppraiseLvIcon[data.level]);
    }

    public void UpdateLurkerTrapData(MultiActivityApp.RankData data) {
        // In this mode data.value is the remaining life count, shown as a row of hearts.
        UpdateLurkerTrapLife(data.value);
        SetAppraiseLevel(AppraiseLvIcon[data.level]);
    }

    //Goblin
    public void UpdateGoblinCount(int curGoblinCount) {
        // The count is passed as an argument to the localized text for key 920650005;
        // SetGoblinCount does the same.
        CurGoblinCount.text = LTLocalization.Get(920650005, curGoblinCount.ToString());
    }

    /// <summary>
    /// Moves from loading to the ready phase; the view mask appears only in Goblin mode.
    /// </summary>
    public void StartReady() {
        LoadingNode.SetActive(false);
        GameNode.SetActive(false);
        ReadyNode.SetActive(true);
        ViewMask.SetActive(mShowType == ShowType.Goblin);
    }

    public void ReadyCountDown(int countDown) {
        // The same digit is ignored so repeated calls within one second do not restart the pop
        // animation. Once "go3.psd" is shown, every later call is ignored until OpenUI runs
        // again.
        if (ReadyCount.spriteName == "daojishi" + countDown || ReadyCount.spriteName == "go3.psd") {
            return;
        }
        // For example, countDown 3 shows "daojishi3" and countDown 0 shows "go3.psd".
        ReadyCount.spriteName = countDown == 0 ? "go3.psd" : "daojishi" + countDown;
        ReadyCount.MakePixelPerfect();
        // ScaleFrom animates from the given scale back to the current one, so the scale is reset
        // to one first to make each pop end at normal size.
        ReadyCount.transform.localScale = Vector3.one;

        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.one * 3f);
        if (countDown > 0) {
            scaleParam.Add("time", 0.5f);
        }
       else {
            scaleParam.Add("time", 0.3f);
        }
        scaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        if (countDown == 0) {
            // Invoke finds CloseReadyNode by name, so renaming that method stops the switch to the
            // game phase without a compile error.
            Invoke("CloseReadyNode", 0.3f);
        }
            
        iTween.ScaleFrom(ReadyCount.gameObject, scaleParam);
    }

    /// <summary>
    /// Ends the ready phase and shows the game node, with the same mask rule as StartReady.
    /// </summary>
    public void CloseReadyNode() {
        LoadingNode.SetActive(false);
        ReadyNode.SetActive(false);
        ViewMask.SetActive(mShowType == ShowType.Goblin);
        GameNode.SetActive(true);
    }

    /// <summary>
    /// countDownTime is the remaining seconds. The red blinking starts only on a call with exactly
    /// 5; if a tick skips 5, the digits never turn red.
    /// </summary>
    public void GameCountDown(int countDownTime) {
        if (countDownTime == 5) {
            ArrayList<UISprite> timeColor = new ArrayList<UISprite>();
            timeColor.Add(RemainsTime_Min_One);
            timeColor.Add(RemainsTime_Min_Ten);
            timeColor.Add(RemainsTime_Sec_One);
            timeColor.Add(RemainsTime_Sec_Ten);
            timeColor.Add(RemainsTime_colon);

            foreach (UISprite time in timeColor) {
                time.color = Color.red;
                TweenColor twe = time.gameObject.AddComponent<TweenColor>();
                twe.from = Color.red;
                twe.to = Color.red;
                // Target is red with alpha 0, so PingPong fades each digit between opaque and
                // transparent every 0.5 seconds.
                twe.to.a = 0f;
                twe.duration = 0.5f;
                twe.style = UITweener.Style.PingPong;
                twe.PlayForward();
            }
        }

        // Each tick at 5 or below, including 0, plays the time-up sound and pops the seconds group
        // down from 1.5x.
        if (countDownTime <= 5) {
            SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Dungeons, "D_timeup", false, 1);
            RemainsTime_Sec_One.transform.parent.localScale = Vector3.one;

            Hashtable remainsTime_Sec_OneScaleParam = new Hashtable();
            remainsTime_Sec_OneScaleParam.Add("scale", Vector3.one * 1.5f);
            remainsTime_Sec_OneScaleParam.Add("time", 0.4f);
            remainsTime_Sec_OneScaleParam.Add("easetype", iTween.EaseType.easeOutCubic);
            iTween.ScaleFrom(RemainsTime_Sec_One.transform.parent.gameObject, remainsTime_Sec_OneScaleParam);
        }

        // Worked example: 125 gives min 2 and second 5, so the sprites become digits 0, 2, 0 and
        // 5. Each digit stays single only while the value is between 0 and 5999.
        int min = countDownTime / 60;
        int second = countDownTime % 60;
        RemainsTime_Min_Ten.spriteName = "jianglishijian" + min / 10;
        RemainsTime_Min_One.spriteName = "jianglishijian" + min % 10;
        RemainsTime_Sec_Ten.spriteName = "jianglishijian" + second / 10;
        RemainsTime_Sec_One.spriteName = "jianglishijian" + second % 10;
    }

    /// <summary>
    /// Same text as UpdateGoblinCount, without animation.
    /// </summary>
    public void SetGoblinCount(int liveGoblin) {
        CurGoblinCount.text = LTLocalization.Get(920650005, liveGoblin.ToString());
    }

    /// <summary>
    /// Unlike UpdateGoblinData, this also pops the label down from 2x over 0.5 seconds.
    /// </summary>
    public void SetGoldCount(int goldCount) {
        GainsGoldCount.text = goldCount.ToString();

        GainsGoldCount.transform.localScale = Vector3.one;
        Hashtable goldCountScaleParam1 = new Hashtable();
        goldCountScaleParam1.Add("scale", Vector3.one * 2f);
        goldCountScaleParam1.Add("time", 0.5f);
        goldCountScaleParam1.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(GainsGoldCount.gameObject, goldCountScaleParam1);
    }

    //Lurker Trap    
    public void UpdateLurkerTrapLife(int life) {
        // Makes the number of heart children in LifeGrid equal life; negative values are ignored.
        // Hearts are named by their index, so Find(i) locates the i-th one. Example: 5 hearts and
        // life 3 destroys "3" and "4". Destroy is deferred to the end of the frame, so childCount
        // stays fixed while this loop runs.
        if (life < 0) {
            return;
        }

        if (life < LifeGrid.transform.childCount) {
            for (int i = life; i < LifeGrid.transform.childCount; i++) {
                GameObject obj = LifeGrid.transform.Find(i + string.Empty).gameObject;
                iTween.Stop(obj);
                UnityEngine.GameObject.Destroy(obj);
            }
        }
        else if (life > LifeGrid.transform.childCount) {
            for (int i = LifeGrid.transform.childCount; i < life; i++) {
                // New hearts start after the existing ones and take their index as name, which
                // later shrinking relies on. Each scales in from 10x.
                Transform hpTemplateTrans = UnityEngine.GameObject.Instantiate(HPTemplate).transform;
                hpTemplateTrans.gameObject.name = i + string.Empty;
                hpTemplateTrans.parent = LifeGrid.transform;
                hpTemplateTrans.localScale = Vector3.one;
                hpTemplateTrans.localRotation = Quaternion.identity;
                hpTemplateTrans.gameObject.SetActive(true);

                iTween.ScaleFrom(hpTemplateTrans.gameObject, iTween.Hash("time", 0.3f, "scale", Vector3.one * 10, "easetype", iTween.EaseType.easeOutExpo));
            }
        }
        // Asks the UIGrid to lay out its children again after the additions or removals.
        LifeGrid.repositionNow = true;
    }

    /// <summary>
    /// Replaces each player's SkinName with the matching icon sprite, for example
    /// "mushroom_baby_huang" becomes "mogu-zheng3". It changes the shared PlayerController objects;
    /// unknown names are left as they are, and a list with a single entry is skipped.
    /// </summary>
    public void InitMultiSkin(List<MultiActivityApp.RankData> rankList) {
        if (rankList.Count == 1) {
            return;
        }
        
        string[] skinNameList = { "mushroom_baby_lan", "mushroom_baby", "mushroom_baby_huang",
            "mushroom_baby_lv","mushroom_baby_cheng","mushroom_baby_zi"};
        string[] newIconList = { "mogu-zheng1", "mogu-zheng2", "mogu-zheng3", 
                                     "mogu-zheng4","mogu-zheng5","mogu-zheng6"};
        Dictionary<string, string> enemyDict = new Dictionary<string, string>();

        // Both arrays must stay the same length with unique skin names, because Dictionary.Add
        // throws on a duplicate key.
        for (int i = 0; i < newIconList.Length; i++) {
            enemyDict.Add(skinNameList[i], newIconList[i]);
        }

        foreach (MultiActivityApp.RankData rank in rankList) {
            if (enemyDict.ContainsKey(rank.PlayerController.SkinName)) {
                rank.PlayerController.SkinName = enemyDict[rank.PlayerController.SkinName];
            }
        }
    }

    /// <summary>
    /// Maps rank index to appraise level: 0, 1 and 2 stay the same, and 3 or more becomes 3.
    /// </summary>
    public int GetRankLevel(int index) {
        return index >= 3 ? 3 : index;
    }

    /// <summary>
    /// Only a change of level swaps the sprite and fades it in from alpha 0 over 0.35 seconds, so
    /// repeated updates with the same level do nothing.
    /// </summary>
    public void SetAppraiseLevel(string appraiseLv) {
        if (AppraiseLevel.spriteName != appraiseLv) {
            AppraiseLevel.spriteName = appraiseLv;
            AppraiseLevel.MakePixelPerfect();

            Hashtable appraiseScaleParam = new Hashtable();
            appraiseScaleParam.Add("a", 0);
            appraiseScaleParam.Add("time", 0.35f);
            appraiseScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ColorFrom(AppraiseLevel.gameObject, appraiseScaleParam);
        }
    }

    /// <summary>
    /// Lays rows out top-down with 80 units each, plus 20 extra units inserted below the current
    /// player's row top. Example with the current player second: row 0 sits at 0, row 1 at -80, the
    /// marker at -(100+40-10) = -130, and row 2 at -180. Rows with no data are hidden.
    /// </summary>
    public void UpdateRankList(List<MultiActivityApp.RankData> rankList, MultiActivityApp.RankData currentRankData) {
        if (mMultiActivity) {
            MultiActivityApp.RankData rankData = null;
            int nodeHeight = 80;
            int heightOffset = 20;
            int nodeOffset = 0;
            for (int i = 0; i < RankeNameList.Length; i++) {
                if (i < rankList.Count) {
                    rankData = rankList[i];
                    RankeNameList[i].transform.parent.parent.localPosition = Vector3.down * nodeOffset;

                    // Compared by reference, so currentRankData must be the same object as its
                    // entry in rankList.
                    if (rankData == currentRankData) {
                        // The player's level is derived from their rank here and read right after
                        // by the mode update below.
                        currentRankData.level = GetRankLevel(i);
                        nodeOffset += heightOffset;
                        CurrentPlayerSymble.transform.localPosition = Vector3.down * (nodeOffset + nodeHeight / 2 - heightOffset / 2);

                        // NGUI color markup shows the current player's name in a highlight color.
                        RankeNameList[i].text = "[dbff58]" + rankData.PlayerController.PlayerName + "[-]";
                    }
                    else {
                        RankeNameList[i].text = rankData.PlayerController.PlayerName;
                    }
                    RankSkinList[i].spriteName = rankData.PlayerController.SkinName;
                    RankValueList[i].text = rankData.value + string.Empty;

                    nodeOffset += nodeHeight;
                }
                else {
                    if (RankeNameList[i].transform.parent.parent.gameObject.activeSelf) {
                        RankeNameList[i].transform.parent.parent.gameObject.SetActive(false);
                    }
                }
            }
        }
        // Without multi-activity, the level supplied by the caller is used unchanged.
        if (currentRankData != null) {
            if (mShowType == ShowType.Goblin) {
                UpdateGoblinData(currentRankData);
            }
            else if (mShowType == ShowType.LurkerTrap) {
                UpdateLurkerTrapData(currentRankData);
            }
        }
    }

    //Settlement
    public void Settlement(int value, int level, int gainsGrade, UIEventListener.VoidDelegate exitDelegate) {
        // Single-player settlement. level indexes AppraiseLvIcon and both effect lists, so it must
        // be 0 to 3. Widgets that _Settlement reveals are set to zero scale here.
        int appraiseLv = level;
        SettlementAppraiseLevel.spriteName = AppraiseLvIcon[appraiseLv];
        SettlementAppraiseLevel.MakePixelPerfect();

        //设置所有控件
        ExitGameTips.SetActive(false);
        SettlementNode.transform.localScale = Vector3.one;
        SettlementAppraiseLevel.transform.localScale = Vector3.zero;
        SettlementAppraise.transform.localScale = Vector3.one;

        SettlementGrade.transform.localScale = Vector3.zero;
        TitleLeftStar.transform.localScale = Vector3.zero;
        TitleRightStar.transform.localScale = Vector3.zero;
        SettlementGainsGrade.text = gainsGrade + string.Empty;

        if (mShowType == ShowType.Goblin) {
            SettlementGoldCount.text = value + string.Empty;
            SettlementGold.transform.localScale = Vector3.zero;
        }
        else if (mShowType == ShowType.LurkerTrap) {
            if (value > 0) {
                // Clones LifeGrid with the hearts it holds now, so the settlement shows the final
                // life.
                GameObject hpObj = UnityEngine.GameObject.Instantiate(LifeGrid.gameObject);
                hpObj.transform.parent = LifeCount.transform;
                hpObj.transform.localPosition = Vector3.zero;
                hpObj.transform.localScale = Vector3.one;
            }
            else {
                // Hiding LifeCount's parent also makes _Settlement skip the life reveal step.
                LifeCount.transform.parent.gameObject.SetActive(false);
            }
        }

        // The collider stays off until the end of the coroutine, so exitDelegate cannot fire
        // during the animation.
        FrontGroundCollider.SetActive(false);
        GameNode.SetActive(false);
        ViewMask.SetActive(false);
        SettlementNode.SetActive(true);

        UIEventListener.Get(FrontGroundCollider).onClick = exitDelegate;

        StartCoroutine(_Settlement(appraiseLv));
    }

    /// <summary>
    /// Settlement for ranked play. rank is zero-based into mRankNumList. RankSettle starts at zero
    /// scale and grows back only in _Settlement's multi-activity branch.
    /// </summary>
    public void SettlementWithRank(int rank, int level, int gainsGrade, UIEventListener.VoidDelegate exitDelegate) {
        int appraiseLv = level;
        SettlementAppraiseLevel.spriteName = AppraiseLvIcon[appraiseLv];
        SettlementAppraiseLevel.MakePixelPerfect();

        RankNum.spriteName = mRankNumList[rank];
        RankNum.MakePixelPerfect();

        //设置所有控件
        SettlementNode.transform.localScale = Vector3.one;
        SettlementAppraiseLevel.transform.localScale = Vector3.zero;
        SettlementAppraise.transform.localScale = Vector3.one;

        SettlementGrade.transform.localScale = Vector3.zero;
        TitleLeftStar.transform.localScale = Vector3.zero;
        TitleRightStar.transform.localScale = Vector3.zero;
        RankSettle.transform.localScale = Vector3.zero;
        SettlementGainsGrade.text = gainsGrade + string.Empty;

        ExitGameTips.SetActive(false);
        FrontGroundCollider.SetActive(false);
        GameNode.SetActive(false);
        ViewMask.SetActive(false);
        SettlementNode.SetActive(true);

        UIEventListener.Get(FrontGroundCollider).onClick = exitDelegate;

        StartCoroutine(_Settlement(appraiseLv));
    }

    /// <summary>
    /// Reveal timeline: the title pops, then after 0.5 seconds the rank, gold or life step (if
    /// any), then the appraise level, then the two stars 0.15 seconds apart, then the effects, then
    /// the grade, and finally after 1 second the exit prompt. Each step sets the scale to one
    /// before ScaleFrom so the animation ends at normal size.
    /// </summary>
    IEnumerator _Settlement(int level) {
        SettlementTitle.transform.localScale = Vector3.one;
        Hashtable parentNodeScaleParam = new Hashtable();
        parentNodeScaleParam.Add("scale", Vector3.one * 5f);
        parentNodeScaleParam.Add("time", 0.35f);
        parentNodeScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(SettlementTitle, parentNodeScaleParam);
        yield return new WaitForSeconds(0.5f);


        //ALL - Rank
        if (mMultiActivity) {
            RankSettle.transform.localScale = Vector3.one;
            Hashtable RankScaleParam = new Hashtable();
            RankScaleParam.Add("scale", Vector3.one * 5f);
            RankScaleParam.Add("time", 0.35f);
            RankScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ScaleFrom(RankSettle, RankScaleParam);
            yield return new WaitForSeconds(0.5f);
        }
        else if (mShowType == ShowType.Goblin) {
            SettlementGold.transform.localScale = Vector3.one;
            Hashtable goldScaleParam = new Hashtable();
            goldScaleParam.Add("scale", Vector3.one * 5f);
            goldScaleParam.Add("time", 0.35f);
            goldScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ScaleFrom(SettlementGold.gameObject, goldScaleParam);
            yield return new WaitForSeconds(0.5f);
        }
        else if (mShowType == ShowType.LurkerTrap && LifeCount.transform.parent.gameObject.activeSelf) {
            LifeCount.transform.localScale = Vector3.one;
            Hashtable ScaleParam = new Hashtable();
            ScaleParam.Add("scale", Vector3.one * 5f);
            ScaleParam.Add("time", 0.35f);
            ScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ScaleFrom(LifeCount, ScaleParam);
            yield return new WaitForSeconds(0.5f);
        }

        //评价等级
        SettlementAppraiseLevel.transform.localScale = Vector3.one;
        Hashtable appraiseScaleParam = new Hashtable();
        appraiseScaleParam.Add("scale", Vector3.one * 5f);
        appraiseScaleParam.Add("time", 0.35f);
        appraiseScaleParam.Add("easetype", iTween.EaseType.easeOutBounce);
        iTween.ScaleFrom(SettlementAppraiseLevel.gameObject, appraiseScaleParam);

        // Alpha is zeroed before the tween starts so the sprite does not flash fully visible for a
        // frame.
        SettlementAppraiseLevel.color = new Color(1f, 1f, 1f, 0f);
        TweenColor tweenColor = SettlementAppraiseLevel.gameObject.AddComponent<TweenColor>();
        tweenColor.from = Color.white;
        tweenColor.from.a = 0f;
        tweenColor.to = Color.white;
        tweenColor.style = UITweener.Style.Once;
        tweenColor.duration = 0.3f;
        tweenColor.PlayForward();

        yield return new WaitForSeconds(0.5f);
        // The fade component is removed once it has finished so it stays off the sprite.
        GameObject.Destroy(tweenColor);
        tweenColor = null;

        //左边的星
        TitleLeftStar.gameObject.SetActive(true);
        TitleLeftStar.transform.localScale = Vector3.one;
        Hashtable starLScaleParam = new Hashtable();
        starLScaleParam.Add("scale", Vector3.one * 5f);
        starLScaleParam.Add("time", 0.35f);
        starLScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);

        // iTween calls FlickerStar by name on this object with the star as argument, starting the
        // idle animation after the star lands.
        starLScaleParam.Add("oncomplete", "FlickerStar");
        starLScaleParam.Add("oncompletetarget", gameObject);
        starLScaleParam.Add("oncompleteparams", TitleLeftStar.gameObject);
        iTween.ScaleFrom(TitleLeftStar.gameObject, starLScaleParam);

        yield return new WaitForSeconds(0.15f);

        //右边的星
        TitleRightStar.gameObject.SetActive(true);
        TitleRightStar.transform.localScale = Vector3.one;
        Hashtable starRScaleParam = new Hashtable();
        starRScaleParam.Add("scale", Vector3.one * 5f);
        starRScaleParam.Add("time", 0.3f);
        starRScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);

        starRScaleParam.Add("oncomplete", "FlickerStar");
        starRScaleParam.Add("oncompletetarget", gameObject);
        starRScaleParam.Add("oncompleteparams", TitleRightStar.gameObject);
        iTween.ScaleFrom(TitleRightStar.gameObject, starRScaleParam);

        yield return new WaitForSeconds(0.3f);

        // Both effects are spawned at the appraise sprite and parented to it, chosen by the same
        // level index.
        mAppraiseEffect = AssetsBridge.Instance.ImmediateSpawn<GameObject>(mAppraiseEffectList[level],
             mAppraiseEffectList[level], SettlementAppraiseLevel.transform.position, Quaternion.identity, Vector3.one, SettlementAppraiseLevel.transform);

        mFlareEffect = AssetsBridge.Instance.ImmediateSpawn<GameObject>(mFlareEffectList[level],
             mFlareEffectList[level], SettlementAppraiseLevel.transform.position, Quaternion.identity, Vector3.one, SettlementAppraiseLevel.transform);

        yield return new WaitForSeconds(0.3f);

        //得分等级
        SettlementGrade.transform.localScale = Vector3.one;
        Hashtable gradeScaleParam = new Hashtable();
        gradeScaleParam.Add("scale", Vector3.one * 3f);
        gradeScaleParam.Add("time", 0.3f);
        gradeScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(SettlementGrade.gameObject, gradeScaleParam);

        yield return new WaitForSeconds(1f);

        // Enabling these last is what lets exitDelegate fire only after the whole sequence.
        ExitGameTips.SetActive(true);
        FrontGroundCollider.SetActive(true);
    }

    /// <summary>
    /// Adds a looping 2-second spin and a 1-second alpha ping-pong between 1 and 0.2. New
    /// components are added on each call.
    /// </summary>
    private void FlickerStar(GameObject star) {
        TweenRotation tweenRotation = star.AddComponent<TweenRotation>();
        tweenRotation.from = Vector3.zero;
        tweenRotation.to = Vector3.forward * 360;
        tweenRotation.style = UITweener.Style.Loop;
        tweenRotation.duration = 2f;

        TweenColor tweenColor = star.AddComponent<TweenColor>();
        tweenColor.from = Color.white;
        tweenColor.to = new Color(1f, 1f, 1f, 0.2f);
        tweenColor.style = UITweener.Style.PingPong;
        tweenColor.duration = 1f;
    }
}
