namespace SyncPlanLite.util
{
    /// <summary>
    /// Whether the program's own API server is reached with its private certificate
    /// (SystemConfiguration.Web.UseCertificate), set when the system settings are applied.
    /// Nothing in the sources reads it yet.
    /// </summary>
    public static class InternalServerTrust
    {
        public static bool UsePrivateCertificate { get; set; }
    }
}
