/*
 * Fills a guild-combat preparation panel with the enemy's name, fighting power and hero slots, the
 * player's team with its summed fighting power, and a row of heirloom skill slots. InitDelegate
 * has to run first, because it caches the view and keeps the click handlers that the refresh
 * methods later hand to each slot element. RefreshPrepare calls the enemy, hero and heirloom
 * refreshers in that order. Hero slots on both sides reuse existing child elements or create new
 * ones, up to BattleData.MAX_QUEUE_NUMBER, and any slot left without a hero clears the IsFight
 * flag.
 */
using UnityEngine;
using WelbeDex.Classes.Ui;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GuildCombat_Prepare_Logic : MonoBehaviour
{
    private UI_GuildCombat_Prepare_View mView;
    /// <summary>
    /// Reset to true by each RefeshHeroState call and set to false when a slot index goes past the
    /// end of the hero array. RefreshPrepare refreshes the enemy before the player's team, so after
    /// that call IsFight describes the player's side.
    /// </summary>
    private bool isCanFight = false;
    public bool IsFight
    {
        get { return isCanFight; }
    }
    /// <summary>
    /// Handed to every heirloom slot together with the choose-heirloom handler in RefeshHeirloom.
    /// </summary>
    private UIEventListener.VoidDelegate OnClearLock;

    public void InitDelegate(UIEventListener.VoidDelegate chooseHeroDelegate, UIEventListener.VoidDelegate chososeHeirloomsDelegate, UIEventListener.VoidDelegate clearLockDelegate)
    {
        // The view is looked up once and cached. If the lookup fails, no handlers are stored and
        // RefeshEnemy and RefeshHeros log an error and return.
        if (mView == null)
        {
            mView = GetComponent<UI_GuildCombat_Prepare_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCombat_Prepare_View>()失败");
                return;
            }
        }
        OnClearLock = clearLockDelegate;
        UIEventListener.Get(mView.ChooseHeroBtn).onClick = chooseHeroDelegate;
        UIEventListener.Get(mView.ChooseHeirloomBtn).onClick = chososeHeirloomsDelegate;
        // Kept so that slot elements created or reused in later refreshes can be given the same
        // handlers as the buttons.
        mChooseHeroDelegate = chooseHeroDelegate;
        mChososeHeirloomsDelegate = chososeHeirloomsDelegate;
    }

    public void RefreshPrepare(int[] myteam, UI_GuildCombat_Logic.EnemyPepole enemy)
    {
        RefeshEnemy(enemy);
        RefeshHeros(myteam);
        RefeshHeirloom();
    }

    public void RefeshEnemy(UI_GuildCombat_Logic.EnemyPepole enemy)
    {
        if (mView == null)
        {
            LogListener.LogError("未初始化");
            return;
        }
        mView.EnemyName.text = enemy.EnemyName;
        mView.EnemyFight.text = enemy.EnemyFight + string.Empty;
        RefeshHeroState(enemy.EnemyHeros, mView.EnemyParent.transform, true);
        mView.EnemyParent.repositionNow = true;
    }
    public void RefeshHeros(int[] myteam)
    {
        if (mView == null) { LogListener.LogError("未初始化"); return; }
        int totalFight = 0;
        Hero mHero = null;
        System.Collections.Generic.List<Hero> myHeros = new System.Collections.Generic.List<Hero>();
        // Only the first MAX_QUEUE_NUMBER ids are read, and ids for which GetHeroByGId returns
        // null are skipped, so later heroes move up. For example, ids {5, 9, 12} with 9 unknown
        // put heroes 5 and 12 into slots 0 and 1.
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
        {
            if (i < myteam.Length)
            {
                mHero = PlayerPrefsBridge.Instance.GetHeroByGId(myteam[i]);
                if (mHero != null)
                {
                    // Runs before FightingPoint is read, so the total is built from the values
                    // this call produces.
                    GameUtils.CalculatedProperties(mHero, null);
                    myHeros.Add(mHero);
                    totalFight += mHero.FightingPoint;
                }
            }
        }
        RefeshHeroState(myHeros.ToArray(), mView.HeroParent.transform, false);
        mView.HeroFight.text = totalFight + string.Empty;
    }
    /// <summary>
    /// Slot i reuses child i of mtrans when it exists and creates a new element otherwise, so the
    /// parent always has at least MAX_QUEUE_NUMBER elements. Slots past the end of the array are
    /// cleared with SetValue(null). A null entry inside the array also shows as empty but does not
    /// clear isCanFight.
    /// </summary>
    private void RefeshHeroState(Hero[] mEnemy, Transform mtrans, bool isEnemy)
    {
        UI_Hero_Element_Logic temp = null;
        isCanFight = true;
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
        {
            if (i < mtrans.childCount)
            {
                temp = mtrans.GetChild(i).GetComponent<UI_Hero_Element_Logic>();
            }
            else
            {
                temp = GUIBridge.Instance.CreateHeroElement(mtrans);
            }
            if (mEnemy != null && mEnemy.Length > i)
            {
                if (mEnemy[i] != null)
                {
                    // A null entry keeps the object name from the previous refresh.
                    temp.gameObject.name = mEnemy[i].Idx + string.Empty;
                }
                temp.SetValue(mEnemy[i]);
                if (!isEnemy)
                {
                    temp.SetHeroNameState();
                }
            }
            else
            {
                temp.SetValue(null);

                isCanFight = false;
            }
            // On the player's side every slot gets the choose handler, whether it is filled or
            // empty, so an empty slot can also be tapped to pick a hero.
            if (!isEnemy)
            {
                temp.SetChooseDelegate(mChooseHeroDelegate);
            }
        }
    }

    private UIEventListener.VoidDelegate mChooseHeroDelegate;
    private UIEventListener.VoidDelegate mChososeHeirloomsDelegate;
    /// <summary>
    /// 刷新技能框，将room信息刷到技能框内
    /// </summary>
    public void RefeshHeirloom()
    {
        // The loop length comes from the lock-state array. Slots beyond the end of the skill queue
        // get skill index 0 with the third flag false.
        bool[] states = PlayerPrefsBridge.Instance.HeirloomPosLockState;
        int[] skillindex = PlayerPrefsBridge.Instance.HeirloomSkillQueue;
        UI_heirloomFightElement_Logic skillbtn;
        for (int i = 0; i < states.Length; i++)
        {
            if (mView.HeirloomParent.transform.childCount > i)
            {
                skillbtn = mView.HeirloomParent.transform.GetChild(i).GetComponent<UI_heirloomFightElement_Logic>();
            }
            else
            {
                skillbtn = GUIBridge.Instance.CreateHeirloomFightElement(mView.HeirloomParent.transform);
            }
            // Each slot object is named after its position index.
            skillbtn.gameObject.name = i + string.Empty;
            skillbtn.SetChooseHeirloom(mChososeHeirloomsDelegate, OnClearLock);
            if(i<skillindex.Length)
            skillbtn.SetHeirloomValue(states[i], skillindex[i], true, false,false);
            else
                skillbtn.SetHeirloomValue(states[i], 0, false, false, false);
            UI_GuildCombat_Logic.SetNameLable(skillbtn.HeirloomName);
        }
        //修复sv出现空白的bug
        mView.HeirloomParent.enabled = true;
    }
}
