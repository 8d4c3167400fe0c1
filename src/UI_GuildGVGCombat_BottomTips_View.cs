/*
 * Sets up a bottom prompt in one of three layouts. SetOneBtn shows a result notice with map and
 * go-home buttons, SetTwoBtn an occupy-or-give-up choice, and SetChangeDef an altar bonus change
 * notice with map, confirm and close buttons. Each starts with SetCloseBtn, which hides the
 * optional buttons so that only the chosen layout's buttons appear.
 */
using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes;
using WelbeDex.Classes.GUI;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Loader;
using Engine.Utility;

public class UI_GuildGVGCombat_BottomTips_View : MonoBehaviour
{
    /// <summary>
    /// 查看地图按钮
    /// </summary>
    public GameObject MapBtn;
    /// <summary>
    /// 确认按钮
    /// </summary>
    public GameObject ConsentBtn;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public GameObject CloseBtn;
    /// <summary>
    /// 关闭按钮名字
    /// </summary>
    public UILabel CloseBtnName;
    /// <summary>
    /// 返回祖城按钮
    /// </summary>
    public GameObject GoHomeBtn;
    /// <summary>
    /// 标题
    /// </summary>
    public UILabel Title;
    /// <summary>
    /// 体错误描述 
    /// </summary>
    public UILabel TipsContent;

    public void SetOneBtn(State state, UIEventListener.VoidDelegate openMapDelegate, UIEventListener.VoidDelegate goHomeDelegate) {
        SetCloseBtn();
        // Win and Fail have their own titles; End and any other value fall to the third title.
        if (state == State.Win)
        {
            Title.text = LTLocalization.Get(920980063);
        }
        else if(state== State.Fail){
            Title.text = LTLocalization.Get(920980053);   
        }
        else{
            Title.text = LTLocalization.Get(920980074);   
        }
        TipsContent.text = LTLocalization.Get(920980054);

        // Map and go-home are the buttons this layout turns on; the close button's handler is not
        // changed here.
        MapBtn.SetActive(true);
        UIEventListener.Get(MapBtn).onClick = openMapDelegate;
        GoHomeBtn.transform.parent.gameObject.SetActive(true);
        UIEventListener.Get(GoHomeBtn).onClick = goHomeDelegate;
    }


    /// <summary>
    /// 占领或者放弃
    /// </summary>
    public void SetTwoBtn(bool isFort, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate closeDelegate)
    {
        SetCloseBtn();
        string guildName = LTLocalization.Get(920980060);
        string altarName = LTLocalization.Get(920980059);
        // isFort picks which localized name fills both the title and the content templates.
        string nowName = isFort ? guildName : altarName;
        Title.text = LTLocalization.Get(920980057, nowName);
        TipsContent.text = LTLocalization.Get(920980058, nowName);

        ConsentBtn.transform.parent.gameObject.SetActive(true);
        // The close button gets its own caption and handler here, while the confirm row is turned
        // on.
        CloseBtnName.text = LTLocalization.Get(920980056);
        UIEventListener.Get(ConsentBtn).onClick = consentDelegate;
        UIEventListener.Get(CloseBtn).onClick = closeDelegate;
    }

    /// <summary>
    /// 祭坛加成改变
    /// </summary>
    public void SetChangeDef(string oldFort, string nowFort, UIEventListener.VoidDelegate openMapDelegate, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate closeDelegate)
    {
        SetCloseBtn();
        Title.text = LTLocalization.Get(920980061);
        // The content template is filled with the old and the new fort names in that order.
        TipsContent.text = LTLocalization.Get(920980062,oldFort ,nowFort);
        MapBtn.SetActive(true);
        UIEventListener.Get(MapBtn).onClick = openMapDelegate;

        ConsentBtn.transform.parent.gameObject.SetActive(true);
        CloseBtnName.text = LTLocalization.Get(920370107);
        UIEventListener.Get(ConsentBtn).onClick = consentDelegate;
        UIEventListener.Get(CloseBtn).onClick = closeDelegate;
    }

    /// <summary>
    /// 恢复初始界面
    /// </summary>
    private void SetCloseBtn()
    {
        // Hides the go-home row, the map button and the confirm row; each layout turns back on
        // only what it uses.
        GoHomeBtn.transform.parent.gameObject.SetActive(false);
        MapBtn.SetActive(false);
        ConsentBtn.transform.parent.gameObject.SetActive(false);
    }

    #region 枚举类
    /// <summary>
    /// Result kinds passed to SetOneBtn, each picking a title.
    /// </summary>
    public enum State
    {
        Win, Fail, End
    }
    #endregion
}
