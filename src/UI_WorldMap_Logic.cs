/*
 * Base logic for a world-map battle-entry panel. It fills a view with a title, the enemy fight
 * point, a row of hero slots and a row of heirloom slots, wires the button callbacks, and enables
 * or disables the enter and team buttons. Hero slots reuse existing children of the parent by
 * index and clone the HeroTemple template for any missing ones. Heirloom slots are pooled in
 * mHeirlooms and reactivated on each refresh. SetBasicUIValue must run first, because ReFreshHero
 * and SetHeroElementValue read mBasicView. Each heirloom slot is a UI_heirloomFightElement_Logic
 * that shows a locked, empty or filled state and opens a tips panel after a press held longer than
 * half a second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;

public class UI_WorldMap_Logic : BaseUIView {

    public enum WorldUIType
    {
        Normal = 0,
        Chanllegne = 1,
        MultiLevel = 2,
        Rake = 3
    }
    private GameObject HeroTemple;
    protected UI_WorldMap_View mBasicView;
    private UI_HeirloomTips_Logic mHeirloomTips;
    /// <summary>
    /// Selects whether non-forced hero entries are looked up by team position or by hero id.
    /// </summary>
    protected bool IsFindHeroByPos;
    /// <summary>
    /// Level per slot for forced heroes built as copies; a slot with no entry gets level 1.
    /// </summary>
    protected int[] mLockHeroLv;
    protected int mNeedFightpoint;
    private UIEventListener.VoidDelegate mChangeHeirloom;
    private UIEventListener.VoidDelegate mChangeHero;
    private List<UI_heirloomFightElement_Logic> mHeirlooms = new List<UI_heirloomFightElement_Logic>();
    /// <summary>
    /// When true, forced heroes are first searched among the player's own heroes; when false, they
    /// are always level-locked copies.
    /// </summary>
    public bool IsMustFindInBag = true;
    /// <summary>
    /// Colour tags put in front of label text to colour the player's fight point.
    /// </summary>
    protected string green = "[ADFF2F]";
    protected string red = "[FF4500]";

    protected void SetBasicUIValue(string title, int rFightpoint, int[] heros, bool[] isForceHero, UIEventListener.VoidDelegate changeHeirloom, UIEventListener.VoidDelegate freeHeirloom, UIEventListener.VoidDelegate quiteDelegate, UIEventListener.VoidDelegate enterDelegate, UIEventListener.VoidDelegate chooseDelegate, string lv = null)
    {
        this.mBasicView = base.GetComponent<UI_WorldMap_View>();
        if (this.mBasicView == null)
        {
            LogListener.LogError("GetComponent<UI_WorldMap_View>()失败!");
        }
        else
        {
            this.mNeedFightpoint = rFightpoint;
            this.mChangeHero = chooseDelegate;
            this.mChangeHeirloom = changeHeirloom;
            GUIBridge.Instance.SetCloseQuit(this.mBasicView.QuitBtn, quiteDelegate);
            UIEventListener.Get(this.mBasicView.EnterBtn).onClick = enterDelegate;
            UIEventListener.Get(this.mBasicView.ChooseTeamBtn).onClick = chooseDelegate;
            if (this.mBasicView.ChooseHeirloomBtn != null)
            {
                UIEventListener.Get(this.mBasicView.ChooseHeirloomBtn).onClick = changeHeirloom;
            }
            this.mBasicView.Title.text = title;
            if (this.mBasicView.TitleLv != null)
            {
                this.mBasicView.TitleLv.text = lv;
            }
            // The slot count comes from isForceHero.Length, so a shorter heros array leaves empty
            // slots. A true result disables the enter and team buttons.
            bool hasFreeHero = this.ReFreshHero(heros, isForceHero, isForceHero.Length);
            if (hasFreeHero)
            {
                GUIBridge.DeactiveBtn(this.mBasicView.EnterBtn, false, Color.white);
                GUIBridge.DeactiveBtn(this.mBasicView.ChooseTeamBtn, false, Color.white);
            }
            else
            {
                GUIBridge.ActiveBtn(this.mBasicView.EnterBtn, false, Color.white);
                GUIBridge.ActiveBtn(this.mBasicView.ChooseTeamBtn, false, Color.white);
            }
            this.mBasicView.EnenmyFightPoint.text = LTLocalization.Get(928090018) + " " + rFightpoint;
            if (this.mBasicView.HeirloomsParent != null)
            {
                // The heirloom row is built only when the view has a parent for it.
                this.SetHeirloomValue(freeHeirloom);
            }
        }
    }

    public bool ReFreshHero(int[] heros, bool[] isForceHero, int needCount)
    {
        int fightPoint = 0;
        bool isFreeLevel = false;
        Hero hero;
        bool isInBag = false;
        // isForceHero must have at least needCount entries, because it is indexed for every slot
        // that has a hero id.
        for (int index = 0; index < needCount; index++)
        {
            if ((heros != null) && (heros.Length > index))
            {
                isInBag = false;
                if (isForceHero[index])
                {
                    if (this.IsMustFindInBag)
                    {
                        hero = PlayerPrefsBridge.Instance.GetHeroByGId(heros[index]);
                    }
                    else
                    {
                        hero = null;
                    }
                    isInBag = hero != null;
                    if (hero == null)
                    {
                        // A forced hero that is not owned, or any forced hero when IsMustFindInBag
                        // is false, becomes a copy at the locked level.
                        hero = Hero.HeroFetcher.GetHeroCopy(heros[index]);
                        if (hero != null)
                        {
                            // For example, with mLockHeroLv = {30}, slot 0 gets level 30 and slot
                            // 1 gets level 1.
                            int lockLevel = (this.mLockHeroLv != null) && (this.mLockHeroLv.Length > index) ? this.mLockHeroLv[index] : 1;
                            hero.Level = lockLevel;
                        }
                        // isFreeLevel is set even when no copy could be built.
                        isFreeLevel = true;
                    }
                }
                else
                {
                    if (this.IsFindHeroByPos)
                    {
                        hero = PlayerPrefsBridge.Instance.GetHeroByPos(heros[index]);
                    }
                    else
                    {
                        hero = PlayerPrefsBridge.Instance.GetHeroById(heros[index]);
                    }
                    isInBag = hero != null;
                }
                if (hero != null)
                {
                    // Properties are recalculated before FightingPoint is added, so the sum uses
                    // current values.
                    GameUtils.CalculatedProperties(hero, null);
                    fightPoint += hero.FightingPoint;
                }
                UI_Hero_Element_Logic logic = this.SetHeroElementValue(hero, index, this.mBasicView.HeroParent);
                if (isForceHero[index] &&(logic != null))
                {
                    // A forced hero missing from the player's heroes gets one hint label;
                    // otherwise the other label is shown, and the last argument also differs
                    // between the two.
                    if (!isInBag && this.IsMustFindInBag)
                    {
                        logic.SetCenterHintLabel(LTLocalization.Get(928090014), Color.red, false);
                    }
                    else
                    {
                        logic.SetCenterHintLabel(LTLocalization.Get(928090015), Color.red, true);
                    }
                }
            }
            else
            {
                this.SetHeroElementValue(null, index, this.mBasicView.HeroParent);
            }
        }
        string str = LTLocalization.Get(920410009) + " ";
        // Below the required value the sum is red; equal or higher is green. For example, needing
        // 5000 with 4200 shows "[FF4500]4200".
        if (this.mNeedFightpoint > fightPoint)
        {
            str = str + this.red + fightPoint;
        }
        else
        {
            str = str + this.green + fightPoint;
        }
        this.mBasicView.MyFightPoint.text = str;
        // The grid is re-enabled and repositioned so new or reused slots line up.
        UIGrid component = this.mBasicView.HeroParent.GetComponent<UIGrid>();
        if (component != null)
        {
            component.enabled = true;
            component.Reposition();
        }
        // isFreeLevel can also be set when IsMustFindInBag is false, so the extra check keeps the
        // buttons enabled in that mode.
        return isFreeLevel && this.IsMustFindInBag;
    }

    protected UI_Hero_Element_Logic SetHeroElementValue(Hero hero, int index, Transform parent)
    {
        if (this.mBasicView == null)
        {
            return null;
        }
        UI_Hero_Element_Logic logic = null;
        // The template is opened once, with the slot parent passed in, and named "Hero_0"; its
        // logic component is added here so clones carry it.
        if (this.HeroTemple == null)
        {
            this.HeroTemple = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeroElement, parent);
            logic = this.HeroTemple.AddComponent<UI_Hero_Element_Logic>();
            this.HeroTemple.transform.transform.localPosition = Vector3.zero;
            this.HeroTemple.transform.transform.localScale = Vector3.one;
            this.HeroTemple.name = "Hero_" + 0;
            logic.ResetNameColor(Color.white);
        }
        GameObject gameObject = null;
        // A slot reuses the child already at its index; only missing indices get a new clone of
        // the template.
        if (parent.childCount > index)
        {
            gameObject = parent.GetChild(index).gameObject;
        }
        else
        {
            gameObject = UnityEngine.Object.Instantiate<GameObject>(this.HeroTemple);
            gameObject.transform.SetParent(parent);
            gameObject.transform.transform.localPosition = Vector3.zero;
            gameObject.transform.transform.localScale = Vector3.one;
            gameObject.name = "Hero_" + index;
        }
        logic = gameObject.GetComponent<UI_Hero_Element_Logic>();
        if (logic != null)
        {
            // A null hero is passed on for empty slots; every slot gets the team-choose callback.
            logic.SetValue(hero, false, false, null);
            logic.SetChooseDelegate(this.mChangeHero);
        }
        return logic;
    }

    protected void CloseBasicUI()
    {
        if (this.mBasicView != null)
        {
            // Only the quit, enter and team buttons are unhooked; the heirloom tips panel is
            // closed as well.
            UIEventListener.Get(this.mBasicView.QuitBtn).onClick = null;
            UIEventListener.Get(this.mBasicView.EnterBtn).onClick = null;
            UIEventListener.Get(this.mBasicView.ChooseTeamBtn).onClick = null;
        }
        this.CloseHeirloomTipsUI();
    }

    public void SetHeirloomValue(UIEventListener.VoidDelegate freeheirloom)
    {
        if (this.mBasicView == null)
        {
            this.mBasicView = base.GetComponent<UI_WorldMap_View>();
        }
        // All pooled slots are hidden first, so slots beyond the current lock-state count stay
        // hidden.
        for (int i = 0; i < this.mHeirlooms.Count; i++)
        {
            this.mHeirlooms[i].gameObject.SetActive(false);
        }
        int[] heirloomSkillQueue = PlayerPrefsBridge.Instance.HeirloomSkillQueue;
        bool[] heirloomPosLockState = PlayerPrefsBridge.Instance.HeirloomPosLockState;
        // The template is opened on every call, used as the source for any new clones, and hidden
        // at the end.
        GameObject templateObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeirloomFightElement, this.mBasicView.HeirloomsParent.transform);
        UI_heirloomFightElement_Logic component = templateObj.GetComponent<UI_heirloomFightElement_Logic>();
        if (component == null)
        {
            component = templateObj.AddComponent<UI_heirloomFightElement_Logic>();
        }
        // The slot count follows heirloomPosLockState; positions beyond heirloomSkillQueue get id
        // 0 and show as empty.
        for (int j = 0; j < heirloomPosLockState.Length; j++)
        {
            UI_heirloomFightElement_Logic mHeirlooms;
            if (j >= this.mHeirlooms.Count)
            {
                // Instantiating the component clones its whole GameObject; the clone is added to
                // the pool for later refreshes.
                mHeirlooms = UnityEngine.Object.Instantiate<UI_heirloomFightElement_Logic>(component);
                mHeirlooms.transform.SetParent(this.mBasicView.HeirloomsParent.transform);
                mHeirlooms.transform.localPosition = Vector3.zero;
                mHeirlooms.transform.localScale = Vector3.one;
                this.mHeirlooms.Add(mHeirlooms);
            }
            else
            {
                this.mHeirlooms[j].gameObject.SetActive(true);
                mHeirlooms = this.mHeirlooms[j];
            }
            if( j < heirloomSkillQueue.Length )
            {
                mHeirlooms.SetHeirloomValue(heirloomPosLockState[j], heirloomSkillQueue[j], true, true, false);
            }
            else
            {
                mHeirlooms.SetHeirloomValue(heirloomPosLockState[j], 0);
            }
            mHeirlooms.SetChooseHeirloom(this.mChangeHeirloom, freeheirloom);
            mHeirlooms.gameObject.SetActive(true);
        }
        templateObj.SetActive(false);
        UIGrid grid = this.mBasicView.HeirloomsParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
        }
    }

    public void ShowHeirloomTips(GameObject btn, bool state)
    {
        if (state)
        {
            int result = 0;
            // The button's name is read as the heirloom id, which each slot sets from its
            // heirloom's Idx; a name that does not parse gives 0.
            int.TryParse(btn.name, out result);
            Heirloom mHeirloom = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(result);
            if (mHeirloom == null)
            {
                return;
            }
            if (this.mHeirloomTips == null)
            {
                GameObject tipsObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeirloomTips, GUIBridge.UI_Root);
                // The tips panel is created once and reused until CloseHeirloomTipsUI clears it.
                this.mHeirloomTips = tipsObj.AddComponent<UI_HeirloomTips_Logic>();
            }
            this.mHeirloomTips.OpenUI(mHeirloom, btn.transform.position, false);
        }
        else
        {
            this.CloseHeirloomTipsUI();
        }
    }

    public void CloseHeirloomTipsUI()
    {
        if (this.mHeirloomTips != null)
        {
            this.mHeirloomTips.CloseUI();
            this.mHeirloomTips = null;
        }
    }

    /// <summary>
    /// Returns the pool index of the given slot object, or -1 when it is not in the pool.
    /// </summary>
    public int FreelockPos(GameObject obj)
    {
        for (int i = 0; i < this.mHeirlooms.Count; i++)
        {
            if (this.mHeirlooms[i] != null && this.mHeirlooms[i].gameObject == obj)
            {
                return i;
            }
        }
        return -1;
    }
}

public class UI_heirloomFightElement_Logic : MonoBehaviour
{

    private UI_heirloomFightElement_View mView;
    private Heirloom mHeirloom;
    private UI_HeirloomTips_Logic mHeirloomTips;
    /// <summary>
    /// onPress and pressTime track a press in progress so Update can tell when it turns into a long
    /// press.
    /// </summary>
    private bool onPress;
    private float pressTime;
    private bool mIslock;
    public Heirloom heirloom
    {
        get
        {
            return this.mHeirloom;
        }
    }

    public bool islock
    {
        get
        {
            return mIslock;
        }
    }

    private void Awake()
    {
        this.mView = base.GetComponent<UI_heirloomFightElement_View>();
    }

    private void Update()
    {
        if (this.onPress)
        {
            this.pressTime += Time.deltaTime;
            // The tips open only after more than 0.5 s of holding on a slot that has an heirloom;
            // clearing onPress stops them from reopening every frame during the same press.
            if ((this.pressTime > 0.5f) && (this.mHeirloom != null))
            {
                if (this.mHeirloomTips == null)
                {
                    GameObject tipsObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_HeirloomTips, GUIBridge.UI_Root);
                    this.mHeirloomTips = tipsObj.AddComponent<UI_HeirloomTips_Logic>();
                }
                this.mHeirloomTips.OpenUI(this.mHeirloom, base.transform.position, false);
                this.onPress = false;
            }
        }
    }

    public void SetHeirloomValue(bool islock, int heirloomIdx, bool isShowName = false, bool isShowLV = false, bool isShowType = false)
    {
        if (this.mView == null)
        {
            this.mView = base.GetComponent<UI_heirloomFightElement_View>();
        }
        this.mIslock = islock;
        // The view needs at least two background images; both are blacked out when locked.
        this.mView.heirloomBg[0].color = islock ? Color.black : Color.white;
        this.mView.heirloomBg[1].color = islock ? Color.black : Color.white;
        this.mView.heirloomLock.SetActive(islock);
        // The name is hidden first and shown again only for unlocked slots that ask for it.
        this.mView.heirloomName.gameObject.SetActive(false);
        if (!islock)
        {
            this.mView.heirloomName.gameObject.SetActive(isShowName);
            this.mView.heirloomType.gameObject.SetActive(isShowType);
            this.mView.LVMaxObj.SetActive(false);
            this.mView.LVObj.SetActive(false);
            // A positive id loads that heirloom; zero or less shows an empty "???" slot with the
            // icon off.
            if (heirloomIdx > 0)
            {
                this.mHeirloom = (Heirloom)Goods.GoodsFetcher.GetGoodsCopy(heirloomIdx);
                if (this.mHeirloom != null)
                {
                    // The object's name is set to the heirloom's Idx, which ShowHeirloomTips later
                    // parses back.
                    this.mView.name = this.mHeirloom.Idx + string.Empty;
                    // The icon is loaded asynchronously: it is enabled at once, and its texture is
                    // set only when the callback delivers a non-null one.
                    AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, this.mHeirloom.Icon, new AsyncLoadBundleCallback<Texture>(delegate (Texture tex) {
                        if (tex != null)
                        {
                            this.mView.heirloomIcon.mainTexture = tex;
                        }
                        return;
                    }));
                    this.mView.heirloomIcon.enabled = true;
                    this.mView.heirloomName.text = this.mHeirloom.Name;
                    if (isShowType)
                    {
                        Skill skill = Skill.SkillFetcher.GetSkillCopy(this.mHeirloom.SkillIdx);
                        if (skill != null)
                        {
                            this.mView.heirloomType.text = skill.Talk;
                        }
                    }
                    if (isShowLV)
                    {
                        // Quality 4 or higher shows the max-level marker. The shown level is
                        // quality + 1, so quality 2 shows "3".
                        bool isMaxLevel = (int)this.mHeirloom.GoodsQuality >= 4;
                        this.mView.LVMaxObj.SetActive(isMaxLevel);
                        this.mView.LVObj.SetActive(!isMaxLevel);
                        this.mView.heirloomLv.text = string.Empty + ((int)this.mHeirloom.GoodsQuality + 1);
                    }
                    this.mView.heirloomQuestion.gameObject.SetActive(false);
                }
                else
                {
                    LogListener.LogError("查找秘宝配置失败 heirloomIdx = " + heirloomIdx);
                }
            }
            else
            {
                this.mHeirloom = null;
                this.mView.heirloomName.text = "???";
                this.mView.heirloomQuestion.gameObject.SetActive(true);
                this.mView.heirloomType.gameObject.SetActive(false);
                this.mView.heirloomIcon.mainTexture = null;
                this.mView.heirloomIcon.enabled = false;
            }
        }
    }

    public void SetChooseHeirloom( UIEventListener.VoidDelegate chooseHeirloom, UIEventListener.VoidDelegate UnlockHeirloom )
    {
        UIEventListener.Get(this.mView.gameObject).onPress = new UIEventListener.BoolDelegate(ShowHeirloomTips);
        // islock is read when this runs, so SetHeirloomValue must be called first; locked slots
        // get the unlock handler and others the choose handler.
        UIEventListener.Get(this.mView.gameObject).onClick = this.islock?UnlockHeirloom:chooseHeirloom;
    }

    public void ShowHeirloomTips(GameObject btn, bool State)
    {
        this.onPress = State;
        if (!State)
        {
            // Releasing resets the timer and closes any open tips, so the next press starts
            // counting from zero.
            this.pressTime = 0f;
            this.CloseHeirloomTipsUI();
        }
    }

    public void CloseHeirloomTipsUI()
    {
        if (this.mHeirloomTips != null)
        {
            this.mHeirloomTips.CloseUI();
            this.mHeirloomTips = null;
        }
    }
    public UILabel HeirloomName { get { return this.mView.heirloomName; } }
}
