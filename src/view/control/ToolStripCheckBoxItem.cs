/*
 * Hosts a CheckBox in a tool strip and exposes its Checked state; the checkbox's CheckedChanged is
 * relayed as this item's CheckedChanged, with the checkbox as sender.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace SyncPlanLite.view.control
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripCheckBoxItem : ToolStripControlHost
    {
        private readonly CheckBox checkbox;

        public ToolStripCheckBoxItem() : base(new CheckBox())
        {
            checkbox = (CheckBox)Control;
            checkbox.CheckedChanged += CheckChange;
        }

        public ToolStripCheckBoxItem(string name) : base(new CheckBox())
        {
            Name = name;
            checkbox = (CheckBox)Control;
            checkbox.CheckedChanged += CheckChange;
        }

        /// <summary>
        /// Setting Checked to a new value raises CheckedChanged through the relay, just as a user
        /// click does.
        /// </summary>
        public bool Checked {
            get { return checkbox.Checked; }
            set { checkbox.Checked = value; }
        }

        public event EventHandler CheckedChanged;

        private void CheckChange(Object sender, EventArgs e)
        {
            CheckedChanged?.Invoke(sender, e);
        }
    }
}
