/*
 * Loads scenario-scoped reference data through EF Core and writes grid edits back to a table one
 * row at a time. Every loader works the same way: it opens a transaction scope, creates a context
 * from CreateInstance cast to the configured DbType, builds the query, records its SQL text and
 * then runs it. Any exception is logged with that SQL and becomes an empty collection, so a caller
 * sees a failure the same way as an empty result. GridRowEditor holds the catalog, key,
 * transaction and audit state that its update, delete and insert calls all read, so its fields
 * must be set before any of those calls.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using MySqlConnector;
using System.Data.Common;

using SyncPlanLite.model.codefirst;
using Microsoft.EntityFrameworkCore;

namespace SyncPlanLite.model
{
    [Serializable]
    public partial class DatabaseProxy : IPersistenceProxy
    {
        public async Task<Dictionary<string, string>> getDivisionMapAsync(string scenarioName, string scenarioVersion)
        {
            using var scope = GetTransactionScope();
            // Starts empty, so a failure before ToQueryString, such as during context creation, is
            // logged with an empty query.
            string query = string.Empty;
            try
            {
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                var iq = context.spp_division
                    .Where(d => d.SCENARIO_NAME == scenarioName && d.SCENARIO_VERSION == scenarioVersion)
                    .Select(d => new { d.DIVISION_CODE, d.DIVISION_NAME });
                // The SQL is captured before the query runs, so if ToListAsync fails the log shows
                // the statement that was sent.
                query = iq.ToQueryString();
                var rows = await iq.ToListAsync();
                var map = new Dictionary<string, string>();
                // A duplicate division code does not throw because the indexer overwrites, so the
                // last row read wins; rows (D1,A) and (D1,B) give {D1: B}.
                foreach (var d in rows)
                    map[d.DIVISION_CODE] = d.DIVISION_NAME;
                return map;
            }
            catch (Exception ex)
            {
                // Every error ends here, including connection failures; the method returns an
                // empty map instead of rethrowing.
                ReportLoadLog(ex, query,"");
                return new Dictionary<string, string>();
            }
        }

        public Task<List<PlanGuide>> GetPlanGuideCollectionAsync(string scenarioName, string scenarioVersion)
        {
            return getPlanGuideCollectionAsync(scenarioName, scenarioVersion);
        }

        public async Task<List<PlanGuide>> getPlanGuideCollectionAsync(string scenarioName, string scenarioVersion)
        {
            using var scope = GetTransactionScope();
            string query = string.Empty;
            try
            {
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), this.DbType);
                var iq = context.spp_plan_guide
                    .Where(pg => pg.SCENARIO_NAME == scenarioName && pg.SCENARIO_VERSION == scenarioVersion)
                    .Select(pg => new PlanGuide(pg));
                query = iq.ToQueryString();
                return await iq.ToListAsync();
            }
            catch (Exception ex)
            {
                // Failures here go to ErrorLoadLog instead of ReportLoadLog; the result is still
                // an empty list.
                ErrorLoadLog(ex, query,"");
                return new List<PlanGuide>();
            }
        }

        public Task<List<DailyWorktime>> GetDailyWorktimeCollectionAsync(string scenarioName, string scenarioVersion)
        {
            return getDailyWorktimeCollectionAsync(scenarioName, scenarioVersion);
        }

        public async Task<List<DailyWorktime>> getDailyWorktimeCollectionAsync(string scenarioName, string scenarioVersion)
        {
            using var scope = GetTransactionScope();
            string query = string.Empty;
            try
            {
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), this.DbType);
                var iq = context.spp_daily_worktime
                    .Where(dw => dw.SCENARIO_NAME == scenarioName && dw.SCENARIO_VERSION == scenarioVersion)
                    .OrderBy(dw => dw.PLANT_CODE)
                    .ThenBy(dw => dw.PATTERN_NAME)
                    .ThenBy(dw => dw.START_TIME)
                    .ThenBy(dw => dw.END_TIME)
                    .Select(dw => new DailyWorktime(dw));
                query = iq.ToQueryString();
                return await iq.ToListAsync();
            }
            catch (Exception ex)
            {
                ReportLoadLog(ex, query,"");
                return new List<DailyWorktime>();
            }
        }

        /// <summary>
        /// Declared async but awaits nothing, so the chosen update, delete or insert runs
        /// synchronously before the finished task is returned. A State that matches none of the
        /// three cases writes nothing, and the same entity instance is returned in every case.
        /// </summary>
        public async Task<Entity> Commit(Entity entity)
        {
            switch (entity.State)
            {
                case Entity.ENTITY_STATE_UPDATE:
                    update(entity);
                    break;
                case Entity.ENTITY_STATE_DELETE:
                    delete(entity);
                    break;
                case Entity.ENTITY_STATE_INSERT:
                    insert(entity);
                    break;
            }
            return entity;
        }

        public async Task<Dictionary<string, string>> getDivisionMapAsync()
        {
            using var scope = GetTransactionScope();
            string query = string.Empty;
            try
            {
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), this.DbType);
                // Not scenario-scoped: returns every division whose USE_YN is exactly "Y".
                var iq = context.spp_division.Where(d => d.USE_YN.Equals("Y")).Select(d => new { d.DIVISION_CODE, d.DIVISION_NAME });
                query = iq.ToQueryString();
                // The rows are sorted by code in memory after loading, not in the SQL.
                var rows = (await iq.ToListAsync()).OrderBy(d => d.DIVISION_CODE);
                Dictionary<string, string> map = new Dictionary<string, string>();
                foreach (var d in rows)
                    map[d.DIVISION_CODE] = d.DIVISION_NAME;
                return map;
            }
            catch (Exception ex)
            {
                ReportLoadLog(ex, query,"");
                return new Dictionary<string, string>();
            }
        }
        public async Task<List<Resource>> getResourceCollectionAsync(string scenarioName, string scenarioVersion)
        {
            using var scope = GetTransactionScope();
            string query = string.Empty;
            try
            {
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), this.DbType);
 
                IQueryable<Resource> iq = context.spp_resource.Where(r => r.SCENARIO_NAME == scenarioName && r.SCENARIO_VERSION == scenarioVersion).Select(r => new Resource(r));
                query = iq.ToQueryString();
                var reources = await iq.ToListAsync();
     
                return reources;
            }
            catch (Exception ex)
            {
                ReportLoadLog(ex,query,"");
                return new List<Resource>();
            }
        }    
        public async Task<List<ResourceType>> getResourceTypeCollectionAsync(string segment)
        {
            using var scope = GetTransactionScope();
            string query = string.Empty;
            try
            {
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), this.DbType);
 
                // Orders by SORT_SEQ and keeps only rows whose SEGMENT equals the given segment;
                // the category loader below has the same shape.
                IQueryable<ResourceType> iq = context.spp_resource_type.OrderBy(r=>r.SORT_SEQ).Where(r =>r.SEGMENT ==segment).Select(r => new ResourceType(r));
                query = iq.ToQueryString();
                var reources = await iq.ToListAsync();
     
                return reources;
            }
            catch (Exception ex)
            {
                ReportLoadLog(ex,query,"");
                return new List<ResourceType>();
            }
        }    
        public async Task<List<ResourceCategory>> getResourceCategoryCollectionAsync(string segment)
        {
            using var scope = GetTransactionScope();
            string query = string.Empty;
            try
            {
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), this.DbType);
 
                IQueryable<ResourceCategory> iq = context.spp_resource_category.OrderBy(r=>r.SORT_SEQ).Where(r => r.SEGMENT ==segment).Select(r => new ResourceCategory(r));
                query = iq.ToQueryString();
                var reources = await iq.ToListAsync();
     
                return reources;
            }
            catch (Exception ex)
            {
                ReportLoadLog(ex,query,"");
                return new List<ResourceCategory>();
            }
        }        

        /// <summary>
        /// Holds the state for writing edited DataTable rows back to one table through
        /// DynamicEntityContext. All three write methods share the connection, the transaction, the
        /// column catalog and the audit list they append to.
        /// </summary>
        private sealed class GridRowEditor
        {
            /// <summary>
            /// Maps catalog column names to DataTable column names; a null map or a missing entry
            /// means the two names are the same.
            /// </summary>
            public IReadOnlyDictionary<string, string> physicalToData;
            public DataColumnCollection dataColumns;
            public List<string> pkColumns;
            public string concurrencyToken;
            public Dictionary<string, CatalogColumnInfo> byName;
            public List<CatalogColumnInfo> catalog;
            public DatabaseProxy proxy;
            public string tableName;
            public DbConnection connection;
            public DbTransaction tx;
            public HashSet<string> editable;
            public string updaterCol;
            public string userId;
            public string updatedAtCol;
            public List<string> audit;
            public HashSet<string> auditCols;
            public string creatorCol;
            public string createdAtCol;

            /// <summary>
            /// Example: with physicalToData {ITEM_ID: Item}, ITEM_ID resolves to Item, while QTY
            /// has no entry and stays QTY.
            /// </summary>
            internal string ToDataColumn(string physical)
            {
                if (physicalToData == null || !physicalToData.TryGetValue(physical, out var dataColumn))
                    return physical;
                return dataColumn;
            }

            internal bool HasColumn(string physical)
            {
                return dataColumns.Contains(ToDataColumn(physical));
            }

            /// <summary>
            /// Updates and deletes find the stored row by its key, so every key column must be in
            /// the grid result; otherwise this throws before anything is written.
            /// </summary>
            internal void EnsurePrimaryKeyColumns()
            {
                foreach (string pk in pkColumns)
                {
                    if (!HasColumn(pk))
                        throw new InvalidOperationException("기본키 컬럼 '" + pk + "' 이(가) 그리드 결과에 없어 대상 행을 식별할 수 없습니다.");
                }
            }

            /// <summary>
            /// Reads the Original version, so the concurrency check compares against the value
            /// loaded into the grid and not the user's edit; returns null when no token is set.
            /// </summary>
            internal Dictionary<string, object> GetConcurrencyValues(DataRow row)
            {
                if (concurrencyToken == null)
                    return null;
                return new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                {
                    [concurrencyToken] = Coerce(row[ToDataColumn(concurrencyToken), DataRowVersion.Original], byName[concurrencyToken].ClrType, concurrencyToken)
                };
            }

            internal List<CatalogColumnInfo> GetCatalogColumns(HashSet<string> names)
            {
                return catalog.Where(c => names.Contains(c.Name)).ToList();
            }

            /// <summary>
            /// Keys also come from the Original version, so a row whose key was edited in the grid
            /// is still found by its stored key.
            /// </summary>
            internal Dictionary<string, object> GetKeyValues(DataRow row)
            {
                var keyValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (string pk in pkColumns)
                    keyValues[pk] = Coerce(row[ToDataColumn(pk), DataRowVersion.Original], byName[pk].ClrType, pk);
                return keyValues;
            }

            /// <summary>
            /// The context maps only mapCols and uses the shared connection and transaction, so
            /// every row written in one pass commits or rolls back together.
            /// </summary>
            internal DynamicEntityContext CreateContext(List<CatalogColumnInfo> mapCols, string token)
            {
                var context = new DynamicEntityContext(proxy.DbName, proxy.ConnectionStrings, proxy.OracleSchema, tableName, mapCols, token, connection);
                context.Database.UseTransaction(tx);
                return context;
            }

            /// <summary>
            /// Returns 0 without touching the database when no editable column changed; otherwise
            /// returns what SaveModifiedRow reports.
            /// </summary>
            internal int UpdateRow(DataRow row)
            {
                EnsurePrimaryKeyColumns();
                var changed = new List<string>();
                // Only editable columns present in the grid are compared, and each value is first
                // coerced to the catalog's CLR type, so Equals compares typed values.
                foreach (string col in editable.Where(HasColumn))
                {
                    object original = Coerce(row[ToDataColumn(col), DataRowVersion.Original], byName[col].ClrType, col);
                    object current = Coerce(row[ToDataColumn(col)], byName[col].ClrType, col);
                    if (!Equals(original, current))
                    {
                        // Clearing a non-nullable column is rejected here, before any write.
                        if (current == null && !byName[col].IsNullable)
                            throw new InvalidOperationException("'" + col + "' 은(는) 필수 값입니다.");
                        changed.Add(col);
                    }
                }
                if (changed.Count == 0)
                    return 0;

                // The updater is stamped only when a user id is known; the update time is stamped
                // whenever that column exists.
                bool setUpdater = updaterCol != null && !string.IsNullOrEmpty(userId);
                var mapNames = new HashSet<string>(pkColumns, StringComparer.OrdinalIgnoreCase);
                foreach (string col in changed)
                    mapNames.Add(col);
                if (setUpdater)
                    mapNames.Add(updaterCol);
                if (concurrencyToken != null)
                    mapNames.Add(concurrencyToken);
                if (updatedAtCol != null)
                    mapNames.Add(updatedAtCol);

                // The entity maps only the keys, the changed columns, the stamp columns and the
                // token, so unchanged columns take no part in the write.
                var mapCols = GetCatalogColumns(mapNames);
                var keyValues = GetKeyValues(row);
                var newValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (string col in changed)
                {
                    object value = Coerce(row[ToDataColumn(col)], byName[col].ClrType, col);
                    newValues[col] = value;
                    // Example: setting column QTY of table T to 5 adds "T UPDATE.QTY -> '5'".
                    audit.Add($"{tableName} UPDATE.{col} -> '{value}'");
                }
                if (setUpdater)
                    newValues[updaterCol] = userId;
                if (updatedAtCol != null)
                    newValues[updatedAtCol] = DateTime.Now;

                using var context = CreateContext(mapCols, concurrencyToken);
                return context.SaveModifiedRow(keyValues, newValues, GetConcurrencyValues(row));
            }

            internal int DeleteRow(DataRow row)
            {
                EnsurePrimaryKeyColumns();
                var mapNames = new HashSet<string>(pkColumns, StringComparer.OrdinalIgnoreCase);
                if (concurrencyToken != null)
                    mapNames.Add(concurrencyToken);
                var mapCols = GetCatalogColumns(mapNames);
                var keyValues = GetKeyValues(row);
                // Example entry for keys A=1 and B=x: "T DELETE [A=1,B=x]".
                audit.Add(tableName + " DELETE [" + string.Join(",", pkColumns.Select(pk => $"{pk}={keyValues[pk]}")) + "]");
                using var context = CreateContext(mapCols, concurrencyToken);
                return context.DeleteRow(keyValues, GetConcurrencyValues(row));
            }

            internal int InsertRow(DataRow row)
            {
                var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                var mapNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (CatalogColumnInfo col in catalog)
                {
                    // A read-only primary key is mapped without a value, so the database supplies
                    // it; other read-only columns are left out entirely.
                    if (col.IsReadOnly && col.IsPrimaryKey)
                    {
                        mapNames.Add(col.Name);
                    }
                    else if (!col.IsReadOnly && !auditCols.Contains(col.Name) && HasColumn(col.Name))
                    {
                        object value = Coerce(row[ToDataColumn(col.Name)], col.ClrType, col.Name);
                        if (value == null && !col.IsNullable)
                            throw new InvalidOperationException("'" + col.Name + "' 은(는) 필수 값입니다.");
                        values[col.Name] = value;
                        mapNames.Add(col.Name);
                    }
                }
                // Every key the client must supply needs a value at this point; a key that is not
                // read-only and is missing from the grid throws.
                foreach (string pk in pkColumns)
                {
                    if (!byName[pk].IsReadOnly && !values.ContainsKey(pk))
                        throw new InvalidOperationException("기본키 '" + pk + "' 값이 없어 새 행을 추가할 수 없습니다.");
                }
                if (creatorCol != null && !string.IsNullOrEmpty(userId))
                {
                    values[creatorCol] = userId;
                    mapNames.Add(creatorCol);
                }
                if (createdAtCol != null)
                {
                    values[createdAtCol] = DateTime.Now;
                    mapNames.Add(createdAtCol);
                }
                // A new row gets the updater and update time as well, so it starts with both
                // creator and updater stamps.
                if (updaterCol != null && !string.IsNullOrEmpty(userId))
                {
                    values[updaterCol] = userId;
                    mapNames.Add(updaterCol);
                }
                if (updatedAtCol != null)
                {
                    values[updatedAtCol] = DateTime.Now;
                    mapNames.Add(updatedAtCol);
                }
                var mapCols = GetCatalogColumns(mapNames);
                audit.Add(tableName + " INSERT");
                // No concurrency token is passed, because a new row has no stored version to
                // check.
                using var context = CreateContext(mapCols, null);
                return context.InsertRow(values);
            }
        }
    }
}
