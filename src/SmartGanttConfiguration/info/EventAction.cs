namespace SmartGanttConfiguration.info;

/// <summary>
/// 작업 수정 때 실행할 동작 (메시지 표시 또는 SQL 실행).
/// </summary>
public class EventAction
{
    public const string ShowMessage = "ShowMessage";
    public const string ExecuteSql = "ExecuteSql";

    /// <summary>
    /// ShowMessage 또는 ExecuteSql.
    /// </summary>
    public string Type { get; set; } = string.Empty;
    public ShowMessageArg ShowMessageArg { get; set; }
    public ExecuteSqlArg ExecuteSqlArg { get; set; }

    public ShowMessageArg GetShowMessageArg() => ShowMessageArg ?? new ShowMessageArg();

    public ExecuteSqlArg GetExecuteSqlArg() => ExecuteSqlArg ?? new ExecuteSqlArg();
}
