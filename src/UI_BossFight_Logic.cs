/*
 * Drives a boss-activity screen with a boss page and a ranking page, switched by the tag buttons.
 * OpenUI is the entry point: it wires the caller's delegates to buttons, then fills the reward
 * tiers, the boss card, the hero and heirloom slots and the player's own rank from one
 * BossActivity copy. The order of those calls matters, because the goods template and the boss
 * card made early are cloned later to fill extra reward and hero slots. Opening the ranking page
 * sends a rank request, and RefreshRank fills its rows from a name-to-damage map. CloseUI clears
 * the listeners before closing.
 */
using WelbeDex.Classes;
using WelbeDex.Classes.Condition;
using WelbeDex.Classes.DataDesc.DynamicData;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Utils.ExpressionUtils;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_BossFight_Logic : BaseUIView
{
    /// <summary>
    /// Found on this object in OpenUI; every refresh method dereferences it, so they need OpenUI to
    /// have found it first.
    /// </summary>
    private UI_BossFight_View mView;
    private UI_BossFight_Rank_View rankview;
    /// <summary>
    /// Compared with GameClient.ServerTime: a value at or before server time counts as started, and
    /// UpdateTime formats the two together.
    /// </summary>
    private long mStartTime;
    /// <summary>
    /// Stored by OpenUI and read by RefreshBoss, so it must be set before RefreshRankReward runs.
    /// </summary>
    private int MyDps;
    /// <summary>
    /// Damage share from SetRankValue, a 0 to 1 fraction capped at 1.
    /// </summary>
    private float mPecent;
    /// <summary>
    /// Activity index kept from OpenUI so that switching to the ranking page can request ranks for
    /// it.
    /// </summary>
    private int CurBossIdx;
    /// <summary>
    /// The three delegates are kept so RefreshHero and RefreshHeirloom can attach them to slots
    /// they reuse or create later.
    /// </summary>
    private UIEventListener.VoidDelegate OnChooseHeirloom;
    private UIEventListener.VoidDelegate OnEnterFightk;
    private UIEventListener.VoidDelegate OnChooseHero;
    /// <summary>
    /// Hidden goods template created once in OpenUI; SetReward clones it whenever a reward parent
    /// has fewer children than a chest has items.
    /// </summary>
    private UI_Goods_Element mGoodsElenment;
    /// <summary>
    /// Boss card built by RefreshBoss; RefreshHero also clones it as the template for missing hero
    /// slots, so it must exist by then.
    /// </summary>
    private UI_Hero_Element_Logic mBossElement;
    private UI_HeirloomTips_Logic mHeirloomTips;
    private bool onPress;
    private float pressTime;
    private UI_heirloomFightElement_Logic mPressHeirloom;

    public void CloseUI()
    {
        // Drops the delegates that OpenUI and RefreshHero attached, so the buttons hold no
        // callbacks once the screen is closed.
        UIEventListener.Get(this.mView.QuitBtn).onClick = null;
        UIEventListener.Get(this.mView.ChangeHeroBtn).onClick = null;
        UIEventListener.Get(this.mView.ChangeHeirloomBtn).onClick = null;
        UIEventListener.Get(this.mView.GotoBtn).onClick = null;
        for (int i = 0; i < this.mView.Heirlooms.transform.childCount; i++)
        {
            UI_heirloomFightElement_Logic[] componentsInChildren = this.mView.Heirlooms.GetComponentsInChildren<UI_heirloomFightElement_Logic>();
            UIEventListener.Get(componentsInChildren[i].gameObject).onClick = null;
        }
        for (int j = 0; j < this.mView.Tags.Length; j++)
        {
            UIEventListener.Get(this.mView.Tags[j].gameObject).onClick = null;
        }
        base.ClosedUI(0f);
    }

    /// <summary>
    /// Called by SwichPage each time the ranking page is shown, so every switch sends a fresh
    /// request for the current activity.
    /// </summary>
    private void C2S_BossActivityRanks(int idx)
    {
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.BossActivityRanks(idx));
        GUIBridge.Instance.SetMsgColliderState(true, 2f);
    }

    /// <summary>
    /// Turns scrolling off when all grid rows fit inside the panel's clip height, and back on
    /// otherwise. Example: 4 rows of height 100 give 400, under a clip height of 500, so the scroll
    /// view is disabled; 6 rows give 600 and it stays enabled. A null scroll view, or one without a
    /// UIPanel, is left untouched.
    /// </summary>
    private void CannotSlip(UIScrollView mScrollView, UIGrid mGrid)
    {
        if (mScrollView != null)
        {
            UIPanel component = mScrollView.GetComponent<UIPanel>();
            if (component != null)
            {
                float clipHeight = component.baseClipRegion.w;
                float cellHeight = mGrid.cellHeight;
                if ((mGrid.transform.childCount * cellHeight) < clipHeight)
                {
                    mScrollView.enabled = false;
                }
                else
                {
                    mScrollView.enabled = true;
                }
            }
        }
    }

    public void OpenUI(int bossActivityIdx, int myRank, int myDps, int bossLeftHp, int bossMaxHp, int enterFightDiamond, string luckPlayerName, string luckPlayerGuild, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate chooseHero, UIEventListener.VoidDelegate chooseHeirloom, UIEventListener.VoidDelegate enterFight, UIEventListener.VoidDelegate clearLock)
    {
        base.OpenUI();
        this.CurBossIdx = bossActivityIdx;
        this.mView = base.GetComponent<UI_BossFight_View>();
        // Without the view nothing can be shown, so the quit delegate is invoked with a null
        // sender, the error is logged and nothing else runs.
        if (this.mView == null)
        {
            quitDelegate(null);
            LogListener.LogError("GetComponent<UI_BossFight_View>()失败！");
        }
        else
        {
            UIEventListener.Get(this.mView.QuitBtn).onClick = quitDelegate;
            UIEventListener.Get(this.mView.ChangeHeroBtn).onClick = chooseHero;
            UIEventListener.Get(this.mView.ChangeHeirloomBtn).onClick = chooseHeirloom;
            // Kept in fields because RefreshHero and RefreshHeirloom, called further down, attach
            // them to their slots.
            this.OnEnterFightk = enterFight;
            this.OnChooseHero = chooseHero;
            this.OnChooseHeirloom = chooseHeirloom;
            // Every tag routes to SwichPage, which picks the page by comparing the clicked object
            // with Tags[1].
            for (int i = 0; i < this.mView.Tags.Length; i++)
            {
                UIEventListener.Get(this.mView.Tags[i].gameObject).onClick = new UIEventListener.VoidDelegate(this.SwichPage);
            }
            // Created once and reused across opens; it must exist before RefreshRankReward and
            // SetRankValue call SetReward, which clones it.
            if (this.mGoodsElenment == null)
            {
                this.mGoodsElenment = GUIBridge.Instance.CreateGoodsElement(base.transform, 1f);
                this.mGoodsElenment.gameObject.SetActive(false);
            }
            // A cost of zero shows the first cost object; a positive cost shows the second with a
            // minus sign, so 50 becomes "-50"; a negative cost changes neither.
            if (enterFightDiamond == 0)
            {
                this.mView.GotoCount[0].SetActive(true);
                this.mView.GotoCount[1].SetActive(false);
            }
            else if (enterFightDiamond > 0)
            {
                this.mView.GotoCount[0].SetActive(false);
                this.mView.GotoCount[1].SetActive(true);
                UILabel component = this.mView.GotoCount[1].GetComponent<UILabel>();
                if (component != null)
                {
                    component.text = "-" + enterFightDiamond;
                }
            }
            // When started, the countdown object is hidden and the special rule shown; before
            // start it is the reverse.
            bool hasStarted = this.mStartTime <= GameClient.ServerTime;
            this.mView.NewBossTimeObj.SetActive(!hasStarted);
            this.mView.EndlessSpecialRule.gameObject.SetActive(hasStarted);
            // Set before RefreshRankReward because RefreshBoss, called from it, divides MyDps by
            // the boss HP.
            this.MyDps = myDps;
            // A rank of zero or below means unranked: the rank object is hidden and the no-rank
            // object shown.
            this.mView.RankingObj.SetActive(myRank > 0);
            this.mView.Ranking.text = myRank + string.Empty;
            this.mView.NoRanking.SetActive(myRank <= 0);
            // One activity copy feeds all the refreshes below; the cast requires the fetched copy
            // to be a BossActivity.
            BossActivity multiActivityCopy = (BossActivity) WelbeDex.Classes.DataDesc.Serialize.MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(bossActivityIdx);
            // Runs before RefreshHero because RefreshBoss inside it creates mBossElement, which
            // RefreshHero clones for extra hero slots.
            this.RefreshRankReward(multiActivityCopy, bossLeftHp, bossMaxHp);
            this.SetTagValue(multiActivityCopy);
            this.RefreshHero(PlayerPrefsBridge.Instance.EndlessTowerQueue);
            this.RefreshHeirloom();
            this.SetRankValue(multiActivityCopy, myRank, myDps, luckPlayerName, luckPlayerGuild);
            // Passing Tags[1] opens on the boss page, so no rank request is sent on open.
            this.SwichPage(this.mView.Tags[1].gameObject);
        }
    }

    /// <summary>
    /// Builds the boss card from a hero copy forced to the given level, then shows its HP bar,
    /// fighting point, name and the player's damage share. Example: MyDps 2500 against MaxHp 10000
    /// gives 0.25, rounded to 5 digits and shown as 25%; unlike SetRankValue this share is not
    /// capped, so 15000 damage shows 150%.
    /// </summary>
    private void RefreshBoss(int idx, int level, int bossLeftHp, int bossMaxHp)
    {
        Hero heroCopy = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(idx);
        if (heroCopy != null)
        {
            heroCopy.Level = level;
        }
        if (this.mBossElement == null)
        {
            this.mBossElement = GUIBridge.Instance.CreateHeroElement(this.mView.BossParent.transform);
        }
        // A missing hero still reaches the card as null; the fighting point then stays 0, the name
        // is empty and the card is marked unknown.
        this.mBossElement.SetValue(heroCopy, false, false, null);
        this.mBossElement.HideName();
        this.mBossElement.SetHeroHP(true, bossLeftHp, bossMaxHp, false, null);
        int fightingPoint = 0;
        if (heroCopy != null)
        {
            // Properties are computed for the forced level before FightingPoint and MaxHp are
            // read.
            heroCopy.CalculatedProperties((Equipment[]) null);
            fightingPoint = heroCopy.FightingPoint;
            float value = ((float) this.MyDps) / ((float) heroCopy.MaxHp);
            this.mView.Harm.text = (Math.Round((double) value, 5) * 100.0) + "%";
        }
        this.mView.BossFight.text = string.Empty + fightingPoint;
        this.mView.BossName.text = (heroCopy == null) ? string.Empty : heroCopy.Name;
        this.mBossElement.SetUnkownSprite(heroCopy == null, Color.white);
    }

    /// <summary>
    /// Creates or reuses one slot per entry of the lock-state array, so that array's length sets
    /// the slot count. Existing children are reused by index; new ones are parented, reset and
    /// named by their index. Slots past the end of the skill queue get skill 0 and a false flag.
    /// </summary>
    public void RefreshHeirloom()
    {
        bool[] heirloomPosLockState = PlayerPrefsBridge.Instance.HeirloomPosLockState;
        int[] heirloomSkillQueue = PlayerPrefsBridge.Instance.HeirloomSkillQueue;
        for (int i = 0; i < heirloomPosLockState.Length; i++)
        {
            UI_heirloomFightElement_Logic logic;
            if (this.mView.Heirlooms.transform.childCount > i)
            {
                logic = this.mView.Heirlooms.transform.GetChild(i).GetComponent<UI_heirloomFightElement_Logic>();
            }
            else
            {
                logic = GUIBridge.Instance.CreateHeirloomFightElement(this.mView.Heirlooms.transform);
                logic.transform.SetParent(this.mView.Heirlooms.transform);
                logic.transform.localPosition = Vector3.zero;
                logic.transform.localScale = Vector3.one;
                logic.name = i + string.Empty;
            }
            // Both delegate parameters receive the same choose callback stored by OpenUI.
            logic.SetChooseHeirloom(this.OnChooseHeirloom, this.OnChooseHeirloom);
            if (i < heirloomSkillQueue.Length)
            {
                logic.SetHeirloomValue(heirloomPosLockState[i], heirloomSkillQueue[i], true, false, false);
            }
            else
            {
                logic.SetHeirloomValue(heirloomPosLockState[i], 0, false, false, false);
            }
            this.SetNameLable(logic.HeirloomName);
        }
        this.mView.Heirlooms.enabled = true;
    }

    /// <summary>
    /// Fills MAX_QUEUE_NUMBER hero slots, so heroIdx must hold at least that many entries; an id
    /// with no hero leaves an empty slot and adds nothing to the total. Example: fighting points
    /// 1200 and 800 plus one empty id show 2000.
    /// </summary>
    public void RefreshHero(int[] heroIdx)
    {
        int totalFightingPoint = 0;
        UI_Hero_Element_Logic logic = null;
        for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
        {
            Hero heroById = PlayerPrefsBridge.Instance.GetHeroById(heroIdx[i]);
            if (heroById != null)
            {
                GameUtils.CalculatedProperties(heroById, null);
                totalFightingPoint += heroById.FightingPoint;
            }
            // Existing children are reused by index; extra slots are clones of the boss card, so
            // without mBossElement that slot is skipped.
            if (this.mView.HeroParent.transform.childCount > i)
            {
                logic = this.mView.HeroParent.transform.GetChild(i).GetComponent<UI_Hero_Element_Logic>();
            }
            else if (this.mBossElement != null)
            {
                GameObject original = UnityEngine.Object.Instantiate<GameObject>(this.mBossElement.gameObject);
                original.transform.SetParent(this.mView.HeroParent.transform);
                original.transform.localScale = Vector3.one;
                logic = original.GetComponent<UI_Hero_Element_Logic>();
            }
            if (logic != null)
            {
                logic.SetValue(heroById, false, false, this.OnChooseHero);
                this.SetNameLable(logic.HeroName);
                logic.SetChooseDelegate(this.OnChooseHero);
            }
            // Cleared so a slot that could be neither found nor cloned is not filled through the
            // previous iteration's element.
            logic = null;
        }
        this.mView.HeroFightNum.text = string.Empty + totalFightingPoint;
        UIGrid component = this.mView.HeroParent.GetComponent<UIGrid>();
        if (component != null)
        {
            component.Reposition();
        }
        // Defaults to entering the fight, then switches the button to the hero chooser if any id
        // in the saved queue has no hero. The check reads EndlessTowerQueue, not the heroIdx
        // parameter.
        UIEventListener.Get(this.mView.GotoBtn).onClick = this.OnEnterFightk;
        for (int j = 0; j < PlayerPrefsBridge.Instance.EndlessTowerQueue.Length; j++)
        {
            Hero queueHero = PlayerPrefsBridge.Instance.GetHeroById(PlayerPrefsBridge.Instance.EndlessTowerQueue[j]);
            if (queueHero == null)
            {
                UIEventListener.Get(this.mView.GotoBtn).onClick = this.OnChooseHero;
                break;
            }
        }
    }

    /// <summary>
    /// Fills one row per player in order. The template is built only when the parent is empty and
    /// is never shown itself, so it takes child 0; the first player reuses it, later rows clone it.
    /// </summary>
    public void RefreshRank(BossActivity bossActivity, Dictionary<string, int> palyer)
    {
        // Looked up on the rank panel each refresh; without it nothing is filled and only an error
        // is logged.
        this.rankview = this.mView.RankPanel.GetComponent<UI_BossFight_Rank_View>();
        if (this.rankview == null)
        {
            LogListener.LogError("GetComponent<UI_BossFight_Rank_View>()失败！");
        }
        else
        {
            GameObject mShowObj = null;
            if (this.rankview.RankParent.transform.childCount <= 0)
            {
                mShowObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_RankingTemp, this.rankview.RankParent.transform);
                if (mShowObj == null)
                {
                    return;
                }
                mShowObj.SetActive(false);
            }
            int index = 0;
            // Boss HP is taken at level 100, the same level SetRankValue and RefreshRankReward
            // use, so all damage shares use one denominator.
            Hero heroCopy = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(bossActivity.BossIdx);
            if (heroCopy != null)
            {
                heroCopy.Level = 100;
                heroCopy.CalculatedProperties((Equipment[]) null);
            }
            // Row order is the dictionary's enumeration order; the row number index + 1 is both
            // the rank shown and the rank passed to GetRankChestIdx.
            using (Dictionary<string, int>.Enumerator enumerator = palyer.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, int> current = enumerator.Current;
                    string key = current.Key;
                    string guildName = "无工会";
                    // Each row's own damage over the boss's level-100 HP, capped at 1.
                    float percent = (heroCopy != null) ? Mathf.Min(1f, ((float) current.Value) / ((float) heroCopy.MaxHp)) : 0f;
                    // Rounded to 4 digits away from zero, then scaled: 0.12345 becomes 0.1235 and
                    // is shown as 12.35.
                    float mValue = (float) (Math.Round((double) percent, 4, MidpointRounding.AwayFromZero) * 100.0);
                    UI_RankingTemp temp = null;
                    if (this.rankview.RankParent.transform.childCount > index)
                    {
                        temp = this.rankview.RankParent.transform.GetChild(index).GetComponent<UI_RankingTemp>();
                    }
                    else
                    {
                        // Child 0 is cloned, so later rows copy the template's layout; each is
                        // made visible only after SetValue below.
                        GameObject rankObj = UnityEngine.Object.Instantiate<GameObject>(this.rankview.RankParent.transform.GetChild(0).gameObject);
                        rankObj.transform.SetParent(this.rankview.RankParent.transform);
                        rankObj.transform.localPosition = Vector3.one;
                        rankObj.transform.localScale = Vector3.one;
                        temp = rankObj.GetComponent<UI_RankingTemp>();
                    }
                    // The chest comes from the reward tier that holds this row's rank.
                    temp.SetValue(false, index + 1, key, mValue, this.GetRankChestIdx(bossActivity, index + 1), string.Empty);
                    temp.name = "Goods_" + index;
                    temp.gameObject.SetActive(true);
                    index++;
                }
            }
            this.rankview.RankParent.enabled = true;
        }
    }

    /// <summary>
    /// Fills one award slot per rank tier, as far as AwardGoods has slots, then writes the lucky
    /// chest into the last slot and refreshes the boss card at level 100. Rank needs an entry for
    /// each tier index reached.
    /// </summary>
    public void RefreshRankReward(BossActivity bossActivity, int bossLeftHp, int bossMaxHp)
    {
        for (int i = 0; i < bossActivity.RankChestIdx.Length; i++)
        {
            if (this.mView.AwardGoods.Length > i)
            {
                UI_BossFight_AwardGoods_View view = this.mView.AwardGoods[i];
                // Tier 0 shows its bound alone; later tiers show a range starting one past the
                // previous bound. Example: Rank {1, 3, 10} gives labels 1, 2-3 and 4-10.
                if (i == 0)
                {
                    view.RankingName.text = LTLocalization.Get(920370108, new object[] { bossActivity.Rank[i] });
                }
                else
                {
                    string str = ((bossActivity.Rank[i - 1] + 1) + "-") + bossActivity.Rank[i];
                    view.RankingName.text = LTLocalization.Get(920370108, new object[] { str });
                }
                Chest goodsCopy = (Chest) WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(bossActivity.RankChestIdx[i]);
                this.SetReward(goodsCopy, view.GoodsParent.transform, false);
            }
        }
        // The last slot is written after the loop, so it shows the lucky chest even if a tier
        // filled it above.
        UI_BossFight_AwardGoods_View luckyView = this.mView.AwardGoods[this.mView.AwardGoods.Length - 1];
        luckyView.RankingName.text = LTLocalization.Get(920460006);
        Chest luckyChest = (Chest) WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(bossActivity.LuckyChestIdx);
        this.SetReward(luckyChest, luckyView.GoodsParent.transform, false);
        // Level 100 matches the HP used for damage shares in RefreshRank and SetRankValue.
        this.RefreshBoss(bossActivity.BossIdx, 100, bossLeftHp, bossMaxHp);
    }

    /// <summary>
    /// With no heirloom the icon texture is cleared and its object named ???; otherwise the object
    /// takes the heirloom's name and the texture is assigned when the asynchronous load calls back.
    /// </summary>
    private void SetHeirloom(UI_HeirloomChoose_View heirloomView, Heirloom heirloom)
    {
        if (heirloom == null)
        {
            heirloomView.Icon.mainTexture = null;
            heirloomView.Icon.name = "???";
        }
        else
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, heirloom.Icon, texture => heirloomView.Icon.mainTexture = texture);
            heirloomView.Icon.name = heirloom.Name;
        }
    }

    /// <summary>
    /// Maps a 1-based rank to a chest index by walking tiers while the rank exceeds the tier's
    /// bound, stopping at the last chest so a rank past every bound gets the final chest. Example:
    /// Rank {1, 3, 10} with chests {A, B, C, D}: rank 1 gives A, 2 gives B, 5 gives C and 20 gives
    /// D. RankChestIdx needs at least one entry.
    /// </summary>
    private int GetRankChestIdx(BossActivity bossActivity, int rank)
    {
        int tier = 0;
        // The Rank length check keeps the bound lookup in range when Rank has fewer entries than
        // RankChestIdx minus one.
        while (tier < bossActivity.RankChestIdx.Length - 1 && tier < bossActivity.Rank.Length && rank > bossActivity.Rank[tier])
        {
            tier++;
        }
        return bossActivity.RankChestIdx[tier];
    }

    /// <summary>
    /// Gives a slot's name label one fixed color and no outline or shadow effect, so names look
    /// alike in hero and heirloom slots.
    /// </summary>
    private void SetNameLable(UILabel mLabel)
    {
        mLabel.color = new Color(0.2352941f, 0.2352941f, 0.2352941f);
        mLabel.effectStyle = UILabel.Effect.None;
    }

    /// <summary>
    /// Fills the player's own ranking card: with a rank above zero it shows the rank, damage share,
    /// activity name, the chest for that rank and the lucky-player section; otherwise only the
    /// no-rank object is shown.
    /// </summary>
    private void SetRankValue(BossActivity bossActivity, int myRank, int myDps, string luckPlayerName, string luckPlayerGuild)
    {
        UI_BossFight_Rank_View component = this.mView.RankPanel.GetComponent<UI_BossFight_Rank_View>();
        if (component == null)
        {
            LogListener.LogError("GetComponent<UI_BossFight_Rank_View>()失败！");
        }
        else
        {
            component.NoRank.SetActive(myRank <= 0);
            component.Ranking.SetActive(myRank > 0);
            if (myRank > 0)
            {
                float percent = 0f;
                Hero heroCopy = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(bossActivity.BossIdx);
                if (heroCopy != null)
                {
                    heroCopy.Level = 100;
                    heroCopy.CalculatedProperties((Equipment[]) null);
                    // Capped at 1 so damage past the boss HP shows 100%.
                    percent = Mathf.Min(1f, ((float) myDps) / ((float) heroCopy.MaxHp));
                }
                component.RankLable.text = string.Empty + myRank;
                this.mPecent = percent;
                // Rounded to 5 digits away from zero before scaling: 0.123456 becomes 0.12346 and
                // shows 12.346%.
                component.DpsLable.text = (Math.Round((double) percent, 5, MidpointRounding.AwayFromZero) * 100.0) + "%";
                component.FloorName.text = bossActivity.Name;
                // myRank is 1-based and mapped to the reward tier whose bound holds it.
                Chest rankChest = (Chest) WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(this.GetRankChestIdx(bossActivity, myRank));
                this.SetReward(rankChest, component.RankRewardParent.transform, true);
                // A null or empty lucky name hides the lucky section and shows the no-luck object;
                // the lucky chest is filled either way.
                component.LuckObj.SetActive(!string.IsNullOrEmpty(luckPlayerName));
                component.NoLuck.SetActive(string.IsNullOrEmpty(luckPlayerName));
                Chest luckyChest = (Chest) WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(bossActivity.LuckyChestIdx);
                this.SetReward(luckyChest, component.LuckPlayerRewardParent.transform, false);
                component.LuckPlayerName.text = luckPlayerName;
                // A missing guild falls back to a localized text.
                string str = string.IsNullOrEmpty(luckPlayerGuild) ? LTLocalization.Get(928010062) : luckPlayerGuild;
                component.LuckPlayerGuild.text = str;
            }
        }
    }

    /// <summary>
    /// Shows each item of a chest as a goods element under parent, reusing children by index and
    /// cloning mGoodsElenment for the rest, so OpenUI must have created it. AppearanceAmount is
    /// read at the same index as AppearanceIdx and must be at least as long. A null chest leaves
    /// the parent unchanged.
    /// </summary>
    private void SetReward(Chest chest, Transform parent, bool isShowName = false)
    {
        if (chest != null)
        {
            for (int i = 0; i < chest.AppearanceIdx.Length; i++)
            {
                UI_Goods_Element component;
                if (i < parent.childCount)
                {
                    component = parent.GetChild(i).GetComponent<UI_Goods_Element>();
                }
                else
                {
                    GameObject goodsObj = UnityEngine.Object.Instantiate<GameObject>(this.mGoodsElenment.gameObject);
                    goodsObj.transform.SetParent(parent);
                    goodsObj.transform.localScale = Vector3.one;
                    goodsObj.SetActive(true);
                    component = goodsObj.GetComponent<UI_Goods_Element>();
                }
                if (component != null)
                {
                    WelbeDex.Classes.DataDesc.Serialize.Goods goodsCopy = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(chest.AppearanceIdx[i]);
                    if (goodsCopy != null)
                    {
                        goodsCopy.Count = chest.AppearanceAmount[i];
                    }
                    component.SetValue(goodsCopy, false);
                    // Only the player's own rank reward passes true, so that is the one place item
                    // names are shown, enlarged and recolored.
                    if (!isShowName)
                    {
                        component.Name.text = string.Empty;
                    }
                    else
                    {
                        component.Name.transform.localScale = 1.5f * Vector3.one;
                        component.Name.effectColor = new Color(0.3137255f, 0.1411765f, 0.09803922f);
                        component.Name.color = Color.white;
                    }
                    // Count labels are doubled in every reward, whether names are shown or not.
                    component.CountLabel.transform.localScale = 2f * Vector3.one;
                }
            }
            // The grid is repositioned once, after all items, so new clones are laid out together.
            UIGrid grid = parent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }
    }

    /// <summary>
    /// Writes the activity name into every floor label and a fixed 5000 into every person-count
    /// label.
    /// </summary>
    private void SetTagValue(BossActivity bossActivity)
    {
        for (int i = 0; i < this.mView.BossFloorNum.Length; i++)
        {
            this.mView.BossFloorNum[i].text = bossActivity.Name;
        }
        for (int j = 0; j < this.mView.PersonNum.Length; j++)
        {
            this.mView.PersonNum[j].text = 5000 + string.Empty;
        }
    }

    /// <summary>
    /// Tags[1] selects the boss page; any other clicked object selects the ranking page, flips the
    /// tag states and sends a rank request each time.
    /// </summary>
    private void SwichPage(GameObject btn)
    {
        bool isRankPage = btn != this.mView.Tags[1].gameObject;
        this.mView.BossPanel.SetActive(!isRankPage);
        this.mView.RankPanel.SetActive(isRankPage);
        if (!isRankPage)
        {
            this.mView.Tags[1].SetSelectedState();
            this.mView.Tags[0].SetUnselectedState();
        }
        else
        {
            this.mView.Tags[1].SetUnselectedState();
            this.mView.Tags[0].SetSelectedState();
            this.C2S_BossActivityRanks(this.CurBossIdx);
        }
    }

    /// <summary>
    /// Formats the server time against mStartTime as HH:MM:SS into the time label.
    /// </summary>
    private void UpdateTime()
    {
        this.mView.Time.text = GUIBridge.ConvertToTimeString(GameClient.ServerTime, this.mStartTime, false, GUIBridge.TimeFormat.HHMMSS);
    }
}
