/*
 * Wraps four DevExpress buttons (Save, Ok, Cancel, Optional) in one reusable panel and exposes
 * their visibility, caption, enabled state and images as designer-editable properties, each of
 * which reads and writes the inner button directly with no copy held here. Clicks on the inner
 * buttons are re-raised as panel events with the panel as sender, so hosting forms subscribe to
 * OkClick and the like instead of reaching into the buttons. The inner StackPanel lays out right
 * to left, and Cancel is added first, so Cancel sits at the far right, followed leftward by Ok,
 * Save and Optional.
 */
using DevExpress.Utils.Design;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;

namespace SyncPlanLite.view.control
{
    public partial class ButtonPanel : XtraUserControl
    {
        /// <summary>
        /// InitializeComponent must run before any property below is touched, because every
        /// property dereferences a button field that it creates.
        /// </summary>
        public ButtonPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The DefaultValue attributes in this group match the designer setup (Ok and Cancel
        /// visible, Save and Optional hidden), so the designer writes a visibility setting into the
        /// host form's code only when it differs from that default.
        /// </summary>
        [
          DefaultValue(true),
          DescriptionAttribute("확인 버튼을 표시할지 여부를 결정합니다."),
          CategoryAttribute("Visible")
       ]
        public bool VisibleOkButton
        {
            // Control.Visible reports false while any parent is hidden, so this getter can return
            // false even after true was assigned.
            get { return OkButton.Visible; }
            set { OkButton.Visible = value; }
        }

        [
          DefaultValue(true),
          DescriptionAttribute("취소 버튼을 표시할지 여부를 결정합니다."),
          CategoryAttribute("Visible")
       ]
        public bool VisibleCancelButton
        {
            get { return CancelButton.Visible; }
            set { CancelButton.Visible = value; }
        }

        [
          DefaultValue(false),
          DescriptionAttribute("저장 버튼을 표시할지 여부를 결정합니다."),
          CategoryAttribute("Visible")
       ]
        public bool VisibleSaveButton
        {
            get { return SaveButton.Visible; }
            set { SaveButton.Visible = value; }
        }

        /// <summary>
        /// The setter only toggles the button; because the StackPanel flows right to left, hiding a
        /// button closes the gap and shifts the buttons to its left toward the right edge.
        /// </summary>
        [
          DefaultValue(false),
          DescriptionAttribute("옵션 버튼을 표시할지 여부를 결정합니다."),
          CategoryAttribute("Visible")
       ]
        public bool VisibleOptinalButton
        {
            get { return OptionalButton.Visible; }
            set { OptionalButton.Visible = value; }
        }

        /// <summary>
        /// Text defaults mirror the captions assigned in InitializeComponent; a changed default
        /// here must change there too, or the designer will serialize the caption even when left
        /// untouched.
        /// </summary>
        [
          DefaultValue("확인"),
          DescriptionAttribute("확인 버튼에 표시할 텍스트를 설정합니다."),
          CategoryAttribute("Text")
       ]
        public string TextOkButton
        {
            get { return OkButton.Text; }
            set { OkButton.Text = value; }
        }

        [
          DefaultValue("취소"),
          DescriptionAttribute("취소 버튼에 표시할 텍스트를 설정합니다."),
          CategoryAttribute("Text")
       ]
        public string TextCancelButton
        {
            get { return CancelButton.Text; }
            set { CancelButton.Text = value; }
        }
        [
          DefaultValue("저장"),
          DescriptionAttribute("저장 버튼에 표시할 텍스트를 설정합니다."),
          CategoryAttribute("Text")
       ]
        public string TextSaveButton
        {
            get { return SaveButton.Text; }
            set { SaveButton.Text = value; }
        }

        [
          DefaultValue("옵션"),
          DescriptionAttribute("옵션 버튼에 표시할 텍스트를 설정합니다."),
          CategoryAttribute("Text")
       ]
        public string TextOptionalButton
        {
            get { return OptionalButton.Text; }
            set { OptionalButton.Text = value; }
        }
        /// <summary>
        /// Enabled is independent of Visible, so a button can be shown but greyed out, or hidden
        /// while still enabled.
        /// </summary>
        [
           DefaultValue(true),
           DescriptionAttribute("확인 버튼을 활성화 할지를 설정합니다."),
           CategoryAttribute("Enabled")
        ]
        public bool EnabledOkButton
        {
            get { return OkButton.Enabled; }
            set { OkButton.Enabled = value; }
        }
        [
          DefaultValue(true),
          DescriptionAttribute("취소 버튼을 활성화 할지를 설정합니다."),
          CategoryAttribute("Enabled")
       ]
        public bool EnabledCancelButton
        {
            get { return CancelButton.Enabled; }
            set { CancelButton.Enabled = value; }
        }

        [
          DefaultValue(true),
          DescriptionAttribute("저장 버튼을 활성화 할지를 설정합니다."),
          CategoryAttribute("Enabled")
       ]
        public bool EnabledSaveButton
        {
            get { return SaveButton.Enabled; }
            set { SaveButton.Enabled = value; }
        }

        [
          DefaultValue(true),
          DescriptionAttribute("옵션 버튼을 활성화 할지를 설정합니다."),
          CategoryAttribute("Enabled")
       ]
        public bool EnabledOptionalButton
        {
            get { return OptionalButton.Enabled; }
            set { OptionalButton.Enabled = value; }
        }

        /// <summary>
        /// Read-only because the options object belongs to the button; Content serialization makes
        /// the designer persist the image settings inside it rather than trying to assign a new
        /// object.
        /// </summary>
        [
           Description("확인 버튼의 이미지 설정합니다."),
           Category("Image"),
           SmartTagProperty("Image", "Appearance", 2), DXCategory("Appearance"),
           DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ]
        public SimpleButtonImageOptions OkButtonImageOptions 
        {
            get
            {
                return OkButton.ImageOptions;
            }
        }

        [
           Description("취소 버튼의 이미지 설정합니다."),
           Category("Image"),
           SmartTagProperty("Image", "Appearance", 2), DXCategory("Appearance"),
           DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ]
        public SimpleButtonImageOptions CancelButtonImageOptions
        {
            get
            {
                return CancelButton.ImageOptions;
            }
        }

        [
           Description("옵션 버튼의 이미지 설정합니다."),
           Category("Image"),
           SmartTagProperty("Image", "Appearance", 2), DXCategory("Appearance"),
           DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ]
        public SimpleButtonImageOptions OptionalButtonImageOptions
        {
            get
            {
                return OptionalButton.ImageOptions;
            }
        }

        [
           Description("저장 버튼의 이미지 설정합니다."),
           Category("Image"),
           SmartTagProperty("Image", "Appearance", 2), DXCategory("Appearance"),
           DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ]
        public SimpleButtonImageOptions SaveButtonImageOptions
        {
            get
            {
                return SaveButton.ImageOptions;
            }
        }
        /// <summary>
        /// These events are raised only from the inner buttons' Click handlers below; nothing else
        /// in the panel fires them.
        /// </summary>
        public event EventHandler OkClick;
        public event EventHandler CancelClick;
        public event EventHandler SaveClick;
        public event EventHandler OptionalClick;

        /// <summary>
        /// The sender is replaced with this panel, so handlers receive the ButtonPanel rather than
        /// the inner SimpleButton, while the original EventArgs pass through unchanged; with no
        /// subscriber the null-conditional call does nothing.
        /// </summary>
        private void OptionalButton_Click(object sender, EventArgs e)
        {
            OptionalClick?.Invoke(this, e);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            OkClick?.Invoke(this, e);
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            SaveClick?.Invoke(this, e);
        }

        /// <summary>
        /// The designer gives Cancel DialogResult.Cancel and the other three buttons
        /// DialogResult.OK, and that value is a property of the button itself, not something this
        /// handler or the CancelClick event supplies.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            CancelClick?.Invoke(this, e);
        }
    }
}
