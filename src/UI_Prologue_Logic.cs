#region File Description
/// <summary>
/// UI_Prologue_Logic
/// </summary>																								
#endregion

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI显示剧情界面逻辑类.
/// </summary>
public class UI_Prologue_Logic : BaseUIView
{
    private UI_Prologue_View mView;
    private UIEventListener.VoidDelegate mCompleteDisplayDelegate;

    /// <summary>
    /// Character count of the current story label when it was last checked. Update plays a sound
    /// whenever the label's length differs from it.
    /// </summary>
    private int StoryCharSize;

    /// <summary>
    /// 音量.
    /// </summary>
    public float Volume = 0.5f;

	/// <summary>
	/// CGｉｆ转换时间
	/// </summary>
	private float mChangeTime = 3;

    /// <summary>
    /// 开启UI界面.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate completeDisplay)
    {
        base.OpenUI();
        mView = gameObject.GetComponent<UI_Prologue_View>();

        // Five texts, indexed like StoryTex. ShowStoryCompletion reads mStoryContent[mStoryIndex],
        // so StoryTex may have at most five entries.
        mStoryContent = new string[5];
        mStoryContent[0] = LTLocalization.Get(920740001);
        mStoryContent[1] = LTLocalization.Get(920740002);
        mStoryContent[2] = LTLocalization.Get(920740003);
        mStoryContent[3] = LTLocalization.Get(920740004);
        mStoryContent[4] = LTLocalization.Get(920740005);

        for (int i = 0; i < mView.StoryContent.Length; i++)
        {
            mView.StoryContent[i].gameObject.SetActive(false);
        }

        // -1 sends _OnSwitchStoryDelegate into its first-story branch, which shows CG 0 at once
        // without a fade.
        mStoryIndex = -1;

        _OnSwitchStoryDelegate(null);
		
        mCompleteDisplayDelegate = completeDisplay;
    }

    #region Story Control
    private int mStoryIndex;
    private string mShowContent;
    private float mSkipInterval;
    private float mCurSkipInterval;

    private string[] mStoryContent;
    #endregion

