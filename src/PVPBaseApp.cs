using System;
using System.Runtime.InteropServices;
using System.IO;
using UnityEngine;
using WelbeDex.Classes;
using WelbeDex.Utils;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Factory;
using WelbeDex.NetWork;
using ElvaZoEngine.Core;
using ElvaZoEngine.Net;
using Pathfinding.Serialization.JsonFx;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Configs;
using WelbeDex.Classes.DataDesc.Observers;
using MovementEffects;
using static Controller;

public class PVPBaseApp : BattleApp
{
    #region Field

    private UI_PVPReady_Logic mPVPReadyView;  //PVP准备界面
    private UI_Countdown_Logic mCountdownView;  //倒计时界面

    protected string mEnemyName = null;

    long mStandByEndTime = 0;
    long mRecoverApTime = 0;//刷新AP的时间（毫秒）
    long mStartApTime = 0;//刷新AP的时间（毫秒）

    long mSendCardTime = 0;//刷新发牌时间（毫秒）
    long mStartCardTime = 0;//刷新发牌时间（毫秒）

    long mCardTimer = 0;
    long mAPTimer = 0;
    long fixValue = 350;//让动画延迟处理的时间毫秒

    #endregion

    protected override void Awake()
    {
        base.Awake();
        mPVPReadyView = GUIBridge.UI_Root.GetComponentInChildren<UI_PVPReady_Logic>();
    }

    protected void OnLevelLoaded(GameObject root, IPacket iPacket, string uuid, Hero[] AttackerQueue, Hero[] DefenderQueue)
    {
        base.OnLevelLoaded(root, iPacket);

        GUIBridge.Instance.UICamera.transform.localScale = Vector3.one * 0.1f;
        mBattleCamera = Camera.main.gameObject.AddComponent<BattleCamera>();
        mBattleCamera.mBattleRes = mGameRoot;
        mBattleCamera.InitBattleCamera((HTeam)mPlayerTeam);


        GameObject playerTeam = new GameObject(HTeam.Player + string.Empty);
        playerTeam.transform.parent = mGameRoot.transform;

        for (int i = 0; i < (int)HTeam.InitialTeam; i++)
        {
            for (int j = 0; j < BattleData.MAX_QUEUE_NUMBER; j++)
            {
                Hero hero = i == 0 ? AttackerQueue[j] : DefenderQueue[j];

                PVPController spriteController = new GameObject(((HTeam)i) + "_" + j).AddComponent<PVPController>() as PVPController;
                spriteController.transform.position = BattleData.SpritePos[i, j];
                spriteController.transform.rotation = Quaternion.Euler(Vector3.up * 180 * i);
                spriteController.gameObject.transform.parent = playerTeam.transform;
                spriteController.Init(playerTeam, this, i, j, _GetDamageTargetFunc, _OnHeroDie);
                mSpriteTeam[i, j] = spriteController;

                if (hero == null)
                    continue;
                spriteController.LoadHero(hero);

                if (mPlayerTeam == i)
                {
                    CapsuleCollider cc = spriteController.transform.GetComponentInChildren<CapsuleCollider>();
                    if (cc != null && cc.enabled == false)
                    {
                        cc.enabled = true;
                    }
                }
            }
        }


        GameObject battleRoot = GameObject.Find("Battle");
        if (battleRoot != null)
        battleRoot.transform.eulerAngles = (int)mPlayerTeam * Vector3.up * 180;

        GameObject roleInfo = GUIBridge.Instance.OpenUISync(GUIBridge.UI_BeforeFight, GUIBridge.UI_Root);
        if (roleInfo != null)
        {
            mBeforeFightView = roleInfo.AddComponent<UI_BeforeFight_Logic>();
            HTeam team = (HTeam)mPlayerTeam;
            mBeforeFightView.OpenUI(0.5f, mSpriteTeam, team, _OnFleeBattleDelegate, _OnBeReadyDelegate, _OnDetailDelegate, _OnChangePosDelegate, _OnSkillDelegate, _OnClickDetailBack);
#if !UNITY_EDITOR
            mBeforeFightView.HideInteractionBtn();
#endif
            
            mAppLoaded = true;
        }

        GameObject OnFight = GUIBridge.Instance.OpenUISync(GUIBridge.UI_OnFight, GUIBridge.UI_Root);
        if (OnFight != null)
        {
            mOnFightView = OnFight.AddComponent<UI_OnFight_Logic>();
            mOnFightView.OpenUI(_OnFleeBattleDelegate, _OnCastSpellDelegate, _SwichGameSpeed);
            
            mOnFightView.HideUI();
        }
    }


    

    #region Server Calllback

    public void S2C_SnapshotProgress(BinaryReader ios)
    {

    }

    public void S2C_Standby(BinaryReader ios)
    {
       
    }

