using System;
using System.IO;
using UnityEngine;
using WelbeDex.Classes.Net.Protocol;

/// <summary>
/// Base of AppBridge: the client's single instance and its view of the server clock.
/// ServerTime is in milliseconds since 1970-01-01 UTC; it follows the last SnapshotTime reply and
/// runs on with the local real-time clock between replies (before the first reply it is the local
/// clock).
/// </summary>
public abstract class GameClient : MonoBehaviour
{
    protected static GameClient mInstance;

    /// <summary>
    /// The app's root object; AppBridge.Init sets it up once.
    /// </summary>
    protected GameObject mAppRoot;

    /// <summary>
    /// Interval of the periodic token check, in milliseconds.
    /// </summary>
    private const long VerifyLoginInterval = 5 * 60 * 1000;

    /// <summary>
    /// Server time at which the token check timer started; a token reply resets it to 0
    /// (AppBridge.VerifyLoginTime), which restarts the count.
    /// </summary>
    protected long mVerifyLoginTime;

    private static long mSnapshotServerTime = LocalTime;
    private static float mSnapshotRealTime;

    private static long LocalTime
    {
        get
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
    }

    /// <summary>
    /// The server's current time in milliseconds.
    /// </summary>
    public static long ServerTime
    {
        get
        {
            return mSnapshotServerTime + (long)((Time.realtimeSinceStartup - mSnapshotRealTime) * 1000f);
        }
    }

    protected virtual void Awake()
    {
        mSnapshotServerTime = LocalTime;
        mSnapshotRealTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The periodic token check: while a signed-in player is connected, the token is verified
    /// again each VerifyLoginInterval (AppLaucher.S2C_VerifyToken logs the player out when the
    /// server refuses it).
    /// </summary>
    protected virtual void Update()
    {
        if (mVerifyLoginTime == 0)
        {
            mVerifyLoginTime = ServerTime;
            return;
        }
        if (ServerTime - mVerifyLoginTime < VerifyLoginInterval)
        {
            return;
        }
        if (NetworkApp.Instance == null || !NetworkApp.Instance.IsNetConnected
            || PlayerPrefsBridge.Instance.PlayerIdx <= 0 || string.IsNullOrEmpty(PlayerPrefsBridge.Instance.Token))
        {
            return;
        }
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.VerifyToken(PlayerPrefsBridge.Instance.PlayerIdx, PlayerPrefsBridge.Instance.Token));
        mVerifyLoginTime = ServerTime;
    }

    protected virtual void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    /// <summary>
    /// Hides the waiting indicator; true when it was shown.
    /// </summary>
    public abstract bool HideWaitingBar();

    /// <summary>
    /// Shows the waiting indicator.
    /// </summary>
    public abstract void ShowWaitingBar();

    /// <summary>
    /// The server's clock: ServerTime continues from the time it reports.
    /// </summary>
    protected void S2C_SnapshotTime(BinaryReader ios)
    {
        long serverTime = ProtocolBridge.Instance.SnapshotTime(ios).ServerTime;
        mSnapshotServerTime = serverTime;
        mSnapshotRealTime = Time.realtimeSinceStartup;
    }
}
