// Stand-in for NGUI's NGUIText (Tasharen Entertainment's NGUI asset): the shared text settings
// and the text helpers (markup parsing, stripping, measuring, wrapping). Nothing is drawn, so
// text is measured plainly: a character above code 127 is one font size wide, any other half of
// it, plus the character spacing; a line is one font size high, plus the line spacing.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
    }

    /// <summary>Settings of the label being measured, loaded by UILabel.UpdateNGUIText.</summary>
    public static int fontSize = 16;
    public static float spacingX = 0f;
    public static float spacingY = 0f;
    public static int rectWidth = 1000000;
    public static int rectHeight = 1000000;
    public static int maxLines = 0;
    public static bool encoding = true;

    /// <summary>Height of one line with its spacing, worked out by Update.</summary>
    public static float finalLineHeight = 16f;

    /// <summary>
    /// Works out the derived sizes from the current settings; called after they change.
    /// </summary>
    public static void Update()
    {
        if (fontSize < 1) fontSize = 1;
        finalLineHeight = fontSize + spacingY;
    }

    /// <summary>Width of one character.</summary>
    static float GlyphWidth(char ch)
    {
        return (ch > 127 ? fontSize : Mathf.Ceil(fontSize * 0.5f)) + spacingX;
    }

    /// <summary>
    /// Size of the text printed on as many lines as it has line breaks (markup not counted when
    /// encoding is on).
    /// </summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        if (encoding) text = StripSymbols(text);

        float maxWidth = 0f;
        float width = 0f;
        int lines = 1;
        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];
            if (ch == '\n')
            {
                maxWidth = Mathf.Max(maxWidth, width);
                width = 0f;
                ++lines;
                continue;
            }
            if (ch < ' ') continue;
            width += GlyphWidth(ch);
        }
        maxWidth = Mathf.Max(maxWidth, width);
        if (maxWidth > 0f) maxWidth -= spacingX;
        return new Vector2(maxWidth, lines * finalLineHeight - spacingY);
    }

    /// <summary>
    /// Breaks the text into lines no wider than rectWidth, keeping at most maxLines lines (0: no
    /// limit) and as many as fit in rectHeight. Words are kept whole where a space allows it.
    /// Returns false when the text had to be cut.
    /// </summary>
    public static bool WrapText(string text, out string finalText)
    {
        if (string.IsNullOrEmpty(text))
        {
            finalText = string.Empty;
            return true;
        }

        int lineLimit = maxLines > 0 ? maxLines : int.MaxValue;
        float lineHeight = finalLineHeight;
        if (lineHeight > 0f)
        {
            int byHeight = Mathf.FloorToInt((rectHeight + spacingY) / lineHeight);
            if (byHeight < 1) byHeight = 1;
            if (byHeight < lineLimit) lineLimit = byHeight;
        }

        List<string> lines = new List<string>();
        StringBuilder line = new StringBuilder();
        float width = 0f;
        int lastSpace = -1;
        bool fits = true;

        for (int i = 0; i < text.Length; ++i)
        {
            char ch = text[i];

            if (encoding && ch == '[')
            {
                int index = i;
                int sub = 0;
                bool bold = false, italic = false, underline = false, strike = false, ignoreColor = false;
                if (ParseSymbol(text, ref index, null, false, ref sub, ref bold, ref italic, ref underline, ref strike, ref ignoreColor))
                {
                    line.Append(text, i, index - i);
                    i = index - 1;
                    continue;
                }
            }

            if (ch == '\n')
            {
                lines.Add(line.ToString());
                line.Length = 0;
                width = 0f;
                lastSpace = -1;
                if (lines.Count >= lineLimit)
                {
                    fits = i + 1 >= text.Length;
                    break;
                }
                continue;
            }

            float w = GlyphWidth(ch);
            if (width + w - spacingX > rectWidth && line.Length > 0)
            {
                string rest;
                if (ch != ' ' && lastSpace > 0)
                {
                    rest = line.ToString(lastSpace + 1, line.Length - lastSpace - 1);
                    lines.Add(line.ToString(0, lastSpace));
                }
                else
                {
                    rest = string.Empty;
                    lines.Add(line.ToString());
                }
                line.Length = 0;
                line.Append(rest);
                width = PlainWidth(rest);
                lastSpace = -1;
                if (lines.Count >= lineLimit)
                {
                    fits = false;
                    break;
                }
                if (ch == ' ') continue;
            }

            if (ch == ' ') lastSpace = line.Length;
            line.Append(ch);
            width += w;
        }

        if (fits && (line.Length > 0 || lines.Count == 0))
        {
            if (lines.Count < lineLimit) lines.Add(line.ToString());
            else fits = false;
        }

        finalText = string.Join("\n", lines);
        return fits;
    }

    /// <summary>Width of a piece of text on one line, markup not counted.</summary>
    static float PlainWidth(string text)
    {
        if (encoding) text = StripSymbols(text);
        float width = 0f;
        for (int i = 0; i < text.Length; ++i) width += GlyphWidth(text[i]);
        return width;
    }

    /// <summary>
    /// Removes NGUI markup ([rrggbb], [rrggbbaa], [aa], [-], [b], [/b], [i], [u], [s], [c],
    /// [sub], [sup], [url=...], [/url] ...) from the text.
    /// </summary>
    public static string StripSymbols(string text)
    {
        if (text == null) return null;
        StringBuilder sb = null;
        int copied = 0;
        for (int i = 0; i < text.Length; )
        {
            if (text[i] == '[')
            {
                int index = i;
                int sub = 0;
                bool bold = false, italic = false, underline = false, strike = false, ignoreColor = false;
                if (ParseSymbol(text, ref index, null, false, ref sub, ref bold, ref italic, ref underline, ref strike, ref ignoreColor))
                {
                    if (sb == null) sb = new StringBuilder(text.Length);
                    sb.Append(text, copied, i - copied);
                    i = index;
                    copied = index;
                    continue;
                }
            }
            ++i;
        }
        if (sb == null) return text;
        sb.Append(text, copied, text.Length - copied);
        return sb.ToString();
    }

    /// <summary>
    /// Parses the markup tag that starts at index, moving index past it and updating the style
    /// flags; a colour tag pushes its colour onto colors (if given), [-] pops one. Returns false
    /// when no tag starts there.
    /// </summary>
    public static bool ParseSymbol(string text, ref int index, List<Color> colors, bool premultiply, ref int sub, ref bool bold, ref bool italic, ref bool underline, ref bool strike, ref bool ignoreColor)
    {
        int length = text.Length;
        if (index + 3 > length || text[index] != '[') return false;

        if (text[index + 2] == ']')
        {
            if (text[index + 1] == '-')
            {
                if (colors != null && colors.Count > 1) colors.RemoveAt(colors.Count - 1);
                index += 3;
                return true;
            }
            switch (text.Substring(index, 3))
            {
                case "[b]": bold = true; index += 3; return true;
                case "[i]": italic = true; index += 3; return true;
                case "[u]": underline = true; index += 3; return true;
                case "[s]": strike = true; index += 3; return true;
                case "[c]": ignoreColor = true; index += 3; return true;
            }
        }

        if (index + 4 > length) return false;
        if (text[index + 3] == ']')
        {
            switch (text.Substring(index, 4))
            {
                case "[/b]": bold = false; index += 4; return true;
                case "[/i]": italic = false; index += 4; return true;
                case "[/u]": underline = false; index += 4; return true;
                case "[/s]": strike = false; index += 4; return true;
                case "[/c]": ignoreColor = false; index += 4; return true;
            }
            if (IsHex(text[index + 1]) && IsHex(text[index + 2]))
            {
                index += 4;
                return true;
            }
        }

        if (index + 5 > length) return false;
        if (text[index + 4] == ']')
        {
            switch (text.Substring(index, 5))
            {
                case "[sub]": sub = 1; index += 5; return true;
                case "[sup]": sub = 2; index += 5; return true;
            }
        }

        if (index + 6 > length) return false;
        if (text[index + 5] == ']')
        {
            switch (text.Substring(index, 6))
            {
                case "[/sub]": sub = 0; index += 6; return true;
                case "[/sup]": sub = 0; index += 6; return true;
                case "[/url]": index += 6; return true;
            }
        }

        if (text[index + 1] == 'u' && text[index + 2] == 'r' && text[index + 3] == 'l' && text[index + 4] == '=')
        {
            int closing = text.IndexOf(']', index + 4);
            index = closing != -1 ? closing + 1 : length;
            return true;
        }

        if (index + 8 > length) return false;
        if (text[index + 7] == ']' && AllHex(text, index + 1, 6))
        {
            if (colors != null)
            {
                Color c = ParseColor(text, index + 1, false);
                c.a = colors.Count > 0 ? colors[colors.Count - 1].a : 1f;
                if (premultiply && c.a != 1f) c = new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
                colors.Add(c);
            }
            index += 8;
            return true;
        }

        if (index + 10 > length) return false;
        if (text[index + 9] == ']' && AllHex(text, index + 1, 8))
        {
            if (colors != null)
            {
                Color c = ParseColor(text, index + 1, true);
                if (premultiply && c.a != 1f) c = new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
                colors.Add(c);
            }
            index += 10;
            return true;
        }
        return false;
    }

    static bool IsHex(char ch)
    {
        return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F');
    }

    static bool AllHex(string text, int start, int count)
    {
        for (int i = start; i < start + count; ++i) if (!IsHex(text[i])) return false;
        return true;
    }

    static int HexToDecimal(char ch)
    {
        if (ch >= '0' && ch <= '9') return ch - '0';
        if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
        return ch - 'A' + 10;
    }

    static Color ParseColor(string text, int offset, bool withAlpha)
    {
        float r = ((HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1])) / 255f;
        float g = ((HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3])) / 255f;
        float b = ((HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5])) / 255f;
        float a = withAlpha ? ((HexToDecimal(text[offset + 6]) << 4) | HexToDecimal(text[offset + 7])) / 255f : 1f;
        return new Color(r, g, b, a);
    }
}
