using SyncPlanLite.model.codefirst;
using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// 日稼働時間パターン。
	/// </summary>
	public class DailyWorktime : PersistableObject
	{
		/// <summary>
		/// 稼働時間を表す値。
		/// </summary>
		public const char WorkPeriodType = 'W';

		/// <summary>
		/// 工場コード。
		/// </summary>
		public string PlantCode { get; set; } = string.Empty;

		/// <summary>
		/// 日稼働時間パターン名。
		/// </summary>
		public string PatternName { get; set; } = string.Empty;

		/// <summary>
		/// 開始時刻。
		/// </summary>
		public string StartTime { get; set; } = string.Empty;

		/// <summary>
		/// 終了時刻。
		/// </summary>
		public string EndTime { get; set; } = string.Empty;

		/// <summary>
		/// 稼働時間区分。
		/// </summary>
		public string PeriodType { get; set; }

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public DailyWorktime()
		{
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="table">エンティティ</param>
		public DailyWorktime(SPP_DAILY_WORKTIME table)
		{
			// A null PERIOD_TYPE stays null and GetPeriodType maps it to None. The time strings
			// are copied unchecked and parsed later.
			PlantCode = table.PLANT_CODE;
			PatternName = table.PATTERN_NAME;
			StartTime = table.START_TIME;
			EndTime = table.END_TIME;
			PeriodType = table.PERIOD_TYPE;
		}

		/// <summary>
		/// 稼働時間区分を取得する。
		/// </summary>
		/// <returns>稼働時間区分</returns>
		public WorktimePeriodType GetPeriodType()
		{
			// Null means no classification. Any non-null value is Work if it contains 'W' or 'w'
			// anywhere, otherwise Break, including an empty string.
			if (PeriodType == null)
			{
				return WorktimePeriodType.None;
			}

			return PeriodType.Contains(WorkPeriodType, StringComparison.OrdinalIgnoreCase) ? WorktimePeriodType.Work : WorktimePeriodType.Break;
		}

		/// <summary>
		/// 稼働時間区分を取得する。
		/// </summary>
		/// <param name="periodType">稼働時間区分文字列</param>
		/// <returns>稼働時間区分</returns>
		public static WorktimePeriodType GetPeriodType(string periodType)
		{
			// Same rule as the instance method, for raw strings such as imported values.
			if (periodType == null)
			{
				return WorktimePeriodType.None;
			}

			return periodType.Contains(WorkPeriodType, StringComparison.OrdinalIgnoreCase) ? WorktimePeriodType.Work : WorktimePeriodType.Break;
		}

		/// <summary>
		/// 日付＋開始時間Dateを取得する。
		/// </summary>
		/// <param name="date">日付</param>
		/// <returns>日付＋開始時間Date</returns>
		public DateTime GetStartDateTime(DateTime date)
		{
			return CombineDateAndTime(date, StartTime);
		}

		/// <summary>
		/// 日付＋終了時間Dateを取得する。
		/// </summary>
		/// <param name="date">日付</param>
		/// <returns>日付＋終了時間Date</returns>
		public DateTime GetEndDateTime(DateTime date)
		{
			return CombineDateAndTime(date, EndTime);
		}

		/// <summary>
		/// 時刻を結合する。
		/// </summary>
		/// <param name="date">日付</param>
		/// <param name="time">時間</param>
		/// <returns>日付＋時間Date</returns>
		protected DateTime CombineDateAndTime(DateTime date, string time)
		{
			// Accepts "HH:mm" as is, or "HHmm" with a colon added, for example "0830" becomes
			// "08:30". A time shorter than two characters throws.
			var dateString = time.Contains(':') ? time : time.Insert(2, ":");
			// Round-trips through the current culture's short date format, so parsing relies on
			// that culture reading its own output.
			return DateTime.Parse(date.ToShortDateString() + " " + dateString);
		}
	}
}
