/*
 * Scripts the tutorial boss fight on top of PVEApp's battle loop. InitApp builds both teams, loads
 * a levelled hero only into slot 0 of each, opens the health bar UI with its fight button hidden
 * and the in-fight UI, and fills AP and MP. Slots 1 and 2 are filled later by the summon methods.
 * Update works as a step machine: Step counts the scripted beats and mWaitTime both pauses
 * base.Update and hands over between beats. Dialogue callbacks, OnCastSpell and OnMonsterSkill
 * advance Step or toggle mWaitTime. The battle is won once an action finishes with monster slot 0
 * at zero HP, after which Settlementbattle clears the monsters and sends the player to the lobby.
 */
using System.IO;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.UI.BeforeFight;
using WelbeDex.Classes.UI.OnFight;
using WelbeDex.Classes.Utils;
using UnityEngine;

public class NewGuideBattleApp : PVEApp
{
    /// <summary>
    /// Controller in player slot 0, set in InitApp only when the hero data is found. Update does
    /// nothing while it is null.
    /// </summary>
    public HeroController PlayerController;

    /// <summary>
    /// Index of the current scripted beat, with values 0 through 12 checked in Update. It is
    /// advanced by Update, the dialogue callbacks and OnCastSpell.
    /// </summary>
    private int Step;
    /// <summary>
    /// When true, base.Update is skipped, so the normal battle flow pauses. Several steps also
    /// require it set or cleared before they fire.
    /// </summary>
    private bool mWaitTime;

    private GameObject mHeroRoot;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Left empty, so no server data is read for this battle.
    /// </summary>
    protected override void OnServLoaded(BinaryReader ios)
    {
    }

