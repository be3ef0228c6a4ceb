namespace SyncPlanLite.util;

/// <summary>
/// Height of a dialog laid out from top to bottom: the sum of its parts (the frame, the layout
/// rows, the button panel, margins).
/// </summary>
public static class FormSize
{
    public static int GetHeight(params int[] heights) => heights.Sum();
}
