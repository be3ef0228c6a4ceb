namespace SmartGanttConfiguration.info;

/// <summary>
/// 메시지 표시 동작의 인자.
/// </summary>
public class ShowMessageArg
{
    /// <summary>
    /// 메시지. {열이름} 자리에 작업/자원의 값이 들어간다 (GeneralRegex.EntityColumnMessage).
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// MessageBoxButtons 이름 (OK, OKCancel, YesNo ...).
    /// </summary>
    public string Buttons { get; set; } = "OK";

    public ShowMessageArg()
    {
    }

    public ShowMessageArg(string message, string buttons)
    {
        Message = message;
        Buttons = buttons;
    }
}
