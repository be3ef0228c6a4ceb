/*
 * Declares what the centered activity property popup needs: an owner control, the model, the
 * property dock panel and its ribbon check button, the dock manager, property options and layout
 * bracketing calls. Every member is get-only or a method, so the popup cannot replace host objects
 * through it.
 */
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.presentation;
using SyncPlanLite.view.control;
using SyncPlanLite.viewmodel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;

namespace SyncPlanLite.modules.property;

/// <summary>
/// <see cref="CenteredActivityProperty"/> 이 호출하는 호스트 계약.
/// </summary>
internal interface ICenteredPropertyHost
{
    /// <summary>팝업 Show의 owner(부모 컨트롤).</summary>
    System.Windows.Forms.Control Owner             { get; }
    GanttModel Model                               { get; }
    DockPanel PropertyDockPanel                    { get; }
    BarCheckItem PropertyViewBtn                   { get; }
    DockManager DockManager                        { get; }
    ActivityPropertyOptions ActivityPropertyOptions { get; }
    /// <summary>
    /// Unlike the IActivityPropertyHost version, this SetActivityPropertyControl has no setUpdated
    /// parameter.
    /// </summary>
    void SetActivityPropertyControl(Activity activity);
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
}
