/*
 * Exposes the inner vcGantt chart control through BaseGantt, the partial user control that
 * implements abstractions.IGanttView. Nearly every property and method here forwards straight to
 * vcGantt, so the forwarded members keep no state of their own, and their results, failures and
 * side effects are those of the inner control. Two hit-test helpers, ResolveContextTarget and
 * ResolveContextGroupTarget, add logic of their own. They ask vcGantt which object lies under a
 * point and turn a node or group hit into a pair of strings for context menu handling. The file
 * also declares the chart's event set on BaseGantt, so callers can subscribe on the wrapper rather
 * than on the inner control.
 */
using System.Drawing;
using System.Windows.Forms;
using NETRONIC.XGantt;

namespace SyncPlanLite.view.control.gantt;

public partial class BaseGantt : DevExpress.XtraEditors.XtraUserControl, abstractions.IGanttView {
    /// <summary>
    /// Object type value that ResolveContextTarget compares against the hit type to detect a group.
    /// A hit whose type equals it is cast to VcGroup. The two helpers check group hits against
    /// different constants: this one in ResolveContextTarget, and the named vcObjectTypeGroup
    /// member in ResolveContextGroupTarget.
    /// </summary>
    private const VcObjectType GroupStructureObjectType = (VcObjectType)7;

    #region Properties

