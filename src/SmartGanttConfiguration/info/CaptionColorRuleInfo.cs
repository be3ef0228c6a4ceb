namespace SmartGanttConfiguration.info;

/// <summary>
/// 막대 글자색 규칙: 열(Code)의 값이 조건(Operator, Value)에 맞으면 ColorText 색.
/// </summary>
public class CaptionColorRuleInfo
{
    public string Id { get; set; } = string.Empty;
    public bool Enabled { get; set; } = true;
    public string Code { get; set; } = string.Empty;
    public string Operator { get; set; } = "==";
    public string Value { get; set; } = string.Empty;
    public string ColorText { get; set; }

    /// <summary>
    /// 작은 값부터 적용한다.
    /// </summary>
    public int ApplyOrder { get; set; }
}
