using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// A warrior (or boss) standing on a dungeon ground: the figure turns toward the player who comes
/// near; when the player reaches it, it talks (the event's trigger dialogue) and the event is then
/// over. The player does not walk onto its ground.
/// </summary>
public class MultiWarriorEventBehaviour : EventBehaviour
{
    /// <summary>
    /// Distance within which the figure faces the player.
    /// </summary>
    private const float FaceRange = 2.0f;

    private GameObject mModelObj;
    private GameObject mBossEffect;

    public override void Visible()
    {
        mEvent.State = BaseEvent.EState.Visible;
        if (mModelObj == null && !string.IsNullOrEmpty(mEvent.ResName))
        {
            mModelObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>(mEvent.ResName, transform);
            if (mModelObj == null)
            {
                LogListener.LogError(mEvent.ResName + "勇士资源未被加载到!");
            }
            else
            {
                // The figure faces the front like the monsters do.
                mModelObj.transform.localRotation = Quaternion.Euler(Vector3.up * 180.0f);
            }
        }
        if (mBossEffect == null && mEvent.EventType == BaseEvent.EType.BOSS)
        {
            mBossEffect = GUIBridge.Instance.CreatEffect("Fx_boss", transform.position, Quaternion.identity, transform);
        }
    }

    /// <summary>
    /// Locks taps and gestures for the talk; End gives them back. Returns false: the figure's
    /// ground is not walked onto.
    /// </summary>
    public override bool Beging()
    {
        mEvent.State = BaseEvent.EState.Begin;
        GameCamera.Instance.ForbitTap = true;
        GameCamera.Instance.IfForbitGestureControl = true;
        GUIBridge.Instance.OpenDialogueUI(mEvent.TriggerDialogIdx, _OnDialogueOver, false, false);
        return false;
    }

    private void _OnDialogueOver(GameObject btn)
    {
        End();
    }

    public override void Doing()
    {
        MultiBaseApp app = mBaseApp as MultiBaseApp;
        if (app != null && app.Controller != null)
        {
            CheckRange(app.Controller.transform.position);
        }
    }

    public override void CheckRange(Vector3 playerPos)
    {
        if (mModelObj == null || mEvent.State == BaseEvent.EState.Completed)
        {
            return;
        }
        if (Vector3.Distance(transform.position, playerPos) <= FaceRange)
        {
            mModelObj.transform.LookAt(new Vector3(playerPos.x, mModelObj.transform.position.y, playerPos.z));
        }
    }

    /// <summary>
    /// Gives control back, reports the event done and removes it from the dungeon.
    /// </summary>
    public override void End()
    {
        if (mEvent.State == BaseEvent.EState.Completed)
        {
            return;
        }
        mEvent.State = BaseEvent.EState.Completed;
        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;

        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        if (app != null)
        {
            app.CommitEventOver(mEvent.Idx);
            app.RemoveEventBehaviour(Id);
        }
        Destroy();
    }

    public override void Destroy()
    {
        if (mBossEffect != null)
        {
            Destroy(mBossEffect);
            mBossEffect = null;
        }
        if (mModelObj != null)
        {
            Destroy(mModelObj);
            mModelObj = null;
        }
        if (mEvent != null && mEvent.Ground != null)
        {
            Destroy(mEvent.Ground);
        }
    }
}
