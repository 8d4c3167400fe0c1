/*
 * Drives the equipment disassembly panel. It shows the chosen equipment, a gem-change icon whose
 * slider fills over half a second, and a set of toggle tabs. _OnChangeTabsState toggles a tab's
 * check mark and then recomputes the WithoutTab option: ChoosePos reports which checks are active,
 * and WithoutTab can be used only while at least one check is on. SetGemChangeIcon starts the
 * slider animation, Update advances it every frame, and when it ends GemIcon is hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using Device;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 屋子里面。分解装备界面
/// </summary>
public class UI_EquipSmithing_Disassembled_View : MonoBehaviour
{

    public GameObject DisassembledQuit;

    public UITexture GemIcon;

    public UITexture GemChangeIcon;

    public UI_Equip_Element DisEquipElement;

    public UI_HeroEquip_Detail_View DisEquipDetail;

    public GameObject DisWarningTips;

    /// <summary>
    /// 选择状态GameObject.
    /// </summary>
    public GameObject[] ChooseTabs;

    public GameObject[] ChooseState;

    public GameObject WithoutTab;

    public GameObject WithoutTabIcon;

    // 注意一点：图片不能用上 tip sprite组件.
    public UISprite[] WithoutTabBg;

    public GameObject CancleBtn;

    public GameObject ConfirmBtn;

    public UILabel ConfirmNum;

    /// <summary>
    /// Returns one entry per ChooseState element: its index when active in the hierarchy, otherwise
    /// -1. For example, with the second of three checked the result is {-1, 1, -1}. A new array is
    /// built on every read.
    /// </summary>
    public int[] ChoosePos
    {
        get
        {
            List<int> poss = new List<int>();
            for (int i = 0; i < ChooseState.Length; i++)
            {
                int pos = ChooseState[i].gameObject.activeInHierarchy ? i : -1;
                poss.Add(pos);
            }

            return poss.ToArray();
        }
    }

    /// <summary>
    /// True only when WithoutTabIcon is assigned and is active in the hierarchy.
    /// </summary>
    public bool ChooseIntensifyBtn
    {
        get
        {
            if (WithoutTabIcon != null)
            {
                return WithoutTabIcon.activeInHierarchy;
            }

            return false;
        }
    }

    /// <summary>
    /// Hides the gem icon, the gem-change group, the equipment group and the warning, then hides
    /// the panel itself.
    /// </summary>
    public void CloseDIsEquip()
    {
        GemIcon.gameObject.SetActive(false);
        GemChangeIcon.transform.parent.gameObject.SetActive(false);
        DisEquipElement.transform.parent.gameObject.SetActive(false);
        DisWarningTips.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A null equipment closes the whole panel. Otherwise the element and detail views are filled
    /// only when both are assigned, and the element's name is cleared after its SetValue.
    /// </summary>
    public void SetDisEquipValue(Equipment equipData)
    {
        if (equipData == null)
        {
            gameObject.SetActive(false);
            return;
        }
        if (DisEquipElement != null && DisEquipDetail != null)
        {
            DisEquipElement.SetValue(equipData, UI_Equip_Element.EquipPlace.House);
            DisEquipElement.Name.text = string.Empty;
            DisEquipDetail.SetValue(equipData, null);
            DisEquipElement.transform.parent.gameObject.SetActive(true);
        }
    }

    public void SetGemChangeIcon(string icon)
    {
        // The texture is applied in a callback that checks the icon still exists. The slider setup
        // below does not wait for the callback.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, icon, tex =>
        {
            if (GemChangeIcon != null && tex != null)
            {
                GemChangeIcon.mainTexture = tex;
            }
        });
        isChangeGem = true;
        sliderValue = 0f;
        GemChangeIcon.transform.parent.gameObject.SetActive(true);
        // The slider is looked up on the icon or its parents on every call and reset to empty.
        mChangeGemSlider = GemChangeIcon.transform.GetComponentInParent<UISlider>();
        if (mChangeGemSlider != null)
        {
            mChangeGemSlider.value = 0;
        }
    }

    /// <summary>
    /// State for the gem-change animation, shared by SetGemChangeIcon and Update; sliderTime is the
    /// duration in seconds.
    /// </summary>
    private bool isChangeGem = false;
    private UISlider mChangeGemSlider;
    private float sliderValue = 0f;
    private float sliderTime = .5f;
    void Update()
    {
        if (isChangeGem)
        {
            // The slider shows elapsed time divided by duration, so after 0.25 s it reads 0.5.
            // Once the elapsed time reaches 0.5 s the animation stops and GemIcon is hidden.
            if (sliderValue < sliderTime)
            {
                sliderValue += Time.deltaTime;
                if (mChangeGemSlider != null)
                {
                    mChangeGemSlider.value = sliderValue / sliderTime;
                }
            }
            else
            {
                isChangeGem = false;
                GemIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 改变tabs的状态.勾选状态.
    /// </summary>
    /// <param name="btn">Button.</param>
    public void _OnChangeTabsState(GameObject btn)
    {
        // Toggles the check of the tab that matches btn, skipping any tab that has no ChooseState
        // at the same index. The WithoutTab state is refreshed after every click.
        for (int i = 0; i < ChooseTabs.Length; i++)
        {
            if (ChooseTabs[i] == btn && ChooseState.Length > i)
            {
                ChooseState[i].SetActive(!ChooseState[i].activeInHierarchy);
            }
        }
        // 改变tip次元素状态.
        ChangeWithoutState(btn);
    }

    /// <summary>
    /// 改变Without项的状态.勾选状态.和共振状态.
    /// </summary>
    private void ChangeWithoutState(GameObject btn)
    {
        if (WithoutTab == null || WithoutTabIcon == null)
        {
            return;
        }
        bool isAnyState = false;
        // ChoosePos rebuilds its array on each access inside this loop.
        for (int i = 0; i < ChoosePos.Length; i++)
        {
            if (ChoosePos[i] != -1)
            {
                isAnyState = true;
                break;
            }
        }

        // Clearing every check also unchecks WithoutTabIcon. A click on WithoutTab toggles it only
        // while some check is active.
        if (!isAnyState)
        {
            WithoutTabIcon.SetActive(false);
        }

        if (btn == WithoutTab && isAnyState)
        {
            WithoutTabIcon.SetActive(!WithoutTabIcon.activeInHierarchy);
        }
        UILabel mWithoutLabel = WithoutTab.GetComponent<UILabel>();

        if (mWithoutLabel != null)
        {
            // When any check is active the label is yellow with an outline, otherwise grey with no
            // effect.
            mWithoutLabel.color = isAnyState ? new Color(249f / 255f, 228f / 255f, 0) : Color.gray;
            mWithoutLabel.effectStyle = isAnyState ? UILabel.Effect.Outline8 : UILabel.Effect.None;
        }
        // Backgrounds are recolored only when at least two are assigned.
        if (WithoutTabBg != null && WithoutTabBg.Length > 1)
        {
            for (int i = 0; i < WithoutTabBg.Length; i++)
            {
                WithoutTabBg[i].color = isAnyState ? Color.white : Color.black;
            }
        }
    }
}
