namespace SmartGanttConfiguration;

/// <summary>
/// DM 모드에서 서버 대신 쓰는 로컬 시스템 설정 파일 (configuration 폴더의 JSON 파일).
/// </summary>
public class LocalConfiguration
{
    public LocalConfiguration(string fileName)
    {
        FileName = fileName ?? string.Empty;
        Name = Path.GetFileNameWithoutExtension(FileName);
    }

    /// <summary>
    /// 파일 이름 (예: SystemConfiguration.json).
    /// </summary>
    public string FileName { get; }

    /// <summary>
    /// 확장자를 뺀 이름.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// 화면에 보일 이름.
    /// </summary>
    public string Display() => string.IsNullOrEmpty(Name) ? FileName : Name;
}
