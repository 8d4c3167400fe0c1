/*
 * Fills in and shows a tips panel for a tapped map target. OpenEnemyFort handles an enemy fort,
 * OpenMonsterFort a monster, and OpenEnemyAltar an altar that is either guild-held or
 * monster-guarded. Each opener sets its texts and turns on its sections, lists heroes through
 * SetHeros, fills the altar bonus row through EnemyUp where needed, and wires the two buttons
 * through SetBtnDelegate. HideTips undoes this: it clears the click handlers, stops the countdown
 * and calls InitTips to hide every optional section and reset the layout, so the next opener
 * starts from the base layout. While a fort is shown, Update redraws the time bar against
 * GameClient.ServerTime.
 */
using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes;
using WelbeDex.Classes.GUI;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Loader;
using Engine.Utility;
using System;

public class UI_GuildGVGCombat_AttackTips_View : MonoBehaviour
{
    /// <summary>
    /// 攻城/采集按钮
    /// </summary>
    public GameObject AtkBtn;
    /// <summary>
    /// 攻城/采集按钮名字
    /// </summary>
    public UILabel AtkBtnName;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public GameObject CloseBtn;
    /// <summary>
    /// 关闭按钮名字
    /// </summary>
    public UILabel CloseBtnName;

    /// <summary>
    /// 祭坛加成列表Grid
    /// </summary>
    public UIGrid AltarUpTempParent;
    /// <summary>
    /// 祭坛加成列表UIGrid模板
    /// </summary>
    public UISprite AltarUpTemp;
    /// <summary>
    /// 标题文字
    /// </summary>
    public UILabel Title;


    /// <summary>
    /// 祭坛加成列表背景
    /// </summary>
    public UISprite AltarUpBg;
    /// <summary>
    /// 击杀分数
    /// </summary>
    public UILabel KillPointNum;

    /// <summary>
    /// 据点主背景
    /// </summary>
    public UISprite FortAltarBg;
    /// <summary>
    /// 据点等级
    /// </summary>
    public UILabel FortLevel;

    /// <summary>
    /// 祭坛背景
    /// </summary>
    public UILabel AltarLabel;
    /// <summary>
    /// 怪物背景
    /// </summary>
    public UISprite MonsterBg;
    /// <summary>
    /// 怪物头像
    /// </summary>
    public UISprite MonsterIcon;
    /// <summary>
    /// 怪物复活时间文字
    /// </summary>
    public UILabel MonsterLabel;
    /// <summary>
    /// 祭坛加成状态
    /// </summary>
    public UISprite AltarStateIcon;
    /// <summary>
    /// 祭坛加成数值
    /// </summary>
    public UILabel AltarStateLabel;
    /// <summary>
    /// 敌方据点分数
    /// </summary>
    public UILabel EnemyPoint;

    /// <summary>
    /// 英雄显示
    /// </summary>
    public UIGrid HerosParent;
    /// <summary>
    /// 时间进度条
    /// </summary>
    public UIScrollBar TimeBar;
    /// <summary>
    /// 剩余时间数组
    /// </summary>
    public UILabel TimeChangeNum;
    /// <summary>
    /// 占领时间增加分数
    /// </summary>
    public UILabel TimeAddPintNum;

    /// <summary>
    /// 祭坛状态数值字段
    /// </summary>
    private string[] mAltarEffIconName = new string[] { "physicAtk1", "physicDef1",  "magicAtk1", "magicDef1", "hp1" };
    /// <summary>
    /// 祭坛状态文字字段
    /// </summary>
    private string[] mAltarEffDescribe = new string[] {
        LTLocalization.Get(920590076),LTLocalization.Get(920590078),
        LTLocalization.Get(920590077),LTLocalization.Get(920590079),
        LTLocalization.Get(920590080)
    };
    /// <summary>
    /// Clone of the point label made by PintTweenFinished; AniCallBack destroys it and clears this
    /// reference.
    /// </summary>
    private GameObject mPointTween;

    /// <summary>
    /// Set only by OpenEnemyFort and cleared by HideTips; gates the time bar refresh in Update.
    /// </summary>
    private bool mIsCountDown = false;
    /// <summary>
    /// Timestamp the countdown of mChangeTime is measured from.
    /// </summary>
    private long mNowTime;
    /// <summary>
    /// Length of the countdown span, in the same units as mNowTime and GameClient.ServerTime; it is
    /// both the divisor for the bar size and the source of the number shown in TimeChangeNum.
    /// </summary>
    private long mChangeTime;

