/*
 * Checks the period helpers and the grid's wildcard text matching. Overlap is strict, so periods
 * that only touch do not overlap, and HasInside counts both ends. CreateMatcher treats text
 * without '%' as a case-insensitive contains, and text with '%' as an unanchored LIKE pattern.
 */
using SyncPlanLite.util;
using Xunit;

namespace SyncPlanLite.Tests.util;

public class PeriodAndPatternTests
{
    /// <summary>
    /// All points fall on one fixed day, so each case reads as whole hours.
    /// </summary>
    private static DateTime H(int hour) => new DateTime(2026, 1, 5, hour, 0, 0);

    [Theory]
    [InlineData(8, 9, 9, 10, false)]   // meet at 9:00 only
    [InlineData(9, 10, 8, 9, false)]
    [InlineData(8, 10, 11, 12, false)] // apart
    [InlineData(8, 10, 8, 10, true)]   // exact match
    [InlineData(8, 12, 9, 10, true)]   // encloses
    [InlineData(9, 10, 8, 12, true)]   // inside
    [InlineData(8, 10, 9, 12, true)]   // crosses the end
    [InlineData(9, 12, 8, 10, true)]   // crosses the start
    [InlineData(8, 10, 8, 12, true)]   // same start
    public void Overlap_needs_more_than_a_shared_instant(int s, int e, int ts, int te, bool expected)
    {
        Assert.Equal(expected, TimePeriodUtil.Overlap(H(s), H(e), H(ts), H(te)));
    }

    [Fact]
    public void HasInside_counts_both_ends()
    {
        Assert.True(TimePeriodUtil.HasInside(H(8), H(10), H(10)));
        Assert.True(TimePeriodUtil.HasInside(H(8), H(10), H(8), H(10)));
        // Hour 7 lies before the start at 8, so the period from 7 to 10 is not inside 8 to 10.
        Assert.False(TimePeriodUtil.HasInside(H(8), H(10), H(7), H(10)));
    }

    [Theory]
    [InlineData("ab", "xABy", true)]       // no '%': contains, any case
    [InlineData("a_c", "a_c", true)]       // '_' is literal without '%'
    [InlineData("a_c", "abc", false)]
    [InlineData("a%c", "xxABBCyy", true)]  // '%' makes it a LIKE pattern, unanchored
    [InlineData("a_c%", "abc", true)]      // with '%', '_' is one character
    [InlineData("a_c%", "ac", false)]
    [InlineData("1.5%", "105", false)]     // '.' stays literal
    public void Grid_filter_text_matches_as_contains_or_like(string text, string value, bool expected)
    {
        // CreateMatcher returns a predicate, which is applied to the value at once.
        Assert.Equal(expected, WildcardPattern.CreateMatcher(text)(value));
    }

    [Fact]
    public void Surround_adds_only_the_missing_ends()
    {
        Assert.Equal("%ab%", WildcardPattern.Surround("ab"));
        Assert.Equal("%ab%", WildcardPattern.Surround("%ab"));
        // A lone '%' already has both ends, so nothing is added.
        Assert.Equal("%", WildcardPattern.Surround("%"));
    }
}
