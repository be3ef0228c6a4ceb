/*
 * Holds login settings, with automatic login off and retention at 30 days by default.
 */
namespace SmartGanttConfiguration.system;

/// <summary>
/// 로그인 설정.
/// </summary>
public class LoginConfiguration
{
    public bool AutoLoginEnabled { get; set; }
    /// <summary>
    /// Any int is accepted, since nothing here bounds the value.
    /// </summary>
    public int AutoLoginRetentionDays { get; set; } = 30;
}