    /// <summary>
    /// 背景
    /// </summary>
    public UITexture TipsBg;

    /// <summary>
    /// 背景默认大小
    /// </summary>
    private int mBgHeight = 330;
    /// <summary>
    /// 改变大小值
    /// </summary>
    private int mChangeHeight = 30 ;

    #region Function

    /// <summary>
    /// 进度条比例刷新
    /// </summary>
    private void Update()
    {
        // The bar is refreshed only on every 25th frame, so it moves in steps rather than every
        // frame.
        if (UnityEngine.Time.frameCount%25 == 0)
        {
            // Only OpenEnemyFort turns this on, so altar and monster tips never change the bar.
            if (mIsCountDown) {
                // The bar size is the share of mChangeTime still remaining after mNowTime. For
                // example, 100 elapsed of a 1000 duration gives 0.9.
                TimeBar.barSize = (float)(mNowTime + mChangeTime - GameClient.ServerTime) / mChangeTime;
            }
        }
    }

    /// <summary>
    /// 设置按钮功能与文字
    /// </summary>
    public void SetBtnDelegate(UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate calloffDelegate, string consentName = null, string calloffName = null)
    {
        // The null checks let the method run when a button is not assigned; a handler is set only
        // on a button that exists.
        if (AtkBtn != null)
        {
            UIEventListener.Get(AtkBtn).onClick = consentDelegate;
        }
     
        if (CloseBtn != null)
        {
            UIEventListener.Get(CloseBtn).onClick = calloffDelegate;
            // When no cancel handler is given, the close button falls back to HideTips, so it
            // still hides the panel.
            if (calloffDelegate == null) {
                UIEventListener.Get(CloseBtn).onClick = HideTips;
            }
        }

        // Labels take the given captions first; a null caption is then replaced by a localized
        // default, so callers can leave either name out.
        AtkBtnName.text = consentName;
        CloseBtnName.text = calloffName;
        if (consentName==null) {
            AtkBtnName.text = LTLocalization.Get(920980064);
        }
        if (calloffName == null) {
            CloseBtnName.text = LTLocalization.Get(920370107);
        }
    }

