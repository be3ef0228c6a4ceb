using System;
using System.Linq;
using System.Reflection;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// CM:標準生産時間。
	/// </summary>
	[Serializable]
	public class Bor : PersistableObject
	{
		/// <summary>
		/// 工場コード。
		/// </summary>
		public string PlantCode { get; set; } = string.Empty;

		/// <summary>
		/// 製造ルーティングコード。
		/// </summary>
		public string RoutingCode { get; set; } = string.Empty;

		/// <summary>
		/// オペレーションコード。
		/// </summary>
		public string OperationCode { get; set; } = string.Empty;

		/// <summary>
		/// 製造ルーティングバージョン。
		/// </summary>
		public string RoutingVer { get; set; } = string.Empty;

		/// <summary>
		/// リソースコード。
		/// </summary>
		public string ResourceCode { get; set; } = string.Empty;

		/// <summary>
		/// サブリソースコード。
		/// </summary>
		public string SubResourceCode { get; set; } = string.Empty;

		/// <summary>
		/// サブリソース2コード。
		/// </summary>
		public string SubResource2Code { get; set; } = string.Empty;

		/// <summary>
		/// 準備時間。
		/// １バッチあたりの準備時間
		/// </summary>
		public decimal PrepareTime { get; set; }

		/// <summary>
		/// タクトタイム。
		/// 【バッチ生産資源の場合】最大バッチサイズ当たりの加工時間
		/// 【バッチ非生産資源の場合】製品１個あたりの加工時間
		/// </summary>
		public decimal TactTime { get; set; }

		/// <summary>
		/// アイテム数量。
		/// タクトの単位の数量を指定
		/// Batch化のON、1/Q、必要
		/// </summary>
		public decimal ItemQuantity { get; set; }

		/// <summary>
		/// 後片付け時間。
		/// １バッチあたりの後片付け時間
		/// </summary>
		public decimal TeardownTime { get; set; }

		/// <summary>
		/// 優先度。
		/// </summary>
		public int Priority { get; set; }

		/// <summary>
		/// リソース占有モード。
		/// 準備・後処理を含む[W]（加工時間に含む）／[P]（準備時間に含む）／含まない[N]
		/// </summary>
		public string OccupyMode { get; set; }

		/// <summary>
		/// 退避/埋め合わせ要求資源数。
		/// </summary>
		public decimal? RequireCnt { get; set; }

		/// <summary>
		/// 退避/埋め合わせバッチの標準バッチサイズ
		/// </summary>
		public decimal? BatchSize { get; set; }

		/// <summary>
		/// 適用開始年月日。
		/// </summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>
		/// 適用終了年月日。
		/// </summary>
		public DateTime? ExpirationDate { get; set; }

		/// <summary>
		/// 加工トラブル可能性度合い。
		/// </summary>
		public decimal? BorFactor01 { get; set; }

		/// <summary>
		/// 米工数。
		/// </summary>
		public decimal? BorFactor02 { get; set; }

		/// <summary>
		/// 説明工数。
		/// </summary>
		public decimal? BorFactor03 { get; set; }

		/// <summary>
		/// 予備ファクター4。
		/// </summary>
		public decimal? BorFactor04 { get; set; }

		/// <summary>
		/// 予備ファクター5。
		/// </summary>
		public decimal? BorFactor05 { get; set; }

		/// <summary>
		/// 予備ファクター6。
		/// </summary>
		public decimal? BorFactor06 { get; set; }

		/// <summary>
		/// 予備ファクター7。
		/// </summary>
		public decimal? BorFactor07 { get; set; }

		/// <summary>
		/// 予備ファクター8。
		/// </summary>
		public decimal? BorFactor08 { get; set; }

		/// <summary>
		/// 予備ファクター9。
		/// </summary>
		public decimal? BorFactor09 { get; set; }

		/// <summary>
		/// 予備ファクター10。
		/// </summary>
		public decimal? BorFactor10 { get; set; }

		/// <summary>
		/// 最小バッチサイズ。
		/// </summary>
		public decimal? MinBatchSize { get; set; }

		/// <summary>
		/// 下位リソース割当不要フラグ。
		/// </summary>
		public bool NoAutoPlan { get; set; }

		/// <summary>
		/// サブリソース必要数。
		/// </summary>
		public decimal? RequireSubCnt { get; set; }

		/// <summary>
		/// キーを取得する。
		/// </summary>
		/// <returns>キー</returns>
		public string GetKey()
		{
			// Omits the resource codes, so several Bor rows for one operation (alternative
			// resources) share this key.
			return GetKey(PlantCode, RoutingCode, RoutingVer, OperationCode);
		}

		/// <summary>
		/// サブリソースを含んだキーを取得する。
		/// </summary>
		/// <returns>キー</returns>
		public string GetKeyWithSubResource()
		{
			// Adds SubResourceCode to tell rows apart when the same operation lists several
			// sub-resources.
			return GetKey(PlantCode, RoutingCode, RoutingVer, OperationCode, SubResourceCode);
		}

		/// <summary>
		/// 指定したボアファクタを取得する。
		/// ボアファクタ名取得された値は小文字のため取得前に考慮する必要がある。
		/// </summary>
		/// <param name="planGuideGuideFactorAttr">ボアファクタ名</param>
		/// <returns>ボアファクタ値</returns>
		public decimal GetBorFactor(string planGuideGuideFactorAttr)
		{
			// Null or empty names return zero rather than throwing.
			if (string.IsNullOrEmpty(planGuideGuideFactorAttr))
			{
				return decimal.Zero;
			}

			var guideFactorAttr = planGuideGuideFactorAttr;
			// Converts snake_case to PascalCase, for example "bor_factor_01" becomes
			// "borFactor01". The property lookup below ignores case, so the lowercase first
			// segment still matches BorFactor01.
			if (planGuideGuideFactorAttr.Contains('_'))
			{
				var guideFactorAttrs = guideFactorAttr.Split('_');
				guideFactorAttr = guideFactorAttrs[0];
				for (var i = 1; i < guideFactorAttrs.Length; i++)
				{
					if (!string.IsNullOrEmpty(guideFactorAttrs[i]))
					{
						// An empty segment from a doubled underscore is skipped, so "a__b" becomes
						// "aB".
						guideFactorAttr = guideFactorAttr + char.ToUpper(guideFactorAttrs[i][0]) + guideFactorAttrs[i][1..].ToLower();
					}
				}
			}

			var boh = GetType();
			var factor = boh.GetProperty(
				guideFactorAttr,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
			// The BorFactor properties are decimal?: a set value reads as a decimal, an unset one as null (zero).
			if (factor?.GetValue(this) is decimal value)
			{
                return value;
			}

			return decimal.Zero;
		}
	}
}
