// Stand-in for the Oracle provider of EF Core (Oracle.EntityFrameworkCore), which is not served
// for EF Core 5. Covers UseOracle(connection string) and UseOracle(DbConnection). There is no
// Oracle client here: each call throws and says so, so a context set to Oracle fails when it is
// first configured.
using System;
using System.Data.Common;

namespace Microsoft.EntityFrameworkCore
{
    public static class OracleDbContextOptionsExtensions
    {
        private const string NotAvailable =
            "The Oracle database provider is not available in this build (no EF Core 5 provider for Oracle); " +
            "use DbName mysql or mssql.";

        public static DbContextOptionsBuilder UseOracle(this DbContextOptionsBuilder optionsBuilder, string connectionString)
        {
            throw new NotSupportedException(NotAvailable);
        }

        public static DbContextOptionsBuilder UseOracle(this DbContextOptionsBuilder optionsBuilder, DbConnection connection)
        {
            throw new NotSupportedException(NotAvailable);
        }
    }
}
