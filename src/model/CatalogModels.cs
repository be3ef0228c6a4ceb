using System;

namespace SyncPlanLite.model
{
    /// <summary>
    /// 데이터베이스 카탈로그(information_schema / sys.columns 등)에서 조회한 테이블 기본 정보.
    /// </summary>
    public sealed class CatalogTableInfo
    {
        /// <summary>테이블 명칭 (소문자/대문자 원본 카탈로그 명칭 유지)</summary>
        public string Name { get; set; } = string.Empty;
    }

    /// <summary>
    /// 테이블 기본키(PK) 및 타입 명칭 매핑 정보가 담긴 컬럼 모델입니다.
    /// 동적 EF Core Entity 매핑에서 사용됩니다.
    /// </summary>
    public sealed class CatalogColumnInfo
    {
        /// <summary>카탈로그 컬럼 명칭</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>EF Core 매핑 시 할당할 .NET 기본 타입 (예: System.Int32, System.String)</summary>
        public Type ClrType { get; set; } = typeof(string);

        /// <summary>NULL 허용 여부</summary>
        public bool IsNullable { get; set; }

        /// <summary>기본키(Primary Key) 여부</summary>
        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// Identity/Generated Columns 로 데이터 저장이 불가능한 READ-ONLY 컬럼 여부
        /// SQL Server의 IDENTITY 또는 MySQL의 AUTO_INCREMENT 속성을 가진 PK
        /// </summary>
        public bool IsReadOnly { get; set; }
    }
}