    //准备播放
    public void _OnBeReadyDelegate(GameObject obj)
    {
        mBattleCamera.SetResetMovement(BattleCamera.CameraPathType.Reset);
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
        {
            mSpriteTeam[mPlayerTeam, i]._OnTurnBack(false);
        }
    }

    #endregion

    public void S2C_SnapshotReadStatus(BinaryReader ios)
    {
    }

    public void S2C_PVPFighting(BinaryReader ios)
    {
    }

    //替换
    public override void _OnChangePosDelegate(GameObject btn)
    {
        int originPos = mSelectedSprite.Pos;
        int targetPos = int.Parse(btn.transform.parent.name.Split(new char[] { '_' })[1]);
    }

    public void S2C_TransposalHero(BinaryReader ios)
    {
    }

    public void S2C_SnapshotAP(BinaryReader ios)
    {
    }

    public void S2C_SnapshotAddSkillCard(BinaryReader ios)
    {
    }

    /// <summary>
    /// 离场技能卡
    /// </summary>
    /// <param name="ios"></param>
    public void S2C_SnapshotDestroySkillCard(BinaryReader ios)
    {

    }

    public void S2C_SnapshotSkillState(BinaryReader ios)
    {
    }

    public void S2C_SnapshotSpecialState(BinaryReader ios)
    {
    }

    public void S2C_SnapshotSkillDamage(BinaryReader ios)
    {
    }

    public void S2C_SnapshotStartAction(BinaryReader ios)
    {
    }

    protected override void FixedUpdate()
    {
        if (mStage == BattleStage.Ready && mPVPReadyView != null)
        {
            if (mPVPReadyView.EndWaitTime - GameClient.ServerTime <= 0)
            {
                mPVPReadyView.CloseUI();
                mPVPReadyView = null;
            }
        }
        else if (mStage == BattleStage.Fight)
        {
            if (mSendCardTime > mStartCardTime + mCardTimer)
            {
                mCardTimer += (long)(Time.fixedDeltaTime * 1000);
                long t = mSendCardTime - mStartCardTime;
                float cardpercent = (float)mCardTimer / (float)t;
                if (mOnFightView != null)
                {
                    mOnFightView.UpDateTimer(cardpercent, cardpercent);
                }
            }
            else
            {
                mCardTimer = fixValue;
                mStartCardTime = mSendCardTime;
            }

            if (mRecoverApTime > mStartApTime + mAPTimer)
            {
                mAPTimer += (long)(Time.fixedDeltaTime * 1000);
                long t = mRecoverApTime - mStartApTime;
                float percent = (float)mAPTimer / (float)t;
                if (mOnFightView != null)
                {
                    mOnFightView.UpdatePlayerApValue(PlayerMaxAp, AP, percent);
                }
            }
            else
            {
                mAPTimer = fixValue;
                mStartApTime = mRecoverApTime;
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (mActorSprite != null && mActorSprite.State == ActionState.End)
        {
            mActorSprite = null;
        }
        else if (mStage == BattleStage.End && mActorSprite == null)
        {
            mStage = BattleStage.SnapEnd;
        }

    }

    protected override void OnCastSpell(int skillPos, int heroPos)
    {
        SkillCard card = mCardSkillPools[mPlayerTeam][skillPos];
        if (!card.isValid)
        {
            LogListener.LogError("技能选择下标越界" + mCardSkillPools[mPlayerTeam].Count + "[" + skillPos + "]");
            return;
        }
        if (card.SpellCaster.IsAlive && !card.SpellCaster.IsSilence && card.Cost <= mAp)
        {
            SkillState skillState = card.Skill.FirstDamageSkillState;
            int team = skillState.Team == SkillState.ObjectiveTeam.Ally ? card.SpellCaster.TeamIdx : 1 ^ card.SpellCaster.TeamIdx;
        }
    }

    //逃跑
    public void _OnFleeBattleDelegate(GameObject obj)
    {
        obj.SetActive(false);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.PvpCancel());
    }

    protected void ClearApp()
    {
        if (mBeforeFightView != null)
        {
            mBeforeFightView.ClosedUI();
            mBeforeFightView = null;
        }
        if (mPVPReadyView != null)
        {
            mPVPReadyView.ClosedUI(1f);
            mPVPReadyView = null;
        }
        if (mCountdownView != null)
        {
            mCountdownView.ClosedUI();
            mCountdownView = null;
        }
        if (mOnFightView != null)
        {
            mOnFightView.ClosedUI();
            mOnFightView = null;
        }
        if (mAfterFightView != null)
        {
            mAfterFightView.ClosedUI(1f);
            mAfterFightView = null;
        }
    }

    protected override void OnServLoaded(BinaryReader ios)
    {

    }
}
