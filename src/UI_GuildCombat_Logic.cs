/*
 * Runs the top-level guild combat screen. OpenUI finds the view, wires its buttons to handlers
 * supplied by the caller, and finds or adds the logic components for the title bars, lobby,
 * preparation, enemy detail and record list. It also finds the result view but does not add it.
 * The caller pushes data through the Refresh methods, and each one returns quietly when its
 * sub-component is absent. The State setter chooses the visible panels. Update counts down to
 * mBattleTime and fires the quit handler once server time reaches it. EnemyPepole is the opponent
 * record shared by the lobby, slot and detail components.
 */
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Guilds;
using UnityEngine;

public class UI_GuildCombat_Logic : BaseUIView {
    /// <summary>
    /// ShowLobby has no panel of its own. The lobby stays visible in every state except ShowFight
    /// and BattleOver.
    /// </summary>
    public enum UIState
    {
        None,
        ShowLobby,
        ShowSignUp,
        ShowFight,
        ShowRecord,
        ShowEnemy,
        BattleOver,
    }

    public class EnemyPepole
    {
        public int Pos;
        public string EnemyName;
        public int EnemyFight;
        public bool IsWin;
        public WelbeDex.Classes.DataDesc.Serialize.Hero[] EnemyHeros;
        public bool[] IsLock;
        public List<Heirloom> EnemyHeirlooms;
        /// <summary>
        /// heros must not be null, because its Length is read. Null entries are skipped, and each
        /// other hero has its properties calculated before its FightingPoint is summed, e.g. 1200 +
        /// null + 800 gives 2000. Each heirloom id is resolved to a goods copy, and ids with no
        /// goods are dropped, so the list can be shorter than the id array. Goods that are not
        /// Heirloom become null entries through the as cast.
        /// </summary>
        public EnemyPepole(int pos,string name, Hero[] heros, bool[] islock=null,int[] heirlooms=null)
        {
            this.Pos = pos;
            this.EnemyName = name;
            this.EnemyHeros = heros;
            this.IsLock = islock;
            EnemyFight = 0;
            for (int i = 0; i < heros.Length; i++)
            {
                if(heros[i]!=null)
                {
                    heros[i].CalculatedProperties(null);
                    EnemyFight += heros[i].FightingPoint;
                }
            }
            if(heirlooms!=null&& heirlooms.Length>0)
            {
                EnemyHeirlooms = new List<Heirloom>();
                for (int i = 0; i < heirlooms.Length; i++)
                {
                    Goods mGoods = Goods.GoodsFetcher.GetGoodsCopy(heirlooms[i]);
                    if (mGoods != null)
                    {
                        EnemyHeirlooms.Add(mGoods as Heirloom);
                    }
                }
            }
            else
            {
                // EnemyHeirlooms is null rather than empty when no ids are given.
                EnemyHeirlooms = null;
            }
            if (IsLock == null)
            {
                // Defaults to three lock flags, all false, so the enemy-detail panel lays out
                // three heirloom slots.
                IsLock = new bool[3];
            }
        }

    }

    private UI_HeirloomTips_Logic mHeirloomTips;

    #region 秘宝拖拽开启
    private float pressTime = 0;
    private UI_heirloomFightElement_Logic mPressHeirloom;
    #endregion

    private UI_GuildCombat_View mView;

    /// <summary>
    /// mColor1 and mColor2 form the active-button label gradient. ActiveGuildBtn puts them in
    /// opposite orders for shop and non-shop buttons.
    /// </summary>
    private Color mColor1 = new Color(1, 1, 235 / 255f);

    private Color mColor2 = new Color(1, 245 / 255f, 172 / 255f);
    
    private Color mEffectColor = new Color(193 / 255f, 151 / 255f, 92 / 255f);

    private UI_GuildCombat_Title_Logic mTopLeftInfo;

    private UI_GuildCombat_Title_Logic mTopRightInfo;

