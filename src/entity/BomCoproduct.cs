using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// CM:副成品。
	/// </summary>
	[Serializable]
	public class BomCoproduct
	{
		/// <summary>
		/// CM部品ID。
		/// </summary>
		public string ItemId { get; set; } = string.Empty;

		/// <summary>
		/// CM部品コード。
		/// </summary>
		public string ItemCode { get; set; } = string.Empty;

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
		/// 完成品所要量。
		/// </summary>
		public decimal ItemQuantity { get; set; }

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public BomCoproduct()
		{
		}

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="item">CM部品オブジェクト</param>
		/// <param name="itemQty">完成品所要量</param>
		public BomCoproduct(Item item, decimal itemQty)
		{
			// Copies the item's identity fields by value, so later edits to the Item do not reach
			// this coproduct. A null item throws here.
			ItemId = item.ItemId;
			ItemCode = item.ItemCode;
			ItemName = item.ItemName;
			ItemType = item.ItemType;
			IsCritical = item.IsCritical;
			ItemQuantity = itemQty;
		}
	}
}
