/*
 * Runs a monster fort in the GVG dungeon. Init spawns the model from the event's ResName, turned
 * 180 degrees, and applies the rebirth time. That time decides whether the fort is walkable,
 * whether the model shows and where the tip sits. Beging registers the monster handlers and
 * requests the fort's enemies. The reply computes their properties and opens the fort panel with
 * the score and recommended power. A cancel or a finished battle sends the monster result, and its
 * reply restores movement and ends the event.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using ElvaZoEngine.Utils;
using System.IO;
using UnityEngine;

public class GVGMonsterEventBehaviour : GVGBaseEventBehaviour
{

    public override void Init(int id, int gid, BaseEvent e, BaseApp baseApp)
    {
        base.Init(id, gid, e, baseApp);

        mModelObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>(Event.ResName, this.transform);

        if (mModelObj == null)
        {
            TLog.Error(Event.ResName + "资源未被加载到!");
        }
        else
        {
            mModelObj.transform.localRotation = Quaternion.Euler(Vector3.up * 180f);
        }

        UpdateEvent(((MonsterEvent)Event).RebirthTime);
    }

    public override bool Beging()
    {
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SYSTEM, ProtocolID.GVGMonsterEvent, S2C_GVGMonsterEvent);
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.SYSTEM, ProtocolID.GVGMonsterEventResult, S2C_GVGMonsterEventResult);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGMonsterEvent());
        return base.Beging();
    }

    private void S2C_GVGMonsterEvent(BinaryReader ios)
    {

        NetPacket.GVGMonsterEvent npkt = ProtocolBridge.Instance.GVGMonsterEvent(ios);

        TLog.Trace("收到GVGMonsterEvent消息");

        // Enemy hero properties are computed from the server's hero data before the panel opens.
        mEnemys = GUIBridge.MultiDungeonsCaculateHeroProperties(npkt.S_Heros);


        // Recommended power is the sum of FightingPoint over the filled slots.
        int nRecommendBattleForce = 0;

        for (int i = 0; i < mEnemys.Length; i++)
        {
            if (mEnemys[i] != null)
                nRecommendBattleForce += mEnemys[i].FightingPoint;
        }

        int nGainScore = ((MonsterEvent)Event).GainScore;

        mGVGApp.GVGDungeonsUI.OpenMonsterFort(nGainScore, nRecommendBattleForce, mEnemys, EnterBattle, C2S_BattleResultFailed);
    }

    private void C2S_BattleResultFailed(GameObject btn)
    {
        mGVGApp.GVGDungeonsUI.CloseAttackTips(btn);
        // Unlike the altar result, this message carries no team.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGMonsterEventResult());
    }

    public override void _OnReturnToDungeons(bool iswin)
    {
        base._OnReturnToDungeons(iswin);
        // Sent after the base has reported the outcome and restored the camera.
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GVGMonsterEventResult());
    }

    private void S2C_GVGMonsterEventResult(BinaryReader ios)
    {

        NetPacket.GVGMonsterEventResult npkt = ProtocolBridge.Instance.GVGMonsterEventResult(ios);

        mGVGApp.RecoverMove();

        TLog.Trace("收到GVGMonsterEventResult消息");

        End();
    }

    public long RebirthTime
    {
        get
        {
            return ((MonsterEvent)Event).RebirthTime;
        }
    }

    public void UpdateEvent(long rebirthTime)
    {
        ((MonsterEvent)Event).RebirthTime = rebirthTime;

        // The fort is walkable only while rebirthTime is still ahead of server time.
        mWalkState = rebirthTime > GameClient.ServerTime;
        if (mWalkState)
        {
            Event.State = BaseEvent.EState.Effective;
        }
        else
        {
            Event.State = BaseEvent.EState.Ineffective;
        }

        Vector3 uiPos = this.transform.position;
        if (mModelObj != null)
        {
            // While the rebirth time is ahead, the model is hidden and the tip sits 1 unit up.
            // Otherwise the model shows and the tip goes 0.5 units above its BODY anchor, or above
            // the event if no anchor is found.
            if (rebirthTime > GameClient.ServerTime)
            {
                mModelObj.gameObject.SetActive(false);

                uiPos += Vector3.up * 1f;
            }
            else
            {
                mModelObj.gameObject.SetActive(true);

                TSprite sprite = mModelObj.GetComponentInChildren<TSprite>();
                if (sprite != null)
                {
                    for (int i = 0; i < sprite.AnchorTemplate.Length; i++)
                    {
                        if (sprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.BODY)
                        {
                            uiPos = sprite.AnchorTemplate[i].AnchorPoint.position;
                            break;
                        }
                    }
                }
                uiPos += Vector3.up * 0.5f;
            }
        }




        //顯示操作圈
        if (mGVGEventUI != null)
        {
            mGVGEventUI.transform.position = uiPos;

            int nPicID = 0;
            if (Event is MonsterEvent)
            {
                // The tip picture id is the first entry of MonsterGroup.
                nPicID = (int)((MonsterEvent)Event).MonsterGroup[0];
            }

            mGVGEventUI.OpenMonsterTips(rebirthTime, Event.Name, nPicID);
        }


    }

    public override void Doing()
    {
        // Once an Effective event's rebirth time has passed, UpdateEvent(0) makes it Ineffective
        // and shows the model, so this fires once. The app is then told that the monster revived
        // at this position.
        if (Event.State == BaseEvent.EState.Effective && RebirthTime <= GameClient.ServerTime)
        {
            UpdateEvent(0);
            if (mGVGApp != null)
                mGVGApp.OnMonsterRelive(Event.Position);
        }
    }

}
