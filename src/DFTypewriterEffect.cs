using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Types FullText into the UILabel on the same object, charsPerSecond characters a second, for the
/// prologue pages; when the whole text shows (typed out, or at once through Finish) the onFinished
/// delegates run once. ReStart types FullText again from an empty label.
/// </summary>
public class DFTypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private string mFullText = string.Empty;
    private UILabel mLabel;
    private float mShown;
    private bool mTyping;

    /// <summary>
    /// The text to type.
    /// </summary>
    public string FullText
    {
        get
        {
            return mFullText;
        }
        set
        {
            mFullText = value ?? string.Empty;
        }
    }

    public void ReStart()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
        }
        mShown = 0f;
        mTyping = true;
        if (mLabel != null)
        {
            mLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows the whole text at once.
    /// </summary>
    public void Finish()
    {
        if (!mTyping)
        {
            return;
        }
        mTyping = false;
        if (mLabel != null)
        {
            mLabel.text = mFullText;
        }
        EventDelegate.Execute(onFinished);
    }

    void Update()
    {
        if (!mTyping || mLabel == null)
        {
            return;
        }
        mShown += charsPerSecond * Time.deltaTime;
        int count = Mathf.Min((int)mShown, mFullText.Length);
        mLabel.text = mFullText.Substring(0, count);
        if (count >= mFullText.Length)
        {
            Finish();
        }
    }
}
