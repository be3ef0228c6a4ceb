/*
 * Shows one legend entry, a 10-pixel color square and a label, filled from Color and ItemCode when
 * the control loads.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SyncPlanLite.view.control
{
    public partial class SingleLegend : UserControl
    {
        public Color Color { get; set; }
        public string ItemCode { get; set; } = string.Empty;
        private static readonly int buttomMargin = 10;

        //생성자
        public SingleLegend()
        {
            InitializeComponent();
        }

        //로드된 후
        protected virtual void SingleLegend_Load(object sender, EventArgs e)
        {
            this.colorBox.BackColor = Color;
            this.label.Text = ItemCode;
        }

        //label의 텍스트값이 바뀐 후
        protected virtual void Label_TextChanged(object sender, EventArgs e)
        {
            // The label wraps within the width less 30 pixels, and the control grows to the label
            // height plus 10, so a 15-pixel label gives 25.
            this.label.MaximumSize = new Size(Width - 30, 0);
            Height = this.label.Height + buttomMargin;
        }
    }
}
