using System;
using System.Collections.Generic;
using System.Reflection;

namespace SyncPlanLite.entity
{
	/// <summary>
	/// CM:部品。
	/// </summary>
	[Serializable]
	public class Item : PersistableObject
	{
		/// <summary>
		/// CM部品ID。
		/// </summary>
		public long Id { get; set; }

		/// <summary>
		/// CM部品ID。
		/// </summary>
		public string ItemId { get; set; } = string.Empty;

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
		/// CM部品グループ。
		/// </summary>
		public string ItemGroup { get; set; }

        /// <summary>
        /// CM部品安全在庫筋。
        /// </summary>
        public string Maabc { get; set; } = string.Empty;

		/// <summary>
		/// ネットリードタイム。
		/// CM部品調達リードタイム：作業決定を行う上での最小調達リードタイム
		/// 値が空の場合は0として扱う
		/// </summary>
        public double NetLeadTime { get; set; }

			/// <summary>
			/// クリティカルフラグ。
			/// </summary>
			public bool IsCritical { get; set; }

		/// <summary>
		/// 製造間割付順序。
		/// </summary>
		public int? PsSegment { get; set; }

		/// <summary>
		/// Attr01。
		/// </summary>
		public string ItemAttr01 { get; set; }

		/// <summary>
		/// Attr02。
		/// </summary>
		public string ItemAttr02 { get; set; }

		/// <summary>
		/// Attr03。
		/// </summary>
		public string ItemAttr03 { get; set; }

		/// <summary>
		/// Attr04。
		/// </summary>
		public string ItemAttr04 { get; set; }

		/// <summary>
		/// Attr05。
		/// </summary>
		public string ItemAttr05 { get; set; }

		/// <summary>
		/// Attr06。
		/// </summary>
		public string ItemAttr06 { get; set; }

		/// <summary>
		/// Attr07。
		/// </summary>
		public string ItemAttr07 { get; set; }

		/// <summary>
		/// Attr08。
		/// </summary>
		public string ItemAttr08 { get; set; }

		/// <summary>
		/// Attr09。
		/// </summary>
		public string ItemAttr09 { get; set; }

		/// <summary>
		/// Attr10。
		/// </summary>
		public string ItemAttr10 { get; set; }

		/// <summary>
		/// Attr11。
		/// </summary>
		public string ItemAttr11 { get; set; }

		/// <summary>
		/// Attr12。
		/// </summary>
		public string ItemAttr12 { get; set; }

		/// <summary>
		/// Attr13。
		/// </summary>
		public string ItemAttr13 { get; set; }

		/// <summary>
		/// Attr14。
		/// </summary>
		public string ItemAttr14 { get; set; }

		/// <summary>
		/// Attr15。
		/// </summary>
		public string ItemAttr15 { get; set; }

		/// <summary>
		/// キーを取得する。
		/// </summary>
		/// <returns>キー</returns>
		public string GetKey()
		{
			// The key excludes RoutingCode and OperationCode, so one item per plant and code is
			// assumed.
			return GetKey(PlantCode, ItemCode);
		}

		/// <summary>
		/// 属性の辞書を取得する。
		/// </summary>
		/// <returns>属性の辞書</returns>
		public Dictionary<string, string> GetAttrDictionary()
		{
			var ratioDictionary = new Dictionary<string, string>();

			var type = GetType();
			// Only public string properties named ItemAttr* are collected. Null values are kept as
			// entries.
			foreach (var prop in type.GetProperties())
			{
				if (!prop.Name.StartsWith("ItemAttr") || prop.PropertyType != typeof(string))
				{
					continue;
				}

				var value = prop.GetValue(this) as string;
				ratioDictionary.Add(prop.Name, value);
			}

			return ratioDictionary;
		}

		/// <summary>
		/// 指定アイテム属性を取得する。
		/// アイテム属性名取得された値は小文字のため取得前に考慮する必要がある。
		/// </summary>
		/// <param name="planGuideItemAttr">アイテム属性名</param>
		/// <returns>アイテム属性値</returns>
		public string GetAttr(string planGuideItemAttr)
		{
			// Null or empty names return an empty string rather than null.
			if (string.IsNullOrEmpty(planGuideItemAttr))
			{
				return string.Empty;
			}

			var itemAttr = planGuideItemAttr;
			// Same snake_case to PascalCase rule as Bor.GetBorFactor, for example "item_attr_01"
			// becomes "itemAttr01". The case-insensitive lookup resolves it to ItemAttr01.
			if (planGuideItemAttr.Contains('_'))
			{
				var itemAttrs = itemAttr.Split('_');
				itemAttr = itemAttrs[0];
				for (var i = 1; i < itemAttrs.Length; i++)
				{
					if (!string.IsNullOrEmpty(itemAttrs[i]))
					{
						itemAttr = itemAttr + char.ToUpper(itemAttrs[i][0]) + itemAttrs[i][1..].ToLower();
					}
				}
			}

			var type = GetType();
			// Any public property can be read this way, not only ItemAttr*, as long as it is a
			// string.
			if (type.GetProperty(itemAttr, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase) is not { PropertyType: { } typePropertyType } prop)
			{
				return string.Empty;
			}

			if (typePropertyType != typeof(string))
			{
				return string.Empty;
			}

            // A null property value returns null, unlike the empty string returned on a failed
            // lookup.
            return prop.GetValue(this) as string;
        }
	}
}