    //对战大厅
    private UI_GuildCombat_Lobby_Logic mLobbyUI;
    //敌人详情
    private UI_GuildCombat_Enemy_Logic mEnemyDetailUI;
    //战斗前准备
    private UI_GuildCombat_Prepare_Logic mFightUI;
    //战况记录
    private UI_GuildCombat_AllRecord_Logic mRecordUI;
    //战斗结束
    private UI_GuildCombat_Result_View mBattleOverUI;

    /// <summary>
    /// Starts at None, so the first assignment of any other state applies the panel visibility.
    /// Assigning the current value again does nothing.
    /// </summary>
    private UIState mState = UIState.None;

    /// <summary>
    /// Target time that Update compares with GameClient.ServerTime. It is set by RefreshSignUp,
    /// RefreshLobby (when the lobby exists) and RefreshBattleOver.
    /// </summary>
    private long mBattleTime;

    /// <summary>
    /// The parameterless OpenUI runs first. If the view is missing, closeUI is called at once with
    /// null. The sub-components are cached across openings, but their handlers are rewired on every
    /// call. openEnemy and openFight go to the details and prepare buttons of the lobby slots.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate closeUI, UIEventListener.VoidDelegate signUp, UIEventListener.VoidDelegate openRecord,UIEventListener.VoidDelegate openShop, UIEventListener.VoidDelegate openEnemy, UIEventListener.VoidDelegate openFight,  UIEventListener.VoidDelegate chooseHero,UIEventListener.VoidDelegate chooseHeirloom, UIEventListener.VoidDelegate enterFight, UIEventListener.VoidDelegate addGuildGold = null)
    {
        OpenUI();
        mView = GetComponent<UI_GuildCombat_View>();
        if (mView == null)
        {
            closeUI(null);
            return;
        }
        UIEventListener.Get(mView.QuitBtn).onClick = closeUI;
        UIEventListener.Get(mView.ApplyQuit).onClick = closeUI;
        UIEventListener.Get(mView.ApplyBtn).onClick = signUp;
        UIEventListener.Get(mView.FightBtn).onClick = enterFight;
        UIEventListener.Get(mView.LastRecord).onClick =openRecord;
        UIEventListener.Get(mView.ShopBtn).onClick = openShop;
        if(mView.AddGuildGoldBtn!=null)
        {
            UIEventListener.Get(mView.AddGuildGoldBtn).onClick = addGuildGold;
        }

        // Shows 0 until the caller passes a real amount.
        RefreshGuildGold();

        #region 顶部跨服我方标题初始化
        if (mTopLeftInfo == null)
        {
            mTopLeftInfo = mView.TopLeftInfo.GetComponent<UI_GuildCombat_Title_Logic>();
            if (mTopLeftInfo == null)
            {
                mTopLeftInfo = mView.TopLeftInfo.AddComponent<UI_GuildCombat_Title_Logic>();
            }
        }
        if (mTopRightInfo == null)
        {
            mTopRightInfo = mView.TopRightInfo.GetComponent<UI_GuildCombat_Title_Logic>();
            if (mTopRightInfo == null)
            {
                mTopRightInfo = mView.TopRightInfo.AddComponent<UI_GuildCombat_Title_Logic>();
            }
        }
        #endregion

        #region 集市战斗大厅初始化
        if (mLobbyUI == null)
        {
            mLobbyUI = mView.CombatLobby.GetComponent<UI_GuildCombat_Lobby_Logic>();
            if (mLobbyUI == null)
            {
                mLobbyUI = mView.CombatLobby.AddComponent<UI_GuildCombat_Lobby_Logic>();
            }
        }
        mLobbyUI.InitDelegate(openEnemy, openFight);
        #endregion

        #region 集市战斗准备初始化
        if (mFightUI == null)
        {
            mFightUI = mView.CombatPrepare.GetComponent<UI_GuildCombat_Prepare_Logic>();
            if (mFightUI == null)
            {
                mFightUI = mView.CombatPrepare.AddComponent<UI_GuildCombat_Prepare_Logic>();
            }
        }
        // The free-slot handler is internal and only shows a system tip.
        mFightUI.InitDelegate(chooseHero,chooseHeirloom, _FreeHeirloomPos);
        #endregion

        #region 集市战斗敌人详情_初始化
        if (mEnemyDetailUI == null)
        {
            mEnemyDetailUI = mView.CombatEnemy.GetComponent<UI_GuildCombat_Enemy_Logic>();
            if (mEnemyDetailUI == null)
            {
                mEnemyDetailUI = mView.CombatEnemy.AddComponent<UI_GuildCombat_Enemy_Logic>();
            }
        }
        // The enemy-detail and record panels both return through BackToLobbyUI, which only changes
        // State.
        mEnemyDetailUI.InitDelegate(BackToLobbyUI);
        #endregion

        #region 集市战斗本周记录列表_初始化
        if (mRecordUI == null)
        {
            mRecordUI = mView.CombatRecord.GetComponent<UI_GuildCombat_AllRecord_Logic>();
            if (mRecordUI == null)
            {
                mRecordUI = mView.CombatRecord.AddComponent<UI_GuildCombat_AllRecord_Logic>();
            }
        }
        mRecordUI.InitDelegate(BackToLobbyUI);
        #endregion
        #region 集市战斗结束_初始化

        // Unlike the other panels, the result view is not added when missing. In that case
        // RefreshBattleOver does nothing.
        if (mBattleOverUI == null)
        {
            mBattleOverUI = mView.CombatResult.GetComponent<UI_GuildCombat_Result_View>();
        }

        #endregion

        // The shop button starts greyed, with its tip shown.
        DeactiveGuildBtn(mView.ShopBtn);
    }

