/*
 * Fills the botting chapter panel on top of the world map base view. OpenUI writes the chapter's
 * name, time, cost, difficulty, reward icons and double-drop profession slots. It then calls
 * Refresh, which matches the chosen team against those slots. While a run is in progress, Update
 * counts down against GameClient.ServerTime and drives the progress slider, the remaining-time
 * label and the diamond cost from CostDimond. DuobleDic and mCurChapters set in OpenUI are read
 * later by Refresh, Update and CostDimond, so OpenUI must run before them.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;

public class UI_RakeLevel_Logic : UI_WorldMap_Logic
{
    UI_RakeLevel_View mRankView;
    /// <summary>
    /// Goods element template, created once and cloned for reward slots beyond the parent's
    /// existing children.
    /// </summary>
    UnityEngine.GameObject goodsTemple;
    /// <summary>
    /// Maps a double-drop slot index to the profession that slot asks for; each OpenUI rebuilds it.
    /// </summary>
    Dictionary<int, Hero.Profession> DuobleDic;
    /// <summary>
    /// End time of the current run on the same scale as GameClient.ServerTime, which Update
    /// compares in milliseconds; OpenUI treats values above 0 as a run in progress.
    /// </summary>
    private long BotTime;
    /// <summary>
    /// Team positions last passed to Refresh; StayTeamPos fills it with -1 per slot when it is
    /// unset.
    /// </summary>
    private int[] mStayTeamPos;
    private Chapters mCurChapters;
    /// <summary>
    /// Lets Update run the countdown; set by OpenUI.
    /// </summary>
    private bool isTime;

    /// <summary>
    /// 开启挂机界面
    /// </summary>
    /// <param name="chapters">章节信息</param>
    /// <param name="heros">挂机界面自身的头像ID情况</param>
    /// <param name="difficulty">挂机关卡难度</param>
    /// <param name="botTime">挂机剩余时间-仅指拉霸关卡有</param>
    /// <param name="quiteDelegate"></param>
    /// <param name="enterDelegate"></param>
    /// <param name="chooseDelegate"></param>
    /// <param name="giveUpDelegate">放弃挂机</param>
    /// <param name="addSpeedDelegate">立即完成(拉霸关卡)</param>
    /// <param name="pressGoodsDelegate"></param>
    public void OpenUI(Chapters chapters, int[] heros, int difficulty, long botTime, UIEventListener.VoidDelegate quiteDelegate,
        UIEventListener.VoidDelegate enterDelegate, UIEventListener.VoidDelegate chooseDelegate,
        UIEventListener.VoidDelegate giveUpDelegate, UIEventListener.VoidDelegate addSpeedDelegate, UIEventListener.BoolDelegate pressGoodsDelegate, bool showAni, UIEventListener.VoidDelegate addQueueDelegate)
    {
        mCurChapters = chapters;
        IsFindHeroByPos = true;
        bool[] showAnger = new bool[chapters.BottingHeroCount];
        IsMustFindInBag = false;
        SetBasicUIValue(chapters.Name, chapters.BottingFightPoint, heros, showAnger, null, null, quiteDelegate, enterDelegate, chooseDelegate, null);
        //拉霸挂机独有的UI数值
        if (mBasicView != null)
        {
            mRankView = mBasicView as UI_RakeLevel_View;
        }
        if (mRankView == null)
        {
            LogListener.LogError("GetComponent<UI_RakeLevel_View>()失败!");
            return;
        }
        mRankView.ChangeTeamBtn.SetActive(false);
        UIEventListener.Get(mRankView.ChangeTeamBtn).onClick = chooseDelegate;
        UIEventListener.Get(mRankView.GiveUpBtn).onClick = giveUpDelegate;
        UIEventListener.Get(mRankView.AddSpeedBtn).onClick = addSpeedDelegate;
        isTime = true;
        BotTime = botTime;
        // A botTime above 0 shows HasHeroTips and hides every NoHeroTips object; otherwise the
        // reverse.
        bool hasHero = botTime > 0;
        mRankView.HasHeroTips.SetActive(hasHero);
        for (int i = 0; i < mRankView.NoHeroTips.Length; i++)
        {
            mRankView.NoHeroTips[i].SetActive(!hasHero);
        }

        string needTime = string.Empty;
        int t = 0;
        // BottingTime in seconds is shown as two-digit minutes and seconds: 125 gives 02:05 and 45
        // gives 00:45. Minutes are not capped, so 6000 gives 100:00.
        if (chapters.BottingTime >= 60)
        {
            t = chapters.BottingTime / 60;
            needTime += (t >= 10 ? t + "" : "0" + t) + ":";
            t = chapters.BottingTime % 60;
            needTime += t >= 10 ? t + "" : "0" + t;
        }
        else
        {
            t = chapters.BottingTime;
            needTime = "00:" + (t >= 10 ? t + "" : "0" + t);
        }
        //需要xxx分钟
        mRankView.NeedBotTime.text = LTLocalization.Get(LocalizationGeneralType.BottingNeedTime, needTime);
        //描述
        mRankView.Describtion.text = chapters.Describtion;
        //挂机消耗体力数量
        mRankView.CostVigor.text = "x" + chapters.BottingCostVigor;

        mRankView.Slider.value = 0;
        mRankView.Slider.foregroundWidget.color = UnityEngine.Color.white;
        mRankView.RankLeftTime.text = string.Empty;

        // Shows runs in use over the queue limit from QueueNum, with the first number wrapped in
        // an NGUI color tag; clicking it calls addQueueDelegate.
        if (mRankView.QueueCount != null)
        {
            int[] num = QueueNum();
            mRankView.QueueCount.text = "[00ff00]" + num[0] + "[-]" + "/" + num[1];
            UIEventListener.Get(mRankView.QueueCount.gameObject).onClick = addQueueDelegate;
        }
        // 难度
        if (difficulty == 0)
        {
            // Difficulties 0, 1 and 2 each pick a label and sprite; any other value leaves the
            // previous ones.
            mRankView.DiffculityName.text = LTLocalization.Get(LocalizationGeneralType.BottingChapterType0);
            mRankView.DiffculitySprite.spriteName = "jiandanmoshi1(2)";
        }
        else if (difficulty == 1)
        {
            mRankView.DiffculityName.text = LTLocalization.Get(LocalizationGeneralType.BottingChapterType1);
            mRankView.DiffculitySprite.spriteName = "kunnanmoshi1(2)";
        }
        else if (difficulty == 2)
        {
            mRankView.DiffculityName.text = LTLocalization.Get(LocalizationGeneralType.BottingChapterType2);
            mRankView.DiffculitySprite.spriteName = "diyumoshi1(2)";
        }
        // Shows difficulty + 1 markers (difficulty 1 activates indices 0 and 1), then the grid is
        // repositioned to close the gaps.
        for (int i = 0; i < mRankView.Diffculity_Mogu.Length; i++)
        {
            mRankView.Diffculity_Mogu[i].SetActive(i <= difficulty);
        }

        UIGrid grid = mRankView.Diffculity_Mogu[0].transform.parent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
            grid.Reposition();
        }

        //显示所有奖励
        for (int j = 0; j < chapters.UiDropIdx.GetLength(0); j++)
        {
            // Column 0 of row j is the goods id; the fetched copy gets Count -1 before display,
            // and a null copy is still passed on.
            Goods dice = Goods.GoodsFetcher.GetGoodsCopy(chapters.UiDropIdx[j, 0]);
            if (dice != null) dice.Count = -1;
            SetGoodsElementValue(dice, j, mRankView.DropParent, pressGoodsDelegate);
        }
        // Slots are reused by index, so extra slots left from a chapter with more drops are
        // hidden.
        for (int j = chapters.UiDropIdx.GetLength(0); j < mRankView.DropParent.childCount; j++)
        {
            mRankView.DropParent.GetChild(j).gameObject.SetActive(false);
        }
        grid = mRankView.DropParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
            grid.Reposition();
        }

        if (DuobleDic == null)
        {
            DuobleDic = new Dictionary<int, Hero.Profession>();
        }
        else
        {
            DuobleDic.Clear();
        }
        // Slot i requires profession DoubleDropHeroIdx[i].
        for (int i = 0; i < chapters.DoubleDropHeroIdx.Length; i++)
        {
            DuobleDic.Add(i, chapters.DoubleDropHeroIdx[i]);
        }

        Refresh(heros, chapters.BottingHeroCount);

        // showAni plays the base opening; otherwise the object is only activated.
        if (showAni)
            base.OpenUI();
        else
            gameObject.SetActive(true);
    }

    public void CloseUI()
    {
        CloseBasicUI();
        base.ClosedUI(0);
    }

    public void Refresh(int[] heros, int needCount)
    {
        // The array reference is stored as is and later returned by StayTeamPos.
        mStayTeamPos = heros;

        bool[] anger = new bool[needCount];
        ReFreshHero(heros, anger, needCount);

        Hero hero;
        List<int> posInTeam = new List<int>();
        bool isfit = false;
        // Each slot with a required profession takes the first team member of that profession that
        // no earlier slot used. posInTeam records used team indices, so one hero fills at most one
        // slot. With slots needing A and A and one A hero, slot 0 matches and slot 1 does not.
        for (int i = 0; i < mRankView.DoubleType.Length; i++)
        {
            isfit = false;
            if (DuobleDic.ContainsKey(i))
            {
                if (heros != null)
                {
                    for (int j = 0; j < heros.Length; j++)
                    {
                        hero = PlayerPrefsBridge.Instance.GetHeroByPos(heros[j]);
                        if (hero != null && (DuobleDic[i] == hero.Type) && !posInTeam.Contains(j))
                        {
                            isfit = true;
                            posInTeam.Add(j);
                            break;
                        }
                    }
                }

                RefreshDoubleHero(DuobleDic[i], i, isfit, true);
            }
            else
            {
                // Slots without a requirement are hidden; the profession argument is unused here.
                RefreshDoubleHero(0, i, isfit, false);
            }
        }

        // The tips show only when every required slot found a hero.
        mRankView.DuobleTips.SetActive(posInTeam.Count == DuobleDic.Count);
    }

    private void RefreshDoubleHero(Hero.Profession profession, int index, bool isfit, bool isactive)
    {
        mRankView.DoubleType[index].gameObject.SetActive(isactive);
        if (isactive)
        {
            mRankView.DoubleType[index].spriteName = GUIBridge.GetHeroProfIcon(profession);
            // Matched slots are white; unmatched slots are tinted (0, 1, 1, 1).
            mRankView.DoubleType[index].color = isfit ? UnityEngine.Color.white : new UnityEngine.Color(0, 1, 1, 1);
        }
    }

    private void SetGoodsElementValue(Goods goods, int index, UnityEngine.Transform parent, UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        if (mRankView == null) return;
        //加载显示掉落物品
        if (goodsTemple == null)
        {
            // Created on the first call, under the first parent given, and named like slot 0.
            goodsTemple = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, parent);
            goodsTemple.transform.transform.localPosition = UnityEngine.Vector3.zero;
            goodsTemple.transform.transform.localScale = UnityEngine.Vector3.one;
            goodsTemple.name = "Goods_" + 0;
        }

        UnityEngine.GameObject temp;
        // Existing children are reused by index; only missing indices are cloned from the
        // template.
        if (parent.childCount > index)
        {
            temp = parent.GetChild(index).gameObject;
        }
        else
        {
            temp = UnityEngine.GameObject.Instantiate(goodsTemple) as UnityEngine.GameObject;
            temp.transform.SetParent(parent);
            temp.transform.transform.localPosition = UnityEngine.Vector3.zero;
            temp.transform.transform.localScale = UnityEngine.Vector3.one;
            temp.name = "Goods_" + index;
        }

        temp.SetActive(true);
        UIEventListener.Get(temp).onPress = pressGoodsDelegate;
        UI_Goods_Element element = null;
        element = temp.GetComponent<UI_Goods_Element>();
        if (element != null)
        {
            element.SetValue(goods, false);
        }
    }

    protected override void Update()
    {
        if (isTime)
        {
            // While the run is going, the slider is 1 - remaining / total, with total =
            // BottingTime * 1000: 600 s total and 150000 remaining gives 0.75.
            if (BotTime > GameClient.ServerTime)
            {
                mRankView.AddNeedDiamond.text = "x" + CostDimond;
                mRankView.Slider.value = 1 - (float)(BotTime - GameClient.ServerTime) / (float)(mCurChapters.BottingTime * 1000L);
                string time = GUIBridge.ConvertToTimeString(BotTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
                mRankView.RankLeftTime.text = LTLocalization.Get(LocalizationGeneralType.BottingTime, time);
            }
            else
            {
                // Run finished: the slider gets a fixed tint and the time label is cleared.
                mRankView.Slider.foregroundWidget.color = new UnityEngine.Color(100f / 255f, 1, 1);
                mRankView.RankLeftTime.text = string.Empty;
            }
        }
    }

    public int[] StayTeamPos
    {
        get
        {
            // With no stored team, builds one -1 entry per hero slot of the current chapter, so
            // mCurChapters must be set.
            if (mStayTeamPos == null)
            {
                mStayTeamPos = new int[mCurChapters.BottingHeroCount];
                for (int i = 0; i < mStayTeamPos.Length; i++)
                {
                    mStayTeamPos[i] = -1;
                }
            }
            return mStayTeamPos;
        }
    }

    public int CostDimond
    {
        get
        {
            // Remaining milliseconds become seconds, are divided by ChangeTimeCost[0] and
            // multiplied by ChangeTimeCost[1], plus 1: 120000 remaining with costs 60 and 2 gives
            // 120 / 60 * 2 + 1 = 5.
            return UnityEngine.Mathf.RoundToInt(((BotTime - GameClient.ServerTime) / 1000 / mCurChapters.ChangeTimeCost[0] * mCurChapters.ChangeTimeCost[1] + 1));
        }
    }

    /// <summary>
    /// Returns {runs in use, queue limit}.
    /// </summary>
    private int[] QueueNum()
    {
        int[] num = new int[2];
        List<WelbeDex.Classes.DataDesc.Notification> notification = PlayerPrefsBridge.Instance.GetNotificationList(WelbeDex.Classes.DataDesc.Notification.NType.BottingReward);
        Building build = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Swimming);
        for (int i = 0; i < build.AttrType.Length; i++)
        {
            if (build.AttrType[i] == Building.AttributeType.BottingTermLimit)
            {
                // The limit comes from the first BottingTermLimit attribute of the Swimming
                // building, and stays 0 if there is none.
                num[1] = build.AttributeCoeff[i];
                break;
            }
        }
        num[0] = 0;
        for (int i = 0; i < notification.Count; i++)
        {
            // A reward notification counts as in use when its first hero position is above 0;
            // every entry is cast to ChapterBotting.
            if (((WelbeDex.Classes.DataDesc.ChapterBotting)notification[i]).HeroPos[0] > 0)
            {
                num[0]++;
            }
        }
        return num;
    }
}  
