namespace SmartGanttConfiguration.system;

/// <summary>
/// 디버그 추적 설정 (DebugUtil.SetDebugConfig).
/// </summary>
public class DebugConfiguration
{
    public bool TraceLog { get; set; }
    public bool TraceActivity { get; set; }
    public bool TraceMethod { get; set; }
    public bool TraceUndo { get; set; }
}
