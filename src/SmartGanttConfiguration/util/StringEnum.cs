namespace SmartGanttConfiguration.util;

/// <summary>
/// 설정 문자열을 열거형으로 바꾼다.
/// </summary>
public static class StringEnum
{
    /// <summary>
    /// 대소문자 구분 없이 이름으로 찾는다. 없는 이름이면 ArgumentException.
    /// </summary>
    public static T StringToEnum<T>(string name) where T : struct
    {
        return (T)Enum.Parse(typeof(T), name?.Trim() ?? string.Empty, true);
    }
}
