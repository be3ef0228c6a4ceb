namespace SmartGanttConfiguration.system;

/// <summary>
/// 사용자 정의 그리드의 강조 조건.
/// </summary>
public class HighlightConditionInfo
{
    public string CriterionGrid { get; set; } = string.Empty;
    public string CriterionColumn { get; set; } = string.Empty;
    public string TargetGrid { get; set; } = string.Empty;
    public string TargetColumn { get; set; } = string.Empty;
    public string Operator { get; set; } = "==";
    public string Value { get; set; }

    /// <summary>
    /// 정해진 값과 비교할 때의 값. 비우면 기준 그리드에서 고른 행의 값.
    /// </summary>
    public string CriterionValue { get; set; }
    public Color Color { get; set; } = Color.Empty;
}
