using NodaTime;

namespace SyncPlanLite.view.control.gantt.sync.mapper;

/// <summary>System.DateTime ↔ NodaTime (LocalDate/LocalTime) 変換ヘルパー</summary>
public static class NodaTimeConvert
{
    /// <summary>System.DateTime → LocalDate変換</summary>
    public static LocalDate ToLocalDate(DateTime dt) => LocalDate.FromDateTime(dt.Date);

    /// <summary>System.DateTime → LocalTime変換（時刻部分のみ）</summary>
    public static LocalTime ToLocalTime(DateTime dt) => LocalTime.FromTicksSinceMidnight(dt.TimeOfDay.Ticks);

    /// <summary>TimeSpanのTicksからLocalTimeを生成</summary>
    public static LocalTime LocalTimeFromTicks(long ticks) => LocalTime.FromTicksSinceMidnight(ticks);
}
