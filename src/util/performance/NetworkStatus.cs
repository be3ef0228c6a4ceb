/*
 * Network attempt outcomes, each with a lowercase Description text.
 */
using System.ComponentModel;

namespace SyncPlanLite.util.performance
{

    public enum NetworkStatus
    {

        [Description("success")]
        Success,

        [Description("fail")]
        Fail,

        [Description("timeout")]
        Timeout
    }
    
}
