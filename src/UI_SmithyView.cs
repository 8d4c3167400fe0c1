/*
 * Smithy screen view whose open and close bind and unbind the return button's click handler around
 * the base view's own open and close.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// UI_铁匠铺界面
/// </summary>
public class UI_SmithyView : BaseUIView {

    public GameObject ReturnLobbyBtnListener;       //返回铁匠铺的按钮
    public GameObject ExpandCompoundQueueBtnListener;//扩充合成队列按钮

    public int CompoundingGoodsId;//正在合成的物品Id

    public void OpenUI(UIEventListener.VoidDelegate returnLobbyDelegate)
    {
        UIEventListener.Get(ReturnLobbyBtnListener).onClick = returnLobbyDelegate;
        base.OpenUI();
    }

    /// <summary>
    /// 关闭视图
    /// </summary>
    /// <param name="delay">delay时间关闭</param>
    public override void ClosedUI(float delay = 0)
    {
        // The return handler is dropped on close, so each OpenUI must pass it again.
        UIEventListener.Get(ReturnLobbyBtnListener).onClick = null;

        gameObject.SetActive(false);
        base.ClosedUI(1f);
    }   
}
