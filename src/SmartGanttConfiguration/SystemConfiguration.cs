/*
 * Holds the whole system configuration as one Json.NET object graph. Its sections default to new
 * instances, so a section left out of the JSON still yields a usable non-null object. Its only
 * behaviour is the DB password state. A private flag, skipped by serialisation, starts out
 * encrypted; SetDecrypt and SetEncrypt flip it and call the DB section's Decrypt or Encrypt, and
 * IsValid checks the connection settings. Because the flag is never serialised, every deserialised
 * or newly constructed instance begins in the encrypted state.
 */
using Newtonsoft.Json;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;

namespace SmartGanttConfiguration;

/// <summary>
/// 시스템 설정. 서버(또는 로컬의 SystemConfiguration.json)에서 JSON 으로 읽는다.
/// DB 비밀번호는 파일에 암호화되어 있고, 읽은 뒤 SetDecrypt 로 풀고 저장 전에 SetEncrypt 로 다시 잠근다.
/// </summary>
public class SystemConfiguration
{
    // 파일에서 읽은 값은 암호화된 상태로 본다.
    [JsonIgnore] private bool _encrypted = true;

    /// <summary>
    /// The JSON can still set this to null explicitly, which is why IsValid, SetDecrypt and
    /// SetEncrypt all test it before use.
    /// </summary>
    public DBConfiguration DB { get; set; } = new();
    /// <summary>
    /// Through Web.UseApi, IsValid accepts an API connection even when no DB settings are present.
    /// </summary>
    public WebConfiguration Web { get; set; } = new();
    public ApisConfiguration Apis { get; set; } = new();
    public LoginConfiguration Login { get; set; } = new();
    public DebugConfiguration Debug { get; set; } = new();
    public string DocsUrl { get; set; } = string.Empty;
    public string LogServerUrl { get; set; } = string.Empty;
    public string LogServerCompanyCode { get; set; } = string.Empty;

    public RibbonSystemConfiguration Ribbon { get; set; } = new();
    public GanttNodeConfiguration GanttNode { get; set; } = new();
    public GanttLeftTableConfiguration GanttLeftTable { get; set; } = new();
    public GanttDateLineConfiguration GanttDateLine { get; set; } = new();
    public GanttDataTableConfiguration GanttDataTable { get; set; } = new();
    public GanttContextMenuConfiguration GanttContextMenu { get; set; } = new();
    public GanttInfoGridConfiguration GanttInfoGrid { get; set; } = new();
    public GanttMultiDataGridConfiguration GanttMultiDataGridConfig { get; set; } = new();
    public CustomUIGridConfiguration CustomUIGrid { get; set; } = new();
    public ActivityDataGridConfiguration ActivityDataGrid { get; set; } = new();
    public ActivityPropertyConfiguration ActivityProperty { get; set; } = new();
    public ResourcePropertyConfiguration ResourceProperty { get; set; } = new();
    public EditFormConfiguration EditForm { get; set; } = new();
    public BreakAddFormConfiguration BreakAddForm { get; set; } = new();
    public ActivityChangeItemCodeFormConfiguration ActivityChangeItemCodeForm { get; set; } = new();
    public ScenarioFormConfiguration ScenarioForm { get; set; } = new();
    public SettingFormConfiguration SettingForm { get; set; } = new();
    public AccessRightFormConfiguration AccessRightForm { get; set; } = new();
    public HybridViewConfiguration HybridView { get; set; } = new();
    public MonitoringModeConfiguration MonitoringMode { get; set; } = new();
    public EventActionConfiguration EventActions { get; set; } = new();
    public CalenderSystemConfiguration CalenderSystemConfig { get; set; } = new();

    public ActivityDelayConfiguration ActivityDelay { get; set; } = new();
    public ActivityCopyAndPasteConfiguration ActivityCopyAndPaste { get; set; } = new();
    public ActivityRightXResizeConfiguration ActivityRightXResize { get; set; } = new();
    public ActivityFixedEndTimeConfiguration ActivityFixedEndTime { get; set; } = new();

