using System.Text.RegularExpressions;

namespace SmartGanttConfiguration.util;

/// <summary>
/// 설정 문자열의 {열이름} 자리표시를 찾고 바꾸는 정규식 모음.
/// </summary>
public static class GeneralRegex
{
    private static readonly Regex ColumnRegex = new(@"\{(\w+)\}");
    private static readonly Regex EndNumberRegex = new(@"(\d+)$");
    private static readonly Regex TableNameRegex = new(@"\b(?:FROM|INTO|UPDATE|JOIN)\s+[`\[""]?(\w+)", RegexOptions.IgnoreCase);

    /// <summary>
    /// "{Code}" 꼴의 자리표시들. Groups[1] 이 열 이름.
    /// </summary>
    public static MatchCollection Columns(string text) => ColumnRegex.Matches(text ?? string.Empty);

    /// <summary>
    /// 자리표시를 객체들의 같은 이름 속성 값으로 바꾼다. 값은 prefix, suffix 로 감싼다 (SQL 이면 작은따옴표).
    /// 앞의 객체에 속성이 있으면 그 값을 쓰고, 어느 객체에도 없으면 자리표시를 그대로 둔다.
    /// </summary>
    public static string EntityColumnMessage(string text, IEnumerable<object> instances, string prefix, string suffix)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text ?? string.Empty;
        }

        return ColumnRegex.Replace(text, match =>
        {
            var name = match.Groups[1].Value;
            foreach (var instance in instances ?? [])
            {
                var property = instance?.GetType().GetProperty(name);
                if (property == null)
                {
                    continue;
                }
                var value = property.GetValue(instance);
                var str = value is DateTime dateTime ? dateTime.ToString("yyyy-MM-dd HH:mm:ss") : value?.ToString() ?? string.Empty;
                if (prefix == "'")
                {
                    str = str.Replace("'", "''");
                }
                return prefix + str + suffix;
            }
            return match.Value;
        });
    }

    /// <summary>
    /// 이름 끝의 숫자. 없으면 null.
    /// </summary>
    public static string GetEndNumber(string name)
    {
        var match = EndNumberRegex.Match(name ?? string.Empty);
        return match.Success ? match.Groups[1].Value : null;
    }

    /// <summary>
    /// 쿼리에서 처음 나오는 테이블 이름. 없으면 빈 문자열.
    /// </summary>
    public static string GetTableName(string query)
    {
        var match = TableNameRegex.Match(query ?? string.Empty);
        return match.Success ? match.Groups[1].Value : string.Empty;
    }
}
