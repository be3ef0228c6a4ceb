/*
 * Two storage kinds: Database, which is 0 and the default value, and Csv, which is 1.
 */
namespace SyncPlanLite
{
    public enum ProxyType
    {
        Database,
        Csv
    }
}
