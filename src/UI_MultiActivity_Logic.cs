/*
 * Drives the in-game screen for two timed mini-games, Goblin and LurkerTrap, in a solo or
 * multiplayer form, by switching nodes on a UI_MultiActivity_View. A caller opens it with OpenUI,
 * then moves it from the loading screen through the ready countdown (StartReady, ReadyCountDown,
 * CloseReadyNode) into play. During play the caller pushes the timer, rank list, gold and life
 * updates. It ends with Settlement or SettlementWithRank, which start the _Settlement coroutine
 * that animates the result panel in steps. The view reference, show type and multiplayer flag are
 * set in OpenUI and read by every later call, so OpenUI must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LT.NetPack;
public class UI_MultiActivity_Logic : BaseUIView
{
    private UI_MultiActivity_View mView;

    public enum ShowType
    { 
        Goblin,
        LurkerTrap,
    }
    /// <summary>
    /// Set in OpenUI; later calls read it to choose the Goblin or LurkerTrap branch.
    /// </summary>
    ShowType mShowType;

    /// <summary>
    /// True for the multiplayer form: shows the rank list and rank settlement and hides the
    /// per-game settlement panels.
    /// </summary>
    bool mMultiActivity = false;

    /// <summary>
    /// Indexed by appraise level 0 to 3, so any level passed to the update or settlement methods
    /// must be in that range. GetRankLevel clamps rank positions into it.
    /// </summary>
    string[] AppraiseLvIcon = { "s0", "a0", "b0", "c0" };
    string[] mAppraiseEffectList = { "Fx_ui_gbl_s", "Fx_ui_gbl_a", "Fx_ui_gbl_b", "Fx_ui_gbl_c" };
    string[] mFlareEffectList = { "Fx_ui_gbl_s_flare", "Fx_ui_gbl_a_flare", "Fx_ui_gbl_b_flare", "Fx_ui_gbl_c_flare" };
    /// <summary>
    /// Indexed by final rank in SettlementWithRank, so rank must be 0 to 5.
    /// </summary>
    string[] mRankNumList = { "1st", "2nd", "3rd", "4th", "5th", "6th" };
    /// <summary>
    /// Effects spawned near the end of _Settlement. They are kept here so OnDestroy can remove them
    /// with the view.
    /// </summary>
    GameObject mAppraiseEffect;
    GameObject mFlareEffect;

    public void OpenUI(ShowType type, bool isMultiActivity, UIEventListener.VoidDelegate enterDelegate)
    {
        // Caches the view on every open. All other methods use mView without a null check and
        // depend on this having run.
        mView = gameObject.GetComponent<UI_MultiActivity_View>();

        mMultiActivity = isMultiActivity;
        mView.RankList.SetActive(mMultiActivity);

        mShowType = type;
        // The shared settle panels follow the multiplayer flag. The type-specific settle panels
        // set below are turned off again for multiplayer after the branch.
        mView.RankSettle.SetActive(mMultiActivity);
        if (type == ShowType.Goblin)
        {
            mView.GoblinReadyTips.SetActive(true);
            mView.LurkerTrapTips.SetActive(false);

            mView.GobulinGame.SetActive(true);
            mView.LurkerTrapGame.SetActive(false);

            mView.GoblinSettle.SetActive(true);
            mView.LurkerTrapSettle.SetActive(false);
        }
        else
        {
            mView.GoblinReadyTips.SetActive(false);
            mView.LurkerTrapTips.SetActive(true);

            mView.GobulinGame.SetActive(false);
            mView.LurkerTrapGame.SetActive(true);

            mView.GoblinSettle.SetActive(false);
            mView.LurkerTrapSettle.SetActive(true);

            // Only the LurkerTrap layout changes the rank type sprites. The Goblin branch leaves
            // whatever they held.
            for (int i = 0; i < mView.RankType.Length; i++)
            {
                mView.RankType[i].spriteName = "shengmingzhi1";
            }
        }
        if (mMultiActivity)
        {
            mView.GoblinSettle.SetActive(false);
            mView.LurkerTrapSettle.SetActive(false);
        }

        mView.ViewMask.SetActive(false);
        mView.ReadyNode.SetActive(false);
        // Clearing the countdown sprite lets the first ReadyCountDown call pass its duplicate
        // guard.
        mView.ReadyCount.spriteName = string.Empty;
        mView.LoadingNode.SetActive(true);
        // The tap-to-enter prompt shows only when a delegate is given. Assigning a null delegate
        // also clears any handler left from an earlier open.
        mView.LoadingClickScreenTips.SetActive(enterDelegate != null);
        UIEventListener.Get(mView.LoadingClickScreenTips).onClick = enterDelegate;

        base.OpenUI();
    }

    public override void ClosedUI(float delay = 0)
    {
        // Drops both click handlers so a hidden screen cannot fire enter or exit callbacks.
        UIEventListener.Get(mView.LoadingClickScreenTips).onClick = null;
        UIEventListener.Get(mView.FrontGroundCollider).onClick = null;
        gameObject.SetActive(false);
        base.ClosedUI(0);
    }

    /// <summary>
    /// data.level indexes the four appraise icons and must be 0 to 3. UpdateRankList sets it
    /// through GetRankLevel in multiplayer.
    /// </summary>
    public void UpdateGoblinData(MultiActivityApp.RankData data)
    {
        mView.GainsGoldCount.text = data.value + string.Empty;
        SetAppraiseLevel(AppraiseLvIcon[data.level]);
    }

    public void UpdateLurkerTrapData(MultiActivityApp.RankData data)
    {
        UpdateLurkerTrapLife(data.value);
        SetAppraiseLevel(AppraiseLvIcon[data.level]);
    }

    public void UpdateGoblinCount(int curGoblinCount)
    {
        mView.CurGoblinCount.text = LTLocalization.Get(920650005, new object[] { curGoblinCount.ToString() });
    }

    public void StartReady()
    {
        mView.LoadingNode.SetActive(false);
        mView.GameNode.SetActive(false);
        mView.ReadyNode.SetActive(true);
        // The mask is shown for Goblin and hidden for LurkerTrap, both here and in CloseReadyNode.
        mView.ViewMask.SetActive(mShowType == ShowType.Goblin);
    }

    public void ReadyCountDown(int countDown)
    {
        // Skips repeat calls for the same second, so the pop animation plays once per value. After
        // the final sprite is shown, every later call returns until OpenUI clears the sprite.
        if (mView.ReadyCount.spriteName == "daojishi" + countDown || mView.ReadyCount.spriteName == "go3.psd")
        {
            return;
        }

        // For example, 3 shows "daojishi3" and pops from 3x scale over 0.5 s. 0 shows "go3.psd"
        // over a shorter 0.3 s.
        mView.ReadyCount.spriteName = countDown == 0 ? "go3.psd" : "daojishi" + countDown;
        mView.ReadyCount.MakePixelPerfect();
        // ScaleFrom animates from the given scale back to the current one, so the scale is reset
        // to one first to make that the end size.
        mView.ReadyCount.transform.localScale = Vector3.one;
        float time = countDown > 0 ? 0.5f : 0.3f;
        Hashtable parentNodeScaleParam = new Hashtable();
        parentNodeScaleParam.Add("scale", Vector3.one * 3);
        parentNodeScaleParam.Add("time", time);
        parentNodeScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(mView.ReadyCount.gameObject, parentNodeScaleParam);

        if (countDown == 0)
        {
            // Invoked by name after the 0.3 s final pop, so renaming CloseReadyNode would break
            // the switch into play.
            Invoke("CloseReadyNode", 0.3f);
        }
    }

    public void CloseReadyNode()
    {
        mView.LoadingNode.SetActive(false);
        mView.ReadyNode.SetActive(false);
        mView.ViewMask.SetActive(mShowType == ShowType.Goblin);
        mView.GameNode.SetActive(true);
    }

    /// <summary>
    /// countDownTime is the remaining time in whole seconds.
    /// </summary>
    public void GameCountDown(int countDownTime)
    {
        // Runs at exactly 5 seconds, so the red blinking tweens are added to the digits once
        // rather than on every tick below 5.
        if (countDownTime == 5)
        {
            ArrayList<UISprite> gingTimes = new ArrayList<UISprite>();
            gingTimes.Add(mView.RemainsTime_Min_One);
            gingTimes.Add(mView.RemainsTime_Min_Ten);
            gingTimes.Add(mView.RemainsTime_Sec_One);
            gingTimes.Add(mView.RemainsTime_Sec_Ten);
            gingTimes.Add(mView.RemainsTime_colon);
            foreach (UISprite singTime in gingTimes)
            {
                singTime.color = Color.red;
                TweenColor tc = singTime.gameObject.AddComponent<TweenColor>();
                tc.from = Color.red;
                tc.to = Color.red;
                // The tween pings between opaque red and transparent red, making the digits blink
                // every half second.
                tc.to.a = 0;
                tc.duration = 0.5f;
                tc.style = UITweener.Style.PingPong;
                tc.PlayForward();
            }
        }

        // From 5 seconds down, each tick plays the time-up sound and pulses the seconds group from
        // 1.5x scale.
        if (countDownTime <= 5)
        {
            SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Dungeons, "D_timeup");
            mView.RemainsTime_Sec_One.transform.parent.localScale = Vector3.one;
            Hashtable hash = new Hashtable();
            hash.Add("scale", Vector3.one * 1.5f);
            hash.Add("time", 0.4f);
            hash.Add("easetype", iTween.EaseType.easeOutCubic);
            iTween.ScaleFrom(mView.RemainsTime_Sec_One.transform.parent.gameObject, hash);
        }

        // The time is split into four digit sprites. For example, 125 gives 2 minutes and 5
        // seconds, so the sprites end in 0, 2, 0 and 5.
        int curMin = countDownTime / 60;
        int curSec = countDownTime % 60;
        mView.RemainsTime_Min_Ten.spriteName = "jianglishijian" + curMin / 10;
        mView.RemainsTime_Min_One.spriteName = "jianglishijian" + curMin % 10;

        mView.RemainsTime_Sec_Ten.spriteName = "jianglishijian" + curSec / 10;
        mView.RemainsTime_Sec_One.spriteName = "jianglishijian" + curSec % 10;
    }

    public void SetGoblinCount(int liveGoblin)
    {
        mView.CurGoblinCount.text = LTLocalization.Get(920650005, new object[] { liveGoblin.ToString() });
    }

    /// <summary>
    /// Sets the gold text and makes it pop from double size back to normal over 0.5 s.
    /// </summary>
    public void SetGoldCount(int goldCount)
    {
        mView.GainsGoldCount.text = goldCount.ToString();
        mView.GainsGoldCount.transform.localScale = Vector3.one;
        Hashtable goldScaleParam = new Hashtable();
        goldScaleParam.Add("scale", Vector3.one * 2);
        goldScaleParam.Add("time", 0.5f);
        goldScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(mView.GainsGoldCount.gameObject, goldScaleParam);
    }

    /// <summary>
    /// Keeps one child under LifeGrid per life point. The children are named by index ("0", "1",
    /// ...) so they can be found again by name. Negative values are ignored.
    /// </summary>
    public void UpdateLurkerTrapLife(int life)
    {
        if (life < 0)
        {
            return;
        }

        if (life < mView.LifeGrid.transform.childCount)
        {
            // For example, life 3 with 5 children destroys "3" and "4". Destroy is deferred until
            // the end of the frame, so childCount stays the same while this loop runs.
            for (int i = life; i < mView.LifeGrid.transform.childCount; i++)
            {
                // Stops any running iTween on the icon before it is destroyed.
                GameObject go = mView.LifeGrid.transform.Find(i + string.Empty).gameObject;
                iTween.Stop(go);
                GameObject.Destroy(go);
            }
        }
        else if (life > mView.LifeGrid.transform.childCount)
        {
            // Adds icons from the current count up to life. Each one is named with its index and
            // drops in from 10x scale.
            for (int i = mView.LifeGrid.transform.childCount; i < life; i++)
            {
                Transform go = GameObject.Instantiate(mView.HPTemplate).transform;
                go.gameObject.name = i.ToString();
                go.parent = mView.LifeGrid.transform;
                go.localScale = Vector3.one;
                go.localRotation = Quaternion.identity;
                go.gameObject.SetActive(true);
                iTween.ScaleFrom(go.gameObject, iTween.Hash("time", 0.3f, "scale", Vector3.one * 10, "easetype", iTween.EaseType.easeOutExpo));
            }
        }
        // Asks the grid to lay out its changed children again.
        mView.LifeGrid.repositionNow = true;
    }
    /// <summary>
    /// A single-entry list returns with skins unchanged. Otherwise each player's skin name found in
    /// the six-entry map is replaced in place on its PlayerController, and unknown names are left
    /// as they are. UpdateRankList later shows the replaced names.
    /// </summary>
    public void InitMultiSkin(List<MultiActivityApp.RankData> rankList)
    {
        if (rankList.Count == 1)
        {
            return;
        }

        string[] skinName = { "mushroom_baby_lan", "mushroom_baby", "mushroom_baby_huang", "mushroom_baby_lv", "mushroom_baby_cheng", "mushroom_baby_zi" };
        string[] newSkinName = { "mogu-zheng1", "mogu-zheng2", "mogu-zheng3", "mogu-zheng4", "mogu-zheng5", "mogu-zheng6" };

        Dictionary<string, string> skinDict = new Dictionary<string, string>();
        for(int i = 0; i < newSkinName.Length; i ++)
        {
            skinDict.Add(skinName[i], newSkinName[i]);
        }

        foreach (MultiActivityApp.RankData rd in rankList)
        {
            if (skinDict.ContainsKey(rd.PlayerController.SkinName))
            {
                rd.PlayerController.SkinName = skinDict[rd.PlayerController.SkinName];
            }
        }
    }

    /// <summary>
    /// Maps a zero-based rank position to an appraise level: 0, 1 and 2 pass through, and
    /// everything from 3 down shares level 3.
    /// </summary>
    public int GetRankLevel(int index)
    {
        return index >= 3 ? 3 : index;
    }

    public void SetAppraiseLevel(string appraiseLv)
    {
        // Only a changed level re-sizes the sprite and fades it in from zero alpha, so repeated
        // updates with the same level do not flash.
        if (mView.AppraiseLevel.spriteName != appraiseLv)
        {
            mView.AppraiseLevel.spriteName = appraiseLv;
            mView.AppraiseLevel.MakePixelPerfect();

            Hashtable fadeInParam = new Hashtable();
            fadeInParam.Add("a", 0);
            fadeInParam.Add("time", 0.35f);
            fadeInParam.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ColorFrom(mView.AppraiseLevel.gameObject, fadeInParam);
        }
    }

    /// <summary>
    /// In multiplayer, fills the rank rows in list order, then updates the current player's own
    /// readout. Rows past the end of the list are hidden, and the current player's level is set
    /// from their position.
    /// </summary>
    public void UpdateRankList(List<MultiActivityApp.RankData> rankList, MultiActivityApp.RankData currentRankData)
    {
        if (mMultiActivity)
        {
            MultiActivityApp.RankData data = null;
            int NodeOffset = 80;
            int NodeOffset2 = 20;
            int curOffset = 0;
            // Rows are laid out 80 units apart, with an extra 20-unit gap after the current
            // player's row. For example, if the current player is third, rows sit at 0, 80 and
            // 160. The marker goes to 180 + 40 − 10 = 210, and the fourth row goes to 260.
            for (int i = 0; i < mView.RankeNameList.Length; i++)
            {
                if (i < rankList.Count)
                {
                    data = rankList[i];
                    mView.RankeNameList[i].transform.parent.parent.localPosition = Vector3.down * curOffset;
                    // Matched by reference, so currentRankData must be the same object as the one
                    // in the list.
                    if (data == currentRankData)
                    {
                        currentRankData.level = GetRankLevel(i);
                        curOffset += NodeOffset2;
                        mView.CurrentPlayerSymble.transform.localPosition = Vector3.down * (curOffset + NodeOffset / 2 - NodeOffset2 / 2);
                        // The current player's name gets an NGUI color tag.
                        mView.RankeNameList[i].text = "[dbff58]" + data.PlayerController.PlayerName + "[-]";
                    }
                    else
                    {
                        mView.RankeNameList[i].text = data.PlayerController.PlayerName;
                    }
                    mView.RankSkinList[i].spriteName = data.PlayerController.SkinName;
                    mView.RankValueList[i].text = data.value + string.Empty;
                    curOffset += NodeOffset;
                }
                else if (mView.RankeNameList[i].transform.parent.parent.gameObject.activeSelf)
                {
                    mView.RankeNameList[i].transform.parent.parent.gameObject.SetActive(false);
                }
            }
        }
        // A null current entry skips the personal readout. mShowType picks which readout, gold or
        // life, is refreshed.
        if (currentRankData != null)
        {
            if (mShowType == ShowType.Goblin)
            {
                UpdateGoblinData(currentRankData);
               
            }
            else if (mShowType == ShowType.LurkerTrap)
            {
                UpdateLurkerTrapData(currentRankData);
            }
        }
    }

    /// <summary>
    /// Ends a solo run. value is gold for Goblin or remaining life for LurkerTrap, and level (0 to
    /// 3) selects the icon and effects. Parts that _Settlement reveals are zeroed in scale here.
    /// The exit collider stays off until the animation finishes, though its exit handler is
    /// attached now.
    /// </summary>
    public void Settlement(int value, int level, int gainsGrade, UIEventListener.VoidDelegate exitDelegate)
    {
        int nLevel = level;

        mView.SettlementAppraiseLevel.spriteName = AppraiseLvIcon[nLevel];
        mView.SettlementAppraiseLevel.MakePixelPerfect();

        mView.ExitGameTips.SetActive(false);
        mView.SettlementNode.transform.localScale = Vector3.one;
        mView.SettlementAppraiseLevel.transform.localScale = Vector3.zero;
        mView.SettlementAppraise.transform.localScale = Vector3.one;
        mView.SettlementGrade.transform.localScale = Vector3.zero;
        mView.TitleLeftStar.transform.localScale = Vector3.zero;
        mView.TitleRightStar.transform.localScale = Vector3.zero;
        mView.SettlementGainsGrade.text = gainsGrade + string.Empty;

        if (mShowType == ShowType.Goblin)
        {
            mView.SettlementGoldCount.text = value + string.Empty;
            mView.SettlementGold.transform.localScale = Vector3.zero;
        }
        else if (mShowType == ShowType.LurkerTrap)
        {
            // With life left, the current grid of life icons is cloned under LifeCount as the
            // shown result. With none, LifeCount's parent is hidden, and _Settlement then skips
            // that reveal step.
            if (value > 0)
            {
                GameObject go = GameObject.Instantiate(mView.LifeGrid.gameObject);
                go.transform.parent = mView.LifeCount.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
            }
            else
            {
                mView.LifeCount.transform.parent.gameObject.SetActive(false);
            }
        }
        mView.FrontGroundCollider.SetActive(false);
        mView.GameNode.SetActive(false);
        mView.ViewMask.SetActive(false);
        mView.SettlementNode.SetActive(true);
        UIEventListener.Get(mView.FrontGroundCollider).onClick = exitDelegate;
        // Starts the step-by-step reveal. The exit collider is switched back on at its end.
        StartCoroutine(_Settlement(nLevel));
    }

    /// <summary>
    /// Multiplayer counterpart of Settlement: shows the final rank sprite (rank 0 to 5) and reveals
    /// RankSettle in place of the gold or life result.
    /// </summary>
    public void SettlementWithRank(int rank, int level, int gainsGrade, UIEventListener.VoidDelegate exitDelegate)
    {
        int nLevel = level;

        mView.SettlementAppraiseLevel.spriteName = AppraiseLvIcon[nLevel];
        mView.SettlementAppraiseLevel.MakePixelPerfect();

        mView.RankNum.spriteName = mRankNumList[rank];
        mView.RankNum.MakePixelPerfect();

        mView.SettlementNode.transform.localScale = Vector3.one;
        mView.SettlementAppraiseLevel.transform.localScale = Vector3.zero;
        mView.SettlementAppraise.transform.localScale = Vector3.one;
        mView.SettlementGrade.transform.localScale = Vector3.zero;
        mView.TitleLeftStar.transform.localScale = Vector3.zero;
        mView.TitleRightStar.transform.localScale = Vector3.zero;
        mView.RankSettle.transform.localScale = Vector3.zero;
        mView.SettlementGainsGrade.text = gainsGrade + string.Empty;

        mView.ExitGameTips.SetActive(false);
        mView.FrontGroundCollider.SetActive(false);
        mView.GameNode.SetActive(false);
        mView.ViewMask.SetActive(false);
        mView.SettlementNode.SetActive(true);
        UIEventListener.Get(mView.FrontGroundCollider).onClick = exitDelegate;
        StartCoroutine(_Settlement(nLevel));
    }

    /// <summary>
    /// Reveals the settlement in order: title, then the rank or gold or life result, appraise icon,
    /// left and right stars, effects, and grade. This takes about 3.25 s, or 2.75 s when the result
    /// step is skipped. Only after that do the exit tips and the exit collider appear.
    /// </summary>
    IEnumerator _Settlement(int level)
    {
        mView.SettlementTitle.transform.localScale = Vector3.one;
        Hashtable parentNodeScaleParam = new Hashtable();
        parentNodeScaleParam.Add("scale", Vector3.one * 5);
        parentNodeScaleParam.Add("time", 0.35f);
        parentNodeScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(mView.SettlementTitle, parentNodeScaleParam);
        // Each 0.5 s wait outlasts the 0.35 s pop, so steps do not overlap.
        yield return new WaitForSeconds(0.5f);

        // The multiplayer flag is checked before the show type, so in multiplayer the rank panel
        // is revealed instead of gold or life.
        if (mMultiActivity)
        {
            mView.RankSettle.transform.localScale = Vector3.one;
            Hashtable goldScaleParam = new Hashtable();
            goldScaleParam.Add("scale", Vector3.one * 5);
            goldScaleParam.Add("time", 0.35f);
            goldScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ScaleFrom(mView.RankSettle, goldScaleParam);
            yield return new WaitForSeconds(0.5f);
        }
        else if (mShowType == ShowType.Goblin)
        {
            mView.SettlementGold.transform.localScale = Vector3.one;
            Hashtable goldScaleParam = new Hashtable();
            goldScaleParam.Add("scale", Vector3.one * 5);
            goldScaleParam.Add("time", 0.35f);
            goldScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ScaleFrom(mView.SettlementGold.gameObject, goldScaleParam);
            yield return new WaitForSeconds(0.5f);
        }
        else if (mShowType == ShowType.LurkerTrap && mView.LifeCount.transform.parent.gameObject.activeSelf)
        {
            mView.LifeCount.transform.localScale = Vector3.one;
            Hashtable ScaleParam = new Hashtable();
            ScaleParam.Add("scale", Vector3.one * 5);
            ScaleParam.Add("time", 0.35f);
            ScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
            iTween.ScaleFrom(mView.LifeCount, ScaleParam);
            yield return new WaitForSeconds(0.5f);
        }

        mView.SettlementAppraiseLevel.transform.localScale = Vector3.one;
        Hashtable appraiseScaleParam = new Hashtable();
        appraiseScaleParam.Add("scale", Vector3.one * 5);
        appraiseScaleParam.Add("time", 0.35f);
        appraiseScaleParam.Add("easetype", iTween.EaseType.easeOutBounce);
        iTween.ScaleFrom(mView.SettlementAppraiseLevel.gameObject, appraiseScaleParam);
        // The icon starts fully transparent and fades to white over 0.3 s while it bounces in. The
        // tween component is destroyed after the wait so it does not build up across settlements.
        mView.SettlementAppraiseLevel.color = new Color(1, 1, 1, 0);
        TweenColor tweenColor = mView.SettlementAppraiseLevel.gameObject.AddComponent<TweenColor>();
        tweenColor.from = Color.white;
        tweenColor.from.a = 0;
        tweenColor.to = Color.white;
        tweenColor.style = UITweener.Style.Once;
        tweenColor.duration = 0.3f;
        tweenColor.PlayForward();
        yield return new WaitForSeconds(0.5f);
        GameObject.Destroy(tweenColor);
        tweenColor = null;

        mView.TitleLeftStar.gameObject.SetActive(true);
        mView.TitleLeftStar.transform.localScale = Vector3.one;
        Hashtable starLScaleParam = new Hashtable();
        starLScaleParam.Add("scale", Vector3.one * 5);
        starLScaleParam.Add("time", 0.35f);
        starLScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        // iTween calls FlickerStar by name on this object with the star as its argument once the
        // pop ends. Renaming the method would silently stop the flicker.
        starLScaleParam.Add("oncomplete", "FlickerStar");
        starLScaleParam.Add("oncompletetarget", gameObject);
        starLScaleParam.Add("oncompleteparams", mView.TitleLeftStar.gameObject);
        iTween.ScaleFrom(mView.TitleLeftStar.gameObject, starLScaleParam);
        yield return new WaitForSeconds(0.15f);

        mView.TitleRightStar.gameObject.SetActive(true);
        mView.TitleRightStar.transform.localScale = Vector3.one;
        Hashtable starRScaleParam = new Hashtable();
        starRScaleParam.Add("scale", Vector3.one * 5);
        starRScaleParam.Add("time", 0.3f);
        starRScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        starRScaleParam.Add("oncomplete", "FlickerStar");
        starRScaleParam.Add("oncompletetarget", gameObject);
        starRScaleParam.Add("oncompleteparams", mView.TitleRightStar.gameObject);
        iTween.ScaleFrom(mView.TitleRightStar.gameObject, starRScaleParam);
        yield return new WaitForSeconds(0.3f);
        // level indexes both effect lists, so it must be 0 to 3. The effects are parented to the
        // appraise icon, and their references are kept for OnDestroy.
        mAppraiseEffect = GUIBridge.Instance.CreatEffect(mAppraiseEffectList[level], mView.SettlementAppraiseLevel.transform.position, Quaternion.identity, mView.SettlementAppraiseLevel.transform);
        mFlareEffect = GUIBridge.Instance.CreatEffect(mFlareEffectList[level], mView.SettlementAppraiseLevel.transform.position, Quaternion.identity, mView.SettlementAppraiseLevel.transform);

        yield return new WaitForSeconds(0.3f);
        mView.SettlementGrade.transform.localScale = Vector3.one;
        Hashtable gradeScaleParam = new Hashtable();
        gradeScaleParam.Add("scale", Vector3.one * 3);
        gradeScaleParam.Add("time", 0.3f);
        gradeScaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.ScaleFrom(mView.SettlementGrade.gameObject, gradeScaleParam);

        yield return new WaitForSeconds(1);

        mView.ExitGameTips.SetActive(true);
        // Enabling the collider makes the exit handler set in Settlement reachable.
        mView.FrontGroundCollider.SetActive(true);
    }

    /// <summary>
    /// Called through iTween's oncomplete. It adds a looping full turn every 2 s and a fade that
    /// goes back and forth between opaque and 20 % alpha.
    /// </summary>
    void FlickerStar(GameObject star)
    {
        TweenRotation tweenRotation = star.AddComponent<TweenRotation>();
        tweenRotation.from = Vector3.zero;
        tweenRotation.to = Vector3.forward * 360;
        tweenRotation.style = UITweener.Style.Loop;
        tweenRotation.duration = 2;

        TweenColor tweenColor = star.AddComponent<TweenColor>();
        tweenColor.from = Color.white;
        tweenColor.to = new Color(1, 1, 1, 0.2f);
        tweenColor.style = UITweener.Style.PingPong;
        tweenColor.duration = 1;
    }

    /// <summary>
    /// Removes the settlement effects still held, since they would otherwise outlive this screen.
    /// </summary>
    void OnDestroy()
    {
        if (mAppraiseEffect != null)
        {
            Destroy(mAppraiseEffect);
            mAppraiseEffect = null;
        }
        if (mFlareEffect != null)
        {
            Destroy(mFlareEffect);
            mFlareEffect = null;
        }
    }
}
