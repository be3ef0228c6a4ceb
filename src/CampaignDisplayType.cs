/*
 * Lists the ways a campaign can be displayed: none, start, end.
 */
namespace SyncPlanLite
{
	public enum CampaignDisplayType
	{
		None,
		Start,
		End
	}
}