    /// <summary>
    /// 隐藏显示界面
    /// </summary>
    public void HideTips(GameObject btn) {
        // Both click handlers are cleared so the hidden panel keeps no delegates from the last
        // opener.
        if (AtkBtn != null)
        {
            UIEventListener.Get(AtkBtn).onClick = null;
        }
       
        if (CloseBtn != null)
        {
            UIEventListener.Get(CloseBtn).onClick = null;
        }
        // Stops Update from resizing the time bar while the panel is hidden.
        mIsCountDown = false;
        // InitTips runs before deactivation so the next opener starts from the base layout:
        // offsets at zero, background at mBgHeight and sections hidden.
        InitTips();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 点击查看敌方据点UI
    /// </summary>
    public void OpenEnemyFort(bool isBlue, int level, string playerName, SpecialHaloSkill.SpecialHalo[] guildAltarPos, Hero[] heros, long time, long changeTime, int point, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate quitDelegate) {
        // The side picks the NGUI color code wrapped around the player name and the sprite names
        // for the level badge and the bonus row; the trailing [-] in the title ends the color.
        string playerNameColor = isBlue ? "[67f5ff]" : "[ff5e31]";                  //公会名字高亮颜色
        string levelName = isBlue ? "judian2" : "judian1";
        string upIconName = isBlue ? "difangjiacheng2" : "difangjiacheng1";
        string guildName =LTLocalization.Get(920980060);
        // The title is a localized template filled with the localized fort name and the colored
        // player name.
        Title.text = LTLocalization.Get(920980045,guildName,playerNameColor+playerName+"[-]");

        //据点等级
        FortAltarBg.spriteName = levelName;
        FortLevel.text =UI_GuildGVGCombat_Logic.Function(level);
        FortAltarBg.gameObject.SetActive(true);
        FortLevel.gameObject.SetActive(true);
        // The fort view shows the level inside the badge and hides the altar caption that
        // OpenEnemyAltar uses instead.
        AltarLabel.gameObject.SetActive(false);
        EnemyUp(guildAltarPos, upIconName);
        // With null heroes SetHeros is skipped, and the hero grid keeps the children it already
        // had.
        if (heros != null) {
            SetHeros(heros);
        }

        // Countdown state read by Update: time is the stamp the span is measured from, and
        // changeTime is the span.
        mIsCountDown = true;
        mChangeTime = changeTime;
        mNowTime = time;
        // Integer division by 60000 truncates, so a span of 150000 shows as 2.
        TimeChangeNum.text = mChangeTime / 60000L + "";
        TimeAddPintNum.text = point + "";
        TimeBar.gameObject.SetActive(true);
        // No captions are passed, so both buttons get their localized default names.
        SetBtnDelegate(consentDelegate,quitDelegate);
       
    }

    /// <summary>
    /// 怪物点击事件
    /// </summary>
    public void OpenMonsterFort(int point, int fighting, Hero[] heros, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate quitDelegate)
    {
        // The monster view shows kill points and the monster's power, with the monster icon in
        // place of the respawn text, and hides the altar caption.
        Title.text = LTLocalization.Get(920980052);
        Title.applyGradient = true;
        //据点等级
        KillPointNum.text = point + "";
        KillPointNum.transform.parent.gameObject.SetActive(true);
        MonsterBg.gameObject.SetActive(true);
        MonsterLabel.gameObject.SetActive(false);
        MonsterIcon.gameObject.SetActive(true);
        EnemyPoint.text = fighting+"";
        EnemyPoint.gameObject.SetActive(true);
        AltarLabel.gameObject.SetActive(false);
        SetHeros(heros);
        SetBtnDelegate(consentDelegate,quitDelegate);

        // Shifts the heroes and the button row down by mChangeHeight and grows the background to
        // match (330 + 30 = 360); InitTips undoes all three.
        HerosParent.transform.localPosition = Vector3.down * mChangeHeight;
        AtkBtn.transform.parent.localPosition = Vector3.down * mChangeHeight;
        TipsBg.height = mBgHeight + mChangeHeight;
    }

    /// <summary>
    /// 点击查看祭坛事件(3种)
    /// </summary>
    /// <param name="consentDelegate">点击消息</param>
    /// <param name="quitDelegate">点击取消消息</param>
    /// <param name="isEnemy">是否据点</param>
    /// <param name="isBlue">是否蓝方据点</param>
    /// <param name="playerName">占领据点的玩家</param>
    /// <param name="guildAltarPos">据点加成列表(在据点才显示)</param>
    /// <param name="altarState">祭坛状态(只用于祭坛)</param>
    /// <param name="altarNum">据点加成总数</param>
    /// <param name="fighting">怪物攻击力Or据点分数</param>
    public void OpenEnemyAltar(bool isEnemy, bool isBlue, string playerName, SpecialHaloSkill.SpecialHalo[] guildAltarPos, SpecialHaloSkill.SpecialHalo altarState, int altarNum, int fighting, Hero[] heros, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate quitDelegate)
    {
        // Same side-based color and sprite choice as OpenEnemyFort; levelName is picked here as
        // well.
        string playerNameColor = isBlue ? "[67f5ff]" : "[ff5e31]";                  //公会名字高亮颜色
        string levelName = isBlue ? "judian2" : "judian1";
        string upIconName = isBlue ? "difangjiacheng2" : "difangjiacheng1";
        // isEnemy chooses between a guild-held altar (title with the player name, bonus row, altar
        // caption) and a monster-guarded altar (monster title with gradient, monster background
        // with respawn text, power value).
        if (isEnemy)
        {
            string guildName =LTLocalization.Get(920980059);
            Title.text = LTLocalization.Get(920980045, guildName, playerNameColor + playerName + "[-]");
            EnemyUp(guildAltarPos, upIconName);
            FortAltarBg.gameObject.SetActive(true);
            FortLevel.gameObject.SetActive(false);
            AltarLabel.gameObject.SetActive(true);
        }
        else
        {                 
            Title.text = LTLocalization.Get(920980051);                  //怪物
            Title.applyGradient = true;
            MonsterBg.gameObject.SetActive(true);
            MonsterLabel.gameObject.SetActive(true);
            MonsterIcon.gameObject.SetActive(false);
            EnemyPoint.text = fighting + "";
            EnemyPoint.gameObject.SetActive(true);
        }
  
        // Num indexes both mAltarEffIconName and mAltarEffDescribe, so the case order here must
        // match the order of both arrays; -1 marks a halo with no entry.
        int Num = -1;
        switch (altarState)
        {
            case SpecialHaloSkill.SpecialHalo.AttackPersent_Corps: Num = 0; break;
            case SpecialHaloSkill.SpecialHalo.DefanceAbsorb_Corps: Num = 1; break;
            case SpecialHaloSkill.SpecialHalo.AttackPersent_Week: Num = 2; break;
            case SpecialHaloSkill.SpecialHalo.DefanceAbsorb_Week: Num = 3; break;
            case SpecialHaloSkill.SpecialHalo.TotalHealthPersent: Num = 4; break;
            default:
                TLog.Trace("配置祭坛类型错误：{0}", altarState); break;
        }
        // For a known halo the icon is set and the label reads prefix + description + " +" +
        // altarNum + "%", for example " +15%" when altarNum is 15, and the state row is shown.
        if (Num != -1)
        {
            AltarStateIcon.spriteName= mAltarEffIconName[Num];
            AltarStateLabel.text = LTLocalization.Get(920980050) + mAltarEffDescribe[Num] + " +" + altarNum + "%";
            AltarStateIcon.transform.parent.gameObject.SetActive(true);
        }
        else
        {  //祭坛类型不匹配
            // For an unknown halo the label keeps the prefix and percentage without a description,
            // and the state row is not activated here.
            AltarStateLabel.text = LTLocalization.Get(920980050) + " +" + altarNum + "%";
        }
        if (heros != null) {
            SetHeros(heros);
        }
        SetBtnDelegate(consentDelegate, quitDelegate);
        // Same downward shift and background growth as OpenMonsterFort, also undone by InitTips.
        HerosParent.transform.localPosition = Vector3.down * mChangeHeight;
        AtkBtn.transform.parent.localPosition = Vector3.down * mChangeHeight;
        TipsBg.height = mBgHeight + mChangeHeight;
    }

    /// <summary>
    /// 设置显示英雄列表
    /// </summary>
    private void SetHeros(Hero[] heros) {
        // A null or empty list leaves the grid exactly as it was.
        if (heros == null|| heros.Length==0) {
            return;
        }
        UI_Hero_Element_Logic tmpHeroEl;
        // Existing grid children are reused by index; only positions past the current child count
        // create new hero elements under the grid.
        for (int i = 0; i < heros.Length; i++)
        {
            if (i < HerosParent.transform.childCount)
            {
                tmpHeroEl = HerosParent.transform.GetChild(i).GetComponent<UI_Hero_Element_Logic>();
            }
            else
            {
                tmpHeroEl = GUIBridge.Instance.CreateHeroElement(HerosParent.transform);
            }

            tmpHeroEl.SetValue(heros[i],false, false, null);

            // The name effect color and distance are set on every element, reused ones included,
            // so they override whatever the element had.
            tmpHeroEl.HeroName.effectColor = new Color(133f / 255f, 89f / 255f, 44f / 255f);
            tmpHeroEl.HeroName.effectDistance = new Vector2(2, 2);

            // A null entry keeps its index slot but its element is hidden.
            if (heros[i] != null)
            {
                tmpHeroEl.gameObject.SetActive(true);
            }
            else
            {
                tmpHeroEl.gameObject.SetActive(false);
            }


        }
        //隐藏未用的Temp
        if (heros.Length < HerosParent.transform.childCount)
        {
            // Children left over from a longer earlier list are hidden rather than destroyed, so a
            // later call can reuse them.
            for (int i = heros.Length; i < HerosParent.transform.childCount; i++)
            {
                HerosParent.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        //排序
        HerosParent.repositionNow = true;
    }

    /// <summary>
    /// 增加资源动画结束回调
    /// </summary>
    private void PintTweenFinished()
    {
        // Clones the point label under the same parent at unit scale, then plays every tweener on
        // the clone forward.
        if (TimeAddPintNum != null)
        {
            mPointTween = GameObject.Instantiate<UILabel>(TimeAddPintNum).gameObject;
            mPointTween.transform.parent = TimeAddPintNum.transform.parent;
            mPointTween.transform.localScale = Vector3.one;

            UITweener[] tmpProAnimArr = mPointTween.GetComponents<UITweener>();
            for (int i = 0; i < tmpProAnimArr.Length; i++) { tmpProAnimArr[i].PlayForward(); }
            // Only the first tweener's finish is hooked; when it ends, AniCallBack destroys the
            // clone.
            tmpProAnimArr[0].AddOnFinished(AniCallBack);
        }
    }

    /// <summary>
    /// 获得资源动画回调
    /// </summary>
    private void AniCallBack()
    {
        // The null check makes a repeated callback do nothing once the clone is gone.
        if (mPointTween != null)
        {
            GameObject.Destroy(mPointTween);
            mPointTween = null;
        }
    }

    #endregion
    
    #region Data定制

    /// <summary>
    /// 初始化（操作数据）
    /// </summary>
    private void InitTips() {
        // Hides every optional section; each opener turns back on only the parts it needs.
        AltarUpTempParent.transform.parent.gameObject.SetActive(false);
        KillPointNum.transform.parent.gameObject.SetActive(false);
        FortAltarBg.gameObject.SetActive(false);
        MonsterBg.gameObject.SetActive(false);
        AltarStateIcon.transform.parent.gameObject.SetActive(false);
        EnemyPoint.gameObject.SetActive(false);
        TimeBar.gameObject.SetActive(false);

        // Resets the offsets and background height that OpenMonsterFort and OpenEnemyAltar change,
        // and turns off the title gradient they enable.
        HerosParent.transform.localPosition = Vector3.zero;
        AtkBtn.transform.parent.localPosition = Vector3.zero;
        TipsBg.height = mBgHeight;
        Title.applyGradient = false;

    }

    /// <summary>
    /// 敌方祭坛信息
    /// </summary>
    private void EnemyUp(SpecialHaloSkill.SpecialHalo[] guildAltarPos,String upIconName)
    {
        // The bonus row background follows the side chosen by the caller.
        AltarUpBg.spriteName = upIconName;
    
        // All existing bonus icons are hidden first, so a shorter list leaves no stale icons.
        for (int i = 0; i < AltarUpTempParent.transform.childCount; i++)
        {
            AltarUpTempParent.transform.GetChild(i).gameObject.SetActive(false);
        }

        // With null input the row's parent is not activated, so the bonus row stays as InitTips
        // left it.
        if (guildAltarPos == null)
        {
            return;
        }
        UISprite upUISprite;
        for (int i = 0; i < guildAltarPos.Length; i++)
        {
            // Existing icons are reused by index; extra ones are cloned from AltarUpTemp and
            // placed at the grid origin at unit scale.
            if (i < AltarUpTempParent.transform.childCount)
            {
                upUISprite = AltarUpTempParent.transform.GetChild(i).GetComponent<UISprite>();
            }
            else
            {
                upUISprite = GameObject.Instantiate<UISprite>(AltarUpTemp);
                upUISprite.transform.parent = AltarUpTempParent.transform;
                upUISprite.transform.localPosition = Vector3.zero;
                upUISprite.transform.localScale = Vector3.one;
            }
            upUISprite.gameObject.name = i + "";

            // Same halo-to-icon mapping as OpenEnemyAltar; an unknown halo gets an empty sprite
            // name and a log entry, but its icon is still shown.
            switch (guildAltarPos[i])
            {
                case SpecialHaloSkill.SpecialHalo.AttackPersent_Corps:
                    upUISprite.spriteName = mAltarEffIconName[0]; break;
                case SpecialHaloSkill.SpecialHalo.DefanceAbsorb_Corps:
                    upUISprite.spriteName = mAltarEffIconName[1]; break;
                case SpecialHaloSkill.SpecialHalo.AttackPersent_Week:
                    upUISprite.spriteName = mAltarEffIconName[2]; break;
                case SpecialHaloSkill.SpecialHalo.DefanceAbsorb_Week:
                    upUISprite.spriteName = mAltarEffIconName[3]; break;
                case SpecialHaloSkill.SpecialHalo.TotalHealthPersent:
                    upUISprite.spriteName = mAltarEffIconName[4]; break;
                default:
                    upUISprite.spriteName = "";
                    TLog.Trace("配置祭坛类型错误：{0}", guildAltarPos[i]); break;
            }
            upUISprite.gameObject.SetActive(true);
        }
        //修改Grid起始位置使Tyem居中
        int x= 192- (guildAltarPos.Length - 1) * (int)AltarUpTempParent.cellWidth;
        AltarUpTempParent.transform.localPosition =new Vector3(x, AltarUpTempParent.transform.localPosition.y);
        AltarUpTempParent.transform.parent.gameObject.SetActive(true);

    }
    #endregion

}
