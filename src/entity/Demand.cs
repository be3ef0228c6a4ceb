using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// CM:需要情報。
	/// </summary>
	[Serializable]
	public class Demand : PersistableObject
	{
		/// <summary>
		/// デマンドID。
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// プランID。
		/// </summary>
		public string PlanId { get; set; } = string.Empty;

		/// <summary>
		/// デマンドコード。
		/// </summary>
		public string DemandCode { get; set; } = string.Empty;

		/// <summary>
		/// 工場コード。
		/// </summary>
		public string PlantCode { get; set; } = string.Empty;

		/// <summary>
		/// 計画コード。
		/// </summary>
		public string PlanCode { get; set; } = string.Empty;

		/// <summary>
		/// CM部品コード。
		/// </summary>
		public string ItemCode { get; set; } = string.Empty;

		/// <summary>
		/// 顧客コード。
		/// </summary>
		public string CustomerCode { get; set; }

		/// <summary>
		/// 区分。最終需要（0）、サービスパーツ（1）、入力所要量（2）
		/// </summary>
		public int DemandType { get; set; }

		/// <summary>
		/// 元の数量。元の数量。品目単位の計測単位で記録。バッチサイズを適用していない。ボヤかれていない。
		/// </summary>
		public double OriginQuantity { get; set; }

		/// <summary>
		/// 数量。ボヤかれた数量。品目、資源の計測単位で記録。バッチサイズが適用されている。
		/// </summary>
		public double Quantity { get; set; }

		/// <summary>
		/// 優先度。
		/// </summary>
		public int Priority { get; set; }

		/// <summary>
		/// スコープ内アイテムフラグ。
		/// DDTに表示するかどうか 常にtrue
		/// </summary>
		public bool InScope { get; set; }

		/// <summary>
		/// 説明。
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// オーダ順番。
		/// </summary>
		public int? OrderSeq { get; set; }

		/// <summary>
		/// Attr01。
		/// </summary>
		public string DemandAttr01 { get; set; }

		/// <summary>
		/// Attr02。
		/// </summary>
		public string DemandAttr02 { get; set; }

		/// <summary>
		/// Attr03。
		/// </summary>
		public string DemandAttr03 { get; set; }

		/// <summary>
		/// Attr04。
		/// </summary>
		public string DemandAttr04 { get; set; }

		/// <summary>
		/// Attr05。
		/// </summary>
		public string DemandAttr05 { get; set; }

		/// <summary>
		/// Attr06。
		/// </summary>
		public string DemandAttr06 { get; set; }

		/// <summary>
		/// Attr07。
		/// </summary>
		public string DemandAttr07 { get; set; }

		/// <summary>
		/// Attr08。
		/// </summary>
		public string DemandAttr08 { get; set; }

		/// <summary>
		/// Attr09。
		/// </summary>
		public string DemandAttr09 { get; set; }

		/// <summary>
		/// Attr10。
		/// </summary>
		public string DemandAttr10 { get; set; }

		/// <summary>
		/// 仮想フラグ。
		/// </summary>
		public bool IsVirtual { get; set; }

		/// <summary>
		/// ステータスコード。
		/// </summary>
		public string StatusCode { get; set; } = string.Empty;
	}
}
