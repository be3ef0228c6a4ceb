using SyncPlanLite.entity;
using GanttResource = SyncGantt.Models.Resource;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>
/// <see cref="SyncPlanLite.entity.Resource"/> を汎用ガント
/// <see cref="SyncGantt.Models.Resource"/> へ変換する。
/// </summary>
public sealed class ResourceToGanttResourceMapper
{
    /// <summary>
    /// <paramref name="resource"/> から新規の <see cref="GanttResource"/> を生成する。
    /// Id は <paramref name="idMap"/> の整数 ID 境界変換（
    /// <see cref="ResourceIdMap.GetOrCreateResourceId"/>）で払い出した値。
    /// </summary>
    /// <param name="resource">変換元の共有エンティティ資源。</param>
    /// <param name="idMap">工程アプリ ID と汎用ガント ID の双方向マッピング。</param>
    /// <exception cref="ArgumentNullException"><paramref name="resource"/> または <paramref name="idMap"/> が <c>null</c>。</exception>
    public GanttResource Project(SyncPlanLite.entity.Resource resource, ResourceIdMap idMap)
    {
        if (resource == null) throw new ArgumentNullException(nameof(resource));
        if (idMap == null) throw new ArgumentNullException(nameof(idMap));

        // Only the id is set here. All display fields come from ApplyProjection, so new and
        // updated resources stay consistent.
        var target = new GanttResource
        {
            Id = idMap.GetOrCreateResourceId(resource.Id)
        };
        ApplyProjection(resource, target);
        return target;
    }

    /// <summary>
    /// 既存の <paramref name="ganttResource"/> に <paramref name="resource"/> の表示用属性を反映する。
    /// Id は変更しない。
    /// </summary>
    /// <param name="resource">更新元の共有エンティティ資源。</param>
    /// <param name="ganttResource">更新対象の汎用ガント資源。</param>
    /// <exception cref="ArgumentNullException"><paramref name="resource"/> または <paramref name="ganttResource"/> が <c>null</c>。</exception>
    public void ApplyProjection(SyncPlanLite.entity.Resource resource, GanttResource ganttResource)
    {
        if (resource == null) throw new ArgumentNullException(nameof(resource));
        if (ganttResource == null) throw new ArgumentNullException(nameof(ganttResource));

        ganttResource.Name = ResolveName(resource);
        // Null code fields become empty strings, so the chart never receives null text.
        ganttResource.Code = resource.ResourceCode ?? string.Empty;
        ganttResource.DivisionCode = resource.DivisionCode ?? string.Empty;
        ganttResource.DivisionName = resource.DivisionName ?? string.Empty;
        // The entity's CapaFactor becomes the chart's Capacity.
        ganttResource.Capacity = (double)resource.CapaFactor;
        ganttResource.Quantity = resource.Quantity;
        ganttResource.DisplayOrder = resource.DisplayOrder;
        // This key must match the ExtraKey used by the resource grid column.
        ganttResource.SetExtra("NoAutoPlanDisplay", resource.NoAutoPlanDisplay);
        // A resource shows as active only when it is both in scope and visible.
        ganttResource.IsActive = resource.InScope && resource.IsVisible;

        // Department: 部署名（なければ部署コード）。
        ganttResource.Department = ResolveDepartment(resource);
    }

    /// <summary>
    /// 資源名称を解決する（名称が空なら資源コード）。
    /// </summary>
    private static string ResolveName(SyncPlanLite.entity.Resource resource)
    {
        if (!string.IsNullOrWhiteSpace(resource.ResourceName))
        {
            return resource.ResourceName;
        }

        return resource.ResourceCode ?? string.Empty;
    }

    /// <summary>
    /// <c>Department</c> を解決する（部署名、空なら部署コード）。
    /// </summary>
    private static string ResolveDepartment(SyncPlanLite.entity.Resource resource)
    {
        // A blank division name falls back to the division code, or to an empty string if that is
        // null.
        if (string.IsNullOrWhiteSpace(resource.DivisionName))
        {
            return resource.DivisionCode ?? string.Empty;
        }

        return resource.DivisionName;
    }
}
