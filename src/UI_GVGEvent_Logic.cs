/*
 * Drives a floating info panel shown over objects on the guild-versus-guild map. Each Open method
 * first calls ResetAll, which fetches the view on first use and hides every sub-panel, then turns
 * on and fills one of them: guild banner, monster, altar buff, strong point or a button. Update
 * works on one frame in three, turning the panel toward the main camera. Once OpenGuildTips has
 * started a sleep countdown, Update also refreshes its text until the end time passes.
 */
using UnityEngine;
using ElvaZoEngine.Utils;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GVGEvent_Logic : MonoBehaviour
{
    #region 成员变量
    private UI_GVGEvent_View mView;

    /// <summary>
    /// Server time at which the sleep ends; Update counts down to it while mSleepStart is true.
    /// </summary>
    private long mSleepTime;
    /// <summary>
    /// ResetAll leaves this alone, so a started countdown keeps running until mSleepTime passes.
    /// </summary>
    private bool mSleepStart;

    #endregion
    #region 接口
    public void HideUI()
    {
        this.gameObject.SetActive(false);
    }
    public void ShowUI()
    {
        this.gameObject.SetActive(true);
    }
    #endregion

    #region  打开界面
    /// <summary>
    /// Called first by every Open method; it fetches the view lazily, so those methods need no
    /// other setup.
    /// </summary>
    private void ResetAll()
    {
        if (mView == null) mView = GetComponent<UI_GVGEvent_View>();

        mView.GuildTips.SetActive(false);
        mView.SleepTips.SetActive(false);
        mView.NoDefenderBtn.SetActive(false);
        mView.StrongPointTips.gameObject.SetActive(false);
        mView.MonsterTimeTips.gameObject.SetActive(false);
        mView.MonsterTips.gameObject.SetActive(false);
    }
    /// <summary>
    /// 打开战盟信息
    /// </summary>
    public void OpenGuildTips(string guildName, string icon, bool isBlue, bool isSleep, long sleepTime)
    {
        ResetAll();

        mView.GuildTips.SetActive(true);
        mView.SleepTips.SetActive(isSleep);
        mView.GuildName.text = guildName;

        // 贴图可能会很大，想办法用Asyncbundle
        if (mView.GuildIcon != null) {
            // The flag texture arrives later through a callback; a null result keeps the previous
            // texture.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, icon, delegate(Texture tex) {
				if (tex != null) {
                    mView.GuildIcon.mainTexture = tex;
                }
            });
        }

        if(mView.GuildBg != null)
        {
            // The blue side gets sprites 2 and 4 and the other side gets 1 and 3, for the name
            // strip and the whole panel background.
            mView.GuildBg.spriteName = isBlue? "mingzidiandi2":"mingzidiandi1";

            //给整个父物体的小背景换颜色
            UISprite tempbg = mView.GuildTips.GetComponent<UISprite>();
            if(tempbg != null)
            {
                tempbg.spriteName = isBlue == true ? "mingzidiandi4" : "mingzidiandi3";
            }
        }
        // The countdown starts only when requested and when both sleep widgets exist.
        if(mView.SleepTips != null &&mView.SleepTime != null && isSleep)
        {
            mSleepStart = true;
            mSleepTime = sleepTime;
        }
    }
    /// <summary>
    /// 打开怪物信息
    /// </summary>
    public void OpenMonsterTips(long reLifeTime,string monsterName,int heroIdx)
    {
        ResetAll();
        string icon = string.Empty;
        // A missing hero leaves the icon empty and logs a trace instead of stopping.
        Hero hero = Hero.HeroFetcher.GetHeroCopy(heroIdx);
        if(hero != null) icon = hero.Icon;
        else TLog.Trace("怪物查找失败 heroIdx:{0}", heroIdx);
        
        // Exactly one of these is shown: the name label once reLifeTime has been reached, or the
        // revive timer while it is still ahead; e.g. reLifeTime 100 at server time 90 shows the
        // timer.
        mView.MonsterTips.gameObject.SetActive(reLifeTime <= GameClient.ServerTime);
        mView.MonsterTimeTips.gameObject.SetActive(reLifeTime > GameClient.ServerTime);
        mView.MonsterTimeTips.SetValue(new UI_GuildGVGCombat_Logic.MonsterData(reLifeTime,icon));
        mView.MonsterTips.text = monsterName;
    }

    /// <summary>
    /// 打开圣坛buff信息
    /// </summary>
    public void OpenAltarTips(int buffIdx,string defenderName,bool isboss ,bool isblue)
    {
        ResetAll();
        
        mView.StrongPointTips.gameObject.SetActive(true);
        //特殊Buff转换
        float value = 0f;
        // GetBuffState turns the buff id into an altar type and its amount, falling back to Hp and
        // 0.
        UI_GuildGVGCombat_Logic.GuildAltar type = GetBuffState(buffIdx,out value);
        UI_GuildGVGCombat_Logic.FortData data = new UI_GuildGVGCombat_Logic.FortData(null, false, isblue, 1,type, value,defenderName);
        mView.StrongPointTips.SetValue(false, data, isboss);
       }

    /// <summary>
    /// 打开等级点信息
    /// </summary>
    public void OpenStrongPointTips(string defenderName, int level, bool isblue)
    {
        ResetAll();

        mView.StrongPointTips.gameObject.SetActive(true);
        UI_GuildGVGCombat_Logic.FortData data = null;

        // With no defender name, data stays null and SetValue receives null.
        if(!string.IsNullOrEmpty(defenderName))
            data = new UI_GuildGVGCombat_Logic.FortData(null, true, isblue, level,UI_GuildGVGCombat_Logic.GuildAltar.Hp,0, defenderName);
        mView.StrongPointTips.SetValue(true, data, false);
    }

    public void OpenBtn(string btntext,UIEventListener.VoidDelegate click)
    {
        ResetAll();
        mView.NoDefenderBtn.SetActive(true);
        mView.NoDefenderBtnLabel.text = btntext;
        // Replaces any click handler set by an earlier call.
        UIEventListener.Get(mView.NoDefenderBtn).onClick = click;
    }
    #endregion

    void Update()
    {
        // Work is done only on frames whose count divides by 3, i.e. one frame in three.
        if(Time.frameCount % 3 == 0)
        {
            //一直面向相机
            transform.LookAt(Camera.main.transform);

            //相机旋转导致 UI翻转，添加防翻转脚本重置UI
            if (DungeonsCamera.Instance != null && !DungeonsCamera.Instance.InRotating)
            {
                // After LookAt, the yaw is forced to 180 unless the dungeon camera exists and is
                // rotating, in which case the LookAt result stands.
                this.transform.transform.eulerAngles = new Vector3(this.transform.transform.eulerAngles.x, 180, this.transform.transform.eulerAngles.z);
            }
            else if (DungeonsCamera.Instance == null)
            {
                this.transform.transform.eulerAngles = new Vector3(this.transform.transform.eulerAngles.x, 180, this.transform.transform.eulerAngles.z);
            }

            if(mSleepStart)
            {
                // The text shows the time left as minutes and seconds; after the refresh that
                // finds the end time passed, the countdown stops.
                string str = GUIBridge.ConvertToTimeString(mSleepTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.MMSS);
                mView.SleepTime.text = str;
                if(mSleepTime < GameClient.ServerTime)  mSleepStart = false;
            }
        }
    }

    /// <summary>
    /// 根据传进来的ID判断状态
    /// </summary>
    private UI_GuildGVGCombat_Logic.GuildAltar GetBuffState(int buffID,out float value)
    {
        UI_GuildGVGCombat_Logic.GuildAltar state = UI_GuildGVGCombat_Logic.GuildAltar.Hp;
        // value defaults to 0 and state to Hp when the skill is missing or its halo list is empty.
        SpecialHaloSkill specialHaloSkill = SpecialHaloSkill.SpecialHaloSkillFetcher.GetSpecialHaloSkillCopy(buffID);
        value = 0.0f;
        if (specialHaloSkill != null)
        {
            //选择第一个BUFF打开
            foreach (KeyValuePair<SpecialHaloSkill.SpecialHalo, float> kp in specialHaloSkill.SpecialHaloList)
            {
                SpecialHaloSkill.SpecialHalo effectType = kp.Key;
                 value = kp.Value;

                // Only the first entry counts: its type is mapped here, other halo types become
                // Hp, and the method returns from inside the loop.
                switch (effectType)
                {
                    case SpecialHaloSkill.SpecialHalo.PhysATK:
                        state = UI_GuildGVGCombat_Logic.GuildAltar.PhyAtk;
                        break;
                    case SpecialHaloSkill.SpecialHalo.PhysDEF:
                        state = UI_GuildGVGCombat_Logic.GuildAltar.PhyDef;
                        break;
                    case SpecialHaloSkill.SpecialHalo.MagiATK:
                        state = UI_GuildGVGCombat_Logic.GuildAltar.MagAtk;
                        break;
                    case SpecialHaloSkill.SpecialHalo.MagiDEF:
                        state = UI_GuildGVGCombat_Logic.GuildAltar.MagDef;
                        break;
                    default:
                        state = UI_GuildGVGCombat_Logic.GuildAltar.Hp;
                        break;
                }
                return state;
            }
            return state;
        }
        else
        {
            TLog.Trace("未找到对应的技能BUFF!", "SpecialHaloSkill:{0}", buffID);
        }
        return state;
    }
}
