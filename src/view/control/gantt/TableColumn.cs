/*
 * Holds the settings for one Gantt table column: its name, visibility, width, two alignments,
 * bound field index and maximum line count.
 */
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using NETRONIC.XGantt;
using NLog;
using SmartGanttConfiguration;

namespace SyncPlanLite.view.control.gantt;

public class TableColumn
{
    public string Name { get; set; }
    public bool IsVisible { get; set; }
    public int Width { get; set; }
    public VcFormatFieldAlignment Alignment1 { get; set; }
    public VcFormatFieldAlignment Alignment2 { get; set; }
    public int FieldIndex { get; set; }
    public short MaxLines { get; set; }

    /// <summary>
    /// When omitted, both alignments default to centered, FieldIndex to -1 and MaxLines to 1.
    /// </summary>
    public TableColumn(string name, bool isVisible, int width, VcFormatFieldAlignment alignment1 = VcFormatFieldAlignment.VcFormatFieldAlignment_Center, VcFormatFieldAlignment alignment2 = VcFormatFieldAlignment.VcFormatFieldAlignment_Center, int fieldIndex = -1, short maxLines = 1)
    {
        Name = name;
        IsVisible = isVisible;
        Width = width;
        Alignment1 = alignment1;
        Alignment2 = alignment2;
        FieldIndex = fieldIndex;
        MaxLines = maxLines;
    }
}
