/*
 * Provides an Entity Framework Core context that picks the SQL Server, Oracle or MySQL provider
 * from a DbName, plus format strings for each provider's connection string. Some mapped columns
 * may not exist in a given database: callers detect them with FindMissingOptionalColumns and
 * record them per connection string with SetMissingOptionalColumns. A context built afterwards for
 * that connection string copies the record and removes those properties from its model. The custom
 * model cache key holds the set of missing columns, so databases lacking different columns get
 * different cached models. SetMissingOptionalColumns must run before the context is constructed;
 * otherwise nothing is ignored and every column is mapped.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

using SmartGanttConfiguration.util;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace SyncPlanLite.model.codefirst
{
    public class SyncPlanContext : DbContext
    {
        private readonly DbName _dbName;

        private readonly string _connectionString = "";
        private readonly OptionalColumn[] _missingOptionalColumns = [];

        /// <summary>
        /// The missing-column list is fixed here; recording new results later does not change a
        /// context that already exists.
        /// </summary>
        public SyncPlanContext(DbName dbName, string connectionString, string oracleSchema)
        {
            _dbName = dbName;
            _connectionString = connectionString;
            _missingOptionalColumns = GetMissingOptionalColumns(connectionString);
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            switch (_dbName)
            {
                case DbName.mssql:
                    optionsBuilder.UseSqlServer(_connectionString);
                    break;

                case DbName.oracle:
                    optionsBuilder.UseOracle(_connectionString);
                    break;

                // Every value other than mssql and oracle, mysql included, uses MySQL with a
                // pinned server version.
                default:
                    optionsBuilder.UseMySql(_connectionString, new MySqlServerVersion(new Version(10, 4, 27)));
                    break;
            }
            // Without this replacement EF Core caches one model per context type and would reuse
            // the first model built, whichever columns it left out.
            optionsBuilder.ReplaceService<IModelCacheKeyFactory, SyncPlanModelCacheKeyFactory>();
        }

        public virtual DbSet<CM_REVISION> cm_revision { get; set; }
        public virtual DbSet<CM_SCENARIO> cm_scenario { get; set; }
        public virtual DbSet<CM_SCENARIO_VERSION> cm_scenario_version { get; set; }
        public virtual DbSet<CM_USER> cm_user { get; set; }
        public virtual DbSet<CM_USER_CONFIG> cm_user_config { get; set; }
        public virtual DbSet<SPC_CODE_MASTER> spc_code_master { get; set; }
        public virtual DbSet<SPC_GANTT_ACTIVITY_COLOR> spc_gantt_activity_color { get; set; }
        public virtual DbSet<SPC_STRATEGY> spc_strategy { get; set; }
        public virtual DbSet<SPP_BOH> spp_boh { get; set; }
        public virtual DbSet<SPP_BOM> spp_bom { get; set; }
        public virtual DbSet<SPP_BOM_COPRODUCT> spp_bom_coproduct { get; set; }
        public virtual DbSet<SPP_BOR> spp_bor { get; set; }
        public virtual DbSet<SPP_BREAK_CALENDAR> spp_break_calendar { get; set; }
        public virtual DbSet<SPP_CUSTOMER> spp_customer { get; set; }
        public virtual DbSet<SPP_DAILY_WORKTIME> spp_daily_worktime { get; set; }
        public virtual DbSet<SPP_DEMAND> spp_demand { get; set; }
        public virtual DbSet<SPP_DEMAND_ITEM_PEGGING> spp_demand_item_pegging { get; set; }
        public virtual DbSet<SPP_DIVISION> spp_division { get; set; }
        public virtual DbSet<SPP_GANTT_DEMAND_COLOR_SET> spp_gantt_demand_color_set { get; set; }
        public virtual DbSet<SPP_GANTT_ITEM_COLOR_SET> spp_gantt_item_color_set { get; set; }
        public virtual DbSet<SPP_GANTT_ITEM_GROUP> spp_gantt_item_group { get; set; }
        public virtual DbSet<SPP_GANTT_TASK_COLOR_SET> spp_gantt_task_color_set { get; set; }
        public virtual DbSet<SPP_HUMAN_CAPA_PLAN> spp_human_capa_plan { get; set; }
        public virtual DbSet<SPP_HUMAN_RESOURCE> spp_human_resource { get; set; }
        public virtual DbSet<SPP_HUMAN_RESOURCE_CAPA> spp_human_resource_capa { get; set; }
        public virtual DbSet<SPP_INVENTORY> spp_inventory { get; set; }
        public virtual DbSet<SPP_INVENTORY_TREND> spp_inventory_trend { get; set; }
        public virtual DbSet<SPP_ITEM> spp_item { get; set; }
        public virtual DbSet<SPP_ITEM_SETUP_TYPE> spp_item_setup_type { get; set; }
        public virtual DbSet<SPP_MFG_ORDER> spp_mfg_order { get; set; }
        public virtual DbSet<SPP_OPERATION> spp_operation { get; set; }
        public virtual DbSet<SPP_OPERATION_SCHEDULE> spp_operation_schedule { get; set; }
        public virtual DbSet<SPP_OPERATION_SCHEDULE_AUD> spp_operation_schedule_aud { get; set; }
        public virtual DbSet<SPP_OPERATION_TASK> spp_operation_task { get; set; }
        public virtual DbSet<SPP_PARAMETER> spp_parameter { get; set; }
        public virtual DbSet<SPP_PLAN_GUIDE> spp_plan_guide { get; set; }
        public virtual DbSet<SPP_PRODUCT_VERSION> spp_product_version { get; set; }
        public virtual DbSet<SPP_RESOURCE> spp_resource { get; set; }
        public virtual DbSet<SPP_RESOURCE_BREAK> spp_resource_break { get; set; }
        public virtual DbSet<SPP_ROUTING> spp_routing { get; set; }
        public virtual DbSet<SPP_SETUP_TIME> spp_setup_time { get; set; }
        public virtual DbSet<SPP_TASK_RELATION> spp_task_relation { get; set; }
        public virtual DbSet<SPS_BREAK_CALENDAR> sps_break_calendar { get; set; }
        public virtual DbSet<SPS_HOLIDAY> sps_holiday { get; set; }
        public virtual DbSet<SPS_PRODUCT_VERSION> sps_product_version { get; set; }
        public virtual DbSet<SPS_RESOURCE> sps_resource { get; set; }
        public virtual DbSet<SPS_WORK_CALENDAR> sps_work_calendar { get; set; }
        public virtual DbSet<SPT_OPERATION_SCHEDULE> spt_operation_schedule { get; set; }

        /// <summary>
        /// Columns that the model maps but the database may lack, checked together by table.
        /// </summary>
        public static readonly IReadOnlyList<OptionalColumn> OptionalColumns =
        [
            new("spp_operation_schedule_aud", typeof(SPP_OPERATION_SCHEDULE_AUD), nameof(SPP_OPERATION_SCHEDULE_AUD.RESOURCE_CNT)),
            new("spp_operation_schedule_aud", typeof(SPP_OPERATION_SCHEDULE_AUD), nameof(SPP_OPERATION_SCHEDULE_AUD.RESOURCE_CNT_MOD))
        ];

        /// <summary>
        /// Keyed by the exact connection string; an entry stays until it is overwritten.
        /// </summary>
        private static readonly ConcurrentDictionary<string, OptionalColumn[]> MissingOptionalColumnsByConnection = new();

        /// <summary>
        /// For example, both audit columns missing gives
        /// "spp_operation_schedule_aud.RESOURCE_CNT,spp_operation_schedule_aud.RESOURCE_CNT_MOD",
        /// and none missing gives an empty string.
        /// </summary>
        internal string OptionalColumnsSignature =>
            string.Join(",", _missingOptionalColumns.Select(c => $"{c.Table}.{c.Property}"));

        public static void SetMissingOptionalColumns(string connectionString, IEnumerable<OptionalColumn> missingColumns)
        {
            // The sequence is copied into an array, so later changes to the caller's collection
            // are not seen.
            MissingOptionalColumnsByConnection[connectionString] = missingColumns.ToArray();
        }

        public static bool IsOptionalColumnsChecked(string connectionString)
        {
            // An entry whose array is empty still counts as checked, which separates "nothing
            // missing" from "never checked".
            return MissingOptionalColumnsByConnection.ContainsKey(connectionString);
        }

        public static List<OptionalColumn> FindMissingOptionalColumns(
            IEnumerable<OptionalColumn> optionalColumns,
            Func<string, IEnumerable<string>> readColumns)
        {
            var missing = new List<OptionalColumn>();
            // readColumns is called once per table, and names are compared without regard to case.
            foreach (var tableGroup in optionalColumns.GroupBy(c => c.Table))
            {
                var columns = readColumns(tableGroup.Key)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);
                // If the table returns ID, REV and resource_cnt, RESOURCE_CNT counts as present
                // and only RESOURCE_CNT_MOD is reported as missing.
                missing.AddRange(tableGroup.Where(c => !columns.Contains(c.Property)));
            }

            return missing;
        }

        private static OptionalColumn[] GetMissingOptionalColumns(string connectionString)
        {
            // An empty or unrecorded connection string means nothing is ignored.
            if (string.IsNullOrEmpty(connectionString))
                return [];

            return MissingOptionalColumnsByConnection.TryGetValue(connectionString, out var missing)
                ? missing
                : [];
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // The audit tables are keyed by (ID, REV): one row per record and revision.
            modelBuilder.Entity<SPP_OPERATION_AUD>().HasKey(e => new { e.ID, e.REV });
            // The audit tables use a composite key of ID and REV.
            modelBuilder.Entity<SPP_OPERATION_SCHEDULE_AUD>().HasKey(e => new { e.ID, e.REV });
            modelBuilder.Entity<SPS_ITEM_AUD>().HasKey(e => new { e.ID, e.REV });

            // Ignored properties are left out of generated SQL, so queries do not name absent
            // columns.
            foreach (var optionalColumn in _missingOptionalColumns)
                modelBuilder.Entity(optionalColumn.EntityType).Ignore(optionalColumn.Property);
        }
    }

    public sealed record OptionalColumn(string Table, Type EntityType, string Property);

    public sealed class SyncPlanModelCacheKeyFactory : IModelCacheKeyFactory
    {
        // EF Core 5 asks for the key through Create(DbContext): a runtime model.
        public object Create(DbContext context) => Create(context, false);

        /// <summary>
        /// Other context types are keyed only by type and design-time flag, as the default factory
        /// keys them.
        /// </summary>
        public object Create(DbContext context, bool designTime)
        {
            if (context is not SyncPlanContext syncPlanContext)
                return (context.GetType(), designTime);

            return (context.GetType(), syncPlanContext.OptionalColumnsSignature, designTime);
        }
    }

    public static class SyncPlanContextConstants
    {
        /// <summary>
        /// Placeholders: {0} host, {1} port, {2} user id, {3} password, {4} database, which is the
        /// service name for Oracle.
        /// </summary>
        private static readonly string _mysqlConnectionString = "server={0};port={1};user id={2};password={3};persistsecurityinfo=True;database={4};convert zero datetime=True;CharSet=utf8;Connection Timeout=60000;useCompression=true;AllowLoadLocalInfile=true;";
        private static readonly string _mssqlConnectionString = "data source={0},{1};user id={2};password={3};initial catalog={4};persist security info=True;App=EntityFramework;Connection Timeout=60000;TrustServerCertificate=true;MultipleActiveResultSets=True;";
        private static readonly string _oracleConnectionString = "Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1}))(CONNECT_DATA=(SERVICE_NAME={4})));User Id={2};Password={3};Persist Security Info=True;";

        public static string ConnectionString(string dbName)
        {
            // Any value other than mysql or mssql gets the Oracle template, while OnConfiguring
            // sends such values to MySQL.
            return GetDbName(dbName) switch
            {
                DbName.mysql => _mysqlConnectionString,
                DbName.mssql => _mssqlConnectionString,
                _ => _oracleConnectionString
            };
        }

        public static DbName GetDbName(string dbName)
        {
            return SmartGanttConfiguration.util.StringEnum.StringToEnum<DbName>(dbName);
        }
    }
}
