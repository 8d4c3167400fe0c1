/*
 * Renders one hero slot in a hero list: the icon, name, level, profession sprite, rarity frame and
 * a row of stars, plus overlays for selection, busy state, unrecruited progress and other flags.
 * Callers use one of several entry points: SetValue for an owned hero, SetQueueValue or
 * SetPlayerIcon for a RecruitHero wrapper, and SetRecruitInfo for a recruit preview. ClearValue
 * empties the slot again. For a non-null hero each entry point stores it in Hero and resets the
 * selection through SetChoose(false), and most also look up its index into mHeroPos. Some pass the
 * hero's state to OnCompoud, which records it in mBusyType and switches the overlay. Icons load
 * asynchronously, so the texture arrives after the call returns.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_Hero_Element : MonoBehaviour {

    public enum DisplayAttribute
    {
        None = 0,
        Physique = 1,
        Power = 2,
        Intelligence = 3,
        Luck = 4,
        Technique = 5,
        Agility = 6,
        AgilityAndTechnique = 7,
    }

    public UITexture mHeroIcon;
    public UISprite mType;
    public UILabel mHeroName;
    public UILabel mApNum;
    public UILabel mLv;
    /// <summary>
    /// Stars are filled from the end of the array backwards, so the last element is the first star
    /// lit.
    /// </summary>
    public Transform[] mStar;
    public Transform mChoose;
    public UISprite mChooseType;
    /// <summary>
    /// Mask sprite that SetQueueValue restyles for the two unrecruited looks that lack enough
    /// fragments.
    /// </summary>
    public UISprite mNotRecruitMask;
    public Transform mNotChoose;
    public UISprite Frame;
    [HideInInspector]
    public Hero Hero;
    public GameObject mCornerIcons;
    public UISprite mRightUp;
    public UISprite mLeftDown;
    /// <summary>
    /// Last state value passed to OnCompoud; it stays 0 until OnCompoud runs.
    /// </summary>
    public int mBusyType = 0;

    /// <summary>
    /// 没有征召的时候使用这个组件
    /// </summary>
    public GameObject   NotRecruit;
    public GameObject   Conversine;
    public GameObject   Unknown;

    public UISprite[]   DisplayAttributeIcon;
    public UILabel[]    DisplayAttributeValue;
    public UIGrid       DisplayAttributeRanker;

    /// <summary>
    /// Slot index from PlayerPrefsBridge.IndexOfHero; -1 when the element starts out and again
    /// after ClearValue.
    /// </summary>
    private int mHeroPos = -1;

    public int HeroPos
    {
        get { return mHeroPos; }
        set { mHeroPos = value; }
    }

    /// <summary>
    /// Fills the slot for an owned hero. When showState is true, the hero's HeroState goes to
    /// OnCompoud, which may show a busy overlay and remove the icon's click handler.
    /// </summary>
    public void SetValue(Hero hero,bool showState = false) 
    {
        // The frame is refreshed before the null check, so a null hero still resets the frame to
        // the empty-slot sprite and hides the corner icons, while everything else is left as it
        // was.
        if (Frame != null)
        {
            SetHeroRankFrame(hero);
        }

        Hero = hero;
        if (hero == null)
        {
            return;
        }

        mHeroPos = PlayerPrefsBridge.Instance.IndexOfHero(hero.Idx);
        // Clears any selection left over from the slot's previous hero.
        SetChoose(false);

        gameObject.name = "hero_" + hero.Idx;
        // The texture arrives in a later callback; a null result leaves whatever texture was
        // already set on the icon.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, tex =>
        {

            if (tex != null)
            {
                mHeroIcon.mainTexture = tex;
            }
        });
        if (mHeroName != null)
        {
            mHeroName.text = hero.Name;
            mHeroName.gameObject.SetActive(true);
        }
        if (mLv != null)
        {
            mLv.gameObject.SetActive(true);
            mLv.text = "Lv." + hero.Level;
        }
        if (mType != null)
        {
            mType.gameObject.SetActive(true);
            // A profession without a case here leaves the sprite from the previous hero.
            switch (hero.Type)
            {
                case Hero.Profession.Counselor://1智
                    mType.spriteName = "shuchu0";
                    break;
                case Hero.Profession.Force://2力
                    mType.spriteName = "mogong0";
                    break;
                case Hero.Profession.Caster://3防御
                    mType.spriteName = "fangyu0";
                    break;
                case Hero.Profession.Ranger://4防御2
                    mType.spriteName = "fangyu1";
                    break;
                case Hero.Profession.Priest://5辅助1
                    mType.spriteName = "fuzhu0";
                    break;
                case Hero.Profession.Chemist://6辅助2
                    mType.spriteName = "fuzhu1";
                    break;
            }
        }
        if (mStar!=null)
        {
            // Example with five stars and SpriteQuality 2: i = 0, 1, 2 light mStar[4], mStar[3]
            // and mStar[2], and i = 3, 4 hide mStar[1] and mStar[0]. Quality 0 lights one star,
            // and a negative value lights none.
            for (var i = 0; i < mStar.Length; i++)
            {
                if (i <= (int)hero.SpriteQuality)
                {
                    if (mStar[mStar.Length - i - 1] != null)
                    {
                        mStar[mStar.Length - i - 1].gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (mStar[mStar.Length - i - 1] != null)
                    {
                        mStar[mStar.Length - i - 1].gameObject.SetActive(false);
                    }
                }
            }
        }

        //只有替换武将界面用到
        if (showState)
        {
            // Reads the Hero field set above, so the state shown belongs to the hero just
            // displayed.
            OnCompoud((int)Hero.HeroState);
        }
    }

    /// <summary>
    /// 刷新武将头像框
    /// </summary>
    /// <param name="hero"></param>
    public void SetHeroRankFrame(Hero hero)
    {
        // Frame is used without a null check here; the callers in this class check it before
        // calling.
        if(hero == null)
        {
            Frame.spriteName = "touxiangkuang2";
            if (mCornerIcons != null)
            {
                mCornerIcons.SetActive(false);
            }
        }
        else
        {
            // Only non-null heroes get the sliced sprite type; the empty-slot branch keeps
            // whatever type Frame already had.
            Frame.type = UIBasicSprite.Type.Sliced;
            // Common and Uncommon hide the corner icons, while Famous and Rare show them and set
            // matching corner sprites, so mRightUp and mLeftDown must be assigned whenever
            // mCornerIcons is. A rarity without a case keeps the previous frame and corners.
            switch (hero.HeroRarity)
            {
                case Hero.Rarity.Common:
                    Frame.spriteName = "touxiangkuang-yin";
                    if (mCornerIcons != null)
                    {
                        mCornerIcons.SetActive(false);
                    }
                    break;
                case Hero.Rarity.Uncommon:
                    Frame.spriteName = "touxiangkuang-lan";
                    if(mCornerIcons != null)
                    {
                        mCornerIcons.SetActive(false);
                    }
                    break;
                case Hero.Rarity.Famous:
                    Frame.spriteName = "touxiangkuang-jin";
                    if (mCornerIcons != null)
                    {
                        mCornerIcons.SetActive(true);
                        mRightUp.spriteName = "touxiangkuang-jin2";
                        mLeftDown.spriteName = "touxiangkuang-jin3";
                    }
                    break;
                case Hero.Rarity.Rare:
                    Frame.spriteName = "touxiangkuang-zi";
                    if (mCornerIcons != null)
                    {
                        mCornerIcons.SetActive(true);
                        mRightUp.spriteName = "touxiangkuang-zi2";
                        mLeftDown.spriteName = "touxiangkuang-zi3";
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Empties the slot: clears Hero, resets mHeroPos to -1, hides the type, level and name, drops
    /// the icon texture and hides every star. Frame, selection and the recruit overlays are not
    /// reset here.
    /// </summary>
    public void ClearValue()
    {
        Hero = null;
        mHeroPos = -1;

        if (mType != null)
        {
            mType.gameObject.SetActive(false);
        }
        if (mLv != null)
        {
            mLv.gameObject.SetActive(false);
        }
        if (mHeroName != null)
        {
            mHeroName.gameObject.SetActive(false);
        }
        if (mHeroIcon != null)
        {
            mHeroIcon.mainTexture = null;
        }
        if (mStar != null)
        {
            for (var i = 0; i < mStar.Length; i++)
            {   
                if (mStar[i] != null)
                {
                    mStar[i].gameObject.SetActive(false);    
                }
            }
        }
    }

    /// <summary>
    /// Shows a RecruitHero with icon and name only; stars, level text, type, NotRecruit and
    /// Conversine are all hidden. mHeroName, NotRecruit, Conversine and every mStar entry must be
    /// assigned, because they are used without null checks.
    /// </summary>
    public void SetPlayerIcon(HeroTrainingUIController.RecruitHero currenthero)
    {
        SetChoose(false);
        mHeroPos = PlayerPrefsBridge.Instance.IndexOfHero(currenthero.Current.Idx);
        Hero = currenthero.Current;
        //ICON
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, Hero.Icon, tex =>
        {

            if (tex != null)
            {
                mHeroIcon.mainTexture = tex;
            }
        });
        //NAME
        mHeroName.text = Hero.Name;
        // Only unrecruited heroes change the tint, so a recruited hero keeps whatever color the
        // icon already had.
        if (!currenthero.IsRecruit)
        {
            mHeroIcon.color = Color.gray;
        }
        NotRecruit.SetActive(false);


        Conversine.SetActive(false);
        //星
        for (int i = 0; i < mStar.Length; i++)
            mStar[i].gameObject.SetActive(false);

        if (mLv != null)
        {
            mLv.text = string.Empty;
        }

        if (mType != null)
            mType.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the slot from a RecruitHero. Recruited heroes get level, stars and, unless isbattle is
    /// true, the busy overlay from OnCompoud. Unrecruited heroes get a fragment progress bar in
    /// NotRecruit, shown in one of three looks depending on how many fragments are held.
    /// </summary>
    public void SetQueueValue(HeroTrainingUIController.RecruitHero currenthero,bool isbattle = false,bool setStar = true)
    {
        if (Frame != null)
        {
            SetHeroRankFrame(currenthero.Current);
        }

        SetChoose(false);
        mHeroPos = PlayerPrefsBridge.Instance.IndexOfHero(currenthero.Current.Idx);
        Hero = currenthero.Current;
        var tmphero = currenthero.Current;
        gameObject.name = "hero_" + tmphero.Idx;
        //ICON
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, tmphero.Icon, tex =>
        {

            if (tex != null)
            {
                mHeroIcon.mainTexture = tex;
            }
        });

        // The tint is reset to white first, so a tint left by an earlier call is cleared before
        // the recruit branches decide the final color.
        mHeroIcon.color = Color.white;
        //NAME
        mHeroName.text = tmphero.Name;
        if (mLv != null)
        {
            mLv.text = "Lv." + tmphero.Level;
        }
        //解惑
        if (Unknown != null)
            Unknown.SetActive(false);
        //契合
        if (Conversine != null)
        {
            //契合信物
            int goodid = tmphero.TalkGoods[0];
            Goods conversGoods = PlayerPrefsBridge.Instance.GetGoodsById(goodid);
            //是否拥有契合信物
            int HeirloomId = 130130011;
            Heirloom heirloom = PlayerPrefsBridge.Instance.GetHeirloomById(HeirloomId);

            // Conversine is shown only when all of these hold: goods with id TalkGoods[0] exist,
            // their Count reaches TalkGoods[1], the heirloom with the fixed id is held, and the
            // hero is recruited. Example: TalkGoods holding a required count of 3 with a Count of
            // 2 hides it.
            if (conversGoods != null && heirloom != null)
            {
                if (conversGoods.Count >= tmphero.TalkGoods[1] && currenthero.IsRecruit)
                {
                    Conversine.SetActive(true);
                }
                else
                {
                    Conversine.SetActive(false);
                }
            }
            else
            {
                Conversine.SetActive(false);
            }
        }
        if (mType != null)
        {
            switch (tmphero.Type)
            {
                case Hero.Profession.Counselor:
                    mType.spriteName = "shuchu0";
                    break;
                case Hero.Profession.Force:
                    mType.spriteName = "mogong0";
                    break;
                case Hero.Profession.Caster:
                    mType.spriteName = "fangyu0";
                    break;
                case Hero.Profession.Ranger:
                    mType.spriteName = "fangyu1";
                    break;
                case Hero.Profession.Priest:
                    mType.spriteName = "fuzhu0";
                    break;
                case Hero.Profession.Chemist:
                    mType.spriteName = "fuzhu1";
                    break;
            }
        }

        if (currenthero.IsRecruit)
        {
            if (mLv != null)
            {
                mLv.gameObject.SetActive(true);
            }
            // The first star's parent is switched as the container for the whole row, so mStar
            // needs at least one element here.
            mStar[0].parent.gameObject.SetActive(true);
            mHeroIcon.color = Color.white;
            if (NotRecruit != null)
            {
                NotRecruit.SetActive(false);
            }
            // Same back-to-front lighting as in SetValue, but here the entries are not
            // null-checked.
            if (mStar.Length > 0)
            {
                for (var i = 0; i < mStar.Length; i++)
                {
                    if (i <= (int)tmphero.SpriteQuality)
                    {
                        mStar[mStar.Length - i - 1].gameObject.SetActive(true);
                    }
                    else
                    {
                        mStar[mStar.Length - i - 1].gameObject.SetActive(false);
                    }
                }
            }
            //英雄忙碌中
            if (!isbattle)
            {
                // Skipped when isbattle is true, so the busy overlay and the click removal in
                // OnCompoud do not apply there.
                OnCompoud((int)Hero.HeroState);
            }
        }
        else
        {
            if (mLv != null)
            {
                mLv.gameObject.SetActive(false);
            }
            mStar[0].parent.gameObject.SetActive(false);
            if (NotRecruit != null)
            {
                // Float division keeps the fraction: 15 of 30 fragments gives 0.5, where integer
                // division would give 0. The bar value is capped at 1, while the label still shows
                // the raw count, such as 40/30.
                var percent = (float)currenthero.SuipainNum / (float)currenthero.Current.FragmentAmount;
                NotRecruit.GetComponent<UIProgressBar>().value = percent > 1 ? 1 : percent;
                NotRecruit.transform.Find("percent").GetComponent<UILabel>().text = currenthero.SuipainNum + "/" + currenthero.Current.FragmentAmount;
                mHeroIcon.color = Color.gray;
                var Title = NotRecruit.transform.Find("title");
                // Three looks are possible. A percent of 1 or above plays the ready effects. Zero
                // percent with no fragment goods in the inventory shows the dark unknown look.
                // Anything else, including zero percent while the goods entry exists, shows the
                // plain black mask.
                if (percent >= 1)
                {
                    // Effects are reused by name so repeated refreshes don't stack copies. effect1
                    // is found and reused, or created and then named below.
                    GameObject effect = null;
                    if (NotRecruit.transform.Find("effect1") != null)
                    {
                        effect = NotRecruit.transform.Find("effect1").gameObject;
                    }
                    else
                    {
                        effect = GUIBridge.Instance.CreatEffect("Fx_ui_fragment_barstar", Vector3.zero, Quaternion.identity, NotRecruit.transform);
                    }
                    if (effect != null)
                    {
                        effect.name = "effect1";
                        effect.transform.localScale = Vector3.one;
                        effect.transform.localPosition = Vector3.zero;
                        
                        effect.SetActive(true);
                    }
                    if (NotRecruit.transform.Find("recruit"))
                    {
                        var recruit = NotRecruit.transform.Find("recruit");
                        GameObject effecti = null;
                        // effect2 follows the same find-or-create reuse under the recruit child;
                        // the recruit child is shown only when an effect object is available.
                        if (recruit.Find("effect2"))
                        {
                            effecti = recruit.Find("effect2").gameObject;
                        }
                        else
                        {
                            effecti = GUIBridge.Instance.CreatEffect("Fx_ui_recruit_flare", Vector3.zero, Quaternion.identity, recruit);
                        }
                        if (effecti != null)
                        {
                            recruit.gameObject.SetActive(true);
                            effecti.name = "effect2";
                            effecti.transform.localScale = Vector3.one;
                            effecti.transform.localPosition = Vector3.zero;
                            effecti.SetActive(true);
                        }
                    }
                }
                //未激活状态，虽然有碎片
                else if (percent <= 0 && PlayerPrefsBridge.Instance.GetGoodsById(currenthero.Current.FragmentIdx) == null)
                {
                    // A dark, half-transparent tint marks a hero with no fragments at all. The
                    // label is then forced to 0 over the total, and the level text and Conversine
                    // are cleared.
                    mHeroIcon.color = new Color(0.015f, 0.0f, 0.0f, 0.5f);
                    if(Unknown != null)
                    {
                        Unknown.SetActive(true);
                        if (Unknown.transform.childCount > 0)
                        {
                            // Only the first child of Unknown is hidden; its other children stay
                            // as they are.
                            Unknown.transform.GetChild(0).gameObject.SetActive(false);
                        }
                    }
                    if (NotRecruit != null)
                    {
                        NotRecruit.transform.Find("percent").GetComponent<UILabel>().text = 0 + "/" + currenthero.Current.FragmentAmount;
                    }
                    if (mLv != null)
                    {
                        mLv.text = string.Empty;
                    }
                    if (Conversine != null)
                    {
                        Conversine.SetActive(false);
                    }
                    if (mNotRecruitMask != null)
                    {
                        mNotRecruitMask.spriteName = "touxiangkuang-hui";
                        mNotRecruitMask.GetComponent<UISprite>().height = 85;
                        mNotRecruitMask.GetComponent<UISprite>().width = 121;
                        mNotRecruitMask.color = new Color(1, 1, 1, 1);
                    }
                    // Effects left over from an earlier ready state are hidden so they do not play
                    // on a hero that is no longer complete.
                    if (NotRecruit.transform.Find("effect1"))
                    {
                        NotRecruit.transform.Find("effect1").gameObject.SetActive(false);
                    }
                    if (NotRecruit.transform.Find("recruit"))
                    {
                        NotRecruit.transform.Find("recruit").gameObject.SetActive(false);
                    }
                    if (NotRecruit.transform.Find("recruit/effect2"))
                    {
                        NotRecruit.transform.Find("recruit/effect2").gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Partial progress: the mask switches to the black sprite at reduced alpha,
                    // and any leftover ready effects are hidden.
                    if (mNotRecruitMask != null)
                    {
                        mNotRecruitMask.spriteName = "blackMask";
                        mNotRecruitMask.GetComponent<UISprite>().height = 85;
                        mNotRecruitMask.GetComponent<UISprite>().width = 121;
                        mNotRecruitMask.color = new Color(1, 1, 1, 0.705882370f);
                    }
                    if (NotRecruit.transform.Find("effect1"))
                    {
                        NotRecruit.transform.Find("effect1").gameObject.SetActive(false);
                    }
                    if (NotRecruit.transform.Find("recruit"))
                    {
                        NotRecruit.transform.Find("recruit").gameObject.SetActive(false);
                    }
                    if (NotRecruit.transform.Find("recruit/effect2"))
                    {
                        NotRecruit.transform.Find("recruit/effect2").gameObject.SetActive(false);
                    }
                }
            }
            // NotRecruit is made visible at the end for every unrecruited hero, whichever of the
            // three looks was chosen.
            NotRecruit.SetActive(true);
        }
    }

    /// <summary>
    /// Preview for recruiting. Unrecruited heroes show a localized placeholder name instead of the
    /// real one, the Unknown overlay, a near-black half-transparent icon, and a NotRecruit panel
    /// with its title and the level hidden. NotRecruit and mHeroName are used without null checks,
    /// and mHeroPos is not updated here.
    /// </summary>
    public void SetRecruitInfo(Hero hero,bool isRecruited)
    {
        SetChoose(false);
        Hero = hero;
        gameObject.name = "hero_" + hero.Idx;
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, tex =>
        {

            if (tex != null)
            {
                mHeroIcon.mainTexture = tex;
            }
        });
        mHeroIcon.color = Color.white;
        mHeroName.text = isRecruited ? hero.Name : LTLocalization.Get(920300001);
        if (Unknown != null)
            Unknown.SetActive(!isRecruited);
        if (Conversine != null)
            Conversine.SetActive(false);
        if (mType != null)
        {
            switch (hero.Type)
            {
                case Hero.Profession.Counselor:
                    mType.spriteName = "shuchu0";
                    break;
                case Hero.Profession.Force:
                    mType.spriteName = "mogong0";
                    break;
                case Hero.Profession.Caster:
                    mType.spriteName = "fangyu0";
                    break;
                case Hero.Profession.Ranger:
                    mType.spriteName = "fangyu1";
                    break;
                case Hero.Profession.Priest:
                    mType.spriteName = "fuzhu0";
                    break;
                case Hero.Profession.Chemist:
                    mType.spriteName = "fuzhu1";
                    break;
            }
        }
        if (!isRecruited)
        {
            mHeroIcon.color = new Color(0.0156862754f, 0.0156862754f, 0.0156862754f, 0.5f);
            if (NotRecruit.transform.Find("title"))
                NotRecruit.transform.Find("title").gameObject.SetActive(false);
            if (mLv != null)
            {
                mLv.gameObject.SetActive(false);
            }
            NotRecruit.SetActive(true);
        }
        else
        {
            mHeroIcon.color = Color.white;
            NotRecruit.SetActive(false);
        }
    }
    /// <summary>
    /// Toggles between the mChoose and mNotChoose objects. The choose sprite is assigned only when
    /// its current name differs.
    /// </summary>
    public void SetChoose(bool IsChoosed)
    {
        if (IsChoosed)
        {
            if (mChoose != null)
            {
                mChoose.gameObject.SetActive(true);
                if (mChooseType != null)
                {
                    if (mChooseType.spriteName != "s-xuanzhong1") mChooseType.spriteName = "s-xuanzhong1";
                }
            }
            if (mNotChoose != null)
            {
                mNotChoose.gameObject.SetActive(false);
            }
        }
        else
        {
            if (mChoose != null)
            {
                mChoose.gameObject.SetActive(false);
            }
            if (mNotChoose != null)
            {
                mNotChoose.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Maps a state value to the overlay on mChoose. The values 0, 1 and any unlisted value hide
    /// the overlay and count as normal, while 2 to 9 show a state sprite and count as busy. A
    /// non-normal result removes the icon's click handler, and nothing in this method restores it.
    /// </summary>
    public void OnCompoud(int compoudtype)
    {  
        mBusyType = compoudtype;
        bool isNormal = true;
        // With no mChoose assigned, isNormal stays true, so only mBusyType is recorded.
        if (mChoose != null)
        {
            isNormal = false;
            mChoose.gameObject.SetActive(true);
            //複合前透明底圖       
            if (mChooseType != null)
            {
                switch (compoudtype)
                {
                    case 0:
                    case 1:
                        mChooseType.spriteName =  "s-xuanzhong1";
                        mChoose.gameObject.SetActive(false);
                        isNormal = true;
                        break;
                    case 2:
                        mChooseType.spriteName = "pengrenzhong1";
                        break;
                    case 3:
                        mChooseType.spriteName = "yanjiuzhong1";
                        break;
                    case 4:
                        mChooseType.spriteName = "duanzaozhong1";
                        break;
                    case 5:
                        mChooseType.spriteName = "shilianzhong1";
                        break;
                    case 6:
                        mChooseType.spriteName = "saodangzhong2";
                        break;
                    case 7:
                    case 8:
                        mChooseType.spriteName = "renwuzhuangtai"; 
                        break;
                    case 9:
                        mChooseType.spriteName = "renwuzhuangtai"; 
                        break;
                    default:
                        mChooseType.spriteName = "s-xuanzhong1";
                        mChoose.gameObject.SetActive(false);
                        isNormal = true;
                        break;
                }
                // Resizes the widget to the chosen sprite's native pixel size.
                mChooseType.MakePixelPerfect();
            }
            else if (compoudtype > 2 && compoudtype != 999)
            {
                // Without mChooseType there is no sprite to show. States above 2 other than 999
                // hide mChoose again, while values up to 2 and 999 leave it shown. Either way
                // isNormal is already false, so the click handler is removed.
                mChoose.gameObject.SetActive(false);
            }
        }

        if (!isNormal)
        {
            UIEventListener.Get(mHeroIcon.gameObject).onClick = null;
        }
    }

    /// <summary>
    /// Hides the name and asks the grid to lay out its children again; a null hero leaves the
    /// element unchanged.
    /// </summary>
    public void ShowHeroAttribute(Hero hero,int attriCount,int attributeValue1,int attributeValue2 = 0)
    {
        if(hero == null)
        {
            return;
        }
        if(mHeroName != null)
        {
            mHeroName.gameObject.SetActive(false);
        }
        if(DisplayAttributeRanker != null)
        {
            DisplayAttributeRanker.Reposition();
        }
    }

    public void SetDepth(int bottomDepth)
    {
    }
}
