namespace SyncPlanLite.util;

public partial class ControlTextExtender
{
   /// <summary>
   /// The answers a MessageBoxButtons choice offers, in the order the message box shows them.
   /// </summary>
   private static IEnumerable<DialogResult> CreateButtons(MessageBoxButtons buttons) => buttons switch
   {
      MessageBoxButtons.OKCancel => [DialogResult.OK, DialogResult.Cancel],
      MessageBoxButtons.AbortRetryIgnore => [DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore],
      MessageBoxButtons.YesNoCancel => [DialogResult.Yes, DialogResult.No, DialogResult.Cancel],
      MessageBoxButtons.YesNo => [DialogResult.Yes, DialogResult.No],
      MessageBoxButtons.RetryCancel => [DialogResult.Retry, DialogResult.Cancel],
      _ => [DialogResult.OK]
   };
}
