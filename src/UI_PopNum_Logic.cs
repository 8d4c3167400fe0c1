/*
 * Shows one floating combat popup over a target: either a damage number built from per-digit
 * sprites, or a localized text tip or icon for a skill special effect. OpenUI is the entry point.
 * It stores the target, release callback and immunity flag, places the popup at the target's
 * screen position plus an offset, and fills the view through SetDamage or SetSpecialEffectLabel.
 * It then restarts the chosen panel's tweeners and starts the OnClose coroutine. OnClose waits a
 * time chosen by what was shown, then calls ClosedUI, which hides the object and hands it back
 * through the release callback and the ObjectElement. Every field OpenUI sets is cleared in
 * ClosedUI, so one instance can be opened again for a new target.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;
using static AssetsBridge;

/// <summary>
/// 滚动字的 UI 逻辑部分  
/// </summary>
public class UI_PopNum_Logic : MonoBehaviour
{

    /// <summary>
    /// View holding the panels, labels and sprites; OpenUI overwrites it with the component found
    /// on this same GameObject.
    /// </summary>
    public UI_PopNum_View mView;

    /// <summary>
    /// Element handed in by the caller; ClosedUI calls Release on it once and then nulls it, so a
    /// repeated close does not release it again.
    /// </summary>
    private ObjectElement objectElement;

    /// <summary>
    /// Tweeners of whichever panel is shown on this open: the number panel, the text panel or the
    /// icon.
    /// </summary>
    UITweener[] mTweeners = null;

    /// <summary>
    /// Callback given the target and this GameObject when the popup closes; it is nulled after
    /// being called, so it fires at most once per open.
    /// </summary>
    UIEventListener.ObjectDelegate mReleaseObj = null;
    GameObject mTarget = null;

    /// <summary>
    /// When true, SetSpecialEffectLabel swaps five effects for others before choosing the text.
    /// </summary>
    bool mIsImmune = false;
    /// <summary>
    /// Seconds OnClose waits before closing: NumDestroyTime for a damage number, SpecialDestroyTime
    /// for a special effect, IconDestroyTime whenever the icon is showing.
    /// </summary>
    public float NumDestroyTime = 1;
    public float SpecialDestroyTime = 1;
    public float IconDestroyTime = 2;
    public float Range = 50;

    /// <summary>
    /// damage is shown as its absolute value. coefficient picks the digit colour for numbers (0
    /// green, 1 red, 2 yellow) or, for some effects, which of two texts is shown. A null ss, or an
    /// ss whose effect is Nome, takes the number path; anything else takes the special-effect path.
    /// </summary>
    public void OpenUI(GameObject target, int damage, ObjectElement oe, Vector3 randomPos, int coefficient = 0, SkillState ss = null, UIEventListener.ObjectDelegate release = null, bool isImmune = false)
    {
        mTarget = target;
        mReleaseObj = release;
        mIsImmune = isImmune;
        // Activated before any view work so that StartCoroutine at the end can run, which Unity
        // refuses on an inactive object.
        gameObject.SetActive(true);
        // Nome means no special effect here and selects the damage-number path.
        SkillState.SpecialEffect _specialTipsType = SkillState.SpecialEffect.Nome ;
        if (ss != null)
        {
            _specialTipsType = ss.SkillSpecialEffect;
        }
        
        objectElement = oe;
        mView = gameObject.GetComponent<UI_PopNum_View>();
        // Without a view the method returns before placement and before OnClose is started, so no
        // automatic close is scheduled.
        if (mView == null)
            return;
        // Converts the target's world position to screen pixels with the main camera, then back to
        // world space through the UI camera, so the popup appears over the target in the UI layer.
        Vector3 s = Camera.main.WorldToScreenPoint(target.transform.position);

        Camera ca = UICamera.currentCamera;
        this.transform.position = ca.ScreenToWorldPoint(s);
        // randomPos is added in local space after the conversion, and z is zeroed to keep the
        // popup on the UI plane. For example, a local position of (120, 40, 5) with randomPos (10,
        // -20, 0) ends at (130, 20, 0).
        s = this.transform.localPosition + randomPos;
        s.z = 0;
        this.transform.localPosition = s;
        if (_specialTipsType == SkillState.SpecialEffect.Nome )
        {
            //数字伤害
            mView.Numpanel.SetActive(true);
            // Hides the text tip and the icon so that only the digits show.
            mView.SpecialEff.gameObject.SetActive(false);
            if (mView.IncrIcon != null)
            {
                mView.IncrIcon.gameObject.SetActive(false);
            }
            mTweeners =  mView.Numpanel.GetComponents<UITweener>();
            SetDamage(damage, coefficient);
        }
        else
        {
            //特殊说明
            mView.Numpanel.SetActive(false);
            // False means no text or label was found, as for Nome, Damage_Reflection or any effect
            // without a case. The popup is logged, closed at once and released.
            if (SetSpecialEffectLabel(ss, coefficient) == false)
            {
                LogListener.Log("没有设置对应的类型 " + _specialTipsType);
                gameObject.SetActive(false);
                ClosedUI();
                return;
            }
            // SetSpecialEffectLabel activates either SpecialEff or IncrIcon, and the active one
            // decides whose tweeners are played.
            if (mView.SpecialEff.activeSelf)
            {
                mTweeners = mView.SpecialEff.GetComponents<UITweener>();
            }
            else if(mView.IncrIcon != null)
            {
                // Reached on the icon path, where SpecialEff was turned off.
                mTweeners = mView.IncrIcon.GetComponents<UITweener>();
            }
        }
        if (mTweeners != null && mTweeners.Length > 0)
        {
            // ResetToBeginning after PlayForward rewinds each tween so it plays forward from its
            // start, which matters when the same popup is shown again.
            for (int i = 0; i < mTweeners.Length; i++)
            {
                mTweeners[i].PlayForward();
                mTweeners[i].ResetToBeginning();
            }
        }



        // The close time is chosen from the effect as passed in, before any immunity swap, and
        // from whether the icon ended up active.
        StartCoroutine(OnClose(_specialTipsType));
    }


    /// <summary>
    /// Hides the popup, hands it back through the release callback and releases the ObjectElement.
    /// Both references are nulled after use, so a repeated call only deactivates the object again.
    /// </summary>
    public void ClosedUI(float delay = 0f)
    {
        gameObject.SetActive(false);
        if (mReleaseObj != null)
        {
            mReleaseObj(mTarget, gameObject);
            mReleaseObj = null;
        }
        mTarget = null;
        if(objectElement != null)
        {
            objectElement.Release();
            objectElement = null;
        }
    }

    /// <summary>
    /// Selects which of the five coloured labels in the view shows the tip; the label for each
    /// colour is chosen by the switch near the end of SetSpecialEffectLabel.
    /// </summary>
    public enum ColorType
    {
        Purple = 0,
        Green = 1,
        Blue = 3,
        red = 4,
        yellow = 5
    }
    /// <summary>
    /// Fills the special-effect view and returns whether something is shown. It returns true when
    /// the icon was set, or when a matching coloured label exists and the chosen text is non-empty.
    /// coefficient only matters for effects that offer two texts.
    /// </summary>
    bool SetSpecialEffectLabel(SkillState ss, int coefficient = 0 )
    {
        // All labels are hidden first so that only the one chosen below is visible, even if a
        // previous open showed another colour.
        mView.PurpleLabel.gameObject.SetActive(false);
        mView.GreenLabel.gameObject.SetActive(false);
        mView.YellowLabel.gameObject.SetActive(false);
        mView.BlueLabel.gameObject.SetActive(false);
        mView.RedLabel.gameObject.SetActive(false);

        // Defaults are an empty text and red, which effects without a case keep; this leads to a
        // false return.
        string str = string.Empty;
        ColorType colorType = ColorType.red;
        bool isIncrIcon = false;            // 是否是提示图片
        string incrIconSpriteName = string.Empty;

        SkillState.SpecialEffect specialEffect = ss.SkillSpecialEffect;
        

        // For an immune target with Toxic, the switch runs the Stun_Resistance case, so the blue
        // Stun_Resistance text is shown instead of Toxic's purple one. Only the local copy is
        // swapped: ss, the icon sprite choice and the close time keep the original effect.
        if (mIsImmune)
        {
            if (specialEffect == SkillState.SpecialEffect.Time_Stop)
            {
                specialEffect = SkillState.SpecialEffect.ColdSpeed_Resist;
            }
            else if (specialEffect == SkillState.SpecialEffect.Damage_Reflection)
            {
                specialEffect = SkillState.SpecialEffect.AbsorbDamage;
            }
            else if (specialEffect == SkillState.SpecialEffect.Toxic)
            {
                specialEffect = SkillState.SpecialEffect.Stun_Resistance;
            }
            else if (specialEffect == SkillState.SpecialEffect.Physical_Absorb)
            {
                specialEffect = SkillState.SpecialEffect.Magic_Resist;
            }
            else if (specialEffect == SkillState.SpecialEffect.Twisted_Time)
            {
                specialEffect = SkillState.SpecialEffect.Blackout_Resist;
            }
        }


        switch (specialEffect)
        {
            // Nome and Damage_Reflection set no text, so they end in a false return unless the
            // immunity swap above changed them.
            case SkillState.SpecialEffect.Nome:
                break;
            case SkillState.SpecialEffect.Damage_Reflection:
                break;
            case SkillState.SpecialEffect.Exhausted_Resistance:
                str = LTLocalization.Get(920730001);
                colorType = ColorType.Green;
                break;
            case SkillState.SpecialEffect.No_Healing:
                str = LTLocalization.Get(920730002);
                colorType = ColorType.Green;
                break;
            case SkillState.SpecialEffect.Toxic:
                str = LTLocalization.Get(920730003);
                colorType = ColorType.Purple;
                break;
            case SkillState.SpecialEffect.PhysicalDefense_Increase:
            case SkillState.SpecialEffect.PhysicalDefense_Reduce:
            case SkillState.SpecialEffect.MagicDefense_Reduce:
                // coefficient 1 picks the first text and any other value picks the second.
                str = coefficient == 1 ? LTLocalization.Get(920730004) : LTLocalization.Get(920730005);
                colorType = ColorType.Blue;
                // When ss.IsAlways is set, an icon is shown instead of the text, with its sprite
                // name chosen from the effect as stored in ss.
                isIncrIcon = ss.IsAlways;
                if (ss.SkillSpecialEffect == SkillState.SpecialEffect.PhysicalDefense_Increase)
                {
                    incrIconSpriteName = "physicDef1";
                }
                else if(ss.SkillSpecialEffect == SkillState.SpecialEffect.MagicDefense_Reduce)
                {
                    incrIconSpriteName = "magicDef1";
                }
                break;
            case SkillState.SpecialEffect.PhysicalAttack_Increase:
            case SkillState.SpecialEffect.PhysicalAttack_Reduce:
            case SkillState.SpecialEffect.MagicAttack_Reduce:
                // Same two-text choice as for defense: coefficient 1 picks the first text.
                str = coefficient == 1 ? LTLocalization.Get(920730006) : LTLocalization.Get(920730007);
                colorType = ColorType.Blue;
                isIncrIcon = ss.IsAlways;
                if (ss.SkillSpecialEffect == SkillState.SpecialEffect.PhysicalAttack_Increase)
                {
                    incrIconSpriteName = "physicAtk1";
                }
                else if (ss.SkillSpecialEffect == SkillState.SpecialEffect.MagicAttack_Reduce)
                {
                    incrIconSpriteName = "magicAtk1";
                }
                break;
            case SkillState.SpecialEffect.Medicinal:
                // coefficient 1 picks the first text, any other value the second.
                str = coefficient == 1 ? LTLocalization.Get(920730074) : LTLocalization.Get(920730075);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Undamaged:
                str = LTLocalization.Get(920730010);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Set_Health:
                str = LTLocalization.Get(920730011);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Physical_Absorb:
                str = LTLocalization.Get(920730012);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Magic_Absorb:
                str = LTLocalization.Get(920730013);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Twisted_Time:
                str = LTLocalization.Get(920730014);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Time_Stop:
                str = LTLocalization.Get(920730015);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Physical_Resist:
                str = LTLocalization.Get(920730016);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Magic_Resist:
                str = LTLocalization.Get(920730017);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Stun_Resistance:
                str = LTLocalization.Get(920730018);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.ColdSpeed_Resist:
                str = LTLocalization.Get(920730019);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Blackout_Resist:
                str = LTLocalization.Get(920730020);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Sleep_Resist:
                str = LTLocalization.Get(920730021);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Silence_Resist:
                str = LTLocalization.Get(920730022);
                colorType = ColorType.Blue;
                break;
            // Cry and Frenzy share one text and colour.
            case SkillState.SpecialEffect.Cry:
            case SkillState.SpecialEffect.Frenzy:
                str = LTLocalization.Get(920730023);
                colorType = ColorType.Green;
                break;
            case SkillState.SpecialEffect.Imprisonment_Resistance:
                str = LTLocalization.Get(920730024);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Revive:
                str = LTLocalization.Get(920730025);
                colorType = ColorType.Green;
                break;
            case SkillState.SpecialEffect.Confusion_Resist:
                str = LTLocalization.Get(920730026);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Erase:
                str = LTLocalization.Get(920730027);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Imprisonment:
                str = LTLocalization.Get(920730028);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.PrisonBreak:
                str = LTLocalization.Get(920730029);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Unattainable:
                str = LTLocalization.Get(920730030);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.AccumulateHP:
                str = LTLocalization.Get(920730031);
                colorType = ColorType.Green;
                break;
            case SkillState.SpecialEffect.Confusion_Immunity:
                str = LTLocalization.Get(920730032);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Treasure_Seeker:
                str = LTLocalization.Get(920730033);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.SwitchToHpAttack:
                str = LTLocalization.Get(920730034);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Pursuit:
                str = LTLocalization.Get(920730035);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.DamageTakenChange:
                str = LTLocalization.Get(920730036);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Intimidate:
                str = LTLocalization.Get(920730037);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Persistent_poison:
                str = LTLocalization.Get(920730038);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.IgnoreDamageReduction:
                str = LTLocalization.Get(920730039);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Damage_ReturnHp:
                str = LTLocalization.Get(920730040);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Triple_Damage:
                str = LTLocalization.Get(920730041);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Demonize:
                str = LTLocalization.Get(920730042);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Berserk:
                str = LTLocalization.Get(920730043);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.SeizeWeaponAts:
                str = LTLocalization.Get(920730045);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.SeizeWeaponSpd:
                str = LTLocalization.Get(920730046);
                colorType = ColorType.Blue;
                break;

            // Uses the hp1 icon instead of text when ss.IsAlways is set.
            case SkillState.SpecialEffect.HpRecovery_Reduce:
                str = LTLocalization.Get(920730051);
                colorType = ColorType.Blue;
                isIncrIcon = ss.IsAlways;
                incrIconSpriteName = "hp1";
                break;
            case SkillState.SpecialEffect.HpConsumption_Increase:
                str = LTLocalization.Get(920730052);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.HpConsumption_Reduce:
                str = LTLocalization.Get(920730052);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Erase_Effect:
                str = LTLocalization.Get(920730053);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Erase_Immunity:
                str = LTLocalization.Get(920730054);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Erase_Reduce_Effect:
                str = LTLocalization.Get(920730055);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Active_Damage_Increase:
                str = LTLocalization.Get(920730056);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Active_Damage_Reduce:
                str = LTLocalization.Get(920730057);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Paralysis:
                str = LTLocalization.Get(920730058);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Closeup:
                str = LTLocalization.Get(920730059);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Scaling_earth:
                str = LTLocalization.Get(920730060);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.AbsorbDamage:
                str = LTLocalization.Get(920730061);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Desperation:
                str = LTLocalization.Get(920730062);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Guard_Increase:
                str = LTLocalization.Get(920730063);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Guard_Reduce:
                str = LTLocalization.Get(920730064);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Taunt:
                str = LTLocalization.Get(920730065);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.AOEEffect:
                str = LTLocalization.Get(920730066);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Heal_Amplification:
                str = LTLocalization.Get(920730067);
                colorType = ColorType.Blue;
                break;
            case SkillState.SpecialEffect.Strong_Increase:
                str = LTLocalization.Get(920730068);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Strong_Reduce:
                str = LTLocalization.Get(920730069);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Will_Increase:
                str = LTLocalization.Get(920730070);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Will_Reduce:
                str = LTLocalization.Get(920730071);
                colorType = ColorType.yellow;
                break;
            case SkillState.SpecialEffect.Resistant_immune:
                str = LTLocalization.Get(920730072);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Hurt_per:
                str = LTLocalization.Get(920730008);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Hurt_num:
                str = LTLocalization.Get(920730009);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Medicinal_Decrease:
                str = LTLocalization.Get(920730074);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Medicinal_Increase:
                str = LTLocalization.Get(920730075);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Cryit_Decrease:
                str = LTLocalization.Get(920730076);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.Cryit_Increase:
                str = LTLocalization.Get(920730077);
                colorType = ColorType.red;
                break;
            case SkillState.SpecialEffect.CurseHP:
                str = LTLocalization.Get(920730078);
                colorType = ColorType.red;
                break;
               
        }
        // The text panel and the icon are toggled as opposites from isIncrIcon.
        mView.SpecialEff.SetActive(!isIncrIcon);
        if (mView.IncrIcon != null)
        {
            mView.IncrIcon.SetActive(isIncrIcon);
            // On the icon path the sprite is set and the method returns true here, skipping the
            // label selection below.
            if (isIncrIcon && mView.SpecialEff != null)
            {
                UISprite sprite = mView.IncrIcon.GetComponent<UISprite>();
                if (sprite != null)
                {
                    sprite.spriteName = incrIconSpriteName;
                }
                return true;
            }
        }
        UILabel label = null;
        // Maps the colour to its label; if the view has no label for that colour, label stays null
        // and the method returns false.
        switch (colorType)
        {
            case ColorType.Blue:
                label = mView.BlueLabel;
                break;
            case ColorType.red:
                label = mView.RedLabel;
                break;
            case ColorType.Green:
                label = mView.GreenLabel;
                break;
            case ColorType.Purple:
                label = mView.PurpleLabel;
                break;
            case ColorType.yellow:
                label = mView.YellowLabel;
                break;
        }

        if (label != null)
        {
            label.text = str;
            label.gameObject.SetActive(true);
            // Called after the text is set so the label is sized for the new string.
            label.MakePixelPerfect();
        }
        // Example: Revive with a green label present puts its text in GreenLabel and returns true.
        // With an empty str the red label is shown with no text, but the result is false.
        return (label != null && !string.IsNullOrEmpty(str));
        
    }

    // 显示数字伤害
    void SetDamage(int damege , int coefficient)
    {
        //通过传入的数值计算显示的图片及长度
        //根据长度横向排列依次赋值 不够时实例新的图片赋值

        string colorStr ;
        // coefficient picks the colour prefix shared by the sign, both end caps and every digit
        // sprite. Values outside 0 to 2 log an error and fall back to red.
        switch (coefficient)
        {
            case 0:
                colorStr = "green";
                break;
            case 1:
                colorStr = "red";
                break;
            case 2:
                colorStr = "yellow";
                break;
            default:
                colorStr = "red";
                LogListener.LogError("参数错误 coefficient = " + coefficient + " 合理值为0,1,2");
                break;
        }
        // Sprite names are built as prefix plus suffix; for example, coefficient 2 gives
        // yellowsign, yellow_left and yellow_right.
        mView.Sign.spriteName = colorStr + "sign";
        mView.Sign.MakePixelPerfect();
        mView.LeftSprite.spriteName = colorStr + "_left";
        mView.LeftSprite.MakePixelPerfect();
        mView.RightSprite.spriteName = colorStr + "_right";
        mView.RightSprite.MakePixelPerfect();

        // Negative values are shown by magnitude; for example, -45 shows the digits 4 and 5.
        damege = Mathf.Abs(damege);
        string inte = damege + string.Empty;

        GameObject inst = null;
        char[] cc = inte.ToCharArray();
        // The first digit always goes to FirstNum. Later digits use the grid's children from index
        // 1 on, so the loop below never touches child 0.
        mView.FirstNum.spriteName = colorStr+ cc[0];
        // Temple's parent holds the UIGrid whose cellWidth spaces the digits and whose children
        // are reused across calls.
        UIGrid grid = mView.Temple.transform.parent.GetComponent<UIGrid>();
        // Runs over the longer of the digit count and the child count, so extra children are
        // hidden and missing ones are created. Trace for 123 with coefficient 1 and two children:
        // i=1 reuses child 1 as red2 at x=0, and i=2 creates a copy of Temple as red3 at
        // x=cellWidth.
        for (int i = 1; i < Mathf.Max(cc.Length, grid.transform.childCount);i++ )
        {
            if (grid.transform.childCount > i)
            {
                inst = grid.transform.GetChild(i).gameObject;
                // Reused children are hidden first and shown again only if a digit lands on them,
                // so a number shorter than the last one leaves the extra children hidden.
                inst.SetActive(false);
            }
            else
            {
                // New digit objects are parented to the grid with unit scale, so they stay as
                // children and later calls reuse them.
                inst = GameObject.Instantiate(mView.Temple) as GameObject;
                inst.transform.SetParent(grid.transform);
                inst.transform.localScale = Vector3.one;
            }

            if (cc.Length > i)
            {
                // Positions come from the index rather than from grid layout: digit i sits at
                // cellWidth times (i - 1).
                inst.transform.localPosition = Vector3.right * grid.cellWidth * (i - 1);
                inst.name = colorStr + cc[i];
                inst.SetActive(true);
                if (inst.GetComponent<UISprite>())
                {
                    inst.GetComponent<UISprite>().spriteName = colorStr + cc[i];
                }
            }

        }
        Vector3 v3 = mView.RightSprite.transform.localPosition;
        // The right cap goes one cell after the last grid digit; for 123 that gives x = 2 *
        // cellWidth.
        v3.x = (cc.Length - 1) * grid.cellWidth;
        mView.RightSprite.transform.localPosition = v3;
    }


    /// <summary>
    /// Waits, then closes. The wait is NumDestroyTime or SpecialDestroyTime, replaced by
    /// IconDestroyTime when the icon is active. With the defaults, a number or text tip waits 1
    /// second and an icon waits 2 seconds.
    /// </summary>
    IEnumerator OnClose(SkillState.SpecialEffect specialEffect)
    {
        float mtime = specialEffect == SkillState.SpecialEffect.Nome ? NumDestroyTime : SpecialDestroyTime;
        if (mView.IncrIcon != null && mView.IncrIcon.activeSelf)
        {
            mtime = IconDestroyTime;
        }
        yield return new WaitForSeconds(mtime);
        // Runs the same cleanup as an explicit close, handing the popup back through the release
        // callback.
        ClosedUI();
    }
}
