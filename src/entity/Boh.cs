using System;
using System.Collections.Generic;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// CM:資源準備・稼働・後始末時間。
	/// </summary>
	[Serializable]
	public class Boh : PersistableObject
	{
		/// <summary>
		/// リソースコード。
		/// </summary>
		public string ResourceCode { get; set; } = string.Empty;

		/// <summary>
		/// 可変時間フラグ。
		/// 可変時間の場合は時間ではなく数量単位で持つ
		/// </summary>
		public bool IsElasticTime { get; set; }

		/// <summary>
		/// 数量単位の時間供給に使用する数量。
		/// </summary>
		public decimal ItemQuantity { get; set; }

		/// <summary>
		/// 準備人数。
		/// </summary>
		public decimal PrepareManCnt { get; set; }

		/// <summary>
		/// 加工人数。
		/// </summary>
		public decimal ProcessManCnt { get; set; }

		/// <summary>
		/// 後片付け人数。
		/// </summary>
		public decimal TeardownManCnt { get; set; }

		/// <summary>
		/// 製造ルーティングコード。
		/// </summary>
		public string RoutingCode { get; set; } = string.Empty;

		/// <summary>
		/// 製造ルーティングバージョン。
		/// </summary>
		public string RoutingVer { get; set; } = string.Empty;

		/// <summary>
		/// オペレーションコード。
		/// </summary>
		public string OperationCode { get; set; } = string.Empty;

		/// <summary>
		/// 区分コード。
		/// </summary>
		public string DivisionCode { get; set; } = string.Empty;

		/// <summary>
		/// スキルコード。
		/// </summary>
		public string SkillCode { get; set; } = string.Empty;

		/// <summary>
		/// 工場コード。
		/// </summary>
		public string PlantCode { get; set; } = string.Empty;

		/// <summary>
		/// キーを取得する。
		/// </summary>
		/// <returns>キー</returns>
		public string GetKey()
		{
			// Same four-part key as Bor.GetKey, so a Boh and a Bor for the same operation produce
			// equal keys.
			return GetKey(PlantCode, RoutingCode, RoutingVer, OperationCode);
		}

		/// <summary>
		/// 人資源カーブ名を取得する。
		/// </summary>
		/// <returns>カーブ名</returns>
		public string GetCurveName()
		{
			// The curve name uses the base GetKey format. The static overload and the split
			// helpers assume '#' as the separator, so both formats must stay in step.
			return GetKey(DivisionCode, SkillCode);
		}

		/// <summary>
		/// リソースの人資源カーブ名を取得する。
		/// </summary>
		/// <param name="pair">カーブ名情報</param>
		/// <returns>人資源カーブ名</returns>
		public static string GetCurveName(KeyValuePair<string, string> pair)
		{
			// Joins with '#', for example "D1" and "S2" give "D1#S2". The string.Format wrapper
			// adds nothing to the interpolation, but braces in the codes could throw there.
			return string.Format($"{pair.Key}{'#'}{pair.Value}");
		}

		/// <summary>
		/// DivisionCodeとSkillCodeを取得する。
		/// </summary>
		/// <param name="key">人資源カーブ名</param>
		/// <returns>DivisionCodeとSkillCode</returns>
		public static string[] GetDivisionSkillCode(string key)
		{
			// Split never returns null, so callers' null checks always pass. A name without '#'
			// yields a one-element array.
			return key.Split('#');
		}

		/// <summary>
		/// 人資源カーブ名からDivisionCodeを取得する。
		/// </summary>
		/// <param name="curveName">人資源カーブ名</param>
		/// <returns>DivisionCode</returns>
		public static string GetDivisionCodeByCurveName(string curveName)
		{
			// Index 0 always exists after Split, so a name with no '#' returns the whole name as
			// the division code.
			var divisionSkill = GetDivisionSkillCode(curveName);
			if (divisionSkill != null)
			{
				return divisionSkill[0];
			}

			return string.Empty;
		}

		/// <summary>
		/// 人資源カーブ名からSkillCodeを取得する。
		/// </summary>
		/// <param name="curveName">人資源カーブ名</param>
		/// <returns>SkillCode</returns>
		public static string GetSkillCodeByCurveName(string curveName)
		{
			// The length check covers names without '#'. Those return an empty skill code instead
			// of throwing.
			var divisionSkill = GetDivisionSkillCode(curveName);
			if (divisionSkill != null && divisionSkill.Length > 1)
			{
				return divisionSkill[1];
			}

			return string.Empty;
		}
	}
}
