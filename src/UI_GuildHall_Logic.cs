/*
 * Runs the guild hall screen: OpenUI wires the hall's buttons to caller delegates and shows the
 * guild's name and level. It can also start a creation banner, which Update plays for a set time
 * and then hides. Later calls update parts of the hall in place: the latest chat line, the daily
 * task and gift entries, and the guild-combat button. RefeshGuildCombat shows that button in one
 * form per GuildApplyState and adds a fire effect, created once and reused. These calls read
 * mView, so OpenUI must have found the view first.
 */
using System;
using WelbeDex.Classes.DataDesc.Guilds;
using UnityEngine;

public class UI_GuildHall_Logic : BaseUIView
{
    private UI_GuildHall_View mView;

    /// <summary>
    /// True while the creation banner is on screen; Update clears it once the banner is hidden.
    /// </summary>
    private bool isShowTips;

    /// <summary>
    /// Seconds the banner stays still before its tween is reversed; it is hidden one further second
    /// later.
    /// </summary>
    private float maxTime = 2f;

    /// <summary>
    /// Seconds elapsed since the banner appeared, added up in Update.
    /// </summary>
    private float timeNum;

    private string combatEffName = "fx_ui_fight_fire";

    /// <summary>
    /// The fire effect on the guild-combat button, created on the first RefeshGuildCombat call and
    /// reused after.
    /// </summary>
    private GameObject combatEffect;

    /// <summary>
    /// Delegate for the reward icon, stored here because RefeshGuildCombat binds it only in the
    /// haveAward state.
    /// </summary>
    private UIEventListener.VoidDelegate mGetAwardDelegate;

    private Color mFontColor = new Color(0.4549019f, 0.3294118f, 0.254901975f, 1f);

    /// <summary>
    /// With maxTime 2, the banner holds for 2 seconds. For the next second, PlayReverse is called
    /// on every frame, and at 3 seconds the banner is deactivated and the flag cleared.
    /// </summary>
    protected override void Update()
    {
        if (this.isShowTips)
        {
            if (this.timeNum < this.maxTime)
            {
                this.timeNum += Time.deltaTime;
            }
            else
            {
                TweenPosition tween = this.mView.TipsGuildCreate.GetComponent<TweenPosition>();
                if (tween != null)
                {
                    tween.PlayReverse();
                }
                if (this.timeNum < this.maxTime + 1f)
                {
                    this.timeNum += Time.deltaTime;
                }
                else
                {
                    this.mView.TipsGuildCreate.SetActive(false);
                    this.isShowTips = false;
                }
            }
        }
    }

