/*
 * Holds widget references for a batch operation confirmation. It has an item grid on top and a
 * hint grid below with heart and gold icons. It also has a background, confirm and cancel
 * controls, and a collider mask object.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BatchOperationTips_View : MonoBehaviour
{

    public UILabel Title;                    //标题

    public UILabel TopContentTitle;          //上方道具标题

    public UIGrid TopParent;                //上方道具列表

    public UILabel BottomContentTitle;       //下方提示标题

    public UISprite GoodFeelSprit;          //下方提示爱心

    public UISprite GoldSprit;              //下方提示金币

    public UIGrid BottomParent;             //下方提示列表

    public UIWidget Bg;

    public GameObject ConfirmBtn;

    public UILabel ConfirmBtnLable;

    public GameObject CancleBtn;

    public GameObject ColliderMask;
}
