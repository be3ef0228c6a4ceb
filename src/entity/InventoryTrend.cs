using System;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// 在庫トレンド。
	/// </summary>
	[Serializable]
	public class InventoryTrend : ChartData
	{
		/// <summary>
		/// 工場コード。
		/// </summary>
		public string PlantCode { get; set; } = string.Empty;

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
        /// コンストラクタ。
        /// </summary>
        public InventoryTrend()
        {
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="plantCode">工場コード</param>
        /// <param name="itemCode">CM部品コード</param>
        /// <param name="itemName">CM部品名</param>
        /// <param name="itemType">CM部品区分</param>
        /// <param name="startTime">時刻</param>
        /// <param name="quantity">数値</param>
        public InventoryTrend(
			string plantCode, string itemCode, string itemName, int itemType, DateTime startTime, decimal quantity)
		{
			// Marked Updated on construction so the point is always persisted.
			PlantCode = plantCode;
			ItemCode = itemCode;
			ItemName = itemName;
			ItemType = itemType;
			StartTime = startTime;
			Quantity = quantity;
			Updated = true;
		}

		/// <summary>
		/// 10の累乗とみなし（表示用：指数表現）する。
		/// </summary>
		/// <returns>10の累乗用表示数量。</returns>
		public string GetPowQuantity()
		{
			// Maps the quantity onto a compressed logarithmic-style scale for display.
			var doubleQuantity = decimal.ToDouble(Quantity);
			double result = 0;

			// 正の表示限界
			if (doubleQuantity >= System.Math.Pow(10, 10))
			{
				// Values from 1e10 up are capped at 10.
				result = 10;
			}
			else if (doubleQuantity < -10)
			{
				// 2桁負で「-10 99」表示を防ぐ「-1」に固定
				result = -1;
			}
			else if (doubleQuantity < 0)
			{
				// Values from -10 up to 0 scale into -1 to 0, for example -5 gives -0.5.
				result = doubleQuantity / System.Math.Pow(10, 1);
			}
			else
			{
				// For 10 up to 1e10, the result is the exponent i plus a fraction below 1. For
				// example 250 has i = 2, so 2 + 250/1000 = 2.25. Values in [0, 10) match no i and
				// stay 0.
				for (var i = 9; i > 0; i--)
				{
					if (doubleQuantity >= System.Math.Pow(10, i))
					{
						result = i + doubleQuantity / System.Math.Pow(10, i + 1);
						break;
					}
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// 数値を表示する。入力された最小値を下回る場合は最小値を表示する。
		/// </summary>
		/// <param name="min">最小値</param>
		/// <returns>数値。</returns>
		public string GetQuantity(decimal min)
		{
			// Floors the displayed value at min and never changes the stored quantity.
			var quantity = Quantity;
			if (Quantity < min)
			{
				quantity = min;
			}

			return quantity.ToString();
		}

		/// <summary>
		/// キーを取得する。
		/// </summary>
		/// <returns>キー</returns>
		public string GetItemKey()
		{
			// Plant plus item, the same format as Item.GetKey, so trends can be matched to items.
			return GetKey(PlantCode, ItemCode);
		}
	}
}
