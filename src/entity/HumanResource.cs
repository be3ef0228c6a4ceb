using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// 人資源カーブ。
	/// </summary>
	[Serializable]
	public class HumanResource : ChartData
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
		/// 人数。
		/// </summary>
		public decimal ManCnt { get; set; }

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public HumanResource()
		{
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="plantCode">工場コード</param>
		/// <param name="divisionCode">区分コード</param>
		/// <param name="skillCode">スキルコード</param>
		/// <param name="startTime">時刻</param>
		/// <param name="manCnt">人数</param>
		/// <param name="quantity">数値</param>
		public HumanResource(
			string plantCode, string divisionCode, string skillCode, DateTime startTime, decimal manCnt = 0, decimal quantity = 0)
		{
			// Quantity is the inherited chart value, separate from ManCnt. Both default to zero
			// when omitted.
			PlantCode = plantCode;
			DivisionCode = divisionCode;
			SkillCode = skillCode;
			StartTime = startTime;
			ManCnt = manCnt;
			Quantity = quantity;
		}

		/// <summary>
		/// 人資源情報を設定する。
		/// </summary>
		/// <param name="startTime">時刻</param>
		/// <param name="manCnt">人数</param>
		public void Add(DateTime startTime, decimal manCnt)
		{
			// Despite its name, this overwrites the point in place; it does not add to ManCnt.
			StartTime = startTime;
			ManCnt = manCnt;
		}

		/// <summary>
		/// キーを返す。
		/// </summary>
		/// <returns>キー</returns>
		public string GetKey()
		{
			// The key has no time part, so every point of one curve shares it.
			return GetKey(PlantCode, DivisionCode, SkillCode);
		}
	}
}
