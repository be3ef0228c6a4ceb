/*
 * Converts hue, saturation and lightness values to opaque RGB colours with the usual HSL formulas.
 * The constructor treats an integer as a hue in degrees and stores the fully saturated colour at
 * the given lightness. SetHue reconverts an existing colour from its hue, its saturation and its
 * luma.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SyncPlanLite.util
{
    public class HslColor
    {
        public struct Hsv
        {
            public float H { get; set; }
            public float S { get; set; }
            public float V { get; set; }
        }

        private readonly Color rgbColor;

        public HslColor(int hashCode, double value = 0.85)
        {
            Hsv hsv = new Hsv() { H = hashCode, S = 1f, V = (float)value };
            rgbColor = ColorFromHSL(hsv);
        }
        public Color GetRgbColor() { return rgbColor; }

        public Color SetHue(Color oldColor)
        {
            return ColorFromHSL(new Hsv() { H = oldColor.GetHue(), S = oldColor.GetSaturation(), V = GetBrightness(oldColor) });
        }

        public static Color ColorFromHSL(Hsv hsl)
        {
            // With zero saturation the lightness is scaled to a channel byte, giving a grey.
            if (hsl.S == 0f)
            {
                int BlackAndWhiteValue = (int)(hsl.V * 255.0);
                return Color.FromArgb(255, BlackAndWhiteValue, BlackAndWhiteValue, BlackAndWhiteValue);
            }
            double C, m1, m2;
            double H = hsl.H / 360.0;

            // With the default lightness 0.85 and saturation 1, m2 is 1.0 and m1 is 0.7, so every
            // channel lies between 178 and 255 and the result is a light colour.
            m2 = (hsl.V < 0.5) ? hsl.V * (1f + hsl.S) : hsl.V + hsl.S - hsl.V * hsl.S;
            m1 = 2.0 * hsl.V - m2;

            C = 255.0 * RGBChannelFromHue(m1, m2, (H + (1.0 / 3.0)));
            int R = (int)C;
            C = 255.0 * RGBChannelFromHue(m1, m2, H);
            int G = (int)C;
            C = 255.0 * RGBChannelFromHue(m1, m2, (H - (1.0 / 3.0)));
            int B = (int)C;
            return Color.FromArgb(255, R, G, B);
        }

        private static double RGBChannelFromHue(double m1, double m2, double h)
        {
            // Wraps any hue, including large or negative integer-based ones, into [0,1). For
            // example, -1.5 becomes -0.5 after the modulo and 0.5 after the correction.
            h = (h + 1.0) % 1.0;
            if (h < 0) h += 1;
            if (h * 6 < 1) return m1 + (m2 - m1) * 6 * h;
            else if (h * 2 < 1) return m2;
            else if (h * 3 < 2) return m1 + (m2 - m1) * 6 * ((2.0 / 3.0) - h);
            else return m1;
        }

        private float GetBrightness(Color c)
        {
            // Weighted luma of the three channels, scaled to roughly 0 to 1, which SetHue passes
            // in as lightness.
            return (c.R * 0.299f + c.G * 0.587f + c.B * 0.114f) / 256;
        }
    }
}
