using System.ComponentModel;
using NLog;

namespace SyncPlanLite.util.performance
{

    /// <summary>
    /// 로그 레벨
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// 예외
        /// </summary>
        [Description("e")]
        Error,

        /// <summary>
        /// 경계
        /// </summary>
        [Description("w")]
        Warn,

        /// <summary>
        /// 참조
        /// </summary>
        [Description("i")]
        Info
    }

}
