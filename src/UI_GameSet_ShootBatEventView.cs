/*
 * Runs a bat-shooting mini-game panel. OpenUI binds the caller's button handlers and sets up the
 * vigor display. StartShootBat resets the round counters and starts a coroutine that plays the
 * intro and then spawns bats at timed intervals, while Update moves bats and bolts, detects hits
 * and decides when the round ends. The state moves Begin → Game → Result, and shots fire and
 * Update simulates only in Game. After a round, the caller drives ShowResult, then ShowLevelDetail
 * and AddPlayCardExp to animate the level bar.
 */
using UnityEngine;
using System.Collections;
using static WelbeDex.Classes.DataDesc.Serialize.Hero;
using WelbeDex.Classes.DataDesc.Serialize;





public class UI_GameSet_ShootBatEventView : BaseUIView
{
    /// <summary>
    /// Begin covers the intro animation, Game is live play, and Result is set by Update once the
    /// round ends. Shooting and the per-frame simulation both check for Game.
    /// </summary>
    public enum GameState
    {
        Begin,
        Game,
        Result,
    }

    private GameState mGameState = GameState.Begin;

    public GameObject BuyBtnListener = null;
    public GameObject CancelBtnListener = null;
    public GameObject Choose = null;
    public UILabel AllVigor = null;
    public UILabel NeedVigor = null;
    public GameObject ShootBegin = null;
    public GameObject ShootBat = null;
    public UILabel LevelInfo = null;
    public UILabel ArrowTips = null;
    public GameObject ShootBtnListener = null;
    public UILabel TaskCondition = null;
    public GameObject[] BatPoint = null;
    public GameObject[] BatAppearTips = null;
    public GameObject BoltPoint = null;
    public GameObject BoltTemplate = null;
    public GameObject BoweBolt = null;

    /// <summary>
    /// Bats that escaped past the far bound this round; Update ends the round once this reaches
    /// mTotalFailedNum.
    /// </summary>
    private int mCurrentFailedNum = 0;
    private int mTotalFailedNum = 0;
    /// <summary>
    /// Bats spawned so far by the spawn coroutine; when it equals mTotalFlyNum and no bat is still
    /// flying, Update ends the round.
    /// </summary>
    private int mCurrentFlyNum = 0;
    private int mTotalFlyNum = 0;
    /// <summary>
    /// Arrows left; decremented per shot and reset by StartShootBat.
    /// </summary>
    private int mArrowNum = 0;

    public UILabel ArrowNum = null;

    /// <summary>
    /// Per-bat record kept in mBatList. index is the spawn point and picks the flight direction:
    /// below 3 flies right, otherwise left. centerBody is the child whose world position is used
    /// for hit tests.
    /// </summary>
    private struct FlyBat
    {
        public GameObject bat;
        public int      index;
        public GameObject centerBody;
        public Animation anim;
    }

    /// <summary>
    /// Bats still flying; filled by the spawn coroutine and drained by Update on hit or escape.
    /// </summary>
    private ArrayList<FlyBat> mBatList = new ArrayList<FlyBat>();
    /// <summary>
    /// Shot bats that are still playing their fall; they are kept alive until Update's end-of-round
    /// cleanup destroys them.
    /// </summary>
    private ArrayList<GameObject> mDieBatList = new ArrayList<GameObject>();
    /// <summary>
    /// Bolts in flight, cloned from BoltTemplate by the shoot handler and moved or destroyed by
    /// Update.
    /// </summary>
    private ArrayList<GameObject> mBoltList = new ArrayList<GameObject>();

    /// <summary>
    /// Local x of BatPoint[0] and BatPoint[3], set in OpenUI; a bat past the opposite bound counts
    /// as escaped.
    /// </summary>
    private float mFlyLeftBounds = 0;
    private float mFlyRightBounds = 0;

    private float mBatBornSpaceTime = 2.0f;
    /// <summary>
    /// Units a bat moves per Update call, recomputed by StartShootBat from the span and flyTime.
    /// </summary>
    private float mBatFlySpeed = 2.0f;
    /// <summary>
    /// Units a bolt rises per Update call; with the 1000-unit ceiling a bolt lives about 50 frames.
    /// </summary>
    private float mArrowFlySpeed = 20f;

