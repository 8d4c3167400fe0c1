/*
 * Shows a skill card inside a hero level-up panel. OpenUI fetches the view, moves the supplied
 * card object into the view's slot, gives it the card logic component, sets it Free, then shows
 * unlock progress. UpdateUnlockProgress needs mView, so OpenUI must run before it.
 */
using UnityEngine;

public class UI_HeroLvUp_SkillCard_Logic : BaseUIView
{
    private UI_HeroLvUp_SkillCard_View mView;
    private UI_SkillCard_Logic mSkillCard;
    /// <summary>
    /// Converts 0–255 channel values to Unity's 0–1 range, so 240/255 is about 0.94.
    /// </summary>
    private Color mLockStateColor = new Color(240f / 255f, 95f / 255f, 56f / 255f);

    public void OpenUI(string heroIcon, WelbeDex.Classes.DataDesc.Serialize.Skill skillInfo, int curCount, int maxCount, GameObject skillCardObj)
    {
        mView = gameObject.GetComponent<UI_HeroLvUp_SkillCard_View>();
        if (skillCardObj != null)
        {
            skillCardObj.transform.parent = mView.SkillCardParent;
            skillCardObj.transform.localScale = Vector3.one * 0.5f;
            skillCardObj.transform.localPosition = Vector3.up * 10.5f;
            mSkillCard = skillCardObj.GetComponent<UI_SkillCard_Logic>();
            // The component is added if missing, so SetValue and the later SetCardState calls have
            // a target.
            if (mSkillCard == null) mSkillCard = skillCardObj.AddComponent<UI_SkillCard_Logic>();
            mSkillCard.SetValue(skillInfo, UI_SkillCard_Logic.CardState.Free, heroIcon);
        }
        UpdateUnlockProgress(curCount,maxCount);
        base.OpenUI();
    }
    public override void ClosedUI(float delayTime = 1)
    {
        if (mView != null) mView = null;
        // This destroys only the card logic component; the card GameObject stays under
        // SkillCardParent.
        if (mSkillCard != null) { Destroy(mSkillCard); mSkillCard = null; }
        gameObject.SetActive(false);
        // The object is hidden first, then the base close runs with zero delay.
        base.ClosedUI(0f);
    }

    public void OnDestroy()
    {
        if (mView != null) mView = null;
        if (mSkillCard != null) { Destroy(mSkillCard); mSkillCard = null; }
    }

    public void UpdateUnlockProgress(int curCount, int maxCount)
    {
        mView.LockProgress.text = LTLocalization.Get( 920000013,curCount,maxCount);
        // A count of zero locks the card and colors the text; a positive count shows the card as
        // Empty in white. A negative count matches neither branch, so the text color and card
        // state stay as they were.
        if (curCount == 0)
        {
            mView.LockTips.gameObject.SetActive(false);
            mView.EmptyTips.gameObject.SetActive(false);
            mView.LockProgress.color = mLockStateColor;
            if (mSkillCard != null) mSkillCard.SetCardState(UI_SkillCard_Logic.CardState.Locked);
        }
        else if(curCount > 0)
        {
            mView.LockTips.gameObject.SetActive(false);
            mView.EmptyTips.gameObject.SetActive(false);
            mView.LockProgress.color = Color.white;
            if (mSkillCard != null) mSkillCard.SetCardState(UI_SkillCard_Logic.CardState.Empty);
        }
    }
}
