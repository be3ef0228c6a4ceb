/*
 * Saves DataTable grid edits to one database table and reads the schema catalog that those saves
 * are checked against. SaveGridEditsDynamicEf calls GetCatalogColumns, which calls
 * ReadPrimaryKeyColumns on the same open connection. It then whitelists the editable columns and
 * writes every changed row as a parameterized INSERT, UPDATE or DELETE inside one transaction on
 * the context's connection. DbName selects the catalog queries, the parameter prefix and the
 * identifier quoting for MySQL, SQL Server and Oracle. OracleSchema switches Oracle between the
 * USER_* views and owner-filtered ALL_* views. Every query adds its values through AddSqlParam, so
 * nulls reach the database as DBNull.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using NLog;
using SmartGanttConfiguration.info;
using SyncPlanLite.model.codefirst;

namespace SyncPlanLite.model
{
    public partial class DatabaseProxy : IPersistenceProxy
    {
        /// <summary>
        /// Newtonsoft.Json also skips fields marked NonSerialized, so the logger stays out of JSON
        /// output. The JsonProperty fields below are written even though they are protected.
        /// </summary>
        [NonSerialized]
        protected Logger _log = LogManager.GetCurrentClassLogger();

        [JsonProperty]
        protected string ConnectionStrings = string.Empty;
        /// <summary>
        /// When empty, Oracle catalog queries use the USER_* views and table references stay
        /// unqualified. Otherwise the value is upper-cased, both for the OWNER filter and for the
        /// quoted schema prefix in TableRef.
        /// </summary>
        [JsonProperty]
        protected string OracleSchema = string.Empty;

        /// <summary>
        /// This runtime type is handed to Convert.ChangeType for each CreateInstance result. Every
        /// caller then casts the result to SyncPlanContext, so the type must be SyncPlanContext or
        /// derive from it.
        /// </summary>
        public Type DbType { get; set; } = typeof(SyncPlanContext);
        public string LoadSpecifics { get; set; } = string.Empty;

        /// <summary>DataTable 변경분(추가·수정·삭제)을 DB 카탈로그로 검증한 뒤 하나의 트랜잭션으로 저장한다.
        /// 편집 컬럼은 카탈로그에 있는 것만 허용하고 PK·읽기전용 컬럼은 제외한다.
        /// 감사 컬럼(CREATOR/CREATED_AT/UPDATER/UPDATED_AT)은 서버가 채운다.</summary>
        public virtual int SaveGridEditsDynamicEf(
            string tableName,
            IEnumerable<string> editColumns,
            DataTable table,
            string userId = null,
            IReadOnlyDictionary<string, string> physicalToData = null)
        {
            if (table == null) return 0;

            // GetChanges returns a copy holding only the Added, Modified and Deleted rows, or null
            // when there are none. Both null and an empty copy return 0 before any database work.
            using var dataChanges = table.GetChanges();
            if (dataChanges == null || dataChanges.Rows.Count == 0) return 0;

            // ── 카탈로그 정보 획득 ──
            var catalog = GetCatalogColumns(tableName);
            // An empty catalog means the table was not found. The list is also empty when the name
            // is blank, because GetCatalogColumns returns an empty list for it. With no catalog,
            // nothing can be validated.
            if (catalog.Count == 0)
                throw new InvalidOperationException($"테이블 '{tableName}' 의 컬럼 정보를 DB 카탈로그에서 찾을 수 없습니다.");

            // Case-insensitive lookup from physical column name to catalog info. It is used for
            // whitelist checks, for finding the audit columns and for type conversion in
            // ReadValue.
            var byName = new Dictionary<string, CatalogColumnInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var c in catalog) byName[c.Name] = c;

            // PK 컬럼 (물리 이름)
            var pkColumns = catalog.Where(c => c.IsPrimaryKey).Select(c => c.Name).ToList();
            // Every UPDATE and DELETE locates its row by primary key columns, so a table without a
            // primary key is rejected before any row is written.
            if (pkColumns.Count == 0)
                throw new InvalidOperationException($"테이블 '{tableName}' 에 기본키가 없어 저장할 수 없습니다.");

            var dataColumns = dataChanges.Columns;

            // 화이트리스트: 전달된 컬럼(카탈로그로 검증)만 편집 허용. PK/읽기전용 제외.
            var editable = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Requested columns are de-duplicated case-insensitively. An unknown name aborts the
            // whole save. The whitelist stores the catalog's spelling, so later comparisons
            // against catalog names match exactly. A null editColumns throws from Distinct.
            foreach (var ec in editColumns.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (!byName.TryGetValue(ec, out var cInfo))
                    throw new InvalidOperationException(
                        $"컬럼 '{ec}' 은(는) 테이블 '{tableName}' 에 존재하지 않습니다(카탈로그 검증 실패).");
                // PK values only locate rows (they are also written on INSERT). Identity, computed
                // and virtual columns are filled by the database, so these names are accepted but
                // never become edits.
                if (cInfo.IsPrimaryKey || cInfo.IsReadOnly)
                    continue; // 편집 불가하지만 매칭은 허용
                editable.Add(cInfo.Name);
            }

            // 감사/버전 컬럼은 서버가 우리 사용자 기준으로 설정 (클라이언트 값 무시)
            string updaterCol = byName.TryGetValue("UPDATER", out var updaterCat) ? updaterCat.Name : null;
            string updatedAtCol = byName.TryGetValue("UPDATED_AT", out var updatedAtCat) ? updatedAtCat.Name : null;
            string creatorCol = byName.TryGetValue("CREATOR", out var creatorCat) ? creatorCat.Name : null;
            string createdAtCol = byName.TryGetValue("CREATED_AT", out var createdAtCat) ? createdAtCat.Name : null;

            // Holds the audit columns that exist. It keeps client edits away from them in UPDATE
            // and keeps them out of the INSERT audit text.
            var auditCols = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var s in new[] { updaterCol, updatedAtCol, creatorCol, createdAtCol })
                if (s != null) auditCols.Add(s);

            // 낙관적 동시성 — UPDATED_AT이 있으면 WHERE에 포함
            string concurrencyToken = updatedAtCol != null && HasColumn(updatedAtCol) ? updatedAtCol : null;
            // Change descriptions collected by the local functions, logged only after a successful
            // commit.
            var audit = new List<string>();

            // The context supplies the connection, which is opened explicitly so that one
            // transaction spans every statement. The using declarations dispose the transaction
            // and the context when the method returns.
            using var context = (SyncPlanContext)Convert.ChangeType(this.CreateInstance(), DbType);
            var connection = context.Database.GetDbConnection();
            connection.Open();
            using var tx = connection.BeginTransaction();
            int affected = 0;
            try
            {
                // The default branch handles Modified rows, since GetChanges yields no others
                // besides Added and Deleted. Any exception, including a concurrency conflict from
                // UpdateRow, rolls back every row already written in this call and is rethrown
                // unchanged.
                foreach (DataRow dr in dataChanges.Rows)
                {
                    switch (dr.RowState)
                    {
                        case DataRowState.Added:
                            affected += InsertRow(dr);
                            break;
                        case DataRowState.Deleted:
                            affected += DeleteRow(dr);
                            break;
                        default:
                            affected += UpdateRow(dr);
                            break;
                    }
                }
                tx.Commit();
            }
            catch
            {
                tx.Rollback();
                throw;
            }
            // Because logging happens only after commit, a rolled-back save leaves no audit
            // entries.
            if (audit.Count > 0)
                _log.Info("[동적EF 편집 저장] table={0} affected={1}{2}{3}",
                    tableName, affected, Environment.NewLine, string.Join(Environment.NewLine, audit));
            return affected;

            // ── 로컬 함수들 ──

            int InsertRow(DataRow dr)
            {
                using var cmd = NewCommand();
                var names = new List<string>();
                var values = new List<string>();
                // CREATED_AT and UPDATED_AT share one timestamp, so both hold the same value for a
                // new row.
                var now = DateTime.Now;
                // The loop walks the catalog rather than the DataTable, so only real, writable
                // columns are inserted. Audit columns get server values, PK and whitelisted
                // columns come from the row's current values, and all other columns are left to
                // the database. A null value drops the column entirely; for example, with userId
                // null the CREATOR and UPDATER columns are not listed.
                foreach (var col in catalog)
                {
                    if (col.IsReadOnly) continue;
                    object val;
                    if (col.Name == creatorCol || col.Name == updaterCol)
                        val = userId;
                    else if (col.Name == createdAtCol || col.Name == updatedAtCol)
                        val = now;
                    else if (col.IsPrimaryKey || editable.Contains(col.Name))
                        val = ReadValue(dr, col.Name, DataRowVersion.Current);
                    else
                        continue;
                    if (val == null) continue;

                    // Parameters are numbered by their position among the listed columns. On SQL
                    // Server, a row with ID and NAME in table T becomes INSERT INTO [T] ([ID],
                    // [NAME]) VALUES (@p0, @p1).
                    var p = "p" + names.Count;
                    names.Add(Quote(col.Name));
                    values.Add(ParamRef(p));
                    AddSqlParam(cmd, p, val);
                    if (!auditCols.Contains(col.Name))
                        audit.Add($"INSERT {col.Name} → '{val}'");
                }
                // When no column is left to write, nothing is executed and the row counts as zero
                // affected.
                if (names.Count == 0) return 0;

                cmd.CommandText = $"INSERT INTO {TableRef()} ({string.Join(", ", names)}) VALUES ({string.Join(", ", values)})";
                return cmd.ExecuteNonQuery();
            }

            int UpdateRow(DataRow dr)
            {
                using var cmd = NewCommand();
                var sets = new List<string>();
                // Only whitelisted columns whose current value differs from the original are set.
                // Columns missing from the DataTable are skipped before indexing, which would
                // otherwise throw. Equals compares the boxed values, so DBNull against DBNull
                // counts as unchanged.
                foreach (var col in editable)
                {
                    if (auditCols.Contains(col) || !HasColumn(col)) continue;
                    var dataName = DataColumnOf(col);
                    var original = dr[dataName, DataRowVersion.Original];
                    if (Equals(dr[dataName], original)) continue;

                    var val = ReadValue(dr, col, DataRowVersion.Current);
                    var p = "p" + sets.Count;
                    sets.Add($"{Quote(col)} = {ParamRef(p)}");
                    AddSqlParam(cmd, p, val);
                    audit.Add($"UPDATE {col}: '{original}' → '{val}'");
                }
                // If every edit reverts to its original value, no statement is produced, so
                // UPDATER and UPDATED_AT are left untouched too.
                if (sets.Count == 0) return 0;

                // The audit stamps use the fixed names pu and pt. These cannot clash with the
                // p-numbered SET parameters or with the k-prefixed key parameters that KeyWhere
                // adds to the same command.
                if (updaterCol != null && userId != null)
                {
                    sets.Add($"{Quote(updaterCol)} = {ParamRef("pu")}");
                    AddSqlParam(cmd, "pu", userId);
                }
                if (updatedAtCol != null)
                {
                    sets.Add($"{Quote(updatedAtCol)} = {ParamRef("pt")}");
                    AddSqlParam(cmd, "pt", DateTime.Now);
                }

                cmd.CommandText = $"UPDATE {TableRef()} SET {string.Join(", ", sets)} WHERE {KeyWhere(cmd, dr)}";
                var updated = cmd.ExecuteNonQuery();
                // With a concurrency token, zero rows means UPDATED_AT no longer equals the value
                // the grid loaded, or the row is gone. Throwing makes SaveGridEditsDynamicEf roll
                // back the whole save. Without a token, zero is simply returned.
                if (updated == 0 && concurrencyToken != null)
                    throw new DbUpdateConcurrencyException(
                        $"테이블 '{tableName}': 다른 사용자가 행을 변경하여 저장할 수 없습니다.");
                return updated;
            }

            int DeleteRow(DataRow dr)
            {
                using var cmd = NewCommand();
                // Deleted rows expose only their Original version, so both the key and the audit
                // text read that version.
                cmd.CommandText = $"DELETE FROM {TableRef()} WHERE {KeyWhere(cmd, dr)}";
                audit.Add($"DELETE {tableName} " +
                    string.Join(", ", pkColumns.Select(pk => $"{pk}='{ReadValue(dr, pk, DataRowVersion.Original)}'")));
                return cmd.ExecuteNonQuery();
            }

            // Builds the row locator from original key values, so an edited key still finds the
            // stored row. On SQL Server, with key ID and token UPDATED_AT, it returns [ID] = @k0
            // AND [UPDATED_AT] = @kt and adds those parameters to cmd.
            string KeyWhere(DbCommand cmd, DataRow dr)
            {
                var parts = new List<string>();
                foreach (var pk in pkColumns)
                {
                    // A missing or null key value cannot locate a row, so the save is aborted
                    // rather than running a statement without that key.
                    var key = ReadValue(dr, pk, DataRowVersion.Original)
                        ?? throw new InvalidOperationException(
                            $"테이블 '{tableName}': PK '{pk}' 값을 DataTable 에서 찾을 수 없습니다.");
                    var p = "k" + parts.Count;
                    parts.Add($"{Quote(pk)} = {ParamRef(p)}");
                    AddSqlParam(cmd, p, key);
                }
                if (concurrencyToken != null)
                {
                    var token = ReadValue(dr, concurrencyToken, DataRowVersion.Original);
                    // SQL equality never matches NULL, so a null original token is tested with IS
                    // NULL instead of a parameter.
                    if (token == null)
                    {
                        parts.Add($"{Quote(concurrencyToken)} IS NULL");
                    }
                    else
                    {
                        parts.Add($"{Quote(concurrencyToken)} = {ParamRef("kt")}");
                        AddSqlParam(cmd, "kt", token);
                    }
                }
                return string.Join(" AND ", parts);
            }

            // Returns null when the DataTable lacks the mapped column or holds null or DBNull;
            // otherwise it converts the value to the catalog's CLR type. For an int column, "42"
            // becomes 42, while a blank "  " becomes null instead of failing conversion. Values
            // already of the right type, and columns with no catalog type, pass through unchanged.
            object ReadValue(DataRow dr, string physicalName, DataRowVersion version)
            {
                var dataName = DataColumnOf(physicalName);
                if (!dataColumns.Contains(dataName)) return null;
                var raw = dr[dataName, version];
                if (raw == null || raw is DBNull) return null;
                if (!byName.TryGetValue(physicalName, out var inf) || inf.ClrType == null || raw.GetType() == inf.ClrType)
                    return raw;
                if (raw is string text && inf.ClrType != typeof(string) && string.IsNullOrWhiteSpace(text))
                    return null;
                // Guid does not implement IConvertible, so Convert.ChangeType cannot produce one
                // from text; Guid columns parse the string directly instead.
                if (inf.ClrType == typeof(Guid))
                    return raw is Guid ? raw : Guid.Parse(raw.ToString());
                // Invariant culture makes decimal points and date formats independent of the
                // machine's locale. An unconvertible value throws, which rolls back the save.
                return Convert.ChangeType(raw, inf.ClrType, CultureInfo.InvariantCulture);
            }

            DbCommand NewCommand()
            {
                var cmd = connection.CreateCommand();
                // Attaching tx puts every statement into the single commit or rollback.
                cmd.Transaction = tx;
                return cmd;
            }

            // Maps a physical column name to the DataTable column name through physicalToData. It
            // falls back to the same name when there is no map or no entry.
            string DataColumnOf(string physicalName)
                => physicalToData != null && physicalToData.TryGetValue(physicalName, out var mapped) ? mapped : physicalName;

            bool HasColumn(string physicalName)
                => dataColumns.Contains(DataColumnOf(physicalName));

            // Oracle binds use :name and the other databases use @name, matching the names
            // AddSqlParam gives the parameters.
            string ParamRef(string name)
                => (DbName == DbName.oracle ? ":" : "@") + name;

            // Quotes an identifier by doubling its closing delimiter. For MySQL, a`b becomes
            // `a``b`; for SQL Server, a]b becomes [a]]b]. The default, including Oracle, uses
            // double quotes, so names are used exactly as the catalog returns them.
            string Quote(string name) => DbName switch
            {
                DbName.mysql => "`" + name.Replace("`", "``") + "`",
                DbName.mssql => "[" + name.Replace("]", "]]") + "]",
                _ => "\"" + name.Replace("\"", "\"\"") + "\"",
            };

            // Only Oracle with a schema qualifies the table. The schema is upper-cased to match
            // the OWNER values used in the catalog queries.
            string TableRef()
                => DbName == DbName.oracle && !string.IsNullOrEmpty(OracleSchema)
                    ? Quote(OracleSchema.ToUpperInvariant()) + "." + Quote(tableName)
                    : Quote(tableName);
        }

        // ═══════════════════════════════════════════════════════════════
        //  DB 스키마 메타데이터 조회 — INFORMATION_SCHEMA(MSSQL/MySQL) 또는 USER_TAB_COLS/ALL_TAB_COLS(Oracle).
        // ═══════════════════════════════════════════════════════════════

        /// <summary>DB 기본 테이블 목록 — INFORMATION_SCHEMA(MSSQL/MySQL) 또는 USER_TABLES/ALL_TABLES(Oracle) 기반.
        /// 기본 테이블 이름만 반환한다.</summary>
        public virtual List<CatalogTableInfo> GetCatalogTableNames()
        {
            var list = new List<CatalogTableInfo>();
            using var context = (SyncPlanContext)Convert.ChangeType(this.CreateInstance(), this.DbType);
            var connection = context.Database.GetDbConnection();
            connection.Open();
            using var cmd = connection.CreateCommand();
            // Each database restricts the list to base tables. MySQL uses the current DATABASE(),
            // the SQL Server query has no schema filter, and Oracle uses USER_TABLES or an
            // owner-filtered ALL_TABLES. An unsupported database throws before anything is
            // executed.
            switch (DbName)
            {
                case DbName.mysql:
                    cmd.CommandText =
                        "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES " +
                        "WHERE TABLE_SCHEMA = DATABASE() AND TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME";
                    break;
                case DbName.mssql:
                    cmd.CommandText =
                        "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES " +
                        "WHERE TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME";
                    break;
                case DbName.oracle:
                    cmd.CommandText = string.IsNullOrEmpty(OracleSchema)
                        ? "SELECT TABLE_NAME FROM USER_TABLES ORDER BY TABLE_NAME"
                        : "SELECT TABLE_NAME FROM ALL_TABLES WHERE OWNER = :owner ORDER BY TABLE_NAME";
                    break;
                default:
                    throw new NotSupportedException($"지원하지 않는 DB: {DbName}");
            }
            // The owner parameter is added only when the Oracle query contains :owner.
            if (DbName == DbName.oracle && !string.IsNullOrEmpty(OracleSchema))
                AddSqlParam(cmd, "owner", OracleSchema.ToUpperInvariant());
            using var reader = cmd.ExecuteReader();
            // Only names are returned, already sorted by the query.
            while (reader.Read())
                list.Add(new CatalogTableInfo { Name = reader.GetString(0) });
            return list;
        }

        /// <summary>CM_SCENARIO_VERSION 테이블을 직접 조회하여 "가장 최신에 만든 시나리오+버전"을 반환한다.
        /// 판단 기준: CREATED_AT DESC → 1건.
        /// 결과가 없으면 null.</summary>
        public virtual (string ScenarioName, string ScenarioVersion)? GetLatestScenarioNameVersion()
        {
            using var context = (SyncPlanContext)Convert.ChangeType(this.CreateInstance(), this.DbType);
            // Sorts newest first on CREATED_AT, selects only name and version, and takes at most
            // one row in the query. An empty table yields null.
            var latest = context.cm_scenario_version
                .OrderByDescending(v => v.CREATED_AT)
                .Select(v => new { v.SCENARIO_NAME, v.VERSION })
                .FirstOrDefault();
            return latest == null ? (ValueTuple<string, string>?)null : (latest.SCENARIO_NAME, latest.VERSION);
        }

        /// <summary>DB 스키마 메타데이터(컬럼 이름·타입·NULL 허용·PK 여부·읽기전용 여부)를 반환한다.
        /// DB별 카탈로그 SELECT로 직접 조회한다.</summary>
        public virtual List<CatalogColumnInfo> GetCatalogColumns(string tableName)
        {
            var list = new List<CatalogColumnInfo>();
            // A blank name returns an empty list without opening a connection;
            // SaveGridEditsDynamicEf reports that as a missing table.
            if (string.IsNullOrWhiteSpace(tableName)) return list;

            using var context = (SyncPlanContext)Convert.ChangeType(this.CreateInstance(), this.DbType);
            var connection = context.Database.GetDbConnection();
            connection.Open();

            // Primary keys are read first on the same connection, before this command's reader
            // opens. Column names are then matched against them case-insensitively.
            var pkColumns = ReadPrimaryKeyColumns(connection, tableName);

            using var cmd = connection.CreateCommand();
            switch (DbName)
            {
                case DbName.mysql:
                    cmd.CommandText =
                        "SELECT COLUMN_NAME, DATA_TYPE, IS_NULLABLE, EXTRA " +
                        "FROM INFORMATION_SCHEMA.COLUMNS " +
                        "WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @t " +
                        "ORDER BY ORDINAL_POSITION";
                    AddSqlParam(cmd, "t", tableName);
                    break;
                case DbName.mssql:
                    cmd.CommandText =
                        "SELECT c.COLUMN_NAME, c.DATA_TYPE, c.IS_NULLABLE, " +
                        "  COLUMNPROPERTY(OBJECT_ID(QUOTENAME(c.TABLE_SCHEMA) + '.' + QUOTENAME(c.TABLE_NAME)), c.COLUMN_NAME, 'IsIdentity') AS IsIdentity, " +
                        "  COLUMNPROPERTY(OBJECT_ID(QUOTENAME(c.TABLE_SCHEMA) + '.' + QUOTENAME(c.TABLE_NAME)), c.COLUMN_NAME, 'IsComputed') AS IsComputed " +
                        "FROM INFORMATION_SCHEMA.COLUMNS c " +
                        "WHERE c.TABLE_NAME = @t " +
                        "ORDER BY c.ORDINAL_POSITION";
                    AddSqlParam(cmd, "t", tableName);
                    break;
                case DbName.oracle:
                    cmd.CommandText = string.IsNullOrEmpty(OracleSchema)
                        ? "SELECT COLUMN_NAME, DATA_TYPE, NULLABLE, VIRTUAL_COLUMN FROM USER_TAB_COLS WHERE TABLE_NAME = :t AND HIDDEN_COLUMN = 'NO' ORDER BY COLUMN_ID"
                        : "SELECT COLUMN_NAME, DATA_TYPE, NULLABLE, VIRTUAL_COLUMN FROM ALL_TAB_COLS WHERE TABLE_NAME = :t AND OWNER = :owner AND HIDDEN_COLUMN = 'NO' ORDER BY COLUMN_ID";
                    AddSqlParam(cmd, "t", tableName);
                    if (!string.IsNullOrEmpty(OracleSchema))
                        AddSqlParam(cmd, "owner", OracleSchema.ToUpperInvariant());
                    break;
                default:
                    throw new NotSupportedException($"지원하지 않는 DB: {DbName}");
            }

            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                string colName = reader.GetString(0);
                string dataType = reader.GetString(1);
                string nullableRaw = CatalogToStr(reader.GetValue(2));
                // INFORMATION_SCHEMA reports YES/NO and Oracle reports Y/N, so both spellings
                // count as nullable.
                bool nullable = nullableRaw.Equals("YES", StringComparison.OrdinalIgnoreCase)
                             || nullableRaw.Equals("Y", StringComparison.OrdinalIgnoreCase);

                // Read-only means the database fills the column. That covers MySQL auto_increment
                // in EXTRA, SQL Server identity or computed columns (COLUMNPROPERTY returning 1),
                // and Oracle virtual columns. INSERT skips them and the whitelist ignores them.
                bool isReadOnly = DbName switch
                {
                    DbName.mysql => CatalogToStr(reader.GetValue(3)).IndexOf("auto_increment", StringComparison.OrdinalIgnoreCase) >= 0,
                    DbName.mssql => CatalogToInt(reader.GetValue(3)) == 1 || CatalogToInt(reader.GetValue(4)) == 1,
                    DbName.oracle => CatalogToStr(reader.GetValue(3)).Equals("YES", StringComparison.OrdinalIgnoreCase),
                    _ => false,
                };

                list.Add(new CatalogColumnInfo
                {
                    Name = colName,
                    ClrType = MapCatalogClrType(dataType),
                    IsNullable = nullable,
                    IsPrimaryKey = pkColumns.Contains(colName, StringComparer.OrdinalIgnoreCase),
                    IsReadOnly = isReadOnly,
                });
            }
            return list;
        }

        /// <summary>
        /// Returns the primary key column names in key order; an empty list means the table has no
        /// primary key.
        /// </summary>
        private List<string> ReadPrimaryKeyColumns(DbConnection connection, string tableName)
        {
            var list = new List<string>();
            using var cmd = connection.CreateCommand();
            switch (DbName)
            {
                case DbName.mysql:
                    cmd.CommandText =
                        "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE " +
                        "WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @t AND CONSTRAINT_NAME = 'PRIMARY' " +
                        "ORDER BY ORDINAL_POSITION";
                    AddSqlParam(cmd, "t", tableName);
                    break;
                case DbName.mssql:
                    cmd.CommandText =
                        "SELECT kcu.COLUMN_NAME " +
                        "FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc " +
                        "JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE kcu ON tc.CONSTRAINT_NAME = kcu.CONSTRAINT_NAME " +
                        "WHERE tc.CONSTRAINT_TYPE = 'PRIMARY KEY' AND tc.TABLE_NAME = @t " +
                        "ORDER BY kcu.ORDINAL_POSITION";
                    AddSqlParam(cmd, "t", tableName);
                    break;
                case DbName.oracle:
                    cmd.CommandText = string.IsNullOrEmpty(OracleSchema)
                        ? "SELECT cc.COLUMN_NAME FROM USER_CONSTRAINTS c JOIN USER_CONS_COLUMNS cc ON c.CONSTRAINT_NAME = cc.CONSTRAINT_NAME WHERE c.CONSTRAINT_TYPE = 'P' AND c.TABLE_NAME = :t ORDER BY cc.POSITION"
                        : "SELECT cc.COLUMN_NAME FROM ALL_CONSTRAINTS c JOIN ALL_CONS_COLUMNS cc ON c.OWNER = cc.OWNER AND c.CONSTRAINT_NAME = cc.CONSTRAINT_NAME WHERE c.CONSTRAINT_TYPE = 'P' AND c.TABLE_NAME = :t AND c.OWNER = :owner ORDER BY cc.POSITION";
                    AddSqlParam(cmd, "t", tableName);
                    if (!string.IsNullOrEmpty(OracleSchema))
                        AddSqlParam(cmd, "owner", OracleSchema.ToUpperInvariant());
                    break;
                default:
                    throw new NotSupportedException($"지원하지 않는 DB: {DbName}");
            }
            using var reader = cmd.ExecuteReader();
            while (reader.Read()) list.Add(reader.GetString(0));
            return list;
        }

        private void AddSqlParam(DbCommand cmd, string name, object value)
        {
            var p = cmd.CreateParameter();
            p.ParameterName = DbName == DbName.oracle ? ":" + name : "@" + name;
            // A C# null becomes DBNull.Value, which is how ADO.NET parameters carry SQL NULL.
            p.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(p);
        }

        /// <summary>DB 카탈로그 타입명 → CLR 타입. INFORMATION_SCHEMA(MSSQL·MySQL)·USER_TAB_COLS(Oracle) 타입명을 공통 매핑한다.</summary>
        public static Type MapCatalogClrType(string dataType)
        {
            // The type name is trimmed and lower-cased so casing and padding do not matter. Any
            // name starting with timestamp, such as Oracle's timestamp(6), maps to DateTime before
            // the exact-match switch.
            var dt = (dataType ?? string.Empty).Trim().ToLowerInvariant();
            if (dt.StartsWith("timestamp", StringComparison.Ordinal))
                return typeof(DateTime);
            switch (dt)
            {
                case "int": case "integer": case "tinyint": case "smallint": case "mediumint":
                    return typeof(int);
                case "bigint":
                    return typeof(long);
                case "bit": case "boolean": case "bool":
                    return typeof(bool);
                // Oracle number maps to decimal whatever its scale, so ReadValue also converts
                // integer NUMBER columns to decimal.
                case "dec": case "decimal": case "numeric": case "number":
                case "money": case "smallmoney":
                    return typeof(decimal);
                case "double": case "real": case "float":
                case "binary_double": case "binary_float": case "double precision":
                    return typeof(double);
                case "datetime": case "datetime2": case "timestamp": case "date": case "smalldatetime":
                    return typeof(DateTime);
                case "uniqueidentifier":
                    return typeof(Guid);
                // Unrecognised names such as varchar or nvarchar2 fall back to string.
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Catalog NULLs read as 0 or an empty string, so a missing flag counts as false in the
        /// read-only and nullable checks.
        /// </summary>
        private static int CatalogToInt(object v) => v == null || v is DBNull ? 0 : Convert.ToInt32(v);
        private static string CatalogToStr(object v) => v == null || v is DBNull ? string.Empty : (v.ToString() ?? string.Empty);
    }
}
