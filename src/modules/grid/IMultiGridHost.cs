/*
 * Declares what the multi data grid module may use on its host: four writable row lists, one for
 * each detail grid from 1 to 4, builders that turn raw demand, pegging, customer, operation and
 * activity lists into dictionaries and sets, row-value builders, row factories, and calls that
 * search, highlight, lay out and refresh the grids. The signatures form a chain. Dictionary
 * builders produce the exact argument types of the row-value builders. Those builders return
 * tuples whose element types match, in order, the value parameters of the GetDataGridNRow
 * factories.
 */
using SmartGantt.view.control;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.util;
using SyncPlanLite.command;
using SyncPlanLite.dto.datagrid;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.viewmodel;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using System.Diagnostics;

namespace SyncPlanLite.modules.grid;

/// <summary>
/// <see cref="ManageMultiGridHost"/> 이 호출하는 호스트 계약.
/// <br/>
/// 호스트는 <see cref="SmartGanttForm"/> 이다.
/// </summary>
internal interface IMultiGridHost
{
    ActivityDataGrid ActivityDataGrid              { get; }
    PermissionBarButtonItem ActivityDeleteBtn      { get; }
    bool CanUseRibbonItem(IPermissionBarItem item);
    /// <summary>
    /// Each list holds the rows of one detail grid as IDataGridRowDto, and each has a setter, so a
    /// caller can replace a whole list instead of editing the current one.
    /// </summary>
    List<IDataGridRowDto> AllDataGrid1ArrayList    { get; set; }
    List<IDataGridRowDto> AllDataGrid2ArrayList    { get; set; }
    List<IDataGridRowDto> AllDataGrid3ArrayList    { get; set; }
    List<IDataGridRowDto> AllDataGrid4ArrayList    { get; set; }
    void ApplyDetailGridSelection();
    void ApplyMultiDataGridVisibilities();
    /// <summary>
    /// 작업 리스트를 MO 코드별로 그룹핑한다.
    /// </summary>
    Dictionary<string, List<Activity>> BuildActivitiesByMoCode(List<Activity> activities);
    /// <summary>
    /// 작업 리스트에서 품목별 수량 합계 (계획·실적) 사전을 구축한다.
    /// </summary>
    Dictionary<string, (decimal PlanQty, decimal ResultQty)> BuildActivityQuantitySumsByItemCode(List<Activity> activities);
    /// <summary>
    /// Code-to-customer lookup whose type matches the customersByCode argument of
    /// BuildDemandRowValues, while BuildDemandQuantityByItemCode yields the demandsByItemCode
    /// argument of BuildItemPeggingRowValues.
    /// </summary>
    Dictionary<string, SPP_CUSTOMER> BuildCustomersByCode(List<SPP_CUSTOMER> sppCustomers);
    Dictionary<string, decimal> BuildDemandQuantityByItemCode(List<SPP_DEMAND> sppDemands);
    /// <summary>
    /// 오더 행에 표시할 값들을 값 튜플로 반환한다.
    /// </summary>
    (int inventoryQuantity, int reservationQuantity, int waitQuantity, string startTime, string endTime, string customerName) BuildDemandRowValues(SPP_DEMAND d,
        TimeConvert timeConvert,
        Dictionary<string, List<SPP_DEMAND_ITEM_PEGGING>> peggingsByDemandCode,
        Dictionary<string, SPP_CUSTOMER> customersByCode,
        Dictionary<string, List<Activity>> activitiesByMoCode);
    HashSet<string> BuildGanttItemGroupSet(List<SPP_GANTT_ITEM_GROUP> sppGanttItemGroups, string itemCode);
    /// <summary>
    /// 페깅 수량을 아이템 코드 단위로 롤업하여 구축한다.
    /// </summary>
    Dictionary<string, decimal> BuildInvPeggingQuantityByItemCode(List<SPP_DEMAND_ITEM_PEGGING> sppDemandItemPeggings);
    (int safetyQuantity, int quantity, int invPeggQuantity, int fixedNewPeggQuantity, int newPeggQuantity, int prodQuantity) BuildItemPeggingRowValues(SPP_ITEM i,
        Dictionary<string, decimal> peggingsByItemCode,
        Dictionary<string, decimal> demandsByItemCode);
    (string operationName, int inventoryQuantity, int reservationQuantity, int waitQuantity) BuildOperationRowValues(SPP_ITEM i,
        Dictionary<(string, string), SPP_OPERATION> operationByKey,
        Dictionary<string, (decimal PlanQty, decimal ResultQty)> activitiesByItemCode);
    /// <summary>
    /// SPP_OPERATION 조회 사전을 구축한다.
    /// </summary>
    Dictionary<(string, string), SPP_OPERATION> BuildOperationsByKey(List<SPP_OPERATION> sppOperation);
    /// <summary>
    /// Groups peggings into lists per demand code. The result is the peggingsByDemandCode argument
    /// of BuildDemandRowValues.
    /// </summary>
    Dictionary<string, List<SPP_DEMAND_ITEM_PEGGING>> BuildPeggingsByDemandCode(List<SPP_DEMAND_ITEM_PEGGING> sppDemandItemPeggings);
    /// <summary>
    /// Combines both color-set lists with one seqNo and moCode pair into a set of strings for
    /// membership checks.
    /// </summary>
    HashSet<string> BuildSelectedDemandCodeSet(List<SPP_GANTT_TASK_COLOR_SET> sppGanttTaskColorSets,
        List<SPP_GANTT_DEMAND_COLOR_SET> sppGanttDemandColorsSets,
        string seqNo,
        string moCode);
    /// <summary>
    /// ChartControlPanel, DockManager1, GridControlPanel and GridPanelControl are declared nullable
    /// here, so callers check them for null. GridPanel and MultiDataGridPanel are not nullable.
    /// </summary>
    PanelControl? ChartControlPanel                { get; }
    void ClearMultiDataGridCache();
    PermissionBarCheckItem CustomUIBtn             { get; }
    CustomUIGridPanel CustomUIGridPanel            { get; }
    DockManager? DockManager1                      { get; }
    void ExecuteCommand(Command? command);
    HashSet<string> ExtractMatchedItemCodes(List<Bom> boms, Func<Bom, string> codeSelector);
    SmartGanttForm Form                            { get; }
    /// <summary>
    /// All four row factories return a nullable row, so a caller checks for null before it adds the
    /// result to an AllDataGridN list. Each factory also takes the two highlight strings and an
    /// idx.
    /// </summary>
    IDataGridRowDto? GetDataGrid1Row(SPP_DEMAND sd,
        int invQuantity,
        int fixQuantity,
        int newQuantity,
        string minStartTime,
        string maxEndTime,
        string customerName,
        string highlight,
        string highlight2,
        int idx);
    IDataGridRowDto? GetDataGrid2Row(Activity act, string resourceName, string highlight, string highlight2, int idx);
    IDataGridRowDto? GetDataGrid3Row(SPP_ITEM si, string operationName, int inventoryQuantity, int reservationQuantity, int waitQuantity, string highlight, string highlight2, int idx);
    IDataGridRowDto? GetDataGrid4Row(SPP_ITEM si,
        int safetyQuantity,
        int quantity,
        int invPeggQuantity,
        int fixedNewPeggQuantity,
        int newPeggQuantity,
        int prodQuantity,
        string highlight,
        string highlight2,
        int idx);
    string GetResourceName(string resourceCode);
    /// <summary>
    /// 현재 선택된 작업을 반환한다.
    /// </summary>
    Activity? GetSelectedSyncActivity();
    /// <summary>
    /// SyncGantt에서 처음 선택된 Activity를 반환한다.
    /// </summary>
    Activity? GetSyncGanttFirstSelectedActivity();
    PanelControl? GridControlPanel                 { get; }
    DockPanel GridDockPanel                        { get; }
    PanelControl GridPanel                         { get; }
    PanelControl? GridPanelControl                 { get; }
    void GridRowClicked(string id);
    void GridView4LineChart();
    PermissionBarCheckItem GridViewBtn             { get; }
    DockPanel HybridDockPanel                      { get; }
    HybridView HybridView                          { get; }
    PermissionBarToggleSwitchItem InvGridToggleSwitch { get; }
    bool IsEditable                                { get; }
    /// <summary>
    /// These two flags differ only by a trailing s and both have setters, so confirm which one a
    /// caller reads before changing either.
    /// </summary>
    bool IsInitMultiDataGridSplitContainer         { get; set; }
    bool IsInitMultiDataGridSplitContainers        { get; set; }
    bool IsMultiDataGridShowingAllData             { get; set; }
    void LoadDockLayout();
    bool MarkingFromMultiDataGrid2                 { get; set; }
    void MarkingNodeFromMultiDataGrid2(string activityId);
    GanttModel Model                               { get; }
    SmartGantt.view.control.MultiDataGrid MultiDataGrid { get; }
    PanelControl MultiDataGridPanel                { get; }
    SplitContainerControl MultiDataGridSplitContainerControl { get; }
    /// <summary>
    /// ParseMultiDataGridAutoView maps a string to a MultiDataGridAutoView, while
    /// ResolveMultiDataGridAutoView takes no argument.
    /// </summary>
    MultiDataGridAutoView ParseMultiDataGridAutoView(string value);
    DockPanel PropertyDockPanel                    { get; }
    /// <summary>
    /// 행(T : DTO)의 highLight/highLight2 값을 새 값으로 갱신하고,
    /// (변경 행 리스트, 갱신됨 여부) 를 반환한다.
    /// </summary>
    (List<IDataGridRowDto> changed, bool anyUpdated) RecalcHighlightedRows<T>(List<T> rows, Func<T, string> newHighlight, Func<T, string> newHighlight2 = null)
        where T : IDataGridRowDto;
    MultiDataGridAutoView ResolveMultiDataGridAutoView();
    /// <summary>
    /// (true/false/"System") 세 값 문자열을 tri-state 로 해석한다.
    /// </summary>
    bool ResolveTriStateConfig(string userValue, bool systemValue);
    DockPanel ResourcePropertyDockPanel            { get; }
    void SaveDockLayout();
    bool SaveDockLayoutFlag { get; set; }
    void SearchGrid();
    /// <summary>
    /// showAll defaults to false on both searches. The activity variant takes its Activity as an
    /// argument instead of reading a selection.
    /// </summary>
    void SearchMultiDataGrid(bool showAll = false);
    void SearchMultiDataGridForActivity(Activity activity, bool showAll = false);
    /// <summary>
    /// Each of the four grids has an AllData setter and a SelectData setter that takes one
    /// Activity, in step with the four AllDataGridN lists.
    /// </summary>
    void SetDataGrid1AllData();
    void SetDataGrid1SelectData(Activity activity);
    void SetDataGrid2AllData();
    void SetDataGrid2SelectData(Activity activity);
    void SetDataGrid3AllData();
    void SetDataGrid3SelectData(Activity activity);
    void SetDataGrid4AllData();
    void SetDataGrid4SelectData(Activity activity);
    void SetGridEditable(bool editable);
    void SetStatusMsg(string text);
    void SetSumQuantityDic();
    bool ShouldInitializeCustomUiGridPanelOnToggle();
    DockPanel SubGridDockPanel                     { get; }
    /// <summary>
    /// SumQuantityDic has no setter here, so callers can read it but not replace it.
    /// SetSumQuantityDic takes no arguments.
    /// </summary>
    Dictionary<string, decimal> SumQuantityDic     { get; }
    SystemConfiguration SystemConfig               { get; }
    ControlTextExtender TextExtender               { get; }
    /// <summary>
    /// Uses the bool-plus-out Try pattern, so read itemCode only when the call returns true.
    /// </summary>
    bool TryGetFocusedItemCode(GridView gridView, out string itemCode);
    void UpdateDockLayoutBegin();
    void UpdateDockLayoutEnd();
    UserConfiguration UserConfig                   { get; }
}
