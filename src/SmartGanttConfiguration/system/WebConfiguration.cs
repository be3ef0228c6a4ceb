using Newtonsoft.Json;

namespace SmartGanttConfiguration.system;

/// <summary>
/// API 서버(웹) 설정.
/// </summary>
public class WebConfiguration
{
    public bool UseApi { get; set; }
    public string Url { get; set; } = string.Empty;
    public bool UseCertificate { get; set; }
    public bool LinkVisible { get; set; }

    /// <summary>
    /// API 서버에 연결되었는지. 실행 중에 정한다: the setting UseApi (nothing else set it).
    /// </summary>
    [JsonIgnore]
    public bool IsConnected => UseApi;
}