    public NonWorkingDisplayMode BreakShapeCriteria { get; set; } = NonWorkingDisplayMode.None;
    public DefaultTimeScaleCriteria DefaultTimeScale { get; set; } = DefaultTimeScaleCriteria.Overall;
    public TimeScaleFocusDateCriteria TimeScaleFocusDateCriteria { get; set; } = TimeScaleFocusDateCriteria.Schedule;
    public ViewAllCriteria ViewAllCriteria { get; set; } = ViewAllCriteria.Schedule;
    public int ViewAllExtraHour { get; set; }

    public string UnassignedResourceName { get; set; } = "Unassigned";
    public bool OrderGanttVisible { get; set; }
    public bool UnassignedGanttVisible { get; set; } = true;
    public bool ShowActivityProperty { get; set; } = true;
    public bool ShowMultiDataGrid { get; set; }
    public bool UsePsi { get; set; }
    public bool NoAutoPlan { get; set; }
    public bool NewActivityUseItemId { get; set; }
    public bool ReadOnlyActivityEditable { get; set; }
    public bool SaveUserEdits { get; set; }
    public bool SaveActivityPropertyOnDataSave { get; set; }
    public bool UseReplicationActivity { get; set; }
    public bool UseParameterFixDuration { get; set; }
    public bool UseParameterLockedDuration { get; set; }
    public bool IgnoreTaskRelation { get; set; }
    public int InventoryChartFullLoadItemLimit { get; set; }
    public string MergeCriteriaColumn { get; set; } = string.Empty;
    public bool MergeCriteriaMakeQuantity { get; set; }

    // 사용자 설정이 "System" 일 때 쓰는 기본값
    public bool AutoFixedOnEdit { get; set; }
    public bool AutoFixedOnFixStartTime { get; set; }
    public bool RespectFixedStartOnPush { get; set; }
    public bool LockFixedStartActivity { get; set; }

    // 앞당김 전용 옵션
    public bool ShiftEarlierRespectStartDate { get; set; }
    public bool ShiftEarlierFillStartDateGap { get; set; }
    public bool ShiftEarlierRespectFixedStart { get; set; }
    public bool ShiftEarlierFillFixedStartGap { get; set; }

    /// <summary>
    /// DB 연결 정보가 있는지(또는 API 로 접속하는지) 확인한다. 복호화 뒤에 부른다.
    /// </summary>
    public bool IsValid()
    {
        // A null DB makes the configuration invalid even when Web.UseApi is on, because the API
        // check is never reached.
        if (DB == null)
        {
            return false;
        }

        // Non-empty DB settings or an API connection is enough, and a null Web section counts as
        // not using the API. For example, empty DB settings with Web.UseApi true give true; empty
        // DB settings with Web null give false.
        return !DB.IsEmpty() || (Web?.UseApi ?? false);
    }

    /// <summary>
    /// 암호화된 DB 비밀번호를 푼다. 이미 풀린 상태면 아무것도 하지 않는다.
    /// </summary>
    public void SetDecrypt()
    {
        // The guard keeps a second call from running Decrypt on a password that is already plain.
        if (!_encrypted)
        {
            return;
        }
        // With a null DB nothing is decrypted, yet the flag below still flips. A DB section
        // assigned afterwards is then treated as already plain.
        DB?.Decrypt();
        // From here on SetEncrypt will act; without this flag change, SetEncrypt would return at
        // once and save the password as it is.
        _encrypted = false;
    }

    /// <summary>
    /// 저장 전에 DB 비밀번호를 다시 암호화한다. 이미 암호화된 상태면 아무것도 하지 않는다.
    /// </summary>
    public void SetEncrypt()
    {
        // The guard makes repeated calls before a save encrypt the password only once.
        if (_encrypted)
        {
            return;
        }
        // The same null rule as SetDecrypt applies: the flag is set to encrypted even when there
        // is no DB section.
        DB?.Encrypt();
        _encrypted = true;
    }
}
