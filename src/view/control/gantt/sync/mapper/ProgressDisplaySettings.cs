using SkiaSharp;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>工程進捗率の表示設定。</summary>
public sealed class ProgressDisplaySettings
{
    /// <summary>工程バー上の進捗表示。true なら進捗バーを描画する。</summary>
    public bool Visible { get; init; } = true;

    /// <summary>工程データ辞書上で進捗率を保持するフィールド名。</summary>
    public string FieldName { get; init; } = "Progress";

    /// <summary>進捗バー色。</summary>
    public SKColor Color { get; init; }
}
