/*
 * Maps one scheduled operation of a planning scenario to a table row and its JSON form, with
 * length and required limits on its text columns. An Activity fills the row in one of two ways. Of
 * builds a new row whose scenario name, version and user come from the sync arguments.
 * UpdateFromActivity overwrites the schedule fields of an existing row in place, leaving its
 * scenario, MO code, sequence, plant, operation code, status and creator as they were. Both turn
 * an "unassigned" resource or division into an empty string. Both pass each time through
 * timeConvert when one is given and copy it unchanged otherwise.
 */
namespace SyncPlanLite.model.codefirst;

using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using SyncPlanLite.entity;
using SyncPlanLite.util;

[Serializable]
public class SPP_OPERATION_SCHEDULE
{
    public long ID { get; set; }
    
    [Required]
    [StringLength(40)]
    [JsonProperty("scenarioName")]
    public string SCENARIO_NAME { get; set; } = string.Empty;

    [Required]
    [StringLength(40)]
    [JsonProperty("scenarioVersion")]
    public string SCENARIO_VERSION { get; set; } = string.Empty;

    [Required]
    [StringLength(60)]
    [JsonProperty("moCode")]
    public string MO_CODE { get; set; } = string.Empty;

    [StringLength(20)]
    [JsonProperty("seqNo")]
    public string SEQ_NO { get; set; } = string.Empty;

    [Required]
    [StringLength(120)]
    [JsonProperty("itemId")]
    public string ITEM_ID { get; set; } = string.Empty;

    [Required]
    [StringLength(40)]
    [JsonProperty("plantCode")]
    public string PLANT_CODE { get; set; } = string.Empty;

    [Required]
    [StringLength(80)]
    [JsonProperty("itemCode")]
    public string ITEM_CODE { get; set; } = string.Empty;

    [Required]
    [StringLength(80)]
    [JsonProperty("operationCode")]
    public string OPERATION_CODE { get; set; } = string.Empty;

    /// <summary>
    /// Required with AllowEmptyStrings rejects null but accepts "", which is the value both methods
    /// write when the activity's resource is "unassigned".
    /// </summary>
    [Required(AllowEmptyStrings = true)]
    [StringLength(100)]
    [JsonProperty("resourceCode")]
    public string RESOURCE_CODE { get; set; } = string.Empty;

    /// <summary>
    /// This property has no Required attribute, so null is valid here, unlike RESOURCE_CODE; both
    /// methods take it as returned by GetSubResourceCode.
    /// </summary>
    [StringLength(100)]
    [JsonProperty("subResourceCode")]
    public string? SUB_RESOURCE_CODE { get; set; }

    [Required(AllowEmptyStrings = true)]
    [StringLength(100)]
    [JsonProperty("divisionCode")]
    public string DIVISION_CODE { get; set; } = string.Empty;

    [Required(AllowEmptyStrings = true)]
    [StringLength(40)]
    [JsonProperty("skillCode")]
    public string SKILL_CODE { get; set; } = string.Empty;

    [StringLength(100)]
    [JsonProperty("subResource2Code")]
    public string? SUB_RESOURCE2_CODE { get; set; }

    [JsonProperty("manCnt")]
    public decimal MAN_CNT { get; set; }

    [JsonProperty("prepareStartTime")]
    public DateTime PREPARE_START_TIME { get; set; }

    [JsonProperty("prepareEndTime")]
    public DateTime PREPARE_END_TIME { get; set; }

    [JsonProperty("startTime")]
    public DateTime START_TIME { get; set; }

    [JsonProperty("endTime")]
    public DateTime END_TIME { get; set; }

    [JsonProperty("teardownStartTime")]
    public DateTime TEARDOWN_START_TIME { get; set; }

    [JsonProperty("teardownEndTime")]
    public DateTime TEARDOWN_END_TIME { get; set; }

    [JsonProperty("setupTime")]
    public decimal SETUP_TIME { get; set; }

    [JsonProperty("prepareTime")]
    public decimal PREPARE_TIME { get; set; }

    [JsonProperty("processTime")]
    public decimal PROCESS_TIME { get; set; }

    [JsonProperty("teardownTime")]
    public decimal TEARDOWN_TIME { get; set; }

    /// <summary>
    /// YIELD and QUANTITY carry no JsonProperty name, unlike their neighbours. Neither method below
    /// sets YIELD, so a row built by Of keeps 0 here.
    /// </summary>
    public decimal YIELD { get; set; }

    public decimal QUANTITY { get; set; }
    
    [JsonProperty("makeQuantity")]
    public decimal MAKE_QUANTITY { get; set; }

    [JsonProperty("resourceCnt")]
    public int RESOURCE_CNT { get; set; }

