/*
 * Combines a chest and a monster into one event. Init builds a child chest behaviour and a hidden
 * child monster behaviour under this object. When the server reply arrives, the trigger dialogue
 * hands over to ChangeToMonster, which swaps the chest for the monster and starts a short attack
 * sequence. Doing advances that sequence from Update time through the EventState values, ending in
 * battle. Destroy unregisters the handler and removes both children.
 */
using System.IO;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using UnityEngine;

public class MultiChestMonsterEventBehaviour : EventBehaviour
{
    /// <summary>
    /// Phases in order: Chest until the server reply, MonsterAttact for the hit sequence,
    /// MonsterAttactOver for a one-second pause, then Fight.
    /// </summary>
    private enum EventState
    {
        Chest,
        MonsterAttact,
        MonsterAttactOver,
        Fight,
    }

    private EventState mState;
    private MultiChestEventBehaviour mChestEvent;
    private MultiMonsterEventBehaviour mMonsterEvent;
    private UI_ChestMonsterEvent_Logic mChestMonsterEventView;
    private Hero[] mHeroes;
    private int mVigorCount;
    private float mTimer;
    private int mAttracTimes;
    /// <summary>
    /// Seconds between attack ticks, set to 0.2 in ChangeToMonster.
    /// </summary>
    private float animationtime;
    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);

        mState = EventState.Chest;

        GameObject chestObj = new GameObject("ChestNode");
        chestObj.transform.SetParent(this.transform);
        chestObj.transform.localPosition = UnityEngine.Vector3.zero;
        chestObj.transform.localScale = UnityEngine.Vector3.one;

        mChestEvent = chestObj.AddComponent<MultiChestEventBehaviour>();
        // The child chest's Init points the shared event at the child chest, so the last line of
        // this Init points it back at this wrapper.
        mChestEvent.Init(id, gid, e, baseApp);

        GameObject monsterObj = new GameObject("MonsterNode");
        monsterObj.transform.SetParent(this.transform);
        monsterObj.transform.localPosition = UnityEngine.Vector3.zero;
        monsterObj.transform.localScale = UnityEngine.Vector3.one;

        mMonsterEvent = monsterObj.AddComponent<MultiMonsterEventBehaviour>();

        ChestMonsterEvent chestMonsterEvent = mEvent as ChestMonsterEvent;

        // The monster runs on its own copy of the event looked up by MonsterEventId. If none is
        // found, the monster behaviour is left uninitialised.
        BaseEvent monsterEvent = BaseEvent.EventFetcher.GetEventCopy(chestMonsterEvent.MonsterEventId);
        if (monsterEvent!=null)
        {
            mMonsterEvent.Init(id, gid, monsterEvent, baseApp);
        }
        // Kept inactive until ChangeToMonster swaps it in for the chest.
        monsterObj.SetActive(false);

        mEvent.EventBehaviour = this;
    }
    
    public override void Visible()
    {
        mEvent.State = BaseEvent.EState.Visible;
        // Only the chest is shown at first; the monster stays hidden.
        mChestEvent.Visible();
    }

    public override bool Beging()
    {
        mEvent.State = BaseEvent.EState.Begining;

        //监听服务器消息
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTI_MONSTER_CHESTMONSTER_EVENT, (short)ProtocolDefineServ.EVENT_MULTI_MONSTER_CHESTMONSTER_SERVID, S2C_ChestMonsterEventMessage);

        return false;
    }

    public override void Doing()
    {
        // Each 0.2-second tick advances the sequence. Ticks 0 and 1 play a hit, tick 2 hides the
        // warning, and tick 3 moves on to the pause. The timer is not reset on that move, so the
        // pause counts from the last tick, and battle starts roughly 1.6 seconds after
        // ChangeToMonster.
        if (mState == EventState.MonsterAttact)
        {
            if (mTimer < animationtime)
            {
                mTimer += Time.deltaTime;
            }
            else
            {
                if (mAttracTimes < 3)
                {
                    if (mAttracTimes < 2)
                    {
                        HitEffect();
                    }
                    else
                    {
                        mChestMonsterEventView.HideHitWarning();
                    }
                    mAttracTimes++;
                    mTimer = 0;
                }
                else
                {
                    mState = EventState.MonsterAttactOver;
                }
            }
        }
        else if (mState == EventState.MonsterAttactOver)
        {
            if (mTimer < 1.0f)
            {
                mTimer += Time.deltaTime;
            }
            else
            {
                mTimer = 0;
                mState = EventState.Fight;

                if (mChestMonsterEventView != null)
                {
                    mChestMonsterEventView.ClosedUI(0f);
                    mChestMonsterEventView = null;
                }

                // Battle starts with the heroes computed from the server reply.
                mMonsterEvent.EnterBattle(mHeroes);
            }
        }
    }

    public override void End()
    {
        if (mBaseApp != null && mBaseApp is MultiDungeonsApp)
        {
            MultiDungeonsApp multiDungeonsApp = mBaseApp as MultiDungeonsApp;
            multiDungeonsApp.RemoveEventBehaviour(Id);
        }

        Destroy();

        GUIBridge.Instance.OpenDialogueUI(mEvent.DialogIdx);
    }

    public override void Destroy()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.MULTI_MONSTER_CHESTMONSTER_EVENT, (short)ProtocolDefineServ.EVENT_MULTI_MONSTER_CHESTMONSTER_SERVID, null);
        if (mEvent.Ground != null)
        {
            GameObject.Destroy(mEvent.Ground);
        }

        // The monster event is ended and removed only once battle has started. In earlier phases,
        // its node goes away with this object.
        if (mState == EventState.Fight && mMonsterEvent != null)
        {
            mMonsterEvent.End();
            GameObject.Destroy(mMonsterEvent.gameObject);
            mMonsterEvent = null;
        }

        if (mChestEvent != null)
        {
            // Destroys the chest component, not its node. Its OnDestroy then runs its own Destroy,
            // which unregisters the chest handler and removes the chest model.
            GameObject.Destroy(mChestEvent);
            mChestEvent = null;
        }

        if (mChestMonsterEventView != null)
        {
            mChestMonsterEventView.ClosedUI(0f);
            mChestMonsterEventView = null;
        }
    }

    void OnDestroy()
    {
        Destroy();
    }

    public override void CheckRange(UnityEngine.Vector3 playerPos)
    {
    }

    private void S2C_ChestMonsterEventMessage(BinaryReader ios)
    {

        NetPacket.MultiDungeonsChestMonsterEvent rspInit = ProtocolBridge.Instance.MultiDungeonsChestMonsterEvent(ios);

        // Stores the heroes and vigor cost for later steps, then waits for the trigger dialogue
        // before changing anything.
        mHeroes = GUIBridge.MultiDungeonsCaculateHeroProperties(rspInit.S_Heros);
        mVigorCount = rspInit.S_Vigor;
        GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, ChangeToMonster);
    }

    private void ChangeToMonster(GameObject btn)
    {
        // The cost is passed negated so the vigor display shows a decrease at the player's
        // position.
        GUIBridge.Instance.TopController.MyVeiw.RefreshVigorValue(-mVigorCount, (mBaseApp as MultiDungeonsApp).Controller.transform.position, false);
        mChestEvent.gameObject.SetActive(false);
        mMonsterEvent.gameObject.SetActive(true);
        mMonsterEvent.Visible();

        GameObject chestMonsterEvent = GUIBridge.Instance.OpenUISync(GUIBridge.UI_ChestMonsterEvent, GUIBridge.UI_Root);
        if (chestMonsterEvent != null)
        {
            mChestMonsterEventView = chestMonsterEvent.AddComponent<UI_ChestMonsterEvent_Logic>();
            mChestMonsterEventView.OpenUI();
        }

        MultiDungeonsApp multiDungeonsApp = mBaseApp as MultiDungeonsApp;
        GameCamera.Instance.IfForbitGestureControl = true;
        GameCamera.Instance.ForbitTap = true;
        //主角面向Boss
        multiDungeonsApp.Controller.transform.LookAt(transform.position);
        mMonsterEvent.ModelSprite.transform.LookAt(multiDungeonsApp.Controller.transform.position);
        mMonsterEvent.ModelSprite.AnimationPlay(Hero.AnimationName.Attack, Hero.AnimationName.Idle,true);

        animationtime = 0.2f;
        mTimer = 0;
        mAttracTimes = 0;
        mState = EventState.MonsterAttact;
    }

    /// <summary>
    /// Called on the first two attack ticks. It plays the player's hit animation, a hit particle
    /// that is destroyed after 3 seconds, a camera shake and a hit sound.
    /// </summary>
    private void HitEffect()
    {
        mChestMonsterEventView.ShowHitWarning();
        (mBaseApp as MultiDungeonsApp).Controller.PlayerSprite.AnimationPlay(Hero.AnimationName.Hit, Hero.AnimationName.Idle, true);
        GameObject hitEffect = GUIBridge.Instance.CreatEffect("Fx_hit_particle_under_small");
        if (hitEffect != null)
        {
            hitEffect.transform.parent = this.transform;
            hitEffect.transform.position = (mBaseApp as MultiDungeonsApp).Controller.transform.position + Vector3.up;
            GameObject.Destroy(hitEffect, 3f);
        }
        (mBaseApp as MultiDungeonsApp).DungeonsCamera.ShakeCamera(Vector3.up, 0.18f);
        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Character, "Battle_vol_239"
        );
    }
}
