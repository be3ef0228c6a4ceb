namespace SyncPlanLite.util
{
    /// <summary>
    /// Keys of the message texts that the model hands back in RequestArgs (the text itself is
    /// looked up by key in the UI).
    /// </summary>
    public static class SyncPlanResource
    {
        public const string NoWebConnection = nameof(NoWebConnection);
        public const string NotLogin = nameof(NotLogin);
        public const string NoScenarioSelect = nameof(NoScenarioSelect);
    }
}
