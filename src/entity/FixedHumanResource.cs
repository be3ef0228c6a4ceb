using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// 確定資源情報。
	/// </summary>
	[Serializable]
	public class FixedHumanResource : PersistableObject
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
		/// 数量。
		/// </summary>
		public decimal FixedQuantity { get; set; }

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public FixedHumanResource()
		{
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="plantCode">工場コード</param>
		/// <param name="divisionCode">区分コード</param>
		/// <param name="skillCode">スキルコード</param>
		/// <param name="fixedQuantity">数量</param>
		public FixedHumanResource(string plantCode, string divisionCode, string skillCode, decimal fixedQuantity)
		{
			// The key uses plant, division and skill only, so a second row with the same three
			// codes collides in keyed collections.
			PlantCode = plantCode;
			DivisionCode = divisionCode;
			SkillCode = skillCode;
			FixedQuantity = fixedQuantity;
		}

		/// <summary>
		/// キーを取得する。
		/// </summary>
		/// <returns>キー</returns>
		public string GetKey()
		{
			return GetKey(PlantCode, DivisionCode, SkillCode);
		}
	}
}
