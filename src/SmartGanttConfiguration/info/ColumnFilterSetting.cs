namespace SmartGanttConfiguration.info;

/// <summary>
/// 작업 그리드 열의 필터 입력 (리본의 TextBox, ComboBox 또는 CheckBox).
/// </summary>
public class ColumnFilterSetting
{
    /// <summary>
    /// TextBox, ComboBox 또는 CheckBox.
    /// </summary>
    public string Type { get; set; } = "TextBox";

    /// <summary>
    /// 이름표의 글자 키. 없으면 열 이름.
    /// </summary>
    public string Text { get; set; }

    public bool Checked { get; set; }

    /// <summary>
    /// ComboBox 항목 (값 → 표시 글자).
    /// </summary>
    public Dictionary<string, string> Items { get; set; }

    /// <summary>
    /// CheckBox 를 켰을 때의 비교 (연산자와 값).
    /// </summary>
    public string Operator { get; set; } = "=";
    public string ComparisonValue { get; set; }
}
