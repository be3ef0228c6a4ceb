/*
 * Builds ActivityBarColorMapper instances through a function supplied at construction, so callers
 * can change how mappers are made. Create passes the activity columns and division colors straight
 * to that function, and Default just calls the mapper's constructor.
 */
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.user;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>委譲経由で <see cref="ActivityBarColorMapper"/> を生成します。</summary>
public sealed class DelegateActivityBarColorMapperFactory : IActivityBarColorMapperFactory
{
    /// <summary>
    /// Kept for the factory's lifetime, and every Create call runs it again with no caching.
    /// </summary>
    private readonly Func<DataTableColumn[], DivisionColorConfiguration, ActivityBarColorMapper> _create;

    /// <summary>生成デリゲートを注入します。</summary>
    public DelegateActivityBarColorMapperFactory(Func<DataTableColumn[], DivisionColorConfiguration, ActivityBarColorMapper> create)
    {
        _create = create;
    }

    /// <inheritdoc />
    public ActivityBarColorMapper Create(DataTableColumn[] activityColumns, DivisionColorConfiguration divisionColors)
        => _create(activityColumns, divisionColors);

    /// <summary>本番タイルが既定で使用する工程列バー色マッパーファクトリ。</summary>
    public static DelegateActivityBarColorMapperFactory Default { get; } =
        new((columns, colors) => new ActivityBarColorMapper(columns, colors));
}
