using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// CM:部品表。
	/// </summary>
	[Serializable]
	public class Bom : PersistableObject
	{
		/// <summary>
		/// CM部品表ID。
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// 工場コード。
		/// </summary>
		public string PlantCode { get; set; } = string.Empty;

		/// <summary>
		/// CM部品ID。
		/// </summary>
		public string ItemId { get; set; } = string.Empty;

		/// <summary>
		/// CM部品名。
		/// </summary>
		public string ItemName { get; set; }

		/// <summary>
		/// CM部品区分。
		/// </summary>
		public int ItemType { get; set; }

		/// <summary>
		/// クリティカルフラグ。
		/// </summary>
		public bool IsCritical { get; set; }

		/// <summary>
		/// オペレーションコード。
		/// </summary>
		public string OperationCode { get; set; } = string.Empty;

		/// <summary>
		/// BOMバージョン。
		/// </summary>
		public string BomVer { get; set; } = string.Empty;

		/// <summary>
		/// CM部品コード。
		/// </summary>
		public string ItemCode { get; set; } = string.Empty;

		/// <summary>
		/// CM部品ID。
		/// </summary>
		public string CompItemId { get; set; } = string.Empty;

		/// <summary>
		/// CM部品コード。
		/// </summary>
		public string CompItemCode { get; set; } = string.Empty;

		/// <summary>
		/// CM部品名。
		/// </summary>
		public string CompItemName { get; set; }

		/// <summary>
		/// CM部品区分。
		/// </summary>
		public int CompItemType { get; set; }

		/// <summary>
		/// クリティカルフラグ。
		/// </summary>
		public bool CompIsCritical { get; set; }

        /// <summary>
        /// 部品所要量。
        /// </summary>
        public decimal ItemQuantity { get; set; }

		/// <summary>
		/// 構成部品所要量。
		/// </summary>
		public decimal CompQuantity { get; set; }

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public Bom()
		{
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="plantCode">工場コード</param>
		/// <param name="itemCode">CM部品コード</param>
		/// <param name="itemId">CM部品ID</param>
		/// <param name="itemName">CM部品名</param>
		/// <param name="itemType">CM部品区分</param>
		/// <param name="isCritical">クリティカルフラグ</param>
		public Bom(string plantCode, string itemCode, string itemId, string itemName, int itemType, bool isCritical)
		{
			// This constructor fills only the parent side. The component fields and both
			// quantities stay at their defaults until set separately.
			PlantCode = plantCode;
			ItemCode = itemCode;
			ItemId = itemId;
			ItemName = itemName;
			ItemType = itemType;
			IsCritical = isCritical;
		}
	}
}
