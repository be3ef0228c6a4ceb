namespace SyncPlanLite.entity
{
	/// <summary>
	/// 人資源チャート再計算対象データ。
	/// </summary>
	[System.Serializable]
	public class HumanChartRecalcurationTargetData
	{
		/// <summary>
		/// 工場コード。
		/// </summary>
		public string PlantCode { get; set; } = string.Empty;

		/// <summary>
		/// 区分コード。
		/// </summary>
		public string DivisionCode { get; set; } = string.Empty;

		/// <summary>
		/// スキルコード。
		/// </summary>
		public string SkillCode { get; set; } = string.Empty;

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="plantCode">工場コード</param>
		/// <param name="divisionCode">区分コード</param>
		/// <param name="skillCode">スキルコード</param>
		public HumanChartRecalcurationTargetData(string plantCode, string divisionCode, string skillCode)
		{
			// One target per plant, division and skill combination, matching the HumanResource
			// curve key.
			PlantCode = plantCode;
			DivisionCode = divisionCode;
			SkillCode = skillCode;
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public HumanChartRecalcurationTargetData()
		{
		}
	}
}
