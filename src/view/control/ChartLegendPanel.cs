/*
 * Stacks SingleLegend rows docked to the top of a user control. Each add grows the panel by the
 * row's height, and each remove shrinks it by the same amount, so the panel stays just tall enough
 * for its rows. Count reports how many SingleLegend rows are currently held.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SyncPlanLite.view.control
{
    public class ChartLegendPanel : UserControl
    {
        private IContainer components;

        public ChartLegendPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A zero or negative w falls back to the panel's width, so w = 0 on a 354-wide panel gives
        /// a 354-wide row.
        /// </summary>
        public void AddLegend(string itemCode, Color color, int w = 0)
        {
            SingleLegend legend = new SingleLegend()
            {
                ItemCode = itemCode,
                Color = color,
                Width = (w > 0 ? w : this.Width),
                Name = itemCode,
                Dock = DockStyle.Top,
                Height = 15
            };
            this.Controls.Add(legend);
            // Moving the new row to the front of the z-order makes it dock after the existing
            // rows, so it appears below them.
            legend.BringToFront();
            legend.ResumeLayout(false);
            legend.PerformLayout();
            // The panel grows by 15 for each row, and RemoveLegend subtracts the same height.
            this.Height += legend.Height;
        }

        public void RemoveLegend(string itemCode = null)
        {
            // Find matches on Name, which AddLegend sets to the item code, and it searches nested
            // controls too. A null code selects every SingleLegend instead. Both branches build an
            // array first, so removing controls does not disturb the loop.
            foreach (var ctrl in (itemCode != null ? this.Controls.Find(itemCode, true) : this.Controls.OfType<SingleLegend>().ToArray()))
            {
                this.Controls.Remove(ctrl);
                // Only SingleLegend matches shrink the panel and are disposed.
                if (ctrl is SingleLegend legend) {
                    this.Height -= legend.Height;
                    legend.Dispose();
                }
            }
        }

        public int Count => this.Controls.OfType<SingleLegend>().Count();

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChartLegendPanel
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
            this.AutoScaleDimensions = new SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ChartLegendPanel";
            this.Size = new System.Drawing.Size(354, 10);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
