/*
 * Shows the floating status of one fort or altar: a level or altar bonus text, the holder's name
 * and side-colored backgrounds. SetValue stores the data and switches between the level label for
 * a fort and the bonus label for an altar. Null data shows a placeholder level, a default name and
 * black backgrounds; otherwise the blue or red sprites follow the data's side, and a boss target
 * tints them black.
 */
using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes;
using WelbeDex.Classes.GUI;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Loader;
using Engine.Utility;

public class UI_GuildGVGCombat_FortState_View : MonoBehaviour
{
    /// <summary>
    /// 攻防交替动画
    /// </summary>
    public UITweener FortAnim;
    /// <summary>
    /// 顶端背景名称
    /// </summary>
    public UISprite FortBg;
    /// <summary>
    /// 据点等级
    /// </summary>
    public UILabel FortLevel;
    /// <summary>
    /// 据点等级背景
    /// </summary>
    public UISprite FortLevelBg;
    /// <summary>
    /// 据点公会名称Or所有人
    /// </summary>
    public UILabel FortPlayerName;
    /// <summary>
    /// 祭坛增长文字
    /// </summary>
    public UILabel AltarState;
    /// <summary>
    /// 祭坛图标
    /// </summary>
    public UISprite AltarIcon;
    /// <summary>
    /// 祭坛背景
    /// </summary>
    public UISprite AltarBg;

    /// <summary>
    /// Kept public so other code can read the current data, but hidden from the Inspector.
    /// </summary>
    [HideInInspector]
    public UI_GuildGVGCombat_Logic.FortData mFortdata;

    #region Function

    private Camera mUICamera;

    private float mFortAmend = 120f;

    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        // Caches the UI camera from GUIBridge when the component starts.
        mUICamera = GUIBridge.Instance.UICamera;
    }

    #endregion
    /// <summary>
    /// 刷新数值
    /// </summary>
    public void SetValue(bool isFort, UI_GuildGVGCombat_Logic.FortData fortdata, bool isBoos = false) {

        mFortdata = fortdata;
        // A fort shows only the level label and an altar only the bonus label.
        FortLevel.gameObject.SetActive(isFort);
        AltarState.gameObject.SetActive(!isFort);
        // With no data, a placeholder level, an empty bonus, the localized default name and black
        // backgrounds are shown, and the sprites keep their previous names.
        if (fortdata == null)
        {
            FortLevel.text = UI_GuildGVGCombat_Logic.Function(1);
            AltarState.text = "";
            AltarIcon.spriteName = "";
            FortPlayerName.text = LTLocalization.Get(920980043);
            FortBg.color = Color.black;
            FortLevelBg.color = Color.black;
            AltarBg.color = Color.black;
            return;
        }

        FortLevel.text = UI_GuildGVGCombat_Logic.Function(fortdata.mFortLevel);
        // The bonus is a fraction scaled to a rounded percentage, so 0.15 shows as 15%.
        AltarState.text = Mathf.RoundToInt(fortdata.mAltar * 100) + "%";
        // The state is used as an array index only when it is below the five icon names; otherwise
        // the icon keeps its previous sprite.
        if ((int)fortdata.mAltarState < AltarEffIconName.Length)
        {
            AltarIcon.spriteName = AltarEffIconName[(int)fortdata.mAltarState];
        }
        FortPlayerName.text = fortdata.mPlayerName;
        // A boss target tints all three backgrounds black; otherwise they are drawn untinted in
        // white.
        FortBg.color = isBoos ? Color.black : Color.white;
        FortLevelBg.color = isBoos ? Color.black : Color.white;
        AltarBg.color = isBoos ? Color.black : Color.white;

        // The side chooses each of the three background sprites, blue or red.
        FortBg.spriteName = fortdata.mIsBlue ? "mingzidiandi4" : "mingzidiandi3";
        FortLevelBg.spriteName = fortdata.mIsBlue ? "judian2" : "judian1";
        AltarBg.spriteName = fortdata.mIsBlue ? "jitan2" : "jitan1";

    }

    /// <summary>
    /// 祭坛状态数值字段
    /// </summary>
    private string[] AltarEffIconName = new string[] { "physicAtk1", "physicDef1",  "magicAtk1", "magicDef1", "hp1" };
    /// <summary>
    /// 据点等级文字字段
    /// </summary>
    private string[] mFortLevel = new string[] { LTLocalization.Get(920980070), LTLocalization.Get(920980071),LTLocalization.Get(920980072) };
}
