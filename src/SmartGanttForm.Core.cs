/*
 * Builds the main planning window and is the point where its modules and partial files meet. The
 * constructor creates each module once with the form as host, then the session, the undo history
 * and a dependency-injection container of command behaviours and handlers, and then the view
 * models bound to ribbon items. The form implements every module's host interface, mostly by
 * passing calls straight to the module that owns the job. It also routes ribbon and context-menu
 * events to module bodies or to ActivityCommands. On load, StartAsync reads the settings, builds
 * the charts, ribbon and dock layout and connects, and only a successful start leads to the
 * log-in.
 */
using System.ComponentModel;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.ToastNotifications;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraSplashScreen;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using SmartGantt.view.control;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.reader;
using SmartGanttConfiguration.util;
using NETRONIC.XGantt;
using SyncPlanLite.adapters;
using SyncPlanLite.application;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.modules.access;
using SyncPlanLite.modules.chart;
using SyncPlanLite.modules.diagnostics;
using SyncPlanLite.modules.eventaction;
using SyncPlanLite.modules.gantt;
using SyncPlanLite.modules.grid;
using SyncPlanLite.modules.hybrid;
using SyncPlanLite.modules.login;
using SyncPlanLite.modules.notification;
using SyncPlanLite.modules.property;
using SyncPlanLite.modules.resource;
using SyncPlanLite.modules.scenario;
using SyncPlanLite.modules.schedule;
using SyncPlanLite.modules.settings;
using SyncPlanLite.modules.shell;
using SyncPlanLite.ports;
using SyncPlanLite.dto.datagrid;
using SyncPlanLite.presentation;
using SyncPlanLite.util;
using SyncPlanLite.util.crash;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.gantt.sync;
using SyncPlanLite.view.control.gantt.sync.mapper;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;
using SyncPlanLite.viewmodel;
using PerformanceLogManager = SyncPlanLite.util.performance.LogManager;

namespace SyncPlanLite;

