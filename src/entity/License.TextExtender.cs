/*
 * Picks one of three message templates, looked up by key through the text extender, and fills it
 * with the expiry date, the days past expiry, or both.
 */
namespace SyncPlanLite.entity
{
    using SyncPlanLite.util;

    // The expiry notice of License worded through the ControlTextExtender (DevExpress UI).
    public partial class License
    {
        public string GetNotificationMessage(ControlTextExtender textExtender)
        {
            // Checked first, so a license past expiration never gets the login-not-possible
            // message even if that check would also hold.
            if (IsAfterExpiration())
            {
                return string.Format(textExtender.GetString("AfterExpirationMsg"), GetStringExpireDate(), GetStringDaysAfterExpiration());
            }

            if (IsLoginNotPossible())
            {
                return string.Format(textExtender.GetString("LoginNotPossibleMsg"), GetStringDaysAfterExpiration());
            }

            // Reached only when neither check holds.
            return string.Format(textExtender.GetString("BeforeExpirationMsg"), GetStringExpireDate());
        }
    }
}
