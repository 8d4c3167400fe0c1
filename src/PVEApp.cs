/*
 * Runs a turn-based player-versus-monster battle on top of BattleApp. InitApp builds one
 * controller per slot for each side, fills each side's card pile with skill indices and sets the
 * starting AP. The fight button (_OnFightDelegate) moves the stage from Inited to Self_Turning,
 * runs pre-combat skills, shuffles the piles and deals the opening hand. After that, Update takes
 * heroes off the shared action queue in turn and refills it each round, while FixedUpdate runs the
 * card and AP timers. Card casts go through OnCastSpell, either from the UI or from AutoFight.
 * IsGameOver's result is passed to Settlementbattle, which hands the outcome to the event or to
 * BattleOver.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;
using ElvaZoEngine.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Communication;
using UnityEngine;

public class PVEApp : BattleApp {
	/// <summary>
	/// Values are cast straight from IsGameOver's return: 0 when the player side has no survivors,
	/// 1 when the enemy side has none, and Flee only from the flee button or a failed revive.
	/// </summary>
	public enum BattleResult{
		Flee = -1,
		Fail = 0,
		Win = 1,
	}

	/// <summary>
	/// Changes how IsGameOver counts enemy survivors and how InitApp chooses the suppression
	/// comparison: against the whole player team's fighting point rather than the hero in the same
	/// slot.
	/// </summary>
	bool                mIsBoss;
	/// <summary>
	/// The event that started this battle, or null. Its Id selects the special timer and
	/// card-dealing rules, and its type decides where Settlementbattle sends the result.
	/// </summary>
	EventBehaviour      mPVEEvent;
	/// <summary>
	/// One entry of the guide table built in _OnFightDelegate: a hero index and the skill types
	/// whose cards are moved to the front of the player pile when that hero is alive.
	/// </summary>
	private class PVENewGuide{
		private int mHeroIdx;
		private List<Skill.SkillType> mSkillList;

		public PVENewGuide(int heroId,int[] skillType){
			mHeroIdx = heroId;
			mSkillList = new List<Skill.SkillType>();
			// Each int is cast directly to Skill.SkillType, so the array must hold valid enum
			// values. Repeating a value moves one more copy of that card forward.
			for(int i = 0;i < skillType.Length;i++){
				mSkillList.Add((Skill.SkillType)skillType[i]);
			}
		}

		public int HeroIdx{
			get{
				return mHeroIdx;
			}
		}

		public List<Skill.SkillType> SkillList{
			get{ 
				return mSkillList;
			}
		}
	};

    /// <summary>
    /// Set from the caller's dialog table by the public InitApp, after the battle objects are
    /// built.
    /// </summary>
    public string[,]    ChatDialogs = null;

	/// <summary>
	/// Seconds of game time per AP point. It starts as GlobalApTimer / INIT_AP and is recomputed as
	/// GlobalApTimer / current max whenever a point is gained, so a larger max AP refills faster.
	/// </summary>
	float mRecoverApTime = BattleData.GlobalApTimer/BattleData.INIT_AP;
	float mRecoverMpTime = BattleData.GlobalApTimer/BattleData.INIT_AP;
	float mRecoverHeirloomTime = BattleData.GlobalApTimer/BattleData.INIT_AP;

    protected override void Awake()
    {
        base.Awake();
    }
    public override void OnLevelLoaded(GameObject root, IPacket iPacket)
    {
        base.OnLevelLoaded(root, iPacket);
    }

    /// <summary>
    /// The server payload is ignored; a PVE battle is set up only through InitApp.
    /// </summary>
    protected override void OnServLoaded(BinaryReader ios) {}

    /// <summary>
    /// Builds the player roster from hero ids, runs the virtual InitApp, and then stores the event
    /// callbacks. The call order matters: mOnFightView is created inside the virtual InitApp, so
    /// the timer-hiding check must come after it.
    /// </summary>
    public void InitApp(Hero[] enemies,
                        EventBehaviour e,
                        bool isBoss,
                        Int32 chapterFixLevel,
                        UnityEngine.GameObject root,
                        int[] specialHaloList,
                        string[,] chatDialogs,
                        Int32[] heroIdx)
    {
        Hero[] heroes = new Hero[heroIdx.Length];
        for (Int32 i = 0; i < heroes.Length; i++)
        {
            heroes[i] = PlayerPrefsBridge.Instance.GetHeroById(heroIdx[i]);
            // In a multi-dungeon app, a slot with no saved hero is filled from the chapter's
            // LockHero table. Column 0 is the hero id and column 1 the level to set before Init.
            // For example, row i = {id, 30} gives a level-30 copy of that hero.
            if (SceneBridge.Instance.BaseApp is MultiDungeonsApp && heroes[i] == null)
            {
                // 多队伍关卡
                Chapters chapter = Chapters.ChaptersFetcher.GetChaptersCopy(PlayerPrefsBridge.Instance.MainChapterIdx);
                if (chapter != null)
                {
                    heroes[i] = Hero.HeroFetcher.GetHeroCopy(chapter.LockHero[i, 0]);
                    if (heroes[i] != null)
                    {
                        heroes[i].Level = chapter.LockHero[i, 1];
                        heroes[i].Init();
                    }
                }
            }
        }
        // The suppression coefficient comes from the event, so e must not be null here even though
        // mPVEEvent is null-checked later.
        this.InitApp(heroes, enemies, e._GetSuppressionCoeff, isBoss, root, specialHaloList, chapterFixLevel);

        this.ChatDialogs = chatDialogs;
        mExitBattleApp = e._OnReturnToDungeons;
        mPVEEvent = e;
        // Only the event with this exact Id hides the card timer, matching the check in
        // FixedUpdate that skips timed player cards for the same Id.
        if (mPVEEvent != null && mOnFightView != null && mPVEEvent.Id == 142000010) {
            mOnFightView.HideTimerUI();
        }
    }

    /// <summary>
    /// Creates MAX_QUEUE_NUMBER controllers per side, even for empty slots, so the rest of the
    /// battle can index mSpriteTeam[team, pos] without null checks. It fills both card piles, loads
    /// heirloom skills, sets AP and opens both battle UIs. Enemy slots must come after player
    /// slots, because suppression reads the already-loaded player fighting points.
    /// </summary>
    public virtual void InitApp(Hero[] heros, Hero[] enemies, float suppressionCoeff, bool isBoss, GameObject root, int[] specialHaloList = null, int chapterFixLevel = -1) {
        mGameRoot = root;
        mIsBoss = isBoss;

        //创建player 阵亡
        GameObject player_parent = new GameObject(Controller.HTeam.Player + string.Empty);
        player_parent.transform.parent = mGameRoot.transform;

        mBattleCamera = (BattleCamera)Camera.main.gameObject.AddComponent<BattleCamera>();
        mBattleCamera.mBattleRes = mGameRoot;

        SetSpecialHalo(specialHaloList);
        Int32 team = 0;
        Hero hero;
        HeroController sprite;
        Int32 playerTotalFightingPoint = 0;
        for (Int32 pos = 0; pos < BattleData.MAX_QUEUE_NUMBER; pos++) {
            sprite = new GameObject(Controller.HTeam.Player + "_" + pos).AddComponent<HeroController>();
            sprite.transform.position = BattleData.SpritePos[team, pos];
            // Team 0 keeps rotation 0 and team 1 is turned 180 degrees about Y, so the two sides
            // face each other.
            sprite.transform.rotation = Quaternion.Euler(Vector3.up * 180 * team);
            sprite.gameObject.transform.parent = player_parent.transform;

            // Init gets the app's target-selection and death callbacks, so every controller
            // reports back to _GetDamageTargetFunc and _OnHeroDie.
            sprite.Init(player_parent, this, team, pos, new GetDamageTarget(_GetDamageTargetFunc), new OnHeroDie(_OnHeroDie));
            mSpriteTeam[team, pos] = sprite;

            hero = heros[pos];
            if (hero != null) {
                sprite.LoadHero(hero, 1.0f);
                // Summed over the loaded player heroes only; the boss suppression check divides an
                // enemy's fighting point by this total.
                playerTotalFightingPoint += sprite.Sprite.OrignFightPoint;
                if (sprite.Sprite.NorlmalSkill != null && sprite.Sprite.NorlmalSkill.DamageEffect != SkillState.SpecialEffect.None) {      
                    // 装入卡池 取决与技能的积极与消极（积极：第一个技能伤害不为0，消极：第一个技能伤害为0）
                    Int32 skillIdx = sprite.Sprite.NorlmalSkill.Idx;
                    // Each qualifying skill adds its Idx to the pile SkillCardPool[k] times, where
                    // k is 0 for normal, 1 for unique and 2 for ultimate. For example, a pool of
                    // {3, 2, 1} adds six cards for one hero.
                    for (Int32 j = 0 ; j < sprite.Sprite.SkillCardPool[0] ; j++)
                    {
                        mGlobalCardPile[team].Add(skillIdx);
                    }
                }
                if (sprite.Sprite.UniqueSkill != null && sprite.Sprite.UniqueSkill.DamageEffect != SkillState.SpecialEffect.None) {   // 装入卡池 取决与技能的积极与消极
                    Int32 skillIdx = sprite.Sprite.UniqueSkill.Idx;
                    for (Int32 j = 0 ; j < sprite.Sprite.SkillCardPool[1] ; j++)
                    {
                        mGlobalCardPile[team].Add(skillIdx);
                    }
                }
                if (sprite.Sprite.UltimateSkill != null && sprite.Sprite.UltimateSkill.DamageEffect != SkillState.SpecialEffect.None) {       // 装入卡池 取决与技能的积极与消极
                    Int32 skillIdx = sprite.Sprite.UltimateSkill.Idx;
                    for (Int32 j = 0 ; j < sprite.Sprite.SkillCardPool[2] ; j++)
                    {
                        mGlobalCardPile[team].Add(skillIdx);
                    }
                }
            }
        }
        // 秘宝技能队列
        Heirloom heirloom = null;
        // Queue entries of 0 or less are empty slots, and heirlooms whose SkillIdx is 0 carry no
        // skill. Each remaining skill copy goes to team 0's heirloom list, which SendHeirloomCard
        // later takes cards from.
        for (Int32 i = 0, count = PlayerPrefsBridge.Instance.HeirloomSkillQueue.Length; i < count ; i++ )
        {
            Int32 itemIdx = PlayerPrefsBridge.Instance.HeirloomSkillQueue[i];
            if (itemIdx <= 0) {
                continue;
            }
            // The cast assumes every positive queue entry fetches a Heirloom goods record.
            heirloom = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(itemIdx);
            if (heirloom.SkillIdx == 0) {
                continue;
            }
            Skill skillCopy = Skill.SkillFetcher.GetSkillCopy(heirloom.SkillIdx);
            mHeirloomSkills[0].Add(skillCopy);
        }

        // 创建enemy 阵亡
        GameObject enemy_parent = new GameObject(Controller.HTeam.Monster + string.Empty);
        enemy_parent.transform.parent = mGameRoot.transform;

        for (Int32 pos = 0; pos < BattleData.MAX_QUEUE_NUMBER; pos++) {
            // Enemy slots past the end of the enemies array get an empty controller, as the
            // player side's empty slots do.
            team = 1;
            sprite = new GameObject(Controller.HTeam.Monster + "_" + pos).AddComponent<HeroController>();
            sprite.transform.position = BattleData.SpritePos[team, pos];
            sprite.transform.rotation = Quaternion.Euler(Vector3.up * 180 * team);
            sprite.gameObject.transform.parent = enemy_parent.transform;

            sprite.Init(player_parent, this, team, pos, new GetDamageTarget(_GetDamageTargetFunc), new OnHeroDie(_OnHeroDie));
            mSpriteTeam[team, pos] = sprite;

            // A shorter enemies array leaves the remaining enemy slots with an empty controller
            // and a fighting point of 0.
            hero = pos < enemies.Length ? enemies[pos] : null;
            Int32 fightingPoint = hero == null ? 0 : hero.FightingPoint;
            if (this is EndlessTowerApp && hero != null)
            {
                // 无限塔 重新计算属性和战力（原因：由于可能穿戴部分员工的装备，ProcessData中存储的战力为默认值，而非真实战力值）
                Hero heroTemp = Hero.HeroFetcher.GetHeroCopy(hero.Idx);
                heroTemp.Level = hero.Level;
                heroTemp.CalculatedProperties(null);
                fightingPoint = heroTemp.FightingPoint;
            }
            if (hero != null) {
                Single suppressionCoeff_Temp = 1.0f;
                if (mIsBoss) {
                    // Worked case: with a SuppressionRatio of 1.2, a boss at 3000 against a team
                    // total of 2000 gives 1.5, so the event's coefficient is passed to LoadHero
                    // instead of 1.0.
                    if (((Single)fightingPoint / playerTotalFightingPoint) > GameSetting.Instance.SuppressionRatio) {				//最终战力比值 大于 预设threshold
                            suppressionCoeff_Temp = suppressionCoeff;				//使用threshold对应的vec_suppressionCoeff值作为 属性减法系数，
                    }
                } else {
                    // Outside boss fights, each enemy is compared only with the live player in the
                    // same slot. An empty or dead opposite slot leaves the coefficient at 1.0.
                    if (mSpriteTeam[0, pos].IsAlive) {
                        Single ratio = (Single)fightingPoint / mSpriteTeam[0, pos].Sprite.OrignFightPoint;
                        if (ratio > GameSetting.Instance.SuppressionRatio) {					//最终战力比值 大于 预设threshold
                                suppressionCoeff_Temp = suppressionCoeff;				//使用threshold对应的vec_suppressionCoeff值作为 属性减法系数，
                        }
                    }
                }

                sprite.LoadHero(hero, suppressionCoeff_Temp);

                // AI-driven enemies add no cards to the monster pile; they act through their
                // AiBehaviour in MonsterAI instead.
                if (sprite.IsAI) {
                    continue;
                }
                if (sprite.Sprite.NorlmalSkill != null && sprite.Sprite.NorlmalSkill.DamageEffect == SkillState.SpecialEffect.None) {        // 装入卡池 取决与技能的积极与消极（积极：第一个技能伤害不为0，消极：第一个技能伤害为0）
                    Int32 skillIdx = sprite.Sprite.NorlmalSkill.Idx;
                    for (Int32 j = 0 ; j < sprite.Sprite.SkillCardPool[0] ; j++)
                    {
                        mGlobalCardPile[team].Add(skillIdx);
                    }
                }
                if (sprite.Sprite.UniqueSkill != null && sprite.Sprite.UniqueSkill.DamageEffect != SkillState.SpecialEffect.None) {    // 装入卡池 取决与技能的积极与消极
                    Int32 skillIdx = sprite.Sprite.UniqueSkill.Idx;
                    for (Int32 j = 0 ; j < sprite.Sprite.SkillCardPool[1] ; j++)
                    {
                        mGlobalCardPile[team].Add(skillIdx);
                    }
                }
                if (sprite.Sprite.UltimateSkill != null && sprite.Sprite.UltimateSkill.DamageEffect != SkillState.SpecialEffect.None) {        // 装入卡池 取决与技能的积极与消极
                    Int32 skillIdx = sprite.Sprite.UltimateSkill.Idx;
                    for (Int32 j = 0 ; j < sprite.Sprite.SkillCardPool[2] ; j++)
                    {
                        mGlobalCardPile[team].Add(skillIdx);
                    }
                }
            }
        }

        // Player and monster values both come from InitAPMultiplier, using the player team index
        // and the opposite one (1 - mPlayerTeam). AP starts equal to the player maximum and MP
        // equal to the monster maximum.
        PlayerMaxAp     = (Int32)(InitAPMultiplier(mPlayerTeam));
        MonsterMaxAp    = (Int32)(InitAPMultiplier(1 - mPlayerTeam));
        AP              = (Int32)(InitAPMultiplier(mPlayerTeam));
        MP              = (Int32)(InitAPMultiplier(1 - mPlayerTeam));

        // camera set
        mBattleCamera.InitBattleCamera((Controller.HTeam)mPlayerTeam);

        // Inited is the only stage from which _OnFightDelegate will start the fight.
        mStage = BattleStage.Inited;

        GameObject beforefight = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BeforeFight, GUIBridge.UI_Root);
        if(beforefight != null){
            mBeforeFightView = beforefight.AddComponent<UI_BeforeFight_Logic>();

            if (chapterFixLevel > 0){
                mBeforeFightView.ChapterFixLevel = chapterFixLevel;
            }
            // The pre-fight view gets the flee, fight, detail, swap and skill handlers, so slot
            // swaps before the fight go through _OnChangePosDelegate.
            mBeforeFightView.OpenUI(0, mSpriteTeam, Controller.HTeam.Player,
                                    _OnFleeDelegateDelegate,
                                    _OnFightDelegate,
                                    _OnDetailDelegate,
                                    _OnChangePosDelegate,
                                    _OnSkillDelegate,
                                    _OnClickDetailBack);
            mBeforeFightView.ActiveEndlessBattleRule(specialHaloList);
            mBeforeFightView.HideUI(false);
        }

        GameObject onFightRes = GUIBridge.Instance.OpenUISync(GUIBridge.UI_OnFight, GUIBridge.UI_Root);
        if (onFightRes != null) {
            mOnFightView = onFightRes.AddComponent<UI_OnFight_Logic>();
            mOnFightView.OpenUI(
                _OnFleeDelegateDelegate,
                _OnCastSpellDelegate,
                _SwichGameSpeed,
                _OnAutoFight);
            mOnFightView.ActiveEndlessBattleRule(specialHaloList);
            mOnFightView.HideUI(true);
        }
    }

    /// <summary>
    /// Drives the turn order as a small state machine. It starts the next queued hero's action,
    /// rebuilds the queue when a round ends, checks for game over after every action, and moves
    /// Over to Closed once no actor is left.
    /// </summary>
    protected override void Update() {
        // With the time scale at 0, base.Update is skipped as well, so nothing in the battle
        // advances while paused.
        if (Time.timeScale == 0)
        {   
            // 游戏暂停
            return;
        }

        base.Update();

        if (mStage == BattleStage.Self_Turning && mActorSprite == null) {
            mActorSprite = PopActionHero();
            if (mActorSprite != null) {
                // If MonsterAI starts an action, the default base skill is skipped; otherwise the
                // enemy falls back to its base skill like a player hero.
                if (mActorSprite.TeamIdx == 1 && MonsterAI()) {
                    return;
                }
                mActorSprite.OnBeginAction(mActorSprite.Sprite.BaseSkill);
                mBattleCamera.SetRoamMovement(this);
            } else {
                // An empty queue means the round is over. Live controllers are queued slot by
                // slot, alternating teams: player slot 0, enemy slot 0, player slot 1, and so on.
                // That order is the next round's turn order.
                for (Int32 pos = 0; pos < BattleData.MAX_QUEUE_NUMBER; pos++) {
                    for (Int32 team = 0; team < 2; team++) {
                        Controller sprite = mSpriteTeam[team, pos];
                        if (sprite.Hp > 0) {
                            mActionSpriteQueue.Enqueue(sprite);
                            sprite.CalculateRound();
                        }
                    }
                }
                BattleRound++;

                mOnFightView.FightRound(BattleRound);

                Int32 res = IsGameOver();
                if (res >= 0) {
                    mStage = BattleStage.Over;

                    Settlementbattle((PVEApp.BattleResult)res);
                }
            }
        } else if (mActorSprite != null && mActorSprite.State == Controller.ActionState.End) {
            mActorSprite = null;

            Int32 res = IsGameOver();
            if (res >= 0) {
                mStage = BattleStage.Over;

                Settlementbattle((PVEApp.BattleResult)res);
            } else if (!(this is PVP2PVEApp) && PlayerPrefsBridge.Instance.AutoFight) {                              //修复监控平台bug ：#952 以及悬赏沙漏功能卡牌自动释放问题
                if (mCardSkillPools[mPlayerTeam] != null && mCardSkillPools[mPlayerTeam].Count > 0) {
                    AutoFight();
                }
            }
        } else if (mStage == BattleStage.Over && mActorSprite == null) {
            mStage = BattleStage.Closed;
        }
    }

    /// <summary>
    /// Runs on the fixed time step while the fight is live. Each global card timer fills from 0 to
    /// 1 in GlobalApTimer / GlobalTimerRate seconds. For example, 10 / 1 with a 0.02 s step gives
    /// 0.002 per step, so 500 steps equal 10 s. Each time a timer fills, that side's max AP rises
    /// and a card is dealt.
    /// </summary>
    protected override void FixedUpdate() {
        if (mStage == BattleStage.Self_Turning) {
            Single interval = Time.fixedDeltaTime;

            mGlobalPlayerCardTimer += interval * BattleData.GlobalTimerRate / BattleData.GlobalApTimer;
            mGlobalMonsterCardTimer += interval * BattleData.GlobalTimerRate / BattleData.GlobalApTimer;

            mOnFightView.UpDateTimer(mGlobalPlayerCardTimer, mGlobalMonsterCardTimer);

            if (mGlobalPlayerCardTimer >= 1.0f) {
                mGlobalPlayerCardTimer = 0;

                PlayerMaxAp += BattleData.RECOVER_AP;
				// Timed player cards are skipped for the event Id also checked in InitApp; the max
				// AP still rises.
				if(mPVEEvent == null || mPVEEvent.Id != 142000010){//QTE引导战斗不受时间产卡影响（注：）
					SendPlayerCard();
				}
            }

            if (AP < PlayerMaxAp) {
                // AP recovery time is mRecoverApTime scaled by the fixed and change coefficients.
                // With 2 s per point and coefficients summing to 1, one AP is gained after 2 s of
                // game time.
                mGlobalApTimer += interval * BattleData.GlobalTimerRate / (mRecoverApTime * (mRecoverApFixedCoff + mRecoverApChangeCoff));

                mOnFightView.UpdatePlayerApValue(PlayerMaxAp, AP, mGlobalApTimer);
            }

            if (mGlobalApTimer >= 1.0f && AP < PlayerMaxAp) {
                AP += 1;

                mGlobalApTimer = 0;
                mRecoverApTime = BattleData.GlobalApTimer / PlayerMaxAp;
            }

            if (mGlobalMonsterCardTimer >= 1.0f) {
                mGlobalMonsterCardTimer = 0;

                MonsterMaxAp += BattleData.RECOVER_AP;

                // Deals the first card in the monster pile whose source controller is still alive.
                // That card is removed and created through a coroutine; cards of dead heroes stay
                // in the pile.
                if (mGlobalCardPile[1].Count > 0) {
                    Int32 skillIdx = 0;
                    Skill sourceSkill = null;
                    Controller sourceCtr = null;
                    Single time = 0.5f;
                    for (Int32 i = 0 ; i < mGlobalCardPile[1].Count ; i ++)
                    {
                        skillIdx = mGlobalCardPile[1][i];
                        sourceCtr = GetControllerBySkillIdx(1, skillIdx, ref sourceSkill);
                        if (sourceCtr != null && sourceCtr.Hp > 0) {
                            mGlobalCardPile[1].RemoveAt(i);
                            StartCoroutine(CreatEnenmyCard(sourceCtr, sourceSkill, time));
                            break;
                        }
                    }
                }
            }

            // MP is the monster side's AP and follows the same formula and recompute rule as the
            // player AP above.
            if (MP < MonsterMaxAp) {
                mGlobalMpTimer += interval * BattleData.GlobalTimerRate / (mRecoverMpTime * (mRecoverMpFixedCoff + mRecoverMpChangeCoff));
            }

            if (mGlobalMpTimer >= 1.0f && MP < MonsterMaxAp) {
                MP += 1;

                mGlobalMpTimer = 0;
                mRecoverMpTime = BattleData.GlobalApTimer / MonsterMaxAp;
            }
        }
    }

    /// <summary>
    /// Gives heirloom skills as cards on their cooldown. A skill whose CastCDTime is already past
    /// produces a card, and its next allowed time is set to now plus SkillCD seconds in
    /// milliseconds. For example, a SkillCD of 8 pushes the time 8000 ms ahead.
    /// </summary>
    private void 
    SendHeirloomCardByCD()
    {
        if (mHeirloomSkills == null || mHeirloomSkills.GetLength(0) <= 0)
        {
            return;
        }
        for (Int32 i = 0 ; i < mHeirloomSkills.Length; i++)
        {
            ArrayList<Skill> skillItems = mHeirloomSkills[i];
            for (Int32 j = 0 ; j < skillItems.Count ; j++)    
            {
                Skill skillCopy = skillItems[j];
                if (skillCopy == null) {
                    continue;
                }
                if (skillCopy.CastCDTime < TUtils.CurrentTimeMillis) {

                    skillCopy.CastCDTime = TUtils.CurrentTimeMillis + skillCopy.SkillCD * 1000L;
                    Single time = 0.5f;
                    // With five or more cards in hand, the oldest card (index 0) is destroyed
                    // first and the new card gets the longer 2 s time value.
                    if (mCardSkillPools[mPlayerTeam].Count >= 5) {
                        time = 2;
                        DestroySkillCard(0, mPlayerTeam, true);
                    }
                    OnGetNewCard(skillCopy, 0, time);

                    skillCopy.CastCDTime = skillCopy.SkillCD * 1000L + TUtils.CurrentTimeMillis;
                }
                Single ratio = (1 - (Single)(skillCopy.CastCDTime - TUtils.CurrentTimeMillis)/(skillCopy.SkillCD * 1000));
            }
        }
    }

    /// <summary>
    /// Deals every heirloom skill of the team whose precondition matches the trigger, and removes
    /// each one so it fires only once per battle. The index advances only when nothing is removed,
    /// because removal shifts the next skill into the same index.
    /// </summary>
    public void SendHeirloomCard(Int32 teamIdx, Skill.SkillPreCondition trigger) {
        if (mHeirloomSkills == null || mHeirloomSkills.Length <= 0) {
            return;
        }

        ArrayList<Skill> skill_temp = mHeirloomSkills[teamIdx];
        for (Int32 i = 0 ; i < skill_temp.Count ; )
        {
            Skill skillItem = skill_temp[i];
            if (skillItem.PreCodition == trigger) {		//未来可能扩展点：如果需要,多个基于预触发条件的秘宝技能效果，可以在这里叠加。category = 0~5
                Single time = 0.5f;
                if (mCardSkillPools[mPlayerTeam].Count >= 5) {
                    time = 2;
                    DestroySkillCard(0, mPlayerTeam, true);
                }
                OnGetNewCard(skillItem, 0, time);

                skill_temp.Remove(skillItem);

                LogListener.Log("trigger = " + trigger + " 触发秘宝技能 skill = " + skillItem.Name);
            } else {
                ++i;
            }
        }
    }

    /// <summary>
    /// Closes the before-fight view (id 0) and the after-fight view (id 1) and drops the
    /// references.
    /// </summary>
    protected override void OnDestroy(){
        base.OnDestroy();

        if(mBeforeFightView != null){
            mBeforeFightView.ClosedUI(0);
            mBeforeFightView = null;
        }
        if(mAfterFightView != null){
            mAfterFightView.ClosedUI(1);
            mAfterFightView = null;
        }
    }

    /// <summary>
    /// Prepares the scene for the fight. It switches off every lobby point under the battle scene,
    /// saves the current fog settings into OrignFog and shows the pre-fight UI. The ready callback
    /// is set here, so it fires only after this call.
    /// </summary>
    public void StartBattleProcess(GameObject battleScene = null) {
        if(battleScene != null && BattleScene == null){
            BattleScene = battleScene;
        }
        if(BattleScene != null){
            Lobby_Hide hide = BattleScene.GetComponentInChildren<Lobby_Hide>();
            if (hide != null && hide.Points != null && hide.Points.Length > 0){
                for(int i = 0; i < hide.Points.Length; i ++){
                    hide.SetPoint(i, false);
                }
            }
        }

		OrignFog = new PrefabLightmapData.FogInfo();
		OrignFog.fog = RenderSettings.fog;
		// Colour, mode and distances are copied only when fog is on; otherwise only the disabled
		// flag is saved.
		if (RenderSettings.fog) {
			OrignFog.fogColor = RenderSettings.fogColor;
			OrignFog.fogMode = RenderSettings.fogMode;
			OrignFog.fogStartDistance = RenderSettings.fogStartDistance;
			OrignFog.fogEndDistance = RenderSettings.fogEndDistance;
		}

        if (mBeforeFightView != null) {
            mBeforeFightView.ShowReadyOverCall = _ShowReadyOverCall;
            mBeforeFightView.ShowUI(false);
        }
    }

    /// <summary>
    /// Called when the pre-fight view finishes. It starts the fight automatically only when the
    /// chapter has unlocked auto fight, the auto setting is on and the app is neither PVP2PVEApp
    /// nor ChallengeApp. PVP2PVEApp also has its auto button hidden.
    /// </summary>
    private void _ShowReadyOverCall(GameObject btn) {
        if (PlayerPrefsBridge.Instance.MainChapterIdx < GameSetting.Instance.UnlockAutoBtn) {
            return;
        }
        if (!PlayerPrefsBridge.Instance.AutoFight
            || this is PVP2PVEApp
            || this is ChallengeApp)
        {
            if (this is PVP2PVEApp && mOnFightView != null)
            {
                mOnFightView.HideAutoFightBtn();
            }
        } else {
            _OnFightDelegate(null);
        }
    }

    /// <summary>
    /// Swaps the selected player hero with the slot the pressed button belongs to. The target slot
    /// is read from the parent object's name after the underscore, so a parent named "x_2" gives
    /// slot 2.
    /// </summary>
    public override void _OnChangePosDelegate(GameObject btn) {
        Int32 teamIdx = 0;
        Int32 fromPos = mSelectedSprite.Pos;
        Int32 targetPos = int.Parse(btn.transform.parent.name.Split('_')[1]);

        Controller sourceHeroSprite = mSelectedSprite;
        Controller targetHeroSprite = mSpriteTeam[teamIdx, targetPos];
        StartCoroutine(mSpriteTeam[teamIdx, fromPos].ChangePos(BattleData.SpritePos[teamIdx, targetPos], true));
        StartCoroutine(mSpriteTeam[teamIdx, targetPos].ChangePos(BattleData.SpritePos[teamIdx, fromPos], true));

        // swap
        fromPos     = fromPos ^ targetPos;
        targetPos   = targetPos ^ fromPos;
        fromPos     = fromPos ^ targetPos;

        sourceHeroSprite.Pos = fromPos;
        targetHeroSprite.Pos = targetPos;

        mSpriteTeam[teamIdx, fromPos] = sourceHeroSprite;
        mSpriteTeam[teamIdx, targetPos] = targetHeroSprite;

        mBeforeFightView.CheckFightPoint(mSpriteTeam, Controller.HTeam.Player);
    }

    /// <summary>
    /// Dequeues until a live controller appears, and returns null when the queue runs out.
    /// CalculateAction runs on every dequeued controller, including dead ones that are then
    /// dropped.
    /// </summary>
    public Controller PopActionHero() {
        Controller sprite;
        while (mActionSpriteQueue.Count > 0)
        {
            sprite = mActionSpriteQueue.Dequeue();
            sprite.CalculateAction();
            if (sprite.IsAlive){
                return sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns true only when it has started an enemy action, so Update skips the default base
    /// skill. A silenced enemy, or a behaviour with no usable skill or card, returns false.
    /// </summary>
    private bool MonsterAI()
    {
        if (mActorSprite.IsSilence)
        {
            return false;
        }
        Int32 trigger = 1;
        int bahaviourIdx = mActorSprite.AiBehaviour;
        // A positive AiBehaviour is read as a skill index and cast directly; ultimates also play
        // the skill animation. Every live player hero then gets the EnemyCastSkill trigger.
        if (bahaviourIdx > 0)
        {
            Skill skill = Skill.SkillFetcher.GetSkillCopy(bahaviourIdx);
            if (skill != null)
            {
                if (skill.Type == Skill.SkillType.Ultimate)
                {
                    mOnFightView.PlaySkillAnimation(mActorSprite.TeamIdx, mActorSprite.Sprite.Icon, skill.Name, skill.Type);
                }
                mActorSprite.OnBeginAction(skill);
                if (mStage != BattleStage.Closed)
                {
                    mBattleCamera.SetSkillMovement(mActorSprite, mPlayerTeam, skill.Type == Skill.SkillType.Unique);
                }
                for (Int32 i = 0; i < mSpriteTeam.GetLength(1); i++ )
                {
                    if (mSpriteTeam[mPlayerTeam, i].Hp > 0) {
                        mSpriteTeam[mPlayerTeam, i].OnSkillTrigger(SkillState.TriggerType.EnemyCastSkill);
                    }
                }
                return true;
            }
            return false;
        }
        else {
            // A behaviour of -1 casts the first card in pool 1 whose caster is this enemy. The
            // card is removed from the pool, and its display is destroyed through a coroutine
            // using the same index.
            if (bahaviourIdx == -1) {   // 空行为AI
                if (mCardSkillPools[trigger].Count > 0) {
                    for (int i = 0; i < mCardSkillPools[trigger].Count; i ++) {
                        BattleApp.SkillCard skillCard_Temp = mCardSkillPools[trigger][i];
                        if (skillCard_Temp.SpellCaster == mActorSprite) {
                            if (skillCard_Temp.Skill.Type == Skill.SkillType.Ultimate) {
                                mOnFightView.PlaySkillAnimation(mActorSprite.TeamIdx, mActorSprite.Sprite.Icon, skillCard_Temp.Skill.Name, skillCard_Temp.Skill.Type);
                            }
                            skillCard_Temp.SpellCaster.OnBeginAction(skillCard_Temp.Skill);
                            StartCoroutine(DestroyEnenmyCard(i, false));
                            mCardSkillPools[trigger].RemoveAt(i);
                            return true;
                        }
                    }
                }
            }
        }
        
        return false;
    }

	/// <summary>
	/// Casts the hand card at skillPos, with heroPos as the chosen target slot. The card must be
	/// valid and cost no more than mAp. A card with a caster also needs the caster able to cast and
	/// not silenced. Afterwards AP is reduced, and cast triggers are sent to every live controller.
	/// </summary>
	protected override void OnCastSpell(Int32 skillPos, Int32 heroPos) {
		SkillCard skillCard = mCardSkillPools[mPlayerTeam][skillPos];
		if (!skillCard.isValid || skillCard.Cost > mAp) {
			LogListener.LogError("使用技能失败！");			
            return;
        }
        if (skillCard.SpellCaster != null) 
        {
			if (!skillCard.SpellCaster.IsCastSpell || skillCard.SpellCaster.IsSilence) {
				return;
			}

            SkillState state_Temp = skillCard.Skill.FirstDamageSkillState;
            Controller receptor = null;
            // Only single-target skills use heroPos, taking the receptor from the team named by
            // the first damage state. Other target kinds pass null and leave target choice to the
            // caster.
            if (state_Temp.OType == SkillState.ObjectiveType.Single) {
                receptor = mSpriteTeam[(Int32)state_Temp.Team, heroPos];
            }

            // Making the caster the actor means Update waits for this action to reach End before
            // it takes the next queued hero.
            mActorSprite = skillCard.SpellCaster;
            skillCard.SpellCaster.OnBeginAction(skillCard.Skill, receptor);

            Boolean bFullscreen = (skillCard.Skill.Type == Skill.SkillType.Unique || skillCard.Skill.Type == Skill.SkillType.Ultimate);
            if (mStage != BattleStage.Closed)
            {
                mBattleCamera.SetSkillMovement(skillCard.SpellCaster, mPlayerTeam, bFullscreen);
            }
			SpecialState specialState;
			// A hiding caster loses its Hide buff when it casts.
			if (skillCard.SpellCaster.IsHiding && skillCard.SpellCaster.BuffList.TryGetValue (SkillState.SpecialEffect.Hide, out specialState)) {
				skillCard.SpellCaster.RecoverBuff (specialState);
			}
        } 
        else 
        {
            // A card with no caster, such as an heirloom card, resolves at once. Targets are
            // chosen as if player slot 0 were the source, and every damage state is applied to
            // every target as a received buff.
            ArrayList<Controller> targets = _GetDamageTargetFunc(mSpriteTeam[0, 0], skillCard.Skill.Type, skillCard.Skill.FirstDamageSkillState);
            for (Int32 i = 0 ; i < targets.Count ; i ++)
            {
                for(Int32 j = 0 ; j < skillCard.Skill.DamageSkillState.Count ; j ++)
                {
                    targets[i].OnSelfReceiveBuff(targets[i], skillCard.Skill, skillCard.Skill.DamageSkillState[j]);
                }
            }
        }
        // remove skill and card
        DestroySkillCard(skillPos, 0, false);

		Int32 casterTeam = mPlayerTeam;
		if (skillCard.SpellCaster != null) {
			casterTeam = skillCard.SpellCaster.TeamIdx;
		}

        // Cost is scaled by the caster's team multiplier, or the player team's when there is no
        // caster. For example, cost 4 with a multiplier of 0.5 removes 2 AP after the int cast.
        AP -= (Int32)(skillCard.Cost * SkillCostMultiplier(casterTeam));//根据怪物跟玩家的等级与体力加速值使玩家技能消耗加速
        mOnFightView.UpdatePlayerAp(mPlayerMaxAp, AP);

        // trigger skill effect
        for (Int32 i = 0 , len = mSpriteTeam.GetLength(0) ; i < len ; ++i) {
            for (Int32 j = 0 , len2 = mSpriteTeam.GetLength(1) ; j < len2; ++j) {
                // Triggers fire only for cards with a caster. Live heroes on the caster's side get
                // HeroCastSkill and live heroes on the other side get EnemyCastSkill.
                if (mSpriteTeam[i, j].Hp > 0 && skillCard.SpellCaster != null) {
                    if (skillCard.SpellCaster.TeamIdx == i)
                    {
                        mSpriteTeam[i, j].OnSkillTrigger(SkillState.TriggerType.HeroCastSkill);
                    }
                    else
                    {
                        mSpriteTeam[i, j].OnSkillTrigger(SkillState.TriggerType.EnemyCastSkill);
                    }
                }
            }
        }

        if (skillCard.Skill.Type == Skill.SkillType.Ultimate)
        {
            Effect effect = WelbeDex.Classes.DataDesc.Serialize.Effect.EffectFetcher.GetEffectCopy(skillCard.Skill.SceneName);
            ShowSuperSkill(effect);
        }
    }

    /// <summary>
    /// Casts at most one card: the first affordable card in hand that has a valid target.
    /// Revive-style cards whose target list is empty are passed over, and the next card is tried.
    /// </summary>
    private void AutoFight() {
        if (PlayerPrefsBridge.Instance.MainChapterIdx < GameSetting.Instance.UnlockAutoBtn) {
            return;
        }

        for (int i = 0; i < mCardSkillPools[mPlayerTeam].Count; i++) {
            if (mCardSkillPools[mPlayerTeam][i].Cost <= mAp) {

                // Casterless cards need no target, so slot 0 is passed.
                if (mCardSkillPools[mPlayerTeam][i].SpellCaster == null) {
                    OnCastSpell(i, 0);
                    break;
                } else if(mCardSkillPools[mPlayerTeam][i].SpellCaster.IsCastSpell && !mCardSkillPools[mPlayerTeam][i].SpellCaster.IsSilence) {
                    // 大天使/ 女神赐福(女神给属性加buff)
                    if (mCardSkillPools[mPlayerTeam][i].Skill.DamageEffect == SkillState.SpecialEffect.Chongsheng
                        || mCardSkillPools[mPlayerTeam][i].Skill.DamageEffect == SkillState.SpecialEffect.AllGrowth) {

                        Int32 team = mPlayerTeam;
                        // Chongsheng and AllGrowth cards aim only at non-empty player slots whose
                        // hero is dead, picked at random.
                        List<Int32> poss = new List<int>();
                        for (int j = 0 ; j < BattleData.MAX_QUEUE_NUMBER ; j ++) {   
                            if(!mSpriteTeam[team, j].IsEmpty && mSpriteTeam[team, j].Sprite.IsDie) { 
                                poss.Add(mSpriteTeam[team, j].Pos);
                            }
                        }

                        if (poss.Count > 0) {
                            // Random.Range with ints excludes the upper bound, so this always
                            // yields a valid index into poss.
                            Int32 targetPos = UnityEngine.Random.Range(0, poss.Count);
                            OnCastSpell(i, poss[targetPos]);
                            break;
                        }
                    } else
                    { 
                        List<Int32> poss = new List<int>();
                        Int32 team = 1 - mPlayerTeam;
                        // Other cards target the player side when the first damage state targets
                        // Ours, and the enemy side otherwise.
                        if (mCardSkillPools[mPlayerTeam][i].Skill.FirstDamageSkillState.Team == SkillState.ObjectiveTeam.Ours) {
                            team = mPlayerTeam;
                        }
                        
                        for (int j = 0 ; j < BattleData.MAX_QUEUE_NUMBER ; j ++) {
                            if(!mSpriteTeam[team, j].IsEmpty && !mSpriteTeam[team, j].Sprite.IsDie) {
                                // A taunting live target is cast on at once and ends the search,
                                // overriding the random pick.
                                if (mSpriteTeam[team, j].IsTaunt) {
                                    OnCastSpell(i, mSpriteTeam[team, j].Pos);
                                    return;
                                }
                                poss.Add(mSpriteTeam[team, j].Pos);
                            }
                        }

                        if (poss.Count > 0) {
                            Int32 targetPos = UnityEngine.Random.Range(0, poss.Count);
                            OnCastSpell(i, poss[targetPos]);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flips the saved auto-fight setting, only once the chapter has unlocked the auto button, and
    /// tells the fight view so the button state matches.
    /// </summary>
    private void _OnAutoFight(GameObject btn) {
        if (PlayerPrefsBridge.Instance.MainChapterIdx < GameSetting.Instance.UnlockAutoBtn) {
            return;
        }
        Boolean autoFight = PlayerPrefsBridge.Instance.AutoFight;
        PlayerPrefsBridge.Instance.AutoFight = !autoFight;
        if (mOnFightView != null) {
            mOnFightView.OnAutoFightStateChange();
        }
    }
    
    // 绘制攻击指示箭头
    public void ShowAttackArrow (Int32 team, Int32 frompos, Int32 topos){
        Transform from = mSpriteTeam[team, frompos].transform;                          //释放技能的英雄。（技能对应者）。
        Transform to = mSpriteTeam[1 - team, topos].transform;                          //技能攻击  敌人。（技能的对象）from      to

        // An arrow between equal non-zero slots is stretched to 1.5 in Z; every other pair,
        // including slot 0 to slot 0, gets 2.0.
        Vector3 scale = (frompos == topos && frompos != 0) ? new Vector3(1.0f, 1.0f, 1.5f) : new Vector3(1.0f, 1.0f, 2.0f);

        String bundle  = "assets_fx_arrow_mod";      //DevilAssets/Art/Effect/fx_arrow_mod
        String arrowName = team == mPlayerTeam ? "fx_arrow_mod_g" : "fx_arrow_mod_r";
        // The arrow loads asynchronously, so both ends are null-checked in the callback in case
        // the controllers are gone by then. Each arrow is destroyed after 2 s.
        AssetsBridge.Instance.AsyncSpawnBunlde<GameObject>(bundle, arrowName , transform, delegate(GameObject go) {
            if(go != null && to != null && from != null){
                go.transform.localScale = scale;
                go.transform.position = from.position;
                go.transform.LookAt(to);
                Destroy(go, 2.0f);
            }
        });
    }

    /// <summary>
    /// Fleeing ends the battle at once: the current actor is dropped and the result is Flee (-1).
    /// </summary>
    protected void _OnFleeDelegateDelegate(GameObject btn) {
        mStage = BattleStage.Over;
        mActorSprite = null;
        Settlementbattle(PVEApp.BattleResult.Flee);
    }

    /// <summary>
    /// Starts the fight, only from the Inited stage. It sets the fight UI type, queues the first
    /// round, runs BeforeStartCombat skills, shuffles both piles, moves guide cards to the front
    /// and deals the opening hand and heirloom opening cards.
    /// </summary>
    protected void _OnFightDelegate(GameObject btn) {
       if (mStage != BattleStage.Inited) {
            return;
        }

        TurnBack();

        Controller monster_controller = mSpriteTeam[1, 0];
        if (mIsBoss) {
            mOnFightView.Init(monster_controller, UI_OnFight_Logic.BattleType.ChallengeBoss);
        } else {
            if (this is PVPApp) {
                mOnFightView.Init(monster_controller, UI_OnFight_Logic.BattleType.PVPBattle);
            } else {
                mOnFightView.Init(monster_controller, UI_OnFight_Logic.BattleType.NormalPVEBattle);
            }
        }
        
        mStage = BattleStage.Self_Turning;
        if (mBeforeFightView != null) {
            mBeforeFightView.OnClickFight(this);
        }
        
        Skill skill;
        List<Skill> norSkillInfo;
        Controller sprite;
        for (Int32 pos = 0; pos < mSpriteTeam.GetLength(1); pos++) {
            for (Int32 team = 0; team < mSpriteTeam.GetLength(0) ; team++) {
                sprite = mSpriteTeam[team, pos];

                // Empty slots are skipped. A loaded hero already at 0 HP dies here instead of
                // joining the queue.
                if (!sprite.IsEmpty && sprite.Sprite != null) {

                    if (sprite.Hp <= 0) {
                        sprite.OnDie();
                    } else {
                        mActionSpriteQueue.Enqueue(sprite);
                        norSkillInfo = sprite.Sprite.GetSkillByTriggerType(SkillState.TriggerType.BeforeStartCombat);
                        for (Int32 i = 0 ; i < norSkillInfo.Count ; i ++) {
                            skill = norSkillInfo[i];
                            ArrayList<SkillState> stateInfo = skill.GetSkillState(SkillState.TriggerType.BeforeStartCombat);	//技能队列中，BeforeStartCombat（技能)
                            if (stateInfo == null) {
                                continue;
                            }
                            // Targets for each pre-combat skill come from its first
                            // BeforeStartCombat state only; skills with no such state are skipped.
                            SkillState state = stateInfo[0];
                            sprite.SkillTarget = _GetDamageTargetFunc(sprite, skill.Type, state);
                            sprite.OnSkillTrigger(skill, SkillState.TriggerType.BeforeStartCombat);
                        }
                    }
                }
            }
        }
       

        // 洗牌
        ShuffleCard(0);
        ShuffleCard(1);

        mOnFightView.UpdatePlayerAp(mPlayerMaxAp, AP);

        // Maps a monster event's Idx to the heroes and skill types whose cards go to the front of
        // the player pile, so those cards are the ones dealt first.
        Dictionary<Int32, List<PVENewGuide>> newGuideList = new Dictionary<Int32, List<PVENewGuide>>();
        List<PVENewGuide> temGuideList = new List<PVENewGuide>();
        temGuideList.Add(new PVENewGuide(111056001,new int[]{1,1}));//主角的普攻
        newGuideList.Add(142400001,temGuideList);

        temGuideList = new List<PVENewGuide>();
        temGuideList.Add(new PVENewGuide(111010001,new int[]{1,1}));//巴扎的普攻
        newGuideList.Add(142000020,temGuideList);

        temGuideList = new List<PVENewGuide>();
        temGuideList.Add(new PVENewGuide(111057001,new int[]{1,1}));//青萝的普攻
        newGuideList.Add(142000040,temGuideList);

        MonsterEvent mEvent = null;
        if (mPVEEvent != null)
        {
            mEvent = mPVEEvent.Event as MonsterEvent;
        }
        if (newGuideList != null && mEvent != null && newGuideList.ContainsKey(mEvent.Idx))
        {
            for (int i = 0; i < newGuideList[mEvent.Idx].Count; i++)
            {
                PVENewGuide tempNewGuide = newGuideList[mEvent.Idx][i];
                for (int j = 0; j < BattleData.MAX_QUEUE_NUMBER; j++)
                {
                    if (mSpriteTeam[0, j].Idx == tempNewGuide.HeroIdx)
                    {
                        if (mSpriteTeam[0, j].IsAlive)
                        {
                            Int32 skillIdx;
                            for (int k = 0; k < tempNewGuide.SkillList.Count; k++)
                            {
                                switch (tempNewGuide.SkillList[k])
                                {
                                    case Skill.SkillType.Normal:
                                        skillIdx = mSpriteTeam[0, j].Sprite.NorlmalSkill.Idx;
                                        break;
                                    case Skill.SkillType.Unique:
                                        skillIdx = mSpriteTeam[0, j].Sprite.UniqueSkill.Idx;
                                        break;
                                    case Skill.SkillType.Ultimate:
                                        skillIdx = mSpriteTeam[0, j].Sprite.UltimateSkill.Idx;
                                        break;
                                    default:
                                        skillIdx = 0;
                                        break;
                                }
                                if (skillIdx > 0)
                                {
                                    if (mGlobalCardPile[0].Contains(skillIdx))
                                    {
                                        for (int l = 0; l < mGlobalCardPile[0].Count; l++)
                                        {
                                            // The card at index 0 is skipped, so a repeated skill
                                            // type moves a further copy forward. For example, [a,
                                            // b, s, c, s] with two entries for s becomes [s, a, b,
                                            // c, s] and then [s, s, a, b, c].
                                            if (mGlobalCardPile[0][l] == skillIdx && l != 0)
                                            {
                                                mGlobalCardPile[0].RemoveAt(l);
                                                mGlobalCardPile[0].Insert(0, skillIdx);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // If the pile holds no copy of the skill, one card is
                                        // added at the front, which makes the pile one card
                                        // larger.
                                        mGlobalCardPile[0].Insert(0, skillIdx);
                                    }
                                }
                            }
                        }
                        // Only the first matching slot is used for each guide entry, whether or
                        // not that hero is alive.
                        break;
                    }
                }
            }
        }
        
        mOnFightView.HeroCardNum.text = "x" + mGlobalCardPile[mPlayerTeam].Count;
        // The enemy pile count goes to the PVE label only for normal PVE battles; boss and PVP
        // battles use the PVP label.
        UILabel enemy = mOnFightView.CurBattleType == UI_OnFight_Logic.BattleType.NormalPVEBattle ? mOnFightView.PVEEnenmyCardNum : mOnFightView.PVPEnenmyCardNum;
        enemy.text = "x" + mGlobalCardPile[1 - mPlayerTeam].Count;

        if (mPVEEvent != null){ 
            // Battles for these two event Ids get no opening hand and no opening heirloom cards;
            // their cards come later.
            if (mPVEEvent.Id == 142000010 || mPVEEvent.Id == 142000020)
            {
                return;     // 先测教学战斗。
            }
        }
        if (mGlobalCardPile[mPlayerTeam].Count > 0)
        {
            Skill skillTemp = null;
            Controller sourceCtr  = null;
            // The opening hand is up to two cards, taken from the front of the pile.
            for (int i = 0 ; i < 2 && mGlobalCardPile[mPlayerTeam].Count > 0 ; i ++)  
            {
                Int32 skillIdx = mGlobalCardPile[mPlayerTeam][0];
                mGlobalCardPile[mPlayerTeam].RemoveAt(0);
                sourceCtr = GetControllerBySkillIdx(mPlayerTeam, skillIdx, ref skillTemp);
                if (sourceCtr != null && skillTemp != null)
                {
                    OnGetNewCard(sourceCtr, skillTemp, 0.2f);
                }
            }
        }
        SendHeirloomCard(mPlayerTeam, Skill.SkillPreCondition.BattleOpening);
    }

    /// <summary>
    /// Ends the fight for every outcome. It restores the default speed, empties the turn queue,
    /// hides player HP bars and sets mBattleWin. The result goes to a multi-monster event when
    /// there is one, otherwise to BattleOver.
    /// </summary>
    public virtual void Settlementbattle(PVEApp.BattleResult result) {
        AppBridge.Instance.SetGameSpeed(BattleData.DEFAULT_SPEED);

        mActionSpriteQueue.Clear();
        // No battle any more.
        for (Int32 pos = 0; pos < BattleData.MAX_QUEUE_NUMBER; pos++) {
            if (!mSpriteTeam[0, pos].IsEmpty) {
				((HeroController)mSpriteTeam[0, pos]).HpSlider.SetActive(false);

                // Live enemies are turned to face 180 degrees about Y, but only at slots where the
                // player slot is filled.
                if (mSpriteTeam[1, pos].Hp > 0) {                    
                    mSpriteTeam[1, pos].transform.eulerAngles = Vector3.up * 180;
                }

                mSpriteTeam[0, pos].DestroyBuff(SkillState.SpecialEffect.FireBuilder_Hide, true);
            }
        }

		mBattleWin = (result == PVEApp.BattleResult.Win);

        mBattleCamera.SetResetMovement(BattleCamera.CameraPathType.Reset);

		if (mPVEEvent != null) {
			// Any event that is not a MultiMonsterEventBehaviour still ends through BattleOver,
			// and the event index is logged as an error.
			if (mPVEEvent is MultiMonsterEventBehaviour) {
				((MultiMonsterEventBehaviour)mPVEEvent).OnBattleOver (result);
			} else {
				BattleOver (mBattleWin);
				LogListener.LogError("结算错误！未知event mPVEEvent = " + mPVEEvent.EventIdx);
			}
		} else {   
			BattleOver (mBattleWin);
		}
    }

    /// <summary>
    /// Returns -1 while both sides have a live hero. Otherwise it returns 0 when the player side
    /// has none, even if the enemies are also all dead, and 1 when only the enemy side is wiped
    /// out.
    /// </summary>
    public Int32 IsGameOver() {
        Vector2 survivors = Vector2.zero;

        for (Int32 pos = 0; pos < BattleData.MAX_QUEUE_NUMBER; pos++) {
            if (mSpriteTeam[0, pos].Hp > 0)   {
				survivors.x++;
			}
            
			MonsterEvent mEvent = null;
			if (mPVEEvent != null)
			{
				mEvent = mPVEEvent.Event as MonsterEvent;
			}
            // Boss传的默认nullId。
            if (mIsBoss) {
                if (mSpriteTeam[1, 0].Hp <= 0)
                {
                    survivors.y = 0;
                }
                else
                {
                    survivors.y++;
                }
            } else {
                // Other PVE
                if (mSpriteTeam[1, pos].Hp > 0) {
                    survivors.y++;
                }
            }
        }

        if (survivors.x == 0 || survivors.y == 0)   {
			return survivors.x == 0 ? 0 : 1;
		}
        
        return -1;
    }

    public void BattleOver(Boolean iswin) {
        BattleOver(_OnGameOver, iswin);
    }

    /// <summary>
    /// The handler removes itself from the button first, so a second click cannot call the exit
    /// callback again. The callback gets the stored win flag.
    /// </summary>
    private void _OnGameOver(GameObject btn) {
        UIEventListener.Get(btn).onClick = null;
        if (mExitBattleApp != null){
			mExitBattleApp(mBattleWin);
		}

        if (mAfterFightView != null) {
            mAfterFightView.HideBattleTips();
        }
    }

    /// <summary>
    /// Spawns ten random firework effects 0.1 s apart and removes each one after 3 s. They are
    /// placed within 20 to 80 percent of the viewport width and 70 to 90 percent of its height.
    /// </summary>
    private IEnumerator PlayFireWorks(Camera camera, Single playDistance, Transform parentNode, bool ifUI)
    {
        GameObject fireworks = null;
        // 烟花x轴投影左限位
        Single leftLimit = camera.ViewportToWorldPoint(new Vector3(0.2f, 0, playDistance)).x;
        // 烟花x轴投影右限位
        Single rightLimit = camera.ViewportToWorldPoint(new Vector3(0.8f, 0, playDistance)).x;
        // 烟花y轴投影上限位
        Single topLimit = camera.ViewportToWorldPoint(new Vector3(0, 0.9f, playDistance)).y;
        // 烟花y轴投影下限位
        Single belowLimit = camera.ViewportToWorldPoint(new Vector3(0, 0.7f, playDistance)).y;

        String[] fireWorksName = new String[4];
        // 燃放ui烟花特效
        if (ifUI)
        {
            fireWorksName = new String[4] { "Fx_ui_win_01s", "Fx_ui_win_02s", "Fx_ui_win_03s", "Fx_ui_win_04s" };
        }
        // 燃放场景烟花特效
        else if (!ifUI)
        {
            fireWorksName = new String[4] { "Fx_ui_win_01", "Fx_ui_win_02", "Fx_ui_win_03", "Fx_ui_win_04" };
        }
        
        // 随机fireworks空间位置
        for (Int32 i = 0 ; i < 10 ; i ++)
        {
            // Scene fireworks are placed at the depth of player slot 1, but the limits were
            // computed at the passed distance, so they are only an approximate frame at that
            // depth.
            playDistance = ifUI ? playDistance : BattleData.SpritePos[0, 1].z;
            Vector3 fireWorkPos = new Vector3(UnityEngine.Random.Range(leftLimit, rightLimit), UnityEngine.Random.Range(belowLimit, topLimit), playDistance);
            // 实例化fireworks--按序判断粒子，加载烟花
            fireworks = GUIBridge.Instance.CreatEffect(fireWorksName[UnityEngine.Random.Range(0, 4)]);
            if (fireworks != null)
            {
                fireworks.transform.position = fireWorkPos;
                fireworks.transform.parent = parentNode;
                GameObject.Destroy(fireworks, 3);
            }

            yield return new WaitForSeconds(0.1f);
        }
        fireworks = null;

        yield return null;
    }

    #region 复活战部分
    /// <summary>
    /// Revives the player side with the given skill. Every damage state is applied as a buff to
    /// each player slot and the hero is turned back. Effects are then activated for the states
    /// after the first. The fight returns to Self_Turning at the player's saved speed. A missing
    /// skill is logged and ends the battle as a flee.
    /// </summary>
    public void OnReviveTeam(int skillidx){
        Skill skill = Skill.SkillFetcher.GetSkillCopy(skillidx);
        if (skill == null)
        {
            LogListener.LogError("复活技能获取失败，没有查到对应的配置 skillidx = " + skillidx );
            _OnFleeDelegateDelegate(null);
            return;
        }
        for (Int32 i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++) {
			((HeroController)mSpriteTeam[mPlayerTeam, i]).HpSlider.SetActive(true);

            SkillState state= skill.FirstDamageSkillState;
            for (Int32 j = 0 ; j < skill.DamageSkillState.Count ; j++) {
                state = skill.DamageSkillState[j];
                mSpriteTeam[mPlayerTeam, i].OnSelfReceiveBuff(mSpriteTeam[mPlayerTeam, i], skill, state);
            }

            mSpriteTeam[mPlayerTeam, i]._OnTurnBack(false);

            for (Int32 j = 1 ; j < skill.DamageSkillState.Count; j++) {
                mSpriteTeam[mPlayerTeam, i].OnEffectActivation(mSpriteTeam[mPlayerTeam, i], skill.DamageSkillState[j]);
            }
        }

        mStage = BattleStage.Self_Turning;

        // The speed is read from a per-player key made of "BattleSpeed|" plus the player index. It
        // is never allowed below the default speed, so a missing or zero value still gives normal
        // play.
        Single battleSpeed = PlayerPrefsData.TryAndGetFloatValue("BattleSpeed|" + PlayerPrefsBridge.Instance.PlayerIdx);
        battleSpeed = Mathf.Max(battleSpeed, BattleData.DEFAULT_SPEED);
        AppBridge.Instance.SetGameSpeed(battleSpeed);
    }
    #endregion
    
    #region 属性处理
    /// <summary>
    /// The Idx of the current event's Event, or 0 when the battle has no event.
    /// </summary>
    public Int32 PVEEvent {
        get {
            return mPVEEvent == null ? 0 : mPVEEvent.Event.Idx;
        }
    }
    #endregion
}
