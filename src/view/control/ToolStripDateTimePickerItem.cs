/*
 * Wraps a short-format DateTimePicker inside a transparent Panel so it can sit in a ToolStrip as
 * one item. The base host owns the panel, and the picker is added to it as a child. The public
 * properties reach through to the picker rather than to the panel. The picker's KeyUp, Leave and
 * ValueChanged events are raised again from this item.
 */
using System.Windows.Forms.Design;

namespace SyncPlanLite.view.control
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripDateTimePickerItem : ToolStripControlHost
    {
        private readonly Panel controlPanel;
        private readonly DateTimePicker picker = new DateTimePicker();

        public ToolStripDateTimePickerItem()
            : base(new Panel())
        {
            // Control returns the panel given to the base constructor, so the cast holds.
            controlPanel = (Panel)Control;
            controlPanel.BackColor = Color.Transparent;
            // With AutoSize off, the item keeps the fixed 86 by 21 size instead of measuring its
            // content.
            AutoSize = false;
            controlPanel.Size = new Size(86, 21);
            picker.Format = DateTimePickerFormat.Short;
            picker.Size = new Size(86, 21);

            picker.KeyUp += OnKeyUp;
            picker.Leave += OnLeave;
            picker.ValueChanged += OnValueChanged;
            controlPanel.Controls.Add(picker);
        }

        public DateTime Value
        {
            get => picker.Value;
            // DateTimePicker throws ArgumentOutOfRangeException for a value outside MinDate to
            // MaxDate, so set the range before the value.
            set => picker.Value = value;
        }

        public DateTimePickerFormat Format
        {
            get => picker.Format;
            set => picker.Format = value;
        }

        public bool PickerFocused
        {
            get => picker.Focused;
        }

        public Size PickerSize
        {
            get => picker.Size;
            // Resizes only the inner picker; the panel keeps the 86 by 21 size set in the
            // constructor.
            set => picker.Size = value;
        }

        public DateTime MaxDate
        {
            get => picker.MaxDate;
            set => picker.MaxDate = value;
        }

        public DateTime MinDate
        {
            get => picker.MinDate;
            set => picker.MinDate = value;
        }

        public string CustomFormat
        {
            get => picker.CustomFormat;
            // Takes effect only while Format is Custom.
            set => picker.CustomFormat = value;
        }

        public bool PickerEnabled
        {
            get => picker.Enabled;
            set => picker.Enabled = value;
        }

        protected override void OnSubscribeControlEvents(Control control)
        {
            base.OnSubscribeControlEvents(control);
        }

        protected override void OnUnsubscribeControlEvents(Control control)
        {
            base.OnUnsubscribeControlEvents(control);
        }

        public event KeyEventHandler? KeyUp;
        public event EventHandler? Leave;
        public event EventHandler? ValueChanged;

        private void OnKeyUp(object? sender, KeyEventArgs e)
        {
            // The sender is replaced by this item, so handlers never see the inner picker.
            KeyUp?.Invoke(this, e);
        }

        private void OnLeave(object? sender, EventArgs e)
        {
            Leave?.Invoke(this, e);
        }

        private void OnValueChanged(object? sender, EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }
    }
}
