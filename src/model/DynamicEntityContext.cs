/*
 * Builds an EF Core model at runtime for a single table whose columns come from catalog metadata,
 * and maps each row as a Dictionary<string, object> shared-type entity with indexer properties.
 * OnConfiguring picks the Oracle, SQL Server or MySQL provider, preferring a supplied DbConnection
 * over the connection string. It also swaps in DynamicModelCacheKeyFactory so that each table and
 * column set gets its own cached model. OnModelCreating maps the columns, key, identity and
 * concurrency token. SaveModifiedRow, InsertRow and DeleteRow each attach or add one dictionary
 * and return the row count from SaveChanges.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using SyncPlanLite.model.codefirst;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace SyncPlanLite.model
{
    /// <summary>
    /// 카탈로그 정보로 만든 컬럼 목록으로 동적 EF DbContext 를 구성한다.
    /// Table/View 선택 → (여기서 Model 형성) → Dictionary(동적 Entity) → CRUD 화면 순.
    /// ChangeTracker 가 Modified 행만 INSERT/UPDATE/DELETE 한다(UI 코드는 엔진 구분 없음).
    /// </summary>
    public sealed class DynamicEntityContext : DbContext
    {
        private readonly DbName _dbName;
        private readonly string _connectionString;
        private readonly string _oracleSchema;
        private readonly IReadOnlyList<CatalogColumnInfo> _mappedColumns;
        /// <summary>
        /// Name of the column used as the optimistic concurrency token, matched case-insensitively
        /// against column names; null means no token is configured.
        /// </summary>
        private readonly string _concurrencyToken;
        /// <summary>
        /// When non-null, OnConfiguring uses this connection and ignores _connectionString.
        /// </summary>
        private readonly DbConnection _externalConnection;

        /// <summary>
        /// Also serves as the shared-type entity name and as the name passed to
        /// Set&lt;Dictionary&lt;string, object&gt;&gt;, so all three CRUD methods resolve the same
        /// entity type.
        /// </summary>
        public string TableName { get; }

        /// <summary>
        /// 스키마, 테이블명, 컬럼 목록, 동시성 토큰으로 만든 모델 캐시 구분 문자열.
        /// </summary>
        public string ModelSignature =>
            $"{_oracleSchema}|{TableName}|{string.Join(",", _mappedColumns.Select(c => c.Name).OrderBy(n => n, System.StringComparer.OrdinalIgnoreCase))}|{_concurrencyToken}";

        /// <summary>
        /// Only stores its arguments. A table without a PK is not rejected here; it fails later,
        /// when EF first builds the model and OnModelCreating throws.
        /// </summary>
        public DynamicEntityContext(
            DbName dbName,
            string connectionString,
            string oracleSchema,
            string tableName,
            IReadOnlyList<CatalogColumnInfo> mappedColumns,
            string concurrencyToken = null,
            DbConnection externalConnection = null)
        {
            _dbName = dbName;
            _connectionString = connectionString;
            _oracleSchema = oracleSchema;
            TableName = tableName;
            _mappedColumns = mappedColumns;
            _concurrencyToken = concurrencyToken;
            _externalConnection = externalConnection;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The MySQL provider needs an explicit server version, so this fixed version is passed
            // rather than detected. Every DbName other than oracle and mssql falls through to
            // MySQL.
            ServerVersion serverVersion = new MySqlServerVersion(new System.Version(10, 4, 27));
            if (_externalConnection != null)
            {
                switch (_dbName)
                {
                    case DbName.oracle:
                        optionsBuilder.UseOracle(_externalConnection);
                        break;
                    case DbName.mssql:
                        optionsBuilder.UseSqlServer(_externalConnection);
                        break;
                    default:
                        optionsBuilder.UseMySql(_externalConnection, serverVersion);
                        break;
                }
            }
            else
            {
                switch (_dbName)
                {
                    case DbName.oracle:
                        optionsBuilder.UseOracle(_connectionString);
                        break;
                    case DbName.mssql:
                        optionsBuilder.UseSqlServer(_connectionString);
                        break;
                    default:
                        optionsBuilder.UseMySql(_connectionString, serverVersion);
                        break;
                }
            }

            // By default EF caches one model per context type, so a second table would reuse the
            // first table's mapping; the replacement factory adds ModelSignature to the cache key.
            optionsBuilder.ReplaceService<IModelCacheKeyFactory, DynamicModelCacheKeyFactory>();
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // A shared-type entity named after the table lets many tables share the CLR type
            // Dictionary<string, object> as separate entity types.
            var entity = modelBuilder.SharedTypeEntity<Dictionary<string, object>>(TableName);

            // A schema is applied only for Oracle with a non-empty schema, and it is upper-cased;
            // other engines and an empty schema use the connection's default schema.
            if (_dbName == DbName.oracle && !string.IsNullOrEmpty(_oracleSchema))
            {
                entity.ToTable(TableName, _oracleSchema.ToUpperInvariant());
            }
            else
            {
                entity.ToTable(TableName);
            }

            foreach (var col in _mappedColumns)
            {
                // Only nullable, non-key value types are widened. For example, a nullable int
                // column becomes int?, an int PK stays int, and a string stays string because it
                // is a reference type.
                System.Type clr = col.IsNullable && !col.IsPrimaryKey && col.ClrType.IsValueType
                    ? typeof(System.Nullable<>).MakeGenericType(col.ClrType)
                    : col.ClrType;

                // The indexer property reads and writes the dictionary entry whose key is
                // col.Name, so dictionary keys must match catalog column names.
                var propertyBuilder = entity.IndexerProperty(clr, col.Name).HasColumnName(col.Name);

                // Only read-only PK columns are marked ValueGeneratedOnAdd, so EF leaves them out
                // of the INSERT and reads the generated value back; read-only non-key columns get
                // no special mapping.
                if (col.IsReadOnly && col.IsPrimaryKey)
                {
                    propertyBuilder.ValueGeneratedOnAdd();
                }

                // Marking the token puts its original value in the WHERE clause of UPDATE and
                // DELETE; if no row matches, SaveChanges throws DbUpdateConcurrencyException.
                if (_concurrencyToken != null &&
                    string.Equals(col.Name, _concurrencyToken, System.StringComparison.OrdinalIgnoreCase))
                {
                    propertyBuilder.IsConcurrencyToken();
                }
            }

            // Every PK column becomes part of a composite key, in catalog order.
            var pkNames = _mappedColumns.Where(c => c.IsPrimaryKey).Select(c => c.Name).ToArray();
            if (pkNames.Length == 0)
            {
                throw new System.InvalidOperationException($"테이블 '{TableName}' 에 PK 가 없어 동적 EF 엔티티를 만들 수 없습니다.");
            }
            entity.HasKey(pkNames);
        }

        /// <summary>
        /// 1) PK + (수정 전) 원본으로 행을 Attach 해 Unchanged 스냅샷을 만든다.
        /// 2) Modified 값을 Property 에 쓰고 IsModified=true 로 지정 → SaveChanges 가 UPDATE.
        /// </summary>
        public int SaveModifiedRow(
            IReadOnlyDictionary<string, object> keyValues,
            IReadOnlyDictionary<string, object> modifiedValues,
            IReadOnlyDictionary<string, object> attachOriginals = null)
        {
            // Seeds the dictionary with original values before Attach so that the tracked snapshot
            // holds the pre-edit state. Example: keys {ID=5}, edits {QTY=10}, originals {QTY=7,
            // VER=3}, token VER → attached {ID=5, VER=3, QTY=7}, then QTY is set to 10 and the
            // UPDATE becomes SET QTY=10 WHERE ID=5 AND VER=3.
            var set = Set<Dictionary<string, object>>(TableName);

            // 원본 스냅샷 데이터 생성
            var trackedData = new Dictionary<string, object>();
            foreach (var kv in keyValues)
            {
                trackedData[kv.Key] = kv.Value;
            }
            // The token's pre-edit value belongs in the snapshot even when the token column is not edited.
            var tokenName = _mappedColumns.FirstOrDefault(c => string.Equals(c.Name, _concurrencyToken, System.StringComparison.OrdinalIgnoreCase))?.Name;
            // Without this, the token column would be absent from the snapshot unless it was
            // edited, and the concurrency check would have no original value to compare.
            if (tokenName != null && attachOriginals != null && attachOriginals.TryGetValue(tokenName, out System.Object tokenOriginal))
            {
                trackedData[tokenName] = tokenOriginal;
            }
            // If no original is supplied for an edited column, the new value is used as the
            // original; the forced IsModified flag below still puts it in the SET clause.
            foreach (var kv in modifiedValues)
            {
                trackedData[kv.Key] = (attachOriginals != null && attachOriginals.TryGetValue(kv.Key, out System.Object originalVal))
                    ? originalVal
                    : kv.Value;
            }

            // 원본 데이터로 행을 Attach → ChangeTracker 에 Unchanged 스냅샷 생성
            var entry = set.Attach(trackedData);

            // 수정된 값은 Modified 표시
            foreach (var kv in modifiedValues)
            {
                // Writing after Attach changes only the current value, so the snapshot keeps the
                // original; this order is what gives the SET clause the new value and the WHERE
                // clause the old one.
                trackedData[kv.Key] = kv.Value;
                entry.Property(kv.Key).IsModified = true;
            }

            // Returns the number of rows affected; a mismatched key without a concurrency token
            // simply yields 0.
            return SaveChanges();
        }

        /// <summary>
        /// Copies the values into a fresh dictionary and adds it in Added state. Omitting an
        /// identity PK lets the database generate it; SaveChanges runs one INSERT.
        /// </summary>
        public int InsertRow(IReadOnlyDictionary<string, object> values)
        {
            var set = Set<Dictionary<string, object>>(TableName);
            var newRow = new Dictionary<string, object>();
            foreach (var kv in values)
            {
                newRow[kv.Key] = kv.Value;
            }

            set.Add(newRow);
            return SaveChanges();
        }

        /// <summary>
        /// Key values are copied first and attachOriginals are then written over them, so an
        /// original with the same name as a key column wins.
        /// </summary>
        public int DeleteRow(IReadOnlyDictionary<string, object> keyValues, IReadOnlyDictionary<string, object> attachOriginals = null)
        {
            var set = Set<Dictionary<string, object>>(TableName);
            var trackedData = new Dictionary<string, object>();
            foreach (var kv in keyValues)
            {
                trackedData[kv.Key] = kv.Value;
            }

            if (attachOriginals != null)
            {
                foreach (var kv in attachOriginals)
                {
                    trackedData[kv.Key] = kv.Value;
                }
            }

            // Attach registers the row as Unchanged with the values above as originals; switching
            // it to Deleted then makes SaveChanges issue a DELETE filtered by key, plus the token
            // when one is configured.
            var entry = set.Attach(trackedData);

            // Attach 후 명시적으로 Deleted 선언 — OldValue 는 위에서 넣은 원본 그대로 유지됨
            entry.State = EntityState.Deleted;

            return SaveChanges();
        }
    }

    /// <summary>
    /// 공유 타입 엔티티를 테이블별로 구분해 캐시하도록 모델 캐시 키를 만든다.
    /// </summary>
    public sealed class DynamicModelCacheKeyFactory : IModelCacheKeyFactory
    {
        // EF Core 5 asks for the key through Create(DbContext): a runtime model.
        public object Create(DbContext context) => Create(context, false);

        /// <summary>
        /// Other context types are keyed by type alone, whereas dynamic contexts also key on their
        /// signature and the designTime flag, so each table and column set gets its own model.
        /// </summary>
        public object Create(DbContext context, bool designTime)
        {
            if (context is not DynamicEntityContext dynCtx)
            {
                return context.GetType();
            }
            return (context.GetType(), dynCtx.ModelSignature, designTime);
        }
    }
}
