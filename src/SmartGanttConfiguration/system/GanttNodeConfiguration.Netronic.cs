using NETRONIC.XGantt;
using SmartGanttConfiguration.info;

namespace SmartGanttConfiguration.system;

/// <summary>
/// NETRONIC 간트에 쓰는 글자 정렬과 글꼴.
/// </summary>
public partial class GanttNodeConfiguration
{
    /// <summary>
    /// 막대 글자 칸의 정렬. 진행률 층 글자(progressField)와 그 밖의 글자에 같은 가로 정렬을 쓴다.
    /// </summary>
    public VcFormatFieldAlignment GetCaptionFieldAlignment(bool progressField)
    {
        return CaptionHorizontalAlignment switch
        {
            CaptionHorizontalAlignment.Center => VcFormatFieldAlignment.VcFormatFieldAlignment_Center,
            _ => VcFormatFieldAlignment.vcFormatFieldAlignLeft
        };
    }

    /// <summary>
    /// 막대 글자 글꼴. 라벨 글꼴을 쓰지 않으면 표 글꼴.
    /// </summary>
    public static (string fontName, int fontSize, VcFontBody fontBody) ResolveCaptionFont(bool useLabelFont, string labelFontName,
        int labelFontSize, bool labelFontBold, Font tableFont, bool editable)
    {
        if (!useLabelFont || string.IsNullOrWhiteSpace(labelFontName))
        {
            return (tableFont.Name, (int)Math.Round(tableFont.Size), tableFont.Bold ? VcFontBody.vcBold : VcFontBody.vcRegular);
        }
        return (labelFontName, labelFontSize, labelFontBold ? VcFontBody.vcBold : VcFontBody.vcRegular);
    }
}
