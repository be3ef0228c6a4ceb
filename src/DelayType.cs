/*
 * Numeric values rank completion from early (2) down to not complete (-1).
 */
namespace SyncPlanLite
{
	public enum DelayType
	{
		EarlyComplete = 2,
		Complete = 1,
		TightComplete = 0,
		NotComplete = -1
	}
}