    /// <summary>
    /// Needs OpenUI to have set mView. It clears the six top-level button handlers; the
    /// AddGuildGold and sub-panel handlers are left as they are.
    /// </summary>
    public void CloseUI()
    {
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        UIEventListener.Get(mView.ApplyQuit).onClick = null;
        UIEventListener.Get(mView.ApplyBtn).onClick = null;
        UIEventListener.Get(mView.FightBtn).onClick = null;
        UIEventListener.Get(mView.LastRecord).onClick = null;
        UIEventListener.Get(mView.ShopBtn).onClick = null;
        ClosedUI();
    }

    private void _FreeHeirloomPos(GameObject btn)
    {
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, "请到选择秘宝界面解锁秘宝栏位", null);
    }

    private void BackToLobbyUI(GameObject btn)
    {
        State = UIState.ShowLobby;
    }

    #region  公会金币相关
    public void RefreshGuildGold(int num=0)
    {
        if (mView.GuildGold != null)
        {
            // Concatenation gives the decimal text, e.g. 250 becomes "250".
            mView.GuildGold.text = string.Concat(num, string.Empty);
        }
    }
    #endregion

    public void RefreshTop(string myGuildName, int myPoint, string enemyGuildName, int enemyPoint)
    {
        if (mTopLeftInfo != null)
        {
            mTopLeftInfo.SetValue(myGuildName);
        }
        if (mTopRightInfo != null)
        {
            mTopRightInfo.SetValue(enemyGuildName);
        }
        RefreshPoint(myPoint, enemyPoint);
    }

    /// <summary>
    /// Each side's win sprite shows only while its points are strictly higher. On a tie such as 10
    /// to 10, neither side shows it.
    /// </summary>
    public void RefreshPoint(int myPoint,int enemyPoint)
    {
        if (mTopLeftInfo != null)
        {
            mTopLeftInfo.Refresh(myPoint);
            mTopLeftInfo.SetWinSprit(myPoint > enemyPoint);
        }
        if (mTopRightInfo != null)
        {
            mTopRightInfo.Refresh(enemyPoint);
            mTopRightInfo.SetWinSprit(enemyPoint > myPoint);
        }
    }

    /// <summary>
    /// The apply button is active only when the player fits and has not signed up. Otherwise it is
    /// greyed, showing the signed-up text if signed and the default text if not fit. The apply tip
    /// shows whenever the player does not fit.
    /// </summary>
    public void RefreshSignUp(long time,bool isFit, bool isSigned)
    {
        mBattleTime = time;
        mView.ApplyTips.gameObject.SetActive(!isFit);
        if (!isSigned&&isFit)
        {
            GUIBridge.ActiveBtn(mView.ApplyBtn, false);
            mView.ApplyBtnLabel.text = LTLocalization.Get(920980018);
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.ApplyBtn, true);
            if (isSigned)
            {
                mView.ApplyBtnLabel.text = LTLocalization.Get(920980031);
            }
            else
            {
                mView.ApplyBtnLabel.text = LTLocalization.Get(920980018);
            }
        }
    }

    public void RefreshLobby(int totleRound,int round, int winCount, long time, List< UI_GuildCombat_Logic.EnemyPepole > enemies)
    {
        if (mLobbyUI == null)
        {
            return;
        }
        // The time is stored only when the lobby exists, because the method returns earlier
        // otherwise.
        mBattleTime = time;

        mLobbyUI.RefreshLobby(totleRound,round, winCount, enemies);
    }

    public void RefreshEnemyDetail(UI_GuildCombat_Logic.EnemyPepole enemy)
    {
        if (mEnemyDetailUI == null)
        {
            return;
        }
        mEnemyDetailUI.RefreshEnemyState(enemy);
    }

    public void RefreshPreparFight(int[] myteam, UI_GuildCombat_Logic.EnemyPepole enemy)
    {
        if (mFightUI == null)
        {
            return;
        }
        mFightUI.RefreshPrepare(myteam, enemy);
        // The fight button follows the preparation panel's IsFight after the refresh. The non-shop
        // styling is used, so the shop tip is left alone.
        if (mFightUI.IsFight)
        {
            ActiveGuildBtn(mView.FightBtn, false);
        }
        else
        {
            DeactiveGuildBtn(mView.FightBtn, false);
        }
    }

    public void RefreshRecordList(List<GuildWarReport> reports)
    {
        if (mRecordUI == null)
        {
            return;
        }

        mRecordUI.RefreshAllRecord(reports);

        UI_GuildCombat_Record_Logic mCombatRecord = null;
        mCombatRecord = mView.LastRecord.GetComponent<UI_GuildCombat_Record_Logic>();
        if (mCombatRecord == null)
        {
            mCombatRecord = mView.LastRecord.AddComponent<UI_GuildCombat_Record_Logic>();
        }
        if (reports != null && reports.Count > 0)
        {
            // The first report in the list feeds the summary on the LastRecord button. An empty or
            // null list switches that button to its no-fight state.
            GuildWarReport showReport = reports[0];
            mCombatRecord.SetFightState(true);
            mCombatRecord.RefeshCombat(showReport.IsWin, showReport.WarScore, showReport.Name, showReport.EnemyName, null);
        }
        else
        {
            mCombatRecord.SetFightState(false);
        }
    }

    public void RefreshBattleOver(bool iswin, long time)
    {
        if (mBattleOverUI == null)
        {
            return;
        }
        mBattleTime = time;
        // mState is set directly, not through State, so no panel visibility changes here. The
        // remaining time is formatted once, and Update keeps it current afterwards.
        mState = UIState.BattleOver;
        mBattleOverUI.SetValue(iswin, GUIBridge.ConvertToTimeString(time,GameClient.ServerTime,false,GUIBridge.TimeFormat.HHMMSS));
    }

    public UIState State
    {
        get { return mState; }
        set
        {
            if (mState != value)
            {
                mState = value;
                if (mView != null)
                {
                    mView.CombatEnemy.SetActive(mState == UIState.ShowEnemy);
                    mView.CombatRecord.SetActive(mState == UIState.ShowRecord);
                    mView.CombatResult.SetActive(mState == UIState.BattleOver);
                    mView.CombatApply.SetActive(mState == UIState.ShowSignUp);
                    mView.CombatPrepare.SetActive(mState == UIState.ShowFight);
                    // ShowFight shows the preparation panel and the fight button, and hides the
                    // shop button and the lobby. BattleOver shows the result panel and hides the
                    // lobby and the last-record button.
                    mView.LastRecord.SetActive(mState != UIState.BattleOver);
                    mView.ShopBtn.SetActive(mState != UIState.ShowFight);
                    mView.FightBtn.SetActive(mState == UIState.ShowFight);
                    mView.CombatLobby.SetActive(!(mState == UIState.ShowFight || mState == UIState.BattleOver));
                }
            }
        }
    }

    /// <summary>
    /// Dark grey with no outline or shadow. The enemy-detail panel applies this to hero and
    /// heirloom names.
    /// </summary>
    public static void SetNameLable(UILabel mLabel)
    {
        mLabel.color = new Color(60 / 255f,60 / 255f, 60 / 255f);
        mLabel.effectStyle = UILabel.Effect.None;
    }

    protected override void Update()
    {
        // Runs only on odd frame counts, which halves the countdown work.
        if (Time.frameCount % 2== 1)
        {
            if (State == UIState.BattleOver || State == UIState.ShowSignUp || State == UIState.ShowLobby || State == UIState.ShowFight)
            {
                // While the target time is still ahead, only the label for the current state is
                // refreshed. ShowFight has no countdown label.
                if (mBattleTime > GameClient.ServerTime)
                {
                    if (State == UIState.ShowSignUp && mView.ApplyTime != null)
                    {
                        mView.ApplyTime.text = LTLocalization.Get(920980007, GUIBridge.ConvertToTimeString(mBattleTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
                    }
                    else if (State == UIState.BattleOver && mBattleOverUI != null)
                    {
                        mBattleOverUI.RefeshTime(GUIBridge.ConvertToTimeString(mBattleTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
                    }
                    else if (State == UIState.ShowLobby &&mView.TopLeftTime!=null)
                    {
                        mView.TopLeftTime.text = LTLocalization.Get(920980007, GUIBridge.ConvertToTimeString(mBattleTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
                    }
                }
                else
                {
                    // Once server time reaches mBattleTime, the quit button's handler from OpenUI
                    // is invoked directly. This repeats on each odd frame while one of these
                    // states is active.
                    UIEventListener.Get(mView.QuitBtn).onClick(null);
                }
            }
        }
    }

    private void ActiveGuildBtn(GameObject btn,bool isShop=true)
    {
        GUIBridge.ActiveBtn(btn, false);
        UILabel mLabel = btn.GetComponentInChildren<UILabel>(true);
        if (mLabel != null)
        {
            // Shop buttons get mColor2 on top and mColor1 below, other buttons the reverse.
            // Inactive child labels are also found.
            mLabel.gradientTop = isShop? mColor2: mColor1;
            mLabel.gradientBottom = isShop? mColor1:mColor2;
            mLabel.effectColor = mEffectColor;
        }
        if(isShop && mView.ShopBtnTips!=null)
        {
            mView.ShopBtnTips.gameObject.SetActive(false);
        }
    }

    private void DeactiveGuildBtn(GameObject btn,bool isShop = true)
    {
        // Fixed grey tones replace the gradient. For the shop button, its tip is shown again.
        GUIBridge.DeactiveBtn(btn, false);
        UILabel mLabel = btn.GetComponentInChildren<UILabel>(true);
        if (mLabel != null)
        {
            mLabel.gradientTop = new Color(152 / 255f, 152 / 255f, 152 / 255f);
            mLabel.gradientBottom = new Color(222 / 255f, 222 / 255f, 222 / 255f);
            mLabel.effectColor = new Color(120 / 255f, 120 / 255f, 120 / 255f);
        }
        if (isShop && mView.ShopBtnTips != null)
        {
            mView.ShopBtnTips.gameObject.SetActive(true);
        }
    }
}
