/*
 * Holds a login id and password with their UTC save time.
 */
namespace SyncPlanLite.util
{
    public sealed record SavedCredential(string LoginId, string Password, DateTime SavedAtUtc);
}
