using SmartGanttConfiguration.util;

namespace SmartGanttConfiguration.info;

/// <summary>
/// 캠페인 표시 층.
/// </summary>
public class CampaignDisplayInfo : LayerInfo
{
    /// <summary>
    /// 색(Color)을 비우거나 "Random" 으로 두면 캠페인마다 다른 색.
    /// </summary>
    public CampaignDisplayInfo()
    {
        Color = "Random";
    }

    /// <summary>
    /// 띠의 위치. 350 이면 아래, 그 밖에는 위.
    /// </summary>
    public int Dock { get; set; }

    public bool IsRandomColor() => string.IsNullOrEmpty(Color) || Color == "Random";

    public System.Drawing.Color GetSolidColor() => ColorUtil.GetColor(Color, System.Drawing.Color.Gray);
}