    protected override void Update()
    {
        if (PlayerController == null)
        {
            return;
        }

        if (mStage == BattleStage.Fighting)
        {
            if (mActorSprite == null)
            {
                // Beat 0: in round 3 with no action running, the first dialogue opens. The
                // DialogueUI check stops it reopening every frame, and FirstConversation moves
                // Step to 1.
                if (BattleRound == 3 && Step == 0 &&
                    GUIBridge.Instance.DialogueUI == null)
                {
                    GUIBridge.Instance.OpenDialogueUI(210000003,
                                                      FirstConversation);
                    mWaitTime = true;
                }

                // Beat 1 gives the player one fixed skill card and moves Step to 2. Step 2 waits
                // for mWaitTime to clear, which happens when the player casts a card through
                // OnCastSpell.
                if (BattleRound == 3 && Step == 1 && mWaitTime)
                {
                    Skill skillCopy = Skill.SkillFetcher.GetSkillCopy(120003201);

                    if (skillCopy != null)
                    {
                        OnGetNewCard(PlayerController, skillCopy, 0.2f);
                    }

                    Step++;
                    mWaitTime = true;
                }
            }
        }

        // Beat 2: monster slot 0 uses its ultimate. OnMonsterSkill clears mWaitTime so base.Update
        // can play it, and Step becomes 3.
        if (Step == 2 && !mWaitTime && mActorSprite == null)
        {
            int otherTeam = 1;

            if (!mSpriteTeam[otherTeam, 0].IsEmpty)
            {
                Skill skillCopy = mSpriteTeam[otherTeam, 0].Sprite.UltimateSkill;

                if (skillCopy != null)
                {
                    OnMonsterSkill(mSpriteTeam[otherTeam, 0], skillCopy);
                }
            }
            Step++;
        }

        // Beat 3 waits for the player to reach 0 HP; the dialogue's callback then moves Step to 4.
        if (PlayerController.Hp == 0 && Step == 3 &&
            GUIBridge.Instance.DialogueUI == null)
        {
            GUIBridge.Instance.OpenDialogueUI(210000006, SecondConversation);
            mWaitTime = true;
        }

        if (PlayerController.Hp == 0 && Step == 4 && mWaitTime)
        {
            // Invoke by name: the teammates appear after 1 second and the next dialogue opens at 3
            // seconds. AfterTeammateConversation makes Step 6, and casting the card it grants
            // makes it 7 in OnCastSpell.
            Invoke("SummomTeammate", 1.0f);
            Invoke("StartConversation", 3.0f);
            Step++;
        }

        // Beat 7 needs the player revived above 0 HP. The boss dialogue's close summons monsters
        // and sets Step to 9.
        if (PlayerController.Hp > 0 && Step == 7 && !mWaitTime &&
            GUIBridge.Instance.DialogueUI == null)
        {
            mWaitTime = true;
            GUIBridge.Instance.OpenDialogueUI(210000008, AfterBossConversation);
            Step++;
        }

        if (!mWaitTime && Step == 9 &&
            GUIBridge.Instance.DialogueUI == null)
        {
            // Beat 9 calls the callback directly with no dialogue, moving Step to 10 with
            // mWaitTime set.
            AfterMonsterSummomConversation(null);
            mWaitTime = true;
        }

        // Beat 10: monster slot 1 uses its ultimate, and the player gets teammate slot 2's
        // ultimate card. Step 11 then waits for that card or another to be cast.
        if (Step == 10 && mWaitTime && mActorSprite == null)
        {
            int otherTeam = 1;

            if (!mSpriteTeam[otherTeam, 1].IsEmpty)
            {
                Skill skillCopy = mSpriteTeam[otherTeam, 1].Sprite.UltimateSkill;

                if (skillCopy != null)
                {
                    OnMonsterSkill(mSpriteTeam[otherTeam, 1], skillCopy);
                }
            }
            Step++;

            // otherTeam is reused as 0, the player team, for the card grant.
            otherTeam = 0;
            OnGetNewCard(mSpriteTeam[otherTeam, 2], mSpriteTeam[otherTeam, 2].Sprite.UltimateSkill, 0.3f);
            mWaitTime = true;
        }

        // Beat 11: monster slot 2 uses its ultimate, which moves Step to 12.
        if (Step == 11 && !mWaitTime && mActorSprite == null)
        {
            int otherTeam = 1;

            if (!mSpriteTeam[otherTeam, 2].IsEmpty)
            {
                Skill skillCopy = mSpriteTeam[otherTeam, 2].Sprite.UltimateSkill;

                if (skillCopy != null)
                {
                    OnMonsterSkill(mSpriteTeam[otherTeam, 2], skillCopy);
                }
            }
            Step++;
        }




        // At Step 12, whenever both the player's card pile and skill pool are empty, four cards
        // are dealt. Teammate slot 1 gets its ultimate and unique at delay 0.3, and the player
        // gets slot 0's pair at 0.6.
        if (Step == 12 && mGlobalCardPile != null && mGlobalCardPile[mPlayerTeam] != null
            && mGlobalCardPile[mPlayerTeam].Count <= 0
            && mCardSkillPools != null && mCardSkillPools[mPlayerTeam] != null
            && mCardSkillPools[mPlayerTeam].Count <= 0)
        {
            Skill skillCopy;

            skillCopy = mSpriteTeam[mPlayerTeam, 1].Sprite.UltimateSkill;
            OnGetNewCard(mSpriteTeam[mPlayerTeam, 1], skillCopy, 0.3f);

            skillCopy = mSpriteTeam[mPlayerTeam, 1].Sprite.UniqueSkill;
            OnGetNewCard(mSpriteTeam[mPlayerTeam, 1], skillCopy, 0.3f);

            skillCopy = mSpriteTeam[mPlayerTeam, 0].Sprite.UltimateSkill;
            OnGetNewCard(PlayerController, skillCopy, 0.6f);

            skillCopy = mSpriteTeam[mPlayerTeam, 0].Sprite.UniqueSkill;
            OnGetNewCard(PlayerController, skillCopy, 0.6f);
        }

        // Clearing the finished actor lets the steps that require no running action fire. A win is
        // checked only on monster slot 0.
        if (mActorSprite != null && mActorSprite.State == Controller.ActionState.End)
        {
            mActorSprite = null;

            int otherTeam = 1;

            if (mSpriteTeam[otherTeam, 0].Hp <= 0)
            {
                mStage = BattleStage.Result;
                Settlementbattle(BattleResult.Win);
            }
        }
        if (!mWaitTime)
        {
            base.Update();
        }
    }

