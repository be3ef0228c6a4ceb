/*
 * Groups caption styling for ActivityToGanttTaskMapper: base caption settings, colour selection by
 * key, and the approval-based italic rule.
 */
using SkiaSharp;
using SyncGantt.Models;
using SyncPlanLite.util;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

public sealed class CaptionDisplaySettings
{
    public TaskCaptionSettings? BaseSettings { get; set; }

    public SKColor DefaultColor { get; init; }

    public CaptionColorRuleEvaluator? ColorRuleEvaluator { get; init; }

    /// <summary>
    /// Defaults to an empty map, so every key falls back to DefaultColor.
    /// </summary>
    public IReadOnlyDictionary<string, SKColor> ColorByKey { get; init; }
        = new Dictionary<string, SKColor>();

    public bool ItalicByApprovalStatus { get; init; }
}
