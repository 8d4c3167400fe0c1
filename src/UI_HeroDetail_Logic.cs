/*
 * Drives a hero detail screen on top of a view component, wiring button and drag callbacks
 * supplied by a controller and filling the panels for one hero at a time. OpenUI must run first
 * because it caches mView and mBasicView, which every other method uses. ShowHero or ShowIdle then
 * sets wType, and RefeshAllPanel fills the basic, detail and recruited or not-recruited panels and
 * asks the controller to build the hero model. Drag handlers move the model and neighbour
 * previews, and RestHeroPosition snaps them back. Skill card clicks open a tips window, and the
 * allocation buttons switch the card group into drag mode. _GetHeroState toggles a background info
 * panel while Update lerps the model and busy tips between two positions.
 */
using UnityEngine;
using Tables;
using System.Collections.Generic;
using System.Collections;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Controllers;
using WelbeDex.Classes.Utils;

/// <summary>
/// Relies on BaseUIView for OpenUI(), ShowUI(bool), HideUI(bool) and ClosedUI(int). Its own
/// parameterless ShowUI and HideUI add hero-specific visibility and then call the base versions.
/// </summary>
public class UI_HeroDetail_Logic : BaseUIView
{
    /// <summary>
    /// Active shows the button and enables it through GUIBridge.ActiveBtn. DeActive keeps the
    /// button visible but greyed through GUIBridge.DeactiveBtn. Hide only deactivates the
    /// GameObject.
    /// </summary>
    public enum BtnState { Active, DeActive, Hide };

    /// <summary>
    /// Used both as the prefab name passed to CreatEffect and as the child name searched by
    /// SetBtnEffect. Because the created effect is renamed to this value, later calls find and
    /// toggle it instead of creating another copy.
    /// </summary>
    private string mBtnTipsEffect = "Fx_ui_reward";
    private UI_HeroDetail_View mView;
    private UI_HeroDetail_Basic_View mBasicView;
    private GameObject mDevelopingHero;
    private UI_HeroDetail_Recruit_View mRecruitView;
    private UI_HeroNameTag_Element heroNameTagElement;

    /// <summary>
    /// Local position the hero model moves to while the background info panel is open; busyTipsGo
    /// is the matching position for the busy tips. Update lerps between these values and zero.
    /// </summary>
    private Vector3 objGo = new Vector3(1.2f, 0, 0);
    private Vector3 busyTipsGo = new Vector3(178, 0, 0);
    /// <summary>
    /// Seconds the recruit icon takes to slide down in _StartRecruitHero, and also the wait before
    /// the recruit effect spawns.
    /// </summary>
    private float heroIconMoveTime = 0.5f;
    /// <summary>
    /// Holds the icon parent's position from before the recruit slide so _StartRecruitHero can put
    /// it back afterwards.
    /// </summary>
    private Vector3 tempPos = default(Vector3);

    /// <summary>
    /// Overwritten on every drag event from the sign of that event's x delta, so it reflects only
    /// the latest movement and not the net drag.
    /// </summary>
    private bool mIsDragLeft;
    /// <summary>
    /// Captured by SetDelagete_NotRecuitPanel and restored by RestHeroPosition. It stays at its
    /// default of zero until ShowHero has run.
    /// </summary>
    private Vector3 OrigIconPos;
    /// <summary>
    /// Neighbour previews created by OnDragStart: 3D models for recruited heroes and cloned icons
    /// for the others. _OnDragHero moves them and RestHeroPosition destroys them.
    /// </summary>
    private GameObject mLeftHero;
    private GameObject mRightHero;
    private GameObject mLeftTexture;
    private GameObject mRightTexture;

    /// <summary>
    /// Tips window opened by _OnClickSkillCardDelegate. _OnCloseSkillCardTips closes it and clears
    /// this field.
    /// </summary>
    private UI_GameTips_Logic mSkillTips;
    /// <summary>
    /// Id of the skill whose tips are showing, with 0 meaning none. Clicking a card whose parsed id
    /// equals this value closes the tips instead of reopening them.
    /// </summary>
    private int mSelectedSkillCard;
    private Transform mSelectedSkill;
    /// <summary>
    /// Controller callback stored by SetDelagete_BasicPanel and invoked by EndAllocCard when a card
    /// drag session ends.
    /// </summary>
    private UIEventListener.VoidDelegate mEnSureAllocCard;
    /// <summary>
    /// True between StartAllocCard and EndAllocCard. While it is set, skill card clicks are ignored
    /// and the allocation buttons stop the drag instead of starting one.
    /// </summary>
    private bool mIsAllocCard;
    private bool mIsRecruitOver;

    /// <summary>
    /// nowHero is the hero from the last RefeshAllPanel call. tempHero is the hero whose background
    /// text Update last laid out, so when they differ, Update lays the text out again.
    /// </summary>
    private Hero nowHero;
    private Hero tempHero;
    /// <summary>
    /// isHeroStateOpen changes only when Update's lerp arrives at its target, and isHeroMove stays
    /// true for as long as that lerp runs.
    /// </summary>
    private bool isHeroStateOpen = false;
    private bool isHeroMove = false;
    private Transform IdlePlace;
    /// <summary>
    /// Selects between the normal hero screen and the idle layout. It controls model building, chat
    /// button handling, panel switching and whether a hero tap plays an animation.
    /// </summary>
    private HeroTrainingUIController.WarriorQueueType wType;
    private UI_SkillCardGroupManager_Logic mSkillCardGrouplogic;

