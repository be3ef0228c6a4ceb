namespace SmartGanttConfiguration.user;

/// <summary>
/// 저장 때 이력을 남길 테이블.
/// </summary>
public class AuditConfiguration
{
    public HashSet<string> Tables { get; set; } = new();
}
