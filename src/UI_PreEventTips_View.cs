/*
 * Holds the references for three prompt windows. The first is the event prompt. The second is the
 * vigor-cost check, with its confirm and cancel buttons. The third is the general prompt, with its
 * close button and second message label.
 */
using UnityEngine;

public class UI_PreEventTips_View : MonoBehaviour {

    //---------前往事件提示框
    public GameObject TipsWnd;
    public UILabel TipsTitle;
    public UISprite TitleStarL;
    public UISprite TitleStarR;
    public UILabel EventDescription;

    //---------判断体力是否足够的消耗提示框
    public GameObject VigorCostTipsWnd;
    public UILabel CurrentVigorValue;
    public UILabel CostVigorValue;
    public UILabel ConfirmBtnText;
    public UISprite ConfirmBtn;
    public UISprite CancleBtn;
    public GameObject BtnVigorTips;

    //---------------------常规提示框
    public GameObject AssistCancleBtn; //取消提示框上面的关闭按钮
    /// <summary>
    /// This field is private and has no SerializeField, so Unity neither shows nor saves it. Unlike
    /// the fields around it, it gets no value from the scene.
    /// </summary>
    private GameObject mTipWndEffect;
    public UILabel SecondTips; //根据调用标记来显示不同的提示文本
}
