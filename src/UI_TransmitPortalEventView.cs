/*
 * Shows a short tip that stays fully visible, fades out and then hides itself, driven frame by
 * frame in Update. ReShowCannotTransferTips starts or restarts the cycle, moving the state from
 * None to Show to FadeOut and back to None, with mShowTipsTime as the shared clock.
 */
using UnityEngine;

public class UI_TransmitPortalEventView : BaseUIView
{
    //关闭UI
    public override void ClosedUI(float delay = 0f)
    {
        // Deactivating the object at once also stops Update; the one-second tip length is then
        // passed to the base close in place of the delay argument.
        this.gameObject.SetActive(false);
        base.ClosedUI(ShowTipsTotalLength);
    }

    public GameObject UINode;
    public UILabel TipsLabel;

    const float ShowTipsTotalLength = 1f;
    const float ShowTipsWithoutFadeOutTimeLength = 0.4f;
    /// <summary>
    /// Must equal ShowTipsTotalLength minus ShowTipsWithoutFadeOutTimeLength so that alpha starts
    /// at 1 when fading begins.
    /// </summary>
    const float ShowTipsWithFadeOutTimeLength = 0.6f;
    float mShowTipsTime = 0f;
    ShowTipsState mShowTipsState = ShowTipsState.None;

    enum ShowTipsState
    { 
        None,
        Show,
        FadeOut,
    }

    protected override void Update()
    {
        if (mShowTipsState == ShowTipsState.Show)
        {
            mShowTipsTime += Time.deltaTime;

            if (mShowTipsTime >= ShowTipsWithoutFadeOutTimeLength)
            {
                //开始淡出
                mShowTipsState = ShowTipsState.FadeOut;
            }
        }
        else if (mShowTipsState == ShowTipsState.FadeOut)
        {
            mShowTipsTime += Time.deltaTime;

            UpdateUIAlpha();

            if (mShowTipsTime >= ShowTipsTotalLength)
            {
                mShowTipsState = ShowTipsState.None;

                //关闭节点
                UINode.SetActive(false);
            }
        }
    }

    public void ReShowCannotTransferTips()
    {
        // White resets alpha to 1 after any earlier fade; calling this mid-fade restarts from zero
        // time.
        TipsLabel.color = Color.white;

        UINode.SetActive(true);

        mShowTipsState = ShowTipsState.Show;
        mShowTipsTime = 0f;
    }

    public void UpdateUIAlpha()
    {
        // Maps elapsed time onto the fade window: 0.4 s gives (1 - 0.4) / 0.6 = 1, 0.7 s gives
        // 0.5, and 1 s gives 0.
        float alpha = (1f - mShowTipsTime) / ShowTipsWithFadeOutTimeLength;

        Color color = TipsLabel.color;
        color.a = alpha;

        TipsLabel.color = color;
    }
}
