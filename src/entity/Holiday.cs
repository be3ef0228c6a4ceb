using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// 休日。
	/// </summary>
	[Serializable]
	public class Holiday
	{
		/// <summary>
		/// 日付。
		/// </summary>
		public DateTime Date { get; set; }

		/// <summary>
		/// 休日名称。
		/// </summary>
		public string HolidayName { get; set; }

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="date">日付</param>
		/// <param name="holidayName">休日名称</param>
		public Holiday(DateTime date, string holidayName)
		{
			// Stores the date as given, time part included, so date-only comparisons must
			// normalise it.
			Date = date;
			HolidayName = holidayName;
		}
	}
}
