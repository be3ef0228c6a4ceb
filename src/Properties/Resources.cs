/*
 * Gives the program's icons and pictures as read-only properties that build their value on every
 * read and never cache it. Every icon property returns the UTF-8 bytes of the same minimal 32 by
 * 32 SVG document. Every picture property returns a new blank GDI+ bitmap of a fixed size. Two
 * pictures differ only in their dimensions, and two icons do not differ at all.
 */
using System.Text;

namespace SyncPlanLite.Properties
{
    /// <summary>
    /// The program's images. The icon and logo art is not part of the sources, so each icon is a
    /// plain empty SVG document and each picture a plain bitmap of its size.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Encodes the SVG text again on each call, so every caller gets its own array and can
        /// change it without affecting any other icon.
        /// </summary>
        private static byte[] Icon() =>
            Encoding.UTF8.GetBytes("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"32\" height=\"32\" viewBox=\"0 0 32 32\"/>");

        /// <summary>
        /// Allocates a new Bitmap on each call; the caller owns it and must dispose of it.
        /// </summary>
        private static Bitmap Picture(int width, int height) => new Bitmap(width, height);

        /// <summary>
        /// All icon properties below go through Icon(), so they return equal bytes whatever their
        /// name.
        /// </summary>
        internal static byte[] actions_deletecircled => Icon();
        internal static byte[] actions_info => Icon();
        internal static byte[] actions_question => Icon();
        internal static byte[] actions_refresh => Icon();
        internal static byte[] context_Appearance => Icon();
        internal static byte[] context_Clip => Icon();
        internal static byte[] context_Copy => Icon();
        internal static byte[] context_Cut => Icon();
        internal static byte[] context_DeleteList => Icon();
        internal static byte[] context_DifferentFirstPage => Icon();
        internal static byte[] context_DifferentOddEvenPages => Icon();
        internal static byte[] context_Document => Icon();
        internal static byte[] context_ExpandCollapse => Icon();
        internal static byte[] context_FillLeft => Icon();
        internal static byte[] context_FilterQuery => Icon();
        internal static byte[] context_FixFillLeft => Icon();
        internal static byte[] context_FixPreviousTask => Icon();
        internal static byte[] context_MergeCells => Icon();
        internal static byte[] context_Paste => Icon();
        internal static byte[] context_Product_Group => Icon();
        internal static byte[] context_ShowLegendOutsideHorizontalTopLeft => Icon();
        internal static byte[] context_SplitCells => Icon();
        internal static byte[] context_TimeEdit => Icon();
        internal static byte[] context_UnFixPreviousTask => Icon();
        internal static byte[] context_Unfix => Icon();
        internal static byte[] context_dailyWorktime => Icon();
        internal static byte[] context_dailyWorktimeDelete => Icon();
        internal static byte[] context_fix => Icon();
        internal static byte[] context_switch => Icon();
        internal static byte[] login_key => Icon();
        internal static byte[] login_user => Icon();
        internal static byte[] security_warning => Icon();

        /// <summary>
        /// The sizes are fixed: the logo is 160 by 40, the small logo 120 by 30, and each notify
        /// picture 64 by 64. Reading a property twice gives two separate bitmaps.
        /// </summary>
        internal static Bitmap logo_white_text => Picture(160, 40);
        internal static Bitmap logo_with_text_small => Picture(120, 30);
        internal static Bitmap notify_cancel_64x64 => Picture(64, 64);
        internal static Bitmap notify_information_64x64 => Picture(64, 64);
        internal static Bitmap notify_question_64x64 => Picture(64, 64);
        internal static Bitmap notify_warning_64x64 => Picture(64, 64);
    }
}
