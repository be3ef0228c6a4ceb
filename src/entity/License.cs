/*
 * Holds a license's expiry date and its warning and grace thresholds in days, and answers expiry
 * questions by comparing whole calendar days against the moment the instance was created. Days
 * until expiry drive the display and notify warnings, while days past expiry drive the grace
 * window and the login block. With the default of 30, login stays possible until 30 days after
 * expiry and is blocked from day 31 onward.
 */
namespace SyncPlanLite.entity
{
    using System;
    using SyncPlanLite.util;

    public partial class License
    {
        private const int DefaultDisplayExpiration = 30;
        private const int DefaultNotifyExpiration = 15;
        private const int DefaultLoginNotPossible = 30;
        private const int DefaultSmartGanttUserLimit = 1;
        public const int DefaultSmartGanttLicenseLimit = 100;

        public DateTime ExpireDate { get; set; } = new DateTime(2099, 12, 31);
        public int DisplayExpiration { get; set; } = DefaultDisplayExpiration;
        public int NotifyExpiration { get; set; } = DefaultNotifyExpiration;
        public int LoginNotPossible { get; set; } = DefaultLoginNotPossible;
        public int SmartGanttUserLimit { get; set; } = DefaultSmartGanttUserLimit;
        public int SmartGanttLicenseLimit { get; set; } = DefaultSmartGanttLicenseLimit;

        public string Site { get; set; } = string.Empty;
        public string Issued { get; set; } = string.Empty;

        /// <summary>
        /// Captured once when the object is constructed, so a long-lived instance keeps evaluating
        /// expiry against that creation moment, not the present.
        /// </summary>
        private DateTime CurrentDate { get; } = DateTime.Now;

        public License()
        {
        }

        public License(
            DateTime expirationDate,
            int displayExpiration = DefaultDisplayExpiration,
            int notifyExpiration = DefaultNotifyExpiration,
            int loginNotPossible = DefaultLoginNotPossible,
                int smartGanttUserLimit = DefaultSmartGanttUserLimit,
                int smartGanttLicenseLimit = DefaultSmartGanttLicenseLimit)
        {
            ExpireDate = expirationDate;
            DisplayExpiration = displayExpiration;
            NotifyExpiration = notifyExpiration;
            LoginNotPossible = loginNotPossible;
            SmartGanttUserLimit = smartGanttUserLimit;
            SmartGanttLicenseLimit = smartGanttLicenseLimit;
        }

        public bool IsDisplayExpiration()
        {
            var difference = GetDifferenceDays(ExpireDate, CurrentDate);
            return difference <= DisplayExpiration;
        }

        /// <summary>
        /// Compares dates only, ignoring the time of day. The result is negative when the first
        /// date is earlier.
        /// </summary>
        private static int GetDifferenceDays(DateTime dateTime, DateTime dateTime2)
        {
            TimeSpan difference = dateTime.Date - dateTime2.Date;
            return difference.Days;
        }

        public bool IsNotifyExpiration()
        {
            var difference = GetDifferenceDays(ExpireDate, CurrentDate);
            return difference <= NotifyExpiration;
        }

        /// <summary>
        /// For example, on day 30 after expiry the difference equals LoginNotPossible and this
        /// returns false; it returns true from day 31.
        /// </summary>
        public bool IsLoginNotPossible()
        {
            var difference = GetDifferenceDays(CurrentDate, ExpireDate);
            return difference > LoginNotPossible;
        }

        /// <summary>
        /// True on the expiry day itself and through the last day on which login is still allowed;
        /// false before expiry.
        /// </summary>
        public bool IsAfterExpiration()
        {
            var difference = GetDifferenceDays(CurrentDate, ExpireDate);
            return difference >= 0 && difference <= LoginNotPossible;
        }

        private string GetStringDaysAfterExpiration()
        {
            // This is the last day on which IsLoginNotPossible still returns false.
            var daysAfterExpiration = ExpireDate.AddDays(LoginNotPossible);
            return $"{daysAfterExpiration:yyyy-MM-dd}";
        }

        public string GetStringExpireDate()
        {
            return $"{ExpireDate:yyyy-MM-dd}";
        }

        public int GetLicenseLimit()
        {
            return SmartGanttLicenseLimit;
        }
    }
}
