using System;
using System.Text.RegularExpressions;

namespace SyncPlanLite.util
{
    /// <summary>
    /// 데이터그리드 필터 텍스트의 '%'(0개 이상 임의 문자) 패턴 판별과 매칭입니다<br/>
    /// ('%'가 없으면 containment, 있으면 LIKE 의미)
    /// </summary>
    public static class WildcardPattern
    {
        private const char Percent = '%';
        private const char Underscore = '_';
        private static readonly string PercentText = Percent.ToString();
        private static readonly string UnderscoreText = Underscore.ToString();
        private const RegexOptions PatternOptions = RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant;

        public static bool HasWildcard(string text) => !string.IsNullOrEmpty(text) && text.Contains(Percent);

        /// <summary>패턴 양 끝에 '%'가 없으면 '%'를 더합니다</summary>
        public static string Surround(string pattern)
        {
            if (string.IsNullOrEmpty(pattern)) return pattern;

            // An empty pattern is returned as is. A single "%" counts as both prefix and suffix
            // and stays "%".
            var prefix = pattern[0] == Percent ? string.Empty : PercentText;
            var suffix = pattern[^1] == Percent ? string.Empty : PercentText;
            return prefix + pattern + suffix;
        }

        /// <summary>
        /// 대소문자 무시·Singleline 조건의 매칭자를 만듭니다<br/>
        /// '%' 없음 = containment(Contains와 동일), '%' 있음 = LIKE('%'는 0개 이상 임의 문자, '_'는 임의 한 문자)
        /// </summary>
        public static Func<string, bool> CreateMatcher(string text)
        {
            // Without '%' the text is treated literally, including any '_', and matching is
            // ordinal and case-insensitive.
            if (!HasWildcard(text)) return value => value.Contains(text, StringComparison.OrdinalIgnoreCase);

            // A new Regex is compiled for each matcher. Callers should reuse the returned delegate
            // and not recreate it per row.
            var regex = new Regex(ToRegexPattern(text), PatternOptions);
            return value => regex.IsMatch(value);
        }

        private static string ToRegexPattern(string text)
        {
            // Regex.Escape leaves '%' and '_' as they are, so swapping them after escaping gives
            // wildcards while every other character stays literal. The pattern has no anchors, so
            // a match anywhere in the value counts.
            return Regex.Escape(text).Replace(PercentText, ".*").Replace(UnderscoreText, ".");
        }
    }
}