    [JsonProperty("operationDueDate")]
    public DateTime? OPERATION_DUE_DATE { get; set; }
    
    /// <summary>
    /// The property name _FIXED is mapped to the column FIXED and to the JSON key "fixed", so the
    /// leading underscore appears in neither.
    /// </summary>
    [Column("FIXED")]
    [JsonProperty("fixed")]
    public bool _FIXED { get; set; }

    /// <summary>
    /// The default "S" holds only until one of the methods runs, since both copy activity.FixMode
    /// over it; the value must fit in two characters.
    /// </summary>
    [Required]
    [StringLength(2)]
    [JsonProperty("fixMode")]
    public string FIX_MODE { get; set; } = "S";
    
    [JsonProperty("fixedStartTime")]
    public DateTime? FIXED_START_TIME { get; set; }

    [StringLength(40)]
    [JsonProperty("campaignId")]
    public string? CAMPAIGN_ID { get; set; }

    /// <summary>
    /// CAMPAIGN_SEQ is set by neither method, while CAMPAIGN_ID is copied by both.
    /// </summary>
    [JsonProperty("campaignSeq")]
    public int? CAMPAIGN_SEQ { get; set; }

    /// <summary>
    /// CREATOR and CREATED_AT are written only by Of, so updates keep the original creator and
    /// creation time.
    /// </summary>
    [StringLength(40)]
    public string? CREATOR { get; set; }

    [JsonProperty("createdAt")]
    public DateTime? CREATED_AT { get; set; }

    [StringLength(40)]
    public string? UPDATER { get; set; }

    [JsonProperty("updatedAt")]
    public DateTime? UPDATED_AT { get; set; }

    [JsonProperty("operationStatus")]
    public int OPERATION_STATUS { get; set; }

    [JsonProperty("isParallel")]
    public bool IS_PARALLEL { get; set; }

    [StringLength(256)]
    public string? DESCRIPTION { get; set; }

    [StringLength(256)]
    [JsonProperty("plannerNote")]
    public string? PLANNER_NOTE { get; set; }

    [StringLength(6)]
    [JsonProperty("colorCode")]
    public string? COLOR_CODE { get; set; }

    [StringLength(6)]
    [JsonProperty("approvalStatus")]
    public string? APPROVAL_STATUS { get; set; }

    /// <summary>
    /// Copies timing, resource, quantity, fixing and display fields from the activity onto this
    /// existing row and stamps userId as the updater. Keys such as scenario, MO code, sequence and
    /// operation code stay untouched, which lets the caller change a loaded row without rebuilding
    /// it.
    /// </summary>
    public void UpdateFromActivity(Activity activity, TimeConvert? timeConvert, string userId)
    {
       
        SETUP_TIME = activity.SetupTime;

        // When timeConvert is null the ?. yields null and ?? falls back to the activity's raw
        // value. Each time field is then stored without conversion.
        PREPARE_START_TIME = timeConvert?.ToUtcDateTime(activity.PrepareStartTime) ?? activity.PrepareStartTime;
        PREPARE_END_TIME = timeConvert?.ToUtcDateTime(activity.PrepareEndTime) ?? activity.PrepareEndTime;
        START_TIME = timeConvert?.ToUtcDateTime(activity.StartTime) ?? activity.StartTime;
        END_TIME = timeConvert?.ToUtcDateTime(activity.EndTime) ?? activity.EndTime;
        TEARDOWN_START_TIME = timeConvert?.ToUtcDateTime(activity.TeardownStartTime) ?? activity.TeardownStartTime;
        TEARDOWN_END_TIME = timeConvert?.ToUtcDateTime(activity.TeardownEndTime) ?? activity.TeardownEndTime;
        PROCESS_TIME = activity.ProcessTime;
        PREPARE_TIME = activity.PrepareTime;
        TEARDOWN_TIME = activity.TeardownTime;

        // The check is an exact, case-sensitive match: "unassigned" becomes "", while "Unassigned"
        // or any real code is stored unchanged.
        RESOURCE_CODE = activity.ResourceCode == "unassigned"? "" : activity.ResourceCode;
        DIVISION_CODE = activity.DivisionCode == "unassigned" ? "" : activity.DivisionCode;
        SUB_RESOURCE_CODE = activity.GetSubResourceCode();
        SUB_RESOURCE2_CODE = activity.GetSubResource2Code();
        QUANTITY = activity.Quantity;
        MAKE_QUANTITY = activity.MakeQuantity;
        _FIXED = activity.IsFixed;
        FIX_MODE = activity.FixMode;
        // A null skill code becomes "", since the column accepts an empty string but not null.
        SKILL_CODE = activity.SkillCode ?? "";
        FIXED_START_TIME = timeConvert?.ToUtcDateTime(activity.FixStartTime) ?? activity.FixStartTime;
        DESCRIPTION = activity.GetDescription();
        PLANNER_NOTE = activity.PlannerNote;
        
        // The updater and update time are replaced on every call, even when no copied value
        // differs from the stored one.
        UPDATER = userId;
        UPDATED_AT = DateTime.UtcNow;

        CAMPAIGN_ID = activity.CampaignId;
        RESOURCE_CNT = activity.ResourceCnt;
        IS_PARALLEL = activity.IsParallel;
        // The item code and item id are replaced together only when the code changes. If the codes
        // match, ITEM_ID is kept even when activity.ItemId holds a different value.
        if (ITEM_CODE != activity.ItemCode)
        {
            ITEM_CODE = activity.ItemCode;
            ITEM_ID = activity.ItemId;
        }

        APPROVAL_STATUS = activity.ApprovalStatus;
        COLOR_CODE = activity.ColorCode;

        // The due date is nullable, and it goes through the same conversion-or-fallback as the
        // other times.
        OPERATION_DUE_DATE = timeConvert?.ToUtcDateTime(activity.OperationDueDate) ?? activity.OperationDueDate;
    }


