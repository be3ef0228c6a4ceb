using SmartGanttConfiguration.util;

namespace SmartGanttConfiguration.info;

/// <summary>
/// 간트 막대 위에 겹쳐 그리는 층의 표시 여부와 색.
/// </summary>
public class LayerInfo
{
    public bool Visible { get; set; } = true;

    /// <summary>
    /// 색 (이름, #RRGGBB 또는 R,G,B; ColorUtil.GetColor).
    /// </summary>
    public string Color { get; set; } = string.Empty;

    public System.Drawing.Color GetColor() => ColorUtil.GetColor(Color, System.Drawing.Color.Black);
}
