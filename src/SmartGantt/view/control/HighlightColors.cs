using System.Drawing;

namespace SmartGantt.view.control
{
    /// <summary>
    /// The two ends of a highlighted row's gradient (BackColor, BackColor2) in MultiDataGrid.
    /// </summary>
    public readonly struct HighlightColors
    {
        /// <summary>The first highlight of a grid that has no configured colours.</summary>
        public static readonly HighlightColors DefaultPrimary = new HighlightColors(Color.LightYellow, Color.LightYellow);

        /// <summary>The second highlight of a grid that has no configured colours.</summary>
        public static readonly HighlightColors DefaultSecondary = new HighlightColors(Color.LightPink, Color.LightPink);

        public HighlightColors(Color start, Color end)
        {
            Start = start;
            End = end;
        }

        public Color Start { get; }

        public Color End { get; }
    }
}
