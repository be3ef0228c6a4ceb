namespace SmartGanttConfiguration;

/// <summary>
/// 런처 설정 (configuration/LauncherConfiguration.json): 업데이트 서버와 그 API.
/// </summary>
public class LauncherConfiguration
{
    public string UpdateServer { get; set; } = string.Empty;
    public LauncherApisConfiguration Apis { get; set; } = new();
}

/// <summary>
/// 업데이트 서버 API 주소 틀. {0} 은 UpdateServer.
/// </summary>
public class LauncherApisConfiguration
{
    public string LatestVersion { get; set; } = "{0}/api/gantt/win/version/latest";
}