    public GameObject Result = null;
    public GameObject ResultMild = null;
    public UITexture[] RewarList = null;
    public UITexture NextReward = null;
    public GameObject WinBtnList = null;
    public GameObject WinGoodsTips = null;

    public GameObject ContinueBtnListener = null;
    public GameObject WinLeaveBtnListener = null;

    public GameObject FailedBtnList = null;
    public GameObject AgainBtnListener = null;
    public GameObject FailLeaveBtnListener = null;

    public GameObject LostTips = null;
    public UILabel AgainCast = null;

    public GameObject Bag = null;

    public GameObject ShowLevel = null;
    public UILabel LevelDesc = null;
    public UISlider LevelExp = null;
    public Transform Blur = null;
// 整体打开UI的流程
    public void OpenUI(int needVigor, int allVigor, UIEventListener.VoidDelegate buyDelegate, UIEventListener.VoidDelegate cancelDelegate
        , UIEventListener.VoidDelegate winLeaveDelegate, UIEventListener.VoidDelegate continueDelegate
        , UIEventListener.VoidDelegate againDelegate, UIEventListener.VoidDelegate failLeaveDelegate)
    {
// 绑定按钮事件监听
        UIEventListener.Get(BuyBtnListener).onClick = buyDelegate;
        // Each handler replaces any earlier onClick on that object; ClosedUI sets them all back to
        // null.
        UIEventListener.Get(CancelBtnListener).onClick = cancelDelegate;
        UIEventListener.Get(ShootBegin).onClick = _SkipShootBeginDelegate;
        UIEventListener.Get(ShootBtnListener).onClick = _ShootBatDelegate;
        UIEventListener.Get(ContinueBtnListener).onClick = continueDelegate;
        UIEventListener.Get(WinLeaveBtnListener).onClick = winLeaveDelegate;
        UIEventListener.Get(AgainBtnListener).onClick = againDelegate;
        UIEventListener.Get(FailLeaveBtnListener).onClick = failLeaveDelegate;
// 重置提示信息
        Transform winTitle = WinBtnList.transform.Find("title");
        if (winTitle != null)
           winTitle.gameObject.SetActive(false);
        Transform failTitle = FailedBtnList.transform.Find("title");
        if (failTitle != null)
            failTitle.gameObject.SetActive(false);
        ShowLevel.transform.Find("fail").gameObject.SetActive(false);
        ShowLevel.transform.Find("win").gameObject.SetActive(false);
        Transform tran = transform.Find("blur");
        if (tran != null)
        {
            UITexture blur = tran.GetComponent<UITexture>();
            if (blur != null)
            {
                // Puts the blur texture at depth 0 when a child named "blur" with a UITexture
                // exists.
                blur.depth = 0;
            }
        }
        // Localized text with the total vigor as its argument.
        AllVigor.text = LTLocalization.Get(920770017, allVigor.ToString());
        // With no vigor cost, the cost icon and number are hidden and the join element is moved to
        // its parent's origin. Otherwise only the number is filled in.
        if(needVigor <= 0)
        {
            NeedVigor.transform.parent.Find("shui").gameObject.SetActive(false);
            NeedVigor.gameObject.SetActive(false);
            NeedVigor.transform.parent.Find("join").transform.localPosition = Vector3.zero;
        }
        else
            NeedVigor.text = needVigor.ToString();
        // These bounds are read once here, so BatPoint positions must be in place before OpenUI
        // runs.
        mFlyLeftBounds = BatPoint[0].transform.localPosition.x;
        mFlyRightBounds = BatPoint[3].transform.localPosition.x; 
        // Base overload finishes opening the view once the panel is prepared.
        OpenUI();
    }

