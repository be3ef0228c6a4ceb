namespace SmartGanttConfiguration.system;

/// <summary>
/// 작업 복사/붙여넣기 설정.
/// </summary>
public class ActivityCopyAndPasteConfiguration
{
    public bool InsertBefore { get; set; }
    public bool KeepFixed { get; set; }
}
