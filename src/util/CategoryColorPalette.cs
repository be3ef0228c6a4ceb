/*
 * Precomputes candidate colors once in parallel arrays (RGB, Lab, used flag, nearest-slot
 * distance) that share one index per candidate, then seeds the slot list. Get grows the slot list
 * lazily under one lock, and each growth step is one ExtendOne pass. Register keeps each unused
 * candidate's distance to its nearest slot up to date, so picking the next slot never rescans the
 * existing slots. All state is static and only grows, so a slot's color never changes once
 * assigned.
 */
using System;
using System.Collections.Concurrent;

namespace SyncPlanLite.util
{
    /// <summary>
    /// 범주(자원) 수에 무관하게 서로 구분되는 행 배경색 팔레트.
    /// 각 슬롯은 기존 슬롯들과의 최소 CIEDE2000 거리가 가장 큰 후보를 고른다(greedy farthest-point).
    ///
    /// 후보는 Hue 0~355°(5° 간격) × HSV S {0.45, 0.62, 0.80} × V {0.62, 0.72, 0.82}이며
    /// HslColor.ColorFromHSL로 만든다. 밝기 하한 미만의 어두운 색은 후보에서 제외한다.
    /// 첫 슬롯들은 Constants.DefaultColors를 순서대로 둔다.
    /// 후보를 모두 쓴 뒤에는 황금각 색상환으로 색을 만든다.
    /// </summary>
    public static class CategoryColorPalette
    {
        private const double CandHueStep = 5.0;           // 0,5,...,355
        private static readonly double[] CandSaturations = { 0.45, 0.62, 0.80 };
        private static readonly double[] CandLightness = { 0.62, 0.72, 0.82 };
        /// <summary>
        /// Threshold on the 0-to-1 weighted luma from Brightness; candidates below it never enter
        /// the arrays.
        /// </summary>
        private const double MinBrightness = 0.55;
        private const double GoldenAngleDegree = 137.507764; // Get(index) 폴백(슬롯 한도 후 색상 환 순회)
        private const double Pow25_7 = 6103515625.0;      // 25^7

        private static readonly object _lock = new object();
        /// <summary>
        /// Slot colors indexed by category; entries are appended and never replaced, which is what
        /// keeps a given index on the same color.
        /// </summary>
        private static readonly System.Collections.Generic.List<System.Drawing.Color> _colors =
            new System.Collections.Generic.List<System.Drawing.Color>();

        private static readonly System.Drawing.Color[] _candRgb;
        private static readonly double[][] _candLab;
        private static readonly bool[] _candUsed;
        /// <summary>
        /// For each unused candidate, the smallest CIEDE2000 distance to any slot so far.
        /// </summary>
        private static readonly double[] _candMinDist;

        static CategoryColorPalette()
        {
            var rgb = new System.Collections.Generic.List<System.Drawing.Color>();
            var lab = new System.Collections.Generic.List<double[]>();
            // 72 hues times 3 saturations times 3 values gives at most 648 candidates before the
            // brightness filter.
            for (double h = 0; h < 360.0; h += CandHueStep)
            {
                foreach (var s in CandSaturations)
                {
                    foreach (var v in CandLightness)
                    {
                        var color = HslColor.ColorFromHSL(new HslColor.Hsv { H = (float)h, S = (float)s, V = (float)v });
                        if (Brightness(color) < MinBrightness)
                        {
                            continue;
                        }
                        rgb.Add(color);
                        lab.Add(RgbToLab(color));
                    }
                }
            }
            _candRgb = rgb.ToArray();
            _candLab = lab.ToArray();
            _candUsed = new bool[_candRgb.Length];
            _candMinDist = new double[_candRgb.Length];
            for (var i = 0; i < _candMinDist.Length; ++i)
            {
                _candMinDist[i] = double.MaxValue;
            }

            // 첫 슬롯들은 기본 색을 순서대로 둔다
            foreach (var seed in Constants.DefaultColors)
            {
                // Seeds do not mark any candidate as used; a candidate identical to a seed gets
                // distance 0 and is therefore picked last.
                Register(seed, RgbToLab(seed));
            }
        }

