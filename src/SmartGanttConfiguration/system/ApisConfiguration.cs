/*
 * Holds one URL template per web API endpoint as a composite format string, and each template can
 * be overridden from configuration. Every template starts with the {0} slot. Templates that also
 * contain {1} need a second argument, such as an id or name, or string.Format throws a
 * FormatException. Arguments are inserted as plain text with no URL escaping, so callers must pass
 * path-safe values.
 */
namespace SmartGanttConfiguration.system;

/// <summary>
/// API 서버 주소 틀. {0} 은 Web.Url, 그 뒤는 호출마다의 인자 (ApiProxy).
/// </summary>
public class ApisConfiguration
{
    /// <summary>
    /// For example, with base B this yields B/api/gantt/scenarios.
    /// </summary>
    public string Scenarios { get; set; } = "{0}/api/gantt/scenarios";
    /// <summary>
    /// For example, base B and argument 7 give B/api/gantt/scenarios/7/versions.
    /// </summary>
    public string ScenarioVersions { get; set; } = "{0}/api/gantt/scenarios/{1}/versions";
    public string GanttAccessUserList { get; set; } = "{0}/api/gantt/access/users";
    public string GanttAccessUserUpdate { get; set; } = "{0}/api/gantt/access/users/{1}";
    public string UserAccessRight { get; set; } = "{0}/api/gantt/access/users/{1}/rights";
    public string FullAccessRight { get; set; } = "{0}/api/gantt/access/rights";
    public string UserPermission { get; set; } = "{0}/api/gantt/users/{1}/permissions";
    public string IsAdmin { get; set; } = "{0}/api/gantt/users/admin";
    public string PlanRunHistories { get; set; } = "{0}/api/gantt/plan-run-histories";
    public string Resources { get; set; } = "{0}/api/gantt/resources";
    public string HumanResources { get; set; } = "{0}/api/gantt/human-resources";
    public string StrategyNames { get; set; } = "{0}/api/gantt/strategy-names";
    public string Parameters { get; set; } = "{0}/api/gantt/parameters";
    public string Items { get; set; } = "{0}/api/gantt/items";
    public string InventoryTrends { get; set; } = "{0}/api/gantt/inventory-trends";
    public string Demands { get; set; } = "{0}/api/gantt/demands";
    public string CodeMasters { get; set; } = "{0}/api/gantt/code-masters";
    public string Bors { get; set; } = "{0}/api/gantt/bors";
    public string Boms { get; set; } = "{0}/api/gantt/boms";
    public string Bohs { get; set; } = "{0}/api/gantt/bohs";
    public string SetupTimes { get; set; } = "{0}/api/gantt/setup-times";
    public string ItemSetupTypes { get; set; } = "{0}/api/gantt/item-setup-types";
    public string TaskRelations { get; set; } = "{0}/api/gantt/task-relations";
    public string ResourceBreaks { get; set; } = "{0}/api/gantt/resource-breaks";
    public string Holidays { get; set; } = "{0}/api/gantt/holidays";
    public string OperationTasks { get; set; } = "{0}/api/gantt/operation-tasks";
    public string MfgOrders { get; set; } = "{0}/api/gantt/mfg-orders";
    public string DailyWorktimes { get; set; } = "{0}/api/gantt/daily-worktimes";
    public string BatchHistories { get; set; } = "{0}/api/gantt/batch-histories";
    /// <summary>
    /// Login and Logout put their second argument straight into the path.
    /// </summary>
    public string Login { get; set; } = "{0}/api/gantt/login/{1}";
    public string Logout { get; set; } = "{0}/api/gantt/logout/{1}";
    /// <summary>
    /// Unlike every other template here, this path lies outside /api/gantt.
    /// </summary>
    public string ExpiredPasswordUrl { get; set; } = "{0}/password/{1}";
    public string SmartGanttPermission { get; set; } = "{0}/api/gantt/permission";
    public string License { get; set; } = "{0}/api/gantt/license";
    public string ScenarioPublish { get; set; } = "{0}/api/gantt/scenarios/{1}/publish";
    /// <summary>
    /// Confirm and status take no path argument, unlike publish just above.
    /// </summary>
    public string ScenarioConfirm { get; set; } = "{0}/api/gantt/scenarios/confirm";
    public string ScenarioStatus { get; set; } = "{0}/api/gantt/scenarios/status";
    public string PsiCreate { get; set; } = "{0}/api/gantt/psi";
    public string ScenarioVersionCopy { get; set; } = "{0}/api/gantt/scenarios/versions/{1}/copy";
    public string BatchRun { get; set; } = "{0}/api/gantt/batch/{1}";
    public string ViewPermission { get; set; } = "{0}/api/gantt/users/{1}/views";
}
