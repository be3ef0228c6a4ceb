namespace SyncPlanLite.view.control;

/// <summary>
/// 속성 창 표시 옵션.
/// </summary>
public sealed class ActivityPropertyOptions
{
    /// <summary>
    /// An init-only option, so it is fixed once the options object is built.
    /// </summary>
    public bool FloatCenteredOnEdit { get; init; }
}
