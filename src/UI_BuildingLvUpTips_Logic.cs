/*
 * Shows a building level-up tip with the building icon, a localized message with its name, and the
 * old and new levels, then plays the show animation. LateUpdate counts time from OpenUI: at 2
 * seconds it starts closing (hide animation, then a base close delayed by 0.5), and at 2.4 seconds
 * it invokes the after-tips callback. Tapping the background instead invokes the callback at once,
 * deactivates the object and closes with no delay. OpenUI must run first, since it fetches the
 * view and sets up the timer state.
 */
using System;
using UnityEngine;

public class UI_BuildingLvUpTips_Logic : BaseUIView
{
    private UI_BuildingLvUpTips_View mView;
    private UIEventListener.VoidDelegate mAfterTipsDelegate;
    private float mExistTime;
    private bool mIfSelfDestoryed;
    private float mInvokeNextCbTime;
    private bool mIfInvokeNextCb;
    private float mTimer;

    public UI_BuildingLvUpTips_Logic()
    {
    }

    public void OpenUI(string buildingIcon, string buildingName, int buildingLastLv, int buildingCurLv, UIEventListener.VoidDelegate afterTipsDelegate)
    {
        // Resetting the timer, limits and flags here restarts the 2 s close and 2.4 s callback
        // schedule each time the tip is reused.
        this.mView = base.gameObject.GetComponent<UI_BuildingLvUpTips_View>();
        this.mTimer = 0.0f;
        this.mExistTime = 2f;
        this.mInvokeNextCbTime = 2.4f;
        this.mIfSelfDestoryed = false;
        this.mIfInvokeNextCb = false;
        this.mAfterTipsDelegate = afterTipsDelegate;
        this.mView.BuildingIcon.spriteName =buildingIcon;
        this.mView.Info.text =LTLocalization.Get(920250002, new object[]{buildingName});
        this.mView.LastLv.text =LTLocalization.Get(920000007, new object[]{buildingLastLv});
        this.mView.CurLv.text =LTLocalization.Get(920000007, new object[]{buildingCurLv});
        base.OpenUI();
        this.ShowAnim();
        UIEventListener.Get(this.mView.TipsBg).onClick =  this._OnCloseShow;
    }

    private void LateUpdate()
    {
        this.mTimer += Time.deltaTime;
        // The flag keeps the close from starting again on later frames, since LateUpdate keeps
        // running after it.
        if ((double) this.mTimer >= (double) this.mExistTime && !this.mIfSelfDestoryed)
        {
            this.mIfSelfDestoryed = true;
            this.ClosedUI(0.0f);
        }
        // The callback time sits 0.4 s after the close time, so the callback runs after closing
        // has begun.
        if ((double) this.mTimer < (double) this.mInvokeNextCbTime || this.mIfInvokeNextCb)
            return;
        this.mIfInvokeNextCb = true;
        if (this.mAfterTipsDelegate == null)
            return;
        this.mAfterTipsDelegate((GameObject)null);
        // Clearing the delegate after calling it means neither this path nor the background tap
        // can invoke it a second time.
        this.mAfterTipsDelegate = (UIEventListener.VoidDelegate) null;
    }

    public override void ClosedUI(float delay = 0f)
    {
        this.HideAnim();
        // The passed delay is ignored; the base close always gets 0.5 so the hide animation has
        // time to play.
        base.ClosedUI(0.5f);
    }

    private void _OnCloseShow(GameObject obj)
    {
        if (this.mAfterTipsDelegate != null)
        {
            this.mAfterTipsDelegate((GameObject)null);
            this.mAfterTipsDelegate = (UIEventListener.VoidDelegate) null;
        }
        this.gameObject.SetActive(false);
        base.ClosedUI(0.0f);
    }

    public void ShowAnim()
    {
        UIAnimator component = this.gameObject.GetComponent<UIAnimator>();
        // The animator is optional; without one the tip opens and closes with no animation.
        if ((UnityEngine.Object) component == (UnityEngine.Object) null)
            return;
        component.ShowAnim();
    }

    public void HideAnim()
    {
        UIAnimator component = this.gameObject.GetComponent<UIAnimator>();
        if ((UnityEngine.Object) component == (UnityEngine.Object) null)
            return;
        component.HideAnim(true);
    }
}
