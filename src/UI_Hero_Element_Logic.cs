/*
 * Drives one hero portrait card on a UI_Hero_Element_View, filling its frame, icon, name, level,
 * stars, type icon and overlays from a Hero record. SetValue is the entry point: it calls Reset,
 * stores the hero, and then applies frame, icon and state. The more specific setters for recruit
 * progress, HP bars, queue layout and hint labels are meant to run after SetValue, because
 * SetValue and Reset rewrite the same widgets. Holding the frame opens a fight-detail window: the
 * press handler records the card and Update counts the hold time. The mhero field, the two lazily
 * created effect objects and the press state all persist between calls on a reused card.
 */
using System;
using WelbeDex;
using WelbeDex.Classes;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Sys;
using UnityEngine;

public class UI_Hero_Element_Logic : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake. SetValue and ResetNameColor fetch it again if they run before Awake.
    /// </summary>
    private UI_Hero_Element_View view;

    // 显示的武将状态类型
    public int busyType = 0;
    private Hero mhero;
    private bool mIsChoosing = false;
    public Hero hero { get { return mhero; } }
    public bool IsChoosing { get { return mIsChoosing; } set { mIsChoosing = value; } }

	/// <summary>
	/// 是否武将忙的情况下依然能点击
	/// 现在有三种不能点击的情况，使用，派遣，出征
    /// 出征时武将可点击
	/// 所以在某些地方需要设置这个字段
	/// </summary>
	private bool canClickWhenBusy = true;
    private UIEventListener.VoidDelegate onClickedFrame;

    void Awake()
    {
        // Later methods reach view members without checks, so the component must sit on the same
        // GameObject.
        view = GetComponent<UI_Hero_Element_View>();
    }

	/// <summary>
	/// Rebuilds the whole card for the given hero, or shows an empty slot when hero is null. The
	/// click handler is assigned before OnCompoud runs, so a busy state can still remove it when
	/// canClickWhenBusy is false. A null onClickedFrame clears any earlier click handler.
	/// </summary>
	public void SetValue(Hero hero, bool showState = false, bool canClickWhenBusy = true, UIEventListener.VoidDelegate onClickedFrame = null)
    {
        if (view == null)
        {
            view = GetComponent<UI_Hero_Element_View>();
        }

        // Reset runs before mhero changes, so stars, masks, recruit widgets and the choose state
        // left by a previous hero do not carry over on a reused card.
        Reset();

        mhero = hero;
        this.canClickWhenBusy = canClickWhenBusy;

        if (hero == null)
        {
            ProcessNullHero();
            return;
        }

        SetFrame(hero.HeroRarity);

        UIEventListener.Get(view.frameSprite.gameObject).onClick = onClickedFrame;
        // Long press opens the detail window through _OnShowFriendDetail and Update. CannotPress
        // removes this handler.
        UIEventListener.Get(view.frameSprite.gameObject).onPress = _OnShowFriendDetail;

        if (view.heroIconTexture != null)
        {
            // The old portrait is cleared first so the previous hero's face does not show while
            // the new texture loads.
            view.heroIconTexture.mainTexture = null;
            // The texture arrives asynchronously; if the card is reassigned before the callback
            // runs, the late callback is ignored.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, delegate (Texture tex)
            {
                if (tex != null && mhero == hero)
                {
                    view.heroIconTexture.mainTexture = tex;
                }
            });
            view.heroIconTexture.enabled = true;
        }
        SetTypeIcon(hero.Type);

        if (view.heroNameLabel != null)
        {
            view.heroNameLabel.text = hero.Name;
        }

        if (view.levelLabel != null)
        {
            view.levelLabel.text = "Lv." + hero.Level;
        }
        if (view.stars != null)
        {
            // Stars are lit from the end of the array backwards, and SpriteQuality + 1 of them are
            // lit (capped at the array length). For example, with 5 stars and quality 2, i = 0, 1
            // and 2 light stars[4], stars[3] and stars[2].
            for (int i = 0; i < view.stars.Length; i++)
            {
                if (i <= (int)hero.SpriteQuality)
                {
                    view.stars[view.stars.Length - i - 1].gameObject.SetActive(true);
                }
            }
        }

        if (showState)
        {
            // Only when showState is true does the hero's state add a status sprite and a black
            // mask, and possibly disable clicking.
            OnCompoud((int)this.hero.HeroState);
        }

        if (view.heroIconMaskBlackSprite != null)
        {
            // This sets only the mask's transparency. Whether the mask is visible is decided by
            // Reset, SetChoose, OnCompoud and the other setters.
            view.heroIconMaskBlackSprite.alpha = 0.5f;
        }


        if (view.centerHintLabel != null)
        {
            // The hint is hidden on every SetValue, so SetCenterHintLabel has to be called
            // afterwards to show one.
            view.centerHintLabel.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Shows the center hint text with the given colour. The label is shown whatever the value of
    /// active. active only decides whether GUIBridge treats the portrait as active or inactive.
    /// </summary>
    public void SetCenterHintLabel(string text, Color color, bool active)
    {
        if (active)
        {
            GUIBridge.ActiveBtn(view.heroIconTexture.gameObject, false, Color.white);
        }
        else
        {
            GUIBridge.DeactiveBtn(view.heroIconTexture.gameObject, false, Color.white);
        }
        if (view.centerHintLabel != null)
        {
            view.centerHintLabel.gameObject.SetActive(true);
            view.centerHintLabel.text = text;
            view.centerHintLabel.color = color;
        }
    }

    /// <summary>
    /// Sets a custom name colour and gives the label an eight-direction outline in a fixed dark
    /// brown (0x48, 0x30, 0x15).
    /// </summary>
    public void ResetNameColor(Color color)
    {
        if (view == null)
        {
            view = GetComponent<UI_Hero_Element_View>();
        }

        view.heroNameLabel.color = color;
        view.heroNameLabel.effectStyle = UILabel.Effect.Outline8;
        view.heroNameLabel.effectColor = new Color(0x48 / 255f, 0x30 / 255f, 0x15 / 255f, 1);
    }

    /// <summary>
    /// depth lets a caller draw the lock above other widgets on the card.
    /// </summary>
    public void SetForceLock(bool state, int depth)
    {
        view.lockSprite.gameObject.SetActive(state);
        view.lockSprite.depth = depth;
    }

    /// <summary>
    /// The card's size is taken from the frame sprite, in widget units.
    /// </summary>
    public float GetWidth()
    {
        return view.frameSprite.width;
    }

    public float GetHeight()
    {
        return view.frameSprite.height;
    }

    /// <summary>
    /// Moves the level label and the stars container under the bottom containers and aligns the
    /// level text left. Reset does not move them back, so this layout stays for the life of the
    /// card.
    /// </summary>
    public void SetQueueMode()
    {
        view.heroNameLabel.color = Color.white;
        view.levelLabel.alignment = NGUIText.Alignment.Left;
        view.levelLabel.gameObject.transform.SetParent(view.downLevelContainer.transform);
        view.levelLabel.gameObject.transform.localPosition = Vector3.zero;
        view.starsContainer.transform.SetParent(view.downStarContainer.transform);
        view.starsContainer.transform.localPosition = Vector3.zero;
    }

    #region 招募专用

    /// <summary>
    /// Shows the container when the player holds at least TalkGoods[1] of the goods whose id is
    /// TalkGoods[0]. It is hidden when the goods are missing or too few.
    /// </summary>
    void SetConversineIcon()
    {
        if (view.conversineContainer != null)
        {
            Goods mgood = PlayerPrefsBridge.Instance.GetGoodsById(hero.TalkGoods[0]);
            if (mgood != null && mgood.Count >= hero.TalkGoods[1])
            {
                view.conversineContainer.SetActive(true);
            }
            else
            {
                view.conversineContainer.SetActive(false);
            }
        }
    }

    #endregion

    #region 主界面专用

    /// <summary>
    /// Returns every widget that SetValue and the recruit and PVE setters change to its default.
    /// Unlike most methods here, it touches the masks and the recruit widgets without null checks.
    /// </summary>
    private void Reset()
    {
        for (int i = 0; i < view.stars.Length; i++)
        {
            view.stars[i].gameObject.SetActive(false);
        }

        view.heroIconMaskBlackSprite.gameObject.SetActive(false);
        view.heroIconMaskGreySprite.gameObject.SetActive(false);
        view.recruitProgressContainer.SetActive(false);
        view.recruitableLabel.gameObject.SetActive(false);

        view.heroTypeIconSprite.gameObject.SetActive(true);
        if (view.levelLabel != null)
        {
            view.levelLabel.gameObject.SetActive(true);
        }
        if (view.starsContainer != null)
        {
            view.starsContainer.gameObject.SetActive(true);
        }

        view.heroIconTexture.color = new Color(1, 1, 1, 1);
        // Hides the unknown sprite. The colour passed here does not matter while it is hidden.
        SetUnkownSprite(false, new Color(0, 1, 1, 1));
        // Also clears mIsChoosing, so a reused card never starts out selected.
        SetChoose(false);
    }

    /// <summary>
    /// Marks the card as selected and shows the black mask with the checked sprite. The sprite name
    /// is reset to the selection image every time, which overwrites any status sprite set by
    /// OnCompoud.
    /// </summary>
    internal void SetChoose(bool choose)
    {
        mIsChoosing = choose;

        if (view.heroIconMaskBlackSprite != null)
        {
            view.heroIconMaskBlackSprite.gameObject.SetActive(choose);
        }
        if (view.heroCheckedSprite != null)
        {
            view.heroCheckedSprite.gameObject.SetActive(choose);
            view.heroCheckedSprite.spriteName = "s-xuanzhong1";
            view.heroCheckedSprite.MakePixelPerfect();
        }
    }

    public void SetHeroBlackSprite(bool isBlack)
    {
        view.heroIconMaskBlackSprite.gameObject.SetActive(isBlack);
    }

    /// <summary>
    /// Replaces only the click handler. The long-press handler from SetValue is kept.
    /// </summary>
    public void SetChooseDelegate(UIEventListener.VoidDelegate onClickedFrame)
    {
        UIEventListener.Get(view.frameSprite.gameObject).onClick = onClickedFrame;
    }

    public void HideLevelLabelAndStars()
    {
        if (view.levelLabel != null)
        {
            view.levelLabel.gameObject.SetActive(false);
        }
        if (view.starsContainer != null)
        {
            view.starsContainer.gameObject.SetActive(false);
        }

        // Raises the frame's draw depth to 4 and shows the unknown sprite in white.
        view.frameSprite.depth = 4;
        SetUnkownSprite(true, Color.white);
    }

    public void HideTypeIconSprite()
    {
        if (view.heroTypeIconSprite != null)
        {
            view.heroTypeIconSprite.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// For a recruited hero, this clears both masks and checks the conversation and upgrade
    /// indicators. For an unrecruited one, it shows fragment progress and picks one of three looks:
    /// ready to recruit, no fragments at all, or partway.
    /// </summary>
    public void ShowRecruitProgress(HeroTrainingUIController.RecruitHero currenthero)
    {
        if (currenthero.IsRecruit == true)
        {
            if (view.heroIconMaskBlackSprite != null)
            {
                view.heroIconMaskBlackSprite.gameObject.SetActive(false);
            }

            if (view.heroIconMaskGreySprite != null)
            {
                view.heroIconMaskGreySprite.gameObject.SetActive(false);
            }
            SetConversineIcon();
            SetCanUpState(currenthero.Current);
        }
        else
        {
            HideLevelLabelAndStars();
            if (view.conversineContainer != null)
            {
                view.conversineContainer.SetActive(false);
            }
            if (view.recruitProgressContainer != null)
            {
                // Fragment ratio. For example, 30 of 50 fragments gives 0.6. The bar value is
                // capped at 1, but the uncapped ratio is kept for the ready check.
                float per = (float)currenthero.SuipainNum / (float)currenthero.Current.FragmentAmount;
                view.progressBarBackground.value = per > 1 ? 1 : per;
                view.recruitProgressLabel.text = currenthero.SuipainNum + "/" + currenthero.Current.FragmentAmount;
                view.heroIconTexture.color = Color.gray;

                bool isEnoughGold = (PlayerPrefsBridge.Instance.Gold >= currenthero.Current.RecruitGold);

                // Both effects are created once and reused. They are hidden here so a card that is
                // no longer ready does not keep its glow.
                if (mEffect1 != null) mEffect1.SetActive(false);
                if (mEffect2 != null) mEffect2.SetActive(false);


                // Ready case: enough fragments and enough gold. It shows the bar effect and the
                // recruit label with its flare.
                if (per >= 1 && isEnoughGold)
                {
                    if(mEffect1 == null)
                    {
                        mEffect1 = GUIBridge.Instance.CreatEffect("Fx_ui_fragment_barstar", Vector3.zero, Quaternion.identity, view.recruitProgressContainer.transform);
                        mEffect1.name = "effect1";
                        mEffect1.transform.localScale = Vector3.one;
                        mEffect1.transform.localPosition = Vector3.zero;
                    }
                    mEffect1.SetActive(true);
                    SetRecruitLabel(false);
                }
                else if (per <= 0 && PlayerPrefsBridge.Instance.GetGoodsById(currenthero.Current.FragmentIdx) == null)
                {
                    // The label is rewritten with 0 instead of the count because this branch
                    // applies only when the fragment goods entry is missing from the player data.
                    view.recruitProgressLabel.text =  0 + "/" + currenthero.Current.FragmentAmount;
                    SetHeroIcon(false);
                    HideConversineSprite();
                    if (view.heroIconMaskGreySprite != null)
                    {
                        view.heroIconMaskGreySprite.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Partway case: some fragments, or not enough gold. The portrait is only
                    // dimmed.
                    if (view.heroIconMaskBlackSprite != null)
                    {
                        view.heroIconMaskBlackSprite.gameObject.SetActive(true);
                    }
                }
            }
            // No null check, unlike the check above. recruitProgressContainer must be assigned.
            view.recruitProgressContainer.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the upgrade-available label when all four hold: the quality is below 4, the player
    /// owns at least UpQualityGoods1[1] of the hero's fragment goods (a missing entry counts as 0),
    /// gold covers UpQualityGold, and the hero is in Normal state.
    /// </summary>
    private void SetCanUpState(Hero hero)
    {
        Goods goods = PlayerPrefsBridge.Instance.GetGoodsById(hero.FragmentIdx);
        int nowNum = goods == null ? 0 : goods.Count;
        int haveNum = hero.UpQualityGoods1[1];
        bool isEnoughGold = (PlayerPrefsBridge.Instance.Gold >= hero.UpQualityGold);

        if ((int)hero.SpriteQuality < 4 && nowNum >= haveNum && isEnoughGold && hero.HeroState == Hero.State.Normal)
        {
            SetRecruitLabel(true);
        }

    }

    /// <summary>
    /// isRecruit selects which localized text (id 920070027 for true, 920300002 for false) appears.
    /// Both cases show the same flare, created once under the label.
    /// </summary>
    private void SetRecruitLabel(bool isRecruit)
    {
        if (view.recruitableLabel != null)
        {
            string hasCanGetTitle = LTLocalization.Get(920300002);
            string hasCanUpTitle = LTLocalization.Get(920070027);
            view.recruitableLabel.text = isRecruit ? hasCanUpTitle : hasCanGetTitle;
            if (mEffect2 == null)
            {
                mEffect2 = GUIBridge.Instance.CreatEffect("Fx_ui_recruit_flare", Vector3.zero, Quaternion.identity, view.recruitableLabel.transform);
                mEffect2.name = "effect2";
                mEffect2.transform.localScale = Vector3.one;
                mEffect2.transform.localPosition = Vector3.zero;
            }
            view.recruitableLabel.gameObject.SetActive(true);
            mEffect2.SetActive(true);
            
        }
    }

    #endregion

    #region PVE专用
    /// <summary>
    /// false tints the portrait almost black at half alpha and shows the unknown sprite. true
    /// restores white and hides the sprite.
    /// </summary>
    public void SetHeroIcon(bool isGet)
    {
        view.heroIconTexture.color = isGet ? Color.white : new Color(0.015f, 0x00, 0x00, 1.0f / 2);
        SetUnkownSprite(!isGet, Color.white);
    }

    public void SetUnkownSprite(bool show, Color color)
    {
        if (view.unkownSprite != null)
        {
            view.unkownSprite.gameObject.SetActive(show);
            view.unkownSprite.color = color;
        }
    }

    /// <summary>
    /// A hero that is not recruited is drawn selected, but the checked sprite name is then blanked,
    /// so only the black mask remains visible. Level, stars, type icon and the long-press detail
    /// are also removed.
    /// </summary>
    public void SetPlayerIcon(HeroTrainingUIController.RecruitHero currenthero)
    {
        SetChoose(!currenthero.IsRecruit);

        if (view.heroCheckedSprite != null)
        {
            view.heroCheckedSprite.spriteName = string.Empty;
        }

        HideLvAndStar();
        view.heroTypeIconSprite.gameObject.SetActive(false);
        SetHeroNameState();

        CannotPress();
    }

    public void SetHeroNameState()
    {
        // Dark grey (0x32 each channel) with no outline, replacing the style set by
        // ResetNameColor.
        view.heroNameLabel.color = new Color(0x32 / 255f, 0x32 / 255f, 0x32 / 255f);
        view.heroNameLabel.effectStyle = UILabel.Effect.None;
    }

    public void HideLvAndStar()
    {
        view.levelLabel.gameObject.SetActive(false);
        for (int i = 0; i < view.stars.Length; i++)
        {
            view.stars[i].gameObject.SetActive(false);
        }
    }

    public void HideConversineSprite()
    {
        if (view.conversineContainer != null)
        {
            view.conversineContainer.SetActive(false);
        }
    }

    public void HideName()
    {
        if (view != null && view.heroNameLabel != null)
            view.heroNameLabel.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Maps a Hero.State value to a status sprite and decides whether the black mask and status
    /// sprite show. Normal and unknown values show nothing. PVE shows the selection sprite because
    /// isActribe keeps its initial true. All other listed states show their own sprite.
    /// </summary>
    private void OnCompoud(int compoudtype)
    {
        busyType = compoudtype;
        bool isCanVotice = true;
        bool isActribe = true;
        string compoudSrpriteName = string.Empty;
        isCanVotice = false;
        switch (compoudtype)
        {
            case (int)Hero.State.Normal:
                compoudSrpriteName = string.Empty;
                isActribe = false;
                isCanVotice = true;
                break;
            case (int)Hero.State.PVE:
                compoudSrpriteName = "s-xuanzhong1";
                isCanVotice = true;
                break;
            case (int)Hero.State.Recruit:
                compoudSrpriteName = "pengrenzhong1";
                isActribe = true;
                break;
            case (int)Hero.State.Research:
                compoudSrpriteName = "yanjiuzhong1";
                break;
            case (int)Hero.State.Potency:
                compoudSrpriteName = "duanzaozhong1";
                break;
            case (int)Hero.State.Training:
                compoudSrpriteName = "shilianzhong1";
                isActribe = true;
                break;
            case (int)Hero.State.Clean:
                compoudSrpriteName = "saodangzhong2";
                isActribe = true;
                break;
            case (int)Hero.State.Escort:
            case (int)Hero.State.SendToEscort:
                compoudSrpriteName = "renwuzhuangtai";
                isActribe = true;
                break;
            case (int)Hero.State.SendToArena:
                compoudSrpriteName = "renwuzhuangtai";
                isActribe = true;
                break;
            default:
                compoudSrpriteName = string.Empty;
                isActribe = false;
                isCanVotice = true;
                break;
        }
        if (view.heroCheckedSprite != null)
        {
            view.heroCheckedSprite.spriteName = compoudSrpriteName;
            view.heroCheckedSprite.gameObject.SetActive(isActribe);
            view.heroCheckedSprite.MakePixelPerfect();
        }
        if (view.heroIconMaskBlackSprite != null)
        {
            view.heroIconMaskBlackSprite.gameObject.SetActive(isActribe);
        }


        // Only Normal, PVE and unknown states stay clickable. Any other state removes the click
        // handler, but only when the card was set up with canClickWhenBusy false.
        if (!isCanVotice && !canClickWhenBusy)
        {
            UIEventListener.Get(view.frameSprite.gameObject).onClick = null;
        }
    }

    /// <summary>
    /// An unlisted profession leaves the sprite name empty, so no type image is drawn.
    /// </summary>
    private void SetTypeIcon(WelbeDex.Classes.DataDesc.Serialize.Hero.Profession type)
    {
        string typeIconname = string.Empty;
        switch (type)
        {
            case WelbeDex.Classes.DataDesc.Serialize.Hero.Profession.DamageDealer:
                typeIconname = "shuchu0";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Hero.Profession.Magic:
                typeIconname = "mogong0";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Hero.Profession.Protector:
                typeIconname = "fangyu0";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Hero.Profession.Protector2:
                typeIconname = "fangyu1";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Hero.Profession.Auxiliary:
                typeIconname = "fuzhu0";
                break;
            case WelbeDex.Classes.DataDesc.Serialize.Hero.Profession.Auxiliary2:
                typeIconname = "fuzhu1";
                break;
        }
        if (view.heroTypeIconSprite != null)
        {
            view.heroTypeIconSprite.spriteName = typeIconname;
        }
    }

    /// <summary>
    /// Rare and Epic get corner sprites and an active corners container. Normal and Excellent get
    /// only a frame name. An unlisted rarity leaves all three names empty.
    /// </summary>
    private void SetFrame(Hero.Rarity heroRarity)
    {
        if (view.frameSprite == null)
            return;

        string quality = string.Empty;
        string rightUp = string.Empty;
        string leftDown = string.Empty;
        bool haveCorner = false;
        switch ((Hero.Rarity)heroRarity)
        {
            case Hero.Rarity.Normal:
                quality = "touxiangkuang-yin";
                haveCorner = false;
                break;
            case Hero.Rarity.Excellent:
                quality = "touxiangkuang-lan";
                haveCorner = false;
                break;
            case Hero.Rarity.Rare:
                quality = "touxiangkuang-jin";
                rightUp = "touxiangkuang-jin2";
                leftDown = "touxiangkuang-jin3";
                haveCorner = true;
                break;
            case Hero.Rarity.Epic:
                quality = "touxiangkuang-zi";
                rightUp = "touxiangkuang-zi2";
                leftDown = "touxiangkuang-zi3";
                haveCorner = true;
                break;
        }

        if (view.frameSprite != null)
        {
            view.frameSprite.spriteName = quality;
        }
        if (view.qualityCornersContainer != null)
        {
            view.qualityCornersContainer.SetActive(haveCorner);
        }

        if (view.rightUpSprite != null)
        {
            view.rightUpSprite.spriteName = rightUp;
            view.rightUpSprite.gameObject.SetActive(true);
        }
        if (view.leftDownSprite != null)
        {
            view.leftDownSprite.spriteName = leftDown;
            view.leftDownSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Turns the card into an empty slot: a plain frame, no text, no masks, no corners, and a
    /// disabled icon texture. SetHeroHP(false, …) also hides the HP bar and shows the left-down
    /// corner sprite.
    /// </summary>
    private void ProcessNullHero()
    {
        if (view.frameSprite != null)
        {
            view.frameSprite.spriteName = "touxiangkuang2";
        }
        if (view.starsContainer != null)
        {
            view.starsContainer.SetActive(false);
        }
        if (view.levelLabel != null)
        {
            view.levelLabel.text = string.Empty;
        }
        if (view.heroNameLabel != null)
        {
            view.heroNameLabel.text = string.Empty;
        }
        if (view.heroTypeIconSprite != null)
        {
            view.heroTypeIconSprite.spriteName = string.Empty;
        }
        if (view.heroIconMaskBlackSprite != null)
        {
            view.heroIconMaskBlackSprite.gameObject.SetActive(false);
        }
        if (view.heroIconMaskGreySprite != null)
        {
            view.heroIconMaskGreySprite.gameObject.SetActive(false);
        }

        view.heroIconTexture.mainTexture = null;
        view.heroIconTexture.enabled = false;

        if (view.centerHintLabel != null)
        {
            view.centerHintLabel.gameObject.SetActive(false);
        }

        if (view.qualityCornersContainer != null)
        {
            view.qualityCornersContainer.SetActive(false);
        }

        SetHeroHP(false, 0, 0);
    }

    /// <summary>
    /// -1 means the card has no hero. Otherwise this is the hero's index in the player's hero list,
    /// looked up by Idx.
    /// </summary>
    public int HeroPos
    {
        get
        {
            if (hero == null)
            {
                return -1;
            }
            return PlayerPrefsBridge.Instance.IndexOfHero(hero.Idx);
        }
    }

    public Texture HeroIcon
    {
        get
        {
            return view.heroIconTexture.mainTexture;
        }
    }



    //是否显示血条，当前hp，相关信息从hero中取得
    public void SetHeroHP(bool isShowHp, int nowHP, int bossMaxHp = 0, bool isShowAddBtn = false, UIEventListener.VoidDelegate addHeroHp = null)
    {
        view.heroHp.gameObject.SetActive(isShowHp);
        view.leftDownSprite.gameObject.SetActive(!isShowHp);

        if (mhero != null && isShowHp)
        {
            float addHp = (float)nowHP / (float)mhero.MaxHp;
            if (bossMaxHp != 0)
            {
                addHp = (float)nowHP / (float)bossMaxHp;
            }
            view.heroHp.barSize = addHp;
            view.heroHpLable.gameObject.SetActive(true);


            if (addHp >= 1f)
            {
                view.heroHp.gameObject.SetActive(false);
                view.leftDownSprite.gameObject.SetActive(true);
            }

            if (nowHP > 0)
            {
                view.heroHpLable.color = Color.yellow;
                // The percentage is rounded to two places and has a floor of 1. For example, 450
                // of 1000 shows 45%. 3 of 1000 rounds to 0 but shows 1%, so a living hero never
                // reads 0%.
                view.heroHpLable.text = Mathf.Max(1, (float)(Math.Round(addHp, 2) * 100)) + "%";
                // Covers ratios that round up to 100, such as 0.996, so the text does not read
                // 100% while the hero is not full.
                if (addHp >= 0.99f && addHp != 1)
                {
                    view.heroHpLable.text = "99%";
                }
                // The mask is left on for a selected card, so the HP display does not hide a
                // selection.
                if(view.heroIconMaskBlackSprite != null && !IsChoosing)
                {
                    view.heroIconMaskBlackSprite.gameObject.SetActive(false);
                }
            }
            else
            {
                view.heroHpLable.color = Color.red;
                view.heroHpLable.text = "0%";

                if (view.heroIconMaskBlackSprite != null)
                {
                    view.heroIconMaskBlackSprite.gameObject.SetActive(true);
                }
            }

            view.addHpBtn.SetActive(isShowAddBtn);
            UIEventListener.Get(view.addHpBtn).onClick = addHeroHp;

            view.lableBg.SetActive(!isShowAddBtn);

            // The percentage label moves to the center when the add button shows and to the bottom
            // otherwise. Its background shows only in the bottom case.
            Transform parent = isShowAddBtn ? view.showCenter.transform : view.showBottom.transform;
            view.heroHpLable.transform.SetParent(parent);
            view.heroHpLable.transform.localPosition = Vector3.zero;

        }
    }

    public UILabel HeroName
    {
        get
        {
            return view.heroNameLabel;
        }
    }

    /// <summary>
    /// Progress-bar effect for the ready-to-recruit state. It is created on first need and only
    /// toggled after that.
    /// </summary>
    private GameObject mEffect1;
    /// <summary>
    /// Flare under the recruitable label, created by SetRecruitLabel on first need.
    /// </summary>
    private GameObject mEffect2;

    /// <summary>
    /// Card whose frame is being held. Set on press and cleared on release or when the detail
    /// window opens.
    /// </summary>
    private UI_Hero_Element_Logic PressHero;
    /// <summary>
    /// Approximate seconds the frame has been held. Update adds to it.
    /// </summary>
    private float mPressTime;
    private UI_FightHeroDetail_Logic mFightHeroLogic;
    /// <summary>
    /// Starts the hold timer on press and cancels it on release. Releasing before Update reaches
    /// the threshold means no detail window opens.
    /// </summary>
    private void _OnShowFriendDetail(GameObject btn, bool press)
    {
        if (press)
        {
            PressHero = NGUITools.FindInParents<UI_Hero_Element_Logic>(btn);
            mPressTime = 0;
        }
        else
        {
            PressHero = null;
        }
    }

    /// <summary>
    /// Callback passed to OpenFightHeroDetailUI. It relies on mFightHeroLogic having been set when
    /// the window opened.
    /// </summary>
    private void HideHeroDetail(GameObject btn)
    {
        mFightHeroLogic.gameObject.SetActive(false);
        mFightHeroLogic.CloseUI();
    }

    void Update()
    {
        // The check runs every fifth frame and adds five frames' worth of deltaTime each time. At
        // 60 fps that is about 0.083 per check, so the window opens after about one second of
        // holding.
        if (Time.frameCount % 5 != 0)
            return;

        if (PressHero != null)
        {
            mPressTime += 5.0f * Time.deltaTime;
            if (mPressTime > 1)
            {
                Hero heroData = PressHero.hero;
                mFightHeroLogic = GUIBridge.Instance.OpenFightHeroDetailUI(heroData, HideHeroDetail);

                PressHero = null;
            }
        }
    }
    /// <summary>
    /// Removes the long-press detail handler. Clicks still work.
    /// </summary>
    public void CannotPress()
    {
        if(view != null)
        {
            UIEventListener.Get(view.frameSprite.gameObject).onPress = null;
        }
    }

}
