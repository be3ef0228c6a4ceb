using System.Linq;

namespace SyncPlanLite.util
{
    public static class TimestampUtil
    {
        /// <summary>
        /// 타임스탬프 문자열이 10자리 숫자이고 앞 6자리가 유효한 "DDHHmm"인지 검사합니다.
        /// </summary>
        /// <param name="timestamp">검사할 타임스탬프</param>
        /// <returns>유효하면 true, 아니면 false</returns>
        public static bool IsValidTimestampFormat(string timestamp)
        {
            // 1. 길이가 10자인지 확인
            if (timestamp.Length != 10)
                return false;

            // 2. 모든 문자가 숫자인지 확인
            if (!timestamp.All(char.IsDigit))
                return false;

            // 3. 유효한 범위인지 판별 (DD:01-31, HH:00-23, mm:00-59)
            int day = int.Parse(timestamp.Substring(0, 2));
            // The day is not checked against the month, so 31 passes for any month. Digits 7 to 10
            // are never checked.
            if (day is < 1 or > 31) return false;

            int hour = int.Parse(timestamp.Substring(2, 2));
            if (hour is < 0 or > 23) return false;

            int min = int.Parse(timestamp.Substring(4, 2));
            if (min is < 0 or > 59) return false;

            return true;
        }
    }
}
