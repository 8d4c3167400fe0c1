/*
 * Shows a skill-unlock tip with localized level text and a hero portrait that loads
 * asynchronously, then plays the show animation. Update keeps background taps unbound for the
 * first 0.5 seconds. After that, a tap calls the next delegate once, hides the object, and closes
 * with the hide animation and a fixed 0.5 second delay. OnDestroy destroys whatever texture ended
 * up on the portrait.
 */
using UnityEngine;

public class UI_UnlockSkillCardTips_Logic : BaseUIView
{
    UI_UnlockSkillCardTips_View mView = null;

    // 关闭当前显示之前的回调
    private UIEventListener.VoidDelegate mNextCompletionTipsDelegate = null;

    // 主动关闭的状态
    private float mActiveNextCbTime;
    /// <summary>
    /// Becomes true once the tap handler is bound, so binding happens only once per OpenUI.
    /// </summary>
    private bool mIfActiveNextCb;
    private float mTimer;

    public void OpenUI(string heroPortrait, int heroLv, UIEventListener.VoidDelegate nextDelegate)
    {
        mView = gameObject.GetComponent<UI_UnlockSkillCardTips_View>();
        mTimer = 0;
        mActiveNextCbTime = 0.5f;
        mIfActiveNextCb = false;
        UIEventListener.Get(mView.TipsBg).onClick = null;

        mNextCompletionTipsDelegate = nextDelegate;

        mView.UnlockInfo.text = LTLocalization.Get(920890002, new object[]{heroLv});

        // The load may finish later, and only non-null textures replace the portrait.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, heroPortrait, delegate(Texture tex)
        {
            if (tex != null)
            {
                mView.HeroPortrait.mainTexture = tex;
            }
        });

        base.OpenUI();

        ShowAnim();
    }

    protected override void Update()
    {
        mTimer += Time.deltaTime;

        // At 60 fps this binds after about 30 frames.
        if (mTimer >= mActiveNextCbTime && !mIfActiveNextCb)
        {
            mIfActiveNextCb = true;
            UIEventListener.Get(mView.TipsBg).onClick = _OnCloseCurrentShowDelegate;
        }
    }

    public override void ClosedUI(float delay = 0f)
    {
        HideAnim();

        // The delay argument is ignored, and the base always closes 0.5 seconds after the hide
        // animation starts.
        base.ClosedUI(0.5f);
    }

    private void _OnCloseCurrentShowDelegate(GameObject obj)
    {
        if (mNextCompletionTipsDelegate != null)
        {
            mNextCompletionTipsDelegate(null);
            // Nulled after the call, so a second tap before closing does not call it again.
            mNextCompletionTipsDelegate = null;
        }

        gameObject.SetActive(false);

        ClosedUI();
    }

    public void OnDestroy()
    {
        if (mView != null && mView.HeroPortrait.mainTexture != null)
        {
            // Destroys the portrait texture assigned by the async load and clears the reference.
            GameObject.Destroy(mView.HeroPortrait.mainTexture);
            mView.HeroPortrait.mainTexture = null;
        }
        if (mView != null)
        {
            mView = null;
        }
    }

    public void ShowAnim()
    {
        UIAnimator mUIAnimator = gameObject.GetComponent<UIAnimator>();

        if (mUIAnimator == null)
            return;

        mUIAnimator.ShowAnim();
    }

    public void HideAnim()
    {
        UIAnimator mUIAnimator = gameObject.GetComponent<UIAnimator>();

        if (mUIAnimator == null)
            return;

        mUIAnimator.HideAnim(true);
    }
}
