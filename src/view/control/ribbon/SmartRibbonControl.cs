/*
 * Ribbon control whose toggle-switch width follows a per-control ratio. The control creates its
 * own view info, which creates its own item calculator; that calculator reads the ratio back from
 * the control through PercentRatio and also reshapes the toggle thumb. Setting the ratio clamps it
 * and calls LayoutChanged so the new value takes effect.
 */
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using System;
using System.ComponentModel;

namespace SyncPlanLite.view.control.ribbon;

/// <summary>
/// 토글 스위치(<see cref="DevExpress.XtraBars.BarToggleSwitchItem"/>)의 폭을 높이 대비 비율
/// <see cref="ToggleSwitchWidthRatio"/>로 정하는 리본 컨트롤.
/// 비율은 <see cref="SmartRibbonItemViewInfoCalculator"/>가 적용한다.
/// </summary>
public class SmartRibbonControl : RibbonControl
{
    public const double DefaultToggleSwitchWidthRatio = 0.3;
    private const double MinToggleSwitchWidthRatio = 0.1;
    private const double MaxToggleSwitchWidthRatio = 1;

    private double toggleSwitchWidthRatio = DefaultToggleSwitchWidthRatio;

    [DefaultValue(DefaultToggleSwitchWidthRatio)]
    [Description("리본 토글 스위치의 높이 대비 폭 비율을 설정합니다. (값이 클수록 스위치가 좁아짐)")]
    public double ToggleSwitchWidthRatio
    {
        get => toggleSwitchWidthRatio;
        set
        {
            // Clamps into 0.1..1, so 0.05 becomes 0.1 and 2 becomes 1; a value equal to the
            // current one returns early and skips the relayout.
            double clamped = Math.Min(MaxToggleSwitchWidthRatio, Math.Max(MinToggleSwitchWidthRatio, value));
            if (toggleSwitchWidthRatio == clamped)
            {
                return;
            }

            toggleSwitchWidthRatio = clamped;
            LayoutChanged();
        }
    }

    protected override RibbonViewInfo CreateViewInfo()
    {
        return new SmartRibbonViewInfo(this);
    }
}

internal class SmartRibbonViewInfo : RibbonViewInfo
{
    private readonly SmartRibbonControl ribbon;

    public SmartRibbonViewInfo(SmartRibbonControl ribbon) : base(ribbon)
    {
        this.ribbon = ribbon;
    }

    protected override RibbonItemViewInfoCalculator CreateItemCalculator()
    {
        return new SmartRibbonItemViewInfoCalculator(this, ribbon);
    }
}

internal class SmartRibbonItemViewInfoCalculator : RibbonItemViewInfoCalculator
{
    private readonly SmartRibbonControl ribbon;

    public SmartRibbonItemViewInfoCalculator(DevExpress.XtraBars.Ribbon.ViewInfo.BaseRibbonViewInfo viewInfo, SmartRibbonControl ribbon) : base(viewInfo)
    {
        this.ribbon = ribbon;
    }

    /// <summary>
    /// Gives the base calculator the control's current ratio instead of its own value.
    /// </summary>
    protected override double PercentRatio => ribbon.ToggleSwitchWidthRatio;

    protected override System.Drawing.Rectangle GetToggleBounds(RibbonItemViewInfo item)
    {
        var bounds = base.GetToggleBounds(item);

        if (bounds.Width >= bounds.Height)
        {
            return bounds; // 기본 스위치 넓이가 높이보다 크거나 같으면 기본 넓이를 그대로 사용한다.
        }

        // Past this point the switch is narrower than it is tall, so the thumb becomes a square
        // whose side is the smaller of the bounds height and the content width; for example, a
        // bounds height of 20 and a content width of 14 give a 14-pixel square.
        var content = ((RibbonToggleSwitchItemViewInfo)item).ToggleContentBounds;

        int squareSize = Math.Min(bounds.Height, content.Width);

        int left = ((DevExpress.XtraBars.BarToggleSwitchItemLink)item.Item).Item.Checked // 토글 스위치가 on 상태이면 오른쪽에 붙인다.
            ? content.Right - squareSize
            : content.X;

        // Centers the square vertically in the content area: a content height of 24 and a square
        // of 14 put its top 5 pixels below content.Y.
        return new System.Drawing.Rectangle(left, content.Y + (content.Height - squareSize) / 2, squareSize, squareSize);
    }
}
