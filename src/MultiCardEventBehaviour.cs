/*
 * Runs a card mini-game started from a dungeon map event: a marker, an intro, dealing, shuffling,
 * card picks, a result decided by the server, chest opening and experience settlement. Beging
 * registers two protocol handlers and opens a dialogue whose callback leads to StartGame, and
 * Invoke calls chain DealCard, ShowCard and ChangeCard. Doing then swaps random card pairs, timed
 * by Time.deltaTime, until the round count is reached. Taps go through _OnChooseCard and
 * ChooseCardCallBack, and OnCheckIfGameEnd sends the result whose replies reach S2C_CardEvent and
 * S2C_CardEventReward. mState decides which taps and per-tick work take effect, and End restores
 * map input, music and UI before Destroy unregisters the handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.Net.Protocol;
using System.IO;

public class MultiCardEventBehaviour : EventBehaviour
{

    /// <summary>
    /// InitCardType labels each slot with one of these and ChooseCard branches on them. WinCard
    /// adds to the win count, LoseCard adds to the lose count, and the other four are function
    /// cards chosen by weight.
    /// </summary>
    public enum CardType
    {
        WinCard = 0,
        LoseCard = 1,
        Duoble = 2,
        Change = 3,
        Lucky = 4,
        Glance = 5,
    }

    /// <summary>
    /// mState moves through these values. Only ChangeSate makes Doing shuffle, and only DrawSate
    /// and DoubleState let a tap pick a card.
    /// </summary>
    private enum GameState
    {
        DealState = 0,
        ShowState = 1,
        ChangeSate = 2,
        DrawSate = 3,
        WaitState = 4,
        DoubleState = 5,
        EndState = 6
    }

    /// <summary>
    /// Besides holding the map marker, a non-null value makes Visible return early, so the marker
    /// and its bubble are built once.
    /// </summary>
    public GameObject mQuestionMarkEffect = null;

    private UI_PreEventTips_Logic mPreEventTipsView = null;
    private string mEventTitleText = string.Empty;
    private string mEventDescText = string.Empty;
    private string mEventConfirmBtnText = string.Empty;

    /// <summary>
    /// Index into every per-level table of mFoster. Beging sets it to 0, each passed round in
    /// S2C_CardEvent raises it by one, and the UI shows it as mGameLevel + 1.
    /// </summary>
    private int mGameLevel = 0;
    /// <summary>
    /// Chests gathered over passed levels. S2C_CardEventReward replaces them with the server's
    /// list, _OpenChest removes each one it opens, and End clears the list and sets it to null.
    /// </summary>
    private List<Chest> mRewards = null;
    private Chest NextChest = null;

    /// <summary>
    /// Level data and foster level/exp read when the event begins. SettlementExp compares these
    /// against the values read again afterwards to work out the gain.
    /// </summary>
    private CardEventFoster mFoster = null;
    private int mForterLv = 0;
    private int mForterExp = 0;

    private GameObject m_FxExclamation = null;

    private int mCurrentTreasurePieceCount = 0;
    private bool mHasTreasurePiece = false;
    private UI_SmallEvent_Logic mSmallEventUI = null;

    private UI_CardEvent_Logic mCardEventUILogic = null;

    //架牌数量
    private int MaxCard = 8;
    //宝牌数量
    private int WinNum = 4;
    //魔牌数量
    private int LoseNum = 4;

    //每张牌移动等待时间
    private float MoveWaitTime = 1 / 2.5f;
    //每张牌移动所需时间
    public float CardmoveTime = 1f;

    //洗牌次数
    private int MaxRound = 5;

    /// <summary>
    /// mLastState keeps the state at the moment of a tap, so ChooseCard can tell whether a Double
    /// card came just before the pick.
    /// </summary>
    private GameState mState = GameState.DealState;
    private GameState mLastState = GameState.DealState;

    //牌堆
    private Dictionary<int, UI_CardEvent_Card_Logic> mCardDic;
    /// <summary>
    /// Slot keys of cards whose swap animation is still running, so ChangeCardPos never picks a
    /// card that is already moving.
    /// </summary>
    private List<int> MovingList;
    //当前选取牌
    private Dictionary<int, UI_CardEvent_Card_Logic> ChoosedDic;

    //胜利银币数量
    private int mWinCount = 0;
    private UI_CardEvent_Logic.ChangeSoltScoreType mWinScoretype = UI_CardEvent_Logic.ChangeSoltScoreType.Update;

    //失败银币数量
    private int mLoseCount = 0;

    private UI_CardEvent_Logic.ChangeSoltScoreType mLoseScoretype = UI_CardEvent_Logic.ChangeSoltScoreType.Update;


    //翻牌前间隔时间
    private float spacetime = 999f;
    //当前洗牌所处的回合数
    private int curRound = 0;

    //玩家是否需要钻石
    private bool IsDiamond = false;
    //判断是否执行goto
    private bool isGoto = true;

    /// <summary>
    /// The empty override keeps the base Awake from running.
    /// </summary>
    protected override void Awake()
    {
    }

    /// <summary>
    /// Caches the localized title, description and confirm texts after the base setup.
    /// </summary>
    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);
        mEventTitleText = LTLocalization.Get(928150001);
        mEventDescText = LTLocalization.Get(928150002);
        mEventConfirmBtnText = LTLocalization.Get(928150003);
    }

    /// <summary>
    /// 玩家进入事件可触发范围后的处理
    /// </summary>
    public override void Visible()
    {
        // Returning here stops repeated calls from creating a second effect and bubble.
        if (mQuestionMarkEffect != null)
        {
            return;
        }
        mQuestionMarkEffect = GUIBridge.Instance.CreatEffect(mEvent.ResName,
                                                             mEvent.Position,
                                                             Quaternion.identity,
                                                             this.transform);
        //Creat BubbleMsg
        GameObject csp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SceneUIPrefab, this.transform);

        if (csp != null)
        {
            csp.transform.parent = this.transform;
            // Places the bubble 2.5 units above the event object.
            csp.transform.localPosition = Vector3.up * 2.5f;
            csp.transform.localScale = Vector3.one;
            SceneUI_Logic tmplogic = csp.AddComponent<SceneUI_Logic>();
            tmplogic.ShowWordTitle(LTLocalization.Get(920870007), false);
        }

        mEvent.State = BaseEvent.EState.Triggerable;
    }

    /// <summary>
    /// Registers both reply handlers before anything can send a request, then loads the foster data
    /// for the stored level. Every path returns false. If no foster is found, it logs and leaves
    /// mEvent.State untouched; otherwise it skips the tips window and goes straight to the confirm
    /// path.
    /// </summary>
    public override bool Beging()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTIDUNGEONS, (short)ProtocolMultiDungeons.CLI_CARDEVENT, S2C_CardEvent);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTIDUNGEONS, (short)ProtocolMultiDungeons.CLI_CARDEVENT_REWARD, S2C_CardEventReward);
        mGameLevel = 0;

        mForterLv = PlayerPrefsBridge.Instance.GetFosterEventLevel(EventFoster.EType.CardEvent);
        mForterExp = PlayerPrefsBridge.Instance.GetFosterEventExp(EventFoster.EType.CardEvent);
        mFoster = EventFoster.EventFosterFetcher.GetEventFosterByLevel(EventFoster.EType.CardEvent, mForterLv) as CardEventFoster;
        if (mFoster == null)
        {
            LogListener.LogError("获取Foster失败");
            return false;
        }

        mEvent.State = BaseEvent.EState.Undoing;

        _OnConfirmDelegate(null);
        return false;
    }

    #region UI
    /// <summary>
    /// Hides any tips view, starts an empty reward list, then opens the trigger dialogue with
    /// ActiveCardEvent as its callback.
    /// </summary>
    private void _OnConfirmDelegate(GameObject btn)
    {
        if (mPreEventTipsView != null)
        {
            mPreEventTipsView.HideTipsWnd();
            mPreEventTipsView = null;
        }
        //清空reward
        mRewards = new List<Chest>();


        mEvent.State = BaseEvent.EState.Undoing;
        GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, ActiveCardEvent, false, false);
    }

    /// <summary>
    /// Returns the event to Triggerable so entering its range can start it again.
    /// </summary>
    private void _OnCancleDelegate(GameObject btn)
    {
        if (mPreEventTipsView != null)
        {
            mPreEventTipsView.HideTipsWnd();
            mPreEventTipsView = null;
        }
        mEvent.State = BaseEvent.EState.Triggerable;
    }

    /// <summary>
    /// 激活卡牌玩法
    /// </summary>
    private void ActiveCardEvent(GameObject btn)
    {
        GUIBridge.Instance.TopController.MyVeiw.HideUI();
        LocalAppSetting.Instance.ChangeBGM(GameSetting.Instance.CardEventBg);
        ((MultiDungeonsApp)mBaseApp).MultiDungeonsView.HideUI(false);
        StartCoroutine(_ActiveCardEvent());
    }

    /// <summary>
    /// Turns off camera taps, gestures and the controller's collider so map input can't get through
    /// during the game; End turns them back on. After 0.48s it swaps the marker for an exclamation
    /// effect 3 units above the controller and shows the adventure tips. The string-based Invoke
    /// then calls CardEventComplete after 1.3s, so that method must keep its name.
    /// </summary>
    private IEnumerator _ActiveCardEvent()
    {
        ((MultiDungeonsApp)mBaseApp).DungeonsCamera.ForbitTap = true;
        ((MultiDungeonsApp)mBaseApp).DungeonsCamera.IfForbitGestureControl = true;
        Collider collider = ((MultiDungeonsApp)mBaseApp).Controller.GetComponent<Collider>();
        collider.enabled = false;
        yield return new WaitForSeconds(0.48f);

        if (mQuestionMarkEffect != null)
        {
            mQuestionMarkEffect.SetActive(false);
        }
        m_FxExclamation = GUIBridge.Instance.CreatEffect("Fx_exclamation_small");
        if (m_FxExclamation != null)
        {
            m_FxExclamation.transform.parent = ((MultiDungeonsApp)mBaseApp).Controller.transform.parent;
            m_FxExclamation.transform.position = ((MultiDungeonsApp)mBaseApp).Controller.transform.position + Vector3.up * 3;
        }

        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AdventureTips, GUIBridge.UI_Root);

        if (go != null)
        {
            UI_AdventureTips_Logic adventureTips = go.AddComponent<UI_AdventureTips_Logic>();
            adventureTips.OpenUI();
            adventureTips.ShowPreEventTips(mEvent, null);
        }

        // 等待表现
        Invoke("CardEventComplete", 1.3f);
    }

    /// <summary>
    /// Removes the exclamation effect and starts the first level as a free game.
    /// </summary>
    private void CardEventComplete()
    {
        if (m_FxExclamation != null)
        {
            UnityEngine.Object.Destroy(m_FxExclamation);
            m_FxExclamation = null;
        }
        IsDiamond = false;
        StartGame(false);
    }

    /// <summary>
    /// Deals the configured number of WinCards first, then LoseCards, then weighted function cards.
    /// Each card goes to a random slot taken from tmpCards, so the types end up scattered across
    /// slot positions. For example, with JokerCard 2 and CrowCount 2, the first two iterations put
    /// WinCards in two random free slots and the next two put LoseCards in others.
    /// </summary>
    private List<CardType> InitCardType()
    {
        List<int> tmpCards = new List<int>();
        for (int ii = 0; ii < 8; ii++)
        {
            tmpCards.Add(ii);
        }

        int index;
        int crownIndex = 0;
        int crowIndex = 0;
        int funcIndex;

        // Turns the per-level weights (out of 10000) into running totals in a copy, so the table
        // keeps its weights for the next deal: [2500,2500,2500,2500] becomes [2500,5000,7500,10000].
        int[] rates = (int[])mFoster.FunctionCardProportion[mGameLevel].Clone();
        for (int ii = 0; ii < rates.Length; ii++)
        {
            if (ii > 0)
            {
                rates[ii] += rates[ii - 1];
            }
        }
        Dictionary<int, CardType> tmpTypes = new Dictionary<int, CardType>();
        for (int ii = 0; ii < MaxCard; ii++)
        {
            // Picks one of the free slots; the RemoveAt below stops the same slot from being used
            // twice.
            index = UnityEngine.Random.Range(0, tmpCards.Count);
            CardType cardtype;
            if (crownIndex < mFoster.JokerCard[mGameLevel])
            {
                crownIndex++;
                cardtype = CardType.WinCard;
            }
            else
            {
                if (crowIndex < mFoster.CrowCount[mGameLevel])
                {
                    crowIndex++;
                    cardtype = CardType.LoseCard;
                }
                else
                {
                    // Rolls in [0,10000) against the running totals. With [2500,5000,7500,10000],
                    // a roll of 6000 is not below 2500 or 5000 but is below 7500, so it gives
                    // Lucky. Any roll at or above rates[2] gives Glance.
                    funcIndex = UnityEngine.Random.Range(0, 10000);
                    if (funcIndex < rates[0])
                    {
                        cardtype = CardType.Duoble;
                    }
                    else if (funcIndex < rates[1])
                    {
                        cardtype = CardType.Change;
                    }
                    else if (funcIndex < rates[2])
                    {
                        cardtype = CardType.Lucky;
                    }
                    else
                    {
                        cardtype = CardType.Glance;
                    }
                }
            }
            tmpTypes.Add(tmpCards[index], cardtype);
            tmpCards.RemoveAt(index);
        }
        // Reads tmpTypes by key 0, 1, 2 and so on, so each list position equals its slot number.
        List<CardType> Cardtypes = new List<CardType>();
        for (int ii = 0; ii < tmpTypes.Count; ii++)
        {
            Cardtypes.Add(tmpTypes[ii]);
        }
        return Cardtypes;
    }

    /// <summary>
    /// Loads the current level's limits and shuffle settings, resets the counts and the shuffle
    /// clock, builds the deck, and then calls DealCard after 2s. A first game uses OpenUI and a
    /// retry uses TryAgain.
    /// </summary>
    private void StartGame(bool isTryAgine)
    {
        mState = GameState.DealState;
        WinNum = mFoster.WinLosePoint[mGameLevel][0];
        LoseNum = mFoster.WinLosePoint[mGameLevel][1];
        MoveWaitTime = UnityEngine.Random.Range(mFoster.ShuffleRate[mGameLevel][0], mFoster.ShuffleRate[mGameLevel][1]) / 1000f;
        // Unity's integer Random.Range leaves out the upper bound, so ShuffleCount [3,6] gives 3,
        // 4 or 5 swaps. MoveWaitTime is the ShuffleRate value divided by 1000, so 400 becomes a
        // 0.4s gap between swaps.
        MaxRound = UnityEngine.Random.Range(mFoster.ShuffleCount[mGameLevel][0], mFoster.ShuffleCount[mGameLevel][1]);
        MaxCard = mFoster.JokerCard[mGameLevel] + mFoster.CrowCount[mGameLevel] + mFoster.FunctionCard[mGameLevel];

        mWinCount = 0;
        mLoseCount = 0;
        curRound = 0;
        spacetime = 999f;

        List<CardType> activeTypes = InitCardType();

        // Names and intros line up with activeTypes by index; win and lose cards get an empty
        // intro.
        string[] CardNames = new string[activeTypes.Count];
        string[] CardIntros = new string[activeTypes.Count];
        for (int ii = 0; ii < activeTypes.Count; ii++)
        {
            switch (activeTypes[ii])
            {
                case CardType.WinCard:
                    CardNames[ii] = LTLocalization.Get(920450025);
                    CardIntros[ii] = string.Empty;
                    break;
                case CardType.LoseCard:
                    CardNames[ii] = LTLocalization.Get(920450026);
                    CardIntros[ii] = string.Empty;
                    break;
                case CardType.Duoble:
                    CardNames[ii] = LTLocalization.Get(920450029);
                    CardIntros[ii] = LTLocalization.Get(920450035);
                    break;
                case CardType.Change:
                    CardNames[ii] = LTLocalization.Get(920450032);
                    CardIntros[ii] = LTLocalization.Get(920450036);
                    break;
                case CardType.Lucky:
                    CardNames[ii] = LTLocalization.Get(920450027);
                    CardIntros[ii] = LTLocalization.Get(920450037);
                    break;
                case CardType.Glance:
                    CardNames[ii] = LTLocalization.Get(920450028);
                    CardIntros[ii] = LTLocalization.Get(920450038);
                    break;
            }
        }
        // The card UI is created once and reused on retries; _OnExitGame and Destroy set it to
        // null.
        if (mCardEventUILogic == null)
        {
            GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_CardEvent, GUIBridge.UI_Root);
            if (go != null)
            {
                mCardEventUILogic = go.AddComponent<UI_CardEvent_Logic>();
                if (!isTryAgine)
                {
                    mCardEventUILogic.OpenUI(mGameLevel + 1, activeTypes, WinNum, LoseNum, CardNames, CardIntros, _OnChooseCard);
                }
                else
                {
                    mCardEventUILogic.TryAgain(mGameLevel + 1, activeTypes, WinNum, LoseNum, CardNames, CardIntros, _OnChooseCard);
                }
            }
        }
        else
        {
            if (!isTryAgine)
            {
                mCardEventUILogic.OpenUI(mGameLevel + 1, activeTypes, WinNum, LoseNum, CardNames, CardIntros, _OnChooseCard);
            }
            else
            {
                mCardEventUILogic.TryAgain(mGameLevel + 1, activeTypes, WinNum, LoseNum, CardNames, CardIntros, _OnChooseCard);
            }
        }
        Invoke("DealCard", 2f);
    }

    private void DealCard()
    {
        mCardEventUILogic.DealCard(ShowCard);
    }

    /// <summary>
    /// Maps each slot index to the card object at that position. Shuffling later swaps these
    /// values, so a key always means a position and its value is the card now in it. The map is
    /// cleared and refilled on every deal.
    /// </summary>
    private void ShowCard(GameObject btn)
    {
        if (mCardDic != null)
        {
            mCardDic.Clear();
        }
        else
        {
            mCardDic = new Dictionary<int, UI_CardEvent_Card_Logic>();
        }
        for (int ii = 0; ii < mCardEventUILogic.CardGroup.Length; ii++)
        {
            mCardDic.Add(ii, mCardEventUILogic.CardGroup[ii]);
        }
        mState = GameState.ShowState;
        mCardEventUILogic.ShowCardContent(ChangeCard);
    }

    /// <summary>
    /// Entering ChangeSate is what makes Doing start swapping; MovingList starts empty for the new
    /// shuffle.
    /// </summary>
    private void ChangeCard(GameObject btn)
    {
        mState = GameState.ChangeSate;
        if (MovingList == null)
        {
            MovingList = new List<int>();
        }
        else
        {
            MovingList.Clear();
        }
    }

    /// <summary>
    /// Chooses two different slots that are not moving, starts their swap animation, and swaps
    /// their dictionary entries at once so lookups match the new layout. The slots are freed after
    /// waitTime. For example, with slots 0–7 and MovingList {1,4}, K1 comes from the other six and
    /// is removed from keys, so K2 cannot match it.
    /// </summary>
    private IEnumerator ChangeCardPos(float waitTime)
    {
        List<int> keys = new List<int>(mCardDic.Keys);
        for (int ii = 0; ii < MovingList.Count; ii++)
        {
            keys.Remove(MovingList[ii]);
        }
        int K1 = UnityEngine.Random.Range(0, keys.Count);
        K1 = keys[K1];
        keys.Remove(K1);
        MovingList.Add(K1);

        int K2 = UnityEngine.Random.Range(0, keys.Count);
        K2 = keys[K2];
        MovingList.Add(K2);

        mCardEventUILogic.ChangePos(K1, K2, waitTime);
        UI_CardEvent_Card_Logic card = mCardDic[K1];
        mCardDic[K1] = mCardDic[K2];
        mCardDic[K2] = card;
        yield return new WaitForSeconds(waitTime);
        MovingList.Remove(K1);
        MovingList.Remove(K2);
    }

    /// <summary>
    /// Switches to drawing: taps are allowed again and the record of picks from the previous deal
    /// is emptied.
    /// </summary>
    private void BegineGame()
    {
        mState = GameState.DrawSate;
        mCardEventUILogic.RecoverSelectCardRight();
        if (ChoosedDic == null)
        {
            ChoosedDic = new Dictionary<int, UI_CardEvent_Card_Logic>();
        }
        else
        {
            ChoosedDic.Clear();
        }
    }

    /// <summary>
    /// Acts only in DrawSate or DoubleState. It finds the card component on the tapped object or a
    /// parent, looks up the card's current slot in mCardDic, and records slot and card in
    /// ChoosedDic. WaitState then blocks further taps until the UI's SelectCard callback reaches
    /// ChooseCardCallBack.
    /// </summary>
    private void _OnChooseCard(GameObject btn)
    {
        if (mState == GameState.DrawSate || mState == GameState.DoubleState)
        {
            UI_CardEvent_Card_Logic card = btn.GetComponent<UI_CardEvent_Card_Logic>();
            if (card == null)
            {
                card = NGUITools.FindInParents<UI_CardEvent_Card_Logic>(btn);
            }
            for (int ii = 0; ii < mCardDic.Count; ii++)
            {
                // Skips cards already in the Selected state, so a revealed card is not recorded
                // again.
                if (mCardDic[ii] == card && card.CurState != EmCardState.Selected)
                {
                    if (!ChoosedDic.ContainsValue(card))
                        ChoosedDic.Add(ii, card);
                    else
                    {
                        LogListener.LogError("出错！！！");
                        return;
                    }
                    break;
                }
            }
            mLastState = mState;
            mState = GameState.WaitState;
            mCardEventUILogic.CancleDoubleEffect();
            mCardEventUILogic.SelectCard(btn, ChooseCardCallBack);
        }
    }

    /// <summary>
    /// Takes the card at the end of ChoosedDic's key list and applies its effect. Lucky and Change
    /// skip the score refresh and end check here because their own UI callbacks, LuckyCallBack and
    /// the ExchangeSolts callback, run them. Glance leaves card selection off until RevertState
    /// turns it back on.
    /// </summary>
    private void ChooseCardCallBack(GameObject btn)
    {
        List<int> keys = new List<int>(ChoosedDic.Keys);
        int key = keys.Count - 1;
        ChooseCard(ChoosedDic[keys[key]].Type);
        if (ChoosedDic[keys[key]].Type != CardType.Lucky && ChoosedDic[keys[key]].Type != CardType.Change)
        {
            mCardEventUILogic.UpdateCrownScore(mWinCount, mWinScoretype);
            mCardEventUILogic.UpdateCrowScore(mLoseCount, mLoseScoretype);
        }
        if (ChoosedDic[keys[key]].Type != CardType.Glance)
        {
            mCardEventUILogic.RecoverSelectCardRight();
        }
        if (ChoosedDic[keys[key]].Type != CardType.Change && ChoosedDic[keys[key]].Type != CardType.Lucky)
        {
            OnCheckIfGameEnd(null);
        }
    }

    /// <summary>
    /// Starts from Update score types and DrawSate, so a Double boost lasts for one pick only.
    /// Double then Win gives mLastState DoubleState and adds 2 wins. Double then Double only sets
    /// DoubleState again, so the boosts don't stack.
    /// </summary>
    private void ChooseCard(CardType type)
    {
        mWinScoretype = UI_CardEvent_Logic.ChangeSoltScoreType.Update;
        mLoseScoretype = UI_CardEvent_Logic.ChangeSoltScoreType.Update;
        mState = GameState.DrawSate;
        switch (type)
        {
            case CardType.WinCard:
                if (mLastState != GameState.DoubleState)
                {
                    mWinCount++;
                }
                else
                {
                    mWinCount += 2;
                }
                mWinScoretype = UI_CardEvent_Logic.ChangeSoltScoreType.Add;
                break;
            case CardType.LoseCard:
                if (mLastState != GameState.DoubleState)
                {
                    mLoseCount++;
                }
                else
                {
                    mLoseCount += 2;
                }
                mLoseScoretype = UI_CardEvent_Logic.ChangeSoltScoreType.Add;
                break;
            case CardType.Duoble:
                mCardEventUILogic.ActiveDoubleEffect();
                mState = GameState.DoubleState;
                break;
            case CardType.Change:
                // Swaps the two counts; win 1 and lose 3 become win 3 and lose 1.
                int tmpwin = mWinCount;
                mWinCount = mLoseCount;
                mLoseCount = tmpwin;
                mCardEventUILogic.ExchangeSolts(mWinCount, mLoseCount, OnCheckIfGameEnd);
                break;
            case CardType.Lucky:
                // Moves one point from lose to win only when lose is above zero, so win 2 and lose
                // 1 become 3 and 0. At lose 0 nothing changes, and isAdd false tells the effect
                // so.
                bool isAdd = mLoseCount > 0;
                if (isAdd)
                {
                    mLoseCount--;
                    mWinCount++;
                }
                
                mCardEventUILogic.TriggerGoodLuckEffect(mWinCount, mLoseCount, isAdd, LuckyCallBack);
                break;
            case CardType.Glance:
                // ShowState blocks taps during the peek. Slots already picked are excluded, then
                // one or two other random slots are shown, and RevertState restores drawing.
                mState = GameState.ShowState;
                List<int> keeys = new List<int>(mCardDic.Keys);
                List<int> select = new List<int>(ChoosedDic.Keys);
                for (int ii = 0; ii < ChoosedDic.Count; ii++)
                {
                    keeys.Remove(select[ii]);
                }
                int key = UnityEngine.Random.Range(0, keeys.Count);
                key = keeys[key];
                keeys.Remove(key);
                if (keeys.Count > 0)
                {
                    int key2 = UnityEngine.Random.Range(0, keeys.Count);
                    key2 = keeys[key2];
                    UI_CardEvent_Card_Logic[] cards = new UI_CardEvent_Card_Logic[2] { mCardDic[key], mCardDic[key2] };
                    mCardEventUILogic.PeepCardContent(cards, RevertState);
                }
                else
                {
                    UI_CardEvent_Card_Logic[] cards = new UI_CardEvent_Card_Logic[1] { mCardDic[key]};
                    mCardEventUILogic.PeepCardContent(cards, RevertState);
                }
                
                break;
        }
    }

    private void RevertState(GameObject btn)
    {
        mState = GameState.DrawSate;
        mCardEventUILogic.RecoverSelectCardRight();
    }

    /// <summary>
    /// Refreshes both scores after the Lucky effect, then checks for the end; the background is
    /// reset only if the game continues.
    /// </summary>
    private void LuckyCallBack(GameObject btn)
    {
        mCardEventUILogic.UpdateCrownScore(mWinCount, mWinScoretype);
        mCardEventUILogic.UpdateCrowScore(mLoseCount, mLoseScoretype);
        OnCheckIfGameEnd(null);
        if (isGoto)
        {
            mCardEventUILogic.SetBackGround(false);
        }
    }

    /// <summary>
    /// 检查胜负
    /// </summary>
    private void OnCheckIfGameEnd(GameObject btn)
    {
        isGoto = true;
        bool win = false;
        if (mWinCount >= WinNum)
        {
            win = true;
        }
        else if (mLoseCount >= LoseNum)
        {
            win = false;
        }
        else
        {
            return;
        }
        mState = GameState.EndState;

        if (mRewards == null)
        {
            mRewards = new List<Chest>();
        }
        isGoto = false;
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsCardEvent(win, IsDiamond));
    }

    /// <summary>
    /// Starts the next level for free; mGameLevel was already raised when the pass arrived.
    /// </summary>
    private void _OnContinueDelegate(GameObject btn)
    {
        IsDiamond = false;
        StartGame(true);
    }

    /// <summary>
    /// Asks the server for the rewards; the reply is handled by S2C_CardEventReward.
    /// </summary>
    private void _OnWinLeave(GameObject btn)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsCardEventReward(true));
    }

    private void _OnFaildLeave(GameObject btn)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.MultiDungeonsCardEventReward(false));
    }

    /// <summary>
    /// Finds the tapped chest in mRewards by index and removes it so it opens once. It builds goods
    /// copies with the looted amounts, and the UI then calls SettlementExp, which returns to
    /// settlement while chests remain.
    /// </summary>
    private void _OpenChest(GameObject btn)
    {
        UI_GameEvent_Chest uiChest = btn.GetComponent<UI_GameEvent_Chest>();
        Chest chest = null;
        for (int ii = 0; ii < mRewards.Count; ii++)
        {
            if (mRewards[ii].Idx == uiChest.ChestIdx)
            {
                chest = mRewards[ii];
                mRewards.Remove(chest);
                break;
            }
        }

        List<Goods> chestItems = new List<Goods>();
        for (int ii = 0; ii < chest.Loots.Length; ++ii)
        {
            Goods item = Goods.GoodsFetcher.GetGoodsCopy(chest.Loots[ii].Idx);
            item.Count = chest.Loots[ii].Amount;
            chestItems.Add(item);
        }
        mCardEventUILogic.OpenChest(uiChest, chestItems, SettlementExp);
    }

    /// <summary>
    /// While chests remain, reopens the settlement screen instead. Once they are gone, it compares
    /// the stored level and exp against the starting ones. Starting at level 2 with 80 of 100 exp,
    /// ending at level 3 with 30 exp gives 100 + 30 - 80 = 50. On the same level, 80 to 95 gives
    /// 15. A non-positive gain leaves the game straight away.
    /// </summary>
    private void SettlementExp(GameObject btn)
    {
        // 一次性领完所有奖励且获得经验用于经验结算
        if (mRewards.Count > 0)
        {
            mCardEventUILogic.EnterSettlement(_OpenChest, null);
            return;
        }

        float curr = mForterExp / (float)mFoster.NextExp;
        int level = PlayerPrefsBridge.Instance.GetFosterEventLevel(EventFoster.EType.CardEvent);
        int exp = PlayerPrefsBridge.Instance.GetFosterEventExp(EventFoster.EType.CardEvent);
        CardEventFoster foster = EventFoster.EventFosterFetcher.GetEventFosterByLevel(
                                        EventFoster.EType.CardEvent, level) as CardEventFoster;
        if (foster == null)
        {
            LogListener.LogError("获取CardEventFoster失败");
            _OnExitGame(null);
            return;
        }
        float next = exp / (float)foster.NextExp;
        int addExp = 0;
        if (mForterLv == level)
        {
            addExp = exp - mForterExp;
        }
        else
        {
            addExp = mFoster.NextExp + exp - mForterExp;
        }
        if (addExp > 0)
        {
            mCardEventUILogic.SettleGameExp(mForterLv, curr, level, next, addExp, foster.Cost.Length, _OnExitGame);
        }
        else
        {
            _OnExitGame(null);
            LogListener.LogError("获得经验有误 addExp = " + addExp);
        }
    }

    /// <summary>
    /// 再来一次逻辑
    /// </summary>
    private void _OnTryAgainDelegate(GameObject btn)
    {
        string title = LTLocalization.Get(928150004);

        int cost = mFoster.Cost[mGameLevel];
        string cost1 = LTLocalization.Get(928150005, cost);
        GUIBridge.Instance.ShowWarningTips(title,
                                cost1,
                                LTLocalization.Get(928150006),
                                LTLocalization.Get(928150008),
                                _OnTryAgainChallenge,
                                GUIBridge.Instance._OnCloseWarningTipsDelegate);
    }

    /// <summary>
    /// Starts a paid retry only if the diamond total covers the cost. IsDiamond marks it as paid
    /// for the server, and the level stays the same because a fail does not raise mGameLevel.
    /// </summary>
    public void _OnTryAgainChallenge(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(null);
        int cost = mFoster.Cost[mGameLevel];
        if (cost <= PlayerPrefsBridge.Instance.TotalDiamond)
        {
            IsDiamond = true;
            StartGame(true);
        }
        else
        {
            GUIBridge.Instance.ShowSystemTips(new Vector3(0, 0, 0), LTLocalization.Get(928150009), null, false);
        }
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void _OnExitGame(GameObject btn)
    {
        if (mCardEventUILogic != null)
        {
            mCardEventUILogic.CloseUI();
            mCardEventUILogic = null;
        }
        if (mHasTreasurePiece)
        {
            GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SmallEvent, GUIBridge.UI_Root);
            if (go == null)
            {
                _OnExitGameDelegate(null);
            }
            else
            {
                mSmallEventUI = go.AddComponent<UI_SmallEvent_Logic>();
                mSmallEventUI.OpenUI();
                mSmallEventUI.GetMapTreasurePieces(null, Vector3.zero, _OnExitGameDelegate);
            }
        }
        else
        {
            _OnExitGameDelegate(null);
        }
    }

    /// <summary>
    /// Tears the event down, then plays the closing dialogue.
    /// </summary>
    private void _OnExitGameDelegate(GameObject btn)
    {
        End();
        // Dialogue
        GUIBridge.Instance.OpenDialogueUI(mEvent.DialogIdx, null, false, false);
    }

    #endregion

    /// <summary>
    /// Each tick in ChangeSate adds time until MoveWaitTime passes, then starts a swap and resets
    /// the clock. With MoveWaitTime 0.4 and CardmoveTime 1, swaps overlap, which is why MovingList
    /// exists. Once curRound reaches MaxRound, the next tick moves to drawing.
    /// </summary>
    public override void Doing()
    {
        if (mState == GameState.ChangeSate)
        {
            if (curRound < MaxRound)
            {
                if (spacetime < MoveWaitTime)
                {
                    spacetime += Time.deltaTime;
                }
                else
                {
                    curRound++;
                    spacetime = 0f;
                    StartCoroutine(ChangeCardPos(CardmoveTime));
                }
            }
            else
            {
                BegineGame();
            }
        }
    }

    public override void CheckRange(Vector3 playerPos)
    {
    }

    private void End(GameObject btn)
    {
        End();
    }

    /// <summary>
    /// Restores camera input, the controller collider, dungeon music and views, removes this
    /// behaviour from the app, reports the treasure count and event completion, then releases
    /// resources through Destroy.
    /// </summary>
    public override void End()
    {
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        mRewards.Clear();
        mRewards = null;
        GameCamera.Instance.IfForbitGestureControl = false;
        GameCamera.Instance.ForbitTap = false;
        Collider collider = app.Controller.GetComponent<Collider>();
        collider.enabled = true;
        LocalAppSetting.Instance.ChangeBGM(((MultiDungeonsApp)mBaseApp).DungeonsBGM);
        GUIBridge.Instance.TopController.MyVeiw.ShowUI();
        app.MultiDungeonsView.ShowUI(false);
        app.RemoveEventBehaviour(Id);
        app.UpdateTreasureNum(mCurrentTreasurePieceCount);
        app.CommitEventOver(Event.Idx);
        Destroy();
    }

    /// <summary>
    /// Unregisters both handlers by registering null, then closes any open views and effects. Each
    /// field is set to null after release, so a later call, such as from OnDestroy after End, skips
    /// what is already gone.
    /// </summary>
    public override void Destroy()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTIDUNGEONS, (short)ProtocolMultiDungeons.CLI_CARDEVENT, null);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTIDUNGEONS, (short)ProtocolMultiDungeons.CLI_CARDEVENT_REWARD, null);
        if (mQuestionMarkEffect != null)
        {
            GameObject.Destroy(mQuestionMarkEffect);
            mQuestionMarkEffect = null;
        }
        if (mPreEventTipsView != null)
        {
            mPreEventTipsView.ClosedUI(0.0f);
            mPreEventTipsView = null;
        }
        if (mSmallEventUI != null)
        {
            mSmallEventUI.ClosedUI(0f);
            mSmallEventUI = null;
        }

        if (mCardEventUILogic != null)
        {
            mCardEventUILogic.CloseUI();
            mCardEventUILogic = null;
        }

        if (mEvent.Ground != null)
            UnityEngine.Object.Destroy(mEvent.Ground);
    }

    /// <summary>
    /// Unity calls this when the component is destroyed, so cleanup also runs if End never did.
    /// </summary>
    void OnDestroy()
    {
        Destroy();
    }

    /// <summary>
    /// Reads the result and chest copies. A pass raises the level, keeps the chest, and offers a
    /// next level while mGameLevel is below Cost.Length: with 3 costs, passing the third level sets
    /// it to 3 and hasNext stays false. If both chests are missing, it ends the event. A fail
    /// clamps the cost index, so level 3 with 3 costs uses Cost[2].
    /// </summary>
    public void S2C_CardEvent(BinaryReader ios)
    {

        MultiDungeonsCardEvent msg = ProtocolBridge.Instance.MultiDungeonsCardEvent(ios);
        Chest chest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(msg.S_ChestIdx);
        NextChest = (Chest)Goods.GoodsFetcher.GetGoodsCopy(msg.S_NextChestIdx);
        mCardEventUILogic.SetBackGround(false);
        if (msg.Passed)
        {
            mGameLevel++;
            if (chest != null && !mRewards.Contains(chest))
            {
                mRewards.Add(chest);
            }
            bool hasNext = false;
            if (mGameLevel < mFoster.Cost.Length)
            {
                hasNext = true;
            }
            if (chest == null && NextChest == null)
            {
                LogListener.LogError("获得宝箱为空，跳出游戏");
                End();
                return;
            }
            else
            {
                mCardEventUILogic.GameWin(mRewards, NextChest, hasNext, _OnContinueDelegate, _OnWinLeave);
            }
        }
        else
        {
            int index = Math.Min(mGameLevel, mFoster.Cost.Length-1);

            int cost = mFoster.Cost[index];
            mCardEventUILogic.GameFail(mRewards, cost, _OnTryAgainDelegate, _OnFaildLeave);
        }
    }

    /// <summary>
    /// Replaces mRewards with the server's non-null chests and adds each to the app's drop list. A
    /// mismatch is only logged. If the result is true and chests exist, the card UI is hidden while
    /// the chest list opens; otherwise the rewards are dropped and settlement follows.
    /// </summary>
    public void S2C_CardEventReward(BinaryReader ios)
    {
        MultiDungeonsCardEventReward msg = ProtocolBridge.Instance.MultiDungeonsCardEventReward(ios);
        if (msg.S_Gid != mGid && msg.S_Idx != mId)
        {
            LogListener.LogError("无法消除事件！事件id和gid与服务器不匹配 \n msg.Gid = "
                + msg.S_Gid + "\n mGid = " + mGid + "\n msg.Idx = " + msg.S_Idx + "\n mId = " + mId);
        }

        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        if (mRewards.Count != msg.S_Rewards.Length)
        {
            LogListener.LogError("累积的宝箱数量和获得的宝箱数量不一致！");
        }
        mRewards.Clear();
        for (int ii = 0; ii < msg.S_Rewards.Length; ++ii)
        {
            if (msg.S_Rewards[ii] != null)
            {
                mRewards.Add(msg.S_Rewards[ii]);
                app.AddDropList(msg.S_Rewards[ii]);
            }
        }

        mCurrentTreasurePieceCount = 0;

        if (mCurrentTreasurePieceCount > app.CurrentTreasureNum)
        {
            app.CurrentTreasureNum = mCurrentTreasurePieceCount;
            mHasTreasurePiece = true;
        }
        if (msg.Result && msg.S_Rewards.Length > 0)
        {
            mCardEventUILogic.gameObject.SetActive(false);
            GUIBridge.Instance.OpenChestListUI(mRewards, _OnOpenChestsEnd);
        }
        else
        {
            mRewards.Clear();
            mCardEventUILogic.GiveUpRewards(SettlementExp);
        }
    }

    /// <summary>
    /// The chest list window has handled opening, so the list is emptied, the card UI comes back,
    /// and SettlementExp goes straight to the experience step.
    /// </summary>
    private void _OnOpenChestsEnd(GameObject btn)
    {
        mRewards.Clear();
        mCardEventUILogic.gameObject.SetActive(true);
        SettlementExp(null);
    }
}
