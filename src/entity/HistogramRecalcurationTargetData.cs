namespace SyncPlanLite.entity
{
	using System;

	/// <summary>
	/// ヒストグラム再計算対象データ。
	/// </summary>
	[Serializable]
	public class HistogramRecalcurationTargetData
    {
		/// <summary>
		/// リソースコード。
		/// </summary>
		public string ResourceCode { get; set; } = string.Empty;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="resourceCode">リソースコード</param>
		public HistogramRecalcurationTargetData(string resourceCode)
		{
			// Marks one resource whose histogram must be recomputed.
			ResourceCode = resourceCode;
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public HistogramRecalcurationTargetData()
		{
		}
	}
}
