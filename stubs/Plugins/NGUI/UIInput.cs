// Stand-in for NGUI's UIInput and UITextList (Tasharen Entertainment's NGUI asset). An input
// field holds its value (cut to the character limit) and shows it on its label, or its default
// text while empty; each change calls the onChange delegates. A text list shows the paragraphs
// added to it on its label, one per line.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    /// <summary>The input whose onChange delegates are running.</summary>
    public static UIInput current;

    /// <summary>Label that shows the text.</summary>
    public UILabel label;

    /// <summary>Most characters the value holds; 0 for no limit.</summary>
    public int characterLimit = 0;

    /// <summary>Called each time the value changes.</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue = string.Empty;
    [SerializeField] string mDefaultText;

    /// <summary>Text shown while the value is empty.</summary>
    public string defaultText
    {
        get { return mDefaultText ?? (label != null ? label.text : string.Empty); }
        set
        {
            mDefaultText = value;
            UpdateLabel();
        }
    }

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = string.Empty;
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();

            UIInput before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }

    void UpdateLabel()
    {
        if (label == null) return;
        if (!string.IsNullOrEmpty(mValue)) label.text = mValue;
        else if (mDefaultText != null) label.text = mDefaultText;
    }
}

/// <summary>
/// Shows the paragraphs added to it on its label, oldest first, keeping the last hundred.
/// </summary>
public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    const int ParagraphHistory = 100;

    List<string> mParagraphs = new List<string>();

    /// <summary>Adds a paragraph and shows the list.</summary>
    public void Add(string text)
    {
        mParagraphs.Add(text ?? string.Empty);
        while (mParagraphs.Count > ParagraphHistory) mParagraphs.RemoveAt(0);
        Rebuild();
    }

    /// <summary>Removes every paragraph.</summary>
    public void Clear()
    {
        mParagraphs.Clear();
        Rebuild();
    }

    void Rebuild()
    {
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}
