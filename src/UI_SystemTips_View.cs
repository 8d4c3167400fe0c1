/*
 * Holds a confirm dialog's two content labels, its confirm and cancel listeners, and a blur.
 */
using UnityEngine;

public class UI_SystemTips_View : MonoBehaviour {

    public GameObject ConfirmDialog;
    public UILabel ConfirmContent;
    public UILabel OtherConfirmContent; // 另一种模式gui
    public GameObject ConfirmBtnListener;
    public GameObject CancelBtnListener;
    public Transform Blur;
}