        /// <summary>범주 슬롯 색 — 같은 인덱스는 항상 같은 색</summary>
        public static System.Drawing.Color Get(int index)
        {
            if (index < 0)
            {
                // Negative indexes share slot 0's color.
                index = 0;
            }
            lock (_lock)
            {
                // The empty body is intended, since ExtendOne does the work; example: with 10
                // slots, Get(12) extends three times. The loop stops early once every candidate is
                // used.
                while (_colors.Count <= index && ExtendOne())
                {
                }
                // Past exhaustion the color is computed on each call and never stored, but it
                // depends only on the index, so it stays stable.
                return index < _colors.Count ? _colors[index] : GoldenAngleFallback(index);
            }
        }

        private static void Register(System.Drawing.Color rgb, double[] lab)
        {
            _colors.Add(rgb);
            // 미사용 후보별 최소 거리를 새 슬롯 기준으로 갱신
            for (var i = 0; i < _candRgb.Length; ++i)
            {
                // Used candidates are already slots, so their distances no longer matter.
                if (_candUsed[i])
                {
                    continue;
                }
                var d = Ciede2000(_candLab[i], lab);
                if (d < _candMinDist[i])
                {
                    _candMinDist[i] = d;
                }
            }
        }

        // 미사용 후보 중 현재 슬롯 집합까지의 최소 거리가 가장 큰 것을 고른다(greedy farthest-point)
        private static bool ExtendOne()
        {
            var best = -1;
            var bestDist = -1.0;
            for (var i = 0; i < _candRgb.Length; ++i)
            {
                if (_candUsed[i])
                {
                    continue;
                }
                // The strict comparison sends ties to the lowest index, which makes the slot order
                // deterministic.
                if (_candMinDist[i] > bestDist)
                {
                    bestDist = _candMinDist[i];
                    best = i;
                }
            }
            // Happens only when every candidate is already used.
            if (best < 0)
            {
                return false;
            }
            _candUsed[best] = true;
            Register(_candRgb[best], _candLab[best]);
            return true;
        }

        private static System.Drawing.Color GoldenAngleFallback(int index)
        {
            // Example: index 3 gives 412.523 % 360 = 52.52 degrees.
            var hue = index * GoldenAngleDegree % 360.0;
            return HslColor.ColorFromHSL(new HslColor.Hsv { H = (float)hue, S = 0.7f, V = 0.72f });
        }

        private static double Brightness(System.Drawing.Color c)
        {
            // The weights sum to 1, but dividing by 256 makes pure white come out at about 0.996.
            return (c.R * 0.299 + c.G * 0.587 + c.B * 0.114) / 256.0;
        }

        private static double[] RgbToLab(System.Drawing.Color c)
        {
            // sRGB gamma expansion to linear components.
            var r = Pivot(c.R / 255.0);
            var g = Pivot(c.G / 255.0);
            var b = Pivot(c.B / 255.0);
            // Linear sRGB to CIE XYZ under the D65 white point, which is then divided out below.
            var x = r * 0.4124564 + g * 0.3575761 + b * 0.1804375;
            var y = r * 0.2126729 + g * 0.7151522 + b * 0.0721750;
            var z = r * 0.0193339 + g * 0.1191920 + b * 0.9503041;
            var fx = LabF(x / 0.95047);
            var fy = LabF(y / 1.0);
            var fz = LabF(z / 1.08883);
            return new double[] { 116.0 * fy - 16.0, 500.0 * (fx - fy), 200.0 * (fy - fz) };
        }

        private static double Pivot(double c)
        {
            return c <= 0.04045 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }

        private static double LabF(double t)
        {
            // The CIE Lab function: cube root above the threshold, a linear segment below it.
            return t > 0.008856 ? Math.Pow(t, 1.0 / 3.0) : 7.787 * t + 16.0 / 116.0;
        }

