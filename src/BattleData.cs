/*
 * Gathers battle and lobby tuning values as static fields that any code can read. They cover
 * action-point limits, playback speeds and team size, plus formation positions and facings,
 * victory and buff positions, and the lobby layout and camera.
 */
using UnityEngine;

public class BattleData 
{
    /// <summary>
    /// With a start of 2 and a recovery step of 1, four recoveries take the bar to the cap of 6.
    /// </summary>
    public static readonly int INIT_AP = 2;							// 初始速度条
    public static readonly int RECOVER_AP = 1;						// 战斗中速度条恢复
    public static readonly int MAX_AP = 6;							// 最大速度条上限
    
    public static readonly float HYPERSLOW_SPEED = 0.2f;			// 0.2倍速
    public static readonly float NORMAIL_SPEED = 1.3f;				// 1.3倍速
    public static readonly float DOUBLE_SPEED = 2f;					// 2倍速
    public static readonly float DEFAULT_SPEED = 1f;				// 默认播放速度
    public static readonly float CHANGE_SPEED_TIME = 0.5f;			// 变速的过渡时间
    
    public static readonly int MAX_QUEUE_NUMBER = 3;				// 最大队伍人数
    
    /// <summary>
    /// Indexed [side, slot]. Row 0 sits at negative z like AttackerWinPos and row 1 at positive z
    /// like DefenderWinPos. Each row holds MAX_QUEUE_NUMBER slots: centre first, then left, then
    /// right. readonly fixes only the array reference, so elements can still be overwritten.
    /// </summary>
    public static readonly UnityEngine.Vector3[,] SpritePos =		// 布阵坐标
    {
        { 
          new Vector3(0f,    0.06f, -3.35f), 
          new Vector3(-2.55f, 0.06f, -2.35f), 
          new Vector3(2.55f,  0.06f, -2.35f) 
        },
        { 
          new Vector3(0f,    0.06f,  3.35f), 
          new Vector3(-2.6f,  0.06f,  2.35f), 
          new Vector3(2.6f,   0.06f,  2.35f) 
        }
    };
    public static readonly UnityEngine.Quaternion AttackerRotation = Quaternion.identity;			// 攻击方布阵朝向
    /// <summary>
    /// Attackers keep the identity rotation and face +z. Defenders are turned 180° about y, so the
    /// two rows on opposite z sides face each other.
    /// </summary>
    public static readonly UnityEngine.Quaternion DefenderRotation = Quaternion.Euler(Vector3.up * 180f);	// 防御方布阵朝向

    public static readonly Vector3[] AttackerWinPos = { new Vector3(0, 0.06f, -3.35f), new Vector3(-1.4f, 0.06f, -3.35f), new Vector3(1.4f, 0.06f, -3.35f) };    // 获胜场景后攻击方布阵坐标
    public static readonly Vector3[] DefenderWinPos = { new Vector3(0, 0.06f, 3.35f), new Vector3(-1.4f, 0.06f, 3.35f), new Vector3(1.4f, 0.06f, 3.35f) };      // 获胜场景后防御方布阵坐标

    /// <summary>
    /// Index 0 is on the negative-z side and index 1 on the positive-z side, matching the SpritePos
    /// rows.
    /// </summary>
    public static readonly Vector3[] TeamBuff = { new Vector3(0.0f, 0.0f, -3.35f), new Vector3(0.0f, 0.0f, 3.35f) };        // 队伍Buff位置

    public static readonly float GlobalApTimer = 10.0f;
    /// <summary>
    /// GlobalApTimer is fixed at 10, but this rate and AP_RATE and MP_RATE below are writable
    /// statics, so a change made anywhere applies to every later reader.
    /// </summary>
    public static float GlobalTimerRate = 1.0f;

    // GlobalAP加成比例
    public static float AP_RATE = 1.0f;
    // 默认MP比例
    public static float MP_RATE = 1f;
    
    public static readonly Vector3 LobbySpriteScale = new Vector3(0.25f, 0.25f, 0.25f);     // 大厅神魔显示的缩放
    // BattleApp传送带上的神魔坐标索引
    public static readonly Vector3[] LobbySpritePos =
    {
      new Vector3(3.4f, 0, -0.73f), new Vector3(1.47f, 0, 1.59f), new Vector3(1.24f, 0, -2.11f), new Vector3(-0.88f, 0, -0.75f), new Vector3(-3.15f, 0, -2.7f),
      new Vector3(-3.63f, 0, 1.3f), new Vector3(-5.26f, 0, -0.9f), new Vector3(-7.33f, 0, 1.4f), new Vector3(-9.69f, 0, -1.1f), new Vector3(-11.56f, 0, 1.29f),
      new Vector3(-12.47f, 0, -3.25f), new Vector3(-14.76f, 0, -0.51f)
    };
    public static readonly Vector3 LobbyCameraPos = new Vector3(-19.8f, 56.0f, -172.2f);
    public static readonly Vector3 LobbyCameraEulerAngles = new Vector3(10.0f, 8.8f, 0f);
	
}
