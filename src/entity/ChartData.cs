using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// グラフデータ。
	/// </summary>
	[Serializable]
	public class ChartData : PersistableObject
	{
		/// <summary>
		/// 時刻。
		/// </summary>
		public DateTime StartTime { get; set; }

		/// <summary>
		/// 数値。
		/// </summary>
		public decimal Quantity { get; set; }
	}
}
