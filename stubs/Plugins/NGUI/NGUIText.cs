// Stands in for NGUI's NGUIText: text measured with plain metrics (half the font size a glyph, a full one for wide CJK glyphs), nothing drawn.
using System.Text.RegularExpressions;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
    }

    private static readonly Regex s_Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

    // Settings of the label measured last (UILabel.UpdateNGUIText); a rectWidth of 0 never wraps.
    internal static int fontSize = 16;
    internal static float spacingX;
    internal static float spacingY;
    internal static int rectWidth;

    private static string StripSymbols(string text)
    {
        return text == null ? string.Empty : s_Markup.Replace(text, string.Empty);
    }

    /// <summary>Width of the widest line and height of all lines, wrapping at rectWidth.</summary>
    public static Vector2 CalculatePrintedSize(string text)
    {
        text = StripSymbols(text);
        if (text.Length == 0)
        {
            return Vector2.zero;
        }
        float x = 0f;
        float maxWidth = 0f;
        int lines = 1;
        foreach (char c in text)
        {
            if (c == '\n')
            {
                ++lines;
                x = 0f;
                continue;
            }
            float w = (c >= 0x1100 ? fontSize : fontSize * 0.5f) + spacingX;
            if (rectWidth > 0 && x > 0f && x + w > rectWidth)
            {
                ++lines;
                x = 0f;
            }
            x += w;
            maxWidth = Mathf.Max(maxWidth, x);
        }
        return new Vector2(maxWidth, lines * (fontSize + spacingY) - spacingY);
    }
}