        // 표준 CIEDE2000
        private static double Ciede2000(double[] lab1, double[] lab2)
        {
            var l1 = lab1[0];
            var a1 = lab1[1];
            var b1 = lab1[2];
            var l2 = lab2[0];
            var a2 = lab2[1];
            var b2 = lab2[2];
            var lBar = (l1 + l2) / 2.0;
            var c1 = Math.Sqrt(a1 * a1 + b1 * b1);
            var c2 = Math.Sqrt(a2 * a2 + b2 * b2);
            var cBar = (c1 + c2) / 2.0;
            var g = cBar > 0 ? 0.5 * (1 - Math.Sqrt(Math.Pow(cBar, 7) / (Math.Pow(cBar, 7) + Pow25_7))) : 0.0;
            var aP1 = (1 + g) * a1;
            var aP2 = (1 + g) * a2;
            var cP1 = Math.Sqrt(aP1 * aP1 + b1 * b1);
            var cP2 = Math.Sqrt(aP2 * aP2 + b2 * b2);
            var cBarP = (cP1 + cP2) / 2.0;
            var h1 = Hue(aP1, b1);
            var h2 = Hue(aP2, b2);
            var deltaL = l2 - l1;
            var deltaC = cP2 - cP1;
            double deltaHAngle;
            // The hue is undefined when either chroma is zero, so the hue difference counts as 0.
            if (cP1 * cP2 == 0)
            {
                deltaHAngle = 0.0;
            }
            else
            {
                deltaHAngle = h2 - h1;
                // Wraps the difference into the range -180 to 180; example: h1 350 and h2 10 give
                // -340, which becomes +20.
                if (deltaHAngle > 180) deltaHAngle -= 360;
                else if (deltaHAngle < -180) deltaHAngle += 360;
            }
            var deltaH = 2 * Math.Sqrt(cP1 * cP2) * Math.Sin(Rad(deltaHAngle / 2.0));
            double hBarP;
            if (cP1 * cP2 == 0)
            {
                hBarP = h1 + h2;
            }
            else if (Math.Abs(h1 - h2) > 180)
            {
                // Example: h1 350 and h2 10 sum to 360, which is not below 360, so the mean hue is
                // (360 - 360) / 2 = 0 rather than 180.
                hBarP = (h1 + h2 < 360) ? (h1 + h2 + 360) / 2.0 : (h1 + h2 - 360) / 2.0;
            }
            else
            {
                hBarP = (h1 + h2) / 2.0;
            }
            var t = 1 - 0.17 * Math.Cos(Rad(hBarP - 30)) + 0.24 * Math.Cos(Rad(2 * hBarP))
                    + 0.32 * Math.Cos(Rad(3 * hBarP + 6)) - 0.20 * Math.Cos(Rad(4 * hBarP - 63));
            // Rotation term peaking in the blue region around 275 degrees; together with rc it
            // forms the cross term rt.
            var deltaTheta = 30 * Math.Exp(-Math.Pow((hBarP - 275) / 25.0, 2));
            var rc = cBarP > 0 ? 2 * Math.Sqrt(Math.Pow(cBarP, 7) / (Math.Pow(cBarP, 7) + Pow25_7)) : 0.0;
            var sl = 1 + 0.015 * Math.Pow(lBar - 50, 2) / Math.Sqrt(20 + Math.Pow(lBar - 50, 2));
            var sc = 1 + 0.045 * cBarP;
            var sh = 1 + 0.015 * cBarP * t;
            var rt = -Math.Sin(Rad(2 * deltaTheta)) * rc;
            return Math.Sqrt(Math.Pow(deltaL / sl, 2) + Math.Pow(deltaC / sc, 2)
                             + Math.Pow(deltaH / sh, 2) + rt * (deltaC / sc) * (deltaH / sh));
        }

        private static double Hue(double aP, double bP)
        {
            if (aP == 0 && bP == 0)
            {
                return 0.0;
            }
            var deg = Deg(Math.Atan2(bP, aP));
            // Maps atan2's -180 to 180 range onto 0 to 360.
            return deg < 0 ? deg + 360 : deg;
        }

        private static double Rad(double deg)
        {
            return deg * Math.PI / 180.0;
        }

        private static double Deg(double rad)
        {
            return rad * 180.0 / Math.PI;
        }
    }
}
