/*
 * Shows a tooltip for a goods element. SetValue fills the name, the quality-plus-type line and the
 * description, copies the element as the display icon, and places the tip beside the element with
 * a background that grows with the description. The copy is kept in goodsObj and replaced on the
 * next call. CloseTips destroys the tip, while _OnHideTips only hides it.
 */
using UnityEngine;

using Device;
using WelbeDex;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Data;

/// <summary>
/// 领取宝箱界面的显示.
/// </summary>
public class UI_GoodsTips_View : MonoBehaviour
{

    public UISprite LeftBg;

    public UISprite RightBg;

    public UILabel GoodsName;

    public UILabel GoodsType;

    public UILabel GoodsDesc;

    public UI_Goods_Element GoodsIconParent;

    private UI_Goods_Element goodsObj;

    /// <summary>
    /// The background is never shorter than 127; otherwise its height is the description height
    /// plus 53.
    /// </summary>
    private int bgMinHeight = 127;

    private int bgGap = 53;

    /// <summary>
    /// 上下变化.
    /// </summary>
    private int updownChange = 40;

    /// <summary>
    /// 左右变化.
    /// </summary>
    private int leftRightChange = 53;

    //物品品质显示文本.
    private string[] mQualityStr = new string[] { LTLocalization.Get(920810007), LTLocalization.Get(920810008), LTLocalization.Get(920810009), LTLocalization.Get(920810010), string.Empty, string.Empty };

    public void SetValue(UI_Goods_Element mGoodsElement)
    {
        var goodInfo = mGoodsElement.GoodsInfo;
        string type = null;
        string eachMoney = string.Empty;
        // Only draw-card items add an extra color-tagged line built from goodInfo.Exp; for every
        // other type eachMoney stays empty.
        switch ((Item.Type)goodInfo.IType)
        {
            case Item.Type.DrawCards:
                type = LTLocalization.Get(920810003);
                eachMoney = "[c6ff00]" + LTLocalization.Get(920620012, new object[] { goodInfo.Exp }) + "　[-]";
                break;
            case Item.Type.UnLimitChip:
                type = LTLocalization.Get(920810006);
                break;
            case Item.Type.Chip:
                type = LTLocalization.Get(920810005);
                break;
            default:
                type = LTLocalization.Get(920810004);
                break;
        }
        GoodsName.text = goodInfo.Name;
        GoodsDesc.text = eachMoney + "[E2CA89]" + goodInfo.Description;
        // GoodsQuality is cast to an index into mQualityStr, whose last two entries are empty
        // strings.
        GoodsType.text = mQualityStr[(int)goodInfo.GoodsQuality] + type;
        // The previous copy is destroyed before a new one is made, so this method keeps at most
        // one copy under the icon parent.
        if (goodsObj != null)
        {
            GameObject.Destroy(goodsObj.gameObject);
        }

        goodsObj = GameObject.Instantiate(mGoodsElement);
        if (goodsObj != null)
        {
            goodsObj.transform.parent = GoodsIconParent.transform.parent;
            goodsObj.transform.localScale = Vector3.one;
            goodsObj.transform.localPosition = Vector3.zero;
            // The copy stops responding to clicks and presses. All its children are hidden, then
            // only the icon, the count label and the frame group are shown again.
            UIEventListener.Get(goodsObj.gameObject).onClick = null;
            UIEventListener.Get(goodsObj.gameObject).onPress = null;
            for (int i = 0; i < goodsObj.transform.childCount; i++)
            {
                goodsObj.transform.GetChild(i).gameObject.SetActive(false);
            }
            goodsObj.Icon.gameObject.SetActive(true);
            goodsObj.CountLabel.gameObject.SetActive(true);
            goodsObj.GoodsFrame[0].transform.parent.gameObject.SetActive(true);
            GoodsIconParent.gameObject.SetActive(false);
        }
        else
        {
            // Reached only if instantiation returns null; the template element is filled directly
            // instead.
            GoodsIconParent.SetValue(goodInfo, false);
        }

        // The tip is moved onto the element in world space and then offset in local space. A tip
        // with x ≤ 0 shows LeftBg and moves right by half the width minus 53; any other tip shows
        // RightBg and moves left by the same amount. Both move up by half the height plus 40, and
        // both use LeftBg's size.
        transform.position = mGoodsElement.transform.position;
        Vector3 tipsPos = transform.localPosition;
        if (tipsPos.x <= 0)
        {
            LeftBg.gameObject.SetActive(true);
            RightBg.gameObject.SetActive(false);
            tipsPos += (LeftBg.width / 2 - leftRightChange) * Vector3.right + (LeftBg.height / 2 + updownChange) * Vector3.up;
        }
        else
        {
            LeftBg.gameObject.SetActive(false);
            RightBg.gameObject.SetActive(true);
            tipsPos += (LeftBg.width / 2 - leftRightChange) * Vector3.left + (LeftBg.height / 2 + updownChange) * Vector3.up;
        }
        transform.localPosition = tipsPos;
        // The offset above used the background height from before this resize. For example, a
        // 60-high description gives 113, which is below 127, so both backgrounds become 127; a
        // 100-high description gives 153.
        int descHeight = GoodsDesc.height;
        if (descHeight + bgGap < bgMinHeight)
        {
            LeftBg.height = bgMinHeight;
            RightBg.height = bgMinHeight;
        }
        else
        {
            LeftBg.height = descHeight + bgGap;
            RightBg.height = descHeight + bgGap;
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys the whole tip object, unlike _OnHideTips, which only deactivates it.
    /// </summary>
    public void CloseTips()
    {
        GameObject.Destroy(gameObject);
    }

    public void _OnHideTips(GameObject btn)
    {
        gameObject.SetActive(false);
    }
}
