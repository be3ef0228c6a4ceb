namespace SmartGanttConfiguration.info;

/// <summary>
/// 코드와 표시 이름 (리본 콤보 항목 등). TableName 은 값을 읽을 대상 (Activity 또는 Resource).
/// </summary>
public class CodeNameInfo
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string TableName { get; set; } = string.Empty;

    public CodeNameInfo()
    {
    }

    public CodeNameInfo(string code, string name, string tableName = "")
    {
        Code = code;
        Name = name;
        TableName = tableName;
    }
}
