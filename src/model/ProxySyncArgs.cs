/*
 * Holds the values shared during a proxy DB sync: the context, the set of audit table names,
 * scenario name, version and end time, and the user id. Lookups against the audit tables are
 * case-insensitive and treat a missing set as empty.
 */
using System;
using SyncPlanLite.model.codefirst;
using System.Collections.Generic;
using System.Linq;

namespace SyncPlanLite.model
{
    /// <summary>
    /// Proxy DB에 대한 Sync 작업시 다양한 정보를 공유하기 위한 Argument
    /// </summary>
    public class ProxySyncArgs
    {
        #region [/] Property

        /// <summary>
        /// Proxy DB를 세팅, 삭제시 사용되는 Context
        /// </summary>
        public SyncPlanContext Context { get; set; }

        /// <summary>
        /// 감시 대상 audit 테이블명 집합.
        /// </summary>
        public HashSet<string> AuditTables { get; set; }
        public string ScenarioName { get; set; }
        public string ScenarioVersion { get; set; }
        public DateTime ScenarioEndTime { get; set; }
        public string UserId { get; set; }

        #endregion
        #region [@] Constructor
        /// <summary>
        /// The set is stored as passed, not copied, so later changes made by the caller are visible
        /// through AuditTables.
        /// </summary>
        public ProxySyncArgs(HashSet<string> auditTables, string scenarioName, string scenarioVersion, DateTime scenarioEndTime, string userId)
        {
            AuditTables = auditTables;
            ScenarioName = scenarioName;
            ScenarioVersion = scenarioVersion;
            ScenarioEndTime = scenarioEndTime;
            UserId = userId;
        }
        /// <summary>
        /// Leaves AuditTables null and ScenarioEndTime at default(DateTime); with a null set both
        /// lookup methods return false.
        /// </summary>
        public ProxySyncArgs(string scenarioName, string scenarioVersion, string userId)
        {
            ScenarioName = scenarioName;
            ScenarioVersion = scenarioVersion;
            UserId = userId;
        }
        #endregion
        #region [-] Method

        /// <summary>
        /// Performs a linear, case-insensitive scan instead of using the set's own comparer.
        /// tableName must be non-null whenever the set has entries, because Equals is called on it.
        /// </summary>
        public bool ContainsAuditTable(string tableName)
        {
            return AuditTables?.Any(auditTable =>
                tableName.Equals(auditTable, System.StringComparison.OrdinalIgnoreCase)) == true;
        }

        /// <summary>
        /// audit 테이블이 1개 이상 있는지.
        /// </summary>
        public bool AnyAuditTable()
        {
            // A null set makes Count > 0 evaluate to false rather than throw.
            return AuditTables?.Count > 0;
        }

        #endregion
    }
}
