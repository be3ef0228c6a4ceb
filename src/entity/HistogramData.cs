using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// ヒストグラムデータ。
	/// </summary>
	[Serializable]
	public class HistogramData : ChartData
	{
		/// <summary>
		/// 区分コード。
		/// </summary>
		public string DivisionCode { get; set; } = string.Empty;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="divisionCode">区分コード</param>
		/// <param name="startTime">日付</param>
		/// <param name="quantity">数値</param>
		public HistogramData(string divisionCode, DateTime startTime, decimal quantity)
		{
			// Division and time identify a histogram bar, and Quantity is its height.
			DivisionCode = divisionCode;
			StartTime = startTime;
			Quantity = quantity;
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public HistogramData()
		{
		}
	}
}
