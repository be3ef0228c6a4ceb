using SyncGantt.Models;
using SkiaSharp;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// Settings for DisplayFixedObject / FixedDisplayMethod (diagonal hatching when Activity.IsFixed).
/// </summary>
public sealed class FixedDisplaySettings
{
    /// <summary>
    /// Visible defaults to true, so fixed activities are hatched unless this is turned off.
    /// </summary>
    public bool Visible { get; init; } = true;

    public FillPatternType FillPattern { get; init; } = FillPatternType.ForwardDiagonal;

    public SKColor PatternColor { get; init; }

    /// <summary>
    /// Alpha for the pattern colour, out of 255.
    /// </summary>
    public const byte PatternAlpha = 100;
}
