/*
 * Internal contract whose Sync and Load each return a bool.
 */
namespace SyncPlanLite.model
{
    internal interface IPersistenceProxy
    {
        public bool Sync();
        public bool Load();
    }
}
