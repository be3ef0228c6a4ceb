/*
 * Two link sides; Predecessor is 0 and Successor is 1.
 */
namespace SyncPlanLite
{
    public enum LinkDirection
    {
        Predecessor,
        Successor
    }
}
