/*
 * Drives the guild-creation dialog. OpenUI must be called first, because it wires the quit, create
 * and change-icon buttons, listens for changes to the name input, and sets up one goods element
 * for the required material. Three conditions are tracked: enough material and gold, a name of
 * suitable length, and a chosen banner index above zero. onChange, RefreshMat and SetGuildIcon
 * each update one of these and then re-run CheckCreateGuildBtn, so the create button is active
 * only while IsFits holds. IsFitsTips reports the first unmet condition.
 */
using UnityEngine;
using WelbeDex.Classes.Ui;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.DataSet;
using WelbeDex.View.UITools;

public class UI_GuildCreate_Logic : BaseUIView
{
    private UI_GuildCreate_View mView;
    private bool mIsMatEnough = false;
    private bool mIsNameFit = false;
    private int mBannerIdx = 0;
    private UI_Goods_Element mGoodsObj;

    public void OpenUI(int goodIdx, int needGoodNum, int needGoldNum, UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate createGuildDelegate, UIEventListener.VoidDelegate showGoodsGuideDelegate, UIEventListener.VoidDelegate changeIconDelegate)
    {
        // OpenUI() with no arguments is the base-class open and runs before the view lookup, so
        // the dialog opens even if the lookup fails.
        OpenUI();
        mView = GetComponent<UI_GuildCreate_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_GuildCreate_View>()错误");
            return;
        }
        UIEventListener.Get(mView.Quit).onClick = quitDelegate;
        UIEventListener.Get(mView.CreateUnionBtn).onClick = createGuildDelegate;
        UIEventListener.Get(mView.ChangeIconBtn).onClick = changeIconDelegate;
        EventDelegate.Add(mView.UnionName.onChange, onChange);//显示变化
        InitGuildCreate(goodIdx, needGoodNum, needGoldNum, showGoodsGuideDelegate);
    }
    public void CloseUI()
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        UIEventListener.Get(mView.CreateUnionBtn).onClick = null;
        UIEventListener.Get(mView.ChangeIconBtn).onClick = null;
        ClosedUI();
    }

    /// <summary>
    /// The name check is strict at both ends, so lengths 3 to 7 pass, while a 2-character or
    /// 8-character name is rejected.
    /// </summary>
    private void onChange()
    {
        mIsNameFit = GuildName.Length > 2 && GuildName.Length < 8;
        CheckCreateGuildBtn();
    }

    private void InitGuildCreate(int goodId, int needGoodNum, int needGoldNum, UIEventListener.VoidDelegate showGoodsGuideDelegate)
    {
        // On reopen, the goods element created the first time is reused. A new one is resized, its
        // name label is moved 70 units down, and its count display is hidden.
        if (mView.GoodsParent.childCount == 0)
        {
            mGoodsObj = GUIBridge.Instance.CreateGoodsElement(mView.GoodsParent, 1.0f);
            mGoodsObj.Name.fontSize = 26;
            mGoodsObj.Name.width = 200;
            mGoodsObj.Name.transform.localPosition = Vector3.down * 70;
            mGoodsObj.SetNumActive(false);
        }
        else
        {
            mGoodsObj = mView.GoodsParent.GetChild(0).GetComponent<UI_Goods_Element>();
        }
        UIEventListener.Get(mGoodsObj.AddBtn.gameObject).onClick = showGoodsGuideDelegate;
        // The banner is reset to index 0 with no texture, so a banner has to be chosen again after
        // every OpenUI.
        SetGuildIcon(null, 0);
        RefreshMat(goodId, needGoodNum, needGoldNum);
    }
    /// <summary>
    /// 构造公会需要
    /// </summary>
    public void RefreshMat(int goodId, int needGoodNum, int needGoldNum)
    {
        int idx = 0;
        // For a goods item the player owns, the held count comes from it. Otherwise a fetched copy
        // is used only for display and the held count stays 0.
        WelbeDex.Classes.DataDesc.Serialize.Goods goodsObj = PlayerPrefsBridge.Instance.GetGoodsById(goodId);
        if (goodsObj == null)
        {
            goodsObj = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(goodId);
        }
        else
        {
            idx = goodsObj.Count;
        }
        if (goodsObj == null)
        {
            LogListener.LogError("物品ID：" + goodId + "错误");
            return;
        }
        mGoodsObj.SetValue(goodsObj, false);
        Color RightColor = new Color(17 / 255f, 130 / 255f, 106 / 255f);
        Color ErrorColo = new Color(255 / 255f, 81 / 255f, 62 / 255f);

        mView.RequestMoney.text = "x" + (needGoldNum);
        mView.RequestMoney.color = PlayerPrefsBridge.Instance.Gold >= needGoldNum ? RightColor : ErrorColo;
        // For example, with name "Seal", 3 held and 5 needed, the label reads "Seal3/5" in the
        // error colour, and the disable overlay and add button are shown.
        mGoodsObj.Name.text = goodsObj.Name + idx + "/" + needGoodNum;
        bool GoodsIsFits = idx >= needGoodNum;
        mGoodsObj.Name.color = GoodsIsFits ? RightColor : ErrorColo;
        mGoodsObj.Disable.SetActive(!GoodsIsFits);
        mGoodsObj.AddBtn.gameObject.SetActive(!GoodsIsFits);
        // Both the material count and the gold requirement must be met.
        mIsMatEnough = GoodsIsFits && PlayerPrefsBridge.Instance.Gold >= needGoldNum;
        CheckCreateGuildBtn();
    }
    /// <summary>
    /// The index is stored even when tex is null. Calling SetGuildIcon(null, 0) clears the banner
    /// and deactivates the create button.
    /// </summary>
    public void SetGuildIcon(UnityEngine.Texture tex, int idx)
    {
        mBannerIdx = idx;
        if (tex != null)
        {
            mView.UnionIcon.mainTexture = tex;
            CheckCreateGuildBtn();
        }
        else
        {
            mView.UnionIcon.mainTexture = null;
            CheckCreateGuildBtn();
        }
    }

    public void CheckCreateGuildBtn()
    {
        if (IsFits)
        {
            GUIBridge.ActiveBtn(mView.CreateUnionBtn);
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.CreateUnionBtn);
        }
    }

    public bool IsFits
    {
        get { return mBannerIdx > 0 && mIsMatEnough && mIsNameFit; }
    }
    /// <summary>
    /// Checks run in a fixed order: materials, then banner, then name. Missing material together
    /// with no banner therefore returns only the material tip, and an empty string means every
    /// condition is met.
    /// </summary>
    public string IsFitsTips()
    {
        if (!mIsMatEnough)
        {
            return LTLocalization.Get(920370005);
        }
        else if (mBannerIdx <= 0)
        {
            return LTLocalization.Get(920370004);
        }
        else if (!mIsNameFit)
        {
            return LTLocalization.Get(920370002);
        }
        else
        {
            return string.Empty;
        }
    }
    /// <summary>
    /// Reads the input field directly, so it depends on the view found by OpenUI.
    /// </summary>
    public string GuildName { get { return mView.UnionName.value; } }
    public int BannerIdx { get { return mBannerIdx; } }
}
