namespace SyncPlanLite.entity
{
	/// <summary>
	/// 在庫チャート再計算対象データ。
	/// </summary>
	[System.Serializable]
	public class InventoryChartRecalcurationTargetData
	{
		/// <summary>
		/// CM部品コード。
		/// </summary>
		public string ItemCode { get; set; } = string.Empty;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="itemCode">CM部品コード</param>
		public InventoryChartRecalcurationTargetData(string itemCode)
		{
			ItemCode = itemCode;
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public InventoryChartRecalcurationTargetData()
		{
		}
	}
}
