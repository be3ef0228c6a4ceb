using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using System;
using System.Windows.Forms;

namespace SyncPlanLite.view.form
{
    public partial class QuantityEditForm : EscForm
    {
        private decimal _oldValue;

        public bool Dirty { get; set; }

        public QuantityEditForm(ControlTextExtender textExtender, Resource resource)
        {
            InitializeComponent();

            _textExtender = textExtender;

            // The quantity must lie within the control's Minimum and Maximum, or assigning Value
            // throws. The designer leaves them at 0 to 100, so Maximum is widened to what a
            // resource quantity can hold.
            // The old value is kept first: setting Value raises ValueChanged, which compares with it.
            _oldValue = resource.Quantity;
            numericUpDown1.Maximum = int.MaxValue;
            numericUpDown1.Value = resource.Quantity;

            label.Text = resource.ResourceName;

            _textExtender.UpdateControl(this, "Edit");
            _textExtender.UpdateControl(quantityLabel, "ResourceQuantity");
            _textExtender.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");

            ActiveControl = numericUpDown1;
            
            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;
        }

        public decimal GetQuantity()
        {
            return numericUpDown1.Value;
        }

        private void NumericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            // Dirty is never reset here, so it stays true even if the user returns to the original
            // value.
            if (numericUpDown1.Value != _oldValue)
            {
                Dirty = true;
            }
        }
    }
}
