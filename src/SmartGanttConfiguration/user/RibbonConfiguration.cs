/*
 * Holds the ribbon's minimised state and its command layout, which is classic by default.
 */
namespace SmartGanttConfiguration.user;

/// <summary>
/// 리본 모양의 사용자 설정.
/// </summary>
public class RibbonConfiguration
{
    public enum RibbonLayout
    {
        CLASSIC = 0,
        /// <summary>
        /// Each mixed-case name shares its value with the upper-case one, so either spelling parses
        /// to the same layout.
        /// </summary>
        Classic = CLASSIC,
        SIMPLIFIED = 1,
        Simplified = SIMPLIFIED,
    }

    public bool Minimized { get; set; }
    public RibbonLayout CommandLayout { get; set; } = RibbonLayout.CLASSIC;
}