    /// <summary>
    /// Builds a new row for the scenario in syncArgs from one activity. It applies the same
    /// unassigned-to-empty and time conversion rules as UpdateFromActivity, and also sets the key
    /// fields MO code, sequence, plant, operation code and status that the update leaves alone.
    /// </summary>
    public static SPP_OPERATION_SCHEDULE Of(ProxySyncArgs syncArgs, Activity act, TimeConvert? timeConvert)
    {
        // A single UtcNow reading feeds both timestamps, so a new row starts with CREATED_AT equal
        // to UPDATED_AT.
        var now = DateTime.UtcNow;
        return new SPP_OPERATION_SCHEDULE
        {
            SCENARIO_NAME = syncArgs.ScenarioName,
            SCENARIO_VERSION = syncArgs.ScenarioVersion,
            MO_CODE = act.MoCode,
            SEQ_NO = act.SeqNo,
            ITEM_ID = act.ItemId,
            CAMPAIGN_ID = act.CampaignId,
            PLANT_CODE = act.PlantCode,
            ITEM_CODE = act.ItemCode,
            OPERATION_CODE = act.OperationCode,
            OPERATION_STATUS = act.OperationStatus,
            RESOURCE_CODE = act.ResourceCode == "unassigned" ? "" : act.ResourceCode,
            DIVISION_CODE = act.DivisionCode == "unassigned" ? "" : act.DivisionCode,
            SUB_RESOURCE_CODE = act.GetSubResourceCode(),
            SUB_RESOURCE2_CODE = act.GetSubResource2Code(),
            SKILL_CODE = act.SkillCode ?? "",
            PREPARE_START_TIME = timeConvert?.ToUtcDateTime(act.PrepareStartTime) ?? act.PrepareStartTime,
            PREPARE_END_TIME = timeConvert?.ToUtcDateTime(act.PrepareEndTime) ?? act.PrepareEndTime,
            START_TIME = timeConvert?.ToUtcDateTime(act.StartTime) ?? act.StartTime,
            END_TIME = timeConvert?.ToUtcDateTime(act.EndTime) ?? act.EndTime,
            TEARDOWN_START_TIME = timeConvert?.ToUtcDateTime(act.TeardownStartTime) ?? act.TeardownStartTime,
            TEARDOWN_END_TIME = timeConvert?.ToUtcDateTime(act.TeardownEndTime) ?? act.TeardownEndTime,
            SETUP_TIME = act.SetupTime,
            PREPARE_TIME = act.PrepareTime,
            PROCESS_TIME = act.ProcessTime,
            TEARDOWN_TIME = act.TeardownTime,
            QUANTITY = act.Quantity,
            MAKE_QUANTITY = act.MakeQuantity,
            _FIXED = act.IsFixed,
            FIX_MODE = act.FixMode,
            FIXED_START_TIME = timeConvert?.ToUtcDateTime(act.FixStartTime) ?? act.FixStartTime,
            OPERATION_DUE_DATE = timeConvert?.ToUtcDateTime(act.OperationDueDate) ?? act.OperationDueDate,
            DESCRIPTION = act.GetDescription(),
            PLANNER_NOTE = act.PlannerNote,
            RESOURCE_CNT = act.ResourceCnt,
            IS_PARALLEL = act.IsParallel,
            APPROVAL_STATUS = act.ApprovalStatus,
            COLOR_CODE = act.ColorCode,
            
            CREATOR = syncArgs.UserId,
            CREATED_AT = now,
            UPDATER = syncArgs.UserId,
            UPDATED_AT = now
        };
    }
}
