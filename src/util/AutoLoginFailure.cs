/*
 * Two login failure causes, each carrying a message key in its Description attribute.
 */
using System.ComponentModel;

namespace SyncPlanLite.util
{
    public enum AutoLoginFailure
    {
        [Description("validate.message.failed.to.login")]
        CredentialRejected,

        [Description("message.failed.to.connect.db")]
        ConnectionFailed
    }
}
