namespace SyncPlanLite.ports;

/// <summary>
/// IDialogService の拡張メソッド。
/// </summary>
public static class DialogServiceExtensions
{
    /// <summary>情報メッセージの表示（OK ボタンのみ）。</summary>
    public static DialogAnswer Info(this IDialogService dialog, string textId)
        => dialog.Show(textId, "Information", DialogButtons.OK, DialogIcon.Information, false, null);
}
