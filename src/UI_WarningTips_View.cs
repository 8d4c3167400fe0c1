/*
 * Holds widgets for a warning confirmation: confirm and cancel buttons with their labels, title,
 * and a cost icon with number and text. It also has click tips, and an info node and a copy node,
 * each with its own tips label.
 */
using UnityEngine;

public class UI_WarningTips_View : MonoBehaviour
{
    public GameObject       ConfirmBtn;
    public GameObject       CancleBtn;
    public GameObject       ColliderBg;
    public GameObject       InfoNode;
    public GameObject       CopyNode;
    public UILabel          ConfirmContent;
    public UILabel          CancleContent;
    public UILabel          MainTitle;
    public UISprite         CostIcon;
    public UILabel          CostNum;
    public UILabel          CostContent;
    public UILabel          ClickTips;
    public UILabel          Info_Tips;
    public UILabel          Copy_Tips;
    public Transform        Copy_Parent;

}
