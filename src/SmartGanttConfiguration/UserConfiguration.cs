using SmartGanttConfiguration.user;
using YamlDotNet.Serialization;

namespace SmartGanttConfiguration;

/// <summary>
/// 사용자 설정. 실행 폴더의 configuration/Config.yml 에 YAML 로 저장한다
/// (없으면 Config.dist.yml 을 복사해서 만든다).
/// "True"/"False"/"System" 세 값 설정은 "System" 이면 시스템 설정 값을 따른다.
/// </summary>
public class UserConfiguration
{
    public const string TriStateSystem = "System";
    public const string TriStateTrue = "True";
    public const string TriStateFalse = "False";

    public string LoginId { get; set; } = string.Empty;
    public string Locale { get; set; } = "detect";
    public string UserFont { get; set; }
    public string AlphaVersionName { get; set; } = string.Empty;
    public string LocalSystemConfigurationFileName { get; set; } = string.Empty;
    public bool ForceUpdate { get; set; }
    public bool MonitoringMode { get; set; }
    public string DM { get; set; } = string.Empty;

    // True / False / System
    public string AutoFixedOnEdit { get; set; } = TriStateSystem;
    public string AutoFixedOnFixStartTime { get; set; } = TriStateSystem;
    public string RespectFixedStartOnPush { get; set; } = TriStateSystem;
    public string LockFixedStartActivity { get; set; } = TriStateSystem;
    public string ActivityFixedEndTime { get; set; } = TriStateSystem;
    public string IgnoreTaskRelation { get; set; } = TriStateSystem;

    // 오류 보고 동의 상태
    public string ErrorReporting { get; set; } = string.Empty;
    public bool ErrorTracking { get; set; } = true;

    public GanttConfiguration Gantt { get; set; } = new();
    public RibbonConfiguration Ribbon { get; set; } = new();
    public MultiDataGridConfiguration MultiDataGrid { get; set; } = new();
    public GridColumnConfiguration GridColumn { get; set; } = new();
    public UnassignedSizeConfiguration UnassignedSize { get; set; } = new();
    public AuditConfiguration Audit { get; set; } = new();
    public List<string> ResourceFilter { get; set; } = new();
    public byte[] DockLayoutStream { get; set; } = [];

    /// <summary>
    /// 세 값 설정을 해석한다. "System" 이면 시스템 값, 그 밖에는 "True" 일 때만 true.
    /// </summary>
    public static bool ResolveTriState(string userValue, bool systemValue)
    {
        return userValue == TriStateSystem ? systemValue : userValue == TriStateTrue;
    }

    public bool IsDM() => DM == TriStateTrue;

    public void SetDM() => DM = TriStateTrue;

    /// <summary>
    /// 오류 보고 동의를 아직 묻지 않았는지 (처음이면 true).
    /// </summary>
    public bool IsFirstErrorReportConsent() => string.IsNullOrEmpty(ErrorReporting);

    public bool IsErrorReporting() => ErrorReporting == TriStateTrue;

    public bool IsErrorTracking() => IsErrorReporting() && ErrorTracking;

    public bool IsPerformanceReporting() => Gantt?.PerformanceReporting ?? false;

    /// <summary>
    /// 오류 보고 동의 결과를 기록한다.
    /// </summary>
    public void SetErrorConfig(bool permission)
    {
        ErrorReporting = permission ? TriStateTrue : TriStateFalse;
        ErrorTracking = permission;
    }

    /// <summary>
    /// 설정 화면에서 편집할 사본. YAML 로 내보내고 다시 읽어 깊은 복사를 만든다.
    /// </summary>
    public UserConfiguration Clone()
    {
        var yaml = new Serializer().Serialize(this);
        return (UserConfiguration)new Deserializer().Deserialize(yaml, GetType());
    }
}
