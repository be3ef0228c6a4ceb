/*
 * Configures four data grids, each with a caption, its columns, and two highlight rules that carry
 * two colour strings each. The colours are stored as text, and every getter turns its string into
 * a Color through ColorUtil.GetColor with Color.Empty as the fallback. A caller can therefore test
 * IsEmpty to tell whether a usable colour came back. The grid number and rule number appear in
 * every member name, giving sixteen colour strings paired with sixteen getters.
 */
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;

namespace SmartGanttConfiguration.system;

/// <summary>
/// 다중 데이터 그리드(4개) 설정: 제목, 열, 강조색 두 쌍.
/// </summary>
public class GanttMultiDataGridConfiguration
{
    /// <summary>
    /// Captions and column arrays start empty, never null, unless the JSON sets them to null.
    /// </summary>
    public string DataGrid1Caption { get; set; } = string.Empty;
    public ColumnInfo[] DataGrid1Columns { get; set; } = [];
    public string DataGrid2Caption { get; set; } = string.Empty;
    public ColumnInfo[] DataGrid2Columns { get; set; } = [];
    public string DataGrid3Caption { get; set; } = string.Empty;
    public ColumnInfo[] DataGrid3Columns { get; set; } = [];
    public string DataGrid4Caption { get; set; } = string.Empty;
    public ColumnInfo[] DataGrid4Columns { get; set; } = [];
    /// <summary>
    /// Each highlight rule has a first colour and a second colour, named Color and Color2.
    /// </summary>
    public string DataGrid1Highlight1Color { get; set; } = string.Empty;
    public string DataGrid1Highlight1Color2 { get; set; } = string.Empty;
    public string DataGrid1Highlight2Color { get; set; } = string.Empty;
    public string DataGrid1Highlight2Color2 { get; set; } = string.Empty;
    public string DataGrid2Highlight1Color { get; set; } = string.Empty;
    public string DataGrid2Highlight1Color2 { get; set; } = string.Empty;
    public string DataGrid2Highlight2Color { get; set; } = string.Empty;
    public string DataGrid2Highlight2Color2 { get; set; } = string.Empty;
    public string DataGrid3Highlight1Color { get; set; } = string.Empty;
    public string DataGrid3Highlight1Color2 { get; set; } = string.Empty;
    public string DataGrid3Highlight2Color { get; set; } = string.Empty;
    public string DataGrid3Highlight2Color2 { get; set; } = string.Empty;
    public string DataGrid4Highlight1Color { get; set; } = string.Empty;
    public string DataGrid4Highlight1Color2 { get; set; } = string.Empty;
    public string DataGrid4Highlight2Color { get; set; } = string.Empty;
    public string DataGrid4Highlight2Color2 { get; set; } = string.Empty;

    /// <summary>
    /// The getters for grid 1; each converts its matching string again on every call, and nothing
    /// is cached.
    /// </summary>
    public Color GetDataGrid1Highlight1Color() => ColorUtil.GetColor(DataGrid1Highlight1Color, Color.Empty);
    public Color GetDataGrid1Highlight1Color2() => ColorUtil.GetColor(DataGrid1Highlight1Color2, Color.Empty);
    public Color GetDataGrid1Highlight2Color() => ColorUtil.GetColor(DataGrid1Highlight2Color, Color.Empty);
    public Color GetDataGrid1Highlight2Color2() => ColorUtil.GetColor(DataGrid1Highlight2Color2, Color.Empty);
    public Color GetDataGrid2Highlight1Color() => ColorUtil.GetColor(DataGrid2Highlight1Color, Color.Empty);
    public Color GetDataGrid2Highlight1Color2() => ColorUtil.GetColor(DataGrid2Highlight1Color2, Color.Empty);
    public Color GetDataGrid2Highlight2Color() => ColorUtil.GetColor(DataGrid2Highlight2Color, Color.Empty);
    public Color GetDataGrid2Highlight2Color2() => ColorUtil.GetColor(DataGrid2Highlight2Color2, Color.Empty);
    /// <summary>
    /// Grids 3 and 4 repeat the pattern; adding a grid needs its own strings and getters written
    /// the same way.
    /// </summary>
    public Color GetDataGrid3Highlight1Color() => ColorUtil.GetColor(DataGrid3Highlight1Color, Color.Empty);
    public Color GetDataGrid3Highlight1Color2() => ColorUtil.GetColor(DataGrid3Highlight1Color2, Color.Empty);
    public Color GetDataGrid3Highlight2Color() => ColorUtil.GetColor(DataGrid3Highlight2Color, Color.Empty);
    public Color GetDataGrid3Highlight2Color2() => ColorUtil.GetColor(DataGrid3Highlight2Color2, Color.Empty);
    public Color GetDataGrid4Highlight1Color() => ColorUtil.GetColor(DataGrid4Highlight1Color, Color.Empty);
    public Color GetDataGrid4Highlight1Color2() => ColorUtil.GetColor(DataGrid4Highlight1Color2, Color.Empty);
    public Color GetDataGrid4Highlight2Color() => ColorUtil.GetColor(DataGrid4Highlight2Color, Color.Empty);
    public Color GetDataGrid4Highlight2Color2() => ColorUtil.GetColor(DataGrid4Highlight2Color2, Color.Empty);
}
