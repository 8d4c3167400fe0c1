/*
 * Runs the shared side of a two-team card battle: heroes sit in a [team, position] grid of
 * Controllers, each team has a draw pile of skill indices and a hand of SkillCard entries, and the
 * player spends AP and the enemy MP to play cards. The other team is always found with 1 ^ team,
 * so team indices are 0 and 1. Awake allocates the per-team containers. SupplementSkillCard then
 * fills and shuffles the pile, SendPlayerCard and OnGetNewCard move cards into the hand, and
 * clicking a card selects it and previews its targets through DamageRange before a subclass casts
 * it in OnCastSpell. _OnHeroDie prunes the hand and pile of dead heroes' cards. BattleOver closes
 * the battle views and runs the win or failure coroutine.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex;
using WelbeDex.Classes.DataDesc.Serialize;
using BattleStage = BaseApp.BattleStage;
using SpecialHaloType = WelbeDex.Classes.DataDesc.Serialize.SpecialHaloSkill.SpecialHalo;
using SkillTriggerType = WelbeDex.Classes.DataDesc.Serialize.SkillState.TriggerType;

/// <summary>
/// Abstract base that subclasses complete by loading server data in OnServLoaded, handling position
/// swaps in _OnChangePosDelegate and casting the selected card in OnCastSpell.
/// </summary>
public abstract class BattleApp : BaseApp
{
    /// <summary>
    /// One card in a team's hand. It is a struct, so every read from a pool or assignment to
    /// mSelectedCardSkill copies the fields, and calling Release on such a copy leaves the entry
    /// stored in the pool unchanged.
    /// </summary>
    public struct SkillCard
    {
        /// <summary>
        /// True for cards made by the heirloom overload of OnGetNewCard, which have no SpellCaster.
        /// </summary>
        public bool IsHeirloom;
        public GameObject Card;
        public Controller SpellCaster;
        public Skill Skill;
        /// <summary>
        /// AP needed to select the card; _OnClickCardDelegate ignores a click when this exceeds the
        /// current AP.
        /// </summary>
        public int Cost;

        /// <summary>
        /// Falls back to team 0 when there is no caster, so an heirloom card reports team 0
        /// whichever side the player is on.
        /// </summary>
        public int Team
        {
            get
            {
                if (SpellCaster != null)//传家宝没有所谓的释放英雄
                {
                    return SpellCaster.TeamIdx;
                }
                return 0;
            }
        }

        /// <summary>
        /// Clears only the references; IsHeirloom and Cost keep their values, and isValid becomes
        /// false afterwards.
        /// </summary>
        public void Release()
        {
            Card = null;
            SpellCaster = null;
            Skill = null;
        }
        /// <summary>
        /// A default-constructed card has a null Card and a null Skill, so mSelectedCardSkill reads
        /// as "nothing selected" until a card is assigned.
        /// </summary>
        public bool isValid
        {
            get
            {
                return Card != null && Skill != null;
            }
        }
    }

    /// <summary>
    /// A special-rule value paired with the side it applies to; GetMultiplier reads TargetType as
    /// ALL for both teams, SIDE for the enemy only and SELF for the player only.
    /// </summary>
    public struct SpecialHaloValue
    {
        public float Paramater;
        public SkillState.ObjectiveType TargetType;
    }
    protected bool mBattleWin;//是否战斗胜利了

    /// <summary>
    /// One list per team, indexed 0 and 1, allocated in Awake together with the pile and hand
    /// arrays.
    /// </summary>
    protected ArrayList<Skill>[] mHeirloomSkills = new ArrayList<Skill>[2];

    /// <summary>
    /// Holds skill indices, not cards; an entry is turned back into a hero and Skill by
    /// GetControllerBySkillIdx when it is drawn or pruned, and the same index appears once per
    /// copy.
    /// </summary>
    protected ArrayList<int>[] mGlobalCardPile = new ArrayList<int>[2];//该会战的所有卡组，静止状态与不在释放队列中，个体死亡后也会删除

    /// <summary>
    /// The player's hand is filled by OnGetNewCard and the enemy's by CreatEnenmyCard; entries
    /// leave through DestroySkillCard.
    /// </summary>
    protected ArrayList<SkillCard>[] mCardSkillPools = new ArrayList<SkillCard>[2];//该队列正在释放的技能队列

    protected float mGlobalApTimer;//2秒一次恢复行动力
    protected float mGlobalMpTimer;

    public int BattleRound = 1;
    public float mRecoverApChangeCoff;//行动力恢复速率变动多系数
    public float mRecoverMpChangeCoff;//魔力恢复速率变动多系数

    public float mRecoverApFixedCoff = 1;//行动力恢复速率恒定多系数 AP
    public float mRecoverMpFixedCoff = 1;//行动力恢复速率恒定多系数 MP

    protected float mGlobalPlayerCardTimer;//玩家手牌计时器
    protected float mGlobalMonsterCardTimer;//怪物手牌计时器

    protected Controller mActorSprite;
    /// <summary>
    /// Indexed [team, position] with position 0 to MAX_QUEUE_NUMBER - 1. Most loops read members of
    /// every slot with no null check, so each slot holds a Controller and an unused seat shows up
    /// as IsEmpty or a null Sprite.
    /// </summary>
    protected Controller[,] mSpriteTeam;//参加此战的所有角色
    /// <summary>
    /// Set and cleared by clicks in Update; a selected hero is turned with _OnTurnBack(true) and
    /// turned back when deselected.
    /// </summary>
    protected Controller mSelectedSprite;//在布阵界面上选中的英雄状态

    /// <summary>
    /// Created with room for 6 entries and emptied in BattleOver.
    /// </summary>
    protected Queue<Controller> mActionSpriteQueue;//战斗时上阵的Sprite对象队列序列

    /// <summary>
    /// Filled by SetSpecialHalo with at most one value per halo type and read by GetMultiplier.
    /// </summary>
    protected Dictionary<SpecialHaloType, SpecialHaloValue> specialHalo = new Dictionary<SpecialHaloType, SpecialHaloValue>(1);

    /// <summary>
    /// mAp and mMp are clamped through the AP and MP properties against these two maxima, so each
    /// maximum has to be set before the current value it limits.
    /// </summary>
    protected int mPlayerMaxAp;
    protected int mMonsterMaxAp;
    protected int mAp;
    protected int mMp;

    protected BattleCamera mBattleCamera;

    protected RaycastHit mRaycastHit;

    protected BattleStage mStage;

    /// <summary>
    /// Row of mSpriteTeam controlled by the local player; when it is 1, _OnCastSpellDelegate
    /// mirrors the button position.
    /// </summary>
    protected int mPlayerTeam;//开战时玩家队列

    /// <summary>
    /// A copy of the hand entry currently raised for casting; isValid is false when nothing is
    /// selected.
    /// </summary>
    protected SkillCard mSelectedCardSkill;

    protected OnExitBattleApp mExitBattleApp;
    /// <summary>
    /// One marker per position, shown over the caster's HP bar. _OnClickCardDelegate creates it
    /// lazily, and each card click or card destruction hides all of them.
    /// </summary>
    public GameObject[] SkillMark = new GameObject[BattleData.MAX_QUEUE_NUMBER];

    public UI_OnFight_Logic mOnFightView;
    public UI_BeforeFight_Logic mBeforeFightView;
    protected UI_AfterFight_Logic mAfterFightView;

    public int PlayerTeam
    {
        get
        {
            return mPlayerTeam;
        }
    }

    protected GameObject BattleScene;
    protected PrefabLightmapData.FogInfo OrignFog;


    //敌方对战牌效果弹出
    private List<GameObject> mEnenmyCardList = new List<GameObject>();

    /// <summary>
    /// PetrifyMaterial and IllusionMaterial are assigned by asynchronous load callbacks in Awake
    /// and stay null until those callbacks run; DodgeMaterial is built right away.
    /// </summary>
    public Material PetrifyMaterial;
    public Material IllusionMaterial;
    public Material DodgeMaterial;

    protected BattleApp()
        : base()
    {
    }

    /// <summary>
    /// Every per-team array is allocated here before any other method indexes it; the loop bound is
    /// mGlobalCardPile.Length (2), which also sizes the hand and heirloom arrays.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        mSpriteTeam = new Controller[2, BattleData.MAX_QUEUE_NUMBER];

        mActionSpriteQueue = new Queue<Controller>(6);
        for (int i = 0; i < mGlobalCardPile.Length; ++i)
        {
            mGlobalCardPile[i] = new ArrayList<int>();
            mCardSkillPools[i] = new ArrayList<SkillCard>();
            mHeirloomSkills[i] = new ArrayList<Skill>();
        }

        DodgeMaterial = new Material(Shader.Find("Mobile/Particles/Additive"));

        // The material is assigned only when the bundle load completes, so code that runs earlier
        // sees a null PetrifyMaterial.
        AssetsBridge.Instance.AsyncSpawnBunlde<Material>("character_effect", "fx_petrify_m", (mat) =>
        {
            PetrifyMaterial = mat;
        });

        AssetsBridge.Instance.AsyncSpawnBunlde<Material>("character_effect", "fx_illusion_m", (mat) =>
        {
            IllusionMaterial = mat;
        });

        // Found by name and may be null; ShowSuperSkill and BattleOver check for null before they
        // use it.
        BattleScene = GameObject.Find("BattleScene");
    }

    protected abstract void OnServLoaded(BinaryReader ios);

    /// <summary>
    /// Handles hero selection only in the BeingBattle stage, where InFightingState is false: a left
    /// click picks one of the player's heroes for repositioning, clicking the same hero again drops
    /// it, and clicking empty space clears the selection.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (mStage == BattleStage.BeingBattle && Input.GetMouseButtonDown(0))
        {
            // Clicks over the UI are ignored unless the tutorial guide is at the single step index
            // compared here, so that guide step can still reach the heroes.
            if (UICamera.isOverUI && AppBridge.Instance.GuideBridge.CurGuideIdx != 221509801)
            {
                return;
            }
            // The ray reaches only 200 units and hits only colliders on the given layer mask.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out mRaycastHit, 200.0f, 256))
            {
                Controller controller = mRaycastHit.collider.GetComponent<Controller>();
                // A click on an enemy hero returns before any camera move, so it has no effect at
                // all.
                if (controller != null && controller.TeamIdx != mPlayerTeam)
                {
                    return;
                }
                // The camera starts its selection path before the hit is examined, so a hit on a
                // collider without a Controller still plays this path but leaves the selection as
                // it was.
                mBattleCamera.SetSelectHeroToChangePosMovement(CameraPathAnimator.animationModes.once);
                // The previous hero is turned back before the new one is turned, so at most one
                // hero faces the camera and the change-position UI shows the new hero's Pos.
                if (controller != null && controller != mSelectedSprite)
                {
                    if (mSelectedSprite != null)
                    {
                        mSelectedSprite._OnTurnBack(false);
                    }
                    mSelectedSprite = controller;
                    mSelectedSprite._OnTurnBack(true);
                    mBeforeFightView.ShowChangeUI(true, mSelectedSprite.Pos);
                }
                else if (controller != null && controller == mSelectedSprite)
                {
                    mSelectedSprite._OnTurnBack(false);
                    mSelectedSprite = null;
                    mBeforeFightView.ShowChangeUI(false);
                    mBattleCamera.SetSelectHeroToChangePosMovement(CameraPathAnimator.animationModes.reverse);
                }
            }
            else
            {
                // A click that hits nothing clears any selection and always reverses the camera
                // path.
                if (mSelectedSprite != null)
                {
                    mSelectedSprite._OnTurnBack(false);
                    mSelectedSprite = null;
                    mBeforeFightView.ShowChangeUI(false);
                }
                mBattleCamera.SetSelectHeroToChangePosMovement(CameraPathAnimator.animationModes.reverse);
            }
        }
    }


    /// <summary>
    /// 在这里实现最后的伤害技能目标判定
    /// </summary>
    public ArrayList<Controller> _GetDamageTargetFunc(Controller attacker, Skill.SkillType type, SkillState skillState)
    {
        // Works out the real targets of a skill state. Null attacker or skillState logs an error
        // and returns an empty list, and an OType without a branch below also returns an empty
        // list.
        ArrayList<Controller> target = new ArrayList<Controller>();
        if (attacker == null || skillState == null)
        {
            if (attacker == null)
            {
                LogListener.LogError("获取技能目标失败！ attacker为空!");
            }
            else
            {
                LogListener.LogError("获取技能目标失败！ skillState为空!");
            }
            return target;
        }

        // ALLY aims at the attacker's own row and ENEMY at the other one; for example, attacker
        // team 1 with ENEMY gives 1 ^ 1 = 0.
        int team = (skillState.Team == SkillState.ObjectiveTeam.ALLY) ? attacker.TeamIdx : (1 ^ attacker.TeamIdx);

        //以下部分为技能附带的特殊效果,暂时不考虑技能附带的特殊效果的影响

        if (skillState.OType == SkillState.ObjectiveType.PROXIMITY_SINGLE && skillState.Team == SkillState.ObjectiveTeam.ENEMY)
        {
            // Against enemies, the first non-empty slot in position order that is taunting or
            // concentrating is returned alone, and every other targeting rule is skipped.
            for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
            {
                if (!mSpriteTeam[team, i].IsEmpty)
                {
                    if (mSpriteTeam[team, i].IsTaunt || mSpriteTeam[team, i].IsConcentrate)
                    {
                        target.Add(mSpriteTeam[team, i]);
                        return target;//此处直接返回嘲讽的英雄
                    }
                }
            }
        }

        //敌对全体或同盟全体
        if (skillState.OType == SkillState.ObjectiveType.ALL)
        {
            // Keeps every slot with Hp > 0 and does not test IsTarget, unlike the single, random
            // and all-but-self cases.
            for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
            {
                if (mSpriteTeam[team, i].Hp > 0)
                {
                    target.Add(mSpriteTeam[team, i]);
                }
            }
        }
        else if (skillState.OType == SkillState.ObjectiveType.PROXIMITY_SINGLE)
        {
            // Aims first at the facing slot with the attacker's Pos. If that slot is not
            // targetable, the first targetable slot in position order is used instead; for
            // example, attacker Pos 2 with enemy slot 2 dead and slot 0 alive gives slot 0. With
            // no targetable slot, the list comes back empty.
            int pos = attacker.Pos;
            Controller controller = mSpriteTeam[team, pos];//对位
            if (controller == null || !controller.IsTarget)//对位死亡寻找下一个存活着的
            {
                controller = null;
                LogListener.Log("角色对位目标已经死亡.................");
                for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
                {
                    if (mSpriteTeam[team, i].IsTarget)
                    {
                        controller = mSpriteTeam[team, i];
                        break;
                    }
                }
                if (controller != null)
                {
                    target.Add(controller);
                }
                return target;
            }
            target.Add(controller);
        }
        else if (skillState.OType == SkillState.ObjectiveType.SELF)
        {
            // SELF ignores the computed team and returns only the attacker.
            target.Add(attacker);
        }
        else if (skillState.OType == SkillState.ObjectiveType.ALL_DIE)
        {
            // Picks heroes that exist (Sprite set) and have Hp <= 0, which makes dead heroes the
            // targets.
            for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
            {
                if (mSpriteTeam[team, i].Sprite != null && mSpriteTeam[team, i].Hp <= 0)//死亡的
                {
                    target.Add(mSpriteTeam[team, i]);
                }
            }
        }
        else if (skillState.OType == SkillState.ObjectiveType.ALL_NO_SELF)
        {
            // Keeps targetable slots except the one whose index equals attacker.Pos; the index is
            // compared whichever team is being scanned.
            for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
            {
                if (mSpriteTeam[team, i].IsTarget)
                {
                    if (i != attacker.Pos)
                    {
                        target.Add(mSpriteTeam[team, i]);
                    }
                }
            }
        }
        else if (skillState.OType == SkillState.ObjectiveType.RANDOM)
        {
            // Picks one targetable slot uniformly. The integer Random.Range excludes its upper
            // bound, so with 3 candidates the index is 0, 1 or 2; with none, the list stays empty.
            List<int> idxList = new List<int>();
            for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
            {
                if (mSpriteTeam[team, i].IsTarget)
                {
                    idxList.Add(i);
                }
            }
            if (idxList.Count > 0)
            {
                int randomIdx = UnityEngine.Random.Range(0, idxList.Count);
                target.Add(mSpriteTeam[team, idxList[randomIdx]]);
                idxList.Clear();
            }
        }
        return target;
    }


    /// <summary>
    /// Gives the candidate set used to preview a card's targets in _OnClickCardDelegate. The
    /// attacker is null for heirloom cards, and then the side is taken from mPlayerTeam.
    /// </summary>
    public ArrayList<Controller> DamageRange(Controller attacker, SkillState skillState)
    {
        ArrayList<Controller> target = new ArrayList<Controller>();
        int team = 0;
        if (attacker != null)
        {
            team = (skillState.Team == SkillState.ObjectiveTeam.ALLY) ? attacker.TeamIdx : (1 ^ attacker.TeamIdx);
        }
        else
        {
            team = (skillState.Team == SkillState.ObjectiveTeam.ALLY) ? mPlayerTeam : (1 ^ mPlayerTeam);
        }

        // These two special effects override OType and always target existing heroes with Hp <= 0.
        if (skillState.SkillSpecialEffect == SkillState.SpecialEffect.TITANIGHT ||
            skillState.SkillSpecialEffect == SkillState.SpecialEffect.INDOMITABLE)
        {
            for (int i = 0; (i < BattleData.MAX_QUEUE_NUMBER); i++)
            {
                if (mSpriteTeam[team, i].Sprite != null && mSpriteTeam[team, i].Hp <= 0)
                {
                    target.Add(mSpriteTeam[team, i]);
                }
            }
        }
        else if (skillState.OType == SkillState.ObjectiveType.PROXIMITY_SINGLE)
        {
            // Collects all living, non-hiding heroes in position order, but the first enemy-side
            // taunter or concentrator found clears what was collected and becomes the only target;
            // on an ALLY state taunting is ignored.
            for (int i = 0; (i < BattleData.MAX_QUEUE_NUMBER); i++)
            {
                if (!mSpriteTeam[team, i].IsEmpty)
                {
                    if (mSpriteTeam[team, i].IsTaunt || mSpriteTeam[team, i].IsConcentrate)
                    {
                        if (skillState.Team == SkillState.ObjectiveTeam.ENEMY)
                        {
                            target.Clear();
                            target.Add(mSpriteTeam[team, i]);
                            return target;//此处直接返回嘲讽的英雄
                        }
                    }
                }
                if (!mSpriteTeam[team, i].IsEmpty && mSpriteTeam[team, i].Hp > 0 && !mSpriteTeam[team, i].IsHiding)
                {
                    target.Add(mSpriteTeam[team, i]);
                }
            }
        }
        else if (skillState.OType == SkillState.ObjectiveType.ALL)
        {
            // Unlike _GetDamageTargetFunc, this also drops hiding heroes.
            for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
            {
                if (!mSpriteTeam[team, i].IsEmpty && mSpriteTeam[team, i].Hp > 0 && !mSpriteTeam[team, i].IsHiding)
                {
                    target.Add(mSpriteTeam[team, i]);
                }
            }
        }
        else if (skillState.OType == SkillState.ObjectiveType.SELF)
        {

            // SELF without an attacker, as on an heirloom card, logs an error and leaves the list
            // empty; any other OType also returns empty.
            if (attacker != null)
            {
                target.Add(attacker);
            }
            else
            {
                LogListener.LogError("attacker为空!无法对自己释放技能！");
            }
        }
        return target;
    }



    /// <summary>
    /// Opens the detail view for the hero named by the button's parent, whose name is split on '_'.
    /// A "Player" prefix means team 0 and any other prefix team 1, and the second part is parsed as
    /// the Pos to find. For example, "Player_2" shows the team-0 hero at Pos 2. A name without '_'
    /// or without a number in the second part throws.
    /// </summary>
    public void _OnDetailDelegate(GameObject btn)
    {
        string[] names = btn.transform.parent.name.Split('_');
        int team;
        if (names[0] == "Player")
        {
            team = 0;
        }
        else
        {
            team = 1;
        }
        Controller hero = null;
        for (int i = 0; i < mSpriteTeam.GetLength(1); ++i)
        {
            if (mSpriteTeam[team, i].Pos == int.Parse(names[1]))
            {
                hero = mSpriteTeam[team, i];
                break;
            }
        }
        if (hero != null)
        {
            mBeforeFightView.ShowHeroDetail(hero);
            BrowseHeroDetailInfoUI(hero);
        }
    }

    /// <summary>
    /// Forwards to the detail panel: true opens the skill info for the button, false handles a
    /// click on the background.
    /// </summary>
    public void _OnSkillDelegate(GameObject btn, bool state)
    {
        if (state)
        {
            mBeforeFightView.HeroDetailInfo._OnClickSkillInfoDelegate(btn);
        }
        else
        {
            mBeforeFightView.HeroDetailInfo._OnClickBgDelegate(btn);
        }

    }

    /// <summary>
    /// Closes the detail panel first, then restores the heroes hidden by BrowseHeroDetailInfoUI.
    /// </summary>
    public void _OnClickDetailBack(GameObject btn)
    {
        mBeforeFightView._OnClickBackDelegate(btn);
        CloseHeroDetailInfoUI();
    }


    /// <summary>
    /// Closes the detail view and turns the selected hero back but leaves mSelectedSprite set.
    /// </summary>
    public void TurnBack()
    {
        CloseHeroDetailInfoUI();
        mBattleCamera.SetSelectHeroToChangePosMovement(CameraPathAnimator.animationModes.reverse);
        if (mSelectedSprite != null)
        {
            mSelectedSprite._OnTurnBack(false);
        }

    }

    public abstract void _OnChangePosDelegate(GameObject btn);


    /// <summary>
    /// Adds a hero's cards to its team pile. SkillCardPool[i] holds a copy count per slot, with 0
    /// for the normal skill, 1 for the unique and 2 for the ultimate; for example [3, 1, 0] adds
    /// three normal indices and one unique index. Skill index 0 means "none" and is skipped, as are
    /// indices past 2. The whole team pile is then reshuffled and the hand label updated, even when
    /// nothing was added.
    /// </summary>
    public void SupplementSkillCard(Controller controller)
    {
        if (controller.Sprite.NorlmalSkill != null)
        {
            int skillIdx;
            int num;
            for (int i = 0; i < controller.Sprite.SkillCardPool.Length; ++i)
            {
                skillIdx = 0;
                num = controller.Sprite.SkillCardPool[i];
                if (num <= 0)
                {
                    continue;
                }
                if (i == 0)
                {
                    if (controller.Sprite.NorlmalSkill != null)
                    {
                        skillIdx = controller.Sprite.NorlmalSkill.Idx;
                    }
                    else
                    {
                        LogListener.LogWarning("补充普通技能卡失败 " + controller.Sprite.Name + " 没有普通技能卡");
                    }
                }
                else if (i == 1)
                {
                    if (controller.Sprite.UniqueSkill != null)
                    {
                        skillIdx = controller.Sprite.UniqueSkill.Idx;
                    }
                    else
                    {
                        LogListener.LogWarning("补充必杀卡失败 " + controller.Sprite.Name + " 没有必杀卡");
                    }
                }
                else if (i == 2)
                {
                    if (controller.Sprite.UltimateSkill != null)
                    {
                        skillIdx = controller.Sprite.UltimateSkill.Idx;
                    }
                    else
                    {
                        LogListener.LogWarning("补充超必杀卡失败 " + controller.Sprite.Name + " 没有超必杀卡");
                    }
                }
                if (skillIdx == 0)
                {
                    continue;
                }
                for (int j = 0; j < num; j++)
                {
                    mGlobalCardPile[controller.TeamIdx].Add(skillIdx);
                }
            }
        }
        // Shuffles the entire team pile, so cards added earlier for other heroes are mixed in
        // again as well.
        ShuffleCard(controller.TeamIdx);
        mOnFightView.HeroCardNum.text = "x" + mGlobalCardPile[controller.TeamIdx].Count;
    }


    /// <summary>
    /// Hides every non-empty hero and HP bar on both teams and then shows only the browsed one.
    /// CloseHeroDetailInfoUI depends on this, because it finds the browsed hero as the one still
    /// active.
    /// </summary>
    public void BrowseHeroDetailInfoUI(Controller heroController)
    {
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (!mSpriteTeam[0, i].IsEmpty)
            {
                mSpriteTeam[0, i].gameObject.SetActive(false);
                mSpriteTeam[0, i].HpSlider.SetActive(false);
            }
            if (!mSpriteTeam[1, i].IsEmpty)
            {
                mSpriteTeam[1, i].gameObject.SetActive(false);
                mSpriteTeam[1, i].HpSlider.SetActive(false);
            }
        }
        heroController.gameObject.SetActive(true);
        // Only the player's own heroes are turned toward the camera.
        if (heroController.TeamIdx == mPlayerTeam)
        {
            heroController._OnTurnBack(true);
        }
        mBattleCamera.FocusHeroInBrowseDetailInfoUI(heroController);
    }

    /// <summary>
    /// Finds the browsed hero as the first active, non-empty slot, checking team 0 before team 1 at
    /// each position, turns it back if it belongs to the player, resets the camera, then shows
    /// every non-empty hero and HP bar again.
    /// </summary>
    public void CloseHeroDetailInfoUI()
    {
        Controller hero = null;
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (mSpriteTeam[0, i].gameObject.activeSelf && !mSpriteTeam[0, i].IsEmpty)
            {
                hero = mSpriteTeam[0, i];
                break;
            }
            if (mSpriteTeam[1, i].gameObject.activeSelf && !mSpriteTeam[1, i].IsEmpty)
            {
                hero = mSpriteTeam[1, i];
                break;
            }
        }

        if (hero.TeamIdx == mPlayerTeam)
        {
            hero._OnTurnBack(false);
        }

        mBattleCamera.SetResetMovement(BattleCamera.CameraPathType.Reset);
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (!mSpriteTeam[0, i].IsEmpty)
            {
                mSpriteTeam[0, i].gameObject.SetActive(true);
                mSpriteTeam[0, i].HpSlider.SetActive(true);
            }
            if (!mSpriteTeam[1, i].IsEmpty)
            {
                mSpriteTeam[1, i].gameObject.SetActive(true);
                mSpriteTeam[1, i].HpSlider.SetActive(true);
            }
        }

    }


    /// <summary>
    /// Like DamageRange but with the team passed in. For PROXIMITY_SINGLE, the first taunting or
    /// concentrating hero is returned alone, whichever side the team is; otherwise every non-empty
    /// hero with Hp &gt; 0 is returned, hiding heroes included.
    /// </summary>
    public ArrayList<Controller> GetBeSkillTarget(Controller attacker, Skill.SkillType type, SkillState.ObjectiveType targetRange, int team)
    {
        ArrayList<Controller> target = new ArrayList<Controller>();

        //以下部分为技能附带的特殊效果,暂时不考虑技能附带的特殊效果的影响
        if (targetRange == SkillState.ObjectiveType.PROXIMITY_SINGLE)
        {
            for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
            {
                if (!mSpriteTeam[team, i].IsEmpty)
                {
                    if (mSpriteTeam[team, i].IsTaunt || mSpriteTeam[team, i].IsConcentrate)
                    {
                        target.Add(mSpriteTeam[team, i]);
                        return target;//此处直接返回嘲讽的英雄
                    }
                }
            }
        }

        for (int i = 0; (i < BattleData.MAX_QUEUE_NUMBER); i++)
        {
            if (!mSpriteTeam[team, i].IsEmpty && mSpriteTeam[team, i].Hp > 0)
            {
                target.Add(mSpriteTeam[team, i]);
            }
        }

        return target;
    }

    protected void OnBegingCastUniqueSkill(Skill skill, Controller heroController, ArrayList<Controller> target)
    {

    }

    /// <summary>
    /// Clamps the new maximum to [0, BattleData.MAX_AP] and compares it with the old one so the
    /// view unlocks AP slots when the maximum rises and locks them when it falls; for example, 5 to
    /// 7 calls FreeApLock(7). The AP bar and card usability are then refreshed.
    /// </summary>
    public int PlayerMaxAp
    {
        get
        {
            return mPlayerMaxAp;
        }
        set
        {
            int tmp = mPlayerMaxAp;
            mPlayerMaxAp = Mathf.Min(BattleData.MAX_AP, value);
            mPlayerMaxAp = Mathf.Max(0, mPlayerMaxAp);
            if (mOnFightView != null)
            {
                if (tmp < mPlayerMaxAp)
                {
                    mOnFightView.FreeApLock(this.PlayerMaxAp);
                }
                else if (tmp > mPlayerMaxAp)
                {
                    mOnFightView.LockAp(this.PlayerMaxAp);
                }
                mOnFightView.UpdatePlayerAp(mPlayerMaxAp, this.AP);
                SetSkillSate(this.AP, mPlayerTeam);
            }
        }
    }

    /// <summary>
    /// Clamped to [0, BattleData.MAX_AP]; the enemy bar is drawn with the current MP.
    /// </summary>
    public int MonsterMaxAp
    {
        get
        {
            return mMonsterMaxAp;
        }
        set
        {
            mMonsterMaxAp = Mathf.Min(BattleData.MAX_AP, value);
            mMonsterMaxAp = Mathf.Max(0, mMonsterMaxAp);
            if (mOnFightView != null)
            {
                mOnFightView.UpdateEnenmyAp(mMonsterMaxAp, this.MP);
            }
        }
    }

    /// <summary>
    /// Clamped to [0, mPlayerMaxAp]; for example, with a maximum of 6, setting 9 stores 6 and
    /// setting -2 stores 0. Each change also recomputes which hand cards are playable.
    /// </summary>
    public int AP
    {
        get
        {
            return mAp;
        }
        set
        {
            mAp = Mathf.Min(mPlayerMaxAp, value);
            mAp = Mathf.Max(0, mAp);
            if (mOnFightView != null)
            {
                mOnFightView.UpdatePlayerAp(mPlayerMaxAp, mAp);
                SetSkillSate(mAp, mPlayerTeam);
            }
        }
    }
    /// <summary>
    /// The enemy's counterpart of AP, clamped to [0, mMonsterMaxAp]; it only refreshes the enemy
    /// bar and leaves card states alone.
    /// </summary>
    public int MP
    {
        get
        {
            return mMp;
        }
        set
        {
            mMp = Mathf.Min(mMonsterMaxAp, value);
            mMp = Mathf.Max(0, mMp);
            if (mOnFightView != null)
            {
                mOnFightView.UpdateEnenmyAp(mMonsterMaxAp, mMp);
            }
        }
    }


    /// <summary>
    /// Called on a hero's death. It drops the dead hero's cards from the player's hand and from its
    /// team pile, then fires ANY_ALLY_DIE on living teammates and ANY_ENEMY_DIE on living
    /// opponents.
    /// </summary>
    public void _OnHeroDie(Controller controller)
    {
        // A hero revived before this call runs has Hp > 0 and is left untouched.
        if (controller.Hp > 0)//防止复活后异常
        {
            return;
        }

        if (controller.HpSlider != null)
        {
            controller.HpSlider.GetComponent<UISlider>().value = 0;
        }

        if (controller.TeamIdx == mPlayerTeam)
        {
            //如果手牌队列中有死亡Controller的技能牌
            if (mCardSkillPools[controller.TeamIdx].Count > 0)
            {
                // The index only advances when the card is kept, because DestroySkillCard removes
                // the entry and shifts the later cards down into the current index.
                ArrayList<SkillCard> skillPool = mCardSkillPools[controller.TeamIdx];
                int createIdx = 0;
                while (skillPool.Count > 0 && createIdx < skillPool.Count)
                {
                    if (skillPool[createIdx].SpellCaster == controller)
                    {
                        DestroySkillCard(createIdx, controller.TeamIdx, true);
                    }
                    else
                    {
                        createIdx++;
                    }
                }
            }
        }



        //如果卡组中存在该Controller对应的技能牌
        if (mOnFightView != null)//战斗结束mOnFightView=null（死亡Controller未释放的技能会死亡触发，报出异常）
        {
            // The pile is pruned only while the fight view exists, because BattleOver sets
            // mOnFightView to null; the label is the player's card count or the enemy count for
            // the current PVE or PVP mode.
            int team = controller.TeamIdx;
            UILabel labelNumber = null;
            if (controller.TeamIdx == mPlayerTeam)
            {
                labelNumber = mOnFightView.HeroCardNum;
            }
            else
            {
                labelNumber = (mOnFightView.CurBattleType == OnFightBattleType.PVE) ? mOnFightView.PVEEnenmyCardNum : mOnFightView.PVPEnenmyCardNum;
            }

            Skill findSkill = null;
            Controller findControll = null;
            int findSkillIdx = 0;
            int billIdx = 0;
            while (mGlobalCardPile[team].Count > 0 && billIdx < mGlobalCardPile[team].Count)
            {
                findSkillIdx = mGlobalCardPile[team][billIdx];
                // findSkill is passed by ref and replaced with the hero's own Skill when
                // GetControllerBySkillIdx finds a match; the owner is the first hero in position
                // order whose SkillList holds that index.
                findSkill = Skill.SkillFetcher.GetSkillCopy(findSkillIdx);
                findControll = GetControllerBySkillIdx(team, findSkillIdx, ref findSkill);
                // Entries whose owner is dead are removed in place and the label is rewritten
                // after each removal, and the index stays put so the shifted entry is checked
                // next; entries with no owner found are kept.
                if (findControll != null && findControll.Hp <= 0)
                {
                    int cardnum = int.Parse(labelNumber.text.Split('x')[1]);
                    mGlobalCardPile[team].RemoveAt(billIdx);
                    labelNumber.text = "x" + mGlobalCardPile[team].Count;
                }
                else
                {
                    billIdx++;
                }
            }
        }

        // Each living hero on both teams is notified once, with the trigger type chosen by whether
        // it shares the dead hero's team.
        int teamLen = mSpriteTeam.GetLength(0);
        int posLen = mSpriteTeam.GetLength(1);
        for (int i = 0; i < teamLen; ++i)
        {
            for (int j = 0; j < posLen; j++)
            {
                if (mSpriteTeam[i, j].Hp > 0)
                {
                    if (controller.TeamIdx == i)
                    {
                        mSpriteTeam[i, j].OnSkillTrigger(SkillState.TriggerType.ANY_ALLY_DIE);
                    }
                    else
                    {
                        mSpriteTeam[i, j].OnSkillTrigger(SkillState.TriggerType.ANY_ENEMY_DIE);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True in every stage except BeingBattle (formation, handled in Update) and BattleOver.
    /// </summary>
    public bool InFightingState
    {
        get
        {
            return mStage != BattleStage.BeingBattle && mStage != BattleStage.BattleOver;
        }
    }

    /// <summary>
    /// Scans the team in position order, skips empty slots, and returns the first hero whose
    /// SkillList holds the index, writing that Skill into the ref argument; with no match it
    /// returns null and leaves the argument unchanged.
    /// </summary>
    public Controller GetControllerBySkillIdx(int team, int idx, ref Skill skill)
    {
        Controller controller;
        List<Skill> list;
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            controller = mSpriteTeam[team, i];
            if (controller.IsEmpty)
            {
                continue;
            }
            list = controller.Sprite.SkillList;
            for (int j = 0; j < list.Count; j++)
            {
                if (list[j].Idx == idx)
                {
                    skill = list[j];
                    return controller;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// No range check; a team or pos outside the grid throws IndexOutOfRangeException.
    /// </summary>
    public Controller GetControllerByPos(int team, int pos)
    {
        return mSpriteTeam[team, pos];
    }

    /// <summary>
    /// Plays a full-screen skill effect. An effect missing a bundle or asset name is ignored, and a
    /// BattleScene that exists but is inactive means another effect is running, so this call
    /// returns. Otherwise the scene is hidden and the effect spawned.
    /// </summary>
    public void ShowSuperSkill(Effect effect)
    {
        if (effect == null || string.IsNullOrEmpty(effect.BundleName) || string.IsNullOrEmpty(effect.AssetsName))
        {
            return;
        }
        if (BattleScene != null && !BattleScene.activeSelf)
        {
            return;
        }
        if (BattleScene != null)
        {
            BattleScene.SetActive(false);
        }
        // The spawned effect is destroyed FogHideTime + 1 seconds after it loads, or 1 second
        // after if it has no CameraShake; the scene and the original fog are handed to the shake.
        AssetsBridge.Instance.AsyncSpawnBunlde<GameObject>(effect.BundleName, effect.AssetsName, transform, (go) =>
        {
            if (go != null)
            {
                var shake = go.GetComponent<CameraShake>();
                float destroyTime = 0;
                if (shake != null)
                {
                    shake.StartShake(BattleScene, OrignFog);
                    destroyTime = shake.FogHideTime;
                }
                Destroy(go, destroyTime + 1.0f);
            }
        });
    }

    /// <summary>
    /// The button's name is a hero position. For player team 1 it is mirrored as 3 - n, so 1
    /// becomes 2 and 2 becomes 1, while 0 stays 0. The card position comes from looking up the
    /// selected card in the player's hand.
    /// </summary>
    public void _OnCastSpellDelegate(GameObject btn)
    {
        int n = int.Parse(btn.name);
        int skillPos = mCardSkillPools[mPlayerTeam].IndexOf(mSelectedCardSkill);
        int heroPos = n;
        if (mPlayerTeam != 0 && heroPos != 0)
        {
            heroPos = 3 - heroPos;
        }
        OnCastSpell(skillPos, heroPos);
    }

    /// <summary>
    /// 释放当前卡牌
    /// </summary>
    protected abstract void OnCastSpell(int skillPos, int heroPos);

    /// <summary>
    /// Selects a hand card for casting. Clicking the raised card again lowers it and deselects;
    /// clicking another card lowers the old one and raises the new one. A card costing more than
    /// the current AP is ignored.
    /// </summary>
    public void _OnClickCardDelegate(GameObject selectCard)
    {
        //	手动施放技能时，自动战斗状态停止
        PlayerPrefsBridge.Instance.AutoFight = false;
        if (mOnFightView != null)
        {
            mOnFightView.OnAutoFightStateChange();
        }
        //取消目标选择敌方锁定icon
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (SkillMark[i] != null)
            {
                SkillMark[i].SetActive(false);
            }
        }

        // Cost starts at 0, so the AP check further down can only fail for a card actually found
        // in the hand.
        SkillCard skillCard = new SkillCard();
        skillCard.Cost = 0;

        int team = mPlayerTeam;
        int pos = -1;
        for (int i = 0; i < mCardSkillPools[team].Count; ++i)
        {
            if (mCardSkillPools[mPlayerTeam][i].Card == selectCard)
            {
                skillCard = mCardSkillPools[team][i];
                pos = i;
                break;
            }
        }

        if ((mCardSkillPools[team].Count < pos) || (pos == -1))
        {
            LogListener.LogError("技能选择下标越界" + mCardSkillPools[team].Count + "[" + pos + "]");
            return;
        }

        // The lookup above already returned when the clicked card was not in the hand, so this
        // compares the found card's cost with the current AP.
        if (skillCard.Cost > this.AP)
        {
            return;
        }

        // The previous card is lowered to y = 0 in 0.2 s and the selection cleared; if it is the
        // clicked card, the click only deselects and returns without choosing a new one.
        if (mSelectedCardSkill.isValid)
        {
            Vector3 toPosition = new Vector3(mSelectedCardSkill.Card.transform.localPosition.x, 0, mSelectedCardSkill.Card.transform.localPosition.z);
            iTween.MoveTo(mSelectedCardSkill.Card, iTween.Hash("islocal", true, "position", toPosition, "time", 0.2f));
            bool same = (selectCard == mSelectedCardSkill.Card);
            mSelectedCardSkill.Release();
            if (same)
            {
                mOnFightView.HideSkillTaget();
                selectCard.GetComponent<UI_HeroDetail_SkillElement>().SetFlashEF(false);
                return;
            }
            else
            {
                mBattleCamera.InSelectSkillTargetState = false;
                mBattleCamera.SetRoamMovement(this);
            }
        }

        // A card is previewed when it has no caster (heirloom) or its caster can cast; otherwise
        // it is stored as selected but nothing is raised or marked.
        mSelectedCardSkill = mCardSkillPools[team][pos];

        //此处将技能释放提前，因为不会有已经死亡的Controller发来的牌
        if (mSelectedCardSkill.SpellCaster == null || mSelectedCardSkill.SpellCaster.IsCastSpell)
        {
            //获取第一伤害判定的目标队伍
            int firstDamageTeam = (mSelectedCardSkill.Skill.FirstDamageSkillState.Team == SkillState.ObjectiveTeam.ALLY) ? team : (1 ^ team);
            // The candidates come from DamageRange for the skill's first damaging state, and the
            // UI also gets the first USER_INITIATIVE_USE state, so the skill needs at least one
            // such state.
            ArrayList<Controller> target = DamageRange(mSelectedCardSkill.SpellCaster, mSelectedCardSkill.Skill.FirstDamageSkillState);

            mOnFightView.SetSkillTarget(firstDamageTeam, mSelectedCardSkill.Skill, target, mSelectedCardSkill.Skill.GetSkillState(SkillTriggerType.USER_INITIATIVE_USE)[0], mSpriteTeam, (mPlayerTeam == 1));
            Vector3 point = new Vector3(selectCard.transform.localPosition.x, 30f, selectCard.transform.localPosition.z);
            // Raises the card to y = 30 in 0.2 s; when the tween ends, iTween sends the message
            // CloseCardEF, with the card as argument, to this object.
            iTween.MoveTo(selectCard, iTween.Hash("islocal", true, "position", point, "time", 0.2f, "oncomplete", "CloseCardEF", "oncompleteparams", selectCard, "oncompletetarget", this.gameObject));

            selectCard.GetComponent<UI_HeroDetail_SkillElement>().SetFlashEF(true);
            if (mSelectedCardSkill.SpellCaster != null)
            {
                // Markers are created once per caster position and reused; a marker is parented
                // beside the caster's HP bar and placed at its position.
                if (SkillMark[mSelectedCardSkill.SpellCaster.Pos] == null)
                {
                    GameObject sign = GUIBridge.Instance.CreatEffect("Fx_sign");
                    if (sign != null)
                    {
                        sign.transform.SetParent(mSelectedCardSkill.SpellCaster.HpSlider.transform.parent);
                        sign.transform.position = mSelectedCardSkill.SpellCaster.HpSlider.transform.position;
                        sign.transform.localScale = Vector3.one;
                        SkillMark[mSelectedCardSkill.SpellCaster.Pos] = sign;
                    }
                }
                else
                {
                    SkillMark[mSelectedCardSkill.SpellCaster.Pos].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 侧置屏蔽技能卡状态的改变
    /// </summary>
    public void SetCardState(Controller hero, bool onDebuff)
    {
        // Updates the status icons of the player's hand cards from each caster's control effects;
        // calls for enemy heroes return at once. The hero argument only selects the team and is
        // reused as the loop's caster variable.
        if (hero.TeamIdx != mPlayerTeam)
        {
            return;
        }
        UI_HeroDetail_SkillElement skillDetail;
        ArrayList<SkillCard> cardList = mCardSkillPools[hero.TeamIdx];
        foreach (SkillCard skillCard in cardList)
        {
            skillDetail = skillCard.Card.GetComponent<UI_HeroDetail_SkillElement>();
            hero = skillCard.SpellCaster;
            if (null == hero)
            {
                return;
            }
            // The icon is resized in a set order: free aspect, pixel-perfect size, then aspect
            // locked to width with the width set to 60, so the sprite keeps its proportions at
            // that width.
            if (hero.IsSilence || hero.IsDizziness || hero.IsPetrify)
            {
                skillDetail.StateIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                skillDetail.StateIcon.MakePixelPerfect();
                skillDetail.StateIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                skillDetail.StateIcon.width = 60;
                // When several effects apply, one icon is shown, chosen in this order: dizziness,
                // then terror, then silence, then petrify.
                if (hero.BuffList.ContainsKey(SkillState.SpecialEffect.DIZZINESS))
                {
                    skillDetail.StateIcon.gameObject.SetActive(true);
                    skillDetail.StateTitle.gameObject.SetActive(true);
                    skillDetail.StateIcon.spriteName = "buff-yunxuan1";
                    skillDetail.StateTitle.text = LTLocalization.Get(920710011);
                    skillDetail.SetSkillState(false);
                }
                else if (hero.BuffList.ContainsKey(SkillState.SpecialEffect.TERROR))
                {
                    skillDetail.StateIcon.gameObject.SetActive(true);
                    skillDetail.StateTitle.gameObject.SetActive(true);
                    skillDetail.StateIcon.spriteName = "buff-biangu1";
                    skillDetail.StateTitle.text = LTLocalization.Get(920710012);
                    skillDetail.SetSkillState(false);
                }
                else if (hero.BuffList.ContainsKey(SkillState.SpecialEffect.SILENT))
                {
                    skillDetail.StateIcon.gameObject.SetActive(true);
                    skillDetail.StateTitle.gameObject.SetActive(true);
                    skillDetail.StateIcon.spriteName = "buff-chenmo1";
                    skillDetail.StateTitle.text = LTLocalization.Get(920710013);
                    skillDetail.SetSkillState(false);
                }
                else if (hero.IsPetrify)
                {
                    skillDetail.StateIcon.gameObject.SetActive(true);
                    skillDetail.StateTitle.gameObject.SetActive(true);
                    skillDetail.StateIcon.spriteName = "buff-shihua2";
                    skillDetail.StateTitle.text = LTLocalization.Get(920730042);
                    skillDetail.SetSkillState(false);
                }
            }
            else
            {
                // Every card is marked unusable here; the SetSkillSate call after the loop
                // re-enables cards by AP, which is why it has to run after the icons are set.
                skillDetail.StateIcon.gameObject.SetActive(false);
                skillDetail.StateTitle.gameObject.SetActive(false);
                skillDetail.SetSkillState(false);
            }
        }
        skillDetail = null;
        SetSkillSate(this.AP, mPlayerTeam);
    }



    /// <summary>
    /// Creates a hand card for a hero's skill. A no-cost hero's card costs 0; otherwise it costs
    /// skill.Ap, and for team 0 that cost is scaled by the COST rule and rounded, so Ap 5 with 0.8
    /// gives 4. The card always goes into the player's hand pool.
    /// </summary>
    public void OnGetNewCard(Controller hero, Skill skill, float waitime = 0.5f)
    {
        if (mOnFightView == null)
        {
            return;
        }
        if (hero == null)
        {
            LogListener.LogError("出错了，Controller为空，无法发卡！skill = " + skill.Name);
            return;
        }
        if (skill == null)
        {
            LogListener.LogError("出错了，skill为空，无法发卡！hero = " + hero.Sprite.Name);
            return;
        }

        int num = hero.IsNoCost ? 0 : skill.Ap;

        SkillCard skillCard = new SkillCard();
        skillCard.IsHeirloom = false;
        skillCard.SpellCaster = hero;
        skillCard.Skill = skill;
        skillCard.Cost = num;
        if (hero.TeamIdx == 0)//敌方牌不需要影响
        {
            skillCard.Cost = Mathf.RoundToInt(num * SkillCostMultiplier(hero.TeamIdx));
        }

        GameObject obj = mOnFightView.CreatSkillCard(hero, skillCard);
        skillCard.Card = obj;

        // Clicks on the created card go to _OnClickCardDelegate, which finds the card by this
        // GameObject.
        UIEventListener.Get(obj).onClick = _OnClickCardDelegate;

        ArrayList<SkillCard> skillPool = mCardSkillPools[mPlayerTeam];

        skillPool.Add(skillCard);

        // The label shows how many cards are left in the pile, not how many are in the hand.
        mOnFightView.HeroCardNum.text = "x" + mGlobalCardPile[mPlayerTeam].Count;

        UI_SkillCardAnimation animation = obj.GetComponent<UI_SkillCardAnimation>();
        if (animation == null)
        {
            animation = obj.AddComponent<UI_SkillCardAnimation>();
        }
        animation.OnCreatAnimation(hero, this, mOnFightView, mCardSkillPools[hero.TeamIdx], waitime);
    }

    /// <summary>
    /// Draws one card for team 0. It takes the first pile entry whose owner is alive, removes it,
    /// and passes it to OnGetNewCard; entries of dead owners are skipped but left in the pile.
    /// </summary>
    public void SendPlayerCard()
    {
        int skillId = 0;
        Skill findSkill = null;
        Controller findControll = null;
        if (mGlobalCardPile[0].Count > 0)
        {
            float waitTime = 0.5f;
            for (int i = 0; i < mGlobalCardPile[0].Count; i++)
            {
                skillId = mGlobalCardPile[0][i];
                findControll = GetControllerBySkillIdx(0, skillId, ref findSkill);
                if (findControll != null && findControll.Hp > 0)
                {
                    mGlobalCardPile[0].RemoveAt(i);
                    // With 5 or more cards already in hand, the card at position 0 is burned and
                    // the new card's entry waits 2 s instead of 0.5 s, which spaces the two
                    // animations apart.
                    if (mCardSkillPools[0].Count >= 5)
                    {
                        waitTime = 2f;
                        DestroySkillCard(0, 0, true);
                    }
                    OnGetNewCard(findControll, findSkill, waitTime);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Heirloom variant: there is no caster, the cost is skill.Ap with no COST scaling, and
    /// heirloomPos is handed to the entry animation.
    /// </summary>
    public void OnGetNewCard(Skill skill, int heirloomPos, float waitime = 0.5f)
    {
        if (mOnFightView == null)
        {
            return;
        }
        if (skill == null)
        {
            LogListener.LogError("出错了，skill为空，无法发卡！");
            return;
        }
        SkillCard skillCard = new SkillCard();
        skillCard.IsHeirloom = true;
        skillCard.SpellCaster = null;
        skillCard.Skill = skill;
        skillCard.Cost = skill.Ap;

        GameObject obj = mOnFightView.CreatSkillCard(null, skillCard);
        skillCard.Card = obj;

        UIEventListener.Get(obj).onClick = _OnClickCardDelegate;

        ArrayList<SkillCard> skillPool = mCardSkillPools[mPlayerTeam];

        skillPool.Add(skillCard);

        mOnFightView.HeroCardNum.text = "x" + mGlobalCardPile[mPlayerTeam].Count;

        UI_SkillCardAnimation animation = obj.GetComponent<UI_SkillCardAnimation>();
        if (animation == null)
        {
            animation = obj.AddComponent<UI_SkillCardAnimation>();
        }
        animation.OnCreatAnimation(null, this, mOnFightView, mCardSkillPools[mPlayerTeam], waitime, heirloomPos);
    }

    /// <summary>
    /// 在敌对阵容队列情况下生成卡牌
    /// </summary>
    public IEnumerator CreatEnenmyCard(Controller hero, Skill skill, float delay)
    {
        // Waits the delay, clones the enemy card template at x = 800 and slides it to slot count ×
        // cellWidth on the left; for example, with 2 enemy cards and cellWidth 100 it goes to x =
        // -200. The card is named by its index and added both to the enemy pool and to
        // mEnenmyCardList, which DestroyEnenmyCard indexes.
        yield return new WaitForSeconds(delay);

        GameObject obj = GameObject.Instantiate(mOnFightView.EnemyCardTemple);
        obj.transform.SetParent(mOnFightView.EnemyCardTemple.transform.parent);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero + Vector3.right * 800f;
        obj.SetActive(true);

        SkillCard skillCard = new SkillCard();
        skillCard.IsHeirloom = false;
        skillCard.Card = obj;
        skillCard.SpellCaster = hero;
        skillCard.Skill = skill;
        skillCard.Cost = skill.Ap;
        ArrayList<SkillCard> skillPool = mCardSkillPools[1 ^ mPlayerTeam];
        int cout = skillPool.Count;
        obj.name = cout + string.Empty;
        UIGrid grid = mOnFightView.EnemyCardTemple.transform.parent.GetComponent<UIGrid>();
        iTween.MoveTo(obj, iTween.Hash("islocal", true, "position", Vector3.zero + Vector3.left * cout * grid.cellWidth, "time", 0.5f));
        skillPool.Add(skillCard);

        UILabel label = null;
        if (hero.TeamIdx == mPlayerTeam)
        {
            label = mOnFightView.HeroCardNum;
        }
        else
        {
            label = (mOnFightView.CurBattleType == OnFightBattleType.PVE) ? mOnFightView.PVEEnenmyCardNum : mOnFightView.PVPEnenmyCardNum;
        }
        int cardnum = int.Parse(label.text.Split('x')[1]);
        // The label is rewritten with the enemy pile's count.
        label.text = "x" + mGlobalCardPile[1 ^ mPlayerTeam].Count;
        mEnenmyCardList.Add(obj);
        obj = null;
    }

    public IEnumerator DestroyEnenmyCard(int pos, bool beBurning = false)
    {
        // An index past the end of the list does nothing.
        if (pos >= mEnenmyCardList.Count)
        {
            yield break;
        }

        GameObject obj = mEnenmyCardList[pos];
        // The card leaves the list before its animation, so the relayout below already closes the
        // gap it leaves.
        mEnenmyCardList.Remove(obj);



        // A burned card shows a fire effect for 0.7 s; otherwise it drops 200 units, tilts and
        // shrinks away.
        if (beBurning)
        {
            GameObject fire = GUIBridge.Instance.CreatEffect("Fx_ui_skill_card_fire_s");
            if (fire != null)
            {
                fire.transform.SetParent(obj.transform);
                fire.transform.localScale = Vector3.one;
                fire.transform.localPosition = Vector3.zero;
            }
            yield return new WaitForSeconds(0.7f);
        }
        else
        {
            iTween.MoveTo(obj, iTween.Hash("islocal", true, "position", obj.transform.localPosition + Vector3.down * 200f, "time", 0.7f));
            iTween.RotateTo(obj, new Vector3(0, 0, 20), 0.6f);
            yield return new WaitForSeconds(0.5f);
            iTween.ScaleTo(obj, new Vector3(0, 0, 0), 2f);
        }

        if (mEnenmyCardList.Count > 0)
        {
            UIGrid grid = mOnFightView.EnemyCardTemple.transform.parent.GetComponent<UIGrid>();

            // The remaining cards slide to slots i × cellWidth, the same spacing CreatEnenmyCard
            // uses.
            for (int i = 0; i < mEnenmyCardList.Count; i++)
            {
                iTween.MoveTo(mEnenmyCardList[i], iTween.Hash("islocal", true, "position", Vector3.zero + Vector3.left * i * grid.cellWidth, "time", 0.5f));
            }
        }

        yield return new WaitForSeconds(0.5f);
        Destroy(obj);
    }
    /// <summary>
    /// Removes the card at pos from the team's hand and animates it away. pos has to be a valid
    /// index, or the lookup throws. A played card flies to the UseskillEF effect or to the view's
    /// position, while a burned card only runs its destroy animation.
    /// </summary>
    public void DestroySkillCard(int pos, int team, bool beBurning = false)//团队出牌技能卡的释放情况
    {
        ArrayList<SkillCard> skillPool = mCardSkillPools[team];

        SkillCard skillCard = skillPool[pos];

        mCardSkillPools[team].Remove(skillCard);
        if (skillCard.Card != null && skillCard.Card.GetComponentInChildren<BoxCollider>() != null)
        {
            // Disabling the collider stops the card from being clicked again while it animates
            // out.
            skillCard.Card.GetComponentInChildren<BoxCollider>().enabled = false;
        }
        else
        {
            return;
        }
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (SkillMark[i] != null)
            {
                SkillMark[i].SetActive(false);
            }
        }
        mOnFightView.HideSkillTaget();
        if (!beBurning)
        {

            TweenAlpha tweenAlpha = skillCard.Card.GetComponent<TweenAlpha>();
            TweenRotation tweenRotation = skillCard.Card.GetComponent<TweenRotation>();
            tweenAlpha.ResetToBeginning();
            tweenRotation.ResetToBeginning();
            tweenRotation.enabled = true;

            Vector3 pos1 = mOnFightView.transform.position;
            if (mOnFightView.UseskillEF != null)
            {
                pos1 = mOnFightView.UseskillEF.transform.position;
            }
            iTween.MoveTo(skillCard.Card, pos1, 0.5f);
        }

        UI_SkillCardAnimation animation = skillCard.Card.GetComponent<UI_SkillCardAnimation>();
        if (animation != null)
        {
            // The card is deactivated and reactivated right after a UIPanel is added, so its
            // components run their enable step again with that panel in place before the destroy
            // animation starts.
            UIPanel forceDestroyPanel = skillCard.Card.GetComponent<UIPanel>();
            if (forceDestroyPanel == null)
            {
                forceDestroyPanel = skillCard.Card.AddComponent<UIPanel>();
                skillCard.Card.SetActive(false);
                skillCard.Card.SetActive(true);
            }
            animation.OnDestroyAnimation(beBurning, mOnFightView.OnDestroySkillCard);
        }
    }

    /// <summary>
    /// Marks each card in the team's hand usable when the AP printed on its label is at most
    /// playerAP and no status icon is showing; for example, label "3" with 2 AP disables the card.
    /// The cost is read from the label text, not from SkillCard.Cost, and text that is not a number
    /// throws.
    /// </summary>
    public void SetSkillSate(int playerAP, int team)
    {
        UI_HeroDetail_SkillElement skillDetail = null;
        int skillAP = 10;
        ArrayList<SkillCard> cardList = mCardSkillPools[team];
        int len = cardList.Count;
        for (int i = 0; i < len; ++i)
        {
            skillDetail = cardList[i].Card.GetComponent<UI_HeroDetail_SkillElement>();
            skillAP = int.Parse(skillDetail.SkillAp.text);
            if (skillAP <= playerAP && !skillDetail.StateIcon.gameObject.activeSelf)
            {
                skillDetail.SetSkillState(true);
            }
            else
            {
                skillDetail.SetSkillState(false);
            }
        }
    }

    /// <summary>
    /// 战斗结束，清理战场，并创建战斗结算页面
    /// </summary>
    protected void BattleOver(UIEventListener.VoidDelegate oncloseUI, bool iswin)
    {
        //此处公共逻辑直接写在基类里面

        int enemyTeam = 1 ^ mPlayerTeam;

        // Ends the battle. Living heroes face forward again, the camera resets, the action queue
        // empties, game speed returns to default, DEEPENING is removed from the player's heroes
        // and the HP bars are hidden.
        Quaternion myTeamQuaternion = (mPlayerTeam == 0) ? BattleData.AttackerRotation : BattleData.DefenderRotation;
        Quaternion enemyTeamQuaternion = (mPlayerTeam == 0) ? BattleData.DefenderRotation : BattleData.AttackerRotation;

        mBattleCamera.SetResetMovement(BattleCamera.CameraPathType.Reset);
        mActionSpriteQueue.Clear();
        AppBridge.Instance.SetGameSpeed(BattleData.DEFAULT_SPEED);
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (mSpriteTeam[mPlayerTeam, i].Hp > 0)
            {
                mSpriteTeam[mPlayerTeam, i].transform.rotation = myTeamQuaternion;
            }
            if (mSpriteTeam[enemyTeam, i].Hp > 0)
            {
                mSpriteTeam[enemyTeam, i].transform.rotation = enemyTeamQuaternion;
            }
            mSpriteTeam[mPlayerTeam, i].DestroyBuff(SkillState.SpecialEffect.DEEPENING, true);
            mSpriteTeam[mPlayerTeam, i].HpSlider.SetActive(false);
            if (mSpriteTeam[enemyTeam, i].HpSlider != null)
            {
                mSpriteTeam[enemyTeam, i].HpSlider.SetActive(false);
            }

        }

        // The views are set to null after closing, so later calls guarded on mOnFightView, such as
        // _OnHeroDie, OnGetNewCard or the pile pruning, do nothing.
        if (mBeforeFightView != null)
        {
            mBeforeFightView.ClosedUI(0);//关闭前置ui界面
            mBeforeFightView = null;
        }
        if (mOnFightView != null)
        {
            mOnFightView.ClosedUI(0);
            mOnFightView = null;
        }
        if (mAfterFightView != null)
        {
            mAfterFightView.ClosedUI(1f);
            mAfterFightView = null;
        }

        if (BattleScene != null)
        {
            Lobby_Hide lobby_HideCmp = BattleScene.GetComponentInChildren<Lobby_Hide>();
            if (lobby_HideCmp != null)
            {
                // Every point on the scene's Lobby_Hide component is set back to true.
                if (lobby_HideCmp.Points != null && lobby_HideCmp.Points.Length > 0)
                {
                    for (int i = 0; i < lobby_HideCmp.Points.Length; i++)
                    {
                        lobby_HideCmp.SetPoint(i, true);
                    }
                }
            }
        }

        if (iswin)
        {
            StartCoroutine(GameWin(oncloseUI));
        }
        else
        {
            StartCoroutine(GameFailure(oncloseUI));
        }
    }

    IEnumerator GameWin(UIEventListener.VoidDelegate oncloseUI)
    {
        // Waits 2 s, revives dead player heroes and hides the enemies, then waits another 2 s only
        // if someone was revived. After that the camera is placed at the side's end pose and each
        // hero runs to its win spot in 0.3 s before the fireworks and the result UI.
        float battleSettlementTime = 2f;//战斗后延迟处理时间

        bool heroRevive = false;  //骑士是否复活
        float heroReviveTime = 0.0f;      //骑士复活时间
        float heroMoveTime = 0.3f;     //骑士移动时间
        float winAnimationLength = 1f; // 胜利动画时间

        int enemyTeam = 1 ^ mPlayerTeam;

        Quaternion myTeamQuaternion = (mPlayerTeam == 0) ? BattleData.AttackerRotation : BattleData.DefenderRotation;

        yield return new WaitForSeconds(battleSettlementTime);

        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (mSpriteTeam[mPlayerTeam, i].Sprite != null && mSpriteTeam[mPlayerTeam, i].Hp <= 0)
            {
                mSpriteTeam[mPlayerTeam, i].OnRevive();           //英雄复活
                heroRevive = true;
            }
            mSpriteTeam[enemyTeam, i].gameObject.SetActive(false);
        }

        heroReviveTime = heroRevive ? 2f : 0.0f; //有骑士复活
        //移动逻辑
        yield return new WaitForSeconds(heroReviveTime);
        Vector3 winPos;
        Hashtable hashParams;
        // Stopping the camera's tweens first keeps a running camera path from overriding the fixed
        // end pose set next.
        iTween.Stop(Camera.main.gameObject);

        Camera.main.transform.position = (mPlayerTeam == 0) ? mBattleCamera.AttackerBattleOverCameraPos : mBattleCamera.DeffenderBattleOverCameraPos;
        Camera.main.transform.eulerAngles = (mPlayerTeam == 0) ? mBattleCamera.AttackerBattleOverCameraEulerAngle : mBattleCamera.DeffenderBattleOverCameraEulerAngle;
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (mSpriteTeam[mPlayerTeam, i].Sprite == null)
            {
                continue;
            }
            winPos = (mPlayerTeam == 0) ? BattleData.AttackerWinPos[i] : BattleData.DefenderWinPos[i];
            hashParams = new Hashtable();

            mSpriteTeam[mPlayerTeam, i].transform.LookAt(winPos);
            mSpriteTeam[mPlayerTeam, i].Sprite.AnimationPlay(Hero.AnimationName.STAND, Hero.AnimationName.WARCRY, true);
            hashParams.Add("position", winPos);
            hashParams.Add("time", heroMoveTime);
            hashParams.Add("easetype", iTween.EaseType.linear);

            // A linear 0.3 s move toward winPos; the hero was turned with LookAt, and its rotation
            // is restored after the wait.
            iTween.MoveTo(mSpriteTeam[mPlayerTeam, i].gameObject, hashParams);
        }

        yield return new WaitForSeconds(heroMoveTime);


        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
        {
            if (mSpriteTeam[mPlayerTeam, i].Sprite != null)
            {
                mSpriteTeam[mPlayerTeam, i].Sprite.AnimationPlay(Hero.AnimationName.WARCRY, Hero.AnimationName.IDLE, true);
            }
            mSpriteTeam[mPlayerTeam, i].transform.rotation = myTeamQuaternion;
        }

        StartCoroutine(PlayFireWorks());

        // The result UI is opened only once; a second end-of-battle call finds mAfterFightView set
        // and logs an error.
        if (mAfterFightView == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AfterFight, GUIBridge.UI_Root);
            if (obj != null)
            {
                mAfterFightView = obj.AddComponent<UI_AfterFight_Logic>();
                mAfterFightView.OpenUI(true, this, oncloseUI);
                for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; ++i)
                {
                    if (mSpriteTeam[mPlayerTeam, i].Sprite != null)
                    {
                        mSpriteTeam[mPlayerTeam, i].Sprite.AnimationPlay(Hero.AnimationName.FIGHT_MATCH_WIN, Hero.AnimationName.WARCRY, false);
                    }
                }
                // The win animation's length is read from the hero at position 1 when it has a
                // Sprite.
                Animation anim = (mSpriteTeam[mPlayerTeam, 1].Sprite != null) ? mSpriteTeam[mPlayerTeam, 1].Sprite.GetComponent<Animation>() : null;
                if (anim != null)
                {
                    winAnimationLength = anim[Hero.AnimationName.FIGHT_MATCH_WIN.ToString()].length;
                }
            }
        }
        else
        {
            LogListener.LogError("重复收到PVP战斗结束消息");
        }
    }

    IEnumerator GameFailure(UIEventListener.VoidDelegate oncloseUI)
    {
        // Waits 1.5 s, then opens the result UI in its failure mode, once per battle.
        float battleSettlementTime = 1.5f;//战斗后延迟处理时间

        yield return new WaitForSeconds(battleSettlementTime);

        if (mAfterFightView == null)
        {
            GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_AfterFight, GUIBridge.UI_Root);
            if (obj != null)
            {
                mAfterFightView = obj.AddComponent<UI_AfterFight_Logic>();
                mAfterFightView.OpenUI(false, this, oncloseUI);
            }
        }
        else
        {
            LogListener.LogError("重复收到PVP战斗结束消息");
        }
    }

    /// <summary>
    /// Spawns 10 fireworks 0.1 s apart, picking each one of the 4 effects at random (integer range
    /// 0 to 3). X lies between 20% and 80% and Y between 70% and 90% of the viewport, both measured
    /// at distance 9, and Z is the depth of the player's position 1. Each firework is destroyed
    /// after 3 s.
    /// </summary>
    IEnumerator PlayFireWorks()
    {
        GameObject fireworks = null;
        Vector3 fireWorkPos = Vector3.zero;
        float playDistance = 9.0f;
        float leftLimit = Camera.main.ViewportToWorldPoint(new Vector3(0.2f, 0, playDistance)).x;//烟火左边界
        float rightLimit = Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0, playDistance)).x;//烟花右边界
        float topLimit = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.9f, playDistance)).y;//烟花上限
        float belowLimit = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.7f, playDistance)).y; //烟花下限
        string[] fireWorksName = new string[4];
        fireWorksName = new string[4] { "Fx_ui_win_01", "Fx_ui_win_02", "Fx_ui_win_03", "Fx_ui_win_04" };
        int myTeam = mPlayerTeam;
        for (int i = 0; i < 10; i++)
        {
            playDistance = BattleData.SpritePos[myTeam, 1].z;
            fireWorkPos = new Vector3(UnityEngine.Random.Range(leftLimit, rightLimit), UnityEngine.Random.Range(belowLimit, topLimit), playDistance);
            fireworks = GUIBridge.Instance.CreatEffect(fireWorksName[UnityEngine.Random.Range(0, 4)]);
            if (fireworks != null)
            {
                fireworks.transform.parent = mGameRoot.transform;
                fireworks.transform.position = fireWorkPos;
                Destroy(fireworks, 3.0f);
            }
            yield return new WaitForSeconds(0.1f);
        }
        fireworks = null;
    }

    /// <summary>
    /// Shuffles the whole pile in place; hand cards are not affected.
    /// </summary>
    public void ShuffleCard(int team)
    {
        mGlobalCardPile[team].Shuffle();
    }
    /// <summary>
    /// Switches between default and double speed. A timeScale below the default, such as 0, matches
    /// neither branch and is left as it is, but whatever timeScale is current is still saved under
    /// a per-player key.
    /// </summary>
    protected void _SwichGameSpeed(GameObject btn)
    {
        if (Time.timeScale >= BattleData.DOUBLE_SPEED)
        {
            AppBridge.Instance.SetGameSpeed(BattleData.DEFAULT_SPEED);
        }
        else if (Time.timeScale >= BattleData.DEFAULT_SPEED)
        {
            AppBridge.Instance.SetGameSpeed(BattleData.DOUBLE_SPEED);
        }
        PlayerPrefsData.TryAndSetFloatValue("BattleSpeed|" + PlayerPrefsBridge.Instance.PlayerIdx, Time.timeScale);
        if (mOnFightView != null)
        {
            mOnFightView.OnBattleSpeedChange();
        }
        LogListener.Log("当前游戏速率  = " + Time.timeScale);
    }


    /// <summary>
    /// Drops the references to heroes, materials, piles and views and closes any open views.
    /// GameObject.Destroy on the camera component removes only that component, not its GameObject.
    /// </summary>
    protected override void OnDestroy()
    {
        //这些引用不清空会导致内存泄漏

        mActorSprite = null;
        mSpriteTeam = null;
        mSelectedSprite = null;
        DodgeMaterial = null;
        IllusionMaterial = null;
        PetrifyMaterial = null;

        if (mActionSpriteQueue != null)
        {
            mActionSpriteQueue.Clear();
            mActionSpriteQueue = null;
        }
        mGlobalCardPile = null;
        mExitBattleApp = null;
        if (mOnFightView != null)
        {
            mOnFightView.ClosedUI(0);
            mOnFightView = null;
        }
        if (mAfterFightView != null)
        {
            mAfterFightView.ClosedUI(1f);
            mAfterFightView = null;
        }
        GameObject.Destroy(mBattleCamera);

    }


    /// <summary>
    /// Loads each special rule by id and copies its (halo type, value) pairs, all tagged with the
    /// rule's ObjectiveType. An id with no rule is logged and skipped, and a halo type already
    /// present is logged and the first value kept.
    /// </summary>
    protected void SetSpecialHalo(int[] specialIdx)
    {
        if (specialIdx == null || specialIdx.Length <= 0)
        {
            return;
        }
        SpecialHaloSkill psh = null;
        for (int i = 0; i < specialIdx.Length; ++i)
        {
            psh = SpecialHaloSkill.SpecialHaloSkillFetcher.GetSpecialHaloSkillCopy(specialIdx[i]);
            if (psh == null)
            {
                LogListener.LogError("没找到匹配的SpecialHaloSkill specialIdx = " + specialIdx[i]);
                continue;
            }
            foreach (var item in psh.SpecialHaloList)
            {
                if (specialHalo.ContainsKey(item.Key))
                {
                    LogListener.LogError("当前战斗特殊规则已存在，重复的规则！SpecialHalos = " + item.Key);
                }
                else
                {
                    specialHalo.Add(item.Key, new SpecialHaloValue() { Paramater = item.Value, TargetType = psh.ObjectiveType });
                }
            }
        }
    }

    /// <summary>
    /// Returns the rule's value when it applies to the team: ALL for both teams, SIDE only for the
    /// enemy team and SELF only for the player team. Otherwise it returns 1.0, except for INIT_AP,
    /// which falls back to BattleData.INIT_AP; for example, a SELF COST rule of 0.8 gives 0.8 for
    /// the player and 1.0 for the enemy.
    /// </summary>
    private float GetMultiplier(SpecialHaloType sh, int team)
    {
        SpecialHaloValue value;
        if (specialHalo.TryGetValue(sh, out value))
        {
            if (value.TargetType == SkillState.ObjectiveType.ALL
                || (value.TargetType == SkillState.ObjectiveType.SIDE && team == (1 ^ mPlayerTeam)) //敌方
                || (value.TargetType == SkillState.ObjectiveType.SELF && team == mPlayerTeam)) //己方
            {
                return value.Paramater;
            }
        }
        //起始AP规则未生效时返回基础起始AP
        if(sh == SpecialHaloType.INIT_AP)
        {
            return BattleData.INIT_AP;
        }
        return 1.0f;
    }
    /// <summary>
    /// 物理伤害倍数
    /// </summary>
    public float PhysicDamageMultiplier(int team)
    {
        return GetMultiplier(SpecialHaloType.ATK, team);
    }
    /// <summary>
    /// 魔法伤害倍数
    /// </summary>
    public float MagicDamageMultiplier(int team)
    {
        return GetMultiplier(SpecialHaloType.INT, team);
    }
    /// <summary>
    /// DOT技能持续时间
    /// </summary>
    public float DotLifeTimeMultiplier(int team)
    {
        return GetMultiplier((SpecialHaloType.FREQUENCY), team);
    }
    /// <summary>
    /// 品茶治疗数值倍数
    /// </summary>
    public float HealMultiplier(int team)
    {
        return GetMultiplier(SpecialHaloType.HEAL, team);
    }
    /// <summary>
    /// 首回合AP加成
    /// </summary>
    public float InitAPMultiplier(int team)
    {
        // Unlike the other wrappers, this returns a starting AP amount, BattleData.INIT_AP, when
        // no rule applies, rather than a factor of 1.
        return GetMultiplier(SpecialHaloType.INIT_AP, team);
    }
    /// <summary>
    /// 物理防御倍数
    /// </summary>
    public float PhyDefMultiplier(int team)
    {
        return GetMultiplier(SpecialHaloType.DEF, team);
    }
    /// <summary>
    /// 魔法防御倍数
    /// </summary>
    public float MagicDefMultiplier(int team)
    {
        return GetMultiplier(SpecialHaloType.RES, team);
    }
    /// <summary>
    /// 卡牌AP减少倍数
    /// </summary>
    public float SkillCostMultiplier(int team)
    {
        // Used by OnGetNewCard to scale team-0 card costs before rounding.
        return GetMultiplier(SpecialHaloType.COST, team);
    }
    /// <summary>
    /// 血量倍数
    /// </summary>
    public float HPMultiplier(int team)
    {
        return GetMultiplier(SpecialHaloType.VIT, team);
    }
}
