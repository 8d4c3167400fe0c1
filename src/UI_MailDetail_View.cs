/*
 * Holds the mail detail references. mTitle, mDsc and mSenderName are label arrays, and mGood is a
 * single UI_Goods_Element kept beside the mGoods array.
 */
using UnityEngine;


public class UI_MailDetail_View : MonoBehaviour {
    public UILabel[] mTitle;
    public UILabel[] mDsc;
    public UI_Goods_Element  mGood;
    public UI_Goods_Element[] mGoods;
    public Transform mBag;
    public UILabel[] mSenderName;
    public UILabel mLeftTime;
    public GameObject BackBtn;
    public GameObject ReceiveBtn;
    public GameObject HasHeropanel;
    public GameObject NoHeropanel;
    public UITexture HeroIcon;
}
