namespace SyncPlanLite.view.control.gantt.sync;

/// <summary>
/// SyncGantt 컨텍스트 메뉴의 아주 연한 그레이 테마를 정의한다.
/// </summary>
internal sealed class SyncGanttContextColorTable : ProfessionalColorTable
{
    /// <summary>
    /// The same colour is used for hover, pressed and border, so a selected item looks like a flat
    /// fill with no visible outline.
    /// </summary>
    private static readonly Color Hover = ColorTranslator.FromHtml("#F1F3F7");
    private static readonly Color BorderC = ColorTranslator.FromHtml("#E7E9EF");

    public override Color MenuItemSelected => Hover;
    public override Color MenuItemSelectedGradientBegin => Hover;
    public override Color MenuItemSelectedGradientEnd => Hover;
    /// <summary>
    /// Making the border match the fill hides the default selection outline.
    /// </summary>
    public override Color MenuItemBorder => Hover;

    public override Color MenuBorder => BorderC;

    /// <summary>
    /// The image margin below is also white, so the icon column blends into the menu background.
    /// </summary>
    public override Color ToolStripDropDownBackground => Color.White;

    // 텍스트 뒤 하이라이팅 방지
    public override Color MenuItemPressedGradientBegin => Hover;
    public override Color MenuItemPressedGradientEnd => Hover;

    //이미지 여백 배경색
    public override Color ImageMarginGradientBegin => Color.White;
    public override Color ImageMarginGradientMiddle => Color.White;
    public override Color ImageMarginGradientEnd => Color.White;
}

/// <summary>
/// <see cref="SyncGanttContextColorTable"/>을 사용해 메뉴를 그리는 전용 렌더러.
/// <see cref="SyncGanttContextMenuManager"/>가 관리하는 strip에만 적용한다.
/// </summary>
internal sealed class SyncGanttContextMenuRenderer : ToolStripProfessionalRenderer
{
    /// <summary>
    /// 구분선 color 는 연한 그레이
    /// </summary>
    private static readonly Pen SeparatorPen = new(ColorTranslator.FromHtml("#EDEFF3"));

    public SyncGanttContextMenuRenderer() : base(new SyncGanttContextColorTable())
    {
    }

    /// <summary>
    /// 텍스트를 더 또렷하게 렌더링한다.
    /// </summary>
    protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
    {
        // This hint is set on the shared Graphics before base drawing, so it affects the text
        // drawn by the base class.
        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        base.OnRenderItemText(e);
    }

    protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
    {
        var item = e.Item;
        // Y is measured from the item's own top edge because the separator's Graphics uses
        // item-relative coordinates, e.g. a height of 7 gives y = 3.
        var y = item.Bounds.Height / 2; // 수직 중앙
        const int margin = 6;
        // Base drawing is replaced completely, so the default separator line is not drawn.
        e.Graphics.DrawLine(SeparatorPen,
            item.Bounds.Left + margin, y,
            item.Bounds.Right - margin, y);
    }
}
