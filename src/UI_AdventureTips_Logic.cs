/*
 * Drives a set of adventure-mode overlays on one view: the vigor-purchase window, pre-event
 * warning tips, cut-scene slides, the battle-failed guide, the boss warning, and two reward
 * fly-out animations. Each public entry point fills view widgets, wires click delegates from the
 * caller, and starts iTween or NGUI tweens. Longer sequences run as coroutines and finish by
 * hiding their panel, calling ClosedUI, and invoking the stored callback. OpenUI must run before
 * ShowBattleRewards, because it creates the list that method fills. Reward icons are cloned from a
 * goods-element template, fly along a five-point path to shuffled anchor points, and then drift
 * through FloatMotion until the collect coroutine sends them to the bag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

/// <summary>
/// Most sequences here share the one cached view and one stored callback per feature, so starting
/// the same sequence again before it ends replaces the earlier callback.
/// </summary>
public class UI_AdventureTips_Logic : BaseUIView
{

	/// <summary>
	/// Set by PopupRewards and called with no arguments once _CollectRewards has finished.
	/// </summary>
	private UIOverDelegate mUIOverDelegate;
	//================================================================
	UI_AdventureTips_View mView;

	/// <summary>
	/// The view component is cached before base.Awake runs. OpenUI repeats the lookup in case it is
	/// still null.
	/// </summary>
	protected override void Awake()
	{
		mView = gameObject.GetComponent<UI_AdventureTips_View>();
		base.Awake();
	}

	public void OpenUI()
	{
		if (mView == null)
			mView=gameObject.GetComponent<UI_AdventureTips_View>();
		// A new list is created on every open, so icons from an earlier battle-reward run are no
		// longer tracked. ShowBattleRewards adds to this list and needs it to exist.
		mRewardItems = new ArrayList<GameObject>();
		base.OpenUI();
	}
	//================================================================
    // 界面关闭
    public override void ClosedUI(float delay=1f)
	{
		// Removes the battle-failed guide handlers that OpenBattleFailedGuideUI set, so no stale
		// delegate fires on the next open. The view's listener references must be assigned, or
		// these lines fail.
		UIEventListener.Get(mView.LevelUpBtnListener.gameObject).onClick = null;
		UIEventListener.Get(mView.QualityUpBtnListener.gameObject).onClick = null;
		UIEventListener.Get(mView.UpgradeBtnListener.gameObject).onClick = null;
		UIEventListener.Get(mView.RecruitHeroBtnListener.gameObject).onClick = null;
		UIEventListener.Get(mView.CancelGuideBtnListener).onClick = null;
		// The base is given 0.35 whatever delay the caller passes.
		base.ClosedUI(0.35f);
	}

	private void OnDestroy()
	{

	}
	/// <summary>
	/// Fills the vigor window from the caller's counts, enables or deactivates its three purchase
	/// buttons, and slides it in. The four delegates stay attached until CloseAddVigorWnd clears
	/// them.
	/// </summary>
	public void OpenAddVigorWnd(int currentVigorCount, int currentDiamondCount, int lobbyVigor, int costDiamondCount, int addVigorCountByDiamond, int goodsCount, int addVigorCountByGoods, int hasAddedVigorTimes, int addVigorTotalTImes, UIEventListener.VoidDelegate costDiamonAddVigorDelegate, UIEventListener.VoidDelegate costGoodsAddVigorDelegate, UIEventListener.VoidDelegate reciveLobbyVigorDelegate, UIEventListener.VoidDelegate closeAddVigorDelegate)
	{
		mView.AddVigorWnd.SetActive(true);
		UIEventListener.Get(mView.CostDiamondAddVigorBtn).onClick = costDiamonAddVigorDelegate;
		UIEventListener.Get(mView.CostGoodsAddVigorBtn).onClick = costGoodsAddVigorDelegate;
		UIEventListener.Get(mView.ReceiveLobbyVigorBtn).onClick = reciveLobbyVigorDelegate;
		UIEventListener.Get(mView.CancleAddVigorBtn).onClick = closeAddVigorDelegate;

		// Diamond purchase stays available only while used purchases are below the limit. For
		// example, with a limit of 5, it is usable after 4 purchases and blocked after 5.
		bool costDiamondCostDiamondValid = (hasAddedVigorTimes < addVigorTotalTImes);
		mView.AddVigorCostDiamondCount.text = LTLocalization.Get(920400019, costDiamondCount.ToString());
		mView.CurLobbyVigorCount.text = LTLocalization.Get(920400016, lobbyVigor.ToString());
		mView.AddVigorCountByCostDiamond.text = LTLocalization.Get(920400016, addVigorCountByDiamond.ToString());
		mView.CurrentVigorCount.text = LTLocalization.Get(920400014, currentVigorCount.ToString());
		mView.AddVigorCountByCostGoods.text = LTLocalization.Get(920400016, addVigorCountByGoods.ToString());

        var goods = mView.CostGoodsAddVigorBtn.GetComponent<Collider>();
        if (goods != null)
        {
            // The goods button's collider is switched off when no goods remain, so it cannot be
            // clicked.
            goods.enabled = goodsCount > 0;
        }
		if (mView.RemainsBuyVigorTims != null)
		{
			// Shows the purchases left. With a limit of 5 and 2 used, this displays 3.
			mView.RemainsBuyVigorTims.text = LTLocalization.Get(920400017, (addVigorTotalTImes - hasAddedVigorTimes).ToString());
        }

		if (goodsCount == 0)
		{
            GUIBridge.DeactiveBtn(mView.CostGoodsAddVigorBtn);
			// The zero is wrapped in NGUI colour markup so it is drawn red.
			mView.AddVigorGoodsCount.text = LTLocalization.Get(920400018, "[FF0000]0[-]");
		}
		else
		{
			// Shows the owned count over the one item needed per use. With 3 owned, this reads
			// "3/1".
			mView.AddVigorGoodsCount.text = LTLocalization.Get(920400018, goodsCount.ToString() + "/1");
		}

		// The diamond button is deactivated when the player cannot afford it or has reached the
		// purchase limit. Either condition alone is enough.
		if(currentDiamondCount < costDiamondCount || !costDiamondCostDiamondValid)
		{
            GUIBridge.DeactiveBtn(mView.CostDiamondAddVigorBtn);
		}

        if(lobbyVigor == 0)
        {
            GUIBridge.DeactiveBtn(mView.ReceiveLobbyVigorBtn);
        }

		// The window slides from 800 to 390 units down, and the three buttons then scale up from
		// zero with the 0.3 and 0.2 timing values.
		GUIBridge.Instance.UIAnimMove(mView.AddVigorWnd, Vector3.down * 800, Vector3.down * 390, 0, true);
		GUIBridge.Instance.UIAnimScale(mView.CostDiamondAddVigorBtn, Vector3.zero, Vector3.one, 0.3f, 0.2f, iTween.EaseType.easeOutBounce);
		GUIBridge.Instance.UIAnimScale(mView.CostGoodsAddVigorBtn, Vector3.zero, Vector3.one, 0.3f, 0.2f, iTween.EaseType.easeOutBounce);
		GUIBridge.Instance.UIAnimScale(mView.ReceiveLobbyVigorBtn, Vector3.zero, Vector3.one, 0.3f, 0.2f, iTween.EaseType.easeOutBounce);
	}

	/// <summary>
	/// Reverses OpenAddVigorWnd. Handlers are cleared first so nothing can be clicked while the
	/// window slides out.
	/// </summary>
	public void CloseAddVigorWnd(GameObject btn)
	{
		UIEventListener.Get(mView.CostDiamondAddVigorBtn).onClick = null;
		UIEventListener.Get(mView.CostGoodsAddVigorBtn).onClick = null;
		UIEventListener.Get(mView.ReceiveLobbyVigorBtn).onClick = null;
		UIEventListener.Get(mView.CancleAddVigorBtn).onClick = null;

		GUIBridge.Instance.UIAnimMove(mView.AddVigorWnd, Vector3.down * 390, Vector3.down * 800, 0, true);
		GUIBridge.Instance.UIAnimScale(mView.CostDiamondAddVigorBtn, Vector3.one, Vector3.zero, 0, 0.1f, iTween.EaseType.easeOutBounce);
		GUIBridge.Instance.UIAnimScale(mView.CostGoodsAddVigorBtn, Vector3.one, Vector3.zero, 0, 0.1f, iTween.EaseType.easeOutBounce);
		GUIBridge.Instance.UIAnimScale(mView.ReceiveLobbyVigorBtn, Vector3.one, Vector3.zero, 0, 0.1f, iTween.EaseType.easeOutBounce);

		// Uses the default delay here, but ClosedUI still hands 0.35 to the base.
		ClosedUI();
    }

    /// <summary>
    /// The callback is stored in a field and invoked with null once the tip has faded out and the
    /// UI has closed.
    /// </summary>
    public void ShowPreEventTips(BaseEvent _event, UIEventListener.VoidDelegate callBack)
    {
        EventTipsCallBack = callBack;
        mView.PreEventSituationTipsWnd.SetActive(true);
        StartCoroutine(_ShowPreEventTips(_event));
    }

    /// <summary>
    /// Coroutine that picks a tip texture from the event's runtime class, may open a new-guide tip,
    /// fades the texture in, holds it, and fades it out.
    /// </summary>
    IEnumerator _ShowPreEventTips(BaseEvent _event)
    {
        UITexture eventTips = null;
        bool isNewguideTips = false;
        NewGuideBridge.NewGuideTipsType ntype = NewGuideBridge.NewGuideTipsType.None;

        // Each new-guide tip fires only for a specific event index seen while the player is in a
        // specific main chapter. All other pairs show only the plain tip.
        if (_event.Idx == 140600005 && PlayerPrefsBridge.Instance.MainChapterIdx == 151000005)
        {
            isNewguideTips = true;
            ntype = NewGuideBridge.NewGuideTipsType.ShootBatEvent;
        }
        else if (_event.Idx == 140700010 && PlayerPrefsBridge.Instance.MainChapterIdx == 151000011)
        {
            isNewguideTips = true;
            ntype = NewGuideBridge.NewGuideTipsType.CardEvent;
        }
        else if (_event.Idx == 140802000 && PlayerPrefsBridge.Instance.MainChapterIdx == 151000003)
        {
            isNewguideTips = true;
            ntype = NewGuideBridge.NewGuideTipsType.LurKerTrapEvent;
        }
        else if (_event.Idx == 140801011 && PlayerPrefsBridge.Instance.MainChapterIdx == 151000012)
        {
            isNewguideTips = true;
            ntype = NewGuideBridge.NewGuideTipsType.FrozenTrapEvent;
        }

        // Tip slots: card events or null use slot 0, shoot-bat uses slot 4, and the range-area,
        // trap and lurker-trap kinds use slots 1, 2 and 3. A texture is assigned only for these
        // cases.
        if (_event == null || _event is CardEvent)
        {
            eventTips = mView.PreEventTips[0];
        }
        else if (_event is ShootBatEvent)
        {
            eventTips = mView.PreEventTips[4];
        }
        else if (_event is TrapEvent)
        {
            var trapType = (_event as TrapEvent).Type;
            if (trapType == TrapEvent.TEType.TET_RangeArea)
            {
                eventTips = mView.PreEventTips[1];
            }
            else if (trapType == TrapEvent.TEType.TET_Trap)
            {
                eventTips = mView.PreEventTips[2];
            }
            else if (trapType == TrapEvent.TEType.TET_LurKerTrap) 
            {
                eventTips = mView.PreEventTips[3];
            }            
        }

		// Trap events use a shorter fade. Fade-in lasts 80 percent of fadeTime, so a trap fades in
		// over 0.24 s and any other event over 0.4 s.
		float fadeTime = 0.5f;
        if(_event.EventType == BaseEvent.EType.ET_TRAP)
        {
            fadeTime = 0.3f;
        }
        eventTips.gameObject.SetActive(true);
        eventTips.MakePixelPerfect();

        if (isNewguideTips)
        {
            // Pausing the time scale stops scaled-time waits such as WaitForSeconds, so this
            // coroutine does not move on until the time scale is raised again.
            Time.timeScale = 0;
            AppBridge.Instance.GuideBridge.OpenNewGuideTips(ntype);
        }

		TweenColor tweenColorEvent = eventTips.gameObject.AddComponent<TweenColor>();
		tweenColorEvent.from = new Color(0F, 0F, 0F, 0F);
		tweenColorEvent.to = new Color(0F, 0F, 0F, 1F);
		tweenColorEvent.style = UITweener.Style.Once;
        tweenColorEvent.duration = fadeTime * 0.8f;
		tweenColorEvent.PlayForward();
        // Waits the full fadeTime, which is longer than the 0.8 × fadeTime fade-in, so the texture
        // is fully shown before the hold starts.
        yield return new WaitForSeconds(fadeTime);

        // Extra hold time by event type. Totals with both fades: trap 0.3 + 0.5 + 0.3 = 1.1 s,
        // boss 0.5 + 1.3 + 0.5 = 2.3 s, shoot-bat 0.5 + 0.45 + 0.5 = 1.45 s, and others 1.0 s.
        if (_event.EventType == BaseEvent.EType.ET_TRAP)
        {
            yield return new WaitForSeconds(0.5f);
        }
        else if(_event.EventType == BaseEvent.EType.ET_BOSS)
        {
            yield return new WaitForSeconds(1.3f);
        }
        else if (_event.EventType == BaseEvent.EType.ET_SHOOT_BAT_EVENT)
        {
            yield return new WaitForSeconds(0.45f);
        }

		// The fade-in tween component is removed before a new one is added for the fade-out, so
		// the object does not accumulate TweenColor components.
		Destroy(tweenColorEvent);
		tweenColorEvent = eventTips.gameObject.AddComponent<TweenColor>();
		tweenColorEvent.from = new Color(0F, 0F, 0F, 1F);
		tweenColorEvent.to = new Color(0F, 0F, 0F, 0F);
		tweenColorEvent.style = UITweener.Style.Once;
		tweenColorEvent.duration = fadeTime;
		tweenColorEvent.PlayForward();
		yield return new WaitForSeconds(fadeTime);
		Destroy(tweenColorEvent);

        
        mView.PreEventSituationTipsWnd.SetActive(false);
		// ClosedUI runs before the callback, so the caller's code starts with the close already
		// under way.
		ClosedUI();
		if (EventTipsCallBack!=null)
			EventTipsCallBack(null);
	}

    public void CutSceneAnima()
    {
        StartCoroutine(_CutSceneAnima());
    }

    /// <summary>
    /// Slides the cut-scene window 300 units right over one second, keeps it up for 3.5 s from the
    /// start, then hides it and closes the whole UI.
    /// </summary>
    IEnumerator _CutSceneAnima()
    {
        mView.CutSceneWnd.SetActive(true);
        Hashtable moveParam = new Hashtable();
        moveParam.Add("position", Vector3.right * 300);
        moveParam.Add("time", 1);
        moveParam.Add("islocal", true);
        moveParam.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(mView.CutSceneWnd, moveParam);
        yield return new WaitForSeconds(3.5f);
        mView.CutSceneWnd.SetActive(false);
		ClosedUI();
    }

    /// <summary>
    /// Same slide as CutSceneAnima, but the window stays active and the UI stays open. The caller
    /// must hide it, for example after the revert slide.
    /// </summary>
    public void CutSceneAnimaWithoutClose()
    {
        StartCoroutine(_CutSceneAnimaWithoutClose());
    }

    IEnumerator _CutSceneAnimaWithoutClose()
    {
        mView.CutSceneWnd.SetActive(true);
        Hashtable moveParam = new Hashtable();
        moveParam.Add("position", Vector3.right * 300);
        moveParam.Add("time", 1);
        moveParam.Add("islocal", true);
        moveParam.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(mView.CutSceneWnd, moveParam);
        yield return new WaitForSeconds(1);
    }

    public void CutSceneAnimaRevertWithoutClose()
    {
        StartCoroutine(_CutSceneAnimaRevertWithoutClose());
    }

    /// <summary>
    /// Moves the still-active cut-scene window to 700 units left over one second. Like the slide
    /// above, it leaves the window and UI open.
    /// </summary>
    IEnumerator _CutSceneAnimaRevertWithoutClose()
    {
        mView.CutSceneWnd.SetActive(true);
        Hashtable moveParam = new Hashtable();
        moveParam.Add("position", Vector3.left * 700);
        moveParam.Add("time", 1);
        moveParam.Add("islocal", true);
        moveParam.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(mView.CutSceneWnd, moveParam);
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Set by ShowPreEventTips and read once, at the end of _ShowPreEventTips.
    /// </summary>
    UIEventListener.VoidDelegate EventTipsCallBack;

	/// <summary>
	/// Wires the battle-failed guide buttons. Upgrade and recruit are wired only when the player
	/// owns the matching heirloom; otherwise they are tinted and left without a handler. ClosedUI
	/// clears all five handlers.
	/// </summary>
	public void OpenBattleFailedGuideUI(UIEventListener.VoidDelegate levelUpDelegate, int levelUpNum,
	                                    UIEventListener.VoidDelegate qualityUpDelegate, int qualityNum,
										UIEventListener.VoidDelegate upgradeDelegate, int upgradeNum,
                                        UIEventListener.VoidDelegate recruitDelgate, UIEventListener.VoidDelegate cancelDelegate)
	{
		UIEventListener.Get(mView.CancelGuideBtnListener).onClick = cancelDelegate;
		UIEventListener.Get(mView.LevelUpBtnListener.gameObject).onClick = levelUpDelegate;
		UIEventListener.Get(mView.QualityUpBtnListener.gameObject).onClick = qualityUpDelegate;


        // A null result means the heirloom is not owned. The upgrade button then gets no click
        // handler.
        Heirloom height = PlayerPrefsBridge.Instance.GetHeirloomById(130130121);

        if (height == null)
        {
            var btnAncBack = mView.UpgradeBtnListener.GetComponent<UIButtonColor>();

            if (btnAncBack != null)
            {
                // Button colour feedback is disabled so the tint set below is not replaced on
                // hover or press.
                btnAncBack.enabled = false;
            }
          
            mView.UpgradeBtnListener.color = new Color(0f, 1f, 1f);
			mView.UpgradeBg.color = new Color(0f, 1f, 1f);

			// The caption inside the upgrade background is forced to plain white, with no gradient
			// or effect, to match the tinted look.
			var label = mView.UpgradeBg.GetComponentInChildren<UILabel>();

			if (label != null)
			{
				label.color = Color.white;
                label.applyGradient = false;
                label.effectStyle = UILabel.Effect.None;
			}
        }
        else
        {
            UIEventListener.Get(mView.UpgradeBtnListener.gameObject).onClick = upgradeDelegate;
        }

        // Same ownership check as above, for the recruit button. Its background is tinted, but its
        // label is left unchanged.
        Heirloom height2 = PlayerPrefsBridge.Instance.GetHeirloomById(130130021);

        if (height2 == null)
        {
            var btnAncBack = mView.RecruitHeroBtnListener.GetComponent<UIButtonColor>();

            if (btnAncBack != null)
            {
                btnAncBack.enabled = false;
            }
            
            mView.RecruitHeroBtnListener.color = new Color(0f, 1f, 1f);
			mView.RecruitHeroTipsBg.color = new Color(0f, 1f, 1f);
        }
        else
        {
            UIEventListener.Get(mView.RecruitHeroBtnListener.gameObject).onClick = recruitDelgate;
        }

		// Any UIWidget on the battle-failed root is destroyed. Destroy takes effect at the end of
		// the frame, not immediately. A UIPanel there, if present, is put at depth 6.
		UIWidget w = mView.BattleFailed.GetComponent<UIWidget>();
		if (w != null)
        {
            Destroy(w);
            w = null;
        }
        UIPanel p = mView.BattleFailed.GetComponent<UIPanel>();
        if (p != null)
        {
            p.depth = 6;
        }

		mView.BattleFailed.SetActive(true);
	}
	//-------------------------------------------------------
	// 显示战斗奖励界面
    private ArrayList<GameObject> mRewardItems;

    /// <summary>
    /// Set by ShowBattleRewards and invoked with null when _GetRewardAnimation finishes.
    /// </summary>
    private UIEventListener.VoidDelegate mCollectExpBall;

    private string mCutSceneTextureName = "zhuanchang";
    /// <summary>
    /// Clones one goods element per reward, flies each to a shuffled anchor, and wires the win
    /// panel so a click collects them. Reward i uses anchor i, so there must be at least as many
    /// anchors as rewards.
    /// </summary>
    public void ShowBattleRewards(List<Goods> rewards, TSprite monster, UIEventListener.VoidDelegate collectExpBallDelegate)
    {
        mView.BattleWin.SetActive(true);
        mCollectExpBall = collectExpBallDelegate;

        // Shuffles the anchor positions before they are read, so rewards land in a different
        // arrangement each time.
        ResetRewardPoint(mView.RewaradsPoints);

        // The opened element is used only as a template for cloning. It is destroyed after the
        // loop, and if it comes back null, no rewards appear and no click handler is set.
        GameObject goodsItem = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, transform);
        if (goodsItem != null)
        {
            int depth = 10;
            for (int i = 0; i < rewards.Count; i++)
            {
                GameObject obj = Instantiate(goodsItem) as GameObject;
                obj.SetActive(true);
                UI_Goods_Element element = obj.GetComponent<UI_Goods_Element>();
                element.SetValue(rewards[i], true);
                // Each clone draws 10 depth units above the last: first 10, then 20, 30, and so
                // on, so later rewards overlap earlier ones.
                GUIBridge.ChangeWidgetDepth(obj, depth);
                depth += 10;
                obj.transform.parent = mView.WinRewardParent;
                obj.transform.localScale = Vector3.zero;
                obj.transform.localPosition = Vector3.zero;
                mRewardItems.Add(obj);
                Vector3 target = mView.RewaradsPoints[i].transform.localPosition;
                float targetX = Mathf.Abs(target.x);
                //贝塞尔控制点位置
                Vector3 controlPos = Vector3.zero;
                // Control point sits halfway along x, at the parabola height for half the
                // distance. For a target at x = 200: control x = 100, height from 50, points 1 and
                // 3 at x = 50 and 150 with half that height, then the target itself.
                controlPos.x = target.x * 0.5f;
                controlPos.y = UI_ChestEventView.GetParabolaHeight(targetX * 0.5f);
                Vector3[] positions = new Vector3[5];
                positions[0] = Vector3.zero;
                positions[1].x = positions[0].x + controlPos.x * 0.5f;
                positions[1].y = controlPos.y * 0.5f;
                positions[2] = controlPos;
                positions[3].x = controlPos.x + (target.x - controlPos.x) * 0.5f;
                positions[3].y = controlPos.y * 0.5f;
                positions[4] = target;
                Hashtable moveParam = new Hashtable();
                moveParam.Add("path", positions);
                moveParam.Add("movetopath", false);
                moveParam.Add("islocal", true);
                moveParam.Add("easetype", iTween.EaseType.easeOutInSine);
                moveParam.Add("time", 0.5F);
                // The path move and the scale-up both last 0.5 s, so each icon grows from zero
                // while it arcs to its anchor.
                iTween.MoveTo(obj, moveParam);

                Hashtable scaleParam = new Hashtable();
                scaleParam.Add("scale", Vector3.one);
                scaleParam.Add("time", 0.5F);
                scaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
                iTween.ScaleTo(obj, scaleParam);

                Hashtable floatParam = new Hashtable();
                floatParam.Add("position", target);
                floatParam.Add("islocal", true);
                floatParam.Add("delay", 0.5F);
                floatParam.Add("time", 0.1f);
                // After the 0.5 s arc, a 0.1 s move pins the icon to its target. iTween then
                // messages FloatMotion on this object with the icon as argument, which is why that
                // private method is not called anywhere in this file.
                floatParam.Add("oncomplete", "FloatMotion");
                floatParam.Add("oncompletetarget", this.gameObject);
                floatParam.Add("oncompleteparams", obj);
                iTween.MoveTo(obj, floatParam);
            }

            // The whole win panel becomes the collect button. _OnWinGetRewardDelegate clears it
            // again on the first click.
            UIEventListener.Get(mView.BattleWin).onClick = _OnWinGetRewardDelegate;
            goodsItem.SetActive(false);
            DestroyImmediate(goodsItem);
        }
    }

    /// <summary>
    /// Shuffles the anchors' local positions in place. The first pass keeps the distinct positions
    /// hit by random picks, the second appends the rest in their original order, and the third
    /// writes them back. For four points with picks 2, 0, 2, 3, the result is p2, p0, p3, p1. The
    /// positions must all differ for the list to reach full length.
    /// </summary>
    private void ResetRewardPoint(GameObject[] points)
    {
        int length = points.Length;
        int randomIndex = 0;
        Vector3[] randomPositions = new Vector3[length];
        List<Vector3> results = new List<Vector3>();
        for (int i = 0; i < length; i++)
        {
            randomIndex = UnityEngine.Random.Range(0, length);
            if (!results.Contains(points[randomIndex].transform.localPosition))
            {
                results.Add(points[randomIndex].transform.localPosition);
            }
        }
        for (int i = 0; i < length; i++)
        {
            if (!results.Contains(points[i].transform.localPosition))
            {
                results.Add(points[i].transform.localPosition);
            }
        }
        for (int i = 0; i < length; i++)
        {
            points[i].transform.localPosition = results[i];
        }
    }

    /// <summary>
    /// Stops the icon's current tweens, picks one of four 20-unit offsets, and ping-pongs between
    /// the current position and that offset every 3 s until stopped.
    /// </summary>
    private void FloatMotion(GameObject floatObj)
    {
        iTween.Stop(floatObj);
        Vector3 offset = Vector3.zero;
        // The integer Range excludes its upper bound, so this yields 1 to 4 and the default case
        // is not reached.
        switch (UnityEngine.Random.Range(1, 5))
        {
            case 1:
                offset = Vector3.up * 20;
                break;
            case 2:
                offset = Vector3.left * 20;
                break;
            case 3:
                offset = Vector3.down * 20;
                break;
            case 4:
                offset = Vector3.right * 20;
                break;
            default:
                offset = Vector3.zero;
                break;
        }

        Vector3[] positions = new Vector3[2];
        positions[0] = floatObj.transform.localPosition;
        positions[1] = floatObj.transform.localPosition + offset;
        Hashtable moveParam = new Hashtable();
        moveParam.Add("path", positions);
        moveParam.Add("time", 3);
        moveParam.Add("islocal", true);
        moveParam.Add("movetopath", false);
        moveParam.Add("loopType", iTween.LoopType.pingPong);
        moveParam.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(floatObj, moveParam);
    }

    void _OnWinGetRewardDelegate(GameObject obj)
    {
        // The handler is cleared before the coroutine starts, so further clicks cannot start a
        // second collection.
        UIEventListener.Get(mView.BattleWin).onClick = null;
        StartCoroutine(_GetRewardAnimation());
    }

    /// <summary>
    /// Sends each reward icon to the bag in turn, then hides the bag and calls the exp-ball
    /// delegate. For three items this takes 3 × 0.2 + 0.25 = 0.85 s.
    /// </summary>
    IEnumerator _GetRewardAnimation()
    {
        mView.WinBag.SetActive(true);
        UISprite bagIcon = mView.WinBag.GetComponent<UISprite>();
        if (bagIcon != null)
        {
            bagIcon.depth = 8;
            bagIcon.MakePixelPerfect();
        }

        for (int i = 0; i < mRewardItems.Count; i++)
        {
            GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_trail", mRewardItems[i].transform.position,
                                                                  Quaternion.identity, mRewardItems[i].transform.parent);
            // Stopping the icon's tweens ends the FloatMotion ping-pong, so the scale-down below
            // is not interrupted by the drift.
            iTween.Stop(mRewardItems[i].gameObject);
            Hashtable scaleParam = new Hashtable();
            scaleParam.Add("scale", Vector3.zero);
            scaleParam.Add("time", 0.1f);
            scaleParam.Add("easetype", iTween.EaseType.easeInOutQuad);
            iTween.ScaleTo(mRewardItems[i], scaleParam);

            Hashtable moveParam = new Hashtable();
            moveParam.Add("position", mView.WinBag.transform.position);
            moveParam.Add("time", 0.25f);
            moveParam.Add("delay", 0.1F);
            moveParam.Add("easetype", iTween.EaseType.easeInOutQuad);
            // The trail effect, not the icon, travels to the bag. It starts 0.1 s in, after the
            // icon has shrunk.
            iTween.MoveTo(effect, moveParam);

            Hashtable bagScaleParam = new Hashtable();
            bagScaleParam.Add("scale", Vector3.one * 1.5f);
            bagScaleParam.Add("delay", 0.25F);
            bagScaleParam.Add("time", 0.1f);
            bagScaleParam.Add("easetype", iTween.EaseType.easeInOutQuad);
            // ScaleFrom makes the bag jump to 1.5 times its size and settle back just as each
            // trail arrives.
            iTween.ScaleFrom(mView.WinBag, bagScaleParam);

            Destroy(effect, 0.5F);
            effect = null;

            yield return new WaitForSeconds(0.2F);
        }

        yield return new WaitForSeconds(0.25F);
        mView.WinBag.SetActive(false);
        if (mCollectExpBall != null)
        {
            mCollectExpBall(null);
        }
    }

    //------------------------------------------------------
    // 显示弹出卡奖励界面
    List<GameObject> mPopupIcons;
    /// <summary>
    /// Same arc-and-float reveal as ShowBattleRewards, but on the popup panel, with no per-item
    /// depth change. The background becomes the collect button, and the delegate runs after
    /// collection. Reward i uses popup anchor i.
    /// </summary>
    public void PopupRewards(ArrayList<Goods> rewards, UIOverDelegate completeCollectDelegate)
    {
        mPopupIcons = new List<GameObject>();
        mUIOverDelegate = completeCollectDelegate;
        mView.PopupRewardsUI.SetActive(true);
        // The background starts at zero scale and is scaled up by the tween set after the loop.
        mView.PopupRewardsBG.transform.localScale = Vector3.zero;
        UIEventListener.Get(mView.PopupRewardsBG).onClick = _OnCollectPopupRewardsDelegate;

        ResetRewardPoint(mView.PopupRewaradsPoints);

        GameObject goodsItem = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, transform);
        if (goodsItem != null)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                GameObject obj = Instantiate(goodsItem) as GameObject;
                obj.SetActive(true);
                UI_Goods_Element element = obj.GetComponent<UI_Goods_Element>();
                element.SetValue(rewards[i], true);
                obj.transform.parent = mView.RewardsParent;
                obj.transform.localScale = Vector3.zero;
                obj.transform.localPosition = Vector3.zero;
                mPopupIcons.Add(obj);
                Vector3 target = mView.PopupRewaradsPoints[i].transform.localPosition;
                float targetX = Mathf.Abs(target.x);
                //贝塞尔控制点位置
                Vector3 controlPos = Vector3.zero;
                controlPos.x = target.x * 0.5f;
                controlPos.y = UI_ChestEvent_Logic.GetParabolaHeight(targetX * 0.5f);
                Vector3[] positions = new Vector3[5];
                positions[0] = Vector3.zero;
                positions[1].x = positions[0].x + controlPos.x * 0.5f;
                positions[1].y = controlPos.y * 0.5f;
                positions[2] = controlPos;
                positions[3].x = controlPos.x + (target.x - controlPos.x) * 0.5f;
                positions[3].y = controlPos.y * 0.5f;
                positions[4] = target;
                Hashtable moveParam = new Hashtable();
                moveParam.Add("path", positions);
                moveParam.Add("movetopath", false);
                moveParam.Add("islocal", true);
                moveParam.Add("easetype", iTween.EaseType.easeOutInSine);
                moveParam.Add("time", 0.5F);
                iTween.MoveTo(obj, moveParam);

                Hashtable scaleParam = new Hashtable();
                scaleParam.Add("scale", Vector3.one);
                scaleParam.Add("time", 0.5F);
                scaleParam.Add("easetype", iTween.EaseType.easeOutCirc);
                iTween.ScaleTo(obj, scaleParam);

                Hashtable floatParam = new Hashtable();
                floatParam.Add("position", target);
                floatParam.Add("islocal", true);
                floatParam.Add("delay", 0.5F);
                floatParam.Add("time", 0.1f);
                floatParam.Add("oncomplete", "FloatMotion");
                floatParam.Add("oncompletetarget", this.gameObject);
                floatParam.Add("oncompleteparams", obj);
                iTween.MoveTo(obj, floatParam);
            }

            // A near-instant scale-up after a 0.6 s delay, so the background appears only after
            // the 0.5 s icon flights are done.
            Hashtable bgparam = new Hashtable();
            bgparam.Add("scale", Vector3.one);
            bgparam.Add("time", 0.01f);
            bgparam.Add("delay", 0.6f);

            iTween.ScaleTo(mView.PopupRewardsBG, bgparam);

            goodsItem.SetActive(false);
            DestroyImmediate(goodsItem);
        }
    }

    public void _OnCollectPopupRewardsDelegate(GameObject btn)
    {
        UIEventListener.Get(mView.PopupRewardsBG).onClick = null;
        StartCoroutine(_CollectRewards());
    }

    /// <summary>
    /// Like _GetRewardAnimation, but it does not stop the icons' drift tweens, and it skips the
    /// shrink and trail for any icon whose effect could not be created. The 0.2 s wait still runs
    /// for that icon.
    /// </summary>
    IEnumerator _CollectRewards()
    {
        mView.BagIcon.SetActive(true);
        UISprite bagIcon = mView.BagIcon.GetComponent<UISprite>();
        if (bagIcon != null)
        {
            bagIcon.depth = 8;
        }
        for (int i = 0; i < mPopupIcons.Count; i++)
        {
            GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_trail", mPopupIcons[i].transform.position, Quaternion.identity,
                                                                 mPopupIcons[i].transform.parent);
            if (effect != null)
            {
                Hashtable scaleParam = new Hashtable();
                scaleParam.Add("scale", Vector3.zero);
                scaleParam.Add("time", 0.1f);
                scaleParam.Add("easetype", iTween.EaseType.easeInOutQuad);
                iTween.ScaleTo(mPopupIcons[i], scaleParam);

                Hashtable moveParam = new Hashtable();
                moveParam.Add("position", mView.BagIcon.transform.position);
                moveParam.Add("time", 0.25f);
                moveParam.Add("delay", 0.1F);
                moveParam.Add("easetype", iTween.EaseType.easeInOutQuad);
                iTween.MoveTo(effect, moveParam);

                Destroy(effect, 0.5F);
                effect = null;
            }
            yield return new WaitForSeconds(0.2F);
        }

        yield return new WaitForSeconds(0.25F);
        mView.PopupRewardsUI.SetActive(false);
        // The background handler is cleared again before the delegate runs.
        UIEventListener.Get(mView.PopupRewardsBG).onClick = null;
        if (mUIOverDelegate != null)
        {
            mUIOverDelegate();
        }
        // Explicitly passes 1 s, though ClosedUI still hands 0.35 to the base.
        ClosedUI(1f);
    }

	// 发现boss之后，先弹出boss警告界面
	public void ShowBossTips()
	{
        // Shows the warning and plays its sound, if a sound component is attached. HideBossTips
        // only deactivates it.
        mView.BossTips.SetActive(true);
		UtilPlaySound play = mView.BossTips.GetComponent<UtilPlaySound>();
		if (play != null)
		{
			play.Play();
		}
	}

	public void HideBossTips()
	{
		mView.BossTips.SetActive(false);
	}
    /// <summary>
    /// These properties expose the view's boss warning and guide buttons as plain GameObjects to
    /// other code.
    /// </summary>
    public GameObject BossTips
    {
        get { return mView.BossTips; }
    }
    public GameObject LevelUpBtnListener
    {
        get { return mView.LevelUpBtnListener.gameObject; }
    }

    public GameObject QualityUpBtnListener
    {
        get { return mView.QualityUpBtnListener.gameObject; }
    }

    public GameObject RecruitHeroBtnListener
    {
        get { return mView.RecruitHeroBtnListener.gameObject; }
    }

	public GameObject UpgradeBtnListener
    {
		get { return mView.UpgradeBtnListener.gameObject; }
    }
}
