/*
 * Drives the end-of-level marker on a dungeon tile. Visible adds two effects just above the event
 * position. Beging removes this behaviour from the app's cache and clears the effects. It then
 * fetches the follow-up event given by TriggerEventIdx and, depending on its type, attaches the
 * matching behaviour at this object's position and caches it under the same id. Finally it opens
 * the trigger dialogue and destroys this object. When the dialogue closes, its callback turns
 * camera tap and gesture control back on.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;
using ElvaZoEngine.Utils;

public class MultiEndEventBehaviour : EventBehaviour
{
    public GameObject mEndEventEffect1;

    public GameObject mEndEventEffect2;

    /// <summary>
    /// This empty override replaces the base Awake.
    /// </summary>
    protected override void Awake()
    {
      
    }

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id,gid,e, baseApp);
    }

    public override void Visible()
    {
        mEvent.State = BaseEvent.EState.Visible;
        mEndEventEffect1 = GUIBridge.Instance.CreatEffect("Fx_treasurepoint_start");
        if (mEndEventEffect1 != null)
        {
            mEndEventEffect1.transform.parent = transform;
            mEndEventEffect1.transform.position = mEvent.Position + Vector3.up * 0.1f;
        }
        mEndEventEffect2 = GUIBridge.Instance.CreatEffect("Fx_treasurepoint_glow");
        if (mEndEventEffect2 != null)
        {
            mEndEventEffect2.transform.parent = transform;
            mEndEventEffect2.transform.position = mEvent.Position + Vector3.up * 0.1f;
        }
    }
        
    public override bool Beging()
    {
        // Assumes mBaseApp is a MultiDungeonsApp; otherwise the cast gives null and the next call
        // throws.
        MultiDungeonsApp MultiDungeonsApp = (mBaseApp as MultiDungeonsApp);
        mEvent.State = BaseEvent.EState.Begin;

        // The id is removed first, so the follow-up behaviour cached below takes over the same
        // slot.
        MultiDungeonsApp.RemoveEventBehaviour(mId);
        End();

        Vector3 newPos = transform.position;

        EndEvent endEvent = mEvent as EndEvent;
        // If the follow-up event is missing, only an error is logged; the dialogue and destruction
        // below still run.
        BaseEvent chestEvent = BaseEvent.EventFetcher.GetEventCopy(endEvent.TriggerEventIdx);
        if (chestEvent == null)
        {
            LogListener.LogError("EndEvent的后续事件不存在，ID = " + endEvent.TriggerEventIdx);
        }
        else
        {
            switch (chestEvent.EventType)
            {
                // Each case follows the same order: InitGround at newPos, add the behaviour to the
                // new Ground, Init it with this event's ids, show it, then cache it. The boss case
                // shows boss tips instead of calling Visible.
                case BaseEvent.EType.End_1://挑战boss
                    chestEvent.InitGround(mGid, mId, newPos, null);
                    MultiTransmitPortalEventBehaviour myTransmitBehaviour = chestEvent.Ground.AddComponent<MultiTransmitPortalEventBehaviour>();
                    myTransmitBehaviour.Init(mId, mGid, chestEvent, MultiDungeonsApp);
                    myTransmitBehaviour.ActiveBossTips();
                    MultiDungeonsApp.CacheEventBehaviour(mId, myTransmitBehaviour);
                    break;
                case BaseEvent.EType.Warror: //勇士
                    chestEvent.InitGround(mGid, mId, newPos, null);
                    MultiWarriorEventBehaviour warriorBehaviour = chestEvent.Ground.AddComponent<MultiWarriorEventBehaviour>();
                    warriorBehaviour.Init(mId,mGid,chestEvent, MultiDungeonsApp); 
                    warriorBehaviour.Visible(); 
                    MultiDungeonsApp.CacheEventBehaviour(mId, warriorBehaviour);
                    break;
                case BaseEvent.EType.Chest: //宝箱
                    chestEvent.InitGround(mGid, mId, newPos, null);
                    MultiChestEventBehaviour chestBehaviour = chestEvent.Ground.AddComponent<MultiChestEventBehaviour>();
                    chestBehaviour.Init(mId, mGid, chestEvent, MultiDungeonsApp);
                    chestBehaviour.Visible();
                    MultiDungeonsApp.CacheEventBehaviour(mId, chestBehaviour);
                    break;
                case BaseEvent.EType.Heirloom:// 传家宝
                    chestEvent.InitGround(mGid, mId, newPos, null);
                    MultiHeirloomEventBehaviour heirloomEventBehaviour = chestEvent.Ground.AddComponent<MultiHeirloomEventBehaviour>();
                    heirloomEventBehaviour.Init(mId, mGid, chestEvent, MultiDungeonsApp);
                    heirloomEventBehaviour.Visible();
                    MultiDungeonsApp.CacheEventBehaviour(mId, heirloomEventBehaviour);
                    break;
                case BaseEvent.EType.Monster:// 怪物
                    chestEvent.InitGround(mGid, mId, newPos, null);
                    MultiMonsterEventBehaviour monsterEventBehaviour = chestEvent.Ground.AddComponent<MultiMonsterEventBehaviour>();
                    monsterEventBehaviour.Init(mId, mGid, chestEvent, MultiDungeonsApp);
                    monsterEventBehaviour.Visible();
                    MultiDungeonsApp.CacheEventBehaviour(mId, monsterEventBehaviour);
                    break;
                // Any other event type creates nothing.
                default:
                    break;
            }
        }

        // EndEvent is the dialogue's close callback. It only uses the GameCamera singleton, never
        // this object's fields.
        GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, EndEvent, false, false);
        Destroy(gameObject);
        return false;
    }

    private void EndEvent(GameObject btn)
    {
        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;
        GameCamera.Instance.IfReleaseCameraControl = false;
    }

	public override void Doing()
	{

        
    }

    public override void CheckRange(Vector3 playerPos)
    {
       
    }

    public override void End()
    {
        // The null checks and resets mean a second call does nothing.
        if (mEndEventEffect1 != null)
        {
            Destroy(mEndEventEffect1);
            mEndEventEffect1 = null;
        }
        if (mEndEventEffect2 != null)
        {
            Destroy(mEndEventEffect2);
            mEndEventEffect2 = null;
        }
    }

    public override void Destroy()
    {
        // Destroys the ground object held by the event.
        Destroy(mEvent.Ground);
    }

    void OnDestoy()
    {
        Destroy();
    }
}