    public override void ClosedUI(float delay = 0f)
    {
        gameObject.SetActive(false);
        base.ClosedUI(1);
        UIEventListener.Get(BuyBtnListener).onClick = null;
        UIEventListener.Get(CancelBtnListener).onClick = null;
        UIEventListener.Get(ShootBegin).onClick = null;
        UIEventListener.Get(ShootBtnListener).onClick = null;
        UIEventListener.Get(ContinueBtnListener).onClick = null;
        UIEventListener.Get(WinLeaveBtnListener).onClick = null;
        UIEventListener.Get(AgainBtnListener).onClick = null;
        UIEventListener.Get(FailLeaveBtnListener).onClick = null;
        UIEventListener.Get(ShowLevel).onClick = null;
    }
    /// <summary>
    /// Fires one bolt only during Game with arrows left. The clone shares the template's parent and
    /// local position so Update's bounds, which are measured from the template, apply to it.
    /// </summary>
    public void _ShootBatDelegate(GameObject obj)
    {
        if (mArrowNum > 0 && mGameState == GameState.Game)
        {
            GameObject bolt = Object.Instantiate(BoltTemplate.gameObject) as GameObject;
            bolt.transform.parent = BoltTemplate.transform.parent;
            bolt.transform.localPosition = BoltTemplate.transform.localPosition;
            bolt.transform.localScale = Vector3.one;
            bolt.SetActive(true);
            mBoltList.Add(bolt);
            mArrowNum--;
            ArrowNum.text = mArrowNum.ToString();
            // On the last arrow the bow's bolt graphic is hidden and the tip text changes. Further
            // taps do nothing until StartShootBat refills mArrowNum.
            if (mArrowNum == 0)
            {
                BoweBolt.SetActive(false);
                ArrowTips.text = LTLocalization.Get(920770010);
            }
        }
    }

    public void _SkipShootBeginDelegate(GameObject obj)
    {
        ShootBegin.SetActive(false);
    }

    /// <summary>
    /// Resets a round and starts its intro. Bat speed is the span between BatPoint[0] and
    /// BatPoint[3] divided by flyTime, applied once per frame: a span of 1200 with flyTime 300
    /// gives 4 units per frame, so a bat crosses in about 300 frames.
    /// </summary>
    public void StartShootBat(int level, int failNum, int flyNum, int arrowNum, int flyTime, bool init = false)
    {
        float distance = Mathf.Abs(BatPoint[0].transform.localPosition.x) + Mathf.Abs(BatPoint[3].transform.localPosition.x);
        mBatFlySpeed = distance / flyTime;
        // Only live bats are destroyed here; the bolt and dead-bat lists are cleared by Update
        // when a round ends.
        for (int i = 0; i < mBatList.Count; i++)
        {
            Destroy(mBatList[i].bat);
        }
        mBatList.Clear();
        mGameState = GameState.Begin;
        mArrowNum = arrowNum;
        mTotalFlyNum = flyNum;
        mCurrentFlyNum = 0;
        mTotalFailedNum = failNum;
        mCurrentFailedNum = 0;
        // init marks the first round, which hides the choose panel. Later rounds hide the previous
        // result panels instead.
        if (init)
        {
            Choose.SetActive(false);
        }
        else
        {
            Result.SetActive(false);
            WinBtnList.SetActive(false);
            FailedBtnList.SetActive(false);
        }

        UpdateTaskCondition(mCurrentFailedNum);
        ArrowNum.text = mArrowNum.ToString();
        // The shoot button stays unclickable until the intro coroutine finishes.
        ShootBtnListener.GetComponent<Collider>().enabled = false;
        ArrowTips.text = LTLocalization.Get(920770011);
        BoweBolt.SetActive(true);
        LevelInfo.text = LTLocalization.Get(920770003, level);
        StartCoroutine(BeginShootBatAnimation(init));
    }

