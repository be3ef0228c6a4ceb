/*
 * Declares what resource filter setup can reach on its host: a bar edit item, a grid look-up
 * repository item, the resource column definitions, the sync gantt view, the model, the text
 * extender and the user configuration. InitResourceFilter and PreventClose are the only members
 * with setters, so they are the host state a filter routine can change.
 */
using SmartGantt.view.control;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.viewmodel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;

namespace SyncPlanLite.modules.grid;

/// <summary>
/// 리소스 필터 설정 시 호출하는 호스트 계약.
/// <br/>
/// 호스트는 <see cref="SmartGanttForm"/> 이다.
/// </summary>
internal interface IResourceFilterHost
{
    BarEditItem BarEditItem1                                       { get; }
    SmartGanttForm Form                                            { get; }
    bool InitResourceFilter                                        { get; set; }
    GanttModel Model                                               { get; }
    bool PreventClose                                              { get; set; }
    RepositoryItemGridLookUpEdit RepositoryItemGridLookUpEdit1     { get; }
    /// <summary>
    /// The resource columns come as a get-only array, so callers can enumerate or index them but
    /// cannot replace the array through this contract.
    /// </summary>
    DataTableColumn[] SmartGanttResourceColumns                    { get; }
    SyncGanttView SyncGanttView                                    { get; }
    ControlTextExtender TextExtender                               { get; }
    UserConfiguration UserConfig                                   { get; }
}