    /// <summary>
    /// Builds both teams, the battle camera and the fight UIs. It is called by NewGuideApp each
    /// time the battle is entered.
    /// </summary>
    public void InitApp(GameObject root)
    {
        mGameRoot = root;

        mHeroRoot = new GameObject(Controller.HTeam.Player + "");
        mHeroRoot.transform.parent = mGameRoot.transform;

        mBattleCamera = Camera.main.gameObject.AddComponent<BattleCamera>();
        mBattleCamera.mBattleRes = mGameRoot;
        mBattleCamera.InitBattleCamera(Controller.HTeam.Player);

        LocalAppSetting.Instance.ChangeBGM(GameSetting.Instance.BossBattleBg);

        for (int ibLoop = 0; ibLoop < BattleData.MAX_QUEUE_NUMBER; ibLoop++)
        {
            int teamNo = 0;
            
            HeroController hero = new GameObject(Controller.HTeam.Player + "_" + ibLoop).
                                                AddComponent<HeroController>();
            hero.transform.position = BattleData.SpritePos[teamNo, ibLoop];
            // Turns 180 degrees per team number: team 0 faces 0 degrees and team 1 faces 180.
            hero.transform.rotation = Quaternion.Euler(Vector3.up * 180 * teamNo);
            hero.gameObject.transform.parent = mHeroRoot.transform;
            hero.Init(mHeroRoot, this, teamNo, ibLoop, _GetDamageTargetFunc, _OnHeroDie);
            mSpriteTeam[teamNo, ibLoop] = hero;

            // Level is multiplied by 100 before CalculatedProperties so the stats match the raised
            // level; for example, level 1 becomes 100. Only slot 0 loads a hero.
            Hero myHero = Hero.HeroFetcher.GetHeroCopy(110003005);
            if (ibLoop <= 0)
            {
                if (myHero != null)
                {
                    //进入地牢后英雄数据
                    //加等级和加装备在中间取数据
                    myHero.Level *= 100;
                    myHero.CalculatedProperties(null);
                    hero.LoadHero(myHero);
                    PlayerController = hero;
                }
            }
        }

        GameObject root1 = new GameObject(Controller.HTeam.Monster + "");
        root1.transform.parent = mGameRoot.transform;

        for (int ibLoop = 0; ibLoop < BattleData.MAX_QUEUE_NUMBER; ibLoop++)
        {
            int teamNo = 1;
            HeroController hero = new GameObject(Controller.HTeam.Monster + "_" +
                                                 ibLoop).AddComponent<HeroController>();
            hero.transform.position = BattleData.SpritePos[teamNo, ibLoop];
            hero.transform.rotation = Quaternion.Euler(Vector3.up * 180 * teamNo);
            hero.gameObject.transform.parent = root1.transform;
            hero.Init(root1, this, teamNo, ibLoop,
                      _GetDamageTargetFunc, _OnHeroDie);
            mSpriteTeam[teamNo, ibLoop] = hero;

            Hero myHero;
            
            // Fetched every iteration, but only slot 0 loads it.
            myHero = Hero.HeroFetcher.GetHeroCopy(110006005);

            if (ibLoop <= 0)
            {
                if (myHero != null)
                {
                    //进入地牢后怪物数据
                    //加等级和加装备在中间取数据
                    myHero.Level *= 100;
                    myHero.CalculatedProperties(null);
                    hero.LoadHero(myHero);
                }
            }
        }

        //顶部血条
        GameObject ui1 = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BeforeFight,
                                                       GUIBridge.UI_Root);
        // The fight button is hidden, so the battle does not start from this view.
        if (ui1 != null)
        {
            mBeforeFightView = ui1.AddComponent<UI_BeforeFight_Logic>();
            mBeforeFightView.OpenUI(2.5f, mSpriteTeam,
                                    Controller.HTeam.Player,
                                    _OnFleeDelegateDelegate,
                                    _OnFightDelegate,
                                    _OnDetailDelegate,
                                    _OnChangePosDelegate,
                                    _OnSkillDelegate, _OnClickDetailBack);
            // 新手先不让它开始战斗 手动指引
            mBeforeFightView.HideFightBtn();
        }

        GameObject ui = GUIBridge.Instance.OpenUISync(GUIBridge.UI_OnFight, GUIBridge.UI_Root);

        if (ui != null)
        {
            mOnFightView = ui.AddComponent<UI_OnFight_Logic>();
            // open 不调用 hide的原因是，open中显示的也包括自动
            mOnFightView.OpenUI(_OnFleeDelegateDelegate, _OnCastSpellDelegate);
            mOnFightView.CloseSpeedChange();
            mOnFightView.HideUI(false);
        }