    /// <summary>
    /// Intro sequence, then the spawn loop. With init the ShootBegin panel shows for 1.5 s, then
    /// the level label, Ready and Go each show for 1 s before play is enabled.
    /// </summary>
    IEnumerator BeginShootBatAnimation(bool init)
    {
        if (init)
        {
            ShootBegin.SetActive(true);
            yield return new WaitForSeconds(1.5f);
            ShootBegin.SetActive(false);
        }
        ShootBat.SetActive(true);
        GameObject level = LevelInfo.gameObject;
        level.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        level.SetActive(false);
        GameObject ready = ShootBat.transform.Find("Ready").gameObject;
        ready.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        ready.SetActive(false);
        GameObject go = ShootBat.transform.Find("Go").gameObject;
        go.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        go.SetActive(false);

        ShootBtnListener.GetComponent<Collider>().enabled = true;

        // Setting Game here is what starts Update's simulation and lets shots fire.
        mGameState = GameState.Game;
        // Each bat gets a 0.3 s warning at its spawn point, then spawns, then waits
        // mBatBornSpaceTime (2 s), so bats appear about every 2.3 s. If the state leaves Game, the
        // remaining iterations do nothing.
        for (int flyCount = 0; flyCount < mTotalFlyNum; flyCount++)
        {
            if (mGameState == GameState.Game)
            {
                // Integer Random.Range excludes its max, so the index is 0 to BatPoint.Length - 2.
                int ran = Random.Range(0, BatPoint.Length - 1);
                BatAppearTips[ran].SetActive(true);
                yield return new WaitForSeconds(0.3f);
                BatAppearTips[ran].SetActive(false);
                GameObject bat = AssetsBridge.Instance.ImmediateSpawn<GameObject>("firebat", BatPoint[ran].transform.parent);
                bat.transform.localPosition = BatPoint[ran].transform.localPosition;
                // Points 0–2 face one way and fly right in Update; the rest are turned the other
                // way and fly left.
                if (ran < 3)
                {
                    bat.transform.localRotation = Quaternion.Euler(Vector3.up * 135);
                }
                else
                {
                    bat.transform.localRotation = Quaternion.Euler(Vector3.up * -135);
                }

                bat.transform.localScale = Vector3.one;

                FlyBat batData;
                batData.bat = bat;
                batData.index = ran;
                // The hit-test body is reached by a fixed child path inside the spawned bat
                // prefab.
                batData.centerBody = bat.transform.GetChild(0).GetChild(1).GetChild(0).gameObject;
                batData.anim = bat.transform.GetChild(0).GetComponent<Animation>();
                batData.anim[AnimationName.attack_2.ToString()].speed = 1.5f;
                batData.anim.Play(AnimationName.attack_2.ToString());
                mBatList.Add(batData);
                SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Dungeons, "D_batfly", false);
                mCurrentFlyNum++;
                yield return new WaitForSeconds(mBatBornSpaceTime);
            }
        }

    }

    /// <summary>
    /// Refreshes the task label from localized text, passing the escape limit and the current
    /// escape count.
    /// </summary>
    public void UpdateTaskCondition(int  current)
    {
        TaskCondition.text = LTLocalization.Get(920770012, mTotalFailedNum, current, mTotalFailedNum);
    }

    /// <summary>
    /// Turns a hit bat into a falling corpse. It removes its sound component and parks it in
    /// mDieBatList, attaches a hit effect that self-destroys after 3 s, and plays the death
    /// animation.
    /// </summary>
    private void _BatBeShooted(FlyBat flyBat)
    {
        UtilPlaySound playSound = flyBat.bat.GetComponent<UtilPlaySound>();
        if (playSound != null)
        {
            playSound.enabled = false;
            Destroy(playSound);
        }
        mDieBatList.Add(flyBat.bat);
        GameObject hurtFx = GUIBridge.Instance.CreatEffect("Fx_ui_hit_ring02");
        if (hurtFx != null)
        {
            hurtFx.transform.parent = flyBat.centerBody.transform;
            hurtFx.transform.localScale = Vector3.one;
            hurtFx.transform.localPosition = Vector3.zero;
            Destroy(hurtFx, 3.0f);
        }
        // Drop of 1500 local units over 0.7 s with ease-out. It starts after 20% of the death
        // clip's length so the hit pose shows first.
        Hashtable arg = new Hashtable();
        arg.Add("position", flyBat.bat.transform.localPosition + Vector3.down * 1500);
        arg.Add("time", 0.7f);
        arg.Add("delay", flyBat.anim[AnimationName.attack_4.ToString()].length * 0.2f);
        arg.Add("movetopath", false);
        arg.Add("islocal", true);
        arg.Add("easetype", iTween.EaseType.easeOutQuad);
        iTween.MoveTo(flyBat.bat, arg);
        flyBat.anim.Play(AnimationName.attack_4.ToString());
    }

    /// <summary>
    /// Fills a goods slot and gives it a BoxCollider if it lacks one. When a UISprite is present,
    /// the new collider takes the sprite's width and height.
    /// </summary>
    void SetReward(Goods goods, Transform current)
    {
        UI_Goods_Element element = current.GetComponent<UI_Goods_Element>();
        if (element != null)
        {
            element.SetValue(goods, false);
            BoxCollider boxCollider = null;
            boxCollider = element.GetComponent<BoxCollider>();
            if (boxCollider == null)
            {
                boxCollider = element.gameObject.AddComponent<BoxCollider>();
                UISprite tempSprite = element.GetComponent<UISprite>();
                if (tempSprite != null)
                {
                    boxCollider.size = new Vector3(tempSprite.width, tempSprite.height, 0);
                }

            }
        }
    }

    /// <summary>
    /// Result animation coroutine. It needs a non-empty rewards list and a RewarList at least as
    /// long, because on a win it shows only the last reward in the slot with the same index. The
    /// game object passed in is hidden first.
    /// </summary>
    public IEnumerator ShowResult(ArrayList<Goods> rewards, Goods next, bool isWin, int castAgain, GameObject game)
    {
        game.SetActive(false);
        Result.SetActive(true);
        GameObject mid = Result.transform.Find("midle").gameObject;
        mid.SetActive(false);
        GameObject tips = null;
        GameObject title = null;
        NextReward.transform.parent.gameObject.SetActive(false);
        if (isWin)
        {
            WinBtnList.SetActive(true);
            FailedBtnList.SetActive(false);
            WinLeaveBtnListener.SetActive(false);
            ContinueBtnListener.SetActive(false);
            tips = WinBtnList.transform.Find("tips").gameObject;
            tips.SetActive(false);
            title = WinBtnList.transform.Find("title").gameObject;
            title.SetActive(true);
            // The win title pops in from zero scale while the fail title is hidden. After 1.5 s
            // the middle section appears, and the reward pops in from three times size 0.5 s
            // later.
            iTween.ScaleFrom(title, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            title = FailedBtnList.transform.Find("title").gameObject;
            title.SetActive(false);

            yield return new WaitForSeconds(1.5f);
            mid.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            SetReward(rewards[rewards.Count - 1], RewarList[rewards.Count - 1].transform);
            RewarList[rewards.Count - 1].gameObject.SetActive(true);
            iTween.ScaleFrom(RewarList[rewards.Count - 1].gameObject, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.5f);
            Transform current = null;

            // Without a next reward, Continue stays hidden, Leave is centred at x 0 and the tip
            // gets end-of-rewards text. Otherwise the next reward pops in, and Continue appears
            // 0.5 s after it.
            if (next == null)
            {
                NextReward.transform.parent.gameObject.SetActive(false);
                ContinueBtnListener.SetActive(false);
                Vector3 pos = WinLeaveBtnListener.transform.localPosition;
                pos.x = 0;
                WinLeaveBtnListener.transform.localPosition = pos;
                tips.GetComponent<UILabel>().text = LTLocalization.Get(920770013);
            }
            else
            {
                NextReward.transform.parent.gameObject.SetActive(true);
                current = NextReward.transform;
                SetReward(next, current);
                iTween.ScaleFrom(NextReward.transform.parent.gameObject, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                yield return new WaitForSeconds(0.5f);
                ContinueBtnListener.SetActive(true);
                iTween.ScaleFrom(ContinueBtnListener, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            }

            // Leave appears on both win paths, with the tips shown 0.5 s later.
            WinLeaveBtnListener.SetActive(true);
            iTween.ScaleFrom(WinLeaveBtnListener.gameObject, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.5f);
            tips.SetActive(true);
            yield break;
        }
        else
        {
            // The fail path mirrors the win timing. After the title and 1.5 s pause it shows the
            // replay cost from castAgain, then pops in the Again and Leave buttons.
            tips = FailedBtnList.transform.Find("tips").gameObject;
            WinBtnList.SetActive(false);
            FailedBtnList.SetActive(true);
            FailLeaveBtnListener.SetActive(false);
            AgainBtnListener.SetActive(false);
            tips.SetActive(false);
            title = FailedBtnList.transform.Find("title").gameObject;
            title.SetActive(true);
            iTween.ScaleFrom(title, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            title = WinBtnList.transform.Find("title").gameObject;
            title.SetActive(false);
            yield return new WaitForSeconds(1.5f);
            mid.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            AgainCast.text = LTLocalization.Get(920000009, castAgain);
            AgainBtnListener.SetActive(true);
            iTween.ScaleFrom(AgainBtnListener, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            FailLeaveBtnListener.SetActive(true);
            iTween.ScaleFrom(FailLeaveBtnListener, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.5f);
            tips.SetActive(true);
            yield break;
        }
        
    }

    /// <summary>
    /// Swaps the result panel for the level panel and sets the bar directly. The up tip shows only
    /// when isUp is true.
    /// </summary>
    public void ShowLevelDetail(int gameLevel, bool isUp, float percent)
    {
        Result.SetActive(false);
        ShowLevel.SetActive(true);
        LevelDesc.text = LTLocalization.Get(920000007, gameLevel);
        UILabel tempLabel = LevelExp.transform.Find("uptips").GetComponent<UILabel>();
        if (isUp)
        {
            tempLabel.gameObject.SetActive(true);
        }
        else
        {
            tempLabel.gameObject.SetActive(false);
        }
        LevelExp.value = percent;
    }
    /// <summary>
    /// Animates the level bar from its current value. The bar fills one full length per second;
    /// each time it tops out below the target level, the level label advances and the bar restarts
    /// at 0. On the target level it fills to finalExpRatio and the loop exits.
    /// </summary>
    public IEnumerator AddPlayCardExp(int gameiLv, int gameNewLv, float finalExpRatio, int addExp)
    {
        float delayCloseUI = 1.0f;

        float upExpRatio = 1.0f;

        // Intermediate levels fill to 1; only the last level stops at finalExpRatio. For example,
        // 3 to 5 with 0.4 fills level 3 and level 4 fully, then level 5 to 0.4.
        float expRatio = (gameiLv < gameNewLv) ? upExpRatio : finalExpRatio;
        LevelDesc.text = LTLocalization.Get(920000007, gameiLv);
        while (gameiLv <= gameNewLv)
        {
            while (LevelExp.value < expRatio)
            {
                LevelExp.value += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            if (gameiLv < gameNewLv)
            {
                gameiLv++;
                LevelDesc.text = LTLocalization.Get(920000007, gameiLv);
                LevelExp.value = 0;
                expRatio = (gameiLv < gameNewLv) ? upExpRatio : finalExpRatio;
            }
            else if (gameiLv == gameNewLv)
                break;
        }
        // After the loop the level has reached the target or started above it, so this condition
        // is false and the up tip is hidden.
        UILabel up = LevelExp.transform.Find("uptips").GetComponent<UILabel>();
        up.gameObject.SetActive((gameiLv < gameNewLv));
        yield return new WaitForSeconds(delayCloseUI);
    }
    public void HideLevelDetail()
    {
        ShowLevel.SetActive(false);
    }
    /// <summary>
    /// Per-frame simulation, active only in Game. Each frame checks bolt hits, moves bats, moves
    /// bolts, then tests the two end conditions.
    /// </summary>
    protected override void Update()
    {
        if (mGameState == GameState.Game)
        {
            // A bolt within 0.09 world units of a bat's body kills that bat and is destroyed
            // itself. i advances only when the bolt missed, because RemoveAt shifts the next bolt
            // into slot i.
            for (int i = 0; i < mBoltList.Count;)
            {
                bool isHurt = false;
                for(int j = 0; j < mBatList.Count; j++)
                {
                    if(Vector3.Distance(mBoltList[i].transform.position, mBatList[j].centerBody.transform.position) < 0.09f)
                    {
                        _BatBeShooted(mBatList[j]);
                        mBatList.RemoveAt(j);
                        Object.Destroy(mBoltList[i]);
                        mBoltList.RemoveAt(i);
                        isHurt = true;
                        break;
                    }
                }
                if(!isHurt)
                    i++;
            }

            // Movement is per frame, not scaled by deltaTime. A bat past the opposite bound is
            // destroyed and counted as escaped, and i is left in place after RemoveAt.
            for (int i = 0; i < mBatList.Count; )
            {
                Vector3 pos = mBatList[i].bat.transform.localPosition;
                if (mBatList[i].index < 3)
                {
                    if (pos.x > mFlyRightBounds)
                    {
                        mCurrentFailedNum++;
                        Object.Destroy(mBatList[i].bat);
                            mBatList.RemoveAt(i);
                    }
                    else
                    {
                        mBatList[i].bat.transform.localPosition += mBatFlySpeed * Vector3.right;
                        i++;
                    }
                }
                else
                {
                    if (pos.x < mFlyLeftBounds)
                    {
                        mCurrentFailedNum++;
                        Object.Destroy(mBatList[i].bat);
                        mBatList.RemoveAt(i);
                    }
                    else
                    {
                        mBatList[i].bat.transform.localPosition += mBatFlySpeed * Vector3.left;
                        i++;
                    }
                }
                
            }

            // Bolts are culled 1000 local units above the template's start.
            Vector3 arrowFlyBoundary = BoltTemplate.transform.localPosition + Vector3.up * 1000;
            for (int i = 0; i < mBoltList.Count;)
            {
                if (mBoltList[i].transform.localPosition.y > arrowFlyBoundary.y)
                {
                    Object.Destroy(mBoltList[i]);
                    mBoltList.RemoveAt(i);
                }
                else
                {
                    mBoltList[i].transform.localPosition += Vector3.up * mArrowFlySpeed;
                    i++;
                }
            }

            UpdateTaskCondition(mCurrentFailedNum);
            // Reaching the escape limit ends the round. Spawning is stopped, and every dead bat,
            // bolt and live bat is destroyed. A limit of 0 ends the round on the first Game frame.
            if (mCurrentFailedNum >= mTotalFailedNum)
            {
                mGameState = GameState.Result;
                StopAllCoroutines();
                for (int boltCount = 0; boltCount < mDieBatList.Count; boltCount++)
                {
                    Object.Destroy(mDieBatList[boltCount]);
                }
                mDieBatList.Clear();
                for (int boltCount = 0; boltCount < mBoltList.Count; boltCount++)
                {
                    Object.Destroy(mBoltList[boltCount]);
                }
                mBoltList.Clear();
                for (int flyCount = 0; flyCount< mBatList.Count; flyCount++)
                {
                    Object.Destroy(mBatList[flyCount].bat);
                }
                mBatList.Clear();
                return;
            }
            // Winning end: all bats spawned and none left flying. Dead bats and bolts are cleared,
            // and mBatList is already empty. Update opens no result panel itself.
            if (mCurrentFlyNum == mTotalFlyNum && mBatList.Count == 0)
            {
                mGameState = GameState.Result;
                StopAllCoroutines();
                for (int boltCount = 0; boltCount < mDieBatList.Count; boltCount++)
                {
                    Object.Destroy(mDieBatList[boltCount]);
                }
                mDieBatList.Clear();
                for (int boltCount = 0; boltCount < mBoltList.Count; boltCount++)
                {
                    Object.Destroy(mBoltList[boltCount]);
                }
                mBoltList.Clear();
                return;
            }
        }
    }
}
