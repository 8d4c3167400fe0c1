using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;

/// <summary>
/// A transmit portal on a dungeon ground. Reaching an active portal asks whether to transmit; on
/// yes the player leaves the dungeon through it (MultiDungeonsApp.Quit). A portal placed as the end
/// event announces the boss that was found; the boss area's leave portal is made active at once.
/// </summary>
public class MultiTransmitPortalEventBehaviour : EventBehaviour
{
    private GameObject mModelObj;
    private bool mActive;

    public override void Visible()
    {
        mEvent.State = BaseEvent.EState.Visible;
        mActive = true;
        if (mModelObj == null && !string.IsNullOrEmpty(mEvent.ResName))
        {
            mModelObj = AssetsBridge.Instance.ImmediateSpawn<GameObject>(mEvent.ResName, transform);
            if (mModelObj == null)
            {
                LogListener.LogError(mEvent.ResName + "传送门资源未被加载到!");
            }
        }
    }

    /// <summary>
    /// The portal appears as the end event: it is shown active and the player is told that the
    /// boss was found.
    /// </summary>
    public void ActiveBossTips()
    {
        Visible();
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(LocalizeUtils.AdventureTips_FindBOSS));
    }

    /// <summary>
    /// The boss area's way out: the portal is active.
    /// </summary>
    public void ActiveBossLeaveTranmitPortal()
    {
        mActive = true;
    }

    /// <summary>
    /// An inactive portal only says so; an active one asks to transmit. The player does not walk
    /// onto the portal's ground either way.
    /// </summary>
    public override bool Beging()
    {
        if (!mActive)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(LocalizeUtils.TransmitPortalBehaviour_ChuanSongZhenWeiJiHuo));
            return false;
        }
        mEvent.State = BaseEvent.EState.Begin;
        GameCamera.Instance.ForbitTap = true;
        GameCamera.Instance.IfForbitGestureControl = true;
        GUIBridge.Instance.ShowConfirmTips(LTLocalization.Get(LocalizeUtils.TransmitPortalBehaviour_ChuanSong),
            LTLocalization.Get(LocalizeUtils.TransmitPortalBehaviour_ChuanSongMen), _OnConfirmTransmit, _OnCancelTransmit);
        return false;
    }

    private void _OnConfirmTransmit(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
        End();
        MultiDungeonsApp app = mBaseApp as MultiDungeonsApp;
        if (app != null)
        {
            app.Quit();
        }
    }

    private void _OnCancelTransmit(GameObject btn)
    {
        GUIBridge.Instance._OnCloseWarningTipsDelegate(btn);
        mEvent.State = BaseEvent.EState.Visible;
        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;
    }

    public override void Doing()
    {
    }

    public override void CheckRange(Vector3 playerPos)
    {
    }

    /// <summary>
    /// Gives taps and gestures back once the transmit is decided.
    /// </summary>
    public override void End()
    {
        mEvent.State = BaseEvent.EState.Completed;
        GameCamera.Instance.ForbitTap = false;
        GameCamera.Instance.IfForbitGestureControl = false;
    }

    public override void Destroy()
    {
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
