// Stand-in for NGUI's TypewriterEffect (Tasharen Entertainment's NGUI asset): reveals its label's
// text charsPerSecond characters a second through the frame loop (markup tags appear whole), then
// calls its onFinished delegates. Finish shows the whole text at once and calls them too.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    /// <summary>The effect whose onFinished delegates are running.</summary>
    public static TypewriterEffect current;

    public int charsPerSecond = 20;

    /// <summary>Called when the whole text is shown.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    UILabel mLabel;
    string mFullText = string.Empty;
    int mCurrentOffset = 0;
    float mNextChar = 0f;
    bool mReset = true;
    bool mActive = false;

    /// <summary>Whether the text is still being revealed.</summary>
    public bool isActive { get { return mActive; } }

    /// <summary>Ends the current text (calling onFinished) and starts revealing the label's text again.</summary>
    public void ResetToBeginning()
    {
        Finish();
        mReset = true;
        mActive = true;
        mNextChar = 0f;
        mCurrentOffset = 0;
        Update();
    }

    /// <summary>Shows the whole text at once and calls the onFinished delegates.</summary>
    public void Finish()
    {
        if (!mActive) return;
        mActive = false;

        if (!mReset)
        {
            mCurrentOffset = mFullText.Length;
            mLabel.text = mFullText;
        }
        RunFinished();
    }

    void OnEnable()
    {
        mReset = true;
        mActive = true;
    }

    void OnDisable() { Finish(); }

    void Update()
    {
        if (!mActive) return;

        if (mReset)
        {
            mCurrentOffset = 0;
            mReset = false;
            mLabel = GetComponent<UILabel>();
            mFullText = mLabel != null ? mLabel.text : string.Empty;
        }

        float now = Time.realtimeSinceStartup;
        while (mCurrentOffset < mFullText.Length && mNextChar <= now)
        {
            charsPerSecond = Mathf.Max(1, charsPerSecond);

            int sub = 0;
            bool bold = false, italic = false, underline = false, strike = false, ignoreColor = false;
            while (NGUIText.ParseSymbol(mFullText, ref mCurrentOffset, null, false, ref sub, ref bold, ref italic, ref underline, ref strike, ref ignoreColor)) { }
            ++mCurrentOffset;
            if (mCurrentOffset > mFullText.Length) break;

            float delay = 1f / charsPerSecond;
            if (mNextChar == 0f) mNextChar = now + delay;
            else mNextChar += delay;

            mLabel.text = mFullText.Substring(0, mCurrentOffset);
        }

        if (mCurrentOffset >= mFullText.Length)
        {
            if (mLabel != null) mLabel.text = mFullText;
            mActive = false;
            RunFinished();
        }
    }

    void RunFinished()
    {
        TypewriterEffect before = current;
        current = this;
        try
        {
            EventDelegate.Execute(onFinished);
        }
        finally
        {
            current = before;
        }
    }
}
