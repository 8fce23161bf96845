// Stand-in for NGUI's UILabel: keeps the text, font settings, effect and gradient; lays the text out with a fixed-advance measure (half an em for ASCII, a full em otherwise) to give printedSize, wrapping and shrinking.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Setters for text, font size, spacing and overflow lay the text out again at once; the font,
/// effect, gradient and alignment setters only mark the label changed. Reading printedSize,
/// finalFontSize or localSize, or running a hit test, first re-runs ProcessText if a change is
/// pending. ProcessText wraps the text with its tags stripped, then either shrinks the size or
/// resizes the widget, as the overflow method says. It also records each shown character's position
/// and its index in the raw text, which the hit tests and URL lookup use.
/// </summary>
public class UILabel : UIWidget
{
    // A label made for a field _labelX is the face of the button the prefab wired to the holder's one public method that opens
    // a dialog named by X's last two words (_labelSelectTextLanguage: CreateSwitchTextLanguageDialog()).
    internal override void OnFilled(Component holder, string field)
    {
        if (!field.StartsWith("_label") || !(holder is MonoBehaviour mb)) return;
        var words = System.Text.RegularExpressions.Regex.Matches(field, "[A-Z][a-z]*");
        if (words.Count < 2) return;
        string named = words[words.Count - 2].Value + words[words.Count - 1].Value;
        var ms = holder.GetType().GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
            .Where(m => m.GetParameters().Length == 0 && m.Name.EndsWith("Dialog") && m.Name.Contains(named)).ToArray();
        if (ms.Length == 1) gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(mb, ms[0].Name));
    }

    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeHeight, ResizeFreely }

    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    [SerializeField] Font mTrueTypeFont;
    [NonSerialized] UIFont mFont;
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] Vector2 mEffectDistance = Vector2.one;
    [SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] bool mApplyGradient = false;
    [SerializeField] Color mGradientTop = Color.white;
    [SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
    [SerializeField] int mSpacingX = 0;
    [SerializeField] int mSpacingY = 0;
    [SerializeField] int mMaxLineCount = 0;
    [SerializeField] bool mEncoding = true;

    string mProcessedText;
    Vector2 mPrintedSize;
    int mFinalFontSize;
    bool mShouldBeProcessed = true;
    // Character index -> local position of its lower-left corner, from the last layout.
    readonly List<Vector2> mCharPos = new List<Vector2>();
    readonly List<int> mCharIndex = new List<int>();

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null) value = "";
            if (mText == value) return;
            mText = value;
            MarkAsChanged();
            ProcessText();
        }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            value = Mathf.Clamp(value, 0, 256);
            if (mFontSize != value)
            {
                mFontSize = value;
                MarkAsChanged();
                ProcessText();
            }
        }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set
        {
            if (mTrueTypeFont != value)
            {
                mTrueTypeFont = value;
                if (value != null) mFont = null;
                MarkAsChanged();
            }
        }
    }

    public UIFont bitmapFont
    {
        get { return mFont; }
        set
        {
            if (mFont != value)
            {
                mFont = value;
                if (value != null) mTrueTypeFont = null;
                MarkAsChanged();
            }
        }
    }

    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; MarkAsChanged(); } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; MarkAsChanged(); } }
    public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; MarkAsChanged(); } }
    public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; MarkAsChanged(); } }
    public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; MarkAsChanged(); } }
    public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; MarkAsChanged(); } }

    public int spacingX { get { return mSpacingX; } set { mSpacingX = value; MarkAsChanged(); ProcessText(); } }
    public int spacingY { get { return mSpacingY; } set { mSpacingY = value; MarkAsChanged(); ProcessText(); } }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set
        {
            if (mOverflow != value)
            {
                mOverflow = value;
                MarkAsChanged();
                ProcessText();
            }
        }
    }

    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; MarkAsChanged(); } }

    public int finalFontSize
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return mFinalFontSize;
        }
    }

    public Vector2 printedSize
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return mPrintedSize;
        }
    }

    public override Vector2 localSize
    {
        get
        {
            if (mShouldBeProcessed) ProcessText();
            return base.localSize;
        }
    }

    public override void MarkAsChanged()
    {
        base.MarkAsChanged();
        mShouldBeProcessed = true;
    }

    // Width of one character at the given size.
    float Advance(char c, int size)
    {
        if (c == '\n') return 0f;
        return (c < 0x80 ? size * 0.5f : size) + mSpacingX;
    }

    // Text shown, without NGUI's [colour] and [b]-style encoding tags.
    string StripEncoding(string s)
    {
        if (!mEncoding || s.IndexOf('[') < 0) return s;
        StringBuilder sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '[')
            {
                int close = s.IndexOf(']', i);
                if (close > i && close - i <= 8 && IsTag(s.Substring(i + 1, close - i - 1)))
                {
                    i = close;
                    continue;
                }
            }
            sb.Append(s[i]);
        }
        return sb.ToString();
    }

    static bool IsTag(string t)
    {
        if (t == "-" || t == "b" || t == "/b" || t == "i" || t == "/i" || t == "u" || t == "/u" || t == "s" || t == "/s" || t == "sub" || t == "/sub" || t == "sup" || t == "/sup" || t == "c" || t == "/c" || t == "/url") return true;
        if (t.StartsWith("url=")) return true;
        if (t.Length != 6 && t.Length != 8) return false;
        foreach (char c in t)
            if (!Uri.IsHexDigit(c)) return false;
        return true;
    }

    // Wraps text at width with the given size; returns the lines.
    List<string> Layout(string s, int size, float maxWidth)
    {
        List<string> lines = new List<string>();
        StringBuilder line = new StringBuilder();
        float x = 0f;
        foreach (char c in s)
        {
            if (c == '\r') continue;
            if (c == '\n')
            {
                lines.Add(line.ToString());
                line.Clear();
                x = 0f;
                continue;
            }
            float adv = Advance(c, size);
            // A line breaks before whichever character would overflow, even in the middle of a
            // word, so lines can differ from NGUI, which wraps at spaces and splits a word only
            // when it cannot fit on a line.
            if (maxWidth > 0f && x + adv > maxWidth + 0.01f && line.Length > 0)
            {
                lines.Add(line.ToString());
                line.Clear();
                x = 0f;
                if (c == ' ') continue;
            }
            line.Append(c);
            x += adv;
        }
        lines.Add(line.ToString());
        return lines;
    }

    float LineWidth(string l, int size)
    {
        float w = 0f;
        foreach (char c in l) w += Advance(c, size);
        return w;
    }

    // Measures and wraps the text for the current size and overflow method; resizes the label for
    // ResizeFreely and ResizeHeight, shrinks the font for ShrinkContent.
    public void ProcessText()
    {
        mShouldBeProcessed = false;
        string shown = StripEncoding(mText ?? "");
        bool resizeWidth = mOverflow == Overflow.ResizeFreely;
        bool resizeHeight = mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight;
        int size = mFontSize;
        List<string> lines;
        for (;;)
        {
            lines = Layout(shown, size, resizeWidth ? 0f : mWidth);
            if (mMaxLineCount > 0 && lines.Count > mMaxLineCount && mOverflow != Overflow.ShrinkContent)
                lines.RemoveRange(mMaxLineCount, lines.Count - mMaxLineCount);
            float h = lines.Count * (size + mSpacingY) - mSpacingY;
            bool fits = (mMaxLineCount == 0 || lines.Count <= mMaxLineCount) && (resizeHeight || h <= mHeight + 0.01f);
            if (mOverflow != Overflow.ShrinkContent || fits || size <= 1) break;
            size--;
        }
        if (mOverflow == Overflow.ClampContent && !resizeHeight)
        {
            int fitLines = Mathf.Max(1, Mathf.FloorToInt((mHeight + mSpacingY) / (float)(size + mSpacingY)));
            if (lines.Count > fitLines) lines.RemoveRange(fitLines, lines.Count - fitLines);
        }
        mFinalFontSize = size;

        float maxW = 0f;
        foreach (string l in lines) maxW = Mathf.Max(maxW, LineWidth(l, size));
        float totalH = lines.Count * (size + mSpacingY) - mSpacingY;
        if (shown.Length == 0) { maxW = 0f; totalH = 0f; }
        mPrintedSize = new Vector2(Mathf.Ceil(maxW), Mathf.Ceil(totalH));
        mProcessedText = string.Join("\n", lines);

        if (resizeWidth) mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(mPrintedSize.x));
        if (resizeHeight) mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mPrintedSize.y));

        // Remember where each shown character sits (left-aligned lines from the top edge).
        mCharPos.Clear();
        mCharIndex.Clear();
        Vector2 po = pivotOffset;
        float left = -po.x * mWidth;
        float top = -po.y * mHeight + mHeight;
        int src = 0;
        string raw = mText ?? "";
        for (int li = 0; li < lines.Count; li++)
        {
            float x = left;
            float y = top - (li + 1) * (size + mSpacingY) + mSpacingY;
            foreach (char c in lines[li])
            {
                while (src < raw.Length && raw[src] != c) src++;
                mCharPos.Add(new Vector2(x, y));
                mCharIndex.Add(src < raw.Length ? src : raw.Length - 1);
                if (src < raw.Length) src++;
                x += Advance(c, size);
            }
        }
    }

    // Wraps text into the label's current width (the text set is the one given; wrapping is applied
    // when the label lays it out).
    public void SetWrapText(string value)
    {
        text = value;
        ProcessText();
    }

    // Re-applies the font settings and lays the text out again.
    // The project's addition: lays the text out again with the font as it is now (after the
    // font cache was cleared).
    public void RefreshCustom()
    {
        MarkAsChanged();
        ProcessText();
    }

    public void InitializeFont()
    {
        MarkAsChanged();
        ProcessText();
    }

    // Index in text of the character nearest to the world position, or -1 when there is none.
    public int GetCharacterIndexAtPosition(Vector3 worldPos, bool precise)
    {
        // precise is ignored and the nearest character is always returned, whereas NGUI with
        // precise true gives -1 unless the point lies over a character; so GetUrlAtPosition here
        // also finds a link for points beside it.
        return NearestChar(cachedTransform.InverseTransformPoint(worldPos), null);
    }

    // Like GetCharacterIndexAtPosition, but only characters inside the given [start, end] ranges count.
    public int GetCharacterIndexAtPositionRangeSpecification(Vector3 worldPos, List<int[]> ranges)
    {
        return NearestChar(cachedTransform.InverseTransformPoint(worldPos), ranges);
    }

    int NearestChar(Vector3 local, List<int[]> ranges)
    {
        if (mShouldBeProcessed) ProcessText();
        int best = -1;
        float bestDist = float.MaxValue;
        int size = mFinalFontSize;
        for (int i = 0; i < mCharPos.Count; i++)
        {
            int idx = mCharIndex[i];
            if (ranges != null)
            {
                bool inside = false;
                foreach (int[] r in ranges)
                    if (r != null && r.Length >= 2 && idx >= r[0] && idx <= r[1]) { inside = true; break; }
                if (!inside) continue;
            }
            Vector2 center = mCharPos[i] + new Vector2(size * 0.25f, size * 0.5f);
            float d = (new Vector2(local.x, local.y) - center).sqrMagnitude;
            if (d < bestDist)
            {
                bestDist = d;
                best = idx;
            }
        }
        return best;
    }

    // The [url=...] link under the world position, or null.
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        int index = GetCharacterIndexAtPosition(worldPos, true);
        return index < 0 ? null : GetUrlAtCharacterIndex(index);
    }

    public string GetUrlAtCharacterIndex(int characterIndex)
    {
        string s = mText ?? "";
        if (characterIndex < 0 || characterIndex >= s.Length) return null;
        int start = s.LastIndexOf("[url=", characterIndex, System.StringComparison.Ordinal);
        if (start < 0) return null;
        int close = s.IndexOf(']', start);
        int end = s.IndexOf("[/url]", start, System.StringComparison.Ordinal);
        if (close < 0 || end < 0 || characterIndex > end) return null;
        return s.Substring(start + 5, close - start - 5);
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ProcessText();
    }
}
