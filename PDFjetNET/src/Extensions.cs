using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace PDFjet.NET
{
    /// <summary>
    /// Extension methods that draw and measure text in runs, giving CJK characters a CJK font,
    /// Cyrillic characters an embedded serif font and everything else the caller's font, so that
    /// mixed-script strings render in one call.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Fills the range table that DetectCJKFont and CharIsCJK search; the ranges do not
        /// overlap, so the order of adding them does not change which one matches. No range maps to
        /// ChineseTraditional, so detection never returns it.
        /// </summary>
        static Extensions()
        {
            var unicodeRanges = new List<UnicodeRange>();
            unicodeRanges.Add(new UnicodeRange(0x1100, 0x11FF, ECJKFont.Korean));
            unicodeRanges.Add(new UnicodeRange(0x3130, 0x318F, ECJKFont.Korean));
            unicodeRanges.Add(new UnicodeRange(0xAC00, 0xD7A7, ECJKFont.Korean));

            unicodeRanges.Add(new UnicodeRange(0x3040, 0x309F, ECJKFont.Japanese));
            unicodeRanges.Add(new UnicodeRange(0x30A0, 0x30FF, ECJKFont.Japanese));
            unicodeRanges.Add(new UnicodeRange(0x31F0, 0x31FF, ECJKFont.Japanese));

            unicodeRanges.Add(new UnicodeRange(0x3400, 0x4DBF, ECJKFont.ChineseSimplified));
            // Kanji share this block with Chinese, so Japanese text with more kanji than kana is
            // counted as ChineseSimplified.
            unicodeRanges.Add(new UnicodeRange(0x4E00, 0x9FFF, ECJKFont.ChineseSimplified));

            unicodeRanges.Add(new UnicodeRange(0x3100, 0x312F, ECJKFont.ChineseSimplified));
            unicodeRanges.Add(new UnicodeRange(0x31A0, 0x31BF, ECJKFont.ChineseSimplified));
            unicodeRanges.Add(new UnicodeRange(0x2F00, 0x2FDF, ECJKFont.ChineseSimplified));

            _ranges = unicodeRanges;
        }

        /// <summary>
        /// CJKFontFor relies on this numeric order: every value up to Korean names a real font and
        /// Unknown comes last.
        /// </summary>
        public enum ECJKFont
        {
            ChineseSimplified = 0,

            ChineseTraditional = 1,

            Japanese = 2,

            Korean = 3,

            Unknown = 4
        }

        /// <summary>
        /// A closed interval of UTF-16 code units, both bounds inclusive, tied to the script it
        /// signals.
        /// </summary>
        private class UnicodeRange
        {
            public int From { get; }
            public int To { get; }
            public ECJKFont Font { get; }

            public UnicodeRange(int from, int to, ECJKFont font)
            {
                From = from;
                To = to;
                Font = font;
            }

            public bool Matches(int @char)
            {
                return @char >= From && @char <= To;
            }
        }

        /// <summary>
        /// Together with _cyrillicFont, a one-entry cache: the font belongs to the PDF held here,
        /// and passing a different PDF loads a new font and replaces both.
        /// </summary>
        private static PDF _pdf;
        private static Font _cyrillicFont;

        private static List<UnicodeRange> _ranges;

        /// <summary>
        /// Picks the CJK font from the whole string first, so each call creates a new Font whenever
        /// str contains CJK ranges.
        /// </summary>
        public static void DrawStringWithUnicodeSupport(this Page page, PDF pdf, Font requestedFont, string str, float x, float y)
        {
            DrawStringWithUnicodeSupport(page, pdf, requestedFont, pdf.CJKFontFor(requestedFont, str), str, x, y);
        }

        /// <summary>
        /// The font for the CJK script that most of str is in, at the requested font's size, or the
        /// requested font when str has none.
        /// </summary>
        public static Font CJKFontFor(this PDF pdf, Font requestedFont, string str)
        {
            Font cjkFont = null;
            var detectedCjkFont = DetectCJKFont(str);
            // Unknown must be kept out here because FontNameForECJKFont throws for it. For
            // example, text that is mostly Hangul gives Korean and so AdobeMyungjoStd-Medium.
            if (detectedCjkFont != ECJKFont.Unknown && detectedCjkFont <= ECJKFont.Korean)
            {
                cjkFont = new Font(pdf, FontNameForECJKFont(detectedCjkFont), CodePage.UNICODE);
            }
            else
            {
                cjkFont = requestedFont;
            }

            // Sizes the new CJK font to match; when requestedFont is returned itself this leaves
            // its size unchanged.
            cjkFont.SetSize(requestedFont.GetSize());
            return cjkFont;
        }

        /// <summary>
        /// The width that DrawStringWithUnicodeSupport with these fonts gives str: each character
        /// measured in the font that draws it.
        /// </summary>
        public static float StringWidthWithUnicodeSupport(this Font requestedFont, PDF pdf, Font cjkFont, string str)
        {
            var cyrillicFont = GetCyrillicFont(pdf);
            // Resizes the shared cached font, so a later call with a different size changes it for
            // every user.
            cyrillicFont.SetSize(requestedFont.GetSize());
            return str.Sum(c => (CharIsCJK(c) ? cjkFont : CharIsCyrillic(c) ? cyrillicFont : requestedFont).StringWidth(c.ToString()));
        }

        public static void DrawStringWithUnicodeSupport(this Page page, PDF pdf, Font requestedFont, Font cjkFont, string str, float x, float y)
        {
            var cyrillicFont = GetCyrillicFont(pdf);

            cyrillicFont.SetSize(requestedFont.GetSize());

            // 0 is the requested font, 1 CJK and 2 Cyrillic, matching DrawUnicodeString.
            var fontInUse = 0;

            var strBuffer = new StringBuilder();
            // Each script change flushes the buffered run, then starts a new one. For "abДж漢" this
            // draws "ab" in the requested font, "Дж" in the Cyrillic font and "漢" in the CJK font,
            // each starting where the previous ended. A string starting with CJK first flushes an
            // empty run, which draws nothing and adds zero width.
            for (var i = 0; i < str.Length; i++)
            {
                var character = str[i];

                // CJK is checked before Cyrillic: the ranges of DetectCJKFont, Hangul included,
                // plus full-width forms and CJK punctuation go to the CJK font.
                if (CharIsCJK(character)) // CJK character detected;
                {
                    if (fontInUse != 1) // Not currently CJK! Time to switch.
                    {
                        DrawUnicodeString(page, strBuffer, fontInUse, requestedFont, cjkFont, cyrillicFont, ref x, ref y);
                        fontInUse = 1;
                    }
                }
                else if (CharIsCyrillic(character) && cyrillicFont != null)
                {
                    if (fontInUse != 2)
                    {
                        DrawUnicodeString(page, strBuffer, fontInUse, requestedFont, cjkFont, cyrillicFont, ref x, ref y); // Not currently Cyrillic! Time to switch.
                        fontInUse = 2;
                    }
                }
                else
                {
                    if (fontInUse != 0) // Not currently standard! Time to switch.
                    {
                        DrawUnicodeString(page, strBuffer, fontInUse, requestedFont, cjkFont, cyrillicFont, ref x, ref y);
                        fontInUse = 0;
                    }
                }

                // Appended after the flush so the character opens the new run rather than ending
                // the old one.
                strBuffer.Append(character);
            }

            // Print remaining part
            DrawUnicodeString(page, strBuffer, fontInUse, requestedFont, cjkFont, cyrillicFont, ref x, ref y);
        }

        /// <summary>
        /// Counts the characters falling in each script's ranges and returns the script with the
        /// highest count, or Unknown when none match. For "カタカナ漢字", Japanese scores 4 and
        /// ChineseSimplified 2, so Japanese wins. On a tie the result is whichever tied entry the
        /// dictionary enumerates first.
        /// </summary>
        public static ECJKFont DetectCJKFont(string input)
        {
            var fontRangeOccurrences = new Dictionary<ECJKFont, int>();

            foreach (var c in input)
            {
                var fontRange = _ranges.FirstOrDefault(x => x.Matches(c));

                if (fontRange != null)
                {
                    int count;
                    // A missing key leaves count at 0, so the first hit stores 1.
                    fontRangeOccurrences.TryGetValue(fontRange.Font, out count);
                    fontRangeOccurrences[fontRange.Font] = count + 1;
                }
            }

            if (fontRangeOccurrences.Count == 0)
            {
                return ECJKFont.Unknown;
            }

            var maxRange = fontRangeOccurrences.Values.Max();

            return fontRangeOccurrences.FirstOrDefault(x => x.Value == maxRange).Key;
        }

        /// <summary>
        /// fontInUse selects requestedFont (0), cjkFont (1) or cyrillicFont (2); any other value falls
        /// back to requestedFont.
        /// </summary>
        private static void DrawUnicodeString(this Page page, StringBuilder buf, int fontInUse, Font requestedFont, Font cjkFont, Font cyrillicFont, ref float x, ref float y)
        {
            // Any value other than 1 or 2 falls back to requestedFont.
            Font curFont = requestedFont;
            if (fontInUse == 1)
            {
                curFont = cjkFont;
            }
            else if (fontInUse == 2)
            {
                curFont = cyrillicFont;
            }
            var s = buf.ToString();            
            page.DrawString(curFont, s, x, y);
            // Advances x by the run's width so the next run starts right after it; y is never
            // changed.
            x += curFont.StringWidth(s);
            // Clears the buffer so the caller can reuse it for the next run.
            buf.Length = 0;
        }

        /// <summary>
        /// Broader than DetectCJKFont: full-width forms such as U+FF01 switch to the CJK font even
        /// though they do not affect detection, so a string made only of them draws with
        /// requestedFont via CJKFontFor.
        /// </summary>
        private static bool CharIsCJK(int @char)
        {
            return (@char >= 0x3000 && @char <= 0x30FF) || (@char >= 0xFF00 && @char <= 0xFFEF) || (@char >= 0x4E00 && @char <= 0x9FAF) || _ranges.Any(x => x.Matches(@char));
        }

        private static bool CharIsCyrillic(int @char)
        {
            // Covers the Cyrillic and Cyrillic Supplement blocks.
            return @char >= 0x0400 && @char <= 0x052F;
        }

        /// <summary>
        /// Compares PDFs by reference, so the embedded font is loaded once per document rather than
        /// once per call.
        /// </summary>
        private static Font GetCyrillicFont(PDF pdf)
        {
            if (_cyrillicFont != null && _pdf == pdf)
            {
                return _cyrillicFont;
            }

            var assembly = typeof(Extensions).GetTypeInfo().Assembly;
            // The resource stream is disposed as soon as the Font constructor returns.
            using (var stream = assembly.GetManifestResourceStream("DejaVuLGCSerif.ttf"))
            {
                _cyrillicFont = new Font(pdf, stream);
            }
            _pdf = pdf;

            return _cyrillicFont;
        }

        /// <summary>
        /// Maps a detected script to a CJK font name; Unknown, or any other value not listed,
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static string FontNameForECJKFont(ECJKFont font)
        {
            switch(font)
            {                          
                case ECJKFont.ChineseSimplified:
                    return "STHeitiSC-Light";
                case ECJKFont.ChineseTraditional:
                    return "AdobeMingStd-Light";
                case ECJKFont.Japanese:
                    return "KozMinProVI-Regular";
                case ECJKFont.Korean:
                    return "AdobeMyungjoStd-Medium";
                default:
                    throw new ArgumentOutOfRangeException(nameof(font));
            }
        }
    }
}
