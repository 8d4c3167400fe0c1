using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes;
using WelbeDex.Classes.GUI;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Loader;
using Engine.Utility;

/// <summary>
/// Shows a monster's portrait and, while a wait time is running, a countdown label. SetValue stores
/// the data and loads the portrait asynchronously. Update refreshes the label every second frame
/// until the server time passes the stored time, then stops by clearing IsPlayer on that same data
/// object.
/// </summary>
public class UI_GuildGVGCombat_Monster_View : MonoBehaviour
{
    /// <summary>
    /// 攻防交替动画
    /// </summary>
    public UITweener MonsterAnim;
    /// <summary>
    /// 怪物头像
    /// </summary>
    public UITexture MonsterIcon;
    /// <summary>
    /// 怪物等待时间显示
    /// </summary>
    public UILabel MonsterLabel;

    /// <summary>
    /// Kept public for other code to read but hidden from the Inspector; Update reads and changes
    /// it.
    /// </summary>
    [HideInInspector]
    public UI_GuildGVGCombat_Logic.MonsterData mMonsterData;

    #region Function

    private Camera mUICamera;

    private float mFortAmend = 120f;

    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        mUICamera = GUIBridge.Instance.UICamera;
    }
    #endregion

    /// <summary>
    /// 等待时间显示刷新
    /// </summary>
    void Update()
    {
        // Runs only while data is set and IsPlayer is true.
        if (mMonsterData!=null&&mMonsterData.IsPlayer)
        {
            if (UnityEngine.Time.frameCount % 2 == 0)
            {
                // While the target time is still ahead, the label shows a localized line followed
                // by the remaining time as minutes and seconds.
                if (mMonsterData.mTime > GameClient.ServerTime)
                {
                    string value = GUIBridge.ConvertToTimeString(mMonsterData.mTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.MMSS);
                    MonsterLabel.text = LTLocalization.Get( 920980044)+"\r\n" + value;
                }
                else
                {
                    // Once the time has passed, IsPlayer is cleared on the shared data object,
                    // which stops further updates and leaves the last label text in place.
                    mMonsterData.IsPlayer = false;
                }
            }
        }
    }

    /// <summary>
    /// 刷新数值
    /// </summary>
    public void SetValue(UI_GuildGVGCombat_Logic.MonsterData monsterData) {

        mMonsterData = monsterData;
        // Null data hides the portrait; the countdown also stops because Update needs data to be
        // set.
        if (monsterData == null)
        {
            MonsterIcon.gameObject.SetActive(false);
            return;
        }

        //头像Icon
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, monsterData.mMonsterIcon,
               delegate(Texture tex)
               {
                   // The callback may arrive after the view is destroyed, so the texture is
                   // applied and the portrait shown only when both the texture and MonsterIcon
                   // still exist.
                   if (tex != null&& MonsterIcon!=null)
                   {
                       MonsterIcon.mainTexture = tex;
                       MonsterIcon.gameObject.SetActive(true);
                   }
               });
    }
}
