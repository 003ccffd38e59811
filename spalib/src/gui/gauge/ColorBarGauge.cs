using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using spalib.scorecard;
using VeltaRen;

namespace spalib.gui.gauge
{
    /// <summary>
    /// A bar across the criteria's scale in the colours its grading gives each part, with a mark at
    /// the score. The strip shows it as a control; printing and the PowerPoint export draw it with
    /// Draw.
    /// </summary>
    public class ColorBarGauge : Control
    {
        private Criteria crit;
        private Score score;

        public ColorBarGauge(Criteria crit, Score score)
        {
            this.crit = crit;
            this.score = score;
            this.Size = new Size(200, 24);
            this.DoubleBuffered = true;
            this.BackColor = Color.White;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics, 0, 2, Width - 1, Height - 5, crit, score, true);
        }

        public static void Draw(Graphics g, int x, int y, int width, int height, Criteria crit, Score score)
        {
            Draw(g, x, y, width, height, crit, score, false);
        }

        /// <summary>
        /// Draws the gauge in the rectangle; with showValue the score's value is written at its
        /// right end.
        /// </summary>
        public static void Draw(Graphics g, int x, int y, int width, int height, Criteria crit, Score score, bool showValue)
        {
            double value = Value(crit, score);
            int barWidth = showValue ? width - 45 : width;
            double low = Math.Min(crit.ScaleLeft, value);
            double high = Math.Max(crit.ScaleRight, value);
            if (high <= low)
            {
                high = low + 1;
            }

            int left = x;
            foreach (KeyValuePair<double, Color> zone in Zones(crit, value))
            {
                int right = x + (int)(barWidth * (Math.Min(Math.Max(zone.Key, low), high) - low) / (high - low));
                using (Brush brush = new SolidBrush(zone.Value))
                {
                    g.FillRectangle(brush, left, y, right - left, height);
                }
                left = right;
            }
            g.DrawRectangle(Pens.Gray, x, y, barWidth, height);

            int mark = x + (int)(barWidth * (value - low) / (high - low));
            g.FillRectangle(Brushes.Black, mark - 1, y - 1, 3, height + 2);

            if (showValue)
            {
                using (Font font = new Font("Tahoma", 8))
                {
                    g.DrawString(value.ToString("0.##"), font, Brushes.Black, x + barWidth + 4, y + (height - font.Height) / 2);
                }
            }
        }

        /// <summary>
        /// The figure that is graded: the matched count for a Count, Raw for a Ratio, else the
        /// percent.
        /// </summary>
        private static double Value(Criteria crit, Score score)
        {
            switch (crit.ScoreType)
            {
                case ScoreType.Count:
                    return score.Matched;
                case ScoreType.Ratio:
                    return score.Raw;
                default:
                    return score.Percent;
            }
        }

        /// <summary>
        /// The colour zones from left to right, each up to its key, by the same rules as the
        /// strip's light; a StartOK gauge is all in the colour of its value.
        /// </summary>
        private static List<KeyValuePair<double, Color>> Zones(Criteria crit, double value)
        {
            List<KeyValuePair<double, Color>> zones = new List<KeyValuePair<double, Color>>();
            bool greenTo0 = crit.Grading == GradingType.GreenTo0 || crit.Grading == GradingType.StartOK;
            Color yellow = crit.ScoreColorCount == 2 ? (greenTo0 ? Color.Green : Color.Red) : Color.Gold;
            if (crit.Grading == GradingType.NoIntermediate)
            {
                zones.Add(new KeyValuePair<double, Color>(double.MaxValue, Color.Gray));
            }
            else if (crit.Grading == GradingType.Range)
            {
                double inner = crit.MiddleValue, outer = crit.MiddleValue + crit.EndValue;
                zones.Add(new KeyValuePair<double, Color>(crit.LeftValue - outer, Color.Red));
                zones.Add(new KeyValuePair<double, Color>(crit.LeftValue - inner, yellow));
                zones.Add(new KeyValuePair<double, Color>(crit.LeftValue + inner, Color.Green));
                zones.Add(new KeyValuePair<double, Color>(crit.LeftValue + outer, yellow));
                zones.Add(new KeyValuePair<double, Color>(double.MaxValue, Color.Red));
            }
            else if (crit.Grading == GradingType.StartOK)
            {
                zones.Add(new KeyValuePair<double, Color>(double.MaxValue, value == 0 ? Color.Green : Color.Red));
            }
            else
            {
                zones.Add(new KeyValuePair<double, Color>(crit.LeftValue, greenTo0 ? Color.Green : Color.Red));
                zones.Add(new KeyValuePair<double, Color>(crit.MiddleValue, yellow));
                zones.Add(new KeyValuePair<double, Color>(double.MaxValue, greenTo0 ? Color.Red : Color.Green));
            }
            return zones;
        }
    }
}