    /// <summary>
    /// Browsable(true) with the NETRONIC category shows the property in the designer's property
    /// grid. DesignerSerializationVisibility.Hidden stops the designer from writing the value into
    /// generated initialization code. A value set there is therefore not persisted and must be set
    /// at runtime.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets whether the extended editing behavior is available")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual bool ExtendedEditingBehavior {
        // Each get and set goes straight to vcGantt with no cached copy, so the wrapper and the
        // inner control cannot disagree.
        get => vcGantt.ExtendedEditingBehavior;
        set => vcGantt.ExtendedEditingBehavior = value;
    }

    /// <summary>
    /// Hidden from the property grid and never serialized. It is read-only on the wrapper, and
    /// every read forwards to vcGantt's own UpdateBehaviorCollection getter.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual NETRONIC.XGantt.VcUpdateBehaviorCollection UpdateBehaviorCollection => vcGantt.UpdateBehaviorCollection;

    /// <summary>
    /// Same designer pattern as the properties above: visible in the grid, not serialized,
    /// forwarded in both directions.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets whether the scroll events are enabled")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual bool ScrollEventsEnabled {
        // Toggling this changes whether vcGantt raises its scroll notifications, which feed the
        // scrolling events declared further down.
        get => vcGantt.ScrollEventsEnabled;
        set => vcGantt.ScrollEventsEnabled = value;
    }

    /// <summary>
    /// A plain pass-through flag. Any effect on how records are read happens inside vcGantt.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets whether extended data tables are enabled")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual bool ExtendedDataTablesEnabled {
        get => vcGantt.ExtendedDataTablesEnabled;
        set => vcGantt.ExtendedDataTablesEnabled = value;
    }

    /// <summary>
    /// The int is passed through unchecked, so any range or unit rules for the value belong to
    /// vcGantt.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets the tooltip duration")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual int ToolTipDuration {
        get => vcGantt.ToolTipDuration;
        set => vcGantt.ToolTipDuration = value;
    }

    /// <summary>
    /// Forwarded unchanged like ToolTipDuration. The wrapper adds no validation or default.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets the tooltip change duration")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual int ToolTipChangeDuration {
        get => vcGantt.ToolTipChangeDuration;
        set => vcGantt.ToolTipChangeDuration = value;
    }

    /// <summary>
    /// Forwarded unchanged. Reading it right after a set returns whatever vcGantt reports, which
    /// may differ from the value passed if the inner control adjusts it.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets the tooltip pointer duration")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual int ToolTipPointerDuration {
        get => vcGantt.ToolTipPointerDuration;
        set => vcGantt.ToolTipPointerDuration = value;
    }

    /// <summary>
    /// A boolean pass-through. The wrapper does not react to clicks itself.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets, whether the tooltip is shown after clicking an object")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual bool ToolTipShowAfterClick {
        get => vcGantt.ToolTipShowAfterClick;
        set => vcGantt.ToolTipShowAfterClick = value;
    }

    /// <summary>
    /// Takes a System.Drawing.Color and hands it to vcGantt as is. Alpha or named colors are
    /// interpreted by the inner control.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets the diagram background color")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual System.Drawing.Color DiagramBackgroundColor {
        get => vcGantt.DiagramBackgroundColor;
        set => vcGantt.DiagramBackgroundColor = value;
    }

    /// <summary>
    /// Pairs with DiagramBackgroundColor. Both are stored only in vcGantt.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets the alternative diagram background color")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual System.Drawing.Color DiagramAlternatingRowBackgroundColor {
        get => vcGantt.DiagramAlternatingRowBackgroundColor;
        set => vcGantt.DiagramAlternatingRowBackgroundColor = value;
    }

    /// <summary>
    /// Only governs marking through user interaction, as forwarded to vcGantt. Code can still act
    /// on several boxes through the inner control's API.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets whether multiple boxes can be marked at the same time via user interactions")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual bool MultipleBoxMarkingAllowed {
        get => vcGantt.MultipleBoxMarkingAllowed;
        set => vcGantt.MultipleBoxMarkingAllowed = value;
    }

    /// <summary>
    /// Forwarded flag. Row layout changes it may cause are computed by vcGantt.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(true)]
    [System.ComponentModel.CategoryAttribute("NETRONIC")]
    [System.ComponentModel.DescriptionAttribute("Returns/Sets whether row height reduction is enabled")]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual bool RowHeightReductionEnabled {
        get => vcGantt.RowHeightReductionEnabled;
        set => vcGantt.RowHeightReductionEnabled = value;
    }

    /// <summary>
    /// Hidden from the property grid but still public and settable from code. The name is stored on
    /// vcGantt, which owns the lookup of that table.
    /// </summary>
    [System.ComponentModel.BrowsableAttribute(false)]
    [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
    public virtual string NodesDataTableName {
        get => vcGantt.NodesDataTableName;
        set => vcGantt.NodesDataTableName = value;
    }

    #endregion

    #region Methods

    /// <summary>
    /// EditorBrowsable(Advanced) hides the member from IntelliSense unless advanced members are
    /// shown. It stays callable.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public int AdminElements(int elementType) => vcGantt.AdminElements(elementType);


    /// <summary>
    /// The conversion direction comes entirely from conversionType. The int result is returned as
    /// vcGantt computes it.
    /// </summary>
    public int ConvertDistance(NETRONIC.XGantt.VcDistanceConversionType conversionType, int value) => vcGantt.ConvertDistance(conversionType, value);

    /// <summary>
    /// The record content is passed as an untyped object, so its expected shape is decided by
    /// vcGantt. The bool reports the inner control's result.
    /// </summary>
    public bool DeleteLinkRecord(object linkRecordContent) => vcGantt.DeleteLinkRecord(linkRecordContent);


    public bool DeleteNodeRecord(object nodeRecordContent) => vcGantt.DeleteNodeRecord(nodeRecordContent);

    /// <summary>
    /// Takes a field index, and DetectDataTableName below takes the same index. Calling both with
    /// one index gives the field name and its table name.
    /// </summary>
    public string DetectDataTableFieldName(int fieldIndex) => vcGantt.DetectDataTableFieldName(fieldIndex);


    public string DetectDataTableName(int fieldIndex) => vcGantt.DetectDataTableName(fieldIndex);

    /// <summary>
    /// Writes through vcGantt. A false result means the inner call reported failure; no exception
    /// handling is added here.
    /// </summary>
    public bool DumpConfiguration(string fileName, NETRONIC.XGantt.VcEncoding encoding) => vcGantt.DumpConfiguration(fileName, encoding);

    /// <summary>
    /// A plain forward with no guard, so calling it outside a loading phase behaves as vcGantt
    /// does.
    /// </summary>
    public bool EndLoading() => vcGantt.EndLoading();

    /// <summary>
    /// Format choice and file writing are done by vcGantt. ExportGraphicsToFileEx adds an explicit
    /// size.
    /// </summary>
    public bool ExportGraphicsToFile(string fileName, NETRONIC.XGantt.VcPrintOutputFormat printOutputFormat) => vcGantt.ExportGraphicsToFile(fileName, printOutputFormat);

    /// <summary>
    /// sizeX and sizeY are short, so each is limited to 32767. For example, 4000 by 3000 fits, but
    /// 40000 would need a narrowing cast before it could be passed.
    /// </summary>
    public bool ExportGraphicsToFileEx(string fileName, NETRONIC.XGantt.VcPrintOutputFormat printOutputFormat, short sizeX, short sizeY) => vcGantt.ExportGraphicsToFileEx(fileName, printOutputFormat, sizeX, sizeY);

    public int FitChartIntoView(NETRONIC.XGantt.VcFitMode fitMode) => vcGantt.FitChartIntoView(fitMode);

    public bool FitHistogramsIntoView() => vcGantt.FitHistogramsIntoView();

    /// <summary>
    /// The gap is counted in time units, not pixels. It is forwarded unchanged together with both
    /// dates.
    /// </summary>
    public bool FitRangeIntoView(System.DateTime startDate, System.DateTime endDate, int gapAsNoOfTimeUnits) => vcGantt.FitRangeIntoView(startDate, endDate, gapAsNoOfTimeUnits);
    public int GetCurrentComponentStart(NETRONIC.XGantt.VcComponentType component, NETRONIC.XGantt.VcScrollOrientation scrollOrientation) => vcGantt.GetCurrentComponentStart(component, scrollOrientation);

    /// <summary>
    /// Both refs are forwarded as refs, so whatever vcGantt writes lands directly in the caller's
    /// variables. C# requires the caller to assign them before the call.
    /// </summary>
    public bool GetCurrentViewDates(ref System.DateTime leftDate, ref System.DateTime rightDate) => vcGantt.GetCurrentViewDates(ref leftDate, ref rightDate);


    /// <summary>
    /// Maps an x coordinate to a date. GetDateAsString takes the same x and returns vcGantt's text
    /// form instead.
    /// </summary>
    public System.DateTime GetDate(int x) => vcGantt.GetDate(x);

    public string GetDateAsString(int x) => vcGantt.GetDateAsString(x);

    /// <summary>
    /// The ID is an untyped object, matched by vcGantt against its links.
    /// </summary>
    public NETRONIC.XGantt.VcLink GetLinkByID(object linkID) => vcGantt.GetLinkByID(linkID);

    public NETRONIC.XGantt.VcLink GetLinkByNodeIDs(object predecessorID, object successorID) => vcGantt.GetLinkByNodeIDs(predecessorID, successorID);

    /// <summary>
    /// Guards null before delegating, unlike the other lookups here.
    /// </summary>
    public NETRONIC.XGantt.VcNode GetNodeByID(object nodeID) {
        // A null ID returns null without calling vcGantt, so callers can pass an unset ID and just
        // test the result.
        if (nodeID == null) return null;
        return vcGantt.GetNodeByID(nodeID);
    }

    /// <summary>
    /// Hit-tests a point and reports either a node ID or a group name, never both. The point is
    /// passed to vcGantt as is, so it must use the coordinate space that IdentifyObjectAt expects.
    /// </summary>
    public (string nodeId, string groupName) ResolveContextTarget(Point point)
    {
        // Both ref targets start at "nothing found". If the hit test leaves them unchanged,
        // neither branch matches and the method returns (null, null).
        VcObjectType identifiedObjectType = VcObjectType.vcObjectTypeNone;
        object identifiedObject = null;

        // The bool result of the hit test is ignored. The decision rests only on the type written
        // back.
        vcGantt.IdentifyObjectAt(point.X, point.Y, ref identifiedObject, ref identifiedObjectType);

        // Node hits are cast directly. The tuple carries node.ID and leaves groupName null.
        if (identifiedObjectType == VcObjectType.vcObjectTypeNode)
        {
            var node = (VcNode)identifiedObject;
            return (node.ID, null);
        }

        // Group hits are recognised by GroupStructureObjectType, not by vcObjectTypeGroup. Such a
        // hit is cast to VcGroup, and its Name fills the second slot.
        if (identifiedObjectType == GroupStructureObjectType)
        {
            var group = (VcGroup)identifiedObject;
            return (null, group.Name);
        }

        // Any other hit type, such as a link, a curve or empty diagram space, gives (null, null).
        return (null, null);
    }

    /// <summary>
    /// Resolves the group for color context menu operations.
    /// Returns (null, group name) for a group, and (node ID, name of the node's super group) for a node.
    /// </summary>
    public (string groupName, string superGroupName) ResolveContextGroupTarget(Point point)
    {
        // Same starting values as in ResolveContextTarget. An untouched result falls through to
        // (null, null).
        VcObjectType identifiedObjectType = VcObjectType.vcObjectTypeNone;
        object identifiedObject = null;

        // A hit test identical to the one in ResolveContextTarget. Only the type checks that
        // follow differ.
        vcGantt.IdentifyObjectAt(point.X, point.Y, ref identifiedObject, ref identifiedObjectType);

        // Group hits here are recognised by the named vcObjectTypeGroup member. The group's name
        // goes in the second slot and the first stays null.
        if (identifiedObjectType == VcObjectType.vcObjectTypeGroup)
        {
            var group = (VcGroup)identifiedObject;
            return (null, group.Name);
        }

        if (identifiedObjectType == VcObjectType.vcObjectTypeNode)
        {
            var node = (VcNode)identifiedObject;
            // The null-conditional turns a node without a super group into (node.ID, null) instead
            // of throwing.
            return (node.ID, node.SuperGroup?.Name);
        }

        // Anything that is neither a group nor a node yields (null, null), so callers must handle
        // both slots being empty.
        return (null, null);
    }


    /// <summary>
    /// All four refs are forwarded, and vcGantt writes the component's position and size back into
    /// the caller's variables.
    /// </summary>
    public void GetViewComponentSize(NETRONIC.XGantt.VcComponentType viewComponent, ref int x, ref int y, ref int width, ref int height) => vcGantt.GetViewComponentSize(viewComponent, ref x, ref y, ref width, ref height);


    /// <summary>
    /// This and the Get_/Set_ members below wrap vcGantt's get_/set_ accessor methods, which take
    /// an index argument. C# cannot declare named indexed properties, so each pair stands in for
    /// one indexed property keyed by level, index or type. Each is virtual, so a derived control
    /// can change one accessor without touching the rest.
    /// </summary>
    public virtual bool Get_EnableFeature(int feature) => vcGantt.get_EnableFeature(feature);


    /// <summary>
    /// Keyed by grouping level. The setter is Set_GroupingDataFieldIndex with the same key.
    /// </summary>
    public virtual int Get_GroupingDataFieldIndex(short groupingLevel) => vcGantt.get_GroupingDataFieldIndex(groupingLevel);


    public virtual bool Get_GroupingModificationsAllowed(short groupingLevel) => vcGantt.get_GroupingModificationsAllowed(groupingLevel);


    public virtual int Get_GroupLineNodeSortingDataFieldIndex(short groupingLevel) => vcGantt.get_GroupLineNodeSortingDataFieldIndex(groupingLevel);


    public virtual int Get_GroupSortingDataFieldIndex(short groupingLevel) => vcGantt.get_GroupSortingDataFieldIndex(groupingLevel);


    public virtual NETRONIC.XGantt.VcNodeSortingOrder Get_GroupSortingOrder(short groupingLevel) => vcGantt.get_GroupSortingOrder(groupingLevel);


    /// <summary>
    /// Keyed by identifier index. It pairs with Get_LinkSuccessorDataFieldIndex for the successor
    /// side.
    /// </summary>
    public virtual int Get_LinkPredecessorDataFieldIndex(short identifierIndex) => vcGantt.get_LinkPredecessorDataFieldIndex(identifierIndex);


    public virtual int Get_LinkSuccessorDataFieldIndex(short identifierIndex) => vcGantt.get_LinkSuccessorDataFieldIndex(identifierIndex);


    public virtual int Get_NodeSortingDataFieldIndex(short sortLevel) => vcGantt.get_NodeSortingDataFieldIndex(sortLevel);


    public virtual NETRONIC.XGantt.VcNodeSortingOrder Get_NodeSortingOrder(short sortLevel) => vcGantt.get_NodeSortingOrder(sortLevel);


    /// <summary>
    /// Keyed by sash type rather than a level. The thickness is a short.
    /// </summary>
    public virtual short Get_SashThickness(NETRONIC.XGantt.VcSashType sashType) => vcGantt.get_SashThickness(sashType);


    public virtual bool Get_SummaryBarsVisible(short groupingLevel) => vcGantt.get_SummaryBarsVisible(groupingLevel);


    public virtual NETRONIC.XGantt.VcViewComponent Get_ViewComponent(NETRONIC.XGantt.VcComponentType componentType) => vcGantt.get_ViewComponent(componentType);

    /// <summary>
    /// Turns grouping on or off in a single call. The bool reports vcGantt's result.
    /// </summary>
    public bool GroupNodes(bool onOff) => vcGantt.GroupNodes(onOff);

    public int IdentifyField(int x, int y) => vcGantt.IdentifyField(x, y);

    /// <summary>
    /// referenceNode is passed through, so which layer counts as hit depends on that node inside
    /// vcGantt. The result comes back through the ref.
    /// </summary>
    public bool IdentifyLayerAt(int x, int y, NETRONIC.XGantt.VcNode referenceNode, ref NETRONIC.XGantt.VcLayer identifiedLayer) => vcGantt.IdentifyLayerAt(x, y, referenceNode, ref identifiedLayer);

    /// <summary>
    /// Like IdentifyObjectAt but with a reference object that vcGantt uses in the lookup. The found
    /// object and its type come back through the refs.
    /// </summary>
    public bool IdentifyObject(int x, int y, object referenceObject, ref object identifiedObject, ref NETRONIC.XGantt.VcObjectType identifiedObjectType) => vcGantt.IdentifyObject(x, y, referenceObject, ref identifiedObject, ref identifiedObjectType);

    /// <summary>
    /// The raw hit test that both Resolve helpers call on vcGantt directly. It is exposed here for
    /// callers that need the object itself, not just strings.
    /// </summary>
    public bool IdentifyObjectAt(int x, int y, ref object identifiedObject, ref NETRONIC.XGantt.VcObjectType identifiedObjectType) => vcGantt.IdentifyObjectAt(x, y, ref identifiedObject, ref identifiedObjectType);

    public void ImportConfiguration(string fileName) => vcGantt.ImportConfiguration(fileName);

    public void InitializeForWebService() => vcGantt.InitializeForWebService();

    public NETRONIC.XGantt.VcLink InsertLinkRecord(object linkRecordContent) => vcGantt.InsertLinkRecord(linkRecordContent);


    public NETRONIC.XGantt.VcNode InsertNodeRecord(object nodeRecordContent) => vcGantt.InsertNodeRecord(nodeRecordContent);


    /// <summary>
    /// Named LoadFile on the wrapper, but it calls vcGantt.Load with the file name unchanged.
    /// </summary>
    public bool LoadFile(string fileName) => vcGantt.Load(fileName);

    public bool OptimizeTimeScaleStartEnd(int noOfTimeUnits) => vcGantt.OptimizeTimeScaleStartEnd(noOfTimeUnits);


    /// <summary>
    /// Sealed, so derived controls cannot replace it. Every preprocessed message goes to the inner
    /// control's PreProcessMessage instead of this user control's base. The cast to Control calls
    /// the public virtual method, which dispatches to vcGantt's own override.
    /// </summary>
    public sealed override bool PreProcessMessage(ref System.Windows.Forms.Message msg) => ((System.Windows.Forms.Control)vcGantt).PreProcessMessage(ref msg);

    public NETRONIC.XGantt.VcPrintResultState PrintEx() => vcGantt.PrintEx();

    public void PrintToFile(string fileName) => vcGantt.PrintToFile(fileName);

    public void RecalculateAllStructureCodes() => vcGantt.RecalculateAllStructureCodes();

    public bool Reset(NETRONIC.XGantt.VcResetAction resetAction) => vcGantt.Reset(resetAction);

    public bool SaveAsEx(string fileName, NETRONIC.XGantt.VcEncoding encoding) => vcGantt.SaveAsEx(fileName, encoding);

    /// <summary>
    /// Hidden from IntelliSense like AdminElements, but callable. Scheduling between the two dates
    /// is done by vcGantt.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public bool ScheduleProject(System.DateTime startDate, System.DateTime endDate) => vcGantt.ScheduleProject(startDate, endDate);

    /// <summary>
    /// Scrolls one component to an absolute start value. GetCurrentComponentStart reads the same
    /// value back for the same component and orientation.
    /// </summary>
    public bool ScrollComponentStartTo(NETRONIC.XGantt.VcComponentType component, NETRONIC.XGantt.VcScrollOrientation scrollOrientation, int value) => vcGantt.ScrollComponentStartTo(component, scrollOrientation, value);

    /// <summary>
    /// The gap is counted in time units and is applied with the chosen horizontal alignment inside
    /// vcGantt.
    /// </summary>
    public bool ScrollToDate(System.DateTime date, NETRONIC.XGantt.VcHorizontalAlignment horAlignment, int gapAsNoOfTimeUnits) => vcGantt.ScrollToDate(date, horAlignment, gapAsNoOfTimeUnits);

    public bool ScrollToGroupLine(NETRONIC.XGantt.VcGroup group, NETRONIC.XGantt.VcVerticalAlignment verAlignment) => vcGantt.ScrollToGroupLine(group, verAlignment);

    public bool ScrollToNode(NETRONIC.XGantt.VcNode node, NETRONIC.XGantt.VcVerticalAlignment verAlignment) => vcGantt.ScrollToNode(node, verAlignment);

    /// <summary>
    /// Sits next to ScrollToNode with the same arguments. Both forward to separate vcGantt methods.
    /// </summary>
    public bool ScrollToNodeLine(NETRONIC.XGantt.VcNode node, NETRONIC.XGantt.VcVerticalAlignment verAlignment) => vcGantt.ScrollToNodeLine(node, verAlignment);

    public void SetImageResource(string imageName, System.Drawing.Image image) => vcGantt.SetImageResource(imageName, image);

    /// <summary>
    /// The setters from here down mirror the Get_ accessors above. Each writes through to vcGantt
    /// under the same key, and pvn is the value to store.
    /// </summary>
    public virtual void Set_EnableFeature(int feature, bool pvn) => vcGantt.set_EnableFeature(feature, pvn);

    public virtual void Set_GroupingDataFieldIndex(short groupingLevel, int pvn) => vcGantt.set_GroupingDataFieldIndex(groupingLevel, pvn);

    public virtual void Set_GroupingModificationsAllowed(short groupingLevel, bool pvn) => vcGantt.set_GroupingModificationsAllowed(groupingLevel, pvn);

    public virtual void Set_GroupLineNodeSortingDataFieldIndex(short groupingLevel, int pvn) => vcGantt.set_GroupLineNodeSortingDataFieldIndex(groupingLevel, pvn);

    public virtual void Set_GroupSortingDataFieldIndex(short groupingLevel, int pvn) => vcGantt.set_GroupSortingDataFieldIndex(groupingLevel, pvn);

/// <summary>
/// Same forwarding as its neighbours, keyed by grouping level.
/// </summary>
public virtual void Set_GroupSortingOrder(short groupingLevel, NETRONIC.XGantt.VcNodeSortingOrder pvn) => vcGantt.set_GroupSortingOrder(groupingLevel, pvn);

    public virtual void Set_LinkPredecessorDataFieldIndex(short identifierIndex, int pvn) => vcGantt.set_LinkPredecessorDataFieldIndex(identifierIndex, pvn);

    public virtual void Set_LinkSuccessorDataFieldIndex(short identifierIndex, int pvn) => vcGantt.set_LinkSuccessorDataFieldIndex(identifierIndex, pvn);

    public virtual void Set_NodeSortingDataFieldIndex(short sortLevel, int pvn) => vcGantt.set_NodeSortingDataFieldIndex(sortLevel, pvn);

    public virtual void Set_NodeSortingOrder(short sortLevel, NETRONIC.XGantt.VcNodeSortingOrder pvn) => vcGantt.set_NodeSortingOrder(sortLevel, pvn);

    public virtual void Set_SashThickness(NETRONIC.XGantt.VcSashType sashType, short pvn) => vcGantt.set_SashThickness(sashType, pvn);

    public virtual void Set_SummaryBarsVisible(short groupingLevel, bool pvn) => vcGantt.set_SummaryBarsVisible(groupingLevel, pvn);

    /// <summary>
    /// This and the Show...Dialog methods below open vcGantt's built-in dialogs. Where a bool is
    /// returned, it is the inner control's result, passed back unchanged.
    /// </summary>
    public void ShowAboutDialog() => vcGantt.ShowAboutDialog();

    public bool ShowExportGraphicsDialog() => vcGantt.ShowExportGraphicsDialog();

    public bool ShowGroupEditDialog(NETRONIC.XGantt.VcGroup group) => vcGantt.ShowGroupEditDialog(group);

    public bool ShowLinkEditDialog(NETRONIC.XGantt.VcLink link) => vcGantt.ShowLinkEditDialog(link);

    public bool ShowNodeEditDialog(NETRONIC.XGantt.VcNode node) => vcGantt.ShowNodeEditDialog(node);

    public bool ShowPageSetupDialog() => vcGantt.ShowPageSetupDialog();

    public bool ShowPrintDialog() => vcGantt.ShowPrintDialog();

    public bool ShowPrinterSetupDialog() => vcGantt.ShowPrinterSetupDialog();

    public bool ShowPrintPreviewDialog() => vcGantt.ShowPrintPreviewDialog();

    /// <summary>
    /// Sorting uses the sort settings stored on vcGantt through the Get_/Set_ sorting accessors
    /// above.
    /// </summary>
    public bool SortGroups() => vcGantt.SortGroups();

    public bool SortNodes() => vcGantt.SortNodes();

    /// <summary>
    /// One call with a flag, rather than a suspend/resume pair, so the caller must pass the
    /// opposite flag later to undo it.
    /// </summary>
    public void SuspendUpdate(bool suspendFlag) => vcGantt.SuspendUpdate(suspendFlag);

    public NETRONIC.XGantt.VcLink UpdateLinkRecord(object linkRecordContent) => vcGantt.UpdateLinkRecord(linkRecordContent);

    /// <summary>
    /// Returns the VcNode that vcGantt reports for the updated record content.
    /// </summary>
    public NETRONIC.XGantt.VcNode UpdateNodeRecord(object nodeRecordContent) => vcGantt.UpdateNodeRecord(nodeRecordContent);

    public void UpdateRowNumberFields() => vcGantt.UpdateRowNumberFields();

    /// <summary>
    /// percentage is a short, so 150 passes as is while values above 32767 need a cast. The bool
    /// reports vcGantt's result.
    /// </summary>
    public bool Zoom(short percentage) => vcGantt.Zoom(percentage);

    #endregion

    #region gantt events

    /// <summary>
    /// Field-like events declared on the wrapper. C# lets them be raised only from inside
    /// BaseGantt, so a subscriber hears one only when code of this class invokes it; the inner
    /// vcGantt's own events do not reach these by themselves.
    /// </summary>
    public event NETRONIC.XGantt.VcGantt.VcBoxCreatedEventHandler VcBoxCreated;
    public event NETRONIC.XGantt.VcGantt.VcBoxCreatingEventHandler VcBoxCreating;
    public event NETRONIC.XGantt.VcGantt.VcBoxLeftClickingEventHandler VcBoxLeftClicking;
    public event NETRONIC.XGantt.VcGantt.VcBoxLeftDoubleClickingEventHandler VcBoxLeftDoubleClicking;
    public event NETRONIC.XGantt.VcGantt.VcBoxModifiedEventHandler VcBoxModified;
    public event NETRONIC.XGantt.VcGantt.VcBoxModifyingEventHandler VcBoxModifying;
    public event NETRONIC.XGantt.VcGantt.VcBoxRightClickingEventHandler VcBoxRightClicking;
    public event NETRONIC.XGantt.VcGantt.VcCalendarGridRightClickingEventHandler VcCalendarGridRightClicking;
    public event NETRONIC.XGantt.VcGantt.VcComponentScrolledEventHandler VcComponentScrolled;
    public event NETRONIC.XGantt.VcGantt.VcComponentScrollingEventHandler VcComponentScrolling;
    public event NETRONIC.XGantt.VcGantt.VcCurveLeftClickingEventHandler VcCurveLeftClicking;
    public event NETRONIC.XGantt.VcGantt.VcCurveLeftDoubleClickingEventHandler VcCurveLeftDoubleClicking;
    public event NETRONIC.XGantt.VcGantt.VcCurveModifiedEventHandler VcCurveModified;
    public event NETRONIC.XGantt.VcGantt.VcCurvePointDeletingEventHandler VcCurvePointDeleting;
    public event NETRONIC.XGantt.VcGantt.VcCurvePointDeletingExEventHandler VcCurvePointDeletingEx;
    public event NETRONIC.XGantt.VcGantt.VcCurvePointInsertingEventHandler VcCurvePointInserting;
    public event NETRONIC.XGantt.VcGantt.VcCurvePointInsertingExEventHandler VcCurvePointInsertingEx;
    public event NETRONIC.XGantt.VcGantt.VcCurveRightClickingEventHandler VcCurveRightClicking;
    /// <summary>
    /// Data record events come in pairs, such as Creating and Created or Deleting and Deleted, each
    /// using the matching vcGantt handler type.
    /// </summary>
    public event NETRONIC.XGantt.VcGantt.VcDataModifiedEventHandler VcDataModified;
    public event NETRONIC.XGantt.VcGantt.VcDataRecordCreatedEventHandler VcDataRecordCreated;
    public event NETRONIC.XGantt.VcGantt.VcDataRecordCreatingEventHandler VcDataRecordCreating;
    public event NETRONIC.XGantt.VcGantt.VcDataRecordDeletedEventHandler VcDataRecordDeleted;
    public event NETRONIC.XGantt.VcGantt.VcDataRecordDeletingEventHandler VcDataRecordDeleting;
    public event NETRONIC.XGantt.VcGantt.VcDataRecordModifiedEventHandler VcDataRecordModified;
    public event NETRONIC.XGantt.VcGantt.VcDataRecordModifyingEventHandler VcDataRecordModifying;
    public event NETRONIC.XGantt.VcGantt.VcDataRecordNotFoundEventHandler VcDataRecordNotFound;
    public event NETRONIC.XGantt.VcGantt.VcDateLineModifiedEventHandler VcDateLineModified;
    public event NETRONIC.XGantt.VcGantt.VcDateLineModifyingEventHandler VcDateLineModifying;
    public event NETRONIC.XGantt.VcGantt.VcDateLineRightClickingEventHandler VcDateLineRightClicking;
    public event NETRONIC.XGantt.VcGantt.VcDateShowingEventHandler VcDateShowing;
    public event NETRONIC.XGantt.VcGantt.VcDiagramHorizontalScrolledEventHandler VcDiagramHorizontalScrolled;
    public event NETRONIC.XGantt.VcGantt.VcDiagramHorizontalScrollingEventHandler VcDiagramHorizontalScrolling;
    public event NETRONIC.XGantt.VcGantt.VcDiagramLeftClickingEventHandler VcDiagramLeftClicking;
    public event NETRONIC.XGantt.VcGantt.VcDiagramLeftDoubleClickingEventHandler VcDiagramLeftDoubleClicking;
    public event NETRONIC.XGantt.VcGantt.VcDiagramRightClickingEventHandler VcDiagramRightClicking;
    /// <summary>
    /// The drag events share vcGantt's delegate types, so handlers written for the inner control
    /// can also attach here.
    /// </summary>
    public event NETRONIC.XGantt.VcGantt.VcDragCompletingEventHandler VcDragCompleting;
    public event NETRONIC.XGantt.VcGantt.VcDragOverEventHandler VcDragOver;
    public event NETRONIC.XGantt.VcGantt.VcDragStartingEventHandler VcDragStarting;
    public event NETRONIC.XGantt.VcGantt.VcErrorOccuringEventHandler VcErrorOccuring;
    public event NETRONIC.XGantt.VcGantt.VcFieldSelectingEventHandler VcFieldSelecting;
    public event NETRONIC.XGantt.VcGantt.VcGroupDeletingEventHandler VcGroupDeleting;
    public event NETRONIC.XGantt.VcGantt.VcGroupLeftClickingEventHandler VcGroupLeftClicking;
    public event NETRONIC.XGantt.VcGantt.VcGroupLeftDoubleClickingEventHandler VcGroupLeftDoubleClicking;
    public event NETRONIC.XGantt.VcGantt.VcGroupModifiedEventHandler VcGroupModified;
    public event NETRONIC.XGantt.VcGantt.VcGroupModifyingEventHandler VcGroupModifying;
    public event NETRONIC.XGantt.VcGantt.VcGroupRightClickingEventHandler VcGroupRightClicking;
    public event NETRONIC.XGantt.VcGantt.VcGroupsMarkedEventHandler VcGroupsMarked;
    public event NETRONIC.XGantt.VcGantt.VcGroupsMarkingEventHandler VcGroupsMarking;
    public event NETRONIC.XGantt.VcGantt.VcHelpRequestedEventHandler VcHelpRequested;
    public event NETRONIC.XGantt.VcGantt.VcHistogramCurveNameShowingInMenuEventHandler VcHistogramCurveNameShowingInMenu;
    public event NETRONIC.XGantt.VcGantt.VcHistogramLeftClickingEventHandler VcHistogramLeftClicking;
    public event NETRONIC.XGantt.VcGantt.VcHistogramLeftDoubleClickingEventHandler VcHistogramLeftDoubleClicking;
    public event NETRONIC.XGantt.VcGantt.VcHistogramRightClickingEventHandler VcHistogramRightClicking;
    public event NETRONIC.XGantt.VcGantt.VcHistogramsHeightChangedEventHandler VcHistogramsHeightChanged;
    public event NETRONIC.XGantt.VcGantt.VcHistogramsHeightChangingEventHandler VcHistogramsHeightChanging;
    public event NETRONIC.XGantt.VcGantt.VcHistogramsHeightChangingExEventHandler VcHistogramsHeightChangingEx;
    /// <summary>
    /// The interaction events below keep vcGantt's own names and delegate signatures.
    /// </summary>
    public event NETRONIC.XGantt.VcGantt.VcInInteractionEventsEndedEventHandler VcInInteractionEventsEnded;
    public event NETRONIC.XGantt.VcGantt.VcInPlaceEditorShowingEventHandler VcInPlaceEditorShowing;
    public event NETRONIC.XGantt.VcGantt.VcInteractionEndedEventHandler VcInteractionEnded;
    public event NETRONIC.XGantt.VcGantt.VcInteractionModeChangedEventHandler VcInteractionModeChanged;
    public event NETRONIC.XGantt.VcGantt.VcInteractionModeChangingEventHandler VcInteractionModeChanging;
    public event NETRONIC.XGantt.VcGantt.VcInteractionObjectChangedEventHandler VcInteractionObjectChanged;
    public event NETRONIC.XGantt.VcGantt.VcInteractionStartedEventHandler VcInteractionStarted;
    public event NETRONIC.XGantt.VcGantt.VcLegendViewClosedEventHandler VcLegendViewClosed;
    public event NETRONIC.XGantt.VcGantt.VcLinkCreatedEventHandler VcLinkCreated;
    public event NETRONIC.XGantt.VcGantt.VcLinkCreatingEventHandler VcLinkCreating;
    public event NETRONIC.XGantt.VcGantt.VcLinkDeletedEventHandler VcLinkDeleted;
    public event NETRONIC.XGantt.VcGantt.VcLinkDeletingEventHandler VcLinkDeleting;
    public event NETRONIC.XGantt.VcGantt.VcLinksLeftClickingEventHandler VcLinksLeftClicking;
    public event NETRONIC.XGantt.VcGantt.VcLinksLeftDoubleClickingEventHandler VcLinksLeftDoubleClicking;
    public event NETRONIC.XGantt.VcGantt.VcLinksRightClickingEventHandler VcLinksRightClicking;
    public event NETRONIC.XGantt.VcGantt.VcNodeCreatedEventHandler VcNodeCreated;
    public event NETRONIC.XGantt.VcGantt.VcNodeCreatingEventHandler VcNodeCreating;
    public event NETRONIC.XGantt.VcGantt.VcNodeDeletedEventHandler VcNodeDeleted;
    public event NETRONIC.XGantt.VcGantt.VcNodeDeletingEventHandler VcNodeDeleting;
    /// <summary>
    /// The last event declared on the wrapper. Its handler type is vcGantt's own delegate.
    /// </summary>
    public event NETRONIC.XGantt.VcGantt.VcNodeLeftClickingEventHandler VcNodeLeftClicking;

    #endregion
}
