/*
 * Drives a guild-versus-guild screen that switches between a sign-up panel, a lobby and a result
 * panel according to State. OpenUI must run first: it finds the view, wires the caller's button
 * delegates and caches the two title widgets and the result view. The caller then pushes data
 * through RefreshTop, RefreshPoint, RefreshSignUp, RefeshLobby and RefreshBattleOver. Update
 * redraws the countdown to mBattleTime and the team timer from the times those calls stored.
 * RefeshLobby rebuilds the hero slots, which set mIsTeamWell, before it reads that flag.
 */
using UnityEngine;

public class UI_GuildGVG_Logic : BaseUIView
{
    private UI_GuildGVG_Logic.UIState mState;

    private UI_GuildGVG_View mView;

    private UI_GuildCombat_Title_Logic mTopLeftInfo;

    private UI_GuildCombat_Title_Logic mTopRightInfo;

    private UI_GuildCombat_Result_View mBattleOverUI;

    /// <summary>
    /// Target server time used for every countdown; it is set in OpenUI and only counts down while
    /// it is later than GameClient.ServerTime.
    /// </summary>
    private long mBattleTime;

    /// <summary>
    /// End of the team wait period; when it passes, Update stops the team countdown.
    /// </summary>
    private long mTeamTime;

    /// <summary>
    /// True only when every hero slot in the last RefeshHero pass held a hero.
    /// </summary>
    private bool mIsTeamWell;

    /// <summary>
    /// While true, Update redraws NextTime each second frame until mTeamTime passes.
    /// </summary>
    private bool mIsRefeshTeamTime;

    private UIEventListener.VoidDelegate mChooseHeirloom;

    private UIEventListener.VoidDelegate mChooseHero;

    private Color mColor1 = new Color(1f, 1f, 0.921568632f, 1f);

    private Color mColor2 = new Color(1f, 0.9607843f, 0.6745098f, 1f);

    private Color mEffectColor = new Color(0.7568628f, 0.5921569f, 0.360784322f, 1f);

    /// <summary>
    /// The setter acts only when the value changes, so the panels are toggled only if mView already
    /// exists. Set State after OpenUI. The lobby panel shows for every state other than ShowSignUp
    /// and BattleOver, None included.
    /// </summary>
    public UI_GuildGVG_Logic.UIState State
    {
        get
        {
            return this.mState;
        }
        set
        {
            if (this.mState != value)
            {
                this.mState = value;
                if (this.mView != null)
                {
                    this.mView.CombatResult.SetActive(this.mState == UI_GuildGVG_Logic.UIState.BattleOver);
                    this.mView.CombatApply.SetActive(this.mState == UI_GuildGVG_Logic.UIState.ShowSignUp);
                    this.mView.CombatLobby.SetActive(this.mState != UI_GuildGVG_Logic.UIState.ShowSignUp && this.mState != UI_GuildGVG_Logic.UIState.BattleOver);
                }
            }
        }
    }