    /// <summary>
    /// 关闭UI界面.
    /// </summary>
    /// <param name="delay">关闭延迟时间.</param>
    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        // Always passes 1 to the base class, whatever delay the caller gave.
        base.ClosedUI(1f);
    }

    #region Override Methods
    protected override void Update()
    {
		// The typewriter adds characters over time, so the length changes and plays one chat sound
		// per visible step. The index checks keep this idle before the first story and after the
		// last.
		if(	mStoryIndex >= 0 && 
           	mStoryIndex < mView.StoryContent.Length &&
           	mView.StoryContent[mStoryIndex].gameObject.activeSelf &&
		   	mView.StoryContent[mStoryIndex].text.ToCharArray().Length != StoryCharSize)
		{ 
	        StoryCharSize = mView.StoryContent[mStoryIndex].text.ToCharArray().Length;
	        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui
	                                          ,"UI_herochat"
	                                          ,false
	                                          ,1.0f);
		}
    }

    #endregion

    #region Delegate Method
    private void _OnSkipDelegate(GameObject btn)
    {
        // While a story is showing, the first tap completes it. If the text background is up, the
        // typewriter finishes. Otherwise the fade is cut, the panel is forced opaque and the text
        // is started.
        if(mStoryIndex < mView.StoryTex.Length)
        {
            DFTypewriterEffect effect = mView.StoryContent[mStoryIndex].GetComponent<DFTypewriterEffect>();
            if(mView.StoryContentBG.activeSelf)
            {
                effect.Finish();
            }
            else
            {
                TweenAlpha alpha = mView.StoryTex[mStoryIndex].GetComponent<TweenAlpha>();
                alpha.enabled = false;

                UIPanel panel = mView.StoryTex[mStoryIndex].GetComponent<UIPanel>();
                panel.alpha = 1.0f;

				if(!mView.ClickTips.gameObject.activeSelf)
					effect.Finish();

                ShowStoryCompletion(mView.StoryTex[mStoryIndex]);
            }
        }
        else
        {
            // Past the last CG, the next tap goes to the completion callback.
            UIEventListener.Get(mView.NextBtnListener).onClick = mCompleteDisplayDelegate;
        }
    }

    #region Story Function Method

    private void _OnSwitchStoryDelegate(GameObject btn)
    {
        mView.ClickTips.gameObject.SetActive(false);

        mView.StoryContentBG.SetActive(false);

        // Unbinds the next button so that taps during the transition do nothing. ActiveBtn binds
        // it again when the text finishes.
        UIEventListener.Get(mView.NextBtnListener).onClick = null;

        if (mStoryIndex >= 0)
        { 
            mView.StoryContent[mStoryIndex].gameObject.SetActive(false);
			
			UI_Prologue_StoryElement storyElement = mView.StoryTex[mStoryIndex].GetComponent<UI_Prologue_StoryElement>();
			if(storyElement != null)
			{
				storyElement.HideStoryElementEffects();
			}
			
            // Fades the current CG out. HideStoryCompletion is found by name and gets the CG as
            // its GameObject argument, then moves on to the next story.
            TweenAlpha alpha = mView.StoryTex[mStoryIndex].GetComponent<TweenAlpha>();
            if(alpha != null)
            {
                List<EventDelegate> delegateList = new List<EventDelegate>();
                EventDelegate eventDelegate = new EventDelegate(this, "HideStoryCompletion");
                eventDelegate.parameters[0].value = mView.StoryTex[mStoryIndex];
                delegateList.Add(eventDelegate);
                alpha.onFinished = delegateList;

                alpha.PlayReverse();
            }
        }

        if (mStoryIndex < 0)
        {
            mStoryIndex++;
            //切换CG纹理
            mView.StoryTex[mStoryIndex].gameObject.SetActive(true);

			UI_Prologue_StoryElement storyElement = mView.StoryTex[mStoryIndex].GetComponent<UI_Prologue_StoryElement>();
			if(storyElement != null)
			{
				storyElement.ShowStoryElementEffects();
			}
			
            //显示CG对应的文本
            TweenAlpha alpha = mView.StoryTex[mStoryIndex].GetComponent<TweenAlpha>();
            if(alpha != null)
            {
                //设置时间
                alpha.duration = mChangeTime;
                alpha.from = 0;
                alpha.to = 1;
                // The first CG does not fade in. The tween is disabled, and the panel is forced
                // opaque below.
                alpha.enabled = false;

                List<EventDelegate> delegateList = new List<EventDelegate>();
                EventDelegate eventDelegate = new EventDelegate(this, "HideStoryCompletion");
                eventDelegate.parameters[0].value = mView.StoryTex[mStoryIndex];
                delegateList.Add(eventDelegate);
                alpha.onFinished = delegateList;
            }

            UIPanel panel = mView.StoryTex[mStoryIndex].GetComponent<UIPanel>();
            if(panel != null && panel.alpha != 1)
            {
                panel.alpha = 1;
            }
            ShowStoryCompletion(mView.StoryTex[mStoryIndex]);

            UIEventListener.Get(mView.NextBtnListener).onClick = null;
        }
    }

    /// <summary>
    /// Hides every CG and text up to the current one. It moves on only when this is not the last
    /// story; on the last story nothing else is shown.
    /// </summary>
    public void HideStoryCompletion(GameObject story)
    {
        for (int i = 0; i <= mStoryIndex; i++ )
        { 
            mView.StoryTex[i].gameObject.SetActive(false);
            mView.StoryContent[i].gameObject.SetActive(false);
        }
        
        if(mStoryIndex < mView.StoryTex.Length - 1)
        {
            ShowNextStory();
        }

        UIEventListener.Get(mView.NextBtnListener).onClick = null;
    }

    private void ShowNextStory()
    {
        mStoryIndex++;
        //切换CG纹理
        mView.StoryTex[mStoryIndex].gameObject.SetActive(true);
		
		UI_Prologue_StoryElement storyElement = mView.StoryTex[mStoryIndex].GetComponent<UI_Prologue_StoryElement>();
		if(storyElement != null)
		{
			storyElement.ShowStoryElementEffects();
		}

        //显示CG对应的文本
        var alpha = mView.StoryTex[mStoryIndex].GetComponent<TweenAlpha>();
        if(alpha != null)
        {
            //设置时间
            alpha.duration = mChangeTime;
            alpha.from = 0;
            alpha.to = 1;
            List<EventDelegate> delegateList = new List<EventDelegate>();
            // When the fade-in ends, ShowStoryCompletion (found by name) starts the text for this
            // CG.
            EventDelegate eventDelegate = new EventDelegate(this, "ShowStoryCompletion");
            eventDelegate.target = this;
            eventDelegate.parameters[0].value = mView.StoryTex[mStoryIndex];
            delegateList.Add(eventDelegate);
            alpha.onFinished = delegateList;
            
            alpha.PlayForward();
        }
    }

    public void ShowStoryCompletion(GameObject story)
    {
        mView.StoryContentBG.SetActive(true);
        UI_Prologue_StoryElement storyElement = story.GetComponent<UI_Prologue_StoryElement>();
        if(storyElement != null)
        {
            storyElement.ShowStoryElementEffects();
        }

        // The count is taken before the text is cleared. The cleared, shorter text then differs
        // from it, so Update's sound check is already primed when typing begins.
        StoryCharSize = mView.StoryContent[mStoryIndex].text.ToCharArray().Length;
        
        mView.StoryContent[mStoryIndex].gameObject.SetActive(true);
        DFTypewriterEffect effect = mView.StoryContent[mStoryIndex].GetComponent<DFTypewriterEffect>();  
        if(effect != null)
        {
            List<EventDelegate> delegateList = new List<EventDelegate>();
            // ActiveBtn, found by name, runs when typing ends and decides what the next tap does.
            EventDelegate eventDelegate = new EventDelegate(this, "ActiveBtn");
            eventDelegate.target = this;
            delegateList.Add(eventDelegate);
            effect.onFinished = delegateList;

            mView.StoryContent[mStoryIndex].text = string.Empty;
            effect.FullText = mStoryContent[mStoryIndex];
            effect.ReStart();
        }
    }

	public void ActiveBtn()
	{
		mView.ClickTips.gameObject.SetActive(true);
        // With five CGs, indices 0–3 bind the switch handler, and index 4 binds the completion
        // callback stored in OpenUI.
        if(mStoryIndex < mView.StoryTex.Length - 1)
        {
            UIEventListener.Get(mView.NextBtnListener).onClick = _OnSwitchStoryDelegate;
        }
        else if(mStoryIndex == mView.StoryTex.Length - 1)
        {
            UIEventListener.Get(mView.NextBtnListener).onClick = mCompleteDisplayDelegate;
        }
	}

    #endregion

    #endregion
}
