/*
 * A plain holder for SQL text, a display flag, and success and failure messages, with no behaviour
 * of its own.
 */
namespace SmartGanttConfiguration.info;

/// <summary>
/// SQL 실행 동작의 인자.
/// </summary>
public class ExecuteSqlArg
{
    public string Sql { get; set; } = string.Empty;
    public bool DisplayMessage { get; set; }
    public string SuccessMessage { get; set; } = string.Empty;
    public string FailureMessage { get; set; } = string.Empty;
}