    /// <summary>
    /// If the view is missing, the error is logged and no button is wired. The banner starts only
    /// when isStartAnimation is true, and it shows the guild's name.
    /// </summary>
    public void OpenUI(Guild guild, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate adminiLobbyDelegate, UIEventListener.VoidDelegate chatDelegate, UIEventListener.VoidDelegate guildTaskDelegate, UIEventListener.VoidDelegate donateDelegate, UIEventListener.VoidDelegate shopDelegate, UIEventListener.VoidDelegate championshipDelegate, UIEventListener.VoidDelegate heirloomDelegate, UIEventListener.VoidDelegate getAwardDelegate, bool isStartAnimation)
    {
        base.OpenUI();
        this.mView = base.GetComponent<UI_GuildHall_View>();
        if (this.mView == null)
        {
            LogListener.LogError("GetComponent<UI_GuildHall_View>()失败！");
            return;
        }
        this.mGetAwardDelegate = getAwardDelegate;
        UIEventListener.Get(this.mView.Quit).onClick = quitDelegate;
        UIEventListener.Get(this.mView.TaskBtn).onClick = guildTaskDelegate;
        UIEventListener.Get(this.mView.DonateBtn).onClick = donateDelegate;
        UIEventListener.Get(this.mView.HRBtn).onClick = adminiLobbyDelegate;
        UIEventListener.Get(this.mView.ShopBtn).onClick = shopDelegate;
        UIEventListener.Get(this.mView.ChampionshipBtn).onClick = championshipDelegate;
        UIEventListener.Get(this.mView.HeirloomBtn).onClick = heirloomDelegate;
        UIEventListener.Get(this.mView.GuildChatBtn).onClick = chatDelegate;
        this.mView.GuildName.text = guild.Name;
        this.mView.GuildLv.text = LTLocalization.Get(920000007, new object[]
        {
            guild.Level
        });
        if (isStartAnimation)
        {
            this.isShowTips = isStartAnimation;
            this.mView.TipsGuildName.text = guild.Name;
            this.mView.TipsGuildCreate.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the eight delegates wired in OpenUI, then lets the base class close the view.
    /// </summary>
    public void CloseUI()
    {
        UIEventListener.Get(this.mView.Quit).onClick = null;
        UIEventListener.Get(this.mView.TaskBtn).onClick = null;
        UIEventListener.Get(this.mView.DonateBtn).onClick = null;
        UIEventListener.Get(this.mView.HRBtn).onClick = null;
        UIEventListener.Get(this.mView.ShopBtn).onClick = null;
        UIEventListener.Get(this.mView.ChampionshipBtn).onClick = null;
        UIEventListener.Get(this.mView.HeirloomBtn).onClick = null;
        UIEventListener.Get(this.mView.GuildChatBtn).onClick = null;
        base.ClosedUI(0f);
    }

    /// <summary>
    /// An empty chat blanks the label. Otherwise the localized template for the chat type is first
    /// filled with an empty string to get its bare prefix. If curChat already contains that prefix
    /// it is shown unchanged; if not, the simplified content is put into the template. Chat types
    /// without a branch leave text empty, which blanks the label.
    /// </summary>
    public void UpdateLastChatTips(string curChat, UI_GuildChat_Logic.ChatType chatType)
    {
        if (curChat == string.Empty)
        {
            this.mView.GuildChat.text = curChat;
            return;
        }
        string text = string.Empty;
        if (chatType == UI_GuildChat_Logic.ChatType.HornChat)
        {
            text = LTLocalization.Get(920560008, new object[]
            {
                text
            });
            if (curChat.Contains(text))
            {
                text = curChat;
            }
            else
            {
                text = LTLocalization.Get(920560008, new object[]
                {
                    GUIBridge.SimplifyChatContent(curChat)
                });
            }
        }
        else if (chatType == UI_GuildChat_Logic.ChatType.GuildChat)
        {
            text = LTLocalization.Get(920560009, new object[]
            {
                text
            });
            if (curChat.Contains(text))
            {
                text = curChat;
            }
            else
            {
                text = LTLocalization.Get(920560009, new object[]
                {
                    GUIBridge.SimplifyChatContent(curChat)
                });
            }
        }
        else if (chatType == UI_GuildChat_Logic.ChatType.CampsiteChat)
        {
            text = LTLocalization.Get(920560011, new object[]
            {
                text
            });
            if (curChat.Contains(text))
            {
                text = curChat;
            }
            else
            {
                text = LTLocalization.Get(920560011, new object[]
                {
                    GUIBridge.SimplifyChatContent(curChat)
                });
            }
        }
        this.mView.GuildChat.text = text;
    }

    /// <summary>
    /// The remaining time is written once in HHMM form and is not refreshed by Update.
    /// </summary>
    public void OpenGuildTask(long taskendtime, UIEventListener.VoidDelegate dailyTaskDelegate)
    {
        this.mView.TaskTime.text = GUIBridge.ConvertToTimeString(taskendtime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMM);
        UIEventListener.Get(this.mView.GuildTask).onClick = dailyTaskDelegate;
        this.mView.GuildTask.SetActive(true);
    }

    /// <summary>
    /// Reads the button view from TaskBtn and logs an error if it is absent. Every optional part is
    /// hidden first, so each state turns on only what it needs.
    /// </summary>
    public void RefeshGuildCombat(UI_GuildHall_Logic.GuildApplyState mState, long time, bool isBeAttacked = false)
    {
        UI_GuildHall_ChampionBtn_View championBtn = this.mView.TaskBtn.GetComponent<UI_GuildHall_ChampionBtn_View>();
        if (championBtn == null)
        {
            LogListener.LogError("ChampionshipBtn.GetComponent<UI_GuildHall_ChampionBtn_View>()失败");
            return;
        }
        if (this.combatEffect == null)
        {
            this.combatEffect = this.CreatEffect(this.combatEffName, championBtn.transform);
        }
        if (this.combatEffect != null)
        {
            this.combatEffect.SetActive(false);
        }
        championBtn.ApplyName.gameObject.SetActive(false);
        championBtn.NextApply.gameObject.SetActive(false);
        if (championBtn.InCombatLabel != null)
        {
            championBtn.InCombatLabel.gameObject.SetActive(false);
        }
        if (championBtn.GvGAward != null)
        {
            championBtn.GvGAward.SetActive(false);
        }
        switch (mState)
        {
            // The battle is running: the fire effect shows and, when InCombatLabel exists,
            // isBeAttacked picks one of two texts for it.
            case UI_GuildHall_Logic.GuildApplyState.start:
                championBtn.BtnName.text = LTLocalization.Get(920980006);
                championBtn.BtnName.color = this.mFontColor;
                if (this.combatEffect != null)
                {
                    this.combatEffect.SetActive(true);
                }
                if (championBtn.InCombatLabel != null)
                {
                    championBtn.InCombatLabel.gameObject.SetActive(true);
                    if (isBeAttacked)
                    {
                        championBtn.InCombatLabel.text = LTLocalization.Get(920380053);
                    }
                    else
                    {
                        championBtn.InCombatLabel.text = LTLocalization.Get(920380054);
                    }
                }
                break;
            // Signing up was missed. A future time shows the wait until the next round via
            // GetNextTime; otherwise a fixed text shows, in white.
            case UI_GuildHall_Logic.GuildApplyState.miss:
                if (time > GameClient.ServerTime)
                {
                    championBtn.BtnName.text = LTLocalization.Get(920980005, new object[]
                    {
                        this.GetNextTime(time).ToString()
                    });
                }
                else
                {
                    championBtn.BtnName.text = LTLocalization.Get(920980004);
                }
                championBtn.BtnName.color = Color.white;
                championBtn.NextApply.gameObject.SetActive(true);
                break;
            // Sign-up is open: the can-apply marker shows instead of the applied one.
            case UI_GuildHall_Logic.GuildApplyState.aplly:
                championBtn.BtnName.text = LTLocalization.Get(920980001);
                championBtn.BtnName.color = this.mFontColor;
                championBtn.ApplyName.gameObject.SetActive(true);
                championBtn.ApplyName.text = LTLocalization.Get(920980003);
                championBtn.CanApply.SetActive(true);
                championBtn.Applied.SetActive(false);
                if (this.combatEffect != null)
                {
                    this.combatEffect.SetActive(true);
                }
                break;
            // Already signed up: a future time shows the wait in white, and otherwise the text is
            // in the hall's brown font colour.
            case UI_GuildHall_Logic.GuildApplyState.signup:
                if (time > GameClient.ServerTime)
                {
                    championBtn.BtnName.text = LTLocalization.Get(920980005, new object[]
                    {
                        this.GetNextTime(time).ToString()
                    });
                    championBtn.BtnName.color = Color.white;
                }
                else
                {
                    championBtn.BtnName.text = LTLocalization.Get(920980001);
                    championBtn.BtnName.color = this.mFontColor;
                }
                championBtn.ApplyName.gameObject.SetActive(true);
                championBtn.ApplyName.text = LTLocalization.Get(920980002);
                championBtn.CanApply.SetActive(false);
                championBtn.Applied.SetActive(true);
                if (this.combatEffect != null)
                {
                    this.combatEffect.SetActive(true);
                }
                break;
            // Shows the reward icon and binds the stored award delegate. inCombat and beAttacked
            // have no case, so they leave every optional part hidden and BtnName unchanged.
            case UI_GuildHall_Logic.GuildApplyState.haveAward:
                championBtn.GvGAward.SetActive(true);
                UIEventListener.Get(championBtn.GvGAward).onClick = this.mGetAwardDelegate;
                break;
        }
    }

    /// <summary>
    /// An empty or null name gives null. A created effect starts hidden, at unit scale, 60 units to
    /// the right of the parent's origin.
    /// </summary>
    private GameObject CreatEffect(string effName, Transform trans)
    {
        if (string.IsNullOrEmpty(effName))
        {
            return null;
        }
        GameObject effect = GUIBridge.Instance.CreatEffect(effName);
        if (effect != null)
        {
            effect.SetActive(false);
            effect.transform.parent = trans;
            effect.transform.localScale = Vector3.one;
            effect.transform.localPosition = Vector3.right * 60f;
        }
        return effect;
    }

    /// <summary>
    /// Returns the largest non-zero unit of the span from TUtils.DiffTime. A span of 1 day 5 hours
    /// gives the day text with 1; 2 hours 10 minutes gives the hour text with 2. Under a minute,
    /// for example 40 seconds, still gives the minute text with 1.
    /// </summary>
    private string GetNextTime(long time)
    {
        TimeSpan timeSpan = TUtils.DiffTime(time, GameClient.ServerTime);
        if (timeSpan.Days != 0)
        {
            return LTLocalization.Get(928020003, new object[]
            {
                timeSpan.Days.ToString()
            });
        }
        if (timeSpan.Hours != 0)
        {
            return LTLocalization.Get(920980035, new object[]
            {
                timeSpan.Hours.ToString()
            });
        }
        if (timeSpan.Minutes != 0)
        {
            return LTLocalization.Get(920980036, new object[]
            {
                timeSpan.Minutes.ToString()
            });
        }
        return LTLocalization.Get(920980036, new object[]
        {
            1
        });
    }

    /// <summary>
    /// Wires the gift button, shows the count as plain text and makes the entry visible.
    /// </summary>
    public void OpenGift(int giftcount, UIEventListener.VoidDelegate getGiftDelegate)
    {
        UIEventListener.Get(this.mView.GuildGift).onClick = getGiftDelegate;
        this.mView.GuildGiftCount.text = string.Empty + giftcount;
        this.mView.GuildGift.SetActive(true);
    }

    public void CloseDailyTask()
    {
        this.mView.GuildTask.SetActive(false);
    }

    public void CloseGift()
    {
        this.mView.GuildGift.SetActive(false);
    }

    /// <summary>
    /// Slides the chat line's parent in or out with its TweenPosition; nothing happens if the
    /// parent has no tween.
    /// </summary>
    public void SetLastChat(bool isShow)
    {
        GameObject chatParent = this.mView.GuildChatBtn.transform.parent.gameObject;
        TweenPosition tween = chatParent.GetComponent<TweenPosition>();
        if (tween != null)
        {
            if (isShow)
            {
                tween.PlayForward();
            }
            else
            {
                tween.PlayReverse();
            }
        }
    }

    /// <summary>
    /// States of the guild-combat button read by RefeshGuildCombat.
    /// </summary>
    public enum GuildApplyState
    {
        start,
        miss,
        aplly,
        signup,
        inCombat,
        beAttacked,
        haveAward
    }
}
