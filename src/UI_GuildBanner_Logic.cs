/*
 * Lets the player pick a guild flag from the configured list and reports the choice. OpenUI fills
 * the icon grid with one entry per flag, reusing existing children or cloning the first one, loads
 * each flag texture asynchronously and highlights the entry whose Idx matches iconIdx. Clicking an
 * entry moves the highlight and, in the change mode that ChangeIcon turns on, refreshes the cost
 * label and button state against the player's gold. SelectIcon and SelectIconIdx read the current
 * choice, which CloseUI clears, so read them before closing.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;
using ElvaZoEngine.Utils;
using WelbeDex.Services;
using WelbeDex.Services.GameNetProto;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.NetProto;
using WelbeDex.Classes.NetworkAdapter;

public class UI_GuildBanner_Logic : BaseUIView
{
    private UI_GuildBanner_View mView;
    /// <summary>
    /// Currently highlighted entry; null until OpenUI finds a match or the player clicks one.
    /// </summary>
    private UI_GuildCreate_Icon_View mLastchooseIcon;
    
    public UI_GuildCreate_Icon_View ChooseIcon
    {
        get { return mLastchooseIcon; }
    }
    public void OpenUI(int iconIdx, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate chooseIconDlegate)
    {
        this.OpenUI();
        mView = this.GetComponent<UI_GuildBanner_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_GuildBanner_View>()失败");
            return;
        }
        
        UIEventListener.Get(mView.Quit).onClick = quitDelegate;
        UIEventListener.Get(mView.ChooseIconBtn).onClick = chooseIconDlegate;
        UIEventListener.Get(mView.CloseIconBtn).onClick = quitDelegate;
        List<GuildFlag> flags = GuildFlag.GuildFlagFetcher.GetAllFlag();
        GameObject iconObj = null;

        for (int i = 0; i < flags.Count; ++i)
        {
            if (i < mView.IconGrid.transform.childCount)
            {
                iconObj = mView.IconGrid.GetChild(i).gameObject;
            }
            else
            {
                // Cloning child 0 requires the grid to hold at least one child.
                iconObj = GameObject.Instantiate(mView.IconGrid.transform.GetChild(0).gameObject, mView.IconGrid.transform) as GameObject;
            }

            UI_GuildCreate_Icon_View icon = iconObj.GetComponent<UI_GuildCreate_Icon_View>();
            // A missing component stops the loop, leaving later flags unset and the grid not
            // re-enabled.
            if (icon == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCreate_Icon_View>()错误序号：" + i);
                return;
            }
            // icon is declared inside the loop, so each callback writes to its own entry; the
            // callback may run after this method returns.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, flags[i].ResName, (tex) =>
            {
                if (tex != null && icon != null && icon.Icon != null)
                {
                    icon.Icon.mainTexture = tex;
                }
            });
            icon.IconEffect.SetActive(false);
            icon.name = flags[i].Idx + string.Empty;
            UIEventListener.Get(iconObj).onClick = new UIEventListener.VoidDelegate(ChooseGuildIcon);
            icon.BanerData = flags[i];
            // ChangeBtnState runs for the preselected flag even before ChangeIcon shows the cost
            // label.
            if (flags[i].Idx == iconIdx)
            {
                icon.IconEffect.SetActive(true);
                mLastchooseIcon = icon;
                ChangeBtnState();
            }
            iconObj.SetActive(true);
        }
        mView.IconGrid.enabled = true;
    }

    public void CloseUI(float delay = 0f)
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        UIEventListener.Get(mView.ChooseIconBtn).onClick = null;
        UIEventListener.Get(mView.CloseIconBtn).onClick = null;
        mLastchooseIcon = null;
        this.ClosedUI(delay);
    }

    public void ChangeIcon()
    {
        mView.TitleLabel.text = LTLocalization.Get(920370021);
        mView.ChangeLabel.gameObject.SetActive(true);
        mView.ChangeMoney.gameObject.SetActive(true);
        mView.ChooseIconBtn.transform.parent.localPosition = Vector3.up * 20f;
    }

    private void ChooseGuildIcon(GameObject btn)
    {
        UI_GuildCreate_Icon_View icon = btn.GetComponent<UI_GuildCreate_Icon_View>();
        // Clicking the already highlighted entry does nothing.
        if (icon == mLastchooseIcon)
        {
            return;
        }
        if (mLastchooseIcon != null)
        {
            mLastchooseIcon.IconEffect.SetActive(false);
        }
        icon.IconEffect.SetActive(true);
        mLastchooseIcon = icon;

        // Cost and button state are updated only once ChangeIcon has made the cost label visible.
        if (mView.ChangeMoney.gameObject.activeInHierarchy)
        {
            ChangeBtnState();
        }
    }

    /// <summary>
    /// Requires mLastchooseIcon to be set. Example: a cost of 200 shows "-200"; with 150 gold the
    /// label is red and the button deactivated, with 200 or more it is yellow and active.
    /// </summary>
    private void ChangeBtnState()
    {
        mView.ChangeMoney.text = "-"+mLastchooseIcon.BanerData.ChangeFlagCost;
        bool havemoney = PlayerPrefsBridge.Instance.Gold >= mLastchooseIcon.BanerData.ChangeFlagCost;
        Color yellow = new Color(250f / 255f, 235f / 255f, 100f / 255f);
        Color red = new Color(255f / 255f, 81f / 255f, 62f / 255f);

        mView.ChangeMoney.color = havemoney ? yellow : red;

        if (havemoney)
        {
            GUIBridge.ActiveBtn(mView.ChooseIconBtn, true, Color.white);
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.ChooseIconBtn, true, Color.white);
        }
    }

    public Texture SelectIcon
    {
        get
        {
            if (mLastchooseIcon != null)
            {
                return mLastchooseIcon.Icon.mainTexture;
            }
            return null;
        }
    }
    /// <summary>
    /// Returns 0 when no entry is chosen.
    /// </summary>
    public int SelectIconIdx
    {
        get
        {
            int idx = 0;
            if (mLastchooseIcon != null)
            {
                idx = mLastchooseIcon.BanerData.Idx;
            }
            return idx;
        }
    }
}
