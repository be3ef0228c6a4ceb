/*
 * Lists the uses of a control: none, login or search.
 */
namespace SyncPlanLite
{
	public enum ControlUseType
	{
		None,
		Login,
		Search
	}
}
