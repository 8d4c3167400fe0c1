/*
 * Fills the in-fight hero detail panel from a TSprite: stat values, level, story and quote text,
 * name tag, fight point, quality stars, up to three skill cards and the passive skill slots.
 * Skills come from a hero copy fetched with an id derived from the target's Idx, and that copy's
 * profession also decides which stat labels ChangeColor highlights. Skill cards and passive slots
 * share one click handler that toggles a lazily created tips window. The 3D model is loaded
 * separately by RefeshHeroModel, turned by dragging, and destroyed by CloseHeroModel, which
 * CloseUI runs before closing the tips window and the base view.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Fetchers;
using WelbeDex.Classes.Utils;
using System.Collections.Generic;
using UnityEngine;

public class UI_FightHeroDetail_Logic : BaseUIView
{
    /// <summary>
    /// Looked up lazily by both OpenUI and RefeshHeroModel, so either can run first.
    /// </summary>
    private UI_FightHeroDetail_View mView;

    /// <summary>
    /// Created on the first skill click, reused afterwards, and closed and cleared in CloseUI.
    /// </summary>
    private UI_GameTips_Logic mSkillTips;
    private UI_HeroNameTag_Element mHeroNameTagElement;
    private UI_HeroFightPoint_Element mHeroFightPointElement;
    /// <summary>
    /// One card per mView.SkillCard slot, built once on the first OpenUI; index 0 holds Active1, 1
    /// the Unique skill and 2 Active2.
    /// </summary>
    private List<UI_SkillCard_Logic> mSkillCard;
    /// <summary>
    /// The hero copy found through the derived id; ChangeColor reads its profession.
    /// </summary>
    private Hero mHero;
    private GameObject mHeroModel;
    private GameObject mHeroModelEffect;
    /// <summary>
    /// color1 and color2 are text and outline colours for highlighted stats; color3 is the outline
    /// for the rest.
    /// </summary>
    private Color color1 = new Color(168f/255f,1,84f/255f);
    private Color color2 = new Color(75f / 255f, 119f / 255f, 23f / 255f);
    private Color color3 = new Color(71 / 255f,43 / 255f, 9 / 255f);

    public void OpenUI(TSprite target, UIEventListener.VoidDelegate quitDelegate)
    {
        base.OpenUI();

        if (mView == null)
        {
            mView = base.gameObject.GetComponent<UI_FightHeroDetail_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_FightHeroDetail_View>()失败");
                return;
            }
        }

        // Replaced on every open and cleared again in CloseUI.
        UIEventListener.Get(mView.quit).onClick = quitDelegate;

        mView.heroValue[0].text = target.PhysicalAtk + "";
        mView.heroValue[1].text = target.MagicAtk + "";
        // Defence values are fractions shown as percentages: 0.35 becomes 35%.
        mView.heroValue[2].text = (target.PhysicalDef * 1000f / 10f) + "%";
        mView.heroValue[3].text = (target.MagicDef * 1000f / 10f) + "%";
        mView.heroValue[4].text = target.Hp + "";

        mView.Lv.text = LTLocalization.Get(920410002, target.Level);
        mView.HeroDesc.text = target.BackInfo;
        mView.HeroTalk.text = target.Describe;

        // Clears stars from an earlier open while keeping the first child of the star container;
        // the copies made below are added there as later siblings.
        for (int i = 1; i < mView.Star.transform.parent.childCount; i++)
        {
            Destroy(mView.Star.transform.parent.GetChild(i).gameObject);
        }

        // The name tag is created once with its description label hidden; it is filled from the
        // target's own Idx, not the derived id.
        if (mHeroNameTagElement == null)
        {
            UI_HeroNameTag_Element element = GUIBridge.Instance.CreateHeroNameTagElement(this.mView.HeroNameTagElementContainer.transform);
            
            mHeroNameTagElement = element;
            this.mHeroNameTagElement.heroDescriptionLabel.gameObject.SetActive(false);
        }
        mHeroNameTagElement.SetNameTag(Hero.HeroFetcher.GetHeroCopy(target.Idx));

        if (mHeroFightPointElement == null)
        {
            UI_HeroFightPoint_Element element = GUIBridge.Instance.CreateHeroFightPointElement(this.mView.HeroFightPointElementContainer.transform);
            mHeroFightPointElement = element;
        }
        mHeroFightPointElement.SetFightPoint(target.OrignFightPoint);

        // Quality q gives q + 1 stars fanned out from the centre and shrinking outward. (j + 1) /
        // 2 is integer division: j = 0 is at x 0 with scale 1, j = 1 at x +55 with scale 0.8, j =
        // 2 at x -55 with scale 0.8, and j = 3 at x +110 with scale 0.6.
        for (var j = 0; j < ((int)target.Quality) + 1; j++)
        {
            var go = GameObject.Instantiate(mView.Star) as GameObject;
            go.transform.SetParent(mView.Star.transform.parent);
            go.transform.localScale = Vector3.one * (1 - Mathf.RoundToInt((j + 1) / 2) * 0.2f);
            go.transform.localPosition = Vector3.left * 55f * (j % 2 == 0 ? 1 : -1) * Mathf.RoundToInt((j + 1) / 2);
            go.name = j + "";
            go.SetActive(true);
        }
        // Only the template is hidden; the copies were activated above.
        mView.Star.SetActive(false);


        // Keeps the tens and higher digits of Idx and sets the units digit to 5: Idx 1023 gives
        // 1025.
        var id = target.Idx / 10 * 10 + 5;
        var hero = Hero.HeroFetcher.GetHeroCopy(id);
        mHero = hero;

        ChangeColor();

        Skill unique = null;
        var uId = 0;
        Skill active1 = null;
        var aId1 = 0;
        Skill active2 = null;
        var aId2 = 0;
        var Passive = new List<Skill>();

        // Active1 keeps the first match, while Unique and Active2 keep the last. Passive, Die and
        // Enter skills all go into the passive list in order, and null entries are skipped.
        for (int i = 0; i < hero.SkillList.Length; i++)
        {
            if (hero.SkillList[i] == null)
                continue;

            if (hero.SkillList[i].Type == Skill.SkillType.Active1 && active1 == null)
            {
                active1 = hero.SkillList[i];
                aId1 = i;
            }

            if (hero.SkillList[i].Type == Skill.SkillType.Unique)
            {
                unique = hero.SkillList[i];
                uId = i;
            }

            if (hero.SkillList[i].Type == Skill.SkillType.Active2)
            {
                active2 = hero.SkillList[i];
                aId2 = i;
            }

            if (hero.SkillList[i].Type == Skill.SkillType.Passive ||
                hero.SkillList[i].Type == Skill.SkillType.Die ||
                hero.SkillList[i].Type == Skill.SkillType.Enter)
            {
                Passive.Add(hero.SkillList[i]);
            }
        }

        if (mSkillCard == null)
        {
            mSkillCard = new List<UI_SkillCard_Logic>();
            // A single card is opened as a template, cloned into each slot and then hidden, so
            // only the clones show.
            GameObject card = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SkillCard, mView.SkillCard[0].parent);
            if (card != null)
            {
                for (int i = 0; i < mView.SkillCard.Length; i++)
                {
                    GameObject go = GameObject.Instantiate(card) as GameObject;
                    go.transform.SetParent(mView.SkillCard[i]);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    // The click handler parses the clicked object's name as a skill id, so each
                    // card is later renamed to its skill's Idx.
                    UIEventListener.Get(go).onClick = _OnClickSkillInfoDelegate;
                    // The argument 2 is passed through to GameUtils.NormalizeChildrenDepth for
                    // each clone.
                    GameUtils.NormalizeChildrenDepth(go.transform, 2);
                    mSkillCard.Add(go.AddComponent<UI_SkillCard_Logic>());
                }
                card.SetActive(false);
            }
        }

        // A missing Active1 hides its card; a later hero that has one shows it again.
        if (active1 != null)
        {
            mSkillCard[0].gameObject.SetActive(true);
            if (mView.SkillUnlock != null)
            {
                mView.SkillUnlock.SetActive(true);
            }
            mSkillCard[0].gameObject.name = active1.Idx.ToString();
            mSkillCard[0].SetValue(active1, UI_SkillCard_Logic.CardState.Free, target.Icon);
        }
        else
        {
            mSkillCard[0].gameObject.SetActive(false);
            if (mView.SkillUnlock != null)
            {
                mView.SkillUnlock.SetActive(false);
            }
        }

        if (unique != null)   //勇士的大招
        {
            // The Unique skill unlocks at SkillCardPoolLimit[1][0]; with a limit of 20, a level 15
            // target gets NeedLevel, the lock node and the lock tip, while a level 20 target gets
            // Free and the unlock node.
            var vl = mHero.SkillCardPoolLimit[1][0];
            var vs = target.Level < vl;
            var skillState = (vs == true ? UI_SkillCard_Logic.CardState.NeedLevel : UI_SkillCard_Logic.CardState.Free);

            mSkillCard[1].gameObject.SetActive(true);
            mSkillCard[1].gameObject.name = unique.Idx.ToString();
            mSkillCard[1].SetValue(unique, skillState, target.Icon);

            mView.UniqueSkillLock.SetActive(vs);
            mView.UniqueSkillUnlock.SetActive(!vs);

            if (vs)
            {
                mView.UniqueSkillLockTips.text = LTLocalization.Get(920410015);
            }
        }
        else
        {
            mSkillCard[1].gameObject.SetActive(false);
            mView.UniqueSkillLock.SetActive(false);
            mView.UniqueSkillUnlock.SetActive(false);
        }

        if (active2 != null)   //超级技
        {
            // Same gating as the Unique skill, using SkillCardPoolLimit[2][0].
            var vl = mHero.SkillCardPoolLimit[2][0];
            var vs = target.Level < vl;

            mView.SuperSkillLock.SetActive(vs);
            mView.SuperSkillUnlock.SetActive(!vs);

            var skillState = (vs == true ? UI_SkillCard_Logic.CardState.NeedLevel : UI_SkillCard_Logic.CardState.Free);

            mSkillCard[2].gameObject.SetActive(true);
            mSkillCard[2].gameObject.name = active2.Idx.ToString();
            mSkillCard[2].SetValue(active2, skillState, target.Icon);

            mView.SuperSkillLock.SetActive(vs);
            mView.SuperSkillUnlock.SetActive(!vs);

            if (vs)
            {
                mView.SuperSkillLockTips.text = LTLocalization.Get(920410015);
            }
        }
        else
        {
            mSkillCard[2].gameObject.SetActive(false);
            mView.SuperSkillLock.SetActive(false);
            mView.SuperSkillUnlock.SetActive(false);
        }

        UI_PassiveElement_Logic passiveScript = null;
        // Passives fill slots in list order; extra passives beyond the slot count are not shown. A
        // slot's UI_PassiveElement_Logic is added on first use and reused later.
        for (int i = 0; i < Passive.Count; i++)
        {
            if (i < mView.passiveSkills.Length)
            {
                passiveScript = mView.passiveSkills[i].GetComponent<UI_PassiveElement_Logic>();

                if (passiveScript == null)
                {
                    passiveScript = mView.passiveSkills[i].gameObject.AddComponent<UI_PassiveElement_Logic>();
                }

                passiveScript.gameObject.SetActive(true);
                passiveScript.SetValue(target.Quality, Passive[i]);
                passiveScript.SetDelegate(_OnClickSkillInfoDelegate);
            }
        }

        // Hides the slots left over from an earlier hero with more passives; with 2 passives and 4
        // slots, slots 2 and 3 are hidden.
        if (Passive.Count < mView.passiveSkills.Length)
        {
            for (int i = 0; i < mView.passiveSkills.Length; i++)
            {
                if (i >= Passive.Count)
                {
                    mView.passiveSkills[i].gameObject.SetActive(false);
                }
            }
        }

        hero = null;
    }

    /// <summary>
    /// Destroys the model and effect first, then detaches the quit handler and closes the tips
    /// window before the base view closes.
    /// </summary>
    public void CloseUI()
    {
        CloseHeroModel();
        if (mView.quit != null)
        {
            UIEventListener.Get(mView.quit).onClick = null;
        }
        if (mSkillTips != null)
        {
            mSkillTips.ClosedUI(0);
            mSkillTips = null;
        }

        base.ClosedUI(1);
    }



    /// <summary>
    /// Toggles the tips window: a click while it is visible only hides it.
    /// </summary>
    public void _OnClickSkillInfoDelegate(GameObject obj)
    {
        if (mSkillTips != null && mSkillTips.gameObject.activeInHierarchy)
        {
            mSkillTips.gameObject.SetActive(false);
            return;
        }

        // The object's name must be a skill id; int.Parse throws on anything else.
        int ID = int.Parse(obj.name);
        var skill = Skill.SkillFetcher.GetSkillCopy(ID);

        if (mSkillTips == null)
        {
            // The tips window is opened under the UI root once and then kept for later clicks.
            GameObject go = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GameTips, GUIBridge.UI_Root);
            if (go != null)
            {
                mSkillTips = go.AddComponent<UI_GameTips_Logic>();
                mSkillTips.OpenUI();
                mSkillTips.SetBlackMask(true);
            }
        }

        mSkillTips.ShowSkillTips(obj, skill, _OnClickBgDelegate);

        // Passive, Die and Enter tips use the other background layout and sit 330 units lower;
        // other skills move down by 40.
        if (skill.Type == Skill.SkillType.Die || skill.Type == Skill.SkillType.Passive || skill.Type == Skill.SkillType.Enter)
        {
            mSkillTips.SetBgVector(true);
            mSkillTips.SkillObjTransform = mSkillTips.SkillObjTransform + Vector3.down * 330f;
        }
        else
        {
            mSkillTips.SetBgVector(false);
            mSkillTips.SkillObjTransform = mSkillTips.SkillObjTransform + Vector3.down * 40f;
        }

        mView.BG.SetActive(true);
        mSkillTips.gameObject.SetActive(true);

    }

    /// <summary>
    /// Bound as the tips background callback; it only hides the tips window.
    /// </summary>
    public void _OnClickBgDelegate(GameObject obj)
    {
        mSkillTips.gameObject.SetActive(false);
    }


    #region 勇士3D模型

    /// <summary>
    /// Each call loads a new model and effect under the view; the references kept are the ones
    /// CloseHeroModel destroys.
    /// </summary>
    public void RefeshHeroModel(Hero mHero)
    {
        if(null == mHero)
        {
            return;
        }

        if (mView == null)
        {
            mView = base.gameObject.GetComponent<UI_FightHeroDetail_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_FightHeroDetail_View>()失败");
                return;
            }
        }

        // Moves the name tag to a fixed spot used while the model is shown.
        mView.HeroNameTagElementContainer.transform.localPosition = new Vector3(160,475,0);
        Vector3 pos = Vector3.zero;
        // Loads the model at the parent's origin; a failure is logged with the resource name and
        // stops before the camera, effect and drag setup.
        mHeroModel = GameUtils.LoadHero(mHero, mView.HeroParent.transform, pos,10);
        if (mHeroModel == null)
        {
            LogListener.LogError("勇士: " + mHero.ResName + "  资源有错！");
            return;
        }

        var camera = mView.HeroParent.GetComponentInChildren<Camera>();
        if (camera != null)
        {
            // Tilts the model's camera to a fixed viewing angle.
            camera.transform.localEulerAngles = new Vector3(18.5f, 6f, 0);
        }
        mHeroModelEffect = GUIBridge.Instance.CreatEffect("Fx_ui_hero_mc");
        if (mHeroModelEffect != null)
        {
            mHeroModelEffect.transform.parent = mView.ModParent.transform;
            mHeroModelEffect.transform.localScale = Vector3.one;
            mHeroModelEffect.transform.localPosition = new Vector3(-120, -90, 0);
            mHeroModelEffect.transform.localEulerAngles = Vector3.zero;
        }

        // Dragging the rotate button turns the model around its Y axis.
        UIEventListener.Get(mView.RotateHeroBtn).onDrag = _OnDragHeroToRotateDelegate;
        mView.ModParent.SetActive(true);
    }

    /// <summary>
    /// Either object may be missing; each is destroyed only if present.
    /// </summary>
    public void CloseHeroModel()
    {
        if (null != mHeroModel)
        {
            Destroy(mHeroModel);
        }
        
        if (null != mHeroModelEffect)
        {
            Destroy(mHeroModelEffect);
        } 
        

    }

    private void _OnDragHeroToRotateDelegate(GameObject btn,Vector2 drag)
    {
        if (null == mHeroModel)
        {
            return;
        }

        // One degree per drag unit: a 30-unit drag to the right lowers the Y angle by 30 degrees.
        float fRotateSpeed = 1f;

        mHeroModel.transform.localEulerAngles-= Vector3.up * drag.x * fRotateSpeed;
    }

    #endregion

    /// <summary>
    /// Returns null without a model; the search includes inactive children.
    /// </summary>
    public TSprite GetHeroTSprit()
    {
        if (mHeroModel == null)
        {
            return null;
        }

        var ret = mHeroModel.GetComponentInChildren<TSprite>(true);

        return ret;
    }


    /// <summary>
    /// Runs only over indexes valid in both heroValue and heroValueState; positions from
    /// GetHeroValuePos get the highlight colours and all others are reset.
    /// </summary>
    private void ChangeColor()
    {
        if (mHero == null)
        {
            return;
        }

        var index = GetHeroValuePos(mHero);

        for (int i = 0; i < mView.heroValue.Length; i++)
        {
            if (i < mView.heroValueState.Length)
            {
                if (i == index[0] || i == index[1])
                {
                    mView.heroValue[i].color = color1;
                    mView.heroValue[i].effectColor = color2;
                    mView.heroValueState[i].color = color1;
                    mView.heroValueState[i].effectColor = color2;
                }
                else
                {
                    mView.heroValue[i].color = Color.white;
                    mView.heroValue[i].effectColor = color3;
                    mView.heroValueState[i].color = Color.white;
                    mView.heroValueState[i].effectColor = color3;
                }
            }
        }

    }


    /// <summary>
    /// Returns two heroValue positions to highlight: 0 physical attack, 1 magic attack, 2 physical
    /// defence, 3 magic defence, 4 HP. A -1 matches no label, so Striker highlights only position
    /// 0, and GodPhysicalDefense highlights 2 and 4.
    /// </summary>
    private List<int> GetHeroValuePos(Hero hero)
    {
        int mainValue = -1;
        int subValue = -1;
        switch (hero.Type)
        {
            case Hero.Profession.Striker://物理输出
                mainValue = 0;
                break;
            case Hero.Profession.Striker2:
                mainValue = 1;
                break;
            case Hero.Profession.GodPhysicalDefense:
                mainValue = 2;
                subValue = 4;
                break;
            case Hero.Profession.GodMagicalDefense:
                mainValue = 3;
                subValue = 4;
                break;
            case Hero.Profession.Assistant:
                mainValue = 0;
                subValue = 4;
                break;
            case Hero.Profession.Assistant2:
                mainValue = 1;
                subValue = 4;
                break;
            default:
                break;
        }

        List<int> array = new List<int>();
        array.Add(mainValue);
        array.Add(subValue);

        return array;
    }
}
