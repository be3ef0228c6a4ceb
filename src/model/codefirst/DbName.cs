using System.ComponentModel;

namespace SyncPlanLite.model.codefirst
{
    /// <summary>
    /// DB-SStation DB 명
    /// </summary>
    public enum DbName
    {
        /// <summary>
        /// MySQL DB
        /// </summary>
        [Description("mysql")]
        mysql,

        /// <summary>
        /// MSSQL DB
        /// </summary>
        [Description("mssql")]
        mssql,

        /// <summary>
        /// Oracle DB
        /// </summary>
        [Description("oracle")]
        oracle
    }
}
