/*
 * Holds one planned operation task row: scenario name and version, plus MO, item, routing,
 * operation, scheduling and audit fields. Data Annotations set the validation limits, and most
 * fields have camelCase Newtonsoft names. The static Of factory builds a row in one step from the
 * sync arguments and an Activity. UpdateFromActivity later refreshes an existing row in place from
 * a newer Activity. Of stamps the creator pair and UpdateFromActivity stamps the updater pair,
 * both in UTC.
 */
using Newtonsoft.Json;
using SyncPlanLite.entity;
using System;
using System.ComponentModel.DataAnnotations;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// Class to Table SPP_OPERATION_TASK
    /// </summary>
    public class SPP_OPERATION_TASK
    {
        /// <summary>
        /// Takes the scenario name, version and creating user from syncArgs and copies each
        /// matching Activity field. CREATED_AT gets the current UTC time, while UPDATER and
        /// UPDATED_AT stay null and STARTABLE_TIME and ID stay 0. A null argument throws on its
        /// first dereference.
        /// </summary>
        public static SPP_OPERATION_TASK Of(ProxySyncArgs syncArgs, Activity act)
        {
            return new SPP_OPERATION_TASK
            {
                SCENARIO_NAME = syncArgs.ScenarioName,
                SCENARIO_VERSION = syncArgs.ScenarioVersion,
                MO_CODE = act.MoCode,
                SEQ_NO = act.SeqNo,
                ITEM_ID = act.ItemId,
                PLANT_CODE = act.PlantCode,
                ITEM_CODE = act.ItemCode,
                ITEM_NAME = act.ItemName,
                CAMPAIGN_ID = act.CampaignId,
                ROUTING_CODE = act.RoutingCode,
                ROUTING_VER = act.RoutingVer,
                OPERATION_CODE = act.OperationCode,
                OPERATION_NAME = act.OperationName,
                OPERATION_TYPE = act.OperationType,
                QUANTITY = act.Quantity,
                BREAKABLE = act.Breakable,
                LAST_OP = act.LastOp,
                SCH_MODE = act.SchMode,
                PREPARE_TIME = act.PrepareTime,
                TEARDOWN_TIME = act.TeardownTime,
                BOM_VER = act.BomVer,
                SPT_MODEL = act.SptModel,
                CREATOR = syncArgs.UserId,
                CREATED_AT = DateTime.UtcNow
            };
        }

        /// <summary>
        /// 지정된 <c>Activity</c>와 사용자 ID를 기반으로 현재 객체의 값들을 갱신 합니다.
        /// </summary>
        /// <param name="activity">현재 객체의 값들을 갱신할 근거가 될 <c>Activity</c> 객체. <c>null</c>일 수 없음.</param>
        /// <param name="userId">갱신을 수행하는 사용자의 식별자.</param>
        public void UpdateFromActivity(Activity activity, string userId)
        {
            // Quantity, prepare and teardown times and the campaign are always overwritten,
            // together with the updater stamp. Scenario, plant, MO, sequence, operation, BOM,
            // scheduling and creation fields are never changed here.
            QUANTITY = activity.Quantity;
            PREPARE_TIME = activity.PrepareTime;
            TEARDOWN_TIME = activity.TeardownTime;
            UPDATER = userId;
            UPDATED_AT = DateTime.UtcNow;
            CAMPAIGN_ID = activity.CampaignId;

            // Item fields move as a group only when the item code differs. With ITEM_CODE "A" and
            // activity.ItemCode "B", ITEM_ID, ITEM_CODE, ITEM_NAME and ROUTING_CODE all take the
            // activity's values. If both codes are "A", a differing activity.RoutingCode is not
            // copied.
            if (ITEM_CODE != activity.ItemCode)
            {
                ITEM_ID = activity.ItemId;
                ITEM_CODE = activity.ItemCode;
                ITEM_NAME = activity.ItemName;
                ROUTING_CODE = activity.RoutingCode;
            }

            // The routing version is compared on its own, so it follows the activity even when the
            // item code is unchanged.
            if (ROUTING_VER != activity.RoutingVer)
            {
                ROUTING_VER = activity.RoutingVer;
            }
        }

        /// <summary>
        /// Required rejects empty strings by default, so these string.Empty initializers do not
        /// pass validation until real values are set.
        /// </summary>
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

        /// <summary>
        /// ITEM_NAME has no initializer, so a row built without Of starts with null here.
        /// </summary>
        [StringLength(256)]
        [JsonProperty("itemName")]
        public string ITEM_NAME { get; set; }

        [Required]
        [StringLength(40)]
        [JsonProperty("routingCode")]
        public string ROUTING_CODE { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("operationCode")]
        public string OPERATION_CODE { get; set; } = string.Empty;

        [StringLength(80)]
        [JsonProperty("operationName")]
        public string OPERATION_NAME
        {
            get;
            set;
        }

        [StringLength(40)]
        [JsonProperty("operationType")]
        public string OPERATION_TYPE { get; set; }

        [Required]
        [StringLength(40)]
        [JsonProperty("bomVer")]
        public string BOM_VER { get; set; } = string.Empty;

        [Required]
        [StringLength(40)]
        [JsonProperty("routingVer")]
        public string ROUTING_VER { get; set; } = string.Empty;

        /// <summary>
        /// QUANTITY and BREAKABLE have no JsonProperty, so Newtonsoft writes them under their
        /// upper-case property names.
        /// </summary>
        public decimal QUANTITY { get; set; }
        public bool BREAKABLE { get; set; }

        [JsonProperty("lastOp")]
        public bool LAST_OP { get; set; }

        [Required]
        [StringLength(3)]
        [JsonProperty("sptModel")]
        public string SPT_MODEL { get; set; } = string.Empty;

        [StringLength(1)]
        [JsonProperty("schMode")]
        public string SCH_MODE { get; set; }

        [StringLength(50)]
        [JsonProperty("campaignId")]
        public string CAMPAIGN_ID
        {
            get;
            set;
        }

        /// <summary>
        /// STARTABLE_TIME is set by neither Of nor UpdateFromActivity, so it stays 0 on a new
        /// instance unless assigned elsewhere.
        /// </summary>
        [JsonProperty("startableTime")]
        public decimal STARTABLE_TIME { get; set; }

        [JsonProperty("prepareTime")]
        public decimal PREPARE_TIME { get; set; }

        [JsonProperty("teardownTime")]
        public decimal TEARDOWN_TIME { get; set; }

        [StringLength(40)]
        public string CREATOR { get; set; }

        [JsonProperty("createdAt")]
        public DateTime? CREATED_AT { get; set; }

        [StringLength(40)]
        public string UPDATER { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime? UPDATED_AT { get; set; }

        public long ID { get; set; }
    }
}