        // Both sides' maximum AP, plus AP and MP, all start at MAX_AP.
        PlayerMaxAp = BattleData.MAX_AP;
        MonsterMaxAp = BattleData.MAX_AP;
        AP = BattleData.MAX_AP;
        MP = BattleData.MAX_AP;
        mStage = BattleStage.Start;
        RenderSettings.fog = true;
    }

    public void SetSkill()
    {
    }

    /// <summary>
    /// Clears mWaitTime so a waiting step can go on. It compares the cast card with teammate slot
    /// 2's skills before base.OnCastSpell handles it. The unique skill advances Step (6 to 7); the
    /// ultimate deals the same four cards as beat 12.
    /// </summary>
    protected override void OnCastSpell(int skillPos, int heroPos)
    {
        mWaitTime = false;

        int otherTeam = 0;

        if (!mSpriteTeam[otherTeam, 1].IsEmpty)
        {
            int checkIdx = mSpriteTeam[otherTeam, 2].Sprite.UniqueSkill.Idx;

            if (mCardSkillPools[0][skillPos].Skill.Idx == checkIdx)
            {
                Step++;
            }
            checkIdx = mSpriteTeam[otherTeam, 2].Sprite.UltimateSkill.Idx;

            if (mCardSkillPools[0][skillPos].Skill.Idx == checkIdx)
            {
                Skill skillCopy;

                skillCopy = mSpriteTeam[otherTeam, 1].Sprite.UltimateSkill;
                OnGetNewCard(mSpriteTeam[otherTeam, 1], skillCopy, 0.3f);

                skillCopy = mSpriteTeam[otherTeam, 1].Sprite.UniqueSkill;
                OnGetNewCard(mSpriteTeam[otherTeam, 1], skillCopy, 0.3f);

                skillCopy = mSpriteTeam[otherTeam, 0].Sprite.UltimateSkill;
                OnGetNewCard(PlayerController, skillCopy, 0.6f);

                skillCopy = mSpriteTeam[otherTeam, 0].Sprite.UniqueSkill;
                OnGetNewCard(PlayerController, skillCopy, 0.6f);
            }
        }
        base.OnCastSpell(skillPos, heroPos);
    }

    /// <summary>
    /// The result argument is not read. Every non-empty monster slot is set to 0 HP and killed with
    /// its bar hidden, the SDK events fire when a bridge exists, and the final dialogue leads to
    /// EnterLobby.
    /// </summary>
    public override void Settlementbattle(BattleResult rusult)
    {
        int otherteam = 1;

        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
        {
            if (mSpriteTeam[otherteam,i].IsEmpty == false)
            {
                mSpriteTeam[otherteam,i].Hp = 0;
                mSpriteTeam[otherteam, i].OnHeroDie(mSpriteTeam[otherteam, i]);
                mSpriteTeam[otherteam, i].HpSlider.gameObject.SetActive(false);
            }
        }

        // 发送新手副本指引 情节胜利
        if (AppBridge.Instance.SDKBridge != null)
        {
            // CROSS PLATFORM get player idx
            AppBridge.Instance.SDKBridge.UserGuide(PlayerPrefsBridge.Instance.PlayerIdx, true);
            AppBridge.Instance.SDKBridge.adevent_CompletedTutorial();
        }
        GUIBridge.Instance.OpenDialogueUI(210000009, EnterLobby);
    }

    private void EnterLobby(GameObject btn)
    {
        // Loads the lobby scene with no message.
        SceneBridge.Instance.OnLoadLevel(SceneBridge.Lobby, LevelType.LobbyApp, null);
    }

    /// <summary>
    /// Fills player slots 1 and 2 with levelled heroes, each with a spawn effect destroyed after 3
    /// seconds. Both effect positions match because InitApp placed slot 2 at its SpritePos.
    /// </summary>
    private void SummomTeammate()
    {
    	Controller hero;
        int teamNo;

        // Teammate - Max AP
        teamNo = 0;
        hero = mSpriteTeam[teamNo, 1];

        Vector3 ss = BattleData.SpritePos[teamNo, 1];
        // create minion musson
        GameObject mMusson = GUIBridge.Instance.CreatEffect("Fx_create",
                                                            ss, Quaternion.identity, null);
        Destroy(mMusson, 3f);

        Hero myHero = Hero.HeroFetcher.GetHeroCopy(110004005);

        if (myHero != null)
        {
            myHero.Level *= 100;
            myHero.CalculatedProperties(null);
            hero.LoadHero(myHero);
        }

        // Teammate - Unique AP
        hero = mSpriteTeam[teamNo, 2];

        ss = hero.transform.position;
        mMusson = GUIBridge.Instance.CreatEffect("Fx_create", ss, Quaternion.identity, null);
        Destroy(mMusson, 3f);
        myHero = Hero.HeroFetcher.GetHeroCopy(110007005);

        if (myHero != null)
        {
            myHero.Level *= 100;
            myHero.CalculatedProperties(null);
            hero.LoadHero(myHero);
        }
    }

    /// <summary>
    /// Keeps the battle paused and moves Step 0 to 1.
    /// </summary>
    private void FirstConversation(GameObject btn)
    {
        mWaitTime = true;
        Step++;
    }

    /// <summary>
    /// Keeps the battle paused and moves Step 3 to 4.
    /// </summary>
    private void SecondConversation(GameObject btn)
    {
        mWaitTime = true;
        Step++;
    }

    /// <summary>
    /// Moves Step 9 to 10 with the battle paused.
    /// </summary>
    private void AfterMonsterSummomConversation(GameObject btn)
    {
        mWaitTime = true;
        Step++;
    }

    /// <summary>
    /// Grants teammate slot 2's unique card and moves Step 5 to 6, without changing mWaitTime.
    /// </summary>
    private void AfterTeammateConversation(GameObject btn)
    {
        int otherTeam = 0;
        OnGetNewCard(mSpriteTeam[otherTeam, 2], mSpriteTeam[otherTeam, 2].Sprite.UniqueSkill, 0.6f);
        Step++;
    }

    private void StartConversation()
    {
        GUIBridge.Instance.OpenDialogueUI(210000007, AfterTeammateConversation);
    }

    /// <summary>
    /// Fills monster slots 1 and 2 with levelled heroes and spawn effects, in the same way as
    /// SummomTeammate.
    /// </summary>
    private void SummomMonster()
    {
        Controller hero;
        int teamNo;

        teamNo = 1;
        hero = mSpriteTeam[teamNo, 1];

        Vector3 ss = BattleData.SpritePos[teamNo, 1];

        GameObject mMusson = GUIBridge.Instance.CreatEffect("Fx_create", ss, Quaternion.identity, null);
        Destroy(mMusson, 3f);

        Hero myHero = Hero.HeroFetcher.GetHeroCopy(110009005);

        //召唤boss，更改数据，暂时的操作，见谅
        if (myHero != null)
        {
            myHero.Level *= 100;
            myHero.CalculatedProperties(null);
            hero.LoadHero(myHero);
        }
        hero = mSpriteTeam[teamNo, 2];
        ss = hero.transform.position;
        mMusson = GUIBridge.Instance.CreatEffect("Fx_create", ss, Quaternion.identity, null);
        Destroy(mMusson, 3f);
        myHero = Hero.HeroFetcher.GetHeroCopy(110008005);

        //召唤boss，更改数据，暂时的操作，见谅
        if (myHero != null)
        {
            myHero.Level *= 100;
            myHero.CalculatedProperties(null);
            hero.LoadHero(myHero);
        }
    }

    /// <summary>
    /// After summoning, clears mWaitTime so the Step 9 check can run.
    /// </summary>
    private void AfterBossConversation(GameObject btn)
    {
        SummomMonster();
        mWaitTime = false;
        Step++;
    }

    /// <summary>
    /// Starts the monster's action and clears mWaitTime so base.Update runs it; Update clears
    /// mActorSprite when it ends.
    /// </summary>
    private void OnMonsterSkill(Controller monster, Skill skill)
    {
        monster.OnBeginAction(skill);
        mWaitTime = false;
    }

    /// <summary>
    /// Lets other code pause or resume the battle flow.
    /// </summary>
    public bool WaitTime
    {
        set { mWaitTime = value; }
        get { return mWaitTime; }
    }
}