    /// <summary>
    /// Runs its work on even frame numbers only, halving the label updates.
    /// </summary>
    protected override void Update()
    {
        if (Time.frameCount % 2 == 0)
        {
            if (this.State == UI_GuildGVG_Logic.UIState.BattleOver || this.State == UI_GuildGVG_Logic.UIState.ShowSignUp || this.State == UI_GuildGVG_Logic.UIState.ShowLobby)
            {
                // Once the battle time has passed, the labels stop being rewritten and keep their
                // last text.
                if (this.mBattleTime > GameClient.ServerTime)
                {
                    // Only the panel of the current state gets the HHMMSS countdown. Sign-up and
                    // lobby wrap it in localized text; the result panel shows it bare.
                    if (this.State == UI_GuildGVG_Logic.UIState.ShowSignUp && this.mView.ApplyTime != null)
                    {
                        this.mView.ApplyTime.text = LTLocalization.Get(920980007, new object[]
                        {
                            GUIBridge.ConvertToTimeString(this.mBattleTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS)
                        });
                    }
                    else if (this.State == UI_GuildGVG_Logic.UIState.BattleOver && this.mBattleOverUI != null)
                    {
                        this.mBattleOverUI.mTime.text = GUIBridge.ConvertToTimeString(this.mBattleTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
                    }
                    else if (this.State == UI_GuildGVG_Logic.UIState.ShowLobby && this.mView.TopLeftTime != null)
                    {
                        this.mView.TopLeftTime.text = LTLocalization.Get(920980007, new object[]
                        {
                            GUIBridge.ConvertToTimeString(this.mBattleTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS)
                        });
                    }
                }
            }
            if (this.mIsRefeshTeamTime)
            {
                // The team timer runs apart from the battle countdown and uses MMSS.
                if (this.mTeamTime > GameClient.ServerTime)
                {
                    this.mView.NextTime.text = GUIBridge.ConvertToTimeString(this.mTeamTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.MMSS);
                }
                else
                {
                    // Clearing the flag before RefeshBtn matters, because RefeshBtn hides NextTime
                    // by reading mIsRefeshTeamTime.
                    this.mIsRefeshTeamTime = false;
                    this.RefeshBtn(this.mIsTeamWell);
                }
            }
        }
    }

    /// <summary>
    /// If the GameObject lacks a UI_GuildGVG_View, closeUI is called with a null button and nothing
    /// else is set up.
    /// </summary>
    public void OpenUI(long time, UIEventListener.VoidDelegate closeUI, UIEventListener.VoidDelegate signUp, UIEventListener.VoidDelegate chooseHero, UIEventListener.VoidDelegate chooseHeirloom, UIEventListener.VoidDelegate enterFight)
    {
        base.OpenUI();
        this.mView = base.GetComponent<UI_GuildGVG_View>();
        if (this.mView == null)
        {
            closeUI(null);
            return;
        }
        UIEventListener.Get(this.mView.QuitBtn).onClick = closeUI;
        UIEventListener.Get(this.mView.ApplyQuit).onClick = closeUI;
        UIEventListener.Get(this.mView.ApplyBtn).onClick = signUp;
        UIEventListener.Get(this.mView.FightBtn).onClick = enterFight;
        UIEventListener.Get(this.mView.ChangeHeroBtn).onClick = chooseHero;
        UIEventListener.Get(this.mView.ChangeHeirloomBtn).onClick = chooseHeirloom;
        if (this.mView.CombatStateBtn != null)
        {
            UIEventListener.Get(this.mView.CombatStateBtn).onClick = new UIEventListener.VoidDelegate(this._OnClickCombatState);
        }
        this.mChooseHero = chooseHero;
        this.mChooseHeirloom = chooseHeirloom;
        // The title widgets are looked up once and kept across reopenings; a missing component is
        // added to the GameObject.
        if (this.mTopLeftInfo == null)
        {
            this.mTopLeftInfo = this.mView.TopLeftInfo.GetComponent<UI_GuildCombat_Title_Logic>();
            if (this.mTopLeftInfo == null)
            {
                this.mTopLeftInfo = this.mView.TopLeftInfo.AddComponent<UI_GuildCombat_Title_Logic>();
            }
        }
        if (this.mTopRightInfo == null)
        {
            this.mTopRightInfo = this.mView.TopRightInfo.GetComponent<UI_GuildCombat_Title_Logic>();
            if (this.mTopRightInfo == null)
            {
                this.mTopRightInfo = this.mView.TopRightInfo.AddComponent<UI_GuildCombat_Title_Logic>();
            }
        }
        if (this.mBattleOverUI == null)
        {
            // This may stay null if CombatResult has no result view. RefreshBattleOver then does
            // nothing.
            this.mBattleOverUI = this.mView.CombatResult.GetComponent<UI_GuildCombat_Result_View>();
        }
        this.mBattleTime = time;
    }

    /// <summary>
    /// Detaches the six delegates wired in OpenUI before handing closing to the base class.
    /// </summary>
    public void CloseUI()
    {
        UIEventListener.Get(this.mView.QuitBtn).onClick = null;
        UIEventListener.Get(this.mView.ApplyQuit).onClick = null;
        UIEventListener.Get(this.mView.ApplyBtn).onClick = null;
        UIEventListener.Get(this.mView.FightBtn).onClick = null;
        UIEventListener.Get(this.mView.ChangeHeroBtn).onClick = null;
        UIEventListener.Get(this.mView.ChangeHeirloomBtn).onClick = null;
        base.ClosedUI(0f);
    }

    private void BackToLobbyUI(GameObject btn)
    {
        this.State = UI_GuildGVG_Logic.UIState.ShowLobby;
    }

    /// <summary>
    /// Sets the left title to this guild and the right to the enemy, then reuses RefreshPoint for
    /// the scores.
    /// </summary>
    public void RefreshTop(string myGuildName, int myPoint, string enemyGuildName, int enemyPoint)
    {
        if (this.mTopLeftInfo != null)
        {
            this.mTopLeftInfo.SetValue(myGuildName);
        }
        if (this.mTopRightInfo != null)
        {
            this.mTopRightInfo.SetValue(enemyGuildName);
        }
        this.RefreshPoint(myPoint, enemyPoint);
    }

    /// <summary>
    /// The win sprite goes only to the strictly higher score. For 5 vs 3, the left side shows it
    /// and the right does not; for 4 vs 4, neither does.
    /// </summary>
    public void RefreshPoint(int myPoint, int enemyPoint)
    {
        if (this.mTopLeftInfo != null)
        {
            this.mTopLeftInfo.Refresh(myPoint);
            this.mTopLeftInfo.SetWinSprit(myPoint > enemyPoint);
        }
        if (this.mTopRightInfo != null)
        {
            this.mTopRightInfo.Refresh(enemyPoint);
            this.mTopRightInfo.SetWinSprit(enemyPoint > myPoint);
        }
    }

    /// <summary>
    /// RefeshHero must run before the mIsTeamWell read below, since it recomputes that flag. The
    /// team countdown starts only while both the battle and teamTime lie in the future.
    /// </summary>
    public void RefeshLobby(bool isJionAct, long teamTime)
    {
        this.mTeamTime = teamTime;
        this.RefeshMapUI(isJionAct);
        this.RefeshHero();
        this.RefeshHeirloom();
        if (this.mBattleTime > GameClient.ServerTime)
        {
            if (teamTime > GameClient.ServerTime)
            {
                this.mIsRefeshTeamTime = true;
                this.RefeshBtn(false);
            }
            else
            {
                this.mIsRefeshTeamTime = false;
                this.RefeshBtn(this.mIsTeamWell);
            }
        }
        else
        {
            this.RefeshBtn(false);
        }
    }

    /// <summary>
    /// The apply button is active only when the player qualifies and has not signed up. isFit false
    /// shows ApplyTips and leaves the button inactive with the apply text; isSigned true makes it
    /// inactive with the signed-up text.
    /// </summary>
    public void RefreshSignUp(bool isFit, bool isSigned)
    {
        this.mView.ApplyTips.gameObject.SetActive(!isFit);
        if (!isSigned && isFit)
        {
            GUIBridge.ActiveBtn(this.mView.ApplyBtn, false, Color.white);
            this.mView.ApplyBtnLabel.text = LTLocalization.Get(920980018);
        }
        else
        {
            GUIBridge.DeactiveBtn(this.mView.ApplyBtn, true, Color.white);
            if (isSigned)
            {
                this.mView.ApplyBtnLabel.text = LTLocalization.Get(920980031);
            }
            else
            {
                this.mView.ApplyBtnLabel.text = LTLocalization.Get(920980018);
            }
        }
    }

    /// <summary>
    /// Switches to the result panel and passes the outcome with an empty second argument.
    /// </summary>
    public void RefreshBattleOver(bool iswin)
    {
        if (this.mBattleOverUI == null)
        {
            return;
        }
        this.State = UI_GuildGVG_Logic.UIState.BattleOver;
        this.mBattleOverUI.SetValue(iswin, string.Empty);
    }

    /// <summary>
    /// Shows the joined marker and picks one of two sprites by isJionAct; the combat label is
    /// blanked.
    /// </summary>
    private void RefeshMapUI(bool isJionAct)
    {
        this.mView.JionSprite.gameObject.SetActive(isJionAct);
        this.mView.CombatLabel.text = string.Empty;
        this.mView.CombatLabelSprite.spriteName = ((!isJionAct) ? "gonghuizhan-weizhanling" : "duorenmaoxian-guaiwuzhandouli");
    }

    /// <summary>
    /// Fills BattleData.MAX_QUEUE_NUMBER hero slots from the saved multi-preset queue. It reuses
    /// existing children of HeroParent and creates elements for missing ones. A slot whose queue
    /// entry is absent or whose id finds no hero is shown empty and clears mIsTeamWell.
    /// </summary>
    private void RefeshHero()
    {
        int[] multiPresetQueue = PlayerPrefsBridge.Instance.MultiPresetQueue;
        this.mIsTeamWell = true;
        WelbeDex.Classes.DataDesc.Serialize.Hero hero = null;
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
        {
            UI_Hero_Element_Logic heroElement = null;
            if (i < this.mView.HeroParent.transform.childCount)
            {
                heroElement = this.mView.HeroParent.transform.GetChild(i).GetComponent<UI_Hero_Element_Logic>();
            }
            if (heroElement == null)
            {
                heroElement = GUIBridge.Instance.CreateHeroElement(this.mView.HeroParent.transform);
            }
            // hero is reset for each slot, so when the preset queue is shorter than the slot count,
            // the remaining slots stay empty.
            hero = null;
            if (i < multiPresetQueue.Length)
            {
                hero = PlayerPrefsBridge.Instance.GetHeroByGId(multiPresetQueue[i]);
            }
            if (hero != null)
            {
                // Names the element after the hero's Idx; empty slots keep their previous name.
                heroElement.gameObject.name = hero.Idx + string.Empty;
                heroElement.SetValue(hero, false, false, null);
            }
            else
            {
                heroElement.SetValue(null, false, false, null);
                this.mIsTeamWell = false;
            }
            heroElement.SetChooseDelegate(this.mChooseHero);
        }
        // Asks the container to lay the slots out again, since elements may have been created this
        // pass.
        this.mView.HeroParent.repositionNow = true;
    }

    /// <summary>
    /// Builds one heirloom element per entry in HeirloomPosLockState, reusing children of
    /// HeirloomParent by index. When the skill queue is null or shorter, the slot gets skill 0 with
    /// its flag false. For example, with four lock states and a two-entry queue, slots 2 and 3 get
    /// skill 0.
    /// </summary>
    private void RefeshHeirloom()
    {
        bool[] heirloomPosLockState = PlayerPrefsBridge.Instance.HeirloomPosLockState;
        int[] heirloomSkillQueue = PlayerPrefsBridge.Instance.HeirloomSkillQueue;
        for (int i = 0; i < heirloomPosLockState.Length; i++)
        {
            UI_heirloomFightElement_Logic heirloomElement = null;
            if (this.mView.HeirloomParent.transform.childCount > i)
            {
                heirloomElement = this.mView.HeirloomParent.transform.GetChild(i).GetComponent<UI_heirloomFightElement_Logic>();
            }
            if (heirloomElement == null)
            {
                heirloomElement = GUIBridge.Instance.CreateHeirloomFightElement(this.mView.HeirloomParent.transform);
            }
            heirloomElement.gameObject.name = i + string.Empty;
            // The same choose delegate is passed for both callbacks the element accepts.
            heirloomElement.SetChooseHeirloom(this.mChooseHeirloom, this.mChooseHeirloom);
            if (heirloomSkillQueue != null && i < heirloomSkillQueue.Length)
            {
                heirloomElement.SetHeirloomValue(heirloomPosLockState[i], heirloomSkillQueue[i], true, false, false);
            }
            else
            {
                heirloomElement.SetHeirloomValue(heirloomPosLockState[i], 0, false, false, false);
            }
            UI_GuildGVG_Logic.SetNameLable(heirloomElement.HeirloomName);
        }
        this.mView.HeirloomParent.enabled = true;
    }

    /// <summary>
    /// Shows the team countdown label exactly while the team timer is running.
    /// </summary>
    private void RefeshBtn(bool isCanFight)
    {
        this.mView.NextTime.gameObject.SetActive(this.mIsRefeshTeamTime);
    }

    /// <summary>
    /// Restyles an heirloom name to a fixed dark grey with no outline or shadow effect.
    /// </summary>
    private static void SetNameLable(UILabel mLabel)
    {
        mLabel.color = new Color(0.2352941f, 0.2352941f, 0.2352941f, 1f);
        mLabel.effectStyle = UILabel.Effect.None;
    }

    /// <summary>
    /// Activates the button and gives its first label, inactive ones included, the warm gradient
    /// and effect colours from the fields above.
    /// </summary>
    private void ActiveGuildBtn(GameObject btn)
    {
        GUIBridge.ActiveBtn(btn, false, Color.white);
        UILabel label = btn.GetComponentInChildren<UILabel>(true);
        if (label != null)
        {
            label.gradientTop = this.mColor1;
            label.gradientBottom = this.mColor2;
            label.effectColor = this.mEffectColor;
        }
    }

    /// <summary>
    /// Deactivates the button and greys its label with fixed gradient and effect colours.
    /// </summary>
    private void DeactiveGuildBtn(GameObject btn)
    {
        GUIBridge.DeactiveBtn(btn, false, Color.white);
        UILabel label = btn.GetComponentInChildren<UILabel>(true);
        if (label != null)
        {
            label.gradientTop = new Color(0.5960785f, 0.5960785f, 0.5960785f, 1f);
            label.gradientBottom = new Color(0.8705883f, 0.8705883f, 0.8705883f, 1f);
            label.effectColor = new Color(0.4705882f, 0.4705882f, 0.4705882f, 1f);
        }
    }

    /// <summary>
    /// Opens the combat-state panel and binds a click on its background to close it again.
    /// </summary>
    private void _OnClickCombatState(GameObject btn)
    {
        this.mView.CombatState.SetActive(true);
        UIEventListener.Get(this.mView.CombatStateBg).onClick = new UIEventListener.VoidDelegate(this._CloseCOmbatState);
    }

    private void _CloseCOmbatState(GameObject btn)
    {
        this.mView.CombatState.SetActive(false);
    }

    public enum UIState
    {
        None,
        ShowLobby,
        ShowSignUp,
        BattleOver
    }
}
