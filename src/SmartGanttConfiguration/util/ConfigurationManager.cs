using System.Collections.Specialized;

namespace SmartGanttConfiguration.util;

/// <summary>
/// 프로그램 전체 설정 값. UserName 은 실행한 Windows 사용자 이름.
/// </summary>
public static class ConfigurationManager
{
    public static NameValueCollection AppSettings { get; } = new()
    {
        { "UserName", Environment.UserName }
    };
}
