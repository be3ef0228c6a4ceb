/*
 * Pairs a view name with a permission string, both empty by default.
 */
namespace SyncPlanLite.entity;

public class ViewPermission
{
    public string ViewName { get; set; } = string.Empty;
    public string Permission { get; set; } = string.Empty;

    public ViewPermission() { }
}
