/*
 * Classifies auto-login errors: only the exact, case-sensitive code "NotConnectWeb" is a
 * connection failure, and any other code, null included, means rejected credentials.
 */
namespace SyncPlanLite.util
{
    public static class AutoLoginPolicy
    {
        public static AutoLoginFailure Classify(string errorCode)
        {
            return errorCode == "NotConnectWeb"
                       ? AutoLoginFailure.ConnectionFailed
                       : AutoLoginFailure.CredentialRejected;
        }
    }
}