    /// <summary>
    /// Binds the controller callbacks to the view's buttons and drag area. If the view component is
    /// missing, it logs the error, passes this GameObject to closeUI and returns before anything
    /// else is bound. It ends by showing the basic panel and calling the base OpenUI.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate chatDelegate,
                       UIEventListener.VoidDelegate destinyDelegate, 
                       UIEventListener.VoidDelegate fullscreenDelegate,
                       UIEventListener.VoidDelegate leftSwichHeroDelegate,
                       UIEventListener.VoidDelegate rightSwichHeroDelegate,
                       UIEventListener.VoidDelegate onDragStartDelegate,
                       UIEventListener.VoidDelegate onDragOverDelegate,
                       UIEventListener.VoidDelegate closeUI,
                       UIEventListener.VoidDelegate onClickEquipDelegate)
    {
        mView = GetComponent<UI_HeroDetail_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_HeroDetail_View>()失败！");
            closeUI(this.gameObject);
            return;
        }
        UIEventListener.Get(mView.QuitBtn).onClick = closeUI;
        UIEventListener.Get(mView.ChatBtn).onClick = chatDelegate;
        UIEventListener.Get(mView.LeftBtn).onClick = leftSwichHeroDelegate;
        UIEventListener.Get(mView.RightBtn).onClick = rightSwichHeroDelegate;
        UIEventListener.Get(mView.DragBg).onDragStart = onDragStartDelegate;
        // The drag itself is handled here so the model and previews follow the finger, while drag
        // start and drag out go to the controller, which decides on switching heroes.
        UIEventListener.Get(mView.DragBg).onDrag = _OnDragHero;
        UIEventListener.Get(mView.DragBg).onDragOut = onDragOverDelegate;

        UIEventListener.Get(mView.heroStateBtn).onClick = _GetHeroState;
        UIEventListener.Get(mView.closeStateBtn).onClick = _GetHeroState;
        if (mView.HeroEquip != null)
        {
            UIEventListener.Get(mView.HeroEquip.gameObject).onClick = onClickEquipDelegate;
        }

        // A missing basic view is only logged. Later calls either check mBasicView for null or use
        // it directly.
        mBasicView = mView.BasicPanel.GetComponent<UI_HeroDetail_Basic_View>();
        if (mBasicView == null)
        {
            LogListener.LogError("mView.BasicPanel.GetComponent<UI_HeroDetail_Basic_View>()失败");
        }
        // The detail panel's back button returns to the basic panel.
        SetDelagete_DetailPanel(_OnCheckBasic);
        SetDelagete_RecuitPanel(destinyDelegate, fullscreenDelegate);
        // Starts on the basic panel with the detail panel hidden, whatever state the prefab was
        // saved in.
        _OnCheckBasic(null);
        OpenUI();
    }
    #region 上半区模型

    /// <summary>
    /// Puts the screen in Hero mode. A tap on the drag area may play a victory animation, the
    /// background button is shown, and the basic panel buttons are bound, with the detail button
    /// wired to _OnCheckDetail. Binding the not-recruited panel also records OrigIconPos for
    /// RestHeroPosition.
    /// </summary>
    public void ShowHero(UIEventListener.VoidDelegate qualityUpDelegate,
                          UIEventListener.VoidDelegate lvUpDelegate,
                          UIEventListener.VoidDelegate recruitDelegate, UIEventListener.VoidDelegate allpcateCardDelegate,
                          UIEventListener.VoidDelegate addFragmentDelegate)
    {
        wType = HeroTrainingUIController.WarriorQueueType.Hero;
        UIEventListener.Get(mView.DragBg).onClick = _OnClickHero;
        ShowHeroBackground(true);
        SetDelagete_BasicPanel(qualityUpDelegate, lvUpDelegate, recruitDelegate, allpcateCardDelegate, addFragmentDelegate, _OnCheckDetail);
        SetDelagete_NotRecuitPanel(addFragmentDelegate);
    }

    /// <summary>
    /// Puts the screen in Idle mode. It stores the idle place, hides chat, equipment, experience,
    /// level and the fragment group, and swaps the AllBtn bar for the idle conversion buttons.
    /// canBeUpQuality decides whether the to-hero or the to-fragment button is visible. The basic
    /// panel keeps only its detail button bound, and the recruited panel hides the fighting point
    /// and shows the idle name.
    /// </summary>
    public void ShowIdle(UIEventListener.VoidDelegate changeToHeroDelegate,
                          UIEventListener.VoidDelegate changeToFragDelegate,
                          UIEventListener.VoidDelegate changeToMatDelegate, 
                          Transform idlePlace,bool canBeUpQuality = false)
    {

        IdlePlace = idlePlace;
        wType = HeroTrainingUIController.WarriorQueueType.Idle;

        mView.ChatBtn.SetActive(false);

        mView.HeroEquip.gameObject.SetActive(false);
        mBasicView.HeroExpSlider.gameObject.SetActive(false);
        mBasicView.HeroLvInfo.gameObject.SetActive(false);
        mBasicView.HeroFragmentSlider.transform.parent.gameObject.SetActive(false);
        mBasicView.AllBtn.SetActive(false);
        mBasicView.IdleBtns.SetActive(true);
        mBasicView.I_ChangeToHeroBtn.SetActive(canBeUpQuality);
        mBasicView.I_ChangeToFragBtn.SetActive(!canBeUpQuality);
        mBasicView.I_ChangeToFragBtn.SetActive(!canBeUpQuality);

        ShowHeroBackground(false);
        SetDelagete_BasicPanel(null, null, null, null, null, _OnCheckDetail);
        SetDelagete_IdlePanel(changeToHeroDelegate, changeToFragDelegate, changeToMatDelegate, canBeUpQuality);
        UI_HeroDetail_Recruit_View mNRView = mView.RecruitePanel.GetComponent<UI_HeroDetail_Recruit_View>();
        if (mNRView == null)
        {
            LogListener.LogError(" mView.RecruitePanel.GetComponent<UI_HeroDetail_Recruit_View>()失败");
            return;
        }
        mNRView.FightPoint.gameObject.SetActive(false);
        // Idle layout moves the star row down 90 units and scales it by 1.2.
        mNRView.Stars[0].transform.parent.localPosition = Vector3.down * 90;
        mNRView.Stars[0].transform.parent.localScale = Vector3.one * 1.2f;

        if (mNRView.IdleName != null) 
            mNRView.IdleName.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the delegates bound by the SetDelagete methods, passing null to each, together with
    /// most view buttons and drag handlers. It then hides the skill group, destroys the model and
    /// closes through the base class with argument 0.
    /// </summary>
    public void CloseUI()
    {
        SetDelagete_BasicPanel(null, null, null, null, null, null);
        SetDelagete_DetailPanel(null);
        SetDelagete_RecuitPanel(null, null);
        SetDelagete_NotRecuitPanel(null);
        SetDelagete_IdlePanel(null, null, null, false);
        UIEventListener.Get(mView.QuitBtn).onClick = null;
        UIEventListener.Get(mView.LeftBtn).onClick = null;
        UIEventListener.Get(mView.RightBtn).onClick = null;
        UIEventListener.Get(mView.DragBg).onDragOut = null;
        UIEventListener.Get(mView.DragBg).onDrag = null;
        UIEventListener.Get(mView.heroStateBtn).onClick = null;
        UIEventListener.Get(mView.closeStateBtn).onClick = null;
        if (mView.HeroEquip != null)
        {
            UIEventListener.Get(mView.HeroEquip.gameObject).onClick = null;
        }
        mBasicView.SkillGrounp.SetActive(false);

        // Destroys the model within the current frame. Clearing the field makes the null checks in
        // _OnClickHero, _OnDragHero, HideUI and Update skip it.
        DestroyImmediate(mDevelopingHero);
        mDevelopingHero = null;
        ClosedUI(0);
    }

    /// <summary>
    /// Shows the model parent and resets the background panel to closed before the base show.
    /// CloseHeroBackground reads mRecruitView, which is set only by RefreshRecuitPanel, so that
    /// method must have run before this one.
    /// </summary>
    public void ShowUI()
    {
        mView.HeroParent.gameObject.SetActive(true);
        CloseHeroBackground();
        base.ShowUI(false);
    }

    /// <summary>
    /// Hides the model parent and the recruited panel, then sets any existing model active again
    /// before the base hide.
    /// </summary>
    public void HideUI()
    {
        mView.HeroParent.gameObject.SetActive(false);
        mView.RecruitePanel.SetActive(false);
        if (mDevelopingHero != null)
        {
            mDevelopingHero.SetActive(true);
        }
        base.HideUI(false);
    }
    /// <summary>
    /// Refreshes the basic, detail and then either the recruited or the not-recruited panel, and
    /// rebuilds the model. Only in Hero mode does it switch which panel is visible and update the
    /// chat button. nowHero is assigned last; _GetHeroState and Update read it for the background
    /// text.
    /// </summary>
    public void RefeshAllPanel(Hero hero, bool isRecruited, HeroTrainingUIController.RefeshModel refeshHeroModel)
    {
        RefeshBasicPanel(hero, isRecruited);
        RefreshDetailPanel(hero);
        if (isRecruited)
            RefreshRecuitPanel(hero);
        else
            RefreshNotRecuitPanel(hero);

        RefeshHeroModel(hero, isRecruited, refeshHeroModel);

        if (wType == HeroTrainingUIController.WarriorQueueType.Hero)
        {
            ShowPanel(isRecruited);
            if (isRecruited)
            {
                SetChatState(hero);
            }
        }

        nowHero = hero;
    }

    /// <summary>
    /// Looks up each equipment id on the hero, skipping ids that resolve to null. For example,
    /// three ids with one unknown yield two items. It recalculates the hero's properties with the
    /// items found and hands the same list to the equipment widget.
    /// </summary>
    public void SetHeroEquip(Hero hero)
    {
        List<Equipment> equips = new List<Equipment>();
        for (int i = 0; i < hero.EquipmentList.Length; i++)
        {
            Equipment equipment = PlayerPrefsBridge.Instance.GetEquipmentByEid(hero.EquipmentList[i]);
            if (equipment != null)
            {
                equips.Add(equipment);
            }
        }
        GameUtils.CalculatedProperties(hero, equips.ToArray());
        mView.HeroEquip.SetValue(equips);
    }

    /// <summary>
    /// NGUI's Play(true) runs the down node's position tween forward and Play(false) runs it in
    /// reverse. The recruited panel's parent tween is played only when showing, never in reverse.
    /// </summary>
    public void SetAttributPanelState(bool isShow)
    {
        TweenPosition pos = mView.DownNode.GetComponent<TweenPosition>();
        if (pos != null)
            pos.Play(isShow);
        TweenPosition pos1 = mView.RecruitePanel.GetComponentInParent<TweenPosition>();
        if (pos1 != null && isShow)
            pos1.Play(isShow);

        mIsRecruitOver = isShow;
    }
    #endregion 上半区模型

    #region 面板状态
    /// <summary>
    /// Shows exactly one of the recruited and not-recruited panels. A hero that is not recruited
    /// also closes the background panel. The equipment widget appears only for a recruited hero
    /// while the background panel is closed.
    /// </summary>
    private void ShowPanel(bool isRecruited)
    {
        mView.RecruitePanel.SetActive(isRecruited);
        mView.NotRecruitePanel.SetActive(!isRecruited);
        mView.heroStateBtn.gameObject.SetActive(isRecruited);
        if (!isRecruited)
        {
            mView.heroStateBg.gameObject.SetActive(false);
            isHeroStateOpen = false;
        }
        if (mView.HeroEquip != null)
        {
            bool HeroEquipState = isRecruited && !isHeroStateOpen;
            mView.HeroEquip.gameObject.SetActive(HeroEquipState);
        }
    }
    private void _OnCheckDetail(GameObject btn)
    {
        mView.DetailPanel.SetActive(true);
        mView.BasicPanel.SetActive(false);
    }
    private void _OnCheckBasic(GameObject btn)
    {
        mView.DetailPanel.SetActive(false);
        mView.BasicPanel.SetActive(true);
    }
    #endregion 面板状态
    #region 拖动处理
    /// <summary>
    /// Spawns a preview for the hero on each side of the current one so they slide into view while
    /// dragging.
    /// </summary>
    public void OnDragStart(HeroTrainingUIController.RecruitHero leftHero, HeroTrainingUIController.RecruitHero rihgtHero)
    {
        SetDragValue(true, leftHero);
        SetDragValue(false, rihgtHero);
    }

    /// <summary>
    /// A recruited neighbour gets its 3D model spawned under the left or right hero parent and
    /// turned 180 degrees about Y. Any other neighbour gets a clone of the not-recruited icon under
    /// the texture parent, and its texture is filled in whenever the asynchronous load returns.
    /// </summary>
    private void SetDragValue(bool isleft, HeroTrainingUIController.RecruitHero hero)
    {
        if (hero.IsRecruit)
        {
            Transform parent = isleft ? mView.LeftHeroParent : mView.RightHeroParent;
            GameObject current = AssetsBridge.Instance.ImmediateSpawn<GameObject>(hero.Current.ResName, parent);
            if (current != null)
            {
                current.transform.localEulerAngles = new Vector3(0, 180, 0);
                if (isleft) mLeftHero = current;
                else mRightHero = current;
            }
        }
        else
        {
            UI_HeroDetail_NotRecruit_View mNRView = mView.NotRecruitePanel.GetComponent<UI_HeroDetail_NotRecruit_View>();
            if (mNRView != null)
            {

                UITexture texture = null;
                Transform parent = isleft ? mView.LeftTexParent : mView.RightTexParent;
                GameObject go = GameObject.Instantiate(mNRView.HeroIcon.gameObject) as GameObject;
                SetParent(parent, go);
                texture = go.GetComponent<UITexture>();
                if (texture != null)
                {
                    AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, hero.Current.Icon,
                        (Texture tex) =>
                        {
                            if (tex != null)
                                texture.mainTexture = tex;
                        });
                }

                if (isleft) mLeftTexture = go;
                else mRightTexture = go;
            }

        }
    }

    /// <summary>
    /// Reparents obj and resets its local position to zero and its local scale to one. A null
    /// object is ignored.
    /// </summary>
    private void SetParent(Transform parent, GameObject obj)
    {
        if (obj == null) return;
        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Only in Hero mode with a model present. It finds the model's TSprite, resolves a hero from
    /// the sprite's Idx, and plays Victory followed by Idle only if both exist.
    /// </summary>
    private void _OnClickHero(GameObject go)
    {
        if (mDevelopingHero == null || wType != HeroTrainingUIController.WarriorQueueType.Hero) return;
        TSprite sprite = mDevelopingHero.GetComponentInChildren<TSprite>();
        Hero hero = sprite != null ? PlayerPrefsBridge.Instance.GetHeroById(sprite.Idx) : null;
        if (sprite != null && hero != null)
        {
            sprite.AnimationPlay(Hero.AnimationName.Victory, Hero.AnimationName.Idle, true);
        }
    }

    /// <summary>
    /// The model and the 3D previews move by 3 * drag.x * UI root scale / 10. With drag.x 20 and a
    /// root scale of 0.0025 that is 0.015 units. In the same event the not-recruited icon moves
    /// drag.x / 10 (2) and the cloned icon previews move the full drag.x (20).
    /// </summary>
    private void _OnDragHero(GameObject go, Vector2 drag)
    {
        float deta = 3 * drag.x * GUIBridge.UI_Root.localScale.x / 10;
        mIsDragLeft = drag.x < 0;
        if (mDevelopingHero != null)
        {
            mDevelopingHero.transform.localPosition += Vector3.right * deta;
        }
        if (mLeftHero != null)
        {
            mLeftHero.transform.localPosition += Vector3.right * deta;
        }
        if (mRightHero != null)
        {
            mRightHero.transform.localPosition += Vector3.right * deta;
        }
        UI_HeroDetail_NotRecruit_View mNRView = mView.NotRecruitePanel.GetComponent<UI_HeroDetail_NotRecruit_View>();
        if (mNRView != null)
        {
            mNRView.HeroIcon.transform.localPosition += Vector3.right * drag.x / 10;
        }

        if (mLeftTexture != null)
        {
            mLeftTexture.transform.localPosition += Vector3.right * drag.x;
        }
        if (mRightTexture != null)
        {
            mRightTexture.transform.localPosition += Vector3.right * drag.x;
        }
    }

    /// <summary>
    /// Returns the model to the origin and the not-recruited icon to OrigIconPos, then destroys all
    /// four preview objects. It is called after a drag that did not switch heroes, or before a
    /// refresh.
    /// </summary>
    public void RestHeroPosition()
    {
        if (mDevelopingHero != null)
            mDevelopingHero.transform.localPosition = Vector3.zero;
        UI_HeroDetail_NotRecruit_View mNRView = mView.NotRecruitePanel.GetComponent<UI_HeroDetail_NotRecruit_View>();
        if (mNRView != null)
        {
            mNRView.HeroIcon.transform.localPosition = OrigIconPos;
        }

        if (mLeftHero != null)
            Destroy(mLeftHero);
        if (mRightHero != null)
            Destroy(mRightHero);
        if (mLeftTexture != null)
            Destroy(mLeftTexture);
        if (mRightTexture != null)
            Destroy(mRightTexture);
    }
    #endregion 拖动处理
    #region 按钮状态
    /// <summary>
    /// The default branch does nothing.
    /// </summary>
    private void SetBtnState(GameObject btn, BtnState state)
    {
        switch (state)
        {
            case BtnState.Active:
                btn.SetActive(true);
                GUIBridge.ActiveBtn(btn, true, Color.white);
                break;
            case BtnState.DeActive:
                btn.SetActive(true);
                GUIBridge.DeactiveBtn(btn, true, Color.white);
                break;
            case BtnState.Hide:
                btn.SetActive(false);
                break;
            default:
                break;
        }
    }
    #endregion 按钮状态
    #region 刷新模型
    /// <summary>
    /// The controller delegate builds the model at the origin, receiving true in Idle mode. The
    /// model is kept active only for a recruited hero.
    /// </summary>
    private void RefeshHeroModel(Hero hero, bool isRecruited, HeroTrainingUIController.RefeshModel refeshHeroModel)
    {
        bool flag = wType == HeroTrainingUIController.WarriorQueueType.Idle;
        mDevelopingHero = refeshHeroModel(hero, Vector3.zero, flag);

        if (mDevelopingHero != null)
            mDevelopingHero.SetActive(isRecruited);
    }

    /// <summary>
    /// next controls the right arrow and pre controls the left arrow. The method does nothing
    /// before OpenUI has cached the view.
    /// </summary>
    public void SetShowHeroState(bool next, bool pre)
    {
        if (mView == null) return;
        mView.LeftBtn.SetActive(pre);
        mView.RightBtn.SetActive(next);
    }

    #endregion 刷新模型

    #region 刷新数据

    /// <summary>
    /// With isBase true, the labels show raw stats and the defences are multiplied by 100 with a
    /// percent sign, so 0.25 reads "25%". With isBase false, they show the first coefficient of
    /// each stat to two decimals, so 1.5 reads "1.50". Each label starts with a localized caption
    /// selected by the same flag.
    /// </summary>
    private void SetAttributeValu(Hero hero, bool isBase, UILabel PhysicsAtk, UILabel PhysicsDef, UILabel MagicAtk, UILabel MagicDef, UILabel HP)
    {
        int tID = isBase ? 920590076 : 920590082;
        string tStr = LTLocalization.Get(tID) + " ";
        tStr += isBase ? hero.PhysicalAtk.ToString() : hero.PhysicalAtkCoefficient[0].ToString("F2");
        NormalizedLabel(PhysicsAtk, tStr);

        tID = isBase ? 920590078 : 920590084;
        tStr = LTLocalization.Get(tID) + " ";
        tStr += isBase ? hero.PhysicalDef * 1 * 1000 / 10 + "%" : hero.PhysicalDefCoefficient[0].ToString("F2");
        NormalizedLabel(PhysicsDef, tStr);

        tID = isBase ? 920590077 : 920590083;
        tStr = LTLocalization.Get(tID) + " ";
        tStr += isBase ? hero.MagicAtk.ToString() : hero.MagicAtkCoefficient[0].ToString("F2");
        NormalizedLabel(MagicAtk, tStr);

        tID = isBase ? 920590079 : 920590085;
        tStr = LTLocalization.Get(tID) + " ";
        tStr += isBase ? hero.MagicDef * 1 * 1000 / 10 + "%" : hero.MagicDefCoefficient[0].ToString("F2");
        NormalizedLabel(MagicDef, tStr);

        tID = isBase ? 920590080 : 920590086;
        tStr = LTLocalization.Get(tID) + " ";
        tStr += isBase ? hero.Hp.ToString() : hero.HpCoefficient[0].ToString("F2");
        NormalizedLabel(HP, tStr);
    }

    /// <summary>
    /// Sets the text, a fixed dark brown colour and no outline, undoing anything SpacialLabel
    /// applied.
    /// </summary>
    private void NormalizedLabel(UILabel label, string str)
    {
        label.text = str;
        label.color = new Color(0.23529412f, 0.17254902f, 0.105882354f);
        label.effectStyle = UILabel.Effect.None;
    }
    /// <summary>
    /// Recolours the label bright green, strips NGUI symbol markup from the label's current text
    /// and adds an eight-way outline.
    /// </summary>
    private void SpacialLabel(UILabel label, string str)
    {
        label.color = new Color(0.7176471f, 0.95686275f, 0.011764706f);
        label.text = NGUIText.StripSymbols(label.text);
        label.effectStyle = UILabel.Effect.Outline8;
    }
    #region 未招募面板

    /// <summary>
    /// Binds the add-fragment button and records the icon's resting position, which
    /// RestHeroPosition later restores.
    /// </summary>
    private void SetDelagete_NotRecuitPanel(UIEventListener.VoidDelegate addfragment)
    {
        UI_HeroDetail_NotRecruit_View mNrView = mView.NotRecruitePanel.GetComponent<UI_HeroDetail_NotRecruit_View>();
        if (mNrView == null)
        {
            LogListener.LogError("出错，缺少UI_HeroDetail_NotRecruit_View组件");
            return;
        }
        UIEventListener.Get(mNrView.AddFragmentBtn).onClick = addfragment;
        OrigIconPos = mNrView.HeroIcon.transform.localPosition;
    }

    /// <summary>
    /// Fills the not-recruited panel with the portrait, the description, and the fragment and gold
    /// costs coloured by affordability. It switches the tips between recruitable and not
    /// recruitable and hides the chat button.
    /// </summary>
    private void RefreshNotRecuitPanel(Hero hero)
    {
        if (hero == null)
        {
            LogListener.LogError("出错，hero为空");
            return;
        }

        UI_HeroDetail_NotRecruit_View mNrView = mView.NotRecruitePanel.GetComponent<UI_HeroDetail_NotRecruit_View>();
        if (mNrView == null)
        {
            LogListener.LogError("出错，缺少UI_HeroDetail_NotRecruit_View组件");
            return;
        }

        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, hero.Icon,
            (Texture tex) =>
            {
                if (tex != null)
                    mNrView.HeroIcon.mainTexture = tex;
            }
            ); 
        mNrView.HeroTalk.text = hero.Describe;

        int nPaperNum = 0;
        Goods g = PlayerPrefsBridge.Instance.GetGoodsById(hero.FragmentIdx);
        if (g != null)
        {
            nPaperNum = g.Count;
        }
        // NGUI colour tags wrap the owned count: red when short, green when enough, and an owned
        // count equal to the requirement counts as enough. For example, 30 of 50 fragments shows a
        // red 30.
        if (nPaperNum < hero.FragmentAmount)
        {
            mNrView.NeedFragmentNum.text = LTLocalization.Get(920000013, "[FD0B0B]"+nPaperNum+"[-][6D3B2C]", hero.FragmentAmount+"[-]");
        }
        else
        {
            mNrView.NeedFragmentNum.text = LTLocalization.Get(920000013, "[007A10]" + nPaperNum + "[-][6D3B2C]", hero.FragmentAmount + "[-]");
        }
        mNrView.NeedGoldNum.text = hero.RecruitGold + "";
        if (hero.RecruitGold <= PlayerPrefsBridge.Instance.Gold)
        {
            mNrView.NeedGoldNum.color = new Color(0, 0.5019608f, 0);
        }
        else
        {
            mNrView.NeedGoldNum.color = Color.red;
        }

        // Recruiting needs both enough fragments and enough gold, and either shortage shows the
        // cannot-recruit tips. RefeshBasicPanel applies the same test to the recruit button.
        if (nPaperNum < hero.FragmentAmount || hero.RecruitGold > PlayerPrefsBridge.Instance.Gold)
        {
            mNrView.CanRecuitTips.SetActive(false);
            mNrView.CanotRecuitTips.SetActive(true);
        }
        else
        {
            mNrView.CanRecuitTips.SetActive(true);
            mNrView.CanotRecuitTips.SetActive(false);
        }

        mNrView.RecuitNeeds.SetActive(true);
        mNrView.RecuitPanel.SetActive(false);
        mView.ChatBtn.SetActive(false);
    }
    #endregion 未招募面板

    /// <summary>
    /// An existing child effect is simply switched on or off. When there is none, an effect is
    /// created only when isShow is true: it is built inactive, parented, placed at effectPos,
    /// renamed and then activated. Hiding a button with no effect creates nothing.
    /// </summary>
    private void SetBtnEffect(bool isShow, Transform btn, Vector3 effectPos)
    {
        Transform mEffect = btn.Find(mBtnTipsEffect);
        if (mEffect != null)
        {
            mEffect.gameObject.SetActive(isShow);
        }
        else if (isShow)
        {
            GameObject effect = GUIBridge.Instance.CreatEffect(mBtnTipsEffect);
            if (effect != null)
            {
                effect.SetActive(false);
                effect.transform.parent = btn;
                effect.transform.localScale = Vector3.one;
                effect.transform.localPosition = effectPos;
                effect.name = mBtnTipsEffect;
                effect.SetActive(true);
            }
        }
    }

    #region 招募面板
    /// <summary>
    /// 显示招募界面
    /// </summary>
    public void ShowRecruit(Hero hero, UIEventListener.VoidDelegate recruitHeroDelegate)
    {
        if (hero == null)
        {
            LogListener.LogError("出错，hero为空");
            return;
        }
        UI_HeroDetail_NotRecruit_View mNrView = mView.NotRecruitePanel.GetComponent<UI_HeroDetail_NotRecruit_View>();
        if (mNrView == null)
        {
            LogListener.LogError("出错，缺少UI_HeroDetail_NotRecruit_View组件");
            return;
        }

        // Collapses the attribute panel, hides both arrows and the chat button, and hides the
        // other sub-panels so that only the portrait remains for the recruit animation.
        SetAttributPanelState(false);
        SetShowHeroState(false, false);
        mView.ChatBtn.SetActive(false);

        mNrView.HeroAttibutePanel.SetActive(false);
        mNrView.RecruitsuccessTips.SetActive(false);
        mNrView.RecuitPanel.SetActive(false);
        mNrView.other.SetActive(false);

        StartCoroutine(_StartRecruitHero(hero, mNrView, recruitHeroDelegate));
    }

    /// <summary>
    /// Slides the icon parent down 180 units over heroIconMoveTime, so (0,40) becomes (0,-140).
    /// After that it spawns a recruit effect that is destroyed 3 seconds later and waits 2 more
    /// seconds. Finally it hides the panel, puts the icon back at tempPos and calls the controller
    /// delegate with null.
    /// </summary>
    private IEnumerator _StartRecruitHero(Hero hero, UI_HeroDetail_NotRecruit_View mNrView, UIEventListener.VoidDelegate recruitHeroDelegate)
    {
        tempPos = mNrView.HeroIcon.transform.parent.localPosition;
        Vector3 relativeTo = new Vector3(tempPos.x, tempPos.y - 180, 0);

        Hashtable hTween = new Hashtable();
        hTween.Add("islocal", true);
        hTween.Add("position", relativeTo);
        hTween.Add("time", heroIconMoveTime);
        iTween.MoveTo(mNrView.HeroIcon.transform.parent.gameObject, hTween);

        yield return new WaitForSeconds(heroIconMoveTime);
        GameObject eff = GUIBridge.Instance.CreatEffect("Fx_ui_recruit_hero_get");
        eff.transform.parent = mNrView.HeroIconBg.transform;
        eff.transform.localScale = Vector3.one;
        eff.transform.localPosition = new Vector3(0, 0, 0);
        eff.name = "recruit_get";
        eff.gameObject.SetActive(true);
        Destroy(eff, 3);

        yield return new WaitForSeconds(2.0f);
        mNrView.gameObject.SetActive(false);
        mNrView.HeroIcon.transform.parent.localPosition = tempPos;
        recruitHeroDelegate(null);
    }

    /// <summary>
    /// Counts a fighting point label up from oldheroFP in steps of (new - old) / dalta, roughly one
    /// step per frame; dalta must not be zero. For old 100, new 200 and dalta 10, the label shows
    /// 110, 120 … 200 over ten steps. If the counter ends below 5, the label shows "0".
    /// </summary>
    private IEnumerator _OnFightPoinChange(Hero hero, int dalta, int oldheroFP, int newheroFP, UILabel label)
    {
        int count = (newheroFP - oldheroFP) / dalta;
        while (newheroFP > oldheroFP)
        {
            oldheroFP += count;
            label.text = LTLocalization.Get(920590006, oldheroFP);
            yield return new WaitForSeconds(Time.deltaTime);
        }

        if (oldheroFP < 5) label.text = LTLocalization.Get(920590006, "0");
        else label.text = LTLocalization.Get(920590006, newheroFP);
    }

    /// <summary>
    /// Binds the destiny and fullscreen buttons on the recruited panel. Passing null clears them.
    /// </summary>
    private void SetDelagete_RecuitPanel(UIEventListener.VoidDelegate destinyDelegate, UIEventListener.VoidDelegate fullscreenDelegate)
    {
        UI_HeroDetail_Recruit_View recruitView = mView.RecruitePanel.GetComponent<UI_HeroDetail_Recruit_View>();
        if (recruitView == null)
        {
            LogListener.LogError(" mView.RecruitePanel.GetComponent<UI_HeroDetail_Recruit_View>()失败");
            return;
        }
        UIEventListener.Get(recruitView.DestinyBtn).onClick = destinyDelegate;
        UIEventListener.Get(recruitView.FullScreenBtn).onClick = fullscreenDelegate;
    }

    /// <summary>
    /// Caches mRecruitView here, and SetBusyIcon, CloseHeroBackground and Update read that field.
    /// </summary>
    private void RefreshRecuitPanel(Hero hero)
    {
        mRecruitView = mView.RecruitePanel.GetComponent<UI_HeroDetail_Recruit_View>();
        if (mRecruitView == null)
        {
            LogListener.LogError(" mView.RecruitePanel.GetComponent<UI_HeroDetail_Recruit_View>()失败");
            return;
        }

        // Only the star object whose index equals the quality value stays active, so quality 2
        // shows Stars[2] alone.
        for (int i = 0; i < mRecruitView.Stars.Length; i++)
        {
            mRecruitView.Stars[i].gameObject.SetActive(i == (int)hero.SpriteQuality);
        }

        SetHeroBusy(mRecruitView,hero.HeroState);

        // In RefeshAllPanel this runs after SetHeroEquip's calculation in RefeshBasicPanel, so the
        // fighting point shown comes from this call with a null equipment argument.
        GameUtils.CalculatedProperties(hero, null);
        mRecruitView.FightPoint.text = hero.FightingPoint + "";

        // The name tag element is created once and reused for later heroes.
        if (heroNameTagElement == null)
            heroNameTagElement = GUIBridge.Instance.CreateHeroNameTagElement(mRecruitView.HeroNameTagParent);
        heroNameTagElement.SetNameTag(hero);

        if (mRecruitView.IdleName != null)
        {
            mRecruitView.IdleName.text = hero.Name;
        }
    }

    /// <summary>
    /// Maps each busy state to a sprite and a localized caption. States that are not listed leave
    /// both empty, and the tips are shown for every state except Idle and None. SetBusyIcon reads
    /// the mRecruitView field rather than this parameter.
    /// </summary>
    public void SetHeroBusy(UI_HeroDetail_Recruit_View mRecruitView, Hero.State state)
    {
        if (mRecruitView == null) return;
        string iconStr = string.Empty;
        string busyStr = string.Empty;

        switch (state)
        {
            case Hero.State.Expedition:// 征战
                iconStr = "pengrenzhong1";
                busyStr = LTLocalization.Get(920590053);
                break;
            case Hero.State.Smithing: //锻造
                iconStr = "duanzaozhong1";
                busyStr = LTLocalization.Get(920590054);
                break;
            case Hero.State.Training: //锻炼
                iconStr = "shilianzhong1";
                busyStr = LTLocalization.Get(920590055);
                break;
            case Hero.State.Replaything://娱乐
                iconStr = "saodangzhong2";
                busyStr = LTLocalization.Get(920590056);
                break;
            case Hero.State.Dispatching://派遣
                iconStr = "renwuzhuangtai";
                busyStr = LTLocalization.Get(920590057);
                break;
            case Hero.State.MakingLib://演武
                iconStr = "renwuzhuangtai";
                busyStr = LTLocalization.Get(920590058); break;
            case Hero.State.ChangeHero://图鉴兼并
                iconStr = "renwuzhuangtai";
                busyStr = LTLocalization.Get(920590059);
                break;
        }
        mRecruitView.BusyTipsIcon.spriteName = iconStr;
        // MakePixelPerfect is run 0.1 seconds later through Invoke.
        Invoke("SetBusyIcon",0.1f);
        mRecruitView.BusyTipsLabel.text = busyStr;
        bool show = (state != Hero.State.Idle && state != Hero.State.None);
        mRecruitView.BusyTips.gameObject.SetActive(show);
    }

	/// <summary>
	/// Invoke calls this method by its name string in SetHeroBusy, so renaming it means changing
	/// that string too.
	/// </summary>
	void SetBusyIcon()
	{
		mRecruitView.BusyTipsIcon.MakePixelPerfect();
	}

    #endregion 招募面板

    #region 大卡牌界面
    /// <summary>
    /// Both the allocate button and the card explanation button go to _OnAllocCard, and the
    /// controller's allocation callback is stored for EndAllocCard. Passing null clears each
    /// button.
    /// </summary>
    private void SetDelagete_BasicPanel(UIEventListener.VoidDelegate qualityUpDelegate,
                                        UIEventListener.VoidDelegate lvUpDelegate,
                                        UIEventListener.VoidDelegate recruitDelegate, 
                                        UIEventListener.VoidDelegate allpcateCardDelegate, 
                                        UIEventListener.VoidDelegate addFragmentDelegate,
                                        UIEventListener.VoidDelegate checkdetailDelegate)
    {
        if (mBasicView == null) return;
        mEnSureAllocCard = allpcateCardDelegate;
        UIEventListener.Get(mBasicView.QualityUpBtn).onClick = qualityUpDelegate;
        UIEventListener.Get(mBasicView.LvUpBtn).onClick = lvUpDelegate;
        UIEventListener.Get(mBasicView.RecruitBtn).onClick = recruitDelegate;
        UIEventListener.Get(mBasicView.AllpcateCardBtn).onClick = _OnAllocCard;
        UIEventListener.Get(mBasicView.CardExplainBtn).onClick = _OnAllocCard;
        UIEventListener.Get(mBasicView.AddFragmentBtn).onClick = addFragmentDelegate;
        UIEventListener.Get(mBasicView.CheckDetailBtn).onClick = checkdetailDelegate;
    }

    /// <summary>
    /// 刷新英雄UI信息
    /// </summary>
    private void RefeshBasicPanel(Hero hero, bool isRecruited)
    {
        // Does nothing when the basic view or the hero is null.
        if (mBasicView == null || hero == null) return;
        float maxExp = GameUtils.GetHeroMaxExp(hero.Level, hero);
        // maxExp is a float, so this is a fractional ratio; 150 of 300 gives 0.5. A ratio below 1
        // uses the first foreground sprite, and a ratio of 1 or more uses the other.
        mBasicView.HeroExpSlider.value = hero.Exp / maxExp;
        UISprite exp = mBasicView.HeroExpSlider.foregroundWidget.GetComponent<UISprite>();
        if (exp != null)
        {
            exp.spriteName = hero.Exp / maxExp < 1 ? "jingyantiao1" : "lvsejindutiao";
        }
        Building b = PlayerPrefsBridge.Instance.GetBuilding(Building.Type.Altar);
        int maxLevel = b.MaxLevel;
        mBasicView.HeroLvInfo.text = hero.Level + "/" + GameApp.GetHeroMaxLv(hero);
        mBasicView.HeroExpInfo.text = LTLocalization.Get(920000013, hero.Exp, maxExp);

        Goods g = PlayerPrefsBridge.Instance.GetGoodsById(hero.FragmentIdx);
        int cur = g != null ? g.Count : 0;
        // The fragment target is the quality-up requirement for a recruited hero and the recruit
        // requirement otherwise. Twelve of 20 gives a 0.6 bar with red text, and reaching the
        // target turns the text white and changes the sprite.
        int max = isRecruited ? hero.UpQualityGoods1[1] : hero.FragmentAmount;
        mBasicView.HeroFragmentSlider.value = (float)cur / (float)max;
        mBasicView.HeroFragmentInfo.text = LTLocalization.Get(920000013, cur, max);
        mBasicView.HeroFragmentInfo.color = (float)cur / (float)max < 1 ? Color.red : Color.white;
        UISprite fra = mBasicView.HeroFragmentSlider.foregroundWidget.GetComponent<UISprite>();
        if (fra!=null)
        {
            fra.spriteName = cur / (float)max < 1 ? "jingyantiao1" : "lvsejindutiao";
        }

        if (mView.HeroEquip != null)
        {
            SetHeroEquip(hero);
        }
        // The basic panel shows raw stats, while RefreshDetailPanel shows coefficients.
        SetAttributeValu(hero, true, mBasicView.PhysicsAtk, mBasicView.PhysicsDef, mBasicView.MagicAtk, mBasicView.MagicDef, mBasicView.HP);

        RefreshSkillCard(hero);
        RefreshPassiveSkill(hero);

        mBasicView.QualityUpBtn.SetActive(isRecruited);
        mBasicView.LvUpBtn.SetActive(isRecruited);
        mBasicView.AllpcateCardBtn.SetActive(isRecruited);
        mBasicView.CardExplainBtn.SetActive(isRecruited);
        mBasicView.RecruitBtn.SetActive(!isRecruited);
        // In Hero mode a recruited hero gets the chat button. In Idle mode the conversion buttons
        // show the amounts from the hero's figure entry and load the material icon asynchronously.
        // The callback checks the view again because the load can finish after the screen has
        // closed.
        if (isRecruited)
        {
            if (wType == HeroTrainingUIController.WarriorQueueType.Hero)
            {
                mView.ChatBtn.SetActive(true);
            }
            else
            {
                Figure t_fig = PlayerPrefsBridge.Instance.GetFigureByHeroidx(hero.Idx);
                if (t_fig != null)
                {
                    mBasicView.I_ChangeToFragNum.text = "+" + t_fig.MixAmount;
                    mBasicView.I_ChangeToMatNum.text = "+" + t_fig.UnpackAmount;
                    Goods g1 = Goods.GoodsFetcher.GetGoodsCopy(t_fig.UnpackIdx);
                    if (g1 != null)
                    {
                        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, g1.Icon,
                            (Texture tex) =>
                            {
                                if (tex != null && mBasicView != null && mBasicView.I_MatBtnTex != null)
                                    mBasicView.I_MatBtnTex.mainTexture = tex;
                            }
                        ); 
                    }
                }
            }
        }
        else
        {
            mView.ChatBtn.SetActive(false);
            // Same affordability test as RefreshNotRecuitPanel: the recruit button is enabled and
            // given the highlight effect only when both fragments and gold are enough.
            if (cur < hero.FragmentAmount || hero.RecruitGold > PlayerPrefsBridge.Instance.Gold)
            {
                SetBtnState(mBasicView.RecruitBtn, BtnState.DeActive);
                SetBtnEffect(false, mBasicView.RecruitBtn.transform, new Vector3(6, 8, 0));
            }
            else
            {
                SetBtnState(mBasicView.RecruitBtn, BtnState.Active);
                SetBtnEffect(true, mBasicView.RecruitBtn.transform, new Vector3(6, 8, 0));
            }
        }
    }

    /// <summary>
    /// Adds the card group component if the skill group lacks it, then hands over the hero and the
    /// click handler.
    /// </summary>
    private void RefreshSkillCard(Hero hero)
    {
        mSkillCardGrouplogic = mBasicView.SkillGrounp.GetComponent<UI_SkillCardGroupManager_Logic>();
        if (mSkillCardGrouplogic == null)
        {
            mSkillCardGrouplogic = mBasicView.SkillGrounp.AddComponent<UI_SkillCardGroupManager_Logic>();
        }
        mSkillCardGrouplogic.SetHeroCard(hero, _OnClickSkillCardDelegate);
    }

    /// <summary>
    /// Pool of passive skill widgets kept across refreshes, so elements are reused rather than
    /// recreated.
    /// </summary>
    private List<UI_PassiveElement_Logic> mPassiveSkill = new List<UI_PassiveElement_Logic>();
    /// <summary>
    /// Keeps only the three passive skill types, hides every pooled widget, then reuses or creates
    /// one widget per passive. For example, with two pooled and three passives, two are reused and
    /// one is created, while with one passive, the other pooled widget stays hidden. The grid is
    /// repositioned afterwards.
    /// </summary>
    private void RefreshPassiveSkill(Hero hero)
    {
        List<Skill> passive = new List<Skill>();
        for (int i = 0; i < hero.SkillList.Length; i++)
        {
            if (hero.SkillList[i].Type == Skill.SkillType.PassiveHp ||
                hero.SkillList[i].Type == Skill.SkillType.PassiveDef ||
                hero.SkillList[i].Type == Skill.SkillType.PassiveAtk)
            {
                passive.Add(hero.SkillList[i]);
            }
        }

        for (int i = 0; i < mPassiveSkill.Count; i++)
        {
            mPassiveSkill[i].gameObject.SetActive(false);
        }
        UI_PassiveElement_Logic logic = null;
        for (int i = 0; i < passive.Count; i++)
        {
            if (i < mPassiveSkill.Count)
            {
                logic = mPassiveSkill[i];
            }
            else
            {
                #region 实例化GameObject 并获取它的UI_PassiveSkill组建
                GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_PassiveSkill, mBasicView.HeroPassiveParent.transform);
                if (go != null)
                {
                    go.transform.parent = mBasicView.HeroPassiveParent.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    // New widgets are named by their slot index.
                    go.name = i.ToString();
                    logic = go.AddComponent<UI_PassiveElement_Logic>();
                    mPassiveSkill.Add(logic);
                }
                #endregion 实例化GameObject 并获取它的UI_PassiveSkill组建
                
            }
            logic.gameObject.SetActive(true);
            logic.SetValue(hero.SpriteQuality, passive[i]);
            logic.SetDelegate(_OnClickSkillCardDelegate);
            logic.HidePassiveName();
        }
        UIGrid mPassveGird = mBasicView.HeroPassiveParent.GetComponent<UIGrid>();
        if (mPassveGird != null)
        {
            mPassveGird.repositionNow = true;
        }
    }

    /// <summary>
    /// Ignored during card allocation. The card's name is parsed as a skill id, so a name that is
    /// not numeric makes int.Parse throw. Clicking the card that is already selected closes its
    /// tips.
    /// </summary>
    public void _OnClickSkillCardDelegate(GameObject card)
    {
        if (mIsAllocCard) return;

        int idx = int.Parse(card.name);

        if (mSelectedSkillCard == idx)
        {
            _OnCloseSkillCardTips(null);
            return;
        }

        Skill skill = Skill.SkillFetcher.GetSkillCopy(idx);
        
        bool other = false;

        // For passive skills, the card's parent is remembered so it can be cloned above the tips
        // later.
        if (skill.Type == Skill.SkillType.PassiveDef || skill.Type == Skill.SkillType.PassiveAtk || skill.Type == Skill.SkillType.PassiveHp)
        {
            other = true;
            mSelectedSkill = card.transform.parent;
        }

        GameObject tips = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GameTips, GUIBridge.UI_Root);
        if (tips != null)
        {
            mSkillTips = tips.AddComponent<UI_GameTips_Logic>();
            mSkillTips.OpenUI();
            mSkillTips.ShowSkillTips(card, skill, _OnCloseSkillCardTips);
            mSkillTips.SetBlackMask(false);
            UI_SkillCard_Logic mUISkillLogic = card.GetComponent<UI_SkillCard_Logic>();

            // A card in the DeactiveUnlocked state is raised 18 units over 0.2 seconds while its
            // tips are open.
            if (mUISkillLogic != null && mUISkillLogic.State == UI_SkillCard_Logic.CardState.DeactiveUnlocked)
            {
                Hashtable hTween = new Hashtable();
                hTween.Add("islocal", true);
                hTween.Add("position", card.transform.localPosition + Vector3.up * 18);
                hTween.Add("time", 0.2f);
                iTween.MoveTo(card, hTween);
            }
            if (mSkillCardGrouplogic != null)
            {
                mSkillCardGrouplogic.SetBlur(true, _OnCloseSkillCardTips);
                // The selection is recorded only when the card group exists, so without it a
                // second click opens the tips again.
                mSelectedSkillCard = idx;
            }
            // For passive skills the tips move down 30 units and a clone of the element is placed
            // at the original's world position on top of the tips. Clicking the clone closes the
            // tips, the card group blur is turned off and the black mask is shown instead.
            if (other)
            {
                mSkillTips.transform.localPosition = Vector3.down * 30;
                Transform t = ((GameObject)Instantiate(mSelectedSkill.gameObject)).transform;
                t.parent = mSkillTips.transform;
                t.position = mSelectedSkill.position;
                t.localScale = Vector3.one;
                UI_PassiveElement_View mPassiveView = t.GetComponent<UI_PassiveElement_View>();
                if (mPassiveView != null)
                {
                    UIEventListener.Get(mPassiveView.Icon.gameObject).onClick = _OnCloseSkillCardTips;
                }
                t.gameObject.SetActive(true);
                if (mSkillCardGrouplogic != null)
                {
                    mSkillCardGrouplogic.SetBlur(false, _OnCloseSkillCardTips);
                }
                mSkillTips.SetBlackMask(true);
            }
        }
    }

    /// <summary>
    /// Expects a tips window to be open, since it calls ClosedUI on mSkillTips directly. It resets
    /// the selection to 0 and removes the card group blur.
    /// </summary>
    public void _OnCloseSkillCardTips(GameObject btn)
    {
        mSkillTips.ClosedUI(0);
        mSkillTips = null;
        mSelectedSkillCard = 0;
        if (mSkillCardGrouplogic)
        {
            mSkillCardGrouplogic.SetBlur(false, null);
        }
    }

    /// <summary>
    /// The first press enters allocation mode and swaps the button bars: AllBtn slides down and the
    /// explanation slides up. A press while allocating forwards the button to the card group's
    /// StopDrag.
    /// </summary>
    private void _OnAllocCard(GameObject btn)
    {
        if (!mIsAllocCard)
        {
            StartAllocCard(EndAllocCard);
            BtnTweenDown(mBasicView.AllBtn, false);
            BtnTweenDown(mBasicView.AllocateCardExplain, true);
        }
        else if (mSkillCardGrouplogic != null)
        {
            mSkillCardGrouplogic.StopDrag(btn);
        }
    }

    /// <summary>
    /// Sets the flag before the drag starts so card clicks are blocked for the whole session.
    /// onDragEnd is called by the card group when the drag ends.
    /// </summary>
    public void StartAllocCard(UIEventListener.VoidDelegate onDragEnd)
    {
        mIsAllocCard = true;
        if (mSkillCardGrouplogic != null)
        {
            mSkillCardGrouplogic.StartDrag(onDragEnd);
        }
    }

    /// <summary>
    /// Clears the allocation flag and then calls the stored controller callback. ShowIdle stores
    /// null here, so this path depends on ShowHero having bound a delegate.
    /// </summary>
    private void EndAllocCard(GameObject btn)
    {
        mIsAllocCard = false;
        mEnSureAllocCard(btn);
    }
    /// <summary>
    /// Returns the card group's pool. If the group is missing, it logs an error and returns a new
    /// three-element array {5, 0, 0} on each call.
    /// </summary>
    public int[] HeroSkillPool
    {
        get
        {
            if (mSkillCardGrouplogic != null)
            {
                return mSkillCardGrouplogic.SkillPool;
            }
            else
            {
                LogListener.LogError("mBasicView.SkillGrounp.GetComponent<UI_SkillCardGroupManager_Logic>()出错");
                int[] skills = new int[3] { 5, 0, 0 };
                return skills;
            }
        }
    }

    #endregion 大卡牌界面
    #endregion 刷新数据

    #region 详尽数据界面

    /// <summary>
    /// Binds the detail panel's back button; CloseUI passes null to clear it.
    /// </summary>
    private void SetDelagete_DetailPanel(UIEventListener.VoidDelegate backtoBasicPanel)
    {

        UI_HeroDetail_Detail_View mDeView = mView.DetailPanel.GetComponent<UI_HeroDetail_Detail_View>();
        if (mDeView == null)
        {
            LogListener.LogError("mView.DetailPanel.GetComponent<UI_HeroDetail_Detail_View>()失败");
            return;
        }
        UIEventListener.Get(mDeView.BackBtn).onClick = backtoBasicPanel;
    }

    /// <summary>
    /// Fills the detail labels with the per-stat coefficients, using the isBase false branch of
    /// SetAttributeValu.
    /// </summary>
    private void RefreshDetailPanel(Hero hero)
    {

        UI_HeroDetail_Detail_View detailView = mView.DetailPanel.GetComponent<UI_HeroDetail_Detail_View>();
        if (detailView == null)
        {
            LogListener.LogError("mView.DetailPanel.GetComponent<UI_HeroDetail_Detail_View>()失败");
            return;
        }
        SetAttributeValu(hero, false, detailView.PhysicsAtk, detailView.PhysicsDef, detailView.MagicAtk, detailView.MagicDef, detailView.HP);
    }

    /// <summary>
    /// 武馆闲置界面
    /// </summary>
    #region 武馆闲置界面
    private void SetDelagete_IdlePanel(UIEventListener.VoidDelegate changeToHeroDelegate, UIEventListener.VoidDelegate changeToFragDelegate, UIEventListener.VoidDelegate changeToMatDelegate, bool canBeUpQuality = false)
    {
        // Binds the three idle conversion buttons, and null arguments clear them as CloseUI does.
        // Which buttons are visible is decided in ShowIdle.
        UIEventListener.Get(mBasicView.I_ChangeToHeroBtn).onClick = changeToHeroDelegate;
        UIEventListener.Get(mBasicView.I_ChangeToFragBtn).onClick = changeToFragDelegate;
        UIEventListener.Get(mBasicView.I_ChangeToMatBtn).onClick = changeToMatDelegate;
    }
    #endregion 武馆闲置界面
    #endregion 详尽数据界面

    /// <summary>
    /// Direction of the most recent drag event: true when that event moved left.
    /// </summary>
    public bool IsDragLeft { get { return mIsDragLeft; } }

    /// <summary>
    /// isUp slides the object from (0,-100,0) to (1,1,1) after a 0.4 second delay, and otherwise
    /// slides it from (1,1,1) down to (0,-100,0) at once. Resetting first restarts the tween from
    /// its from value, and the object must carry a TweenPosition component.
    /// </summary>
    private void BtnTweenDown(GameObject btn, bool isUp)
    {
        Vector3 down = new Vector3(0, -100f, 0);
        TweenPosition tween = btn.GetComponent<TweenPosition>();
        tween.from = isUp ? down : Vector3.one;
        tween.to = isUp ? Vector3.one : down;
        tween.delay = isUp ? 0.4f : 0f;
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    /// <summary>
    /// Reverses the swap made by _OnAllocCard, bringing AllBtn back up and sliding the explanation
    /// down.
    /// </summary>
    public void ShowAllBtn()
    {
        BtnTweenDown(mBasicView.AllBtn, true);
        BtnTweenDown(mBasicView.AllocateCardExplain, false);
    }
    /// <summary>
    /// Only shows or hides the button that opens the background panel.
    /// </summary>
    void ShowHeroBackground(bool isShowHeroBackground)
    {
        mView.heroStateBtn.gameObject.SetActive(isShowHeroBackground);
    }
    /// <summary>
    /// Collapses the background panel by deactivating it and setting its scale to zero, marks it
    /// closed and puts the busy tips back at the origin, without animation.
    /// </summary>
    public void CloseHeroBackground()
    {
        mView.heroStateBg.SetActive(false);
        isHeroStateOpen = false;
        mView.heroStateBg.transform.localScale = Vector3.zero;
        if (mRecruitView.BusyTips.transform != null)
        {
            mRecruitView.BusyTips.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Toggles the background info panel and is bound to both its open and close buttons. It
    /// refills the text and activates the panel. Because isHeroStateOpen still holds the old value,
    /// equipment and chat are hidden when opening and restored when closing. It starts the model
    /// lerp in Update and plays the scale tween forward to open or in reverse to close.
    /// </summary>
    void _GetHeroState(GameObject go)
    {
        if (nowHero == null) return;

        UITextList textList = mView.heroStateBg.GetComponent<UITextList>();

        if (textList != null)
        {
            textList.Clear();
            textList.Add(nowHero.BackgroundInfo);
        }
        

        if (!mView.heroStateBg.activeInHierarchy)
            mView.heroStateBg.SetActive(true);


        if (mView.HeroEquip != null)
        {
            mView.HeroEquip.gameObject.SetActive(isHeroStateOpen);
        }

		if(mView.ChatBtn != null)
		{
			mView.ChatBtn.SetActive(isHeroStateOpen);
		}

        isHeroMove = true;

        TweenScale tweenFA = mView.heroStateBg.GetComponent<TweenScale>();
        if (tweenFA == null)
        {
            // When the panel has no scale tween yet, one is added here, scaling from zero to one.
            tweenFA = mView.heroStateBg.AddComponent<TweenScale>();
            tweenFA.from = Vector3.zero;
            tweenFA.to = Vector3.one;
        }
        tweenFA.Play(!isHeroStateOpen);
        tweenFA.ResetToBeginning();
    }
    /// <summary>
    /// First block: once per hero, after the panel is active and fully scaled to one, it lays the
    /// text out again and shows the arrow only when Wrap reports that the text does not fit the
    /// label height. It then snaps the model and busy tips to their open positions and hides chat.
    /// Second block: while isHeroMove is set, it lerps both toward their targets.
    /// </summary>
    void Update()
    {
        if (mView == null) return;

        if (mView.heroStateBg.gameObject.activeInHierarchy && mView.heroStateBg.transform.localScale == Vector3.one && tempHero != nowHero)
        {
            tempHero = nowHero;
            UITextList textList = mView.heroStateBg.GetComponent<UITextList>();

            if (textList != null && mDevelopingHero != null)
            {
                textList.Clear();
                textList.Add(nowHero.BackgroundInfo);
                bool isJiantou = textList.textLabel.text.Contains("[-]");

                if (isJiantou)
                {
                    textList.Clear();
                    textList.Add(nowHero.BackgroundInfo);
                }
                bool flag = false;
                string newText = string.Empty;
                // Wrap returns whether the text fits within the given height; the wrapped result
                // in newText is not used.
                flag = textList.textLabel.Wrap(nowHero.BackgroundInfo, out newText, textList.textLabel.height);



                mView.jiantou.SetActive(!flag);

                mDevelopingHero.transform.localPosition = objGo;
                mRecruitView.BusyTips.transform.localPosition = busyTipsGo;
                mView.ChatBtn.SetActive(false);
            }
        }
        if (isHeroMove)
        {
            if (mDevelopingHero != null)
            {
                // Targets are chosen from the state before the toggle finishes: while closed, the
                // model heads to objGo, (1.2,0,0), and while open it returns to zero.
                Vector3 destPos = isHeroStateOpen ? Vector3.zero : objGo;
                Vector3 tipsGo = isHeroStateOpen ? Vector3.zero : busyTipsGo;
                // Moves 10 * deltaTime of the remaining distance each frame, about one sixth at 60
                // fps, so the motion eases out rather than running at constant speed.
                mDevelopingHero.transform.localPosition = Vector3.Lerp(mDevelopingHero.transform.localPosition, destPos, 10 * Time.deltaTime);

                Transform bsTips = mRecruitView.BusyTips.transform;
                if (mRecruitView != null)
                {
                    bsTips.localPosition = Vector3.Lerp(bsTips.localPosition, tipsGo, 10 * Time.deltaTime);
                }

                // The move counts as finished within 0.1 units of the target, and only then does
                // the panel's open state flip.
                if (Vector3.Distance(mDevelopingHero.transform.localPosition, destPos) <= 0.1f)
                {
                    isHeroMove = false;
                    isHeroStateOpen = !isHeroStateOpen;
                }
            }
        }
    }
    /// <summary>
    /// TalkGoods holds the required goods id at index 0 and the needed count at index 1. Owning at
    /// least that count enables chat; otherwise the button stays visible but greyed, so owning 2
    /// when 3 are needed disables it.
    /// </summary>
    private void SetChatState(Hero hero)
    {
        Goods good = PlayerPrefsBridge.Instance.GetGoodsById(hero.TalkGoods[0]);
        if (good != null && good.Count >= hero.TalkGoods[1])
        {
            SetBtnState(mView.ChatBtn, BtnState.Active);
        }
        else
        {
            SetBtnState(mView.ChatBtn, BtnState.DeActive);
        }
    }
}
