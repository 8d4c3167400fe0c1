/*
 * Runs the in-battle HUD. Callers push battle events into it, and it writes them into the widgets
 * of a UI_OnFight_View, which it fetches lazily from the same GameObject. Init picks one of three
 * enemy panels by battle type and restores the saved game speed. OpenUI wires the button handlers,
 * and ClosedUI unwires most of them and drops the card pool and status-icon table. In between, the
 * battle code drives AP slots, timer bars, damage and status pop-ups, target selection, pooled
 * skill cards and the skill banner. Persistent status icons are kept per target and re-anchored
 * over the target's head on every FixedUpdate.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using static BattleApp;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.Goods;
using static WelbeDex.Classes.DataDesc.Serialize.Hero;
using Pathfinding.ClipperLib;
using UnityEngine;

#endregion

/// <summary>
/// Most members dereference mView without a null check. Only UpdatePlayerAp, ClosedUI and
/// HideTimerUI guard it, so Init or OpenUI has to run before the rest are called.
/// </summary>
public class UI_OnFight_Logic : BaseUIView
{
    /// <summary>
    /// Chooses which enemy panel Init shows and which label UpdateEnenmyAp writes. Only the two
    /// non-PVP values restore the saved game speed.
    /// </summary>
    public enum BattleType
    {
        NormalPVEBattle,
        // 普通战斗
        ChallengeBoss,
        // 挑战Boss
        PVPBattle
        // PVP战斗
    }

    private UI_OnFight_View mView;
    private BattleType mCurBattleType;
    private GameObject mSendCardEffect;
    /// <summary>
    /// Written only for ChallengeBoss. Together with mBossTeam it identifies the boss unit, so
    /// ShowDamage refreshes the boss HP bar only when that exact unit is hit.
    /// </summary>
    private int mBossPos;
    /// <summary>
    /// Time accumulated since the AP bar marker was replayed. Update compares it with
    /// mDeactiveEffectTime while mNeedDeactiveEffect is set.
    /// </summary>
    private float mTimer;
    private float mDeactiveEffectTime;
    private bool mNeedDeactiveEffect;
    /// <summary>
    /// Trail effect under the speed buttons. OnBattleSpeedChange creates it on the first call that
    /// succeeds and reuses it afterwards.
    /// </summary>
    private GameObject SpeedBtnEff;

    private string mPUniqueSkillSprite = "chaobisha1";
    private string mMUniqueSkillSprite = "chaobisha2";
    /// <summary>
    /// The default of 1 is replaced by the boss's team index when Init runs for ChallengeBoss.
    /// </summary>
    private int mBossTeam = 1;
    private int mEffectPosY = 3;

    /// <summary>
    /// Sets up the HUD for one battle. The enemy controller supplies the name, HP, portrait and
    /// skills shown. Init ends with the view hidden through ShowUI(false).
    /// </summary>
    public void Init(Controller enenmy, BattleType battleType)
    {
        // The view is fetched lazily here and in OpenUI and UpdatePlayerAp, so any of them can be
        // the first call.
        if (mView == null)
            mView = gameObject.GetComponent<UI_OnFight_View>();
        mCurBattleType = battleType;
        switch (mCurBattleType)
        {
            case BattleType.PVPBattle:
                mView.PVPEnenmyName.text = enenmy.Sprite.Name;
                mView.PVPEnenmyApSlider.gameObject.SetActive(true);
                mView.BossHpSlider.transform.parent.gameObject.SetActive(false);
                mView.PVPEnenmyInfoParent.SetActive(true);
                // PVP hides both speed buttons and skips the speed restore below, so a PVP battle
                // keeps whatever game speed is already active.
                mView.SwichSpeed[0].transform.parent.gameObject.SetActive(false);
                mView.SwichSpeed[1].transform.parent.gameObject.SetActive(false);
                break;
            case BattleType.ChallengeBoss:
                mBossPos = enenmy.Pos;
                mBossTeam = enenmy.TeamIdx;
                // The cast makes this a float division, so 300 of 1200 HP gives 0.25 rather than
                // an integer 0.
                mView.BossHpSlider.value = (float) enenmy.Hp/enenmy.MaxHp;
                mView.BossName.text = enenmy.Sprite.Name;
                mView.BossLevel.text = LTLocalization.Get(920000007, enenmy.Sprite.Level);
                // Loads the portrait asynchronously. The callback may run after Init returns, and
                // a failed load leaves the previous texture in place.
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(
                    GUIBridge.Tex_HeadPortrait,
                    enenmy.Sprite.Icon,
                    (tex =>
                    {
                        if (tex != null)
                        {
                            mView.BossIcon.mainTexture = tex;
                        }
                    })
                    );
                GameObject temp = null;
                // Counts only the tiles actually placed, so a skill of another type is skipped
                // without leaving a gap in the row.
                int index = 0;
                for (int i = 0; i < enenmy.Sprite.SkillList.Count; i++)
                {
                    if (enenmy.Sprite.SkillList[i].Type == Skill.SkillType.Normal ||
                        enenmy.Sprite.SkillList[i].Type == Skill.SkillType.Unique ||
                        enenmy.Sprite.SkillList[i].Type == Skill.SkillType.Super)
                    {
                        temp = Instantiate(mView.BossSkillTemple) as GameObject;
                        temp.transform.SetParent(mView.BossSkillTemple.transform.parent);
                        // Tiles are laid out left to right by the grid's cellWidth. With cellWidth
                        // 80, the third placed tile sits at x = 160.
                        temp.transform.localPosition = Vector3.right*index*mView.BossSkillParent.cellWidth;
                        temp.transform.localScale = Vector3.one;
                        temp.SetActive(true);
                        temp.transform.Find("APnum").GetComponent<UILabel>().text = enenmy.Sprite.SkillList[i].Ap + "";
                        temp.transform.Find("dsc").GetComponent<UILabel>().text = enenmy.Sprite.SkillList[i].Talk;
                        // The texture reference is captured per iteration, so each async callback
                        // fills its own tile. The null check covers a tile destroyed before the
                        // load finishes.
                        UITexture uitex = temp.GetComponent<UITexture>();
                        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(
                            GUIBridge.Tex_SkillIcon,
                            enenmy.Sprite.SkillList[i].Icon,
                            (tex =>
                            {
                                if (tex != null && uitex != null)
                                {
                                    uitex.mainTexture = tex;
                                }
                            })
                            );
                        index++;
                    }
                }
                temp = null;
                // The template is hidden only after cloning. Each clone was activated individually
                // above.
                mView.BossSkillTemple.SetActive(false);
                mView.PVPEnenmyApSlider.gameObject.SetActive(false);
                mView.BossHpSlider.transform.parent.gameObject.SetActive(true);
                // Boss battles have no enemy card row, so its container is hidden.
                mView.EnemyCardTemple.transform.parent.gameObject.SetActive(false);
                break;
            case BattleType.NormalPVEBattle:
                mView.PVEEnenmyApSlider.gameObject.SetActive(false);
                mView.BossHpSlider.transform.parent.gameObject.SetActive(false);
                mView.PVEEnenmyInfoParent.SetActive(false);
                mView.PVPEnenmyInfoParent.SetActive(false);
                break;
        }
        if (mCurBattleType != BattleType.PVPBattle)
        {
            // The speed is stored per player under the key "BattleSpeed|" plus the player index.
            float speed = PlayerPrefsData.TryAndGetFloatValue("BattleSpeed|" + PlayerPrefsBridge.Instance.PlayerIdx);
            // A stored value below BattleData.DEFAULT_SPEED, such as 0, is raised to the default.
            // This keeps the battle from starting paused or slowed.
            speed = Mathf.Max(speed, BattleData.DEFAULT_SPEED);
            AppBridge.Instance.SetGameSpeed(speed);
            // OnBattleSpeedChange derives the button state from Time.timeScale, so it runs after
            // the speed has been applied.
            OnBattleSpeedChange();
            LogListener.Log("进入战斗，当前游戏速率 " + speed);
        }
        FightRound(1); //默认第一回合
        // All card templates start hidden. Cards made from them in CreatSkillCard are activated
        // explicitly.
        mView.MyNormalCardTemple.SetActive(false);
        mView.MyUniqueCardTemple.SetActive(false);
        mView.MySuperCardTemple.SetActive(false);
        mView.MyHeirloomCardTemple.SetActive(false);
        mView.EnemyCardTemple.SetActive(false);

        // The guide root is found by its GameObject name. While it exists, fleeing and both card
        // counters are hidden.
        if (GameObject.Find("NewGuideApp Root(Dynamic)"))
        {
            mView.FleeBtnListener.SetActive(false);
            mView.PVPEnenmyCardNum.gameObject.SetActive(false);
            mView.HeroCardNum.gameObject.SetActive(false);
        }

        if (mView.FlyCard != null)
            mView.FlyCard.SetActive(false);
        // A fresh send-card flash is created on each Init, parented under this HUD at its origin
        // and left inactive. Callers reach it through SendCardEffect.
        mSendCardEffect = GUIBridge.Instance.CreatEffect("Fx_ui_skill_card_send_flash");
        if (mSendCardEffect != null)
        {
            mSendCardEffect.transform.SetParent(transform);
            mSendCardEffect.transform.localScale = Vector3.one;
            mSendCardEffect.transform.localPosition = Vector3.zero;
            mSendCardEffect.SetActive(false);
        }

        // Clears the marker hide-timer so a timer pending from an earlier battle doesn't fire.
        mTimer = 0;
        mDeactiveEffectTime = 0;
        mNeedDeactiveEffect = false;

        ShowUI(false);
    }

    /// <summary>
    /// Binds the click handlers and shows the HUD. A null swichGameSpeed or autoFight argument
    /// clears any earlier handler on those buttons.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate fleeDelegate,
        UIEventListener.VoidDelegate skillTagetDelegate, UIEventListener.VoidDelegate swichGameSpeed = null,UIEventListener.VoidDelegate autoFight = null)
    {
        if (mView == null)
            mView = gameObject.GetComponent<UI_OnFight_View>();
        GUIBridge.Instance.SetCloseQuit(mView.FleeBtnListener, fleeDelegate);

        for (int i = 0; i < mView.SwichSpeed.Length; i++)
        {
            // Both speed buttons share one handler. NGUI passes the clicked GameObject to it,
            // which lets the handler tell them apart.
            UIEventListener.Get(mView.SwichSpeed[i]).onClick = swichGameSpeed;
        }

        for (int i = 0; i < mView.SkillTaget.Length; i++)
        {
            UIEventListener.Get(mView.SkillTaget[i]).onClick = skillTagetDelegate;
        }

        // The auto-fight button is optional in the view. Its sprite is refreshed to the stored
        // preference as soon as it is wired.
        if (mView.AutoFight != null)
        {
            UIEventListener.Get(mView.AutoFight).onClick =autoFight;
            OnAutoFightStateChange();
        }

        base.OpenUI();
    }

    /// <summary>
    /// Time.deltaTime is scaled by Time.timeScale. At double speed, the one-second marker delay set
    /// by UpDateTimer passes in half a real second.
    /// </summary>
    protected override void Update()
    {
        if (mNeedDeactiveEffect)
        {
            mTimer += Time.deltaTime;
            if (mTimer > mDeactiveEffectTime)
            {
                mNeedDeactiveEffect = false;
                // Hides the first child of the AP bar foreground, which UpDateTimer re-enabled.
                mView.HeroApSlider.foregroundWidget.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        base.Update();
    }

    /// <summary>
    /// Unbinds the flee, speed and target handlers before hiding.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        if (mView != null)
        {
            UIEventListener.Get(mView.FleeBtnListener).onClick = null;
            for (int i = 0; i < mView.SwichSpeed.Length; i++)
            {
                UIEventListener.Get(mView.SwichSpeed[i]).onClick = null;
            }

            for (int i = 0; i < mView.SkillTaget.Length; i++)
            {
                UIEventListener.Get(mView.SkillTaget[i]).onClick = null;
            }
        }

        gameObject.SetActive(false);
        // Drops the pool and icon table. Pooled cards stay as inactive children of this
        // GameObject. CreatSkillCard, OnDestroySkillCard and ShowSpecialEffect recreate the
        // collections on next use.
        SkillCardPool = null;
        IconTipDic = null;
        // The delay parameter is not forwarded. The base always receives 1.
        base.ClosedUI(1);
    }

    /// <summary>
    /// Redraws every AP slot. For each slot index i, i &lt; curAP gives a full slot, curAP &lt;= i
    /// &lt; maxAP an empty unlocked slot, and i &gt;= maxAP a locked slot. With 8 slots, maxAP 5
    /// and curAP 3, slots 0-2 are full, 3-4 empty and 5-7 locked.
    /// </summary>
    public void UpdatePlayerAp(int maxAP, int curAP)
    {
        if (mView == null)
        {
            mView = gameObject.GetComponent<UI_OnFight_View>();
            // Returns silently when the view component is missing, so this is safe to call before
            // Init.
            if (mView == null)
                return;
        }

        for (int i = 0; i < mView.HeroApDian.Length; i++)
        {
            if (i < maxAP)
            {
                //显示AP框
                mView.HeroApDian[i].spriteName = "fei1";
                if (i < curAP)
                {
                    //显示AP值
                    mView.HeroApDian[i].fillAmount = 1;
                }
                else
                {
                    mView.HeroApDian[i].fillAmount = 0;
                }
            }
            else
            {
                //隐藏AP框
                mView.HeroApDian[i].spriteName = "suo3";
                mView.HeroApDian[i].fillAmount = 1;
            }
            // Switching sprites can change the native size, so each slot is resized to its sprite.
            mView.HeroApDian[i].MakePixelPerfect();
        }
        // Writes the same current/max pair into a localized label.
        mView.HeroApNum.text = LTLocalization.Get(920710002, curAP, maxAP);
    }

    /// <summary>
    /// A null or empty buff list does nothing. Otherwise the buffs are built under the view's
    /// special parent.
    /// </summary>
    public void ActiveEndlessBattleRule(int[] buffs)
    {
        if (buffs != null)
        {
            if (buffs.Length > 0)
            {
                GUIBridge.Instance.CreateSpecialBuff(buffs, mView.SpecialParent.transform, 1);
            }
        }
    }

    /// <summary>
    /// Redraws all slots, then shows the slot at index curAP, the one currently charging, with a
    /// partial fill. With maxAp 5, curAP 2 and value 0.4, slots 0-1 are full and slot 2 is 40%
    /// filled. curAP must be below HeroApDian.Length.
    /// </summary>
    public void UpdatePlayerApValue(int maxAp, int curAP, float value)
    {
        UpdatePlayerAp(maxAp, curAP);
        mView.HeroApDian[curAP].spriteName = "fei1";
        mView.HeroApDian[curAP].MakePixelPerfect();
        mView.HeroApDian[curAP].fillAmount = value;

        // A value of 1 or more marks the slot as just filled. A point effect plays on it and is
        // destroyed after 2 seconds.
        if (value >= 1)
        {
            GameObject obj = GUIBridge.Instance.CreatEffect("Fx_ui_skill_point");
            if (obj != null)
            {
                obj.transform.SetParent(mView.HeroApDian[curAP].transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                Destroy(obj, 2);
            }
        }
    }

    /// <summary>
    /// The unlock animation spans several frames, so it runs as a coroutine on this component.
    /// </summary>
    public void FreeApLock(int maxAp)
    {
        StartCoroutine(_FreeAPLock(maxAp));
    }

    //解锁AP
    private IEnumerator _FreeAPLock(int maxAp)
    {
        // At or above BattleData.MAX_AP there is no slot left to unlock. The coroutine waits one
        // frame and ends.
        if (maxAp >= BattleData.MAX_AP)
        {
            yield return null;
            yield break;
        }

        // maxAp is the new slot count, so the newly unlocked slot is at index maxAp - 1. For
        // example, 4 gives slot 3. A value of 0 stays 0.
        if (maxAp > 0)
            maxAp--;
        // PunchPosition moves the slot, so its local position is saved here and restored once the
        // animation ends.
        Vector3 v3 = mView.HeroApDian[maxAp].transform.localPosition;
        //抖动动画
        iTween.PunchPosition(mView.HeroApDian[maxAp].gameObject, iTween.Hash
            (
                "islocal", true,
                "amount", Vector3.right*0.03f,
                "time", 0.5f
            ));
        // Waits out the 0.5-second shake before the unlock effect. The effect is kept for a
        // further second when it could be created.
        yield return new WaitForSeconds(0.5f);
        GameObject obj = GUIBridge.Instance.CreatEffect("Fx_ui_openlock");
        if (obj != null)
        {
            obj.transform.SetParent(mView.HeroApDian[maxAp].transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            yield return new WaitForSeconds(1);
            Destroy(obj);
            obj = null;
        }
        // After the delays, the slot is reset to its saved position and drawn as an unlocked,
        // empty slot.
        if (mView.HeroApDian[maxAp] != null)
        {
            mView.HeroApDian[maxAp].transform.localPosition = v3;
            mView.HeroApDian[maxAp].spriteName = "fei1";
            mView.HeroApDian[maxAp].fillAmount = 0;
        }
    }

    /// <summary>
    /// Slots below maxAp are left unchanged. Their fill comes from UpdatePlayerAp. When maxAp is at
    /// or beyond the slot count, nothing changes.
    /// </summary>
    public void LockAp(int maxAp)
    {
        if (maxAp < mView.HeroApDian.Length)
        {
            // Locking starts at index maxAp, so only slots at or above maxAp are locked.
            for (int i = maxAp; i < mView.HeroApDian.Length; i++)
            {
                mView.HeroApDian[i].spriteName = "suo3";
                mView.HeroApDian[i].fillAmount = 1;
            }
        }
    }

    /// <summary>
    /// Writes the enemy AP pair into the label that belongs to the current battle type, with the
    /// same text format as the hero label.
    /// </summary>
    public void UpdateEnenmyAp(int maxAP, int curAP)
    {
        switch (mCurBattleType)
        {
            case BattleType.ChallengeBoss:
                mView.BossApCur.text = LTLocalization.Get(920710002, curAP, maxAP);
                break;
            case BattleType.PVPBattle:
                mView.PVPEnenmyApNum.text = LTLocalization.Get(920710002, curAP, maxAP);
                break;
            case BattleType.NormalPVEBattle:
                mView.PVEEnenmyApNum.text = LTLocalization.Get(920710002, curAP, maxAP);
                break;
        }
    }

    /// <summary>
    /// apTime and mpTime are charge fractions. Each is scaled by 0.95 before it reaches the
    /// sliders, so apTime 0.5 shows 0.475 and a full charge shows 0.95.
    /// </summary>
    public void UpDateTimer(float apTime, float mpTime)
    {
        float uiOffset = 0.950f;
        mView.PVPEnenmyApSlider.value = uiOffset*mpTime;
        mView.PVEEnenmyApSlider.value = uiOffset*mpTime;
        // The boss AP slider is optional in the view, unlike the PVP and PVE sliders.
        if (mView.BossApSlider != null)
        {
            mView.BossApSlider.value = uiOffset*mpTime;
        }
        mView.HeroApSlider.value = uiOffset*apTime;
        // A full hero charge replays the marker on the AP bar.
        if (apTime >= 1)
        {
            //调整等级条上面的标记
            if (mView.HeroApSlider.foregroundWidget.transform.childCount > 0)
            {
                // Turning the child off and on restarts its effect. The flags below make Update
                // hide it one scaled second later.
                mView.HeroApSlider.foregroundWidget.transform.GetChild(0).gameObject.SetActive(false);
                mView.HeroApSlider.foregroundWidget.transform.GetChild(0).gameObject.SetActive(true);
                mNeedDeactiveEffect = true;
                mDeactiveEffectTime = 1f;
                mTimer = 0;
            }
            else
            {
                // On the first full charge, the effect is spawned under the foreground. It then
                // becomes child 0, so later charges take the restart path above. This first spawn
                // is not put on the hide timer.
                GameObject obj = GUIBridge.Instance.CreatEffect("Fx_ui_skill_card_send_bar");
                if (obj != null)
                {
                    obj.SetActive(false);
                    obj.transform.SetParent(mView.HeroApSlider.foregroundWidget.transform);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    obj.SetActive(true);
                }
            }
        }
    }

    //设置技能目标
    public void SetSkillTarget(int team, Skill skill, ArrayList<Controller> beAttactList, SkillState skillstate,
        Controller[,] herosList, bool isOpposite)
    {
        // Fills the three target slots for the chosen skill. Each slot gets portrait, HP, death
        // and agony markers, highlight frame and effect icon. Every entry read from herosList must
        // be non-null, and SkillTaget can't be longer than BattleData.MAX_QUEUE_NUMBER.
        Controller[] targetsObj = new Controller[BattleData.MAX_QUEUE_NUMBER];

        // On the opposite side, slots 1 and 2 swap their units. The index mapping in the inner
        // loop below applies the same swap.
        if (isOpposite)
        {
            targetsObj[0] = herosList[team, 0];
            targetsObj[1] = herosList[team, 2];
            targetsObj[2] = herosList[team, 1];
        }
        else
        {
            targetsObj[0] = herosList[team, 0];
            targetsObj[1] = herosList[team, 1];
            targetsObj[2] = herosList[team, 2];
        }

        // All frames and effect icons are shown first. The per-slot branches below then hide the
        // ones that don't apply.
        for (int i = 0; i < mView.TargetSlecet.Length; i++)
        {
            mView.TargetSlecet[i].gameObject.SetActive(true);
            mView.SkilType[i].gameObject.SetActive(true);
        }
        mView.SelectedSkillCardTips.SetActive(true);
        mView.SelectedSkillCardDsc.text = skill.Description;

        // Records whether the current slot matched a unit in beAttactList. The non-all-target
        // branch reads it and clears it again.
        bool flag = false;
        //标记是否有主选中
        for (int i = 0; i < mView.SkillTaget.Length; i++)
        {
            mView.SkillTaget[i].SetActive(true);
            // Re-enables clicking, since an earlier call may have disabled this slot's collider.
            mView.SkillTaget[i].GetComponent<BoxCollider>().enabled = true;
            // An empty position hides only this slot. The other slots are still processed.
            if (targetsObj[i].Sprite == null)
            {
                HideSkillTaget(i);
            }
            else
            {
                // Player portraits are replaced by a fixed icon. The change is written back to the
                // unit's sprite data, so later reads see the new icon.
                if (targetsObj[i].Sprite.Icon.Contains("Player"))
                {
                    targetsObj[i].Sprite.Icon = "tx0001";
                }
                // The loop variable is copied so each async portrait load fills its own slot.
                int targetIdx = i;
                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(
                    GUIBridge.Tex_HeadPortrait,
                    targetsObj[i].Sprite.Icon,
                    (tex =>
                    {
                        if (tex != null)
                        {
                            mView.TargetIcon[targetIdx].mainTexture = tex;
                        }
                    })
                    );

                float hpSlider = (float) targetsObj[i].Hp/targetsObj[i].MaxHp;

                mView.TargetHp[i].value = hpSlider;
                // The agony marker shows only for a unit in agony that still has HP. A dead unit
                // shows the death marker instead.
                mView.LackHp[i].SetActive(targetsObj[i].IsAgony && hpSlider > 0);
                mView.TargetDead[i].SetActive(hpSlider <= 0);

                Collider collider = mView.TargetDead[i].GetComponent<Collider>();
                if (collider != null)
                {
                    // The death marker's collider stays enabled for every effect except the two
                    // SkillImmuneBeDmg effects.
                    if (skill.DamageEffect != SkillState.SpecialEffect.SkillImmuneBeDmgDown &&
                        skill.DamageEffect != SkillState.SpecialEffect.SkillImmuneBeDmgUp)
                    {
                        collider.enabled = true;
                    }
                    else
                    {
                        collider.enabled = false;
                    }
                }

                for (int j = 0; j < beAttactList.Count; j++)
                {
                    // On the opposite side, a unit at Pos 1 maps to slot 2 and Pos 2 to slot 1 (3
                    // - Pos). Pos 0 stays in slot 0, matching the swap above.
                    var index = isOpposite && beAttactList[j].Pos != 0
                        ? 3 - beAttactList[j].Pos
                        : beAttactList[j].Pos;
                    // A matched slot gets a taunt label when the unit taunts, the effect icon for
                    // this skill, and full colour. The inner loop stops at the first match.
                    if (i == index)
                    {
                        //是否有主选中状态
                        mView.TargetState[i].text = beAttactList[j].IsTaunt ? LTLocalization.Get(920710003) : string.Empty;
                        mView.TargetSlecet[i].gameObject.SetActive(true);
                        // SetSkillState also recolours the frames of every slot, because
                        // SetSelectColor walks all of TargetSlecet.
                        mView.SkilType[i].spriteName = SetSkillState(skill.DamageEffect, skillstate);
                        mView.SkilType[i].MakePixelPerfect();
                        mView.TargetIcon[i].color = Color.white;
                        flag = true;
                        break;
                    }
                }

                // A skill hitting all units keeps every frame shown. Slot 1 moves 100 to the right
                // and slot 2 100 to the left. Each slot loses some of its four corner sprites:
                // slot 1 corners 2 and 3, slot 2 corners 0 and 1, and slot 0 all four.
                if (skill.FirstDamageSkillState.OType == SkillState.ObjectiveType.AllObj)
                {
                    mView.TargetSlecet[i].gameObject.SetActive(true);
                    if (i == 1)
                    {
                        mView.SkillTaget[i].transform.localPosition = Vector3.right*100;
                        mView.TargetSlecet[i].transform.GetChild(2).GetComponent<UISprite>().enabled = false;
                        mView.TargetSlecet[i].transform.GetChild(3).GetComponent<UISprite>().enabled = false;
                    }
                    else if (i == 2)
                    {
                        mView.SkillTaget[i].transform.localPosition = Vector3.left*100;
                        mView.TargetSlecet[i].transform.GetChild(0).GetComponent<UISprite>().enabled = false;
                        mView.TargetSlecet[i].transform.GetChild(1).GetComponent<UISprite>().enabled = false;
                    }
                    else
                    {
                        mView.TargetSlecet[i].transform.GetChild(0).GetComponent<UISprite>().enabled = false;
                        mView.TargetSlecet[i].transform.GetChild(1).GetComponent<UISprite>().enabled = false;
                        mView.TargetSlecet[i].transform.GetChild(2).GetComponent<UISprite>().enabled = false;
                        mView.TargetSlecet[i].transform.GetChild(3).GetComponent<UISprite>().enabled = false;
                    }

                    // In all-target mode, a dead unit loses its effect icon and state text, and
                    // its death marker stops taking clicks. This needs a BoxCollider on that
                    // marker.
                    if (targetsObj[i].Hp <= 0)
                    {
                        mView.SkilType[i].gameObject.SetActive(false);
                        mView.TargetState[i].text = string.Empty;
                        mView.TargetDead[i].GetComponent<BoxCollider>().enabled = false;
                    }
                }
                else
                {
                    // Single-target mode restores the centred position and all four corners,
                    // undoing any earlier all-target layout.
                    mView.SkillTaget[i].transform.localPosition = Vector3.zero;
                    mView.TargetSlecet[i].transform.GetChild(0).GetComponent<UISprite>().enabled = true;
                    mView.TargetSlecet[i].transform.GetChild(1).GetComponent<UISprite>().enabled = true;
                    mView.TargetSlecet[i].transform.GetChild(2).GetComponent<UISprite>().enabled = true;
                    mView.TargetSlecet[i].transform.GetChild(3).GetComponent<UISprite>().enabled = true;

                    // A matched slot keeps its highlight. The flag is cleared so the next slot
                    // starts unmatched.
                    if (flag)
                    {
                        flag = false;
                        continue;
                    }
                    // An unmatched slot is greyed out and stops taking clicks.
                    mView.TargetState[i].text = string.Empty;
                    mView.TargetSlecet[i].gameObject.SetActive(false);
                    mView.SkilType[i].gameObject.SetActive(false);
                    mView.SkillTaget[i].GetComponent<BoxCollider>().enabled = false;
                    mView.TargetIcon[i].color = Color.grey;
                }
            }
        }
    }

    /// <summary>
    /// Maps a skill effect to the sprite name for its slot icon and, as a side effect, sets the
    /// frame colour of all target slots. Yellow is used for silence, blunt and stun, blue for charm
    /// and attribute changes, green for buffs and healing, red for damage, debuffs and dispel.
    /// </summary>
    private string SetSkillState(SkillState.SpecialEffect state, SkillState skillstate)
    {
        string sprite = "gongji2";
        switch (state)
        {
			case SkillState.SpecialEffect.ImmuneDebufAttack:  //免疫debuff
				sprite = "buff-chenmo1";
				SetSelectColor(SelectionColor.Yellow);
				break;
			case SkillState.SpecialEffect.Blowup:  //变钝
				sprite = "buff-biangu1";
				SetSelectColor(SelectionColor.Yellow);
				break;

            case SkillState.SpecialEffect.Stun: //眩晕
                sprite = "buff-yunxuan1";
                SetSelectColor(SelectionColor.Yellow);
                break;
            case SkillState.SpecialEffect.Matter: //魅惑
                sprite = "buff-chaofeng1";
                SetSelectColor(SelectionColor.Blue);
                break;
			case SkillState.SpecialEffect.All_Attr: //变更属性
                // With neither coefficient above 0, the sprite keeps its initial "gongji2" value
                // while the colour still becomes blue.
                if (skillstate.PhysicalCoefficient > 0)
                {
                    sprite = "buff-wufang1";
                }
                else if (skillstate.MagicCoefficient > 0)
                {
                    sprite = "buff-mofang1";
                }
                SetSelectColor(SelectionColor.Blue);
                break;

            case SkillState.SpecialEffect.AddHP: //持续加血
                sprite = "buff-chixujiaxue1";
                SetSelectColor(SelectionColor.Green);
                break;

            case SkillState.SpecialEffect.PersistentPropUp:
            case SkillState.SpecialEffect.TARGET_ATTR_BUFF:
            case SkillState.SpecialEffect.TEAM_ATTR_BUFF:
                //攻击属性
                if (skillstate.PhysicalCoefficient > 0)
                {
                    sprite = "buff-wugongshangsheng1";
                }
                else if (skillstate.MagicCoefficient > 0)
                {
                    sprite = "buff-mogongshangsheng1";
                }
                SetSelectColor(SelectionColor.Green);
                break;
            case SkillState.SpecialEffect.AddMagic:
                sprite = "buff-jinghua1";
                SetSelectColor(SelectionColor.Green);
                break;
            case SkillState.SpecialEffect.RecoverHP:
                sprite = "zhiliao7";
                SetSelectColor(SelectionColor.Green);
                break;
            case SkillState.SpecialEffect.SkillImmuneBeDmgDown:
            case SkillState.SpecialEffect.SkillImmuneBeDmgUp:
                sprite = "buff-chixujiaxue1";
                SetSelectColor(SelectionColor.Green);
                break;
            case SkillState.SpecialEffect.PersistentDmg: //中毒
                sprite = "buff-zhongdu1";
                SetSelectColor(SelectionColor.Red);
                break;
            case SkillState.SpecialEffect.ATTACK_ATTR_DEBUFF:
            case SkillState.SpecialEffect.TARGET_ATTR_DEBUFF:
            case SkillState.SpecialEffect.TEAM_ATTR_DEBUFF:
                //攻击属性
                if (skillstate.PhysicalCoefficient < 0)
                {
                    sprite = "buff-wugongxiajiang1";
                }
                else if (skillstate.MagicCoefficient < 0)
                {
                    sprite = "buff-mogongxiajiang1";
                }
                SetSelectColor(SelectionColor.Red);
                break;
            case SkillState.SpecialEffect.Dispel:
                sprite = "buff-qusan1";
                SetSelectColor(SelectionColor.Red);
                break;
            default:
                // Any effect without its own case falls back to the plain attack icon in red and
                // logs the missing mapping.
                sprite = "gongji2";
                SetSelectColor(SelectionColor.Red);
                LogListener.Log("没有技能类型" + state + "对应的图标");
                break;
        }
        return sprite;
    }

    /// <summary>
    /// Key -1 hides every slot and the skill description tip. Any other key hides just that slot
    /// and leaves the tip visible.
    /// </summary>
    public void HideSkillTaget(int key = -1)
    {
        if (key == -1)
        {
            mView.SelectedSkillCardTips.SetActive(false);
            for (int i = 0; i < mView.SkillTaget.Length; i++)
            {
                mView.SkillTaget[i].SetActive(false);
            }
        }
        else
        {
            mView.SkillTaget[key].SetActive(false);
        }
    }

    private enum SelectionColor
    {
        Red,
        Green,
        Blue,
		Yellow
    }

    /// <summary>
    /// Sets one frame sprite on all four corner children of every target frame, so each frame needs
    /// at least four children. The initial value matches the Yellow case.
    /// </summary>
    private void SetSelectColor(SelectionColor color)
    {
        string sprite = "mubiao2";
        switch (color)
        {
            case SelectionColor.Red:
                sprite = "mubiao3";
                break;
            case SelectionColor.Green:
                sprite = "mubiao5";
                break;
            case SelectionColor.Blue:
                sprite = "mubiao4";
                break;
            case SelectionColor.Yellow:
                sprite = "mubiao2";
                break;
        }
        for (int i = 0; i < mView.TargetSlecet.Length; i++)
        {
            mView.TargetSlecet[i].transform.GetChild(0).GetComponent<UISprite>().spriteName = sprite;
            mView.TargetSlecet[i].transform.GetChild(1).GetComponent<UISprite>().spriteName = sprite;
            mView.TargetSlecet[i].transform.GetChild(2).GetComponent<UISprite>().spriteName = sprite;
            mView.TargetSlecet[i].transform.GetChild(3).GetComponent<UISprite>().spriteName = sprite;
        }
    }

    /// <summary>
    /// Idle hero skill cards, keyed by skill type. OnDestroySkillCard fills it and CreatSkillCard
    /// empties it. ClosedUI sets it to null, so both methods recreate it on demand.
    /// </summary>
    private Dictionary<Skill.SkillType, List<GameObject>> SkillCardPool;


    //创建技能卡
    public GameObject CreatSkillCard(Controller hero, SkillCard skillCard)
    {
        // Returns an active card for the skill, reusing an idle card of the same type when one
        // exists. A null hero means an heirloom card, which is always newly created.
        if (SkillCardPool == null)
            SkillCardPool = new Dictionary<Skill.SkillType, List<GameObject>>();

        GameObject skillObj = null;
        Skill skill = skillCard.Skill;
        if (hero != null)
        {
            //普通武将技能卡
            if (!SkillCardPool.ContainsKey(skill.Type))
            {
                SkillCardPool.Add(skill.Type, new List<GameObject>());
            }

            List<GameObject> idlecard = SkillCardPool[skill.Type];
            // Reuses the first idle card of this type and takes it out of the pool, so the same
            // card can't be handed out twice.
            if (idlecard != null && idlecard.Count > 0)
            {
                skillObj = idlecard[0];
                idlecard.Remove(skillObj);
            }
            else
            {
                // Only Unique, Super and Normal have templates here, so an empty pool yields a
                // card only for those three types.
                if (skill.Type == Skill.SkillType.Unique)
                {
                    //绝技
                    skillObj = Instantiate(mView.MyUniqueCardTemple) as GameObject;
                }
                else if (skill.Type == Skill.SkillType.Super)
                {
                    //禁咒
                    skillObj = Instantiate(mView.MySuperCardTemple) as GameObject;
                }
                else if (skill.Type == Skill.SkillType.Normal)
                {
                    skillObj = Instantiate(mView.MyNormalCardTemple) as GameObject;
                }
            }
            // The "Hero_" and "Heirloom_" name prefixes matter. OnDestroySkillCard destroys any
            // card whose name contains "Heirloom" and pools the rest.
            skillObj.name = "Hero_" + skill.Idx;
        }
        else
        {
            //家传武将技能卡
            skillObj = Instantiate(mView.MyHeirloomCardTemple) as GameObject;
            skillObj.name = "Heirloom_" + skill.Idx;
        }

        // Every card is placed 800 units right of its parent's origin, under the normal card
        // template's parent. Rotation and scale are reset because a pooled card may still carry
        // values from its last use.
        skillObj.transform.SetParent(mView.MyNormalCardTemple.transform.parent);
        skillObj.transform.localScale = Vector3.one;
        skillObj.transform.localEulerAngles = Vector3.zero;
        skillObj.transform.localPosition = Vector3.zero +
                                           Vector3.right*800;
        UI_HeroDetail_SkillElement skillElement = skillObj.GetComponent<UI_HeroDetail_SkillElement>();
        if (skillElement != null)
        {
            // Heirloom cards show the skill's own icon. Hero cards show the hero's portrait.
            string icon = (hero == null) ? skillCard.Skill.Icon : hero.Sprite.Icon;
            skillElement.SetValue(icon, skill, skillCard.Cost);
        }
        // Activation is needed for both pooled cards and fresh clones, because pooled cards were
        // deactivated and the templates are hidden.
        skillObj.SetActive(true);
        return skillObj;
    }

    /// <summary>
    /// Returns a finished hero card to SkillCardPool, or destroys an heirloom card.
    /// </summary>
    public void OnDestroySkillCard(GameObject card)
    {
        if (card.name.Contains("Heirloom"))
        {
            Destroy(card);
            return;
        }
        // Stops running tweens and removes any UIPanel on the card. It also re-enables the
        // collider and rewinds the UITweener, so a reused card starts like a fresh one.
        iTween.Stop(card);
        UIPanel panel = card.GetComponent<UIPanel>();
        if (panel != null)
        {
            Destroy(panel);
        }
        BoxCollider collider = card.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = true;
        }
        UITweener tween = card.GetComponent<UITweener>();
        if (tween != null)
        {
            tween.ResetToBeginning();
        }

        // The card is renamed, parented under this HUD and deactivated. CreatSkillCard renames and
        // repositions it on reuse.
        card.name = "UnactiveSkillCard";
        card.transform.SetParent(transform);
        card.SetActive(false);
        UI_HeroDetail_SkillElement skillElement = card.GetComponent<UI_HeroDetail_SkillElement>();
        if (skillElement != null)
        {
            // The pool key comes from the element's skilltype. CreatSkillCard reuses the card only
            // for that same type. A card without this component is deactivated but never pooled.
            skillElement.Recycle();
            if (SkillCardPool == null)
                SkillCardPool = new Dictionary<Skill.SkillType, List<GameObject>>();
            if (!SkillCardPool.ContainsKey(skillElement.skilltype))
            {
                SkillCardPool.Add(skillElement.skilltype, new List<GameObject>());
            }
            SkillCardPool[skillElement.skilltype].Add(card);
        }
    }

    /// <summary>
    /// Last offsets used for damage numbers and for status labels. They are kept apart so each kind
    /// of pop-up avoids only its own previous one.
    /// </summary>
    private Vector3 numpos = Vector3.zero;
    private Vector3 lablepos = Vector3.zero;

    //圆周坐标
    private Vector3 CircleRandom(float r, Vector3 lastpos)
    {
        // Picks a random angle in [-π, π] and returns the point at radius r, retrying until its y
        // is at least 28 away from lastpos.y. With lastpos.y = 10, a point at y = 30 is rejected
        // and y = -20 is accepted. If lastpos.y is already 28 or more from 0, the starting zero
        // vector is returned at once.
        Vector3 v3 = Vector3.zero;
        while (Mathf.Abs(lastpos.y - v3.y) < 28)
        {
            float rand = Mathf.PI*UnityEngine.Random.Range(-1f, 1);
            //随机角度弧度
            v3 = new Vector3(Mathf.Cos(rand)*r, Mathf.Sin(rand)*r, 0);
        }
        return v3;
    }

    //伤害数值飘窗
    public void ShowDamage(Controller target, int damage, int coefficient)
    {
        // Zero damage returns before any pop-up or HP bar refresh.
        if (damage == 0)
            return;

        if (target != null)
        {
            AssetsBridge.ObjectElement obj = AssetsBridge.Instance.PoolSpawn(GUIBridge.UI_PopNum,
                GUIBridge.UI_PopNum, Vector3.zero, Quaternion.identity, Vector3.one, GUIBridge.UI_Root);
            if (obj != null)
            {
                UI_PopNum_Logic popNum = obj.Assets.GetComponent<UI_PopNum_Logic>();
                // Pooled pop-ups may lack the logic component, so it is added on first use.
                if (popNum == null)
                {
                    popNum = obj.Assets.AddComponent<UI_PopNum_Logic>();
                }

                obj.Assets.name = target.name + "_popnum";
                // Storing the new offset makes the next damage number land at a different height.
                numpos = CircleRandom(popNum.Range, numpos);
                popNum.OpenUI(target.gameObject, damage, obj, numpos, coefficient);
            }
            HPSlider_Logic hpslider = target.HpSlider.GetComponent<HPSlider_Logic>();
            if (hpslider != null)
            {
                hpslider.UpdateValues(target);
            }
            // The boss HP bar updates only for the unit matching both the boss position and team
            // recorded in Init.
            if (mCurBattleType == BattleType.ChallengeBoss && mBossPos == target.Pos && target.TeamIdx == mBossTeam)
            {
                mView.BossHpSlider.value = (float) target.Hp/target.MaxHp;
            }
        }
    }

    /// <summary>
    /// Callback passed to each status pop-up. Each target with persistent status icons has a list
    /// of them in IconTipDic. The callback removes this icon from the list and removes the target
    /// once its list is empty, so FixedUpdate stops placing icons for it.
    /// </summary>
    public void Recycle(GameObject target, GameObject go)
    {
        if (IconTipDic != null && IconTipDic.ContainsKey(target))
        {
            IconTipDic[target].Remove(go);
            if (IconTipDic[target].Count <= 0)
            {
                IconTipDic.Remove(target);
            }
        }
    }

    //特殊状态描述
    //=====================图标
    private Dictionary<GameObject, List<GameObject>> IconTipDic;

    /// <summary>
    /// Shows a status pop-up on the target. Persistent shield, reflect, absorb and immunity states
    /// become icons tracked in IconTipDic. All other states, including non-persistent ones of those
    /// five kinds, float as labels at a random offset.
    /// </summary>
    public void ShowSpecialEffect(Controller target, SkillState ss, int coefficient = 0, bool isImmune = false)
    {
        if (target != null)
        {
            SkillState.SpecialEffect state = ss.SkillSpecialEffect;
            AssetsBridge.ObjectElement obj = AssetsBridge.Instance.PoolSpawn(GUIBridge.UI_PopNum,
                GUIBridge.UI_PopNum, Vector3.zero, Quaternion.identity,
                Vector3.one, GUIBridge.UI_Root);
            if (obj != null)
            {
                UI_PopNum_Logic popNum = obj.Assets.GetComponent<UI_PopNum_Logic>();
                if (popNum == null)
                {
                    popNum = obj.Assets.AddComponent<UI_PopNum_Logic>();
                }

                Vector3 v3 = Vector3.zero;
                if (state == SkillState.SpecialEffect.SelfRepel ||
                    state == SkillState.SpecialEffect.Absorb ||
                    state == SkillState.SpecialEffect.ShieldRepel ||
                    state == SkillState.SpecialEffect.ShieldAbsorb ||
                    state == SkillState.SpecialEffect.SkillImmune)
                {
                    // A persistent state is added to the target's icon list. Its offset stays
                    // zero, because FixedUpdate positions tracked icons.
                    if (ss.IsAlways)
                    {
                        obj.Assets.name = target.name + "_popicon";
                        if (IconTipDic == null)
                            IconTipDic = new Dictionary<GameObject, List<GameObject>>();

                        if (!IconTipDic.ContainsKey(target.gameObject))
                        {
                            IconTipDic.Add(target.gameObject, new List<GameObject>());
                        }

                        IconTipDic[target.gameObject].Add(obj.Assets);
                        // Lays icons right to left, 35 apart. With three icons, x is 70, 35 and 0.
                        // The next FixedUpdate replaces this spacing with its centred 40-unit
                        // layout.
                        for (int i = 0; i < IconTipDic[target.gameObject].Count; i++)
                        {
                            Vector3 pos = IconTipDic[target.gameObject][i].transform.localPosition;
                            pos.x = 35*(IconTipDic[target.gameObject].Count - i - 1);
                            IconTipDic[target.gameObject][i].transform.localPosition = pos;
                        }
                    }
                    else
                    {
                        obj.Assets.name = target.name + "_poplabel";
                        lablepos = CircleRandom(popNum.Range, lablepos);
                        v3 = lablepos;
                    }
                }
                else
                {
                    obj.Assets.name = target.name + "_poplabel";
                    lablepos = CircleRandom(popNum.Range, lablepos);
                    v3 = lablepos;
                }
                // Recycle is handed to the pop-up so it can remove its icon from IconTipDic.
                popNum.OpenUI(target.gameObject, 0, obj, v3, coefficient, ss, Recycle, isImmune);
            }
        }
    }

    /// <summary>
    /// Re-anchors every tracked status icon over its target each physics step. It iterates a copy
    /// of the keys rather than the dictionary itself.
    /// </summary>
    private void FixedUpdate()
    {
        Vector3 v3, pos;
        if (IconTipDic != null && IconTipDic.Count > 0)
        {
            GameObject kkk = null;
            Controller ccc = null;
            List<GameObject> ttt = new List<GameObject>(IconTipDic.Keys);
            for (int i = 0; i < ttt.Count; i++)
            {
                v3 = Vector3.zero;
                kkk = ttt[i];
                // Prefers the head anchor from the unit's anchor template and uses the first
                // anchor of that type.
                ccc = kkk.GetComponent<Controller>();
                if (ccc != null && ccc.Sprite != null && ccc.Sprite.AnchorTemplate != null)
                {
                    for (int j = 0; j < ccc.Sprite.AnchorTemplate.Length; j++)
                    {
                        if (ccc.Sprite.AnchorTemplate[j].AnchorType == Hero.BodyMask.ROLE_HEAD)
                        {
                            v3 = Camera.main.WorldToScreenPoint(ccc.Sprite.AnchorTemplate[j].AnchorPoint.position);
                            break;
                        }
                    }
                }
                // Falls back to the target's own position when there is no head anchor or its
                // projection came out exactly zero.
                if (v3 == Vector3.zero)
                {
                    v3 = Camera.main.WorldToScreenPoint(kkk.transform.position);
                }
                // Centres the row of icons 40 apart. Two icons give a start of -20, so they sit at
                // -20 and 20. Three give -40, so they sit at -40, 0 and 40. One gives 0.
                int offset = 40;
                int start;
                if (IconTipDic[kkk].Count%2 == 0)
                {
                    start = -(IconTipDic[kkk].Count - 1)*offset/2;
                }
                else
                {
                    start = -((IconTipDic[kkk].Count + 1)/2 - 1)*offset;
                }

                for (int j = 0; j < IconTipDic[kkk].Count; j++)
                {
                    // Each icon is first moved to the anchor's screen point seen through the UI
                    // camera. The offset is then added in local space and z is flattened to 0.
                    IconTipDic[kkk][j].transform.position = UICamera.currentCamera.ScreenToWorldPoint(v3);
                    pos = IconTipDic[kkk][j].transform.localPosition;
                    pos.x += start + offset*j;
                    pos.z = 0;
                    IconTipDic[kkk][j].transform.localPosition = pos;
                }
            }
        }
	}
    //=====================头像
    public void ShowDialogue(Controller target, string dialogue, bool isDestroyLast = false, float delayBegin = 0,
        bool isSkil = false)
    {
        // Empty or null text shows nothing and doesn't close an existing bubble.
        if (string.IsNullOrEmpty(dialogue))
        {
            return;
        }
        if (isDestroyLast)
        {
            CloseDialogue(target);
        }

        // Bubbles are found by name, using the unit's Pos only. Units of either team at the same
        // position share one name.
        Transform dia = transform.Find("Herobubble_" + target.Pos);
        UI_OnFight_BubbleView bubbleView = null;
        if (dia != null)
        {
            bubbleView = dia.GetComponent<UI_OnFight_BubbleView>();
            // While the existing bubble is still showing, the new line is dropped rather than
            // queued.
            if (!bubbleView.ShowOver)
            {
                return;
            }
        }
        GameObject obj = Instantiate(mView.HerobubblePrefab) as GameObject;
        obj.transform.SetParent(transform);
        obj.transform.localScale = Vector3.one;
        obj.name = "Herobubble_" + target.Pos;
        obj.SetActive(true);
        UI_OnFight_BubbleView uiview = obj.GetComponent<UI_OnFight_BubbleView>();
        if (uiview != null)
        {
            uiview.OpenUI(target.Sprite, dialogue, delayBegin, isSkil, target.Pos);
        }
    }

    /// <summary>
    /// Closes the bubble at the target's position immediately, if there is one. ShowDialogue calls
    /// it when isDestroyLast is set.
    /// </summary>
    private void CloseDialogue(Controller target)
    {
        Transform dia = transform.Find("Herobubble_" + target.Pos);
        if (dia != null)
        {
            UI_OnFight_BubbleView uiview = dia.GetComponent<UI_OnFight_BubbleView>();
            if (uiview != null)
            {
                uiview.ClosedUI(0);
            }
        }
    }

    //播放技能动画
    public void PlaySkillAnimation(int heroTeam, string heroIcon, string skillName, Skill.SkillType skillType)
    {
        // Team 0 is drawn as the blue side entering from the left. Every other team is drawn red,
        // from the right, with mirrored positions and alignment.
        bool isBlue = heroTeam == 0;

        Color blueLeft = new Color(0.6470588f, 0.9294118f, 1f);
        Color blueRight = new Color(0.282353f, 0.5058824f, 1f);
        Color redLeft = new Color(1f, 0.8745098f, 0.6039216f);
        Color redRight = new Color(0.6941177f, 0.282353f, 0.282353f);

        // Board texture 0 belongs to the blue side and 1 to the red side.
        mView.SkillAnimBoard.mainTexture = isBlue ? mView.SkillAnimBoards[0] : mView.SkillAnimBoards[1];
        mView.SkillAnimBoard.transform.localPosition = isBlue ? new Vector3(-575, -439, 0) : new Vector3(575, -439, 0);
        mView.SkillAnimSkillName.gradientBottom = isBlue ? blueLeft : redLeft;
        mView.SkillAnimSkillName.effectColor = isBlue ? blueRight : redRight;
        mView.SkillAnimSkillName.alignment = isBlue ? NGUIText.Alignment.Left : NGUIText.Alignment.Right;
        mView.SkillAnimHeroIcon.transform.localPosition = isBlue
            ? new Vector3(-490, -251, 0)
            : new Vector3(470, -251, 0);
        // On the blue side the hero icon is turned 180 degrees around y, which mirrors it
        // horizontally.
        mView.SkillAnimHeroIcon.transform.eulerAngles = isBlue
            ? new Vector3(0, 180, 0)
            : new Vector3(0, 0, 0);
        mView.SkillType.transform.localPosition = isBlue
            ? new Vector3(-520, -62, 0)
            : new Vector3(-75, -62, 0);

        mView.SkillType.color = isBlue ? blueRight : redRight;
        mView.SkillAnimSkillName.text = skillName;
        mView.SkillType.text = skillType == Skill.SkillType.Unique
            ? LTLocalization.Get(920710009)
            : LTLocalization.Get(920710010);
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(
            GUIBridge.Tex_Characters,
            heroIcon,
            (tex =>
            {
                if (tex != null)
                {
                    mView.SkillAnimHeroIcon.mainTexture = tex;
                }
            })
            );

        mView.SkillAnimNode.SetActive(true);
        mView.SkillAnimMask.alpha = 1f;
        GameObject eff = isBlue
            ? GUIBridge.Instance.CreatEffect("Fx_ui_skill_bar_b")
            : GUIBridge.Instance.CreatEffect("Fx_ui_skill_bar_r");
        if (eff != null)
        {
            eff.SetActive(false);
            eff.transform.parent = mView.SkillAnimNode.transform;
            eff.transform.localScale = Vector3.one;
            eff.transform.localPosition = Vector3.zero;
            eff.SetActive(true);
        }

        // Timeline: the board slides in over 0.1 s. Name and icon move in two stages, 0.1 s
        // linear, then 1.15 s ease-out starting at 0.1 s. At 1.5 s the node shrinks to zero in
        // 0.02 s.
        float totalTime = 0f;
        Vector3 boardpos = isBlue ? new Vector3(-69, -439, 0) : new Vector3(69, -439, 0);
        Hashtable bhash = new Hashtable();
        bhash.Add("position", boardpos);
        bhash.Add("islocal", true);
        bhash.Add("time", 0.1f);
        bhash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(mView.SkillAnimBoard.gameObject, bhash);

        Vector3 skillpos1 = new Vector3(298, -480, 0);
        // Both name targets are equal, so the name's second tween only holds it in place after the
        // first one.
        Vector3 skillpos2 = new Vector3(298, -480, 0);
        Hashtable shash1 = new Hashtable();
        shash1.Add("position", skillpos1);
        shash1.Add("islocal", true);
        shash1.Add("delay", totalTime);
        shash1.Add("time", 0.1f);
        shash1.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(mView.SkillAnimSkillName.gameObject, shash1);
        Hashtable shash2 = new Hashtable();
        shash2.Add("position", skillpos2);
        shash2.Add("islocal", true);
        shash2.Add("delay", totalTime + 0.1f);
        shash2.Add("time", 1.15f);
        shash2.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.MoveTo(mView.SkillAnimSkillName.gameObject, shash2);

        Vector3 iconpos1 = isBlue ? new Vector3(-210, -251, 0) : new Vector3(210, -251, 0);
        Vector3 iconpos2 = isBlue ? new Vector3(-163.3f, -251, 0) : new Vector3(163.3f, -251, 0);
        Hashtable hhash1 = new Hashtable();
        hhash1.Add("position", iconpos1);
        hhash1.Add("islocal", true);
        hhash1.Add("delay", totalTime);
        hhash1.Add("time", 0.1f);
        hhash1.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(mView.SkillAnimHeroIcon.gameObject, hhash1);
        Hashtable hhash2 = new Hashtable();
        hhash2.Add("position", iconpos2);
        hhash2.Add("islocal", true);
        hhash2.Add("delay", totalTime + 0.1f);
        hhash2.Add("time", 1.15f);
        hhash2.Add("easetype", iTween.EaseType.easeOutCirc);
        iTween.MoveTo(mView.SkillAnimHeroIcon.gameObject, hhash2);
        totalTime += 1.5f; //技能名动画时间
        Hashtable hash3 = new Hashtable();
        hash3.Add("scale", Vector3.zero);
        hash3.Add("delay", totalTime);
        hash3.Add("time", 0.02f);
        hash3.Add("easetype", iTween.EaseType.easeOutCirc);
        // iTween calls CloseSkillAnimUI by name on this GameObject when the shrink finishes, so
        // renaming that method would leave the banner hidden at zero scale.
        hash3.Add("oncomplete", "CloseSkillAnimUI");
        hash3.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(mView.SkillAnimNode, hash3);
        if (eff != null)
        {
            // The bar effect is destroyed at the 1.5 s mark, when the banner starts shrinking.
            Destroy(eff, totalTime);
            eff = null;
        }
    }

    /// <summary>
    /// Ends the banner. The node scale is restored to one because the shrink tween leaves it at
    /// zero. The portrait is cleared so the next banner doesn't show a stale face before its own
    /// texture loads.
    /// </summary>
    private void CloseSkillAnimUI()
    {
        mView.SkillAnimMask.alpha = 0f;
        mView.SkillAnimNode.SetActive(false);
        mView.SkillAnimNode.transform.localScale = Vector3.one;
        mView.SkillAnimHeroIcon.mainTexture = null;
    }

    /// <summary>
    /// Nothing happens when the view has no tip template. Each call adds a new tip object under
    /// this HUD.
    /// </summary>
    public void ShowSkillTips(string skillname, Profession profession, Controller hero)
    {
        if (mView.SkillTipsTemple == null)
            return;
        GameObject obj = Instantiate(mView.SkillTipsTemple) as GameObject;
        if (obj != null)
        {
            obj.transform.SetParent(transform);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            UI_OnFight_HeroSkillTips tips = obj.GetComponent<UI_OnFight_HeroSkillTips>();
            if (tips != null)
            {
                tips.OpenUI(skillname, profession, hero);
            }
        }
    }

    //传承技能
    public void SetHeirloomValue(int[] heirloomIdx)
    {
        // The heirloom panel is shown only if at least one slot resolved to an heirloom with a
        // view component. A null array hides the whole panel.
        bool needShow = false;
        if (heirloomIdx != null)
        {
            for (int i = 0; i < mView.Heirlooms.Length; i++)
            {
                UI_FightHeirloom_View fview = mView.Heirlooms[i].GetComponent<UI_FightHeirloom_View>();
                // A slot is used when the array reaches it and its index is positive. Extra slots,
                // and zero or negative indices, are hidden.
                if (heirloomIdx.Length > i && heirloomIdx[i] > 0)
                {
                    Heirloom heirloom = GoodsFetcher.GetGoodsCopy(heirloomIdx[i]) as Heirloom;
                    if (fview != null && heirloom != null)
                    {
                        needShow = true;
                        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(
                            GUIBridge.Tex_GoodsIcon,
                            heirloom.Icon,
                            (tex =>
                            {
                                if (tex != null)
                                {
                                    fview.Icon.mainTexture = tex;
                                }
                            })
                            );
                    }
                    // The slot is activated and reset to zero progress even when the heirloom or
                    // its view couldn't be resolved.
                    mView.Heirlooms[i].SetActive(true);
                    SetHeirloomProgress(i, 0);
                }
                else
                {
                    mView.Heirlooms[i].SetActive(false);
                }
            }
        }
        mView.HeirloomParent.SetActive(needShow);
    }

    /// <summary>
    /// The dark mask stays on until progress reaches 1, so 0.99 still reads as not ready.
    /// </summary>
    public void SetHeirloomProgress(int pos, float value)
    {
        UI_FightHeirloom_View fview = mView.Heirlooms[pos].GetComponent<UI_FightHeirloom_View>();
        if (fview != null)
        {
            fview.Slider.value = value;
            fview.BlackMask.SetActive(value < 1);
        }
    }

    public void OnBattleSpeedChange()
    {
	    // Before the unlock chapter both speed buttons stay hidden and no trail effect is created.
	    if (PlayerPrefsBridge.Instance.MainChapterIdx < GameSetting.Instance.UnlockQuickBattle)
	    {
		    mView.SwichSpeed[0].SetActive(false);
		    mView.SwichSpeed[1].SetActive(false);
		    return;
	    }

        // Any time scale of 2 or more counts as fast mode, which shows the second button instead
        // of the first.
        bool is2X = Time.timeScale >= 2;
        if (mView.SwichSpeed.Length > 1)
        {
            mView.SwichSpeed[0].SetActive(!is2X);
            mView.SwichSpeed[1].SetActive(is2X);
            // The trail is created on the first call that succeeds. If creation fails, the method
            // returns and the next call tries again.
            if (SpeedBtnEff == null)
            {
                SpeedBtnEff = GUIBridge.Instance.CreatEffect("Fx_ui_hex_trail");
                if (SpeedBtnEff == null) return;
                SpeedBtnEff.transform.SetParent(mView.SwichSpeed[0].transform.parent);
                SpeedBtnEff.transform.localScale = Vector3.one;
                SpeedBtnEff.transform.localPosition = Vector3.zero;
            }
        }
    }
	
	public void OnAutoFightStateChange()
    {
        if (mView.AutoFight != null)
        {
            // Before its unlock chapter the auto-fight button is hidden. Otherwise its sprite
            // shows whether the stored auto-fight preference is on.
            if (PlayerPrefsBridge.Instance.MainChapterIdx < GameSetting.Instance.UnlockAutoBtn)
            {
                mView.AutoFight.SetActive(false);
                return;
            }
            UISprite sprite = mView.AutoFight.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = PlayerPrefsBridge.Instance.AutoFight ? "zidongzhandou2" : "zidongzhandou1";
            }
        }
    }

    public void HideAutoFightBtn()
    {
        if (mView.AutoFight != null)
        {
            mView.AutoFight.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the whole hero AP bar container. Nothing in this class shows it again.
    /// </summary>
    public void HideTimerUI()
    {
        if (mView != null && mView.HeroApSlider != null)
        {
            mView.HeroApSlider.transform.parent.gameObject.SetActive(false);
        }
    }

    public GameObject SendCardEffect
    {
        get { return mSendCardEffect; }
    }

    public GameObject FlyCard
    {
        get { return mView.FlyCard; }
    }

    public UISlider HeroApSlider
    {
        get { return mView.HeroApSlider; }
    }

    private GameObject mUseskillEF;

    /// <summary>
    /// Created on first access, parented at this HUD's origin, then cached. If creation fails, null
    /// is returned and the next access retries.
    /// </summary>
    public GameObject UseskillEF
    {
        get
        {
            if (mUseskillEF == null)
            {
                mUseskillEF = GUIBridge.Instance.CreatEffect("Fx_ui_useskill_ui_flash");
                if (mUseskillEF != null)
                {
                    mUseskillEF.transform.SetParent(transform);
                    mUseskillEF.transform.localScale = Vector3.one;
                    mUseskillEF.transform.localPosition = Vector3.zero;
                }
            }
            return mUseskillEF;
        }
    }

    public UILabel HeroCardNum
    {
        get { return mView.HeroCardNum; }
        set { mView.HeroCardNum = value; }
    }

    public UILabel PVPEnenmyCardNum
    {
        get { return mView.PVPEnenmyCardNum; }
        set { mView.PVPEnenmyCardNum = value; }
    }

    public UILabel PVEEnenmyCardNum
    {
        get { return mView.PVEEnenmyCardNum; }
        set { mView.PVEEnenmyCardNum = value; }
    }

    public GameObject EnemyCardTemple
    {
        get { return mView.EnemyCardTemple; }
    }

    /// <summary>
    /// The localized text carries the round number. Init starts it at 1.
    /// </summary>
    public void FightRound(int round)
    {
        mView.FightRound.text = LTLocalization.Get(920710001, round);
    }

    public UILabel PVPEnenmyName
    {
        get { return mView.PVPEnenmyName; }
    }

    public BattleType CurBattleType
    {
        get { return mCurBattleType; }
    }

    /// <summary>
    /// Returns the world position of the heirloom slot, not its local one.
    /// </summary>
    public Vector3 GetHeirloomPosition(int heirloomPos)
    {
        return mView.Heirlooms[heirloomPos].transform.position;
    }

    
    /// <summary>
    /// Hides the container of the first speed button.
    /// </summary>
    public void CloseSpeedChange()
    {
        mView.SwichSpeed[0].transform.parent.gameObject.SetActive(false);
    }
}
