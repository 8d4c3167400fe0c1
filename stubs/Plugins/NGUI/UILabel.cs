// Stand-in for NGUI's UILabel (Tasharen Entertainment's NGUI asset): a widget that holds text
// and its style. Nothing is drawn; a label that resizes itself to its text works out its size
// with NGUIText's plain measure.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Outline8,
    }

    public enum Overflow
    {
        ShrinkContent,
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] string mText = string.Empty;
    [SerializeField] int mFontSize = 16;
    UIFont mFont;
    [SerializeField] FontStyle mFontStyle = FontStyle.Normal;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] int mSpacingX = 0;
    [SerializeField] int mSpacingY = 0;
    [SerializeField] int mMaxLineCount = 0;
    [SerializeField] bool mApplyGradient = false;
    [SerializeField] Color mGradientTop = Color.white;
    [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] Vector2 mEffectDistance = Vector2.one;

    /// <summary>The label's text, markup included.</summary>
    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = string.Empty;
            if (mText == value) return;
            mText = value;
            ProcessText();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            value = Mathf.Clamp(value, 0, 256);
            if (mFontSize == value) return;
            mFontSize = value;
            ProcessText();
        }
    }

    public UIFont bitmapFont
    {
        get { return mFont; }
        set { mFont = value; }
    }

    public FontStyle fontStyle
    {
        get { return mFontStyle; }
        set { mFontStyle = value; }
    }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set { mAlignment = value; }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            if (mOverflow == value) return;
            mOverflow = value;
            ProcessText();
        }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set
        {
            if (mSpacingX == value) return;
            mSpacingX = value;
            ProcessText();
        }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set
        {
            if (mSpacingY == value) return;
            mSpacingY = value;
            ProcessText();
        }
    }

    /// <summary>Most lines the label shows; 0 for no limit.</summary>
    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set
        {
            if (mMaxLineCount == value) return;
            mMaxLineCount = Mathf.Max(value, 0);
            ProcessText();
        }
    }

    public bool applyGradient
    {
        get { return mApplyGradient; }
        set { mApplyGradient = value; }
    }

    public Color gradientTop
    {
        get { return mGradientTop; }
        set { mGradientTop = value; }
    }

    public Color gradientBottom
    {
        get { return mGradientBottom; }
        set { mGradientBottom = value; }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set { mEffectStyle = value; }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }

    public Vector2 effectDistance
    {
        get { return mEffectDistance; }
        set { mEffectDistance = value; }
    }

    public override int width
    {
        get { return base.width; }
        set
        {
            base.width = value;
            if (mOverflow == Overflow.ResizeHeight) ProcessText();
        }
    }

    /// <summary>
    /// Loads this label's settings into NGUIText, so that what is measured next is measured as
    /// this label would print it.
    /// </summary>
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.spacingX = mSpacingX;
        NGUIText.spacingY = mSpacingY;
        NGUIText.rectWidth = mOverflow == Overflow.ResizeFreely ? 1000000 : mWidth;
        NGUIText.rectHeight = (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ? 1000000 : mHeight;
        NGUIText.maxLines = mMaxLineCount;
        NGUIText.encoding = true;
        NGUIText.Update();
    }

    /// <summary>
    /// Wraps the text into this label's width and the given height. Returns whether all of it
    /// fits; finalText holds what does.
    /// </summary>
    public bool Wrap(string text, out string finalText, int height)
    {
        UpdateNGUIText();
        NGUIText.rectHeight = height;
        return NGUIText.WrapText(text, out finalText);
    }

    /// <summary>
    /// Resizes a label that follows its text: to the printed size for ResizeFreely, to the
    /// wrapped height for ResizeHeight. Sizes are kept even, as NGUI keeps them.
    /// </summary>
    void ProcessText()
    {
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;

        UpdateNGUIText();
        string printed = mText;
        if (mOverflow == Overflow.ResizeHeight) NGUIText.WrapText(mText, out printed);

        Vector2 size = NGUIText.CalculatePrintedSize(printed);
        if (mOverflow == Overflow.ResizeFreely)
        {
            int w = Mathf.Max(Mathf.CeilToInt(size.x), minWidth);
            if ((w & 1) == 1) ++w;
            mWidth = w;
        }
        int h = Mathf.Max(Mathf.CeilToInt(size.y), minHeight);
        if ((h & 1) == 1) ++h;
        mHeight = h;
    }

    /// <summary>
    /// Snaps the label to whole pixels; a label that follows its text is measured again first.
    /// </summary>
    public override void MakePixelPerfect()
    {
        ProcessText();
        base.MakePixelPerfect();
    }
}
