/*
 * Runs the team arrangement screen for fights, kitchen jobs, chapter bot tasks, PVP and the
 * endless tower. OpenUI must run first: it gets the view and opens the hero pool widget. After
 * that, one of InitFight, InitKitch or InitChapterBot sets the mode, builds the team slots through
 * InitHeroTeam and wires the confirm button. Clicks on pool heroes and on team slots both go
 * through SetTeamHeroValue, which fills or empties a slot and then refreshes the mode-specific
 * display: fighting point, PVP level cap, endless HP and button state, or the chapter bot
 * profession icons. Callers read the final team through GetTeamByIdx or GetTeamByPos.
 */
using UnityEngine;
using System.Collections.Generic;

using WelbeDex.Classes;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Setting;
using SortType = UI_SortElement_Logic.SortType;
/// <summary>
/// 脚本简述：布阵场景
/// </summary>
public class UI_ChangeTeam_Logic : BaseUIView
{
    public enum  TeamType
    {
        Fight,
        Kitchen,
        ChapterBot,
        PVP,
        Endless
    }

    /// <summary>
    /// mView and mHeroPack are only set in OpenUI. Every other method here uses them.
    /// </summary>
    UI_ChangeTeam_View mView;
    UI_HeroQueue_Logic mHeroPack;
    /// <summary>
    /// One element per team slot, in slot order; an empty slot has a null hero.
    /// </summary>
    List<UI_Hero_Element_Logic> mHeroTeamList;
    TeamType mTeamType;
    /// <summary>
    /// The chapter bot requirements: a minimum fighting point and the professions needed, index by
    /// index. SetDuoble reads them through the non-kitchen, non-PVP fighting point branch.
    /// </summary>
    int mNeedFightPoint;
    Hero.Profession[] mNeedProfassion;



    #region WidgetEvent

    public void OpenUI(string title, UIEventListener.VoidDelegate quitDelegate)
    {
        base.OpenUI();

        mView = GetComponent<UI_ChangeTeam_View>();
        // If the view component is missing, the error is logged and the quit delegate runs at
        // once; mHeroPack is then left unset.
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_ChangeTeam_New_View>()失败！");
            quitDelegate(null);
            return;
        }

        GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Warrior, mView.HeroListParent.transform);

        mHeroPack = go.GetComponent<UI_HeroQueue_Logic>();
        if (mHeroPack == null)
        {
            // Adds the pool logic component when the opened prefab lacks one. ClearTeamHero is
            // passed in as one of its callbacks.
            mHeroPack = go.AddComponent<UI_HeroQueue_Logic>();
        }
        mHeroPack.InitWidget(UI_HeroQueue_Logic.UIType.ChooseHero, quitDelegate, null, ClearTeamHero);
    }

    public void CloseUI(float delay = 1)
    {

        mHeroPack.Close();
        // Detaches the kitchen and chapter bot confirm handlers and the HP delegate before the
        // base class closes the UI.
        UIEventListener.Get(mView.mKitchen.ConfirmButton).onClick = null;
        UIEventListener.Get(mView.mChapterBot.SureDeployButton).onClick = null;

        addHpDelegate = null;
        base.ClosedUI(delay);
    }

    #endregion

    /// <summary>
    /// The delegate passed to each HP widget in SetFightHeroHp; it is reset to null in CloseUI.
    /// </summary>
    UIEventListener.VoidDelegate addHpDelegate = null;
    public void SetAddHeroHpDelegate(UIEventListener.VoidDelegate mdelegate)
    {
        addHpDelegate = mdelegate;
    }

    public void InitFight(int[] team,int[,] forcehero, UIEventListener.VoidDelegate confirmDelegate, TeamType type, int recommendFight = 0, string time = "")
    {
        mTeamType = type;
        // HP bars in the pool, the recommended fight value and the tower title are only shown in
        // endless mode.
        mHeroPack.ShowHp(mTeamType == TeamType.Endless);

		///初始化队伍上的英雄
		InitHeroTeam(team, mView.mFight.HeroParent.transform, forcehero);

        SetRecommendFight(mTeamType == TeamType.Endless, recommendFight);

        if (mTeamType == TeamType.Endless)
            mHeroPack.EndlessTowerTile(time);

        mView.mFight.gameObject.SetActive(true);
        UIEventListener.Get(mView.mFight.SureDeploy).onClick = confirmDelegate;
    }

    public void InitKitch( int[] team, int[] goodsArry, UIEventListener.VoidDelegate confirmDelegate)
    {

        //初始话食材
        long totalTime = 0;
        int totalGold = 0;
        for (int i = 0; i < goodsArry.Length; i++)
        {
            UI_Goods_Element goods = GUIBridge.Instance.CreateGoodsElement(mView.mKitchen.FoodListParent.transform, 1);
            if (goods != null)
            {
                Goods g = Goods.GoodsFetcher.GetGoodsCopy(goodsArry[i]);
                if (g != null)
                {
                    // The fetched copy's count is set to 1 so each ingredient shows a single unit.
                    // A goods id that cannot be found still gets an element, with a null value.
                    g.Count = 1;
                    totalGold += g.CompoundGold;
                    totalTime += g.CompoundTime * 1000L;
                }
                goods.SetValue(g, false);
                goods.SetNameActive(false);
            }
        }

        mView.mKitchen.FoodTime.text = GUIBridge.ConvertToTimeString(totalTime, 0, false, GUIBridge.TimeFormat.HHMMSS);
        // The gold cost is shown as a negative amount, so a total of 250 reads "-250".
        mView.mKitchen.TechniqueGold.text = "-" + totalGold;

        mTeamType = TeamType.Kitchen;
		///初始化队伍上的英雄
		InitHeroTeam(team, mView.mKitchen.HeroParent.transform);

        mView.mKitchen.gameObject.SetActive(true);
        UIEventListener.Get(mView.mKitchen.ConfirmButton).onClick = confirmDelegate;
    }


    public void InitChapterBot(int[] team, int needFp, Hero.Profession[] needPf, UIEventListener.VoidDelegate confirmDelegate)
    {
        mNeedFightPoint = needFp;
        mNeedProfassion = needPf;

        mView.mChapterBot.FightPointRequest.text = mNeedFightPoint + string.Empty;
        for (int i = 0; i < mView.mChapterBot.ProfessionListType.Length; i++)
        {
            // Only the first needPf.Length icons are shown. They start in the cyan tint that
            // SetDuoble uses for a requirement no team hero meets yet.
            mView.mChapterBot.ProfessionListType[i].gameObject.SetActive(i < needPf.Length);
            if (i < needPf.Length)
            {
                mView.mChapterBot.ProfessionListType[i].spriteName = GUIBridge.GetHeroProfIcon(needPf[i]);
                mView.mChapterBot.ProfessionListType[i].color = new Color(0, 1, 1, 1);
            }
        }
        mTeamType = TeamType.ChapterBot;
		///初始化队伍上的英雄
		InitHeroTeam(team, mView.mChapterBot.HeroParent.transform);

        mView.mChapterBot.gameObject.SetActive(true);
        UIEventListener.Get(mView.mChapterBot.SureDeployButton).onClick = confirmDelegate;
    }

    /// <summary>
    /// 初始化队伍上的英雄
    /// </summary>
    /// <param name="team"></param>
    /// <param name="parent"></param>
    /// <param name="forcehero">强制哪些位置作为什么英雄</param>
    private void InitHeroTeam(int[] team, Transform parent,int[,] forcehero=null)
    {

        // Fills the pool with every owned hero sorted by rarity. Pool clicks go to
        // _OnClickPoolHero.
        List<HeroTrainingUIController.RecruitHero> allHero = GetPlayerHero();
        mHeroPack.OnClickItem = _OnClickPoolHero;

        mHeroPack.SlecetSortType(SortType.Rarity, HeroTrainingUIController.WarriorQueueType.Hero, PlayerPrefsBridge.Instance.HerosCount, allHero, mTeamType);

        //初始化队伍上的英雄
        int len = System.Math.Min(team.Length, BattleData.MAX_QUEUE_NUMBER);

        mHeroTeamList = new List<UI_Hero_Element_Logic>();
        Hero hero = null;

        GameObject go = null;
        UI_Hero_Element_Logic heroObj = null;

        for (int i = 0; i < len; i++)
        {
            // Slots are created one per loop pass, so at pass i only slots 0 to i exist. A
            // non-forced hero therefore fills the first empty slot among those.
            go = HeroQueueUI.CreatObj(HeroQueueUI.HeroTemple.gameObject, parent);
            if (go != null)
            {
                heroObj = go.GetComponent<UI_Hero_Element_Logic>();
            }

            if (heroObj != null)
            {
                heroObj.name = "hero_" + i;
                heroObj.SetValue(null, false, true, _OnClickTeamHero);
                mHeroTeamList.Add(heroObj);
            }

            // A forced entry applies only in fight mode. Column 0 holds the hero id and column 1
            // the level used when the player does not own that hero. Owned forced heroes are also
            // marked in the pool with the force-hero click handler.
            if (mTeamType == TeamType.Fight && forcehero != null&&forcehero[i,0]>0)
            {
                hero = PlayerPrefsBridge.Instance.GetHeroByGId(forcehero[i, 0]);
                if (hero == null)
                {
                    hero = Hero.HeroFetcher.GetHeroCopy(forcehero[i, 0]);
                    hero.Level = forcehero[i, 1];
                }
                else
                {
                    mHeroPack.SelectPoolHero(hero, true, true, _OnForceHero,false);
                }

                if (hero != null)
                {
                    // Forced heroes go straight into slot i and are locked there, with a red hint
                    // label.
                    SetTeamHeroValue(hero, true, i);
                }
            }
            else
            {
                if (mTeamType != TeamType.ChapterBot)
                {
                    // Chapter bot teams store pool positions, while the other modes store hero
                    // ids.
                    hero = PlayerPrefsBridge.Instance.GetHeroById(team[i]);
                }
                else
                {
                    hero = PlayerPrefsBridge.Instance.GetHeroByPos(team[i]);
                }

                if (hero != null)
                {
                    if (mTeamType == TeamType.PVP && hero.Level > PvpSetting.Instance.LevelLimit)
                    {
                        // A PVP hero above the level cap is replaced by a fresh copy at the cap,
                        // so the player's own hero keeps its level.
                        hero = Hero.HeroFetcher.GetHeroCopy(hero.Idx);
                        hero.Level = PvpSetting.Instance.LevelLimit;
                    }
                    if (mTeamType == TeamType.Endless)
                    {
                        int curHeroHp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(hero.Idx);
                        if (curHeroHp <= 0)
                        {
                            // An endless tower hero with no HP left is not placed on the team or
                            // marked in the pool.
                            SetTeamHeroValue(hero, false);
                            continue;
                        }
                    }

                    mHeroPack.SelectPoolHero(hero, true);
                    SetTeamHeroValue(hero, true);
                }
            }
        }

        UIGrid grid = parent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.repositionNow = true;
        }
    }




    private void ClearTeamHero(GameObject btn)
    {
        // Marks every hero currently in a slot as selected in the pool again.
        for (int i = 0; i < mHeroTeamList.Count; i++)
        {
            if (mHeroTeamList[i].hero != null)
            {
                mHeroPack.SelectPoolHero(mHeroTeamList[i].hero, true);
            }
        }
    }

    void _OnClickTeamHero(GameObject selectedHero)
    {
        // The click may come from a child widget, so the element is also searched for in the
        // parents.
        UI_Hero_Element_Logic heroInfo = selectedHero.GetComponent<UI_Hero_Element_Logic>();
        if (heroInfo == null)
        {
            heroInfo = NGUITools.FindInParents<UI_Hero_Element_Logic>(selectedHero);
        }

        if (heroInfo != null && heroInfo.hero != null)
        {
            //从队伍中点击下方时，队伍中选中状态解除
            mHeroPack.SelectPoolHero(heroInfo.hero, false);
            if (mTeamType == TeamType.Endless)
            {
                int curHeroHp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(heroInfo.hero.Idx);
                if (curHeroHp<=0)
                {
                    // In endless mode, a hero with no HP gets a second pool call with different
                    // flags after being deselected.
                    mHeroPack.SelectPoolHero(heroInfo.hero, false, false, null, true);
                }
            }
            SetTeamHeroValue(heroInfo.hero, false);
        }
    }

    private void SetTeamHeroValue(Hero hero, bool isup,int forcePos=-1)
    {
        // A non-negative forcePos places the hero in that exact slot. Otherwise isup puts the hero
        // in the first empty slot, or removes it from the first slot holding the same Idx. If the
        // team is full, an add changes nothing.
        if (forcePos >= 0)
        {
            mHeroTeamList[forcePos].SetValue(hero, false, true, _OnForceHero);
            mHeroTeamList[forcePos].SetForceLock(true, 10); //英雄强制上阵
            mHeroTeamList[forcePos].SetCenterHintLabel(LTLocalization.Get(928090015), Color.red, true);
        }
        else
        {
            for (int i = 0; i < mHeroTeamList.Count; i++)
            {
                if (isup)
                {
                    if (mHeroTeamList[i].hero == null)
                    {
                        mHeroTeamList[i].SetValue(hero, false, true, _OnClickTeamHero);
                        mHeroTeamList[i].ResetNameColor(Color.white);
                        break;
                    }
                }
                else
                {
                    if (mHeroTeamList[i].hero != null && mHeroTeamList[i].hero.Idx == hero.Idx)
                    {
                        mHeroTeamList[i].SetValue(null, false, true, _OnClickTeamHero);
                        break;
                    }
                }
            }
        }

        if (mTeamType == TeamType.Endless)
        {
            SetFightHeroHp();
            CheckEndlessBtnState();
        }
        // Kitchen mode shows no fighting point. Every other mode recomputes each slotted hero's
        // properties and sums their fighting points.
        if (mTeamType != TeamType.Kitchen)
        {
            int fp = 0;

            for (int i = 0; i < mHeroTeamList.Count; i++)
            {
                if (mHeroTeamList[i].hero != null)
                {
                    mHeroTeamList[i].hero.CalculatedProperties();
                    //如果是无尽之塔需要显示hp大于0的hero进行加总战力计算
                    if (mTeamType == TeamType.Endless)
                    {
                        int curHeroHp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(mHeroTeamList[i].hero.Idx);
                        // Endless tower heroes with zero HP are left out of the sum.
                        if (curHeroHp==0) continue;
                    }
                    fp += mHeroTeamList[i].hero.FightingPoint;
                }
            }
            if (mTeamType == TeamType.Fight || mTeamType== TeamType.Endless)
            {
                mView.mFight.FightPoint.gameObject.SetActive(true);
                mView.mFight.PVPLVNum.gameObject.SetActive(false);
                mView.mFight.FightPoint.text = fp + string.Empty;
            }
            else if (mTeamType == TeamType.PVP)
            {
                mView.mFight.FightPoint.gameObject.SetActive(false);
                // PVP shows the level cap instead of a fighting point total.
                mView.mFight.PVPLVNum.gameObject.SetActive(true);
                mView.mFight.PVPLVNum.text = PvpSetting.Instance.LevelLimit + string.Empty;
            }
            else
            {
                mView.mChapterBot.FightPointNum.text = fp + string.Empty;
                // Chapter bot colours the total against the requirement. With 5000 needed, 4800
                // shows red and 5000 shows green.
                mView.mChapterBot.FightPointNum.color = fp >= mNeedFightPoint ? Color.green : Color.red;
                SetDuoble(GetTeamByPos());
            }
        }
    }

    public void _OnForceHero(GameObject go)
    {
        GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920120028));
    }

    private void SetDuoble(int[] heropos)
    {
        Dictionary<int, Hero.Profession> mDic = new Dictionary<int, Hero.Profession>();
        for (int i = 0; i < mNeedProfassion.Length; i++)
        {
            // Maps each requirement index to its profession, so icon i is checked against
            // requirement i.
            mDic.Add(i, mNeedProfassion[i]);
        }

        Hero hero;

        List<int> heroList = new List<int>();
        bool fit;
        for (int i = 0; i < mView.mChapterBot.ProfessionListType.Length; i++)
        {
            fit=false;
            if (mDic.ContainsKey(i))
            {
                if (heropos != null)
                {
                    for (int j = 0; j < heropos.Length; j++)
                    {
                        hero = PlayerPrefsBridge.Instance.GetHeroByPos(heropos[j]);
                        // heroList records team entries that have already met a requirement, so
                        // one hero counts only once. With two warrior requirements and one warrior
                        // on the team, the first icon turns white and the second stays tinted.
                        if (hero != null && mDic[i] == hero.Type && !heroList.Contains(j))
                        {
                            fit = true;
                            heroList.Add(j);
                            break;
                        }
                    }
                }
                RefreshDoubleHero(mDic[i], i, fit,true);
            }
            else
            {
                RefreshDoubleHero(0, i, fit, false);
            }
        }
    }

    private void RefreshDoubleHero(Hero.Profession profession, int index, bool isfit, bool isactive)
    {
        // Icons past the requirement count are hidden. Shown icons are white when met and
        // cyan-tinted when not.
        mView.mChapterBot.ProfessionListType[index].gameObject.SetActive(isactive);
        if (isactive)
        {
            mView.mChapterBot.ProfessionListType[index].spriteName = GUIBridge.GetHeroProfIcon(profession);
            mView.mChapterBot.ProfessionListType[index].color = isfit ? Color.white : new Color(0, 1, 1, 1);
        }
    }

    void _OnClickPoolHero(GameObject selectedHero)
    {
        UI_Hero_Element_Logic heroInfo = selectedHero.GetComponent<UI_Hero_Element_Logic>();
        if (heroInfo == null)
        {
            heroInfo = NGUITools.FindInParents<UI_Hero_Element_Logic>(selectedHero);
        }

        if (heroInfo != null && heroInfo.hero != null)
        {
            // In kitchen and chapter bot modes, clicks are ignored unless the hero is Idel or
            // Encourage.
            if (mTeamType == TeamType.Kitchen || mTeamType == TeamType.ChapterBot)
            {
                if (heroInfo.hero.HeroState != Hero.State.Idel && (heroInfo.hero.HeroState != Hero.State.Encourage))
                {
                    return;
                }
            }
            // A pool click toggles: a chosen hero is taken off the team, and an unchosen hero is
            // added only while a slot is free.
            if (heroInfo.IsChoosing)
            {
                heroInfo.SetChoose(false);
                //如果为无尽之塔则界面变黑
                if (mTeamType == TeamType.Endless)
                {
                    int curHeroHp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(heroInfo.hero.Idx);
                    if (curHeroHp <= 0)
                        heroInfo.SetHeroBlackSprite(true);
                }
                SetTeamHeroValue(heroInfo.hero, false);
            }
            else
            {
                bool _isAllUp = CheckIfAllUp();
                if (!_isAllUp)
                {
                    heroInfo.SetChoose(true);
                    SetTeamHeroValue(heroInfo.hero, true);
                }
            }
        }
    }

    // 如果队伍满员，返回true;
    private bool CheckIfAllUp()
    {
        // Returns true as soon as no slot is empty, which includes a team with no slots at all.
        for (int i = 0; i < mHeroTeamList.Count; i++)
        {
            if (mHeroTeamList[i].hero == null)
            {
                 return false;
            }
        }
        return true;
    }

    public bool CheckEndlessBtnState()
    {
        // The deploy button is disabled if any slotted hero has no endless tower HP left. A team
        // with no heroes keeps it enabled.
        bool isCanFight = true;
        for (int i = 0; i < mHeroTeamList.Count; i++)
        {
            if (mHeroTeamList[i].hero != null)
            {
                int curHeroHp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(mHeroTeamList[i].hero.Idx);
                if (curHeroHp <= 0)
                {
                    isCanFight = false;
                    break;
                }
            }
        }
        if (isCanFight)
            GUIBridge.ActiveBtn(mView.mFight.SureDeploy, false, Color.white);
        else
            GUIBridge.DeactiveBtn(mView.mFight.SureDeploy, true, Color.white);

        return isCanFight;
    }
    private void SetRecommendFight(bool isShow,int mFight)
    {
        mView.mFight.RecommendFight.gameObject.SetActive(isShow);
        if (isShow)
        {
            mView.mFight.RecommendFight.text = string.Empty + mFight;
        }
    }

    #region UnityFunction

    private List<HeroTrainingUIController.RecruitHero> GetPlayerHero()
    {
        List<HeroTrainingUIController.RecruitHero> heroPool = new List<HeroTrainingUIController.RecruitHero>();

        int pHerosNum = PlayerPrefsBridge.Instance.HerosCount;
        int id = 0;
        for (int i = 0; i < pHerosNum; i++)
        {
            // Reads owned heroes by pool position from 0 to HerosCount - 1.
            id = PlayerPrefsBridge.Instance.GetHeroByPos(i).Idx;
            heroPool.Add(WelbeDex.Classes.Utils.GameUtils.GetRecruitHero(id, HeroTrainingUIController.WarriorQueueType.Hero, -1));
        }

        return heroPool;
    }

    private void SetPageWithHeroLv(Hero hero, UI_Hero_Element_Logic heroObj, UIEventListener.VoidDelegate _OnClickPoolHero)
    {
        if (hero != null && heroObj != null)
        {
            // A hero at or above the PVP cap is lowered to the cap on the same object and stays
            // clickable. A hero below the cap gets no click handler and a red hint naming the cap.
            if (hero.Level >= PvpSetting.Instance.LevelLimit)
            {
                hero.Level = PvpSetting.Instance.LevelLimit;
                heroObj.SetValue(hero, false, true, _OnClickPoolHero);
            }
            else
            {
                heroObj.SetValue(hero, false, true);
                string str = LTLocalization.Get(920120029, PvpSetting.Instance.LevelLimit);
                heroObj.SetCenterHintLabel(str, Color.red, false);
            }
        }
    }

    #endregion

    /// <summary>
    /// 获取队伍Id数组
    /// </summary>
    public int[] GetTeamByIdx()
    {
        // Empty slots stay 0 in this array, while GetTeamByPos marks them with -1. Both arrays
        // have one entry per slot.
        int[] heros = new int[mHeroTeamList.Count];

        for (int i = 0 ; i < mHeroTeamList.Count ; i++)
        {
            if (mHeroTeamList[i].hero != null)
            {
                heros[i] = mHeroTeamList[i].hero.Idx;
            }
        }

        return heros;
    }

    /// <summary>
    /// 获取队伍位置数组
    /// </summary>
    public int[] GetTeamByPos()
    {
        int[] heros = new int[mHeroTeamList.Count];

        for (int i = 0 ; i < mHeroTeamList.Count ; i++)
        {
            if (mHeroTeamList[i].hero != null)
            {
                heros[i] = mHeroTeamList[i].HeroPos;
            }
            else
            {
                heros[i] = -1;
            }
        }

        return heros;
    }

    public UI_HeroQueue_Logic HeroQueueUI
    {
        get
        {
            return mHeroPack;
        }
    }

    private void SetFightHeroHp()
    {
        for (int i = 0; i < mHeroTeamList.Count; i++)
        {
            UI_ChangeTeam_HeroHp_View hHpObj = null;
            // Reuses an HP widget already attached under the slot, if any. Otherwise a copy of the
            // template is placed 66 units below the slot.
            for (int j = 0; j < mHeroTeamList[i].transform.childCount; j++)
            {
                hHpObj = mHeroTeamList[i].transform.GetChild(j).GetComponent<UI_ChangeTeam_HeroHp_View>();
                if (hHpObj != null) break;
            }
            if (hHpObj == null&&mView.mFight.FightHeroHp!=null)
            {
                hHpObj = Instantiate(mView.mFight.FightHeroHp);
                hHpObj.transform.parent = mHeroTeamList[i].transform;
                hHpObj.transform.localScale = Vector3.one;
                hHpObj.transform.localPosition = Vector3.down * 66f;
            }

            // Without an existing widget or a template, the method stops here and the remaining
            // slots are not updated.
            if (hHpObj == null) return;

            hHpObj.gameObject.SetActive((mHeroTeamList[i].hero == null) ? false : true);
            // Moves the name label down to 92 units to make room for the HP bar. A hero with 0 or
            // less HP is shown darkened.
            mHeroTeamList[i].HeroName.transform.localPosition = Vector3.down * 92f;

            if (mHeroTeamList[i].hero != null)
            {
                int _hp = PlayerPrefsBridge.Instance.GetEndlessTowerHeroHp(mHeroTeamList[i].hero.Idx);
                hHpObj.SetHeroHP(mHeroTeamList[i].hero, _hp, addHpDelegate);
                mHeroTeamList[i].SetHeroBlackSprite((_hp <= 0));
            }
        }
    }
}
