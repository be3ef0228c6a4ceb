/*
 * Holds one break or non-working period of a resource, keyed by plant, division, resource, start
 * day and segment. Both the import constructor and the static factory Of fill the location codes
 * from a Resource and set the inherited Added flag, so new entries are treated as added records.
 * Clone produces a separate instance with every field, including Added, carried over. BreakType
 * starts as "Break" only when the parameterless constructor is used.
 */
namespace SyncPlanLite.entity
{
    using System;

    /// <summary>
    /// 人資源カレンダー。
    /// </summary>
    public class BreakCalendar : PersistableObject
    {
        /// <summary>
        /// Id。
        /// </summary>
		public long Id { get; set; }

		/// <summary>
		/// 工場コード。
		/// </summary>
		public string PlantCode { get; set; } = string.Empty;

		/// <summary>
		/// 区分コード。
		/// </summary>
		public string DivisionCode { get; set; } = string.Empty;

        /// <summary>
        /// リソースコード。
        /// </summary>
		public string ResourceCode { get; set; } = string.Empty;

        /// <summary>
        /// 状態。
        /// </summary>
        public string BreakType { get; set; } = "Break";

        /// <summary>
        /// 開始日時。
        /// </summary>
		public DateTime? StartTime { get; set; }

		/// <summary>
		/// 終了日時。
		/// </summary>
		public DateTime? EndTime { get; set; }

		/// <summary>
		/// 説明。
		/// </summary>
		public string Description { get; set; } = string.Empty;

        /// <summary>
        /// セグメント。
        /// </summary>
		public string Segment { get; set; } = string.Empty;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public BreakCalendar()
        {
        }

        /// <summary>
        /// コンストラクタ。
        /// インポート用。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="resource">リソース</param>
        /// <param name="breakType">状態</param>
        /// <param name="startTime">開始日時</param>
        /// <param name="endTime">終了日時</param>
        /// <param name="description">説明</param>
        /// <param name="segment">セグメント</param>
        public BreakCalendar(
            long id,
            Resource resource,
            string breakType,
            DateTime? startTime,
            DateTime? endTime,
            string description,
            string segment)
        {
            // The resource argument is dereferenced for its plant, division and resource codes, so
            // it must not be null; the time arguments may be null.
            Id = id;
            PlantCode = resource.PlantCode;
            DivisionCode = resource.DivisionCode;
            ResourceCode = resource.ResourceCode;
            BreakType = breakType;
            StartTime = startTime;
            EndTime = endTime;
            Description = description;
            Segment = segment;
            // Entries built here count as newly added, unlike those made by the parameterless
            // constructor.
            Added = true;
        }

        /// <summary>
        /// キーを取得する。
        /// </summary>
        /// <returns>キー</returns>
        public string Key()
        {
            // The start time contributes only its calendar day, so two entries for the same
            // resource and segment starting on the same day at different hours produce the same
            // key.
            return GetKey(
                PlantCode,
                DivisionCode,
                ResourceCode,
                StartTime?.ToString("yyyyMMdd"),
                Segment);
        }

        /// <summary>
        /// クローンを返す。
        /// </summary>
        /// <returns>クローン</returns>
        public object Clone()
        {
            // Copies every property, Added included. String fields share their references, which
            // is harmless because strings are immutable. The result is typed as object, so callers
            // must cast it.
            return new BreakCalendar
            {
                Id = Id,
                PlantCode = PlantCode,
                DivisionCode = DivisionCode,
                ResourceCode = ResourceCode,
                BreakType = BreakType,
                StartTime = StartTime,
                EndTime = EndTime,
                Description = Description,
                Segment = Segment,
                Added = Added,
            };
        }

        /// <summary>
        /// リソースの情報から追加扱いのカレンダー情報を生成する。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="resource">リソース</param>
        /// <param name="startTime">開始日時</param>
        /// <param name="endTime">終了日時</param>
        /// <param name="segment">セグメント</param>
        /// <param name="breakType">状態</param>
        /// <returns>カレンダー情報</returns>
        public static BreakCalendar Of(
            long id, Resource resource, DateTime startTime, DateTime endTime, string segment, string breakType)
        {
            // Differs from the import constructor in that the times are non-nullable and
            // Description is not set, so it keeps its empty-string default.
            return new BreakCalendar
            {
                Id = id,
                PlantCode = resource.PlantCode,
                DivisionCode = resource.DivisionCode,
                ResourceCode = resource.ResourceCode,
                BreakType = breakType,
                StartTime = startTime,
                EndTime = endTime,
                Segment = segment,
                Added = true
            };
        }
    }
}