/// <summary>
/// The core part of the window: its constructor, the members every partial and module reads, and the
/// host interfaces through which the modules reach the form. Each module is created once with the form
/// as its host; members the partials call and only a module holds forward to that module.
/// </summary>
public partial class SmartGanttForm : IAccessHost, IChartHost, IInventoryGridHost, IDiagnosticsHost,
    IEventActionHost, IGanttCommandHost, IGanttNavigationHost, IGanttViewHost, IActivityGridHost,
    ICustomUiGridHost, IResourceFilterHost, ISubGridHost, IHybridViewHost, ILoginHost, INotificationHost,
    IActivityPropertyHost, ICenteredPropertyHost, IResourceHost, IScenarioHost, IScheduleHost, ISettingsHost,
    IStartupHost, IEditHost
{
    /// <summary>The texts resource the captions and messages are read from.</summary>
    public const string TextResourceName = "SyncPlanLite.Properties.Texts";
    private const int WM_APPCOMMAND = 0x0319;
    private const int APPCOMMAND_BROWSER_BACKWARD = 1;
    private const int APPCOMMAND_BROWSER_FORWARD = 2;
    private const int MaxToolTipTextLength = 1000;
    private const int ChangeActivityColorWarningCount = 10000;
    /// <summary>
    /// The size handed to the ClipBoard that the constructor creates.
    /// </summary>
    private const int ClipBoardSize = 1000;

    private readonly CommandManager commandManager = new();
    /// <summary>
    /// One AESEncrypt per form, exposed read-only as AesEncrypt.
    /// </summary>
    private readonly AESEncrypt aesEncrypt = new();
    private readonly GanttViewHistory _viewHistory = new();
    private bool _restoringView;
    private bool _ItemClickedFlag;
    private string _oldMarkedNodeID;
    private KeyValuePair<Activity?, bool> _unassignedActivityPair;
    /// <summary>
    /// Built at the end of the command setup in the constructor. HandleRequest resolves request
    /// handlers from it, and the dispatcher is created over the same provider, so both see one set
    /// of singletons.
    /// </summary>
    private ServiceProvider _services;
    private double _activityDataGridHeightRatio;
    private string _activityFilterValue;
    /// <summary>
    /// Created in the constructor and exposed read-only through CrashReport, so every module shares
    /// this one instance.
    /// </summary>
    private CrashReport _crashReport;
    private bool _doRecovering;
    private bool _doSaving;
    // The grid keeps the value a cell held when its edit began; the partials' grid update reads it here.
    private object _gridOldValue => activityDataGrid.GridOldValue;
    private double _hybridViewHeightRatio;
    private bool _isEditable;
    private bool _loadingDetailChartData;
    private Activity _mergeCriterionActivity;
    private List<Activity> _mergeTargetActivities;
    private List<Action> _preHybridButtonRestoreActions;
    private Dictionary<DockPanel, DockVisibility> _preHybridPanelVisibilities;
    private bool _pressCtrlKey;
    /// <summary>
    /// Serves as both the first delay and the period of the auto-save timer, so the first callback
    /// fires five minutes after the form is constructed and then every five minutes after that.
    /// </summary>
    private static readonly TimeSpan AutoSaveInterval = TimeSpan.FromMinutes(5);
    /// <summary>
    /// A System.Threading timer, so ScenarioModule.AutoSaveCallback runs on a thread-pool thread
    /// and not on the UI thread.
    /// </summary>
    private readonly System.Threading.Timer _autoSaveTimer;
    /// <summary>
    /// Both lists start empty rather than null, though their public setters let callers replace
    /// them, null included.
    /// </summary>
    private List<string> _selectedCurves = new();
    private List<string> _selectedItems = new();

    /// <summary>
    /// Order matters throughout: the designer fields must exist before texts are applied, the
    /// modules before anything that captures them, the services before the dispatcher, and the view
    /// models before the ribbon is bound to them.
    /// </summary>
    public SmartGanttForm()
    {
        // Creates every designer field (ribbon, grids, charts, components); everything below uses
        // them, so this call has to come first.
        InitializeComponent();
        // Must exist before the loops below, which pass each designer caption to it.
        TextExtender = new ControlTextExtender(TextResourceName);
        // The designer's captions are the text ids: the extender registers them and shows their texts.
        foreach (BarItem item in ribbon.Items) TextExtender.UpdateControl(item, item.Caption);
        // Pages and the groups inside them hold texts too, so each page and each of its groups
        // gets the same registration as the bar items.
        foreach (RibbonPage page in ribbon.Pages)
        {
            TextExtender.UpdateControl(page, page.Text);
            foreach (RibbonPageGroup group in page.Groups) TextExtender.UpdateControl(group, group.Text);
        }
        // GanttModelClassType returns typeof(GanttModel), so this builds a GanttModel through its
        // public parameterless constructor.
        Model = (GanttModel)Activator.CreateInstance(GanttModelClassType);
        _crashReport = new CrashReport();
        // Pending log entries are kept in a logs folder under the application's base directory.
        LogPending = new LogServerPending(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"));
        ClipBoard = new ClipBoard(ClipBoardSize);
        RibbonBinder = new RibbonCommandBinder(this);
        // Created inside the form's components container, so it is disposed with the form; the
        // constructor does not start it.
        MonitorRefreshTimer = new System.Windows.Forms.Timer(components);
        // The designer's refresh interval is not in the sources: one reload a minute (the Timer's own 100 ms reloaded without pause).
        MonitorRefreshTimer.Interval = 60000;
        MonitorRefreshTimer.Tick += MonitorRefreshTimer_Tick;

        // Each module gets this form as its host. They are all created before the services and
        // view models below, whose lambdas and constructors read them.
        LoginModule = new LoginModule(this);
        AccessModule = new AccessModule(this);
        ChartModule = new ChartModule(this);
        InventoryGridModule = new InventoryGridModule(this);
        DiagnosticsModule = new DiagnosticsModule(this);
        EventActionModule = new EventActionModule(this);
        GanttCommandModule = new GanttCommandModule(this);
        GanttNavigationModule = new GanttNavigationModule(this);
        GanttViewModule = new GanttViewModule(this);
        ActivityGridModule = new ActivityGridModule(this);
        CustomUiGridModule = new CustomUiGridModule(this);
        ResourceFilterModule = new ResourceFilterModule(this);
        SubGridModule = new SubGridModule(this);
        HybridViewModule = new HybridViewModule(this);
        NotificationModule = new NotificationModule(this);
        ActivityPropertyModule = new ActivityPropertyModule(this);
        ResourceModule = new ResourceModule(this);
        // ScenarioModule must exist before the auto-save timer below binds its AutoSaveCallback;
        // binding to a null module would throw at that line.
        ScenarioModule = new ScenarioModule(this);
        // The auto-save's interval is not in the sources: the changed plan is written every five minutes.
        _autoSaveTimer = new System.Threading.Timer(ScenarioModule.AutoSaveCallback, null, AutoSaveInterval, AutoSaveInterval);
        // Ties the threading timer's lifetime to the form. A callback that is already running can
        // still finish after Dispose returns.
        Disposed += (_, _) => _autoSaveTimer.Dispose();
        ScheduleModule = new ScheduleModule(this);
        SettingsModule = new SettingsModule(this);
        StartupModule = new StartupModule(this);
        // The edit services also take the form as host. CenteredProperty is later handed to four
        // host interfaces as this same instance.
        ActivityEdit = new ActivityEditService(this);
        ResourceEdit = new ResourceEditService(this);
        CenteredProperty = new CenteredActivityProperty(this);

        // The session wraps this form and is registered below as IPlanSession. TextService takes a
        // lambda, so it reads TextExtender each time it is used.
        Session = new FormPlanSession(this);
        TextService = new TextExtenderTextService(() => TextExtender);
        // One editor instance fills three registrations below (IActivityEditor, IResourceEditor
        // and its own type), so handlers that ask for any of them share its state.
        var editor = new FormActivityEditor(this);
        UndoHistory = new UndoHistory();
        // UndoHistory is set on the line above, so the lambda already has an object to return.
        // UndoBehavior is registered twice below, as itself and as a command behaviour, and both
        // registrations are this one instance.
        UndoBehavior = new UndoBehavior(Session, () => UndoHistory, new FormUndoView(this));
        // The four ICommandBehavior registrations resolve as an enumerable in registration order:
        // edit guard, undo, modified, then undo-stack notification. Instances given here are
        // singletons as they stand; only the PasteActivities handler is built by a factory, the
        // first time it is requested. Messenger is usable here because its property initializer
        // runs before the constructor body.
        var services = new ServiceCollection()
            .AddSingleton<IPlanSession>(Session)
            .AddSingleton<IActivityEditor>(editor)
            .AddSingleton<IResourceEditor>(editor)
            .AddSingleton(editor)
            .AddSingleton(UndoBehavior)
            .AddSingleton<ICommandBehavior>(new EditGuardBehavior(Session, Session.Dialogs))
            .AddSingleton<ICommandBehavior>(UndoBehavior)
            .AddSingleton<ICommandBehavior>(new ModifiedBehavior(Session, RefreshAfterEdit))
            .AddSingleton<ICommandBehavior>(new UndoStackChangedBehavior(() => UndoHistory, Messenger))
            .AddSingleton<ICommandHandler<LegacyCommandRequest>>(new LegacyCommandHandler())
            .AddSingleton<ICommandHandler<PasteActivities>>(sp => new PasteActivitiesHandler(editor, Session, UndoBehavior))
            .AddSingleton<IAsyncCommandHandler<SavePlan>>(new SavePlanHandler(this))
            .AddSingleton<IAsyncCommandHandler<SearchPlan>>(new SearchPlanHandler(this))
            .AddEditHandlers();
        // Building the provider fixes the registrations; anything added to the collection after
        // this line would not be seen.
        _services = services.BuildServiceProvider();
        // The dispatcher resolves its behaviours and handlers from the provider built just above.
        Dispatcher = new CommandDispatcher(_services);

        GanttSelection = new GanttSelectionViewModel();
        // The lambdas defer reading the session, the SyncGantt viewport and GanttViewModule until
        // GanttDisplay uses them. GanttViewModule is handed over twice, filling two constructor
        // roles.
        GanttDisplay = new GanttDisplayViewModel(() => Session, () => new SyncGanttViewport(() => SyncGanttView), () => GanttViewModule, () => GanttViewModule);
        // The colour map the combo shows is the criterion the SyncGantt view colours and highlights by.
        // The ignore-relations toggle shows GanttDisplay's value, which the user settings set at log-in (AccessModule.SetControlByUserConfig).
        RibbonBinder.BindChecked(ignoreTaskRelationToggleSwitchItem, GanttDisplay, nameof(GanttDisplay.IgnoreTaskRelation), () => GanttDisplay.IgnoreTaskRelation, v => GanttDisplay.IgnoreTaskRelation = v);
        // GanttDisplay has to exist before these bindings. The setter passes v?.ToString(), so a
        // cleared combo sets ColorCriterion to null rather than throwing.
        RibbonBinder.BindEditValue(colorCombo, GanttDisplay, nameof(GanttDisplay.ColorCriterion), () => GanttDisplay.ColorCriterion, v => GanttDisplay.ColorCriterion = v?.ToString());
        // Each lambda is read when GanttMode asks for it: the pan and edit buttons' Enabled state,
        // MonitoringMode and _isEditable. SetEditMode is passed in as a callback.
        GanttMode = new GanttModeViewModel(() => new SyncGanttViewport(() => SyncGanttView), () => panningModeBtn.Enabled, () => editModeBtn.Enabled,
            () => MonitoringMode, () => _isEditable, SetEditMode);
        // EditRibbon and ActivityCommands reach the dispatcher through a lambda. ActivityCommands
        // also holds the merge criterion and targets that MergeCriterionActivity and
        // MergeTargetActivities forward to.
        EditRibbon = new EditRibbonViewModel(() => Dispatcher, () => UndoHistory);
        ActivityCommands = new ActivityCommandsViewModel(() => Dispatcher, () => Session, () => GanttViewModule);
        Shell = new ShellViewModel();
        ActivityGrid = new ActivityGridViewModel();
        // The ShowRequested handler on the next line calls ActivityPropertyModule, which the
        // module block above has already created.
        ActivityPropertyViewModel = new ActivityPropertyViewModel();
        // A bar selected on the SyncGantt view asks for its activity's fields: the property module fills the panel.
        ActivityPropertyViewModel.ShowRequested += (_, e) => ActivityPropertyModule.ShowActivity(e.Activity);
        // RegisterAll subscribes EditRibbon to every message type it declares itself a recipient
        // of.
        Messenger.RegisterAll(EditRibbon);
        // The undo and redo items follow the history after each request the dispatcher runs (paste, crop, the edit dialog).
        Messenger.Register<SmartGanttForm, UndoStackChanged>(this, (form, m) => { form.undoBtn.Enabled = m.CanUndo; form.redoBtn.Enabled = m.CanRedo; });
        // Toast activations go to NotificationModule, which the module block above has already
        // created.
        toastNotificationsManager.Activated += NotificationModule.ToastNotificationsManagerOnActivated;
        // The ribbon asks the resource filter's text while the designer builds it: its text is wired once the module and the texts exist.
        repositoryItemGridLookUpEdit1.CustomDisplayText += ResourceFilterModule.repositoryItemGridLookUpEdit1_CustomDisplayText;
        // UserLookAndFeel.Default is application-wide, so a skin change made anywhere in the
        // application reaches SettingsModule through this handler.
        DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += SettingsModule.Default_StyleChanged;
    }

    // The modules, each created once with the form as host.
    internal LoginModule LoginModule { get; }
    internal AccessModule AccessModule { get; }
    internal ChartModule ChartModule { get; }
    internal InventoryGridModule InventoryGridModule { get; }
    internal DiagnosticsModule DiagnosticsModule { get; }
    internal EventActionModule EventActionModule { get; }
    internal GanttCommandModule GanttCommandModule { get; }
    internal GanttNavigationModule GanttNavigationModule { get; }
    internal GanttViewModule GanttViewModule { get; }
    internal ActivityGridModule ActivityGridModule { get; }
    internal CustomUiGridModule CustomUiGridModule { get; }
    internal ResourceFilterModule ResourceFilterModule { get; }
    internal SubGridModule SubGridModule { get; }
    internal HybridViewModule HybridViewModule { get; }
    internal NotificationModule NotificationModule { get; }
    internal ActivityPropertyModule ActivityPropertyModule { get; }
    internal ResourceModule ResourceModule { get; }
    internal ScenarioModule ScenarioModule { get; }
    internal ScheduleModule ScheduleModule { get; }
    internal SettingsModule SettingsModule { get; }
    internal StartupModule StartupModule { get; }
    internal ActivityEditService ActivityEdit { get; }
    internal ResourceEditService ResourceEdit { get; }
    internal CenteredActivityProperty CenteredProperty { get; }
    /// <summary>
    /// The four host interfaces that need CenteredProperty all get the same instance through these
    /// explicit implementations.
    /// </summary>
    CenteredActivityProperty IChartHost.CenteredProperty => CenteredProperty;
    CenteredActivityProperty IActivityPropertyHost.CenteredProperty => CenteredProperty;
    CenteredActivityProperty IScenarioHost.CenteredProperty => CenteredProperty;
    CenteredActivityProperty ISettingsHost.CenteredProperty => CenteredProperty;

    // The request dispatcher with its behaviours (edit guard, undo, modified, undo stack) and handlers.
    public ICommandDispatcher Dispatcher { get; }
    public UndoHistory UndoHistory { get; }
    public UndoBehavior UndoBehavior { get; }
    public IPlanSession Session { get; }
    public ITextService TextService { get; }
    /// <summary>
    /// A weak-reference messenger holds its recipients weakly, so a registered view model is
    /// notified only while something else, such as the properties below, keeps it alive.
    /// </summary>
    public IMessenger Messenger { get; } = new WeakReferenceMessenger();

    // The view models.
    public GanttSelectionViewModel GanttSelection { get; }
    public GanttDisplayViewModel GanttDisplay { get; }
    public GanttModeViewModel GanttMode { get; }
    public EditRibbonViewModel EditRibbon { get; }
    public ActivityCommandsViewModel ActivityCommands { get; }
    public ShellViewModel Shell { get; }
    public ActivityGridViewModel ActivityGrid { get; }
    public ActivityPropertyViewModel ActivityPropertyViewModel { get; }

    // Settings, model and services.
    public GanttModel Model { get; set; }
    public ControlTextExtender TextExtender { get; }
    /// <summary>
    /// Null until StartAsync reads the system settings; the column-set properties below use ?. and
    /// return null until then.
    /// </summary>
    public SystemConfiguration SystemConfig { get; set; }
    /// <summary>
    /// Null until StartAsync reads it; IsLogCollectEnabled answers false while it is null.
    /// </summary>
    public UserConfiguration UserConfig { get; set; }
    public Type GanttModelClassType => typeof(GanttModel);
    public Type UserConfigurationClassType => typeof(UserConfiguration);
    /// <summary>
    /// TypeNameHandling.Auto writes a $type entry only where an object's runtime type differs from
    /// its declared type, and reads such entries back as that runtime type.
    /// </summary>
    public JsonSerializerSettings JsonSerializerSettings { get; } = new() { TypeNameHandling = TypeNameHandling.Auto };
    public CredentialStore CredentialStore { get; } = new();
    public LogServerPending LogPending { get; }
    public PerformanceLogManager PerformanceLog { get; set; }
    public entity.License ApsLicense { get; set; }
    public ClipBoard ClipBoard { get; set; }
    internal RibbonCommandBinder RibbonBinder { get; }
    RibbonCommandBinder IAccessHost.RibbonBinder => RibbonBinder;
    public AESEncrypt AesEncrypt => aesEncrypt;
    /// <summary>
    /// Form and Owner both return this form, so modules can reach it either as the concrete type or
    /// as a plain Control.
    /// </summary>
    public SmartGanttForm Form => this;
    public Control Owner => this;
    public IContainer Components => components;
    public DockManager DockManager => dockManager1;
    public SyncGanttView SyncGanttView => syncGanttView;
    /// <summary>
    /// SyncGantt and SyncGanttView name the same designer control.
    /// </summary>
    public SyncGanttView SyncGantt => SyncGanttView;
    public GanttControl MainGantt => mainGantt;
    public OrderGanttControl OrderGantt { get; set; }
    public UnassignedGanttControl UnassignedGantt { get; set; }
    /// <summary>
    /// ScenarioModule serves as both loader and saver, so the load and save state live in one
    /// module.
    /// </summary>
    public IPlanLoader PlanLoader => ScenarioModule;
    public IPlanSaver PlanSaver => ScenarioModule;
    public ActivityPropertyOptions ActivityPropertyOptions { get; } = new();
    public IOverlaySplashScreenHandle SplashScreenHandler { get; set; }
    public System.Windows.Forms.Timer MonitorRefreshTimer { get; }
    public System.Windows.Forms.Timer DockLayoutSaveTimer { get; set; }
    public PopupMenu ActivityBatchSelectPopupMenu { get; set; }

    // State the partials and modules share.
    public bool MonitoringMode { get; set; }
    public bool SaveDockLayoutFlag { get; set; } = true;
    public bool AutoFixedOnEdit { get; set; }
    public bool AutoFixedOnFixStartTime { get; set; }
    public bool ActivityFixedEndTime { get; set; }
    /// <summary>
    /// IsEditableForSession and IsEditable read the same field; only IsEditable can change it.
    /// </summary>
    public bool IsEditableForSession => _isEditable;
    public bool FillingFontControl { get; set; }
    public bool InitResourceFilter { get; set; }
    public bool LatestVersionFetched { get; set; }
    public string CachedLatestVersion { get; set; }
    public bool PreventClose { get; set; }
    public bool ReplicationSelecting { get; set; }
    public bool SyncGanttViewInitialized { get; set; }
    public bool SyncGanttViewLoaded { get; set; }
    public DateTime? SyncModifyingEditStart { get; set; }
    /// <summary>
    /// Starts as a new object rather than null.
    /// </summary>
    public SearchWork SearchWorkObj { get; set; } = new();
    public PersistableDateRange ScheduleStartEnd { get; set; }
    public PersistableDateRange ScheduleStartEndExceptReadOnly { get; set; }
    public Activity LastCustomChartActivity { get; set; }
    /// <summary>
    /// Always false.
    /// </summary>
    public bool MarkingFromMultiDataGrid2 => false;
    /// <summary>
    /// Falls back to today's date at midnight when the picker holds anything other than a DateTime,
    /// null included; the setter writes the value into the picker as given.
    /// </summary>
    public DateTime MoveDatePickerValue { get => moveDatePickerItem.EditValue is DateTime date ? date : DateTime.Today; set => moveDatePickerItem.EditValue = value; }
    /// <summary>
    /// False when no user settings are loaded; otherwise the user settings' error-tracking choice.
    /// </summary>
    public bool IsLogCollectEnabled => UserConfig?.IsErrorTracking() ?? false;
    /// <summary>
    /// Reads the launcher settings file under ConfigurationPath again on every access; nothing is
    /// cached.
    /// </summary>
    public string UpdateServer => JsonConfigurationReader.Import<LauncherConfiguration>(ConfigurationPath, true).UpdateServer;
    public int ListHeigth => 20;
    public int WM_SETREDRAW => 0x000B;
    /// <summary>
    /// GetType() is the runtime type, so a subclass in another assembly reports that assembly's
    /// version and file date.
    /// </summary>
    public Version FormVersion => GetType().Assembly.GetName().Version;
    /// <summary>
    /// Taken from the last-write time of the assembly file on disk, in local time, formatted
    /// year-month-day.
    /// </summary>
    public string BuildDate => File.GetLastWriteTime(GetType().Assembly.Location).ToString("yyyy-MM-dd");
    public string RibbonSettingXml => Path.Combine(ConfigurationPath, "RibbonSetting.xml");

    // Column sets of the grids, from the system settings.
    public ActivityDataGridColumn[] ActivityDataGridColumns => SystemConfig?.ActivityDataGrid.Columns;
    public RecalculationColumn[] EditableColumns => SystemConfig?.ActivityDataGrid.EditableColumns;
    public DataTableColumn[] SmartGanttActivityColumns => SystemConfig?.GanttDataTable.ActivityColumns;
    public DataTableColumn[] SmartGanttResourceColumns => SystemConfig?.GanttDataTable.ResourceColumns;
    public DataTableColumn[] SmartGanttPrecedenceColumns => SystemConfig?.GanttDataTable.PrecedenceColumns;

    // Events the host form listens to.
    public event EventHandler LicenseLoad;
    public event EventHandler ErrorTrackingCheckedChanged;
    public event EventHandler ActivityDataGridViewLoad;
    public event EventHandler<VcNodeClickingEventArgs> NodeLeftClicking;
    EventHandler IStartupHost.FormAbnormalClose => FormAbnormalClose;
    /// <summary>
    /// Inside its own class an event name reads its delegate field, so these members hand out the
    /// current subscribers, or null when there are none.
    /// </summary>
    EventHandler ILoginHost.LicenseLoad => LicenseLoad;
    EventHandler IDiagnosticsHost.ErrorTrackingCheckedChanged => ErrorTrackingCheckedChanged;
    EventHandler IActivityGridHost.ActivityDataGridViewLoad => ActivityDataGridViewLoad;
    /// <summary>
    /// IsWithPermission and SetFieldValue are the form's own members, passed through unchanged.
    /// </summary>
    bool IAccessHost.IsWithPermission(object item) => IsWithPermission(item);
    void IActivityGridHost.SetFieldValue(DataRow row, int index, object value) => SetFieldValue(row, index, value);
    // The grid's search has a body in a partial (mainGantt's filter) and in ActivityGridModule (the running activity filter): the module's runs.
    void IActivityGridHost.SearchGrid() => ActivityGridModule.SearchGrid();
    /// <summary>
    /// IScenarioHost's search runs the same module body as IActivityGridHost's on the line above.
    /// </summary>
    void IScenarioHost.SearchGrid() => ActivityGridModule.SearchGrid();

    // The focused control's handle, from the active form's chain of active controls: Mono's WinForms
    // has no user32 GetFocus.
    private static IntPtr GetFocus()
    {
        // Starts at the application's active form; when no form of the application is active the
        // walk ends at null and the method returns IntPtr.Zero.
        Control control = System.Windows.Forms.Form.ActiveForm;
        while (control is ContainerControl { ActiveControl: { } active }) control = active;
        // Reading Handle creates the control's window handle if it has none yet.
        return control?.Handle ?? IntPtr.Zero;
    }

    /// <summary>
    /// wParam is a bool, which default marshalling passes as a four-byte Win32 BOOL, so true
    /// arrives as 1.
    /// </summary>
    [DllImport("user32.dll")]
    internal static extern int SendMessage(IntPtr hWnd, int msg, bool wParam, int lParam);

    public PermissionBarButtonItem AccessUserListBtn => accessUserListBtn;
    public PermissionBarButtonItem ActivityBatchSelectBtn => activityBatchSelectBtn;
    public ActivityDataGrid ActivityDataGrid => activityDataGrid;
    public double ActivityDataGridHeightRatio { get => _activityDataGridHeightRatio; set => _activityDataGridHeightRatio = value; }
    public PermissionBarCheckItem ActivityFilterBtn => activityFilterBtn;
    public string ActivityFilterValue { get => _activityFilterValue; set => _activityFilterValue = value; }
    public ActivityProperty ActivityProperty => activityProperty;
    public BarEditItem BarEditItem1 => barEditItem1;
    public PermissionBarButtonItem CalcInvBtn => calcInvBtn;
    public RibbonPage ChartRibbonPage => chartRibbonPage;
    public PermissionBarEditItem ColorCombo => colorCombo;
    public CrashReport CrashReport => _crashReport;
    public PermissionBarStaticItem CurveLabel => curveLabel;
    public PermissionBarButtonItem CurveRemoveBtn => curveRemoveBtn;
    public PermissionBarButtonItem CurveSearchBtn => curveSearchBtn;
    public PermissionBarButtonGroup CurveSearchGroup => curveSearchGroup;
    public PermissionBarEditItem CurveText => curveText;
    public PermissionBarCheckItem CustomChartBtn => customChartBtn;
    public PermissionBarCheckItem CustomUIBtn => customUIBtn;
    public CustomUIGridPanel CustomUIGridPanel => customUIGridPanel;
    public PermissionBarButtonItem DataAccessRightBtn => dataAccessRightBtn;
    public RibbonPageGroup DetailChartRibbonPageGroup => detailChartRibbonPageGroup;
    public PopupMenu DisplayRibbonPopupMenu => displayRibbonPopupMenu;
    public RibbonPage DmRibbonPage => dmRibbonPage;
    public bool DoRecovering { get => _doRecovering; set => _doRecovering = value; }
    public bool DoSaving { get => _doSaving; set => _doSaving = value; }
    public DockManager DockManager1 => dockManager1;
    public PermissionBarCheckItem EditModeBtn => editModeBtn;
    public PermissionBarStaticItem EditModeStatusLabel => editModeStatusLabel;
    public BarEditItem FontBarEditItem => fontBarEditItem;
    public BarEditItem FontSizeBarEditItem => fontSizeBarEditItem;
    public PanelControl GanttPanel => ganttPanel;
    public PanelControl GanttPanelControl => ganttPanelControl;
    public DockPanel GridDockPanel => gridDockPanel;
    public object GridOldValue => _gridOldValue;
    public PanelControl GridPanel => gridPanel;
    public PermissionBarCheckItem GridViewBtn => gridViewBtn;
    public PermissionBarStaticItem HeaderScenarioNameStaticItem => headerScenarioNameStaticItem;
    public PermissionBarToggleSwitchItem HighlightToggleSwitchItem => highlightToggleSwitchItem;
    public PermissionBarCheckItem HistogramBtn => histogramBtn;
    public PermissionBarCheckItem HumanChartBtn => humanChartBtn;
    public PermissionBarButtonGroup HumanResourceGroup => humanResourceGroup;
    public PermissionBarEditItem HumanResourceTextBox => humanResourceTextBox;
    public PermissionBarToggleSwitchItem HybridBarToggleSwitchItem => hybridBarToggleSwitchItem;
    public DockPanel HybridDockPanel => hybridDockPanel;
    public RibbonPage HybridRibbonPage => hybridRibbonPage;
    public RibbonPageGroup HybridRibbonPageGroup => hybridRibbonPageGroup;
    public HybridView HybridView => hybridView;
    public double HybridViewHeightRatio { get => _hybridViewHeightRatio; set => _hybridViewHeightRatio = value; }
    public PanelControl HybridViewPanel => hybridViewPanel;
    public BarButtonItem InitFontBarButtonItem => initFontBarButtonItem;
    public PermissionBarCheckItem InvChartBtn => invChartBtn;
    public BarToggleSwitchItem InvGridOrientationSwitch { get => invGridOrientationSwitch; set => invGridOrientationSwitch = value; }
    public BarToggleSwitchItem InvGridShowDetailSwitch { get => invGridShowDetailSwitch; set => invGridShowDetailSwitch = value; }
    public PermissionBarToggleSwitchItem InvGridToggleSwitch => invGridToggleSwitch;
    public PermissionBarToggleSwitchItem InvLogScaleToggleSwitchItem => invLogScaleToggleSwitchItem;
    public ActivityDataGrid InventoryDataGrid => inventoryDataGrid;
    public bool IsEditable { get => _isEditable; set => _isEditable = value; }
    public PermissionBarStaticItem LoadLocalConfigStaticLabel => loadLocalConfigStaticLabel;
    public bool LoadingDetailChartData { get => _loadingDetailChartData; set => _loadingDetailChartData = value; }
    public PermissionBarButtonItem LoginBtn => loginBtn;
    public PermissionBarStaticItem LoginIdLabel => loginIdLabel;
    public PermissionBarButtonItem LogoutBtn => logoutBtn;
    // The merge the ribbon picks on the SyncGantt view is held by ActivityCommands, which the editor's merge reads here.
    public Activity MergeCriterionActivity { get => ActivityCommands.MergeCriterion; set => ActivityCommands.MergeCriterion = value; }
    public List<Activity> MergeTargetActivities { get => ActivityCommands.MergeTargets; set => ActivityCommands.MergeTargets = value; }
    public PermissionBarCheckItem MonitoringModeBtn => monitoringModeBtn;
    public RepositoryItemDateEdit MoveDatePickerEditor => moveDatePickerEditor;
    public PermissionBarEditItem MoveWorkCombo => moveWorkCombo;
    public PermissionBarEditItem MoveWorkTextBox => moveWorkTextBox;
    public MultiDataGrid MultiDataGrid => multiDataGrid;
    public PermissionBarCheckItem MultiDataGridBtn => multiDataGridBtn;
    public SplitContainerControl MultiDataGridSplitContainerControl => multiDataGridSplitContainerControl;
    public RibbonPage NodeRibbonPage => nodeRibbonPage;
    public PermissionBarStaticItem OpenLocalConfigStaticItem => openLocalConfigStaticItem;
    public PermissionBarCheckItem PanningModeBtn => panningModeBtn;
    public BarEditItem PerformanceProgressItem => performanceProgressItem;
    public PermissionBarCheckItem PointerModeBtn => pointerModeBtn;
    /// <summary>
    /// Null until a caller assigns them; the form never creates these collections itself.
    /// </summary>
    public List<Action> PreHybridButtonRestoreActions { get => _preHybridButtonRestoreActions; set => _preHybridButtonRestoreActions = value; }
    public Dictionary<DockPanel, DockVisibility> PreHybridPanelVisibilities { get => _preHybridPanelVisibilities; set => _preHybridPanelVisibilities = value; }
    public bool PressCtrlKey { get => _pressCtrlKey; set => _pressCtrlKey = value; }
    public DockPanel PropertyDockPanel => propertyDockPanel;
    public PermissionBarCheckItem PropertyViewBtn => propertyViewBtn;
    /// <summary>
    /// ICenteredPropertyHost sees the same button, typed as its BarCheckItem base.
    /// </summary>
    BarCheckItem ICenteredPropertyHost.PropertyViewBtn => propertyViewBtn;
    public RibbonPageGroup RecalcRibbonPageGroup => recalcRibbonPageGroup;
    public PermissionBarButtonItem RedoBtn => redoBtn;
    public RepositoryItemGridLookUpEdit RepositoryItemGridLookUpEdit1 => repositoryItemGridLookUpEdit1;
    public ResourceProperty ResourceProperty => resourceProperty;
    public DockPanel ResourcePropertyDockPanel => resourcePropertyDockPanel;
    public PermissionBarCheckItem ResourcePropertyViewBtn => resourcePropertyViewBtn;
    public PermissionBarCheckItem ResourceUsageGridBtn => resourceUsageGridBtn;
    public SmartRibbonControl Ribbon => ribbon;
    public PermissionBarCheckItem RibbonAutoHideBarCheckItem => ribbonAutoHideBarCheckItem;
    public PermissionBarCheckItem RibbonClassicBarCheckItem => ribbonClassicBarCheckItem;
    public PermissionBarCheckItem RibbonShowBarCheckItem => ribbonShowBarCheckItem;
    public PermissionBarCheckItem RibbonSimplifiedBarCheckItem => ribbonSimplifiedBarCheckItem;
    public RibbonStatusBar RibbonStatusBar => ribbonStatusBar;
    public PermissionBarCheckItem SCurveChartBtn => sCurveChartBtn;
    public PermissionBarButtonItem SaveBtn => saveBtn;
    public PermissionBarButtonItem ScenarioConfirmBtn => scenarioConfirmBtn;
    public PermissionBarButtonItem ScenarioPublishBtn => scenarioPublishBtn;
    public PermissionBarButtonItem SelectAlphaVersionButton => selectAlphaVersionButton;
    public PermissionBarButtonItem SelectScenarioBtn => selectScenarioBtn;
    public List<string> SelectedCurves { get => _selectedCurves; set => _selectedCurves = value; }
    public List<string> SelectedItems { get => _selectedItems; set => _selectedItems = value; }
    public PermissionBarStaticItem StatusMsg => statusMsg;
    public SubGrid SubGrid => subGrid;
    public PermissionBarCheckItem SubGridBtn => subGridBtn;
    public DockPanel SubGridDockPanel => subGridDockPanel;
    public PermissionBarCheckItem SubResourceChartBtn => subResourceChartBtn;
    public ToastNotificationsManager ToastNotificationsManager => toastNotificationsManager;
    public PermissionBarButtonItem UndoBtn => undoBtn;
    public PermissionBarStaticItem UseAlphaVersionItem => useAlphaVersionItem;
    public PermissionBarStaticItem UseAlphaVersionNameItem => useAlphaVersionNameItem;

    /// <summary>
    /// These one-line members only hand the call to the module or edit service that owns the job,
    /// passing arguments, defaults, return values and out values through unchanged.
    /// </summary>
    public void ActivityBatchSelectMenuClickEvent(string selectItem) => GanttCommandModule.ActivityBatchSelectMenuClickEvent(selectItem);
    public void ApplyDetailGridSelection() => GanttViewModule.ApplyDetailGridSelection();
    public void ApplyModelConfigSettings() => StartupModule.ApplyModelConfigSettings();
    public void ApplySyncGanttTaskColors() => GanttViewModule.ApplySyncGanttTaskColors();
    public void ApplySyncGanttUserTimeScale() => GanttViewModule.ApplySyncGanttUserTimeScale();
    public void BatchSelectActivityDataGridRow(long activityId) => ActivityGridModule.BatchSelectActivityDataGridRow(activityId);
    public bool CommitActivityPropertyBeforeSave() => ActivityPropertyModule.CommitActivityPropertyBeforeSave();
    public void CommitActivityPropertyOnSelectionChange(Activity target) => ActivityPropertyModule.CommitActivityPropertyOnSelectionChange(target);
    public void DiscardActivityPropertyPendingEdit() => ActivityPropertyModule.DiscardActivityPropertyPendingEdit();
    public string GetDownloadConfigApi(string updateServerUrl, string version) => SettingsModule.GetDownloadConfigApi(updateServerUrl, version);
    public DateTime GetFocusDate() => GanttViewModule.GetFocusDate();
    public string GetFormVersionString() => SettingsModule.GetFormVersionString();
    public SystemConfiguration GetLatestSystemConfig(string updateServerUrl) => SettingsModule.GetLatestSystemConfig(updateServerUrl);
    public Activity? GetSelectedSyncActivity() => GanttViewModule.GetSelectedSyncActivity();
    public Activity GetSyncGanttFirstSelectedActivity() => GanttViewModule.GetSyncGanttFirstSelectedActivity();
    public List<Activity> GetSyncGanttSelectedActivities() => GanttViewModule.GetSyncGanttSelectedActivities();
    public Activity? GetSyncGanttSelectedActivity() => GanttViewModule.GetSyncGanttSelectedActivity();
    public SystemConfiguration GetSystemConfig() => SettingsModule.GetSystemConfig();
    public List<string> GetTagList() => StartupModule.GetTagList();
    public void InitActivityProperty() => ActivityPropertyModule.InitActivityProperty();
    public void InitResourceProperty() => ResourceModule.InitResourceProperty();
    public void InitializeGantt(bool isReset = true) => GanttViewModule.InitializeGantt(isReset);
    public bool IsBatchJobRunning(string batchJobName) => ScheduleModule.IsBatchJobRunning(batchJobName);
    public bool IsInventoryProjectionRestricted() => GanttViewModule.IsInventoryProjectionRestricted();
    public bool IsPrecedenceShowOnMouseOver() => GanttViewModule.IsPrecedenceShowOnMouseOver();
    public void LoadDockLayout() => SettingsModule.LoadDockLayout();
    public void LoadResourceTable() => ResourceModule.LoadResourceTable();
    /// <summary>
    /// target is null when the caller leaves it out.
    /// </summary>
    public bool NodeUnassigned(Activity activity, bool created, ActivityTimeSlot? target = default) => ActivityEdit.NodeUnassigned(activity, created, target);
    public void Paste() => GanttCommandModule.Paste();
    // Copy and cut have a body in a partial (on mainGantt) and in the module (on the SyncGantt view): the module's callers run the module's.
    void IGanttCommandHost.Copy() => GanttCommandModule.Copy();
    void IGanttCommandHost.Cut() => GanttCommandModule.Cut();
    // A new activity is shown on the SyncGantt view by the edit service's body (the partial's adds it to mainGantt).
    void IGanttCommandHost.CreatedNode(Activity activity) => ActivityEdit.CreatedNode(activity);
    public void RecalcDetailChartData() => ChartModule.RecalcDetailChartData();
    public void RefreshNode(Activity activity, bool checkViolation = true) => ActivityEdit.RefreshNode(activity, checkViolation);
    public void RefreshSelectionViews(Activity? selectAct) => GanttViewModule.RefreshSelectionViews(selectAct);
    public void RefreshSyncGanttAuxChart() => GanttViewModule.RefreshSyncGanttAuxChart();
    public void RefreshSyncGanttSelectionFilter() => GanttViewModule.RefreshSyncGanttSelectionFilter();
    public void RefreshSyncGanttTask(Activity activity) => GanttViewModule.RefreshSyncGanttTask(activity);
    public void RefreshSyncGanttTasks() => GanttViewModule.RefreshSyncGanttTasks();
    public void RefreshSyncGanttView() => GanttViewModule.RefreshSyncGanttView();
    public void RefreshSyncGanttViolations(IEnumerable<Activity> activities) => GanttViewModule.RefreshSyncGanttViolations(activities);
    public void RemoveActivityPrecedences(Activity activity) => ActivityEdit.RemoveActivityPrecedences(activity);
    public GanttBarWindow? ResolveSyncGanttPreviewPlacement(GanttPreviewPlacementRequest request) => GanttViewModule.ResolveSyncGanttPreviewPlacement(request);
    public void SaveDockLayout() => SettingsModule.SaveDockLayout();
    public void ScheduleDockLayoutSave() => SettingsModule.ScheduleDockLayoutSave();
    public bool SendLogToServer(bool fetchVersion = true) => DiagnosticsModule.SendLogToServer(fetchVersion);
    public void SetFontRibbonMenuVisible(bool visible) => SettingsModule.SetFontRibbonMenuVisible(visible);
    public void SetMoveDatePickerDate() => GanttNavigationModule.SetMoveDatePickerDate();
    public void SetNewFont() => SettingsModule.SetNewFont();
    public void SetNodesOverlaid(bool nodesOverlaid) => GanttViewModule.SetNodesOverlaid(nodesOverlaid);
    public void SetPerformanceConfig() => StartupModule.SetPerformanceConfig();
    public void SetPerformanceProgressBarVisible(bool performanceReporting) => StartupModule.SetPerformanceProgressBarVisible(performanceReporting);
    public void SetResourceFilter() => ResourceFilterModule.SetResourceFilter();
    public void SetRibbonMenuVisible(object ribbonConfig) => SettingsModule.SetRibbonMenuVisible(ribbonConfig);
    public void SetScheduleTime() => ScheduleModule.SetScheduleTime();
    public void SetSubGridData(Activity act) => SubGridModule.SetSubGridData(act);
    public void SetVisibleAlphaVersionComponents() => StartupModule.SetVisibleAlphaVersionComponents();
    public void SetVisibleDmComponents(bool visible) => StartupModule.SetVisibleDmComponents(visible);
    public void SetVisibleLocalConfigComponents() => StartupModule.SetVisibleLocalConfigComponents();
    /// <summary>
    /// editedStart is the module's out value, passed straight back to the caller.
    /// </summary>
    public bool ShowActivityModifyingEditDialog(Activity activity, DateTime proposedStart, DateTime? accessibleStart, bool pressCtrlKey, out DateTime? editedStart) => GanttViewModule.ShowActivityModifyingEditDialog(activity, proposedStart, accessibleStart, pressCtrlKey, out editedStart);
    public bool ShowEditDialogForClone(Activity activity, Activity clone, bool pressCtrlKey, bool isNodeUpdate, bool isActivityUpdate, bool showOnlyStartTime, out DateTime? modifyingEditedStart) => ActivityEdit.ShowEditDialogForClone(activity, clone, pressCtrlKey, isNodeUpdate, isActivityUpdate, showOnlyStartTime, out modifyingEditedStart);
    public void SyncClipBoardMovableHighlight() => GanttCommandModule.SyncClipBoardMovableHighlight();
    public void SyncGanttView_TaskModified(object? sender, GanttTaskModifiedEventArgs e) => GanttViewModule.SyncGanttView_TaskModified(sender, e);
    public void SyncGanttView_TaskModifying(object? sender, GanttTaskModifyingEventArgs e) => GanttViewModule.SyncGanttView_TaskModifying(sender, e);
    public void SyncGanttView_TaskSelectionChanged(object? sender, string activityId) => GanttViewModule.SyncGanttView_TaskSelectionChanged(sender, activityId);
    public void SyncGanttView_UnassignedTaskSelectionChanged(object? sender, string activityId) => GanttViewModule.SyncGanttView_UnassignedTaskSelectionChanged(sender, activityId);
    public List<string> ToSyncGanttHumanCodes(IEnumerable<KeyValuePair<string, string>> groupKeys) => ChartModule.ToSyncGanttHumanCodes(groupKeys);
    public bool UpdateActivityByValues(Activity target, Activity source, bool pressCtrlKey = true, string editedReason = "", bool resizeRightX = false) => ActivityEdit.UpdateActivityByValues(target, source, pressCtrlKey, editedReason, resizeRightX);
    public void UpdateDetailView(Activity? activity) => ChartModule.UpdateDetailView(activity);
    public void UpdateDivisionColors(List<Resource> resources) => GanttViewModule.UpdateDivisionColors(resources);
    public void UpdateDockLayoutBegin() => SettingsModule.UpdateDockLayoutBegin();
    public void UpdateDockLayoutEnd() => SettingsModule.UpdateDockLayoutEnd();
    public void UpdateGantt() => GanttViewModule.UpdateGantt();
    public void UpdateLocale(string locale) => SettingsModule.UpdateLocale(locale);
    public void UpdateLockFixedStartActivity() => StartupModule.UpdateLockFixedStartActivity();
    public bool UpdateReadOnlyActivityByValues(Activity target, Activity source) => ActivityEdit.UpdateReadOnlyActivityByValues(target, source);
    public void UpdateRespectFixedStartOnPush() => StartupModule.UpdateRespectFixedStartOnPush();
    public void UpdateShiftEarlierOptions() => StartupModule.UpdateShiftEarlierOptions();
    public void UpdateSyncGanttAuxVisibility() => GanttViewModule.UpdateSyncGanttAuxVisibility();
    /// <summary>
    /// Returns the module's task; callers await it to get the bool result of the update.
    /// </summary>
    public Task<bool> UpdateSystemConfiguration() => SettingsModule.UpdateSystemConfiguration();
    public void VisibleRibbonPage() => AccessModule.VisibleRibbonPage();

    // Members that only the host can give: ribbon event binding, settings files, the multi grid and
    // the forms the services open.
    string IStartupHost.ConfigurationPath => ConfigurationPath;
    bool ISettingsHost.DesignMode => DesignMode;
    void ICenteredPropertyHost.SetActivityPropertyControl(Activity activity) => SetActivityPropertyControl(activity);
    // The modules close the detail views through ChartModule's, which also closes the S-curve and usage grid and docks a floating property panel.
    void ISettingsHost.CloseDetailViews() => ChartModule.CloseDetailViews();
    /// <summary>
    /// ILoginHost's close runs the same ChartModule body as ISettingsHost's on the line above.
    /// </summary>
    void ILoginHost.CloseDetailViews() => ChartModule.CloseDetailViews();

    /// <summary>
    /// entry must name exactly one instance method of the runtime type, public or not, that takes
    /// (sender, event args); several overloads with that name make GetMethod throw
    /// AmbiguousMatchException when the binding is made.
    /// </summary>
    internal void BindRibbonEntry(Component item, RibbonEvent kind, string entry)
    {
        // The entry is a handler of this form by name, taking (sender, event args).
        MethodInfo method = GetType().GetMethod(entry, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        // The method is looked up once, when the binding is made, and then invoked by reflection
        // on every event; an exception it throws arrives wrapped in TargetInvocationException.
        RibbonBinder.BindEvent(item, kind, entry, (sender, e) => method.Invoke(this, new[] { sender, e }));
    }

    internal void WithoutRibbonEvent(Component item, RibbonEvent kind, Action change) => RibbonBinder.WithoutEvent(item, kind, change);
    /// <summary>
    /// Both host interfaces reach the same reflection-based binding above.
    /// </summary>
    void IAccessHost.BindRibbonEntry(Component item, RibbonEvent kind, string entry) => BindRibbonEntry(item, kind, entry);
    void IInventoryGridHost.BindRibbonEntry(Component item, RibbonEvent kind, string entry) => BindRibbonEntry(item, kind, entry);
    void IHybridViewHost.WithoutRibbonEvent(Component item, RibbonEvent kind, Action change) => WithoutRibbonEvent(item, kind, change);

    public void RegisterRibbonAsTopZIndexControl()
    {
        // The Contains check keeps repeated calls from adding the ribbon's name to the dock
        // manager's top z-index list more than once.
        if (!dockManager1.TopZIndexControls.Contains(ribbon.Name)) dockManager1.TopZIndexControls.Add(ribbon.Name);
    }

    /// <summary>
    /// Passes straight through to UserConfiguration.ResolveTriState, so modules reach the tri-state
    /// rule through the host.
    /// </summary>
    public bool ResolveTriStateConfig(string userValue, bool systemValue) => UserConfiguration.ResolveTriState(userValue, systemValue);

    /// <summary>
    /// With no argument it reads SystemConfiguration.json from ConfigurationPath; fileName is
    /// joined with Path.Combine, so a rooted fileName replaces that folder.
    /// </summary>
    public SystemConfiguration ReadConfigFromLocalFile(string fileName = "SystemConfiguration.json")
        => JsonConfigurationReader.Import<SystemConfiguration>(Path.Combine(ConfigurationPath, fileName));

    public string GetClientIpAddress()
        => Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)?.ToString() ?? "127.0.0.1";

    /// <summary>Sets up the form for the system settings: the main chart, the ribbon's menus and the fonts.</summary>
    public void InitializeForm()
    {
        // The chart gets the text extender before Initialize, which receives SystemConfig as it
        // stands at this moment.
        mainGantt.SetTextExtender(TextExtender);
        mainGantt.Initialize(SystemConfig);
        SettingsModule.InitializeRibbonMenu();
        // The batch-select button's dropdown lists the sub menus of the settings' batch-select menu.
        GanttCommandModule.InitializeActivityBatchSelectButton();
        SettingsModule.InitFont();
    }

    /// <summary>
    /// Only a look-up editor gets the list as its data source, showing Name and storing Code. In
    /// every case the first entry's Code is selected, and an empty array leaves EditValue null. For
    /// entries (A, Alpha) and (B, Beta) the item shows Alpha and holds A.
    /// </summary>
    public void InitializeCombo(PermissionBarEditItem editItem, CodeNameInfo[] columnInfos)
    {
        if (editItem.Edit is RepositoryItemLookUpEdit lookUp)
        {
            lookUp.DataSource = columnInfos;
            lookUp.DisplayMember = nameof(CodeNameInfo.Name);
            lookUp.ValueMember = nameof(CodeNameInfo.Code);
        }
        editItem.EditValue = columnInfos.FirstOrDefault()?.Code;
    }

    /// <summary>
    /// Marks the node by activity id on the SyncGantt view only; mainGantt's marking is left as it
    /// is.
    /// </summary>
    public void MarkingSyncGanttNode(string activityId) => SyncGanttView.MarkingNode(activityId);

    /// <summary>
    /// The bar colours. The division colours are kept by division name (the settings dialog, UpdateDivisionColors)
    /// and an activity carries its division's code: the mapper takes them keyed by the code.
    /// </summary>
    public ActivityBarColorMapper NewActivityBarColorMapper()
        => new(SmartGanttActivityColumns, new() { DivisionColors = Model.DivisionNameDictionary
            .Where(d => UserConfig.Gantt.Colors.DivisionColors.ContainsKey(d.Value ?? ""))
            .ToDictionary(d => d.Key, d => UserConfig.Gantt.Colors.DivisionColors[d.Value]) });

    /// <summary>
    /// currentItemCode may stay null. The form also reads the system settings'
    /// ActivityChangeItemCodeForm section, so SystemConfig must be loaded before this is called.
    /// </summary>
    public ChangeActivityItemCodeForm NewChangeActivityItemCodeForm(List<Item> items, string currentItemCode = null)
        => new(TextExtender, items, SystemConfig.ActivityChangeItemCodeForm, currentItemCode);

    /// <summary>
    /// The aux chart is refreshed first; the plan-guide series are reloaded only while the custom
    /// chart button is checked, for whatever activity the SyncGantt view has selected.
    /// </summary>
    public void RefreshSyncGanttAuxData()
    {
        GanttViewModule.RefreshSyncGanttAuxChart();
        // The custom chart's series are the plan guides of the selected activity (SyncGanttView.RefreshPlanGuideAuxData, on the sub-resource channel).
        if (customChartBtn.Checked) SyncGanttView.RefreshPlanGuideAuxData(GetSyncGanttSelectedActivity(), Model.PlanGuides, Model.Activities);
    }

    /// <summary>
    /// Call once per view: each call initialises the menu from the current settings and texts and
    /// adds the click handler again, and two handlers would run every menu action twice.
    /// </summary>
    public void WireSyncGanttContextMenu()
    {
        SyncGanttView.InitializeContextMenu(SystemConfig, TextExtender);
        SyncGanttView.MenuItemClicked += SyncGanttView_MenuItemClicked;
    }

    /// <summary>The SyncGantt context menu's items run the module bodies of the same menus.</summary>
    protected virtual void SyncGanttView_MenuItemClicked(object sender, SyncGanttMenuItemClickedEventArgs e)
    {
        // Menu names that match no case are ignored, and ActivityPasteMenu and PasteMenu share one
        // paste. Entries routed through RunActivityCommand also refresh the undo and redo buttons
        // afterwards.
        switch (e.MenuName)
        {
            case "ActivityBatchSelectMenu": GanttCommandModule.ActivityBatchSelectMenuClickEvent(e.SubItemName); break;
            case "ActivityCampaignDivisionMenu": GanttCommandModule.ActivityCampaignDivisionMenuClickEvent(); break;
            case "ActivityCampaignMergeMenu": GanttCommandModule.ActivityCampaignMergeMenuClickEvent(); break;
            case "ResourceFilterMenu": ResourceFilterModule.ResourceFilterMenuClickEvent(); break;
            case "ActivityCopyMenu": GanttCommandModule.Copy(); break;
            case "ActivityCutMenu": GanttCommandModule.Cut(); break;
            case "ActivityPasteMenu" or "PasteMenu": GanttViewModule.SyncGanttPaste(e.Target); break;
            case "ActivityCropMenu": GanttViewModule.SyncGanttActivityCrop(e.Target); break;
            case "ActivityEditMenu": RunActivityCommand(ActivityCommands.EditCommand); break;
            case "ActivityDeleteMenu": RunActivityCommand(ActivityCommands.DeleteCommand); break;
            case "ActivityUnassignedMenu": RunActivityCommand(ActivityCommands.UnassignCommand); break;
            case "ActivityFixedMenu": RunActivityCommand(ActivityCommands.FixCommand); break;
            case "ActivityUnfixedMenu": RunActivityCommand(ActivityCommands.UnfixCommand); break;
            case "ActivityPreviousFixedMenu": RunActivityCommand(ActivityCommands.FixPreviousCommand); break;
            case "ActivityPreviousUnfixedMenu": RunActivityCommand(ActivityCommands.UnfixPreviousCommand); break;
            case "ActivityDivisionMenu": RunActivityCommand(ActivityCommands.DivideCommand); break;
            case "ActivitySwitchMenu": RunActivityCommand(ActivityCommands.SwitchCommand); break;
            case "ActivityQuantityMoveMenu": RunActivityCommand(ActivityCommands.MoveQuantityCommand); break;
            case "ActivityStartShiftMenu": RunActivityCommand(ActivityCommands.ShiftStartCommand); break;
            case "ActivityFixedStartShiftMenu": RunActivityCommand(ActivityCommands.ShiftStartToFixedCommand); break;
            case "ActivityChangeBomCoItemMenu": RunActivityCommand(ActivityCommands.ChangeBomCoItemCommand); break;
            case "ActivityChangeItemCodeMenu": RunActivityCommand(ActivityCommands.ChangeItemCodeCommand); break;
            case "ActivityApprovalStatusMenu": RunActivityCommand(ActivityCommands.ChangeApprovalStatusCommand); break;
            case "ActivityMergeCriterionMenu": RunActivityCommand(ActivityCommands.PickMergeCriterionCommand); break;
            case "ActivityMergeTargetMenu": RunActivityCommand(ActivityCommands.PickMergeTargetsCommand); break;
            case "ActivityMergeMenu": RunActivityCommand(ActivityCommands.MergeCommand); break;
            case "ActivityFilterMenu": activityFilterBtn.Checked = !activityFilterBtn.Checked; break;
            case "ResourceQuantityEditMenu": ResourceModule.SyncGanttResourceEdit(e.Target); break;
            case "ResourceNoAutoPlanEditMenu": ResourceModule.SyncGanttResourceNoAutoPlanEdit(e.Target); break;
            case "BreakAddMenu": ResourceModule.SyncGanttAddResourceBreak(e.Target); break;
            // The guard needs both a resource code and a clicked time. Without either the case
            // does not match, and because no later case handles BreakEditMenu, the click does
            // nothing.
            case "BreakEditMenu" when e.Target?.ResourceCode != null && e.Target.ClickedTime.HasValue:
                MainGantt_BreakCalendarEditMenuClick(sender, new BreakCalendarEditMenuEventArgs(e.Target.ResourceCode, e.Target.ClickedTime.Value)); break;
            case "DailyWorktimeMenu": ResourceModule.SyncGanttEditDailyWorktime(e.Target); break;
            case "DailyWorktimeDeleteMenu": ResourceModule.SyncGanttDeleteDailyWorktime(e.Target); break;
        }
    }

    public void ShowSearchResult() => ((ISearchResultView)ScenarioModule).Show();

    /// <summary>
    /// Starts the search without awaiting it. The method returns while the search is still running,
    /// and errors in the discarded task do not reach this caller.
    /// </summary>
    public void StartSearch(bool isSelectPlan) => _ = ScenarioModule.SearchCoreAsync(isSelectPlan);

    /// <summary>
    /// The awaitable counterpart of StartSearch: the caller gets the module's task and its bool
    /// result.
    /// </summary>
    public Task<bool> SearchGanttAsync(bool isSelectPlan) => ScenarioModule.SearchGanttAsync(isSelectPlan);

    // The cached rows of the four detail grids belong to the multi-grid module, which the sources do
    // not hold (README): there is nothing to reset, and the grids stay unbound (binding grid 4 sorts by
    // the settings' columns, which it has only once shown).
    public void ClearMultiDataGridCache()
    {
    }

    public void SearchMultiDataGrid(bool withClear = false)
    {
        if (withClear) ClearMultiDataGridCache();
    }

    public void SearchMultiDataGridForActivity(Activity activity, bool showAll = false) => SearchMultiDataGrid();

    /// <summary>
    /// Shows or hides the detail grids' split container to match the multi-grid button's checked
    /// state.
    /// </summary>
    public void ApplyMultiDataGridVisibilities() => multiDataGridSplitContainerControl.Visible = multiDataGridBtn.Checked;

    // Ribbon items whose job only a module holds: the host handler runs the module's body.
    public void ActivityCopyBtn_ItemClick(object sender, ItemClickEventArgs e) => GanttCommandModule.ActivityCopyBtn_ItemClickBody(sender, e);
    public void ActivityCutBtn_ItemClick(object sender, ItemClickEventArgs e) => GanttCommandModule.ActivityCutBtn_ItemClickBody(sender, e);
    public void ActivityPasteBtn_ItemClick(object sender, ItemClickEventArgs e) => GanttCommandModule.ActivityPasteBtn_ItemClickBody(sender, e);
    public void newActivityBarButtonItem_ItemClick(object sender, ItemClickEventArgs e) => GanttCommandModule.newActivityBarButtonItem_ItemClickBody(sender, e);
    public void InvLogScaleToggleSwitchItem_CheckedChanged(object sender, ItemClickEventArgs e) => GanttNavigationModule.InvLogScaleToggleSwitchItem_CheckedChangedBody(sender, e);
    public void LoadLocalConfigButton_ItemClick(object sender, ItemClickEventArgs e) => StartupModule.LoadLocalConfigButton_ItemClickBody(sender, e);
    public void SelectAlphaVersionButton_ItemClick(object sender, ItemClickEventArgs e) => StartupModule.SelectAlphaVersionButton_ItemClickBody(sender, e);
    public void ResourcePropertyViewBtn_CheckedChanged(object sender, ItemClickEventArgs e) => ResourceModule.ResourcePropertyViewBtn_CheckedChangedBody(sender, e);
    // Resource quantity, break calendar and break-day update have a body in a partial (on mainGantt) and in ResourceModule (on the SyncGantt view): the item and the edit services run the module's.
    public void DetailViewBtn_ItemClickHost(object sender, ItemClickEventArgs e) => ChartModule.DetailViewBtn_ItemClickBody(sender, e);
    public void ResourceQuantityEditBtn_ItemClickHost(object sender, ItemClickEventArgs e) => ResourceModule.ResourceQuantityEditBtn_ItemClickBody(sender, e);
    void IEditHost.RefreshBreakCalendar(string resourceCode) => ResourceModule.RefreshBreakCalendar(resourceCode);
    void IEditHost.UpdateActivityInResourceBreak(string resourceCode, DateTime breakStart) => ResourceModule.UpdateActivityInResourceBreak(resourceCode, breakStart);
    // The activity grid's menu has a body in a partial (on mainGantt's nodes) and in ActivityGridModule (on the model's activities): the items run the module's.
    public void ActivityDataGrid_ActivityQtyMoveMenuClickHost(object sender, EventArgs e) => ActivityGridModule.ActivityDataGrid_ActivityQtyMoveMenuClick(sender, e);
    public void ActivityDataGrid_ActivityUnassignedMenuClickHost(object sender, EventArgs e) => ActivityGridModule.ActivityDataGrid_ActivityUnassignedMenuClick(sender, e);
    public void ActivityDataGrid_ActivityDeleteMenuClickHost(object sender, EventArgs e) => ActivityGridModule.ActivityDataGrid_ActivityDeleteMenuClick(sender, e);
    public void ActivityDataGrid_ActivityBatchSelectMenuClickHost(object sender, EventArgs e) => ActivityGridModule.ActivityDataGrid_ActivityBatchSelectMenuClick(sender, e);
    // Grid view, property view, activity filter and find-by-code have a body in a partial (on mainGantt) and in a module (on the SyncGantt view): the items run the module's.
    public void GridViewBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => ActivityGridModule.ApplyGridVisible(gridViewBtn.Checked);
    public void ActivityFilterBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => ActivityGridModule.ApplyActivityFilter(activityFilterBtn.Checked);
    public void PropertyViewBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => ActivityPropertyModule.ApplyPropertyPanelVisible(propertyViewBtn.Checked);
    public void MoveWorkBtn_ItemClickHost(object sender, ItemClickEventArgs e) => GanttNavigationModule.MoveWorkBtn_ItemClickBody(sender, e);
    public void MoveWorkTextBox_KeyDownHost(object sender, KeyEventArgs e) => GanttNavigationModule.MoveWorkTextBox_KeyDown(sender, e);
    // The ribbon's resource filter (barEditItem1's look-up and its view) runs ResourceFilterModule's handlers.
    public void RepositoryItemGridLookUpEdit1View_SelectionChangedHost(object sender, DevExpress.Data.SelectionChangedEventArgs e) => ResourceFilterModule.repositoryItemGridLookUpEdit1View_SelectionChanged(sender, e);
    public void RepositoryItemGridLookUpEdit1_CloseUpHost(object sender, DevExpress.XtraEditors.Controls.CloseUpEventArgs e) => ResourceFilterModule.repositoryItemGridLookUpEdit1_CloseUp(sender, e);
    public void RepositoryItemGridLookUpEdit1View_PopupMenuShowingHost(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e) => ResourceFilterModule.repositoryItemGridLookUpEdit1View_PopupMenuShowing(sender, e);
    public void RepositoryItemGridLookUpEdit1_QueryCloseUpHost(object sender, CancelEventArgs e) => ResourceFilterModule.repositoryItemGridLookUpEdit1_QueryCloseUp(sender, e);
    public void RepositoryItemGridLookUpEdit1View_MouseDownHost(object sender, MouseEventArgs e) => ResourceFilterModule.repositoryItemGridLookUpEdit1View_MouseDown(sender, e);
    public void RepositoryItemGridLookUpEdit1_PopupHost(object sender, EventArgs e) => ResourceFilterModule.repositoryItemGridLookUpEdit1_Popup(sender, e);
    // The colour map and highlight have a body in a partial (on mainGantt) and in GanttDisplay with the view module (on the SyncGantt view, which reads the criterion from GanttDisplay.ColorCriterion): the items run the latter.
    public void ColorComboLookUpEdit_EditValueChangedHost(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
    {
        // An unchanged value returns early, so choosing the entry that is already shown does not
        // reach ChangeColorCriterion.
        if (e.OldValue.Equals(e.NewValue)) return;
        // The text is stored first and then passed to ChangeColorCriterion, so anything that reads
        // ColorCriterion during the change already sees the new value.
        GanttDisplay.ColorCriterion = e.NewValue.ToString();
        GanttDisplay.ChangeColorCriterion(GanttDisplay.ColorCriterion);
    }
    /// <summary>
    /// Hands the switch's new checked state to GanttDisplay; nothing is read back from the view
    /// model here.
    /// </summary>
    public void HighlightToggleSwitchItem_CheckedChangedHost(object sender, ItemClickEventArgs e) => GanttDisplay.Highlight = highlightToggleSwitchItem.Checked;
    public void ResourceUsageGridBtn_CheckedChanged(object sender, ItemClickEventArgs e) => ChartModule.ResourceUsageGridBtn_CheckedChangedBody(sender, e);
    // The detail charts and their item and people choices have a body in a partial (on mainGantt's histograms) and in ChartModule (on the SyncGantt view's aux chart): the items run the module's.
    public void HistogramBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => ChartModule.HistogramBtn_CheckedChangedBody(sender, e);
    public void InvChartBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => ChartModule.InvChartBtn_CheckedChangedBody(sender, e);
    public void HumanChartBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => ChartModule.HumanChartBtn_CheckedChangedBody(sender, e);
    public void SubResourceChartBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => ChartModule.SubResourceChartBtn_CheckedChangedBody(sender, e);
    public void CustomChartBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => ChartModule.customChartBtn_CheckedChangedBody(sender, e);
    public void HumanResourceSearchBtn_ItemClickHost(object sender, ItemClickEventArgs e) => ChartModule.HumanResourceSearchBtn_ItemClickBody(sender, e);
    public void CurveSearchBtn_ItemClickHost(object sender, ItemClickEventArgs e) => ChartModule.CurveSearchBtn_ItemClickBody(sender, e);
    public void CurveRemoveBtn_ItemClickHost(object sender, ItemClickEventArgs e) => ChartModule.CurveRemoveBtn_ItemClickBody(sender, e);
    public void SCurveChartBtn_CheckedChanged(object sender, ItemClickEventArgs e) => ChartModule.SCurveChartBtn_CheckedChangedBody(sender, e);
    public void initFontBarButtonItem_ItemClick(object sender, ItemClickEventArgs e) => SettingsModule.initFontBarButtonItem_ItemClickBody(sender, e);
    public void fontBarEditItem_EditValueChanged(object sender, EventArgs e) => SettingsModule.fontBarEditItem_EditValueChanged(sender, e);
    public void fontSizeBarEditItem_EditValueChanged(object sender, EventArgs e) => SettingsModule.fontSizeBarEditItem_EditValueChanged(sender, e);
    public void DockPanel_LayoutChangedHost(object sender, EventArgs e) => SettingsModule.DockPanel_LayoutChanged(sender, e);
    public void SkinRibbonGalleryBarItem_GalleryItemClickHost(object sender, GalleryItemClickEventArgs e) => SettingsModule.skinRibbonGalleryBarItem_GalleryItemClick(sender, e);
    public void SkinPaletteRibbonGalleryBarItem_GalleryItemClickHost(object sender, GalleryItemClickEventArgs e) => SettingsModule.skinPaletteRibbonGalleryBarItem_GalleryItemClick(sender, e);
    public void logSendBtn_ItemClick(object sender, ItemClickEventArgs e) => DiagnosticsModule.logSendBtn_ItemClickBody(sender, e);
    // The inventory grid has a body in a partial (on mainGantt's selection) and in InventoryGridModule (on the SyncGantt view's): the item and the module's host calls run the module's.
    public void InvGridBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => InventoryGridModule.InvGridBtn_CheckedChangedBody(sender, e);
    void IInventoryGridHost.ShowInvGridPanel() => InventoryGridModule.ShowInvGridPanel();
    void IInventoryGridHost.SearchInvGrid() => InventoryGridModule.SearchInvGrid();
    // The chart module opens and searches the same grid (inventory chart on, a new selection): the module's, not the partial's on mainGantt.
    void IChartHost.ShowInvGridPanel() => InventoryGridModule.ShowInvGridPanel();
    void IChartHost.SearchInvGrid() => InventoryGridModule.SearchInvGrid();
    // The custom UI grids have a body in a partial and in CustomUiGridModule (which also shows the SyncGantt view's selection): the item runs the module's.
    public void customUIBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => CustomUiGridModule.customUIBtn_CheckedChangedBody(sender, e);
    public void subGridBtn_CheckedChanged(object sender, ItemClickEventArgs e) => SubGridModule.subGridBtn_CheckedChangedBody(sender, e);
    // Monitoring mode has a body in a partial (on mainGantt) and in the module (also on the SyncGantt view's left table): the item runs the module's.
    public void MonitoringModeBtn_CheckedChangedHost(object sender, ItemClickEventArgs e) => AccessModule.MonitoringModeBtn_CheckedChangedBody(sender, e);
    public void Ribbon_CustomizationFormShowingHost(object sender, CustomizationFormShowingEventArgs e) => AccessModule.Ribbon_CustomizationFormShowing(sender, e);

    // Ribbon edit items on the selection of the SyncGantt view: the commands of ActivityCommands
    // (dispatcher requests, recorded in UndoHistory as the undo and redo buttons read it).
    public void ActivityEditItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.EditCommand);
    public void ActivityUnassignItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.UnassignCommand);
    public void ActivityDeleteItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.DeleteCommand);
    public void ActivityFixItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.FixCommand);
    public void ActivityUnfixItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.UnfixCommand);
    public void ActivityFixPreviousItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.FixPreviousCommand);
    public void ActivityUnfixPreviousItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.UnfixPreviousCommand);
    public void ActivityDivideItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.DivideCommand);
    public void ActivitySwitchItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.SwitchCommand);
    public void ActivityShiftAllStartsItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.ShiftAllStartsCommand);
    public void ActivityMergeCriterionItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.PickMergeCriterionCommand);
    public void ActivityMergeTargetItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.PickMergeTargetsCommand);
    public void ActivityMergeItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.MergeCommand);
    public void ActivityQuantityMoveItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.MoveQuantityCommand);
    public void ActivitySortViolationsItem_ItemClick(object sender, ItemClickEventArgs e) => RunActivityCommand(ActivityCommands.SortViolationsCommand);

    /// <summary>
    /// Runs a view-model command with no parameter, then sets the undo and redo buttons from
    /// UndoHistory whether or not the command recorded anything, so the buttons match the history
    /// as soon as Execute returns.
    /// </summary>
    private void RunActivityCommand(System.Windows.Input.ICommand command)
    {
        command.Execute(null);
        undoBtn.Enabled = UndoHistory.CanUndo;
        redoBtn.Enabled = UndoHistory.CanRedo;
    }

    // Chart nodes and their activities: a node's ID is its activity's id.
    public Activity GetActivity(VcNode node) => node == null ? null : Model.GetActivityById(node.ID);

    /// <summary>
    /// A null activity gives null without calling GetNode; otherwise the activity looks up its own
    /// node on this form.
    /// </summary>
    public VcNode GetNode(Activity activity) => activity?.GetNode(this);

    /// <summary>
    /// Works like StartSearch: the save keeps running after Save returns, and its task is not
    /// observed here.
    /// </summary>
    public void Save() => _ = ScenarioModule.SaveAsync();

    /// <summary>Runs a request's handler inside a legacy command, which records its own undo.</summary>
    public bool HandleRequest<TRequest>(TRequest request) where TRequest : IRequest
        => _services.GetRequiredService<ICommandHandler<TRequest>>().Handle(request) is CommandResult.Executed or CommandResult.Changed;

    public bool AddResourceBreak(Resource resource, DateTime date) => ResourceEdit.AddResourceBreak(resource, date);

    public bool ChangeActivityItemCode(Activity activity) => ActivityEdit.ChangeActivityItemCode(activity);

    public bool SetApprovalStatus(List<Activity> activities) => ActivityEdit.SetApprovalStatus(activities);

    /// <summary>
    /// StartupModule recomputes these settings flags; StartAsync calls the first three once the
    /// user and system settings have been read.
    /// </summary>
    public void UpdateAutoFixedOnEdit() => StartupModule.UpdateAutoFixedOnEdit();
    public void UpdateAutoFixedOnFixStartTime() => StartupModule.UpdateAutoFixedOnFixStartTime();
    public void UpdateActivityFixedEndTime() => StartupModule.UpdateActivityFixedEndTime();
    public void SetDM() => StartupModule.SetDM();
    public void NotifyActivityPropertyEditorInput() => ActivityPropertyModule.NotifyActivityPropertyEditorInput();

    protected virtual void MainGantt_BreakCalendarAddMenuClick(object sender, BreakCalendarEditMenuEventArgs e)
    {
        // Without a group name there is no resource to look up, so the click is dropped before any
        // command is built.
        if (e.GroupName == null) return;
        ExecuteCommand(new ResourceBreakAddCommand(this, Model.GetResource(e.GroupName), e.StartTime));
    }

    protected virtual void MainGantt_ActivityChangeItemCodeMenuClick(object sender, ItemClickEventArgs e)
    {
        // GetActivity returns null for a null node, so an empty selection stops at the next check.
        var activity = GetActivity(mainGantt.GetFirstSelectNode());
        if (activity == null) return;
        ExecuteCommand(new ActivityChangeItemCodeCommand(this, activity));
    }

    protected virtual void MainGantt_ActivityApprovalStatusMenuClick(object sender, ItemClickEventArgs e)
    {
        // Selected ids with no matching activity are dropped, and with nothing left no command
        // runs. For ids X and Y where only X exists, the command gets one activity.
        var activities = mainGantt.GetSelectNodeIds().Select(Model.GetActivityById).Where(a => a != null).ToList();
        if (activities.Count == 0) return;
        ExecuteCommand(new ActivityApprovalStatusCommand(this, activities));
    }

    // The order and unassigned charts, created when the settings show them.
    protected virtual void NewOrderGantt()
    {
        // Fills the order panel and gets the node-click, tooltip, arrow-key and escape handlers;
        // the escape handler is the same Gantt_EscapeKeyClick the unassigned chart uses.
        OrderGantt = new OrderGanttControl { Dock = DockStyle.Fill, Name = "orderGantt" };
        OrderGantt.VcNodeLeftClicking += OrderGantt_VcNodeLeftClicking;
        OrderGantt.VcToolTipTextSupplying += OrderGantt_VcToolTipTextSupplying;
        OrderGantt.ArrowKeyClick += OrderGantt_ArrowKeyClick;
        OrderGantt.EscapeKeyClick += Gantt_EscapeKeyClick;
        orderGanttPanel.Controls.Add(OrderGantt);
    }

    protected virtual void NewUnassignedGantt(bool visible)
    {
        // Visible when either the caller asks for it or the system settings say so: visible false
        // with UnassignedGanttVisible true still shows it. SystemConfig must be loaded before this
        // runs.
        UnassignedGantt = new UnassignedGanttControl { Dock = DockStyle.Fill, Name = "unassignedGantt", Visible = visible || SystemConfig.UnassignedGanttVisible };
        UnassignedGantt.Load += UnassignedGantt_Load;
        UnassignedGantt.VcNodeCreating += UnassignedGantt_VcNodeCreating;
        UnassignedGantt.VcNodeDeleting += UnassignedGantt_VcNodeDeleting;
        UnassignedGantt.VcNodeLeftClicking += UnassignedGantt_VcNodeLeftClicking;
        UnassignedGantt.VcNodeRightClicking += UnassignedGantt_VcNodeRightClicking;
        UnassignedGantt.VcNodeModified += UnassignedGantt_VcNodeModified;
        UnassignedGantt.ArrowKeyClick += UnassignedGantt_ArrowKeyClick;
        // The escape and delete-menu handlers are the shared Gantt_ ones; the rest are specific to
        // the unassigned chart.
        UnassignedGantt.EscapeKeyClick += Gantt_EscapeKeyClick;
        UnassignedGantt.ActivityEditMenuClick += UnassignedGantt_ActivityEditMenuClick;
        UnassignedGantt.ActivityDeleteMenuClick += Gantt_ActivityDeleteMenuClick;
        UnassignedGantt.MouseMove += UnassignedGantt_MouseMove;
    }

    /// <summary>The order chart's panel follows its chart's height at the current zoom.</summary>
    protected virtual void SetOrderGanttHeight()
    {
        // The panel never goes below its minimum height: with a minimum of 120 and a timeline 80
        // pixels high it stays at 120, and with a timeline of 300 it grows to 300. Without an
        // order chart the panel is left as it is.
        if (OrderGantt != null) orderGanttPanel.Height = Math.Max(orderGanttPanel.MinimumSize.Height, OrderGantt.GetHeight(VcComponentType.vcTimelineView));
    }

    public virtual void SetUnassignedGanttHeight()
    {
        // Same rule as SetOrderGanttHeight, applied to the unassigned panel and chart.
        if (UnassignedGantt != null) unassignedPanel.Height = Math.Max(unassignedPanel.MinimumSize.Height, UnassignedGantt.GetHeight(VcComponentType.vcTimelineView));
    }

    /// <summary>Checks, in the order chart, the resource row of the marked node's activity.</summary>
    protected virtual void CheckedBorResource(VcNode node)
    {
        // The order chart's selection is cleared first, so only the resource row of this node's
        // activity ends up marked. A null node or an unknown id leaves the selection cleared, and
        // without an order chart nothing happens.
        var activity = GetActivity(node);
        OrderGantt?.ClearSelectNodeIds(false);
        if (activity != null) OrderGantt?.MarkingNode(OrderGantt.GetNodeByID(activity.Id));
    }

    /// <summary>
    /// The status text comes from the progress stage and load type, resolved through TextService.
    /// </summary>
    protected virtual void ShowProgress(LoadingProgress progress)
        => SetStatusMsg(LoadingProgressUtil.GetStageMessage(progress.Stage, progress.LoadType, TextService));

    /// <summary>Colours the chart's bars by the chosen colour code for the resources given.</summary>
    public virtual void UpdateGanttColorMap(BaseNodeGantt gantt, List<Resource> resources)
        => SetActivityColorMap(gantt, colorCombo.EditValue?.ToString());

    // The start: settings, the charts, the ribbon, dock layout and fonts, the connection, then the log-in
    // and, after it, the scenario chooser and the load.
    protected override async void OnLoad(EventArgs e)
    {
        // base.OnLoad runs first so that Load subscribers are raised, and in the designer the
        // start is skipped. Because this override is async void, an exception from StartAsync or
        // Login is raised on the UI thread's context and not returned to any caller.
        base.OnLoad(e);
        if (DesignMode) return;
        // The log-in follows only a successful start; a false result leaves the form open without
        // a session.
        if (await StartAsync()) Login();
    }

    /// <summary>
    /// The closing step: the log server's marker tells how the session ended (a clean end, or the crash
    /// log sent after an abnormal one), then the layouts, the ribbon theme and the user settings are kept
    /// for the next start.
    /// </summary>
    public virtual void CloseForm(bool abnormal)
    {
        // Both branches go on to the same saves, so the layouts, ribbon theme and user settings
        // are written after an abnormal end as well.
        if (abnormal) DiagnosticsModule.SendCrashLogToServer();
        else DiagnosticsModule.MarkLogServerCleanShutdown();
        SettingsModule.SaveLayoutSize();
        SettingsModule.SaveCustomUILayout();
        SettingsModule.ExportRibbonTheme();
        ExportUserConfiguration();
    }

    /// <summary>Reads the settings and connects; false when the system settings are not valid.</summary>
    public virtual async Task<bool> StartAsync()
    {
        // The user settings come first: the locale for every later text and the DM choice read by
        // SetDM below depend on them.
        UserConfig = (UserConfiguration)GetUserConfiguration();
        TextExtender.SetLocale(UserConfig.Locale);
        // DM mode is set first: in it the system settings come from the local file the user settings name.
        StartupModule.SetDM();
        DiagnosticsModule.DeleteLogFiles();
        SystemConfig = SettingsModule.GetSystemConfig();
        // The first start asks for the error-report consent, which decides whether logs are collected and sent;
        // its save of the user settings clears the system settings' modified flag, so they are read before.
        DiagnosticsModule.ShowErrorReportingDialog();
        DiagnosticsModule.StartupLogServerSync();
        // The main chart is configured only after SystemConfig has been read; the SyncGantt view,
        // the dock layout and the ribbon settings come after it.
        ConfigureMainGantt();
        GanttViewModule.InitSyncGanttView();
        SettingsModule.InitDockLayout();
        SettingsModule.ImportRibbonSettings();
        SettingsModule.ImportRibbonTheme();
        StartupModule.SetDebugUtil();
        CustomUiGridModule.SetCustomUIBtn();
        StartupModule.SetPerformanceConfig();
        StartupModule.ApplyModelConfigSettings();
        // The three fix-related flags are derived after ApplyModelConfigSettings, from the
        // settings as they now stand.
        UpdateAutoFixedOnEdit();
        UpdateAutoFixedOnFixStartTime();
        UpdateActivityFixedEndTime();
        // The start applies the settings and connects as UpdateSystemConfiguration does, without the reset
        // of a settings change: that deletes the auto-save file the log-in recovers.
        if (!SettingsModule.ApplySystemConfiguration()) return false;
        // The font items show the table font after ApplySystemConfiguration's InitFont has put the user font in it.
        SettingsModule.InitFontControl();
        // Awaited on the Windows Forms synchronization context, so the lines after it run back on
        // the UI thread once the connection completes.
        await SettingsModule.ConnectSystemConfiguration();
        // The chart behind the SyncGantt view takes the settings too: the partials' view commands work on it.
        mainGantt.UpdateSystemConfiguration(SystemConfig);
        // The hybrid view's ribbon and toggle are set last, once the settings are applied and the
        // connection is made.
        AccessModule.SetHybridViewRibbon();
        HybridViewModule.SetHybridViewToggleSwitch();
        // True lets OnLoad go on to the log-in.
        return true;
    }

}
