/*
 * Wraps every case-insensitive match of any comma-separated keyword in a span with the given
 * background color, and $0 keeps the matched text's casing. Keywords are trimmed, regex-escaped
 * and optionally bounded by \b for whole words, and each pattern runs on the output of the
 * previous replacement.
 */
using Microsoft.AspNetCore.Components.Forms;
using System.Text.RegularExpressions;

namespace Galvinia.TraceNetCloud.BlazorUI.Helper
{
    public static class StringHelper
    {
        public static string HighlightKeyWords(this string text, string keywords, string color, bool fullMatch = false)
        {
            if (string.IsNullOrWhiteSpace(text) || string.IsNullOrWhiteSpace(keywords) || string.IsNullOrWhiteSpace(color))
            {
                return text;
            }

            var words = keywords.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Where(word => !string.IsNullOrWhiteSpace(word));
            var patterns = words.Select(word =>
                fullMatch ? $"\\b{Regex.Escape(word.Trim())}\\b" : Regex.Escape(word.Trim()));

            return patterns.Aggregate(text, (current, pattern) =>
                Regex.Replace(current, pattern, $"<span style='background-color:{color}'>$0</span>",
                    RegexOptions.IgnoreCase));

        }
    }
}
