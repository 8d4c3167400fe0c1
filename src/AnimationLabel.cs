using UnityEngine;

/// <summary>
/// A text that shows itself briefly with a fade in and out, such as the dungeon's name when the
/// player enters it. The object it sits on is meant to be destroyed after AnimationTime.
/// </summary>
public class AnimationLabel : MonoBehaviour
{
    public enum ContentType
    {
        DungeonsName
    }

    private const float FadeTime = 0.5f;
    private const float ShowTime = 2f;

    /// <summary>
    /// Length of the whole animation in seconds: fade in, show, fade out.
    /// </summary>
    public float AnimationTime
    {
        get
        {
            return FadeTime + ShowTime + FadeTime;
        }
    }

    private UILabel mLabel;
    private float mTime;

    public void ShowContentAnim(ContentType type, string content, UIFont font)
    {
        mLabel = gameObject.GetComponent<UILabel>();
        if (mLabel == null)
        {
            mLabel = gameObject.AddComponent<UILabel>();
        }
        mLabel.bitmapFont = font;
        if (type == ContentType.DungeonsName)
        {
            mLabel.fontSize = 40;
        }
        mLabel.text = content;
        mLabel.alpha = 0f;
        mTime = 0f;
    }

    void Update()
    {
        if (mLabel == null)
        {
            return;
        }
        mTime += Time.deltaTime;
        if (mTime < FadeTime)
        {
            mLabel.alpha = mTime / FadeTime;
        }
        else if (mTime < FadeTime + ShowTime)
        {
            mLabel.alpha = 1f;
        }
        else
        {
            mLabel.alpha = Mathf.Clamp01(1f - (mTime - FadeTime - ShowTime) / FadeTime);
        }
    }
}
