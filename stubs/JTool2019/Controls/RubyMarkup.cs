// Stand-in for the missing JTool2019 library: the parser for the "base(ruby)" markup of RubyTextBlock.

using System.Collections.Generic;

namespace System.Windows.Controls
{
    /// <summary>
    /// Splits a lyric line such as "これは五十鈴(いすず)の車(くるま)" into runs of base text, each with
    /// the ruby drawn above it or null. The base of a ruby is the run of CJK ideographs right before
    /// the "(", or, if the character before it is not an ideograph, the run of non-space non-CJK
    /// characters (a word) right before it. A "(" with no such base, with nothing inside, or without
    /// a matching ")" stays literal text.
    /// </summary>
    internal static class RubyMarkup
    {
        /// <summary>Returns the runs of the line in order; plain runs have a null Ruby.</summary>
        public static List<(string Base, string Ruby)> Parse(string text)
        {
            var runs = new List<(string Base, string Ruby)>();
            int plainStart = 0;
            int open;
            int searchFrom = 0;
            while ((open = text.IndexOf('(', searchFrom)) >= 0)
            {
                int close = text.IndexOf(')', open + 1);
                if (close < 0)
                {
                    break;
                }

                // A later "(" before the ")" leaves this one unmatched; try from the later one.
                int nextOpen = text.IndexOf('(', open + 1, close - open - 1);
                if (nextOpen >= 0)
                {
                    searchFrom = nextOpen;
                    continue;
                }

                int baseStart = FindBaseStart(text, plainStart, open);
                if (baseStart == open || close == open + 1)
                {
                    searchFrom = open + 1;
                    continue;
                }

                if (baseStart > plainStart)
                {
                    runs.Add((text.Substring(plainStart, baseStart - plainStart), null));
                }

                runs.Add((text.Substring(baseStart, open - baseStart), text.Substring(open + 1, close - open - 1)));
                plainStart = searchFrom = close + 1;
            }

            if (plainStart < text.Length)
            {
                runs.Add((text.Substring(plainStart), null));
            }

            return runs;
        }

        /// <summary>Finds where the base before the "(" at <paramref name="open"/> starts, not before <paramref name="limit"/>.</summary>
        private static int FindBaseStart(string text, int limit, int open)
        {
            int start = open;
            if (start > limit && IsIdeograph(text[start - 1]))
            {
                while (start > limit && IsIdeograph(text[start - 1]))
                {
                    start--;
                }
            }
            else
            {
                while (start > limit && IsWordCharacter(text[start - 1]))
                {
                    start--;
                }
            }

            return start;
        }

        /// <summary>CJK ideographs, plus 々 〆 〇 ヶ, which are written inside kanji words.</summary>
        private static bool IsIdeograph(char c)
        {
            return (c >= '\u4E00' && c <= '\u9FFF')   // CJK Unified Ideographs
                || (c >= '\u3400' && c <= '\u4DBF')   // CJK Unified Ideographs Extension A
                || (c >= '\uF900' && c <= '\uFAFF')   // CJK Compatibility Ideographs
                || c == '々' || c == '〆' || c == '〇' || c == 'ヶ';
        }

        /// <summary>A character of a non-CJK word: not a space, not CJK or full-width, not a parenthesis.</summary>
        private static bool IsWordCharacter(char c)
        {
            bool cjk = (c >= '\u2E80' && c <= '\u9FFF')   // CJK radicals, punctuation, kana, ideographs
                || (c >= '\uF900' && c <= '\uFAFF')       // CJK Compatibility Ideographs
                || (c >= '\uFF00' && c <= '\uFFEF');      // half-width and full-width forms
            return !cjk && !char.IsWhiteSpace(c) && c != '(' && c != ')';
        }
    }
}
