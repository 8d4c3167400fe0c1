/*
 * Opens a book view with its back button wired to the caller's delegate; on close it hides the
 * view and clears that handler.
 */
using UnityEngine;

public class UI_CombineBookView : BaseUIView {

    public GameObject BackBtnListener;

    public void OpenUI(UIEventListener.VoidDelegate backDelegate)
    {
        UIEventListener.Get(BackBtnListener).onClick = backDelegate;
        OpenUI();
    }

    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        base.ClosedUI(1f);
        UIEventListener.Get(BackBtnListener).onClick = null;
    }
}
