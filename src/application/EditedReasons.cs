namespace SyncPlanLite.application;

using ports;

/// <summary>Stamps an operation reason only when user edits are to be saved.</summary>
internal static class EditedReasons
{
    /// <summary>
    /// Returns the reason only when the session's config has SaveUserEdits set, and an empty string
    /// otherwise, so the editor receives the reason text just when user edits are being saved.
    /// </summary>
    public static string For(IPlanSession session, string reason) =>
        session.SystemConfig.SaveUserEdits ? reason : "";
}
