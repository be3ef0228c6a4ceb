/*
 * Reads schedule and plan-guide rows through a new SyncPlanContext for each call, and runs the SQL
 * configured for each custom grid as a raw command. Load failures are logged and turned into empty
 * lists rather than thrown. For grid SQL, ExtractParameters first rebuilds the shared
 * model.QueryParams from name='literal' pairs in the text. SqlQueryUtil.TransformWhereClause then
 * rewrites the text with that dictionary, and CreateParameter binds the same dictionary as
 * @-prefixed parameters, so the three steps must run in that order. Each result row becomes an
 * ExpandoObject keyed by column name, with DBNull turned into null. SetDatabase stores the
 * connection settings, tests them, and checks optional columns only after a successful test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.EntityFrameworkCore;
using MySqlConnector;
using NLog;
using RestSharp;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using SyncPlanLite.model.codefirst;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// Returns every row of spt_operation_schedule. On any exception the error is logged under
        /// the method name and appended to LoadSpecifics, and an empty list is returned, so callers
        /// see a failed load and an empty table the same way.
        /// </summary>
        public virtual List<SPT_OPERATION_SCHEDULE> LoadSptOperationSchedules()
        {
            using TransactionScope scope = GetTransactionScope();
            string ssql = string.Empty;
            using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                var result = context.spt_operation_schedule.Select(sos => sos);
                ssql = result.ToQueryString();
                return result.ToList();
            }
            catch (Exception e)
            {
                ReportLoadLog(e, "", "LoadSptOperationSchedules");
            }

            return [];
        }

        public virtual async Task<List<SPT_OPERATION_SCHEDULE>> LoadSptOperationSchedulesAsync()
        {
            // The scope, the context and the query are all created inside the Task.Run lambda, so
            // the whole load runs on a pool thread. The awaiting caller gets the list, or an empty
            // list after a logged failure.
            return await Task.Run<List<SPT_OPERATION_SCHEDULE>>(async () =>
            {
                using TransactionScope scope = GetTransactionScope();
                string ssql = string.Empty;
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                try
                {
                    var result = context.spt_operation_schedule.Select(sos => sos);
                    ssql = result.ToQueryString();
                    return await result.ToListAsync();
                }
                catch (Exception e)
                {
                    ReportLoadLog(e, "", "LoadSptOperationSchedulesAsync");
                }

                return [];
            });
        }

        protected void ErrorSaveLog(Exception e, string tableName, bool includeMsgBox = true)
        {
            // The error is always logged. The message box appears only when includeMsgBox is true.
            _log.Error("{0} 저장 중에 오류가 발생했습니다.", tableName);
            _log.Error(e);

            if (includeMsgBox)
            {
                XtraMessageBox.Show($"{tableName} 저장 중에 문제가 발생했습니다. {e.Message}",
                    "오류", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The log label is methodName when given, otherwise the table name GeneralRegex pulls from
        /// the query. If both are empty, only the message is logged. Unlike ReportLoadLog, it
        /// leaves LoadSpecifics untouched.
        /// </summary>
        protected void ErrorLoadLog(Exception e, string query = "", string methodName = "")
        {
            string tableName = !string.IsNullOrEmpty(methodName) ? methodName : GeneralRegex.GetTableName(query);
            string message = e.Message;
            _log.Error((!string.IsNullOrEmpty(tableName) ? $"{tableName} - " : "") + "" + message);
            _log.Error(e);

            if (e.InnerException != null)
            {
                _log.Error("InnerException");
                _log.Error(e.InnerException.Message);
                _log.Error(e.InnerException);
            }
        }

        /// <summary>
        /// Logs like ErrorLoadLog and also appends "label - message" plus a carriage return to
        /// LoadSpecifics, so several failures in one load build up as separate entries. For
        /// example, methodName "LoadSptOperationSchedules" with message "Timeout" appends
        /// "LoadSptOperationSchedules - Timeout\r".
        /// </summary>
        protected void ReportLoadLog(Exception e, string query = "", string methodName = "")
        {
            string tableName = !string.IsNullOrEmpty(methodName) ? methodName : GeneralRegex.GetTableName(query);
            string message = e.Message;
            _log.Error((!string.IsNullOrEmpty(tableName) ? $"{tableName} - " : "") + message);
            _log.Error(e);

            if (e.InnerException != null)
            {
                _log.Error("InnerException");
                _log.Error(e.InnerException.Message);
                _log.Error(e.InnerException);
            }

            LoadSpecifics += $"{tableName} - {message}\r";
        }

        /// <summary>
        /// Only the immediate inner exception is examined. For tableName "spp_plan_guide" the text
        /// searched for is "Table 'spp_plan_guide' doesn't exist".
        /// </summary>
        protected static bool ExistTable(string tableName, Exception exception)
        {
            // The table counts as existing when there is no inner exception, or when the inner
            // message does not match the MySQL missing-table text for this name. The match ignores case.
            return exception.InnerException == null ||
                   !exception.InnerException.Message.Contains($"Table '{tableName}' doesn't exist",
                       StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The connection template chosen by dbName is filled by string.Format with server, port,
        /// userId, password and database in that order. ConnectionStrings and DbName are replaced
        /// before the test, so they keep the new values even when the connection fails.
        /// </summary>
        public async Task<bool> SetDatabase(string dbName, string server, string port, string userId, string password,
            string database)
        {
            var connectionString = SyncPlanContextConstants.ConnectionString(dbName);
            ConnectionStrings = string.Format(connectionString, server, port, userId, password, database);
            DbName = SyncPlanContextConstants.GetDbName(dbName);
            if (DbName == DbName.oracle)
            {
                // For Oracle the login user id is also used as the schema name.
                OracleSchema = userId;
            }

            // The optional-column check runs only when this test succeeds. The method returns the
            // test result either way.
            var testDbConnection = await TestDBConnection();

            if (testDbConnection)
            {
                CheckOptionalColumns();
            }

            return testDbConnection;
        }

        /// <summary>
        /// Returns the result of CanConnectAsync and logs the server and database names on success.
        /// Any exception yields false after logging it and the message two inner levels down; a
        /// missing level logs null because of the null-conditional chain.
        /// </summary>
        protected async Task<bool> TestDBConnection()
        {
            try
            {
                // Test if the database is accessible
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                var canConnect = await context.Database.CanConnectAsync();
                if (canConnect)
                {
                    var dbConnection = context.Database.GetDbConnection();
                    _log.Info($"DB Server Info : {DbName} server={dbConnection.DataSource}, database={dbConnection.Database}");
                    Console.WriteLine($"DB Server Info : {DbName} server={dbConnection.DataSource}, database={dbConnection.Database}");
                }
                return canConnect;
            }
            catch (Exception e)
            {
                _log.Error("TestDBConnection Exception", e);
                _log.Error(e.InnerException?.InnerException?.Message);
                return false;
            }
        }

        // 선택 컬럼이 DB에 있는지 확인하고, 없는 컬럼은 저장 매핑에서 제외한다.
        protected virtual void CheckOptionalColumns()
        {
            List<OptionalColumn> missing;
            try
            {
                // ReadCatalogColumnNames is passed as the lookup that supplies each table's actual
                // column names.
                missing = SyncPlanContext.FindMissingOptionalColumns(SyncPlanContext.OptionalColumns, ReadCatalogColumnNames);
                foreach (var c in missing)
                {
                    _log.Warn($"{c.Table}.{c.Property} 컬럼이 DB에 없어 저장 매핑에서 제외합니다");
                }
            }
            catch (Exception e)
            {
                _log.Warn("선택 컬럼 확인 실패 - 모두 저장 매핑에서 제외합니다 : " + e.Message);
                // If the check itself fails, every optional column is treated as missing, so saves
                // leave them all out rather than fail on an absent column.
                missing = SyncPlanContext.OptionalColumns.ToList();
            }

            // The missing list is handed over together with the current connection string.
            SyncPlanContext.SetMissingOptionalColumns(ConnectionStrings, missing);
        }

        /// <summary>
        /// Returns only column names. On Oracle an empty first lookup is retried in upper case, for
        /// example "spp_plan_guide" becomes "SPP_PLAN_GUIDE". Other databases get a single lookup.
        /// </summary>
        private IEnumerable<string> ReadCatalogColumnNames(string tableName)
        {
            var columns = GetCatalogColumns(tableName);
            // Oracle은 따옴표 없는 식별자가 대문자로 저장된다 - 소문자로 주어지면 한 번 더 확인한다.
            if (columns.Count == 0 && DbName == DbName.oracle)
            {
                columns = GetCatalogColumns(tableName.ToUpperInvariant());
            }

            return columns.Select(c => c.Name);
        }

        /// <summary>
        /// Adds the revision row to the caller's context and saves at once, so it joins whatever
        /// transaction that context is in. REV is read from the entity after SaveChanges, when the
        /// saved row's key is known.
        /// </summary>
        protected static long AddRevinfo(SyncPlanContext context, long ts)
        {
            var revinfo = new CM_REVISION() { TIMESTAMP = ts };
            context.cm_revision.Add(revinfo);
            context.SaveChanges();
            return revinfo.REV;
        }

        /// <summary>
        /// revinfo를 타임스탬프로 다시 읽는다.
        /// </summary>
        [Obsolete("Sync 가 트랜잭션 안에서 revinfo 를 추가하므로 새 연결로는 커밋 전 행을 읽지 못한다. AddRevinfo 의 반환값을 쓴다.")]
        protected List<Revinfo> GetRevinfo(long ts)
        {
            var result = new List<Revinfo>();
            using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                // A null TIMESTAMP is mapped to -1. Only MySQL's missing-table error is caught,
                // which leaves the empty list; other exceptions propagate.
                result = context.cm_revision.Where(r => r.TIMESTAMP == ts).Select(r => new Revinfo()
                {
                    Rev = r.REV,
                    Timestamp = r.TIMESTAMP ?? -1
                }).ToList();
            }
            catch (MySqlException e) when (e.ErrorCode == MySqlErrorCode.NoSuchTable) // Table doesn't exist
            {
                _log.Debug("revinfo 테이블이 없습니다.");
            }

            return result;
        }

        public SyncPlanContext GetSyncPlanContext()
        {
            // Each call returns a new context that the caller owns and must dispose.
            return (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
        }

        /// <summary>
        /// Clears and refills NativeQueryResult with one list per grid, in key enumeration order.
        /// An exception from one grid escapes and leaves only the earlier grids' results in place.
        /// </summary>
        public virtual void LoadDataNativeQuery(GanttModel model, SystemConfiguration systemConfig)
        {
            var gridSettings = systemConfig.CustomUIGrid.GridSettings;
            model.NativeQueryResult.Clear();
            foreach (string key in gridSettings.Keys)
            {
                model.NativeQueryResult.Add(ExecuteGridNativeQuery(model, gridSettings[key], "LoadDataNativeQuery"));
            }
        }

        /// <summary>
        /// 단일 그리드의 SQL을 실행한다.
        /// </summary>
        public virtual List<object> LoadDataNativeQueryByGridId(GanttModel model, SystemConfiguration systemConfig, string gridId)
        {
            // An unknown grid id yields an empty list instead of an exception.
            if (!systemConfig.CustomUIGrid.GridSettings.TryGetValue(gridId, out var gridSetting))
            {
                return [];
            }

            return ExecuteGridNativeQuery(model, gridSetting, "LoadDataNativeQueryByGridId");
        }

        /// <summary>
        /// Runs one grid's SQL with a 1200-second command timeout. model.QueryParams is rebuilt
        /// from this grid's SQL before the text is transformed and the parameters are bound, so it
        /// reflects only the grid most recently run.
        /// </summary>
        private List<object> ExecuteGridNativeQuery(GanttModel model, GridSettings grid, string logLabel)
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            ExtractParameters(model, grid.Sql);
            var commandCommandText = GetSqlParameterText(grid.Sql, model.QueryParams);
            using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);

            // ✅ ExpandoObject를 사용하여 동적 컬럼 처리
            var result = new List<object>();
            var connection = context.Database.GetDbConnection();
            // The connection is opened explicitly because the raw command is executed directly,
            // not through an EF query.
            connection.Open();
            var command = connection.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = commandCommandText;
            command.CommandTimeout = 1200;
            CreateParameter(model, command);

            using var reader = command.ExecuteReader();

            // ✅ 컬럼 이름을 미리 배열에 저장 (성능 최적화)
            string[] columnNames = new string[reader.FieldCount];
            // Column names are read once per result set, so each row's loop indexes the array
            // instead of asking the reader again.
            for (int i = 0; i < reader.FieldCount; i++)
            {
                columnNames[i] = reader.GetName(i);
            }

            while (reader.Read())
            {
                IDictionary<string, object> row =
                    new System.Dynamic.ExpandoObject(); // returns a dictionary where keys are column names, and values are the retrieved data for each column.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    var value = reader.GetValue(i);
                    row[columnNames[i]] = value == DBNull.Value ? null : value; // 배열에서 직접 참조
                }

                result.Add(row);
            }

            stopwatch.Stop();
            // Elapsed time is logged in seconds with three decimals, tagged with the caller's
            // label and the grid name.
            _log.Debug("[로드 속도] {0} [{1}]: {2:F3}초", logLabel, grid.Name, stopwatch.Elapsed.TotalSeconds);
            return result;
        }

        /// <summary>
        /// 편집된 그리드의 변경행을 물리 컬럼 단위로 반영한다.
        /// 수식 컬럼은 물리 컬럼이 없으므로 제외한다.
        /// </summary>
        public virtual int SaveGridEdits(GridSettings grid, DataTable table, string userId = null)
        {
            // Returns 0 without saving when the table is null, when it has no pending changes, or
            // when no column maps to a physical table.
            if (table == null)
            {
                return 0;
            }

            // GetChanges returns a copy of the changed rows, or null when there are none. The copy
            // serves only this check and is disposed; the full table is what gets passed on.
            using (var changes = table.GetChanges())
            {
                if (changes == null || changes.Rows.Count == 0)
                {
                    return 0;
                }
            }

            // A physical column must not be a formula and must have both a table name and a code.
            var physicalColumns = grid.Columns.Where(c =>
                    !c.IsFormula && !string.IsNullOrWhiteSpace(c.TableName) && !string.IsNullOrWhiteSpace(c.Code))
                .ToList();
            if (physicalColumns.Count == 0)
            {
                return 0;
            }

            var totalSaved = 0;
            // Table names are grouped ignoring case, so "Orders" and "orders" are saved as one
            // table.
            foreach (var tableGroup in physicalColumns.GroupBy(c => c.TableName, StringComparer.OrdinalIgnoreCase))
            {
                var columnCodeMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var column in tableGroup)
                {
                    // Maps each physical column name to its grid code. If two grid columns share a
                    // physical name, the later one wins.
                    columnCodeMap[column.PhysicalColumn] = column.Code;
                }

                // Only editable columns are passed for writing, while the code map covers every
                // physical column of the table.
                var editableColumns = tableGroup.Where(c => c.Editable).Select(c => c.PhysicalColumn).ToList();
                // The per-table counts are summed into the total that is returned.
                totalSaved += SaveGridEditsDynamicEf(tableGroup.Key, editableColumns, table, userId, columnCodeMap);
            }

            return totalSaved;
        }

        /// <summary>
        /// 값을 대상 타입에 맞춰 변환한다.
        /// </summary>
        private static object? Coerce(object? value, Type targetType, string columnName)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            var nonNullableTargetType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (nonNullableTargetType.IsInstanceOfType(value))
            {
                return value;
            }

            try
            {
                if (nonNullableTargetType.IsEnum)
                {
                    return Enum.ToObject(nonNullableTargetType,
                        Convert.ChangeType(value, Enum.GetUnderlyingType(nonNullableTargetType)));
                }

                if (nonNullableTargetType == typeof(Guid))
                {
                    // Guid.Parse throws FormatException on bad text, which the catch below wraps.
                    return value is Guid guid ? guid : Guid.Parse(value.ToString());
                }

                return Convert.ChangeType(value, nonNullableTargetType);
            }
            catch (Exception e) when (e is InvalidCastException or FormatException or OverflowException
                                          or ArgumentException)
            {
                throw new InvalidOperationException(
                    $"컬럼 '{columnName}' 의 값 '{value}' 을(를) {nonNullableTargetType.Name} 형식으로 변환할 수 없습니다.",
                    e);
            }
        }

        /// <summary>
        /// Async form of LoadDataNativeQuery with a 600-second command timeout. Grids run one after
        /// another, each with its own context.
        /// </summary>
        public virtual async Task LoadDataNativeQueryAsync(GanttModel model, SystemConfiguration systemConfig)
        {
            var gridSettings = systemConfig.CustomUIGrid.GridSettings;
            model.NativeQueryResult.Clear();
            foreach (string key in gridSettings.Keys)
            {
                var sw = System.Diagnostics.Stopwatch.StartNew();
                var grid = gridSettings[key];
                ExtractParameters(model, grid.Sql);
                var commandCommandText = GetSqlParameterText(grid.Sql, model.QueryParams);
                // Declared inside the loop, so the context, and with it the connection it opened,
                // is disposed at the end of each grid's iteration.
                await using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);

                // ✅ ExpandoObject를 사용하여 동적 컬럼 처리
                var result = new List<object>();
                var connection = context.Database.GetDbConnection();
                await connection.OpenAsync();

                var command = connection.CreateCommand();
                command.CommandType = CommandType.Text;
                command.CommandText = commandCommandText;
                command.CommandTimeout = 600;
                CreateParameter(model, command);

                await using var reader = await command.ExecuteReaderAsync();

                // ✅ 컬럼 이름을 미리 배열에 저장 (성능 최적화)
                string[] columnNames = new string[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    columnNames[i] = reader.GetName(i);
                }

                while (await reader.ReadAsync())
                {
                    IDictionary<string, object> row =
                        new System.Dynamic.ExpandoObject(); // returns a dictionary where keys are column names, and values are the retrieved data for each column.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var value = reader.GetValue(i);
                        row[columnNames[i]] = value == DBNull.Value ? null : value; // 배열에서 직접 참조
                    }

                    result.Add(row);
                }

                // Results are added in grid order, so a failing grid leaves the earlier grids'
                // lists in place.
                model.NativeQueryResult.Add(result);

                sw.Stop();
                _log.Debug("[로드 속도] LoadDataNativeQueryAsync [{0}]: {1:F3}초", grid.Name, sw.Elapsed.TotalSeconds);
            }
        }

        private static string GetSqlParameterText(string query, Dictionary<string, string> queryParams)
        {
            return SqlQueryUtil.TransformWhereClause(query, queryParams);
        }

        private static void CreateParameter(GanttModel model, DbCommand command)
        {
            foreach (var (paramKey, paramValue) in model.QueryParams)
            {
                var key = $"@{paramKey}";
                if (!command.Parameters.Contains(key))
                {
                    var dbParameter = command.CreateParameter();
                    dbParameter.ParameterName = key;
                    dbParameter.Value = paramValue;
                    command.Parameters.Add(dbParameter);
                }
            }
        }

        /// <summary>
        /// Clears and rebuilds QueryParams from every name = 'literal' or name = "literal" pair in
        /// the SQL. Repeated names are numbered from 2. For example, "scenario_name = 'A' and site
        /// = 'X' and site = 'Y'" gives scenario_name = the active scenario name, site = "X" and
        /// site2 = "Y".
        /// </summary>
        private void ExtractParameters(GanttModel model, string query)
        {
            var queryParams = model.QueryParams;
            queryParams.Clear();

            var matches = System.Text.RegularExpressions.Regex.Matches(query, @"\b(\w+)\s*=\s*(?:'([^']*)'|""([^""]*)"")");
            var keyCounts = new Dictionary<string, int>();

            foreach (System.Text.RegularExpressions.Match match in matches)
            {
                var key = match.Groups[1].Value;
                var value = GetQueryParamValue(model, match);

                if (!keyCounts.TryAdd(key, 1))
                {
                    keyCounts[key]++;
                    var newKey = $"{key}{keyCounts[key]}";
                    queryParams[newKey] = value;
                }
                else
                {
                    queryParams[key] = value;
                }
            }
        }

        public virtual string GetQueryParamValue(GanttModel model, System.Text.RegularExpressions.Match match)
        {
            // Lower-cases the name and strips trailing digits, so "SCENARIO_NAME" and
            // "scenario_name2" both resolve to the active scenario's name. Group 2 holds a
            // single-quoted literal and group 3 a double-quoted one.
            var paramName = System.Text.RegularExpressions.Regex.Replace(match.Groups[1].Value.ToLower(), @"\d+$", "");
            var literal = match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value;
            return paramName switch
            {
                "scenario_name" => model.ActiveScenario.Name,
                "scenario_version" => model.ActiveScenario.Version,
                _ => literal
            };
        }

        /// <summary>
        /// Returns the plan guides matching both scenario name and version. On failure the rendered
        /// SQL is passed to ReportLoadLog so a table name can be taken from it; if rendering itself
        /// failed, the text is still empty.
        /// </summary>
        public List<PlanGuide> LoadPlanGuides(string scenarioName, string scenarioVersion)
        {
            using TransactionScope scope = GetTransactionScope();
            string ssql = string.Empty;
            using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
            try
            {
                var result = context.spp_plan_guide.Where(pg =>
                        pg.SCENARIO_NAME == scenarioName &&
                        pg.SCENARIO_VERSION == scenarioVersion)
                    .Select(pg => new PlanGuide(pg));
                ssql = result.ToQueryString();
                return result.ToList();
            }
            catch (Exception e)
            {
                ReportLoadLog(e, ssql);
            }

            return [];
        }

        /// <summary>
        /// Async form of LoadPlanGuides: the same filter and error handling run on a pool thread
        /// via Task.Run.
        /// </summary>
        public async Task<List<PlanGuide>> LoadPlanGuidesAsync(string scenarioName, string scenarioVersion)
        {
            return await Task.Run<List<PlanGuide>>(async () =>
            {
                using TransactionScope scope = GetTransactionScope();
                string ssql = string.Empty;
                using var context = (SyncPlanContext)Convert.ChangeType(CreateInstance(), DbType);
                try
                {
                    var result = context.spp_plan_guide.Where(pg =>
                            pg.SCENARIO_NAME == scenarioName &&
                            pg.SCENARIO_VERSION == scenarioVersion)
                        .Select(pg => new PlanGuide(pg));
                    ssql = result.ToQueryString();
                    return await result.ToListAsync();
                }
                catch (Exception e)
                {
                    ReportLoadLog(e, ssql);
                }

                return new List<PlanGuide>();
            });
        }
    }
}
