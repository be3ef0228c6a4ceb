namespace SyncPlanLite.view.form
{
    partial class LoginForm
    {
        private System.ComponentModel.IContainer components;
        protected DevExpress.XtraEditors.TextEdit PasswordTextEdit;
        protected DevExpress.XtraEditors.SimpleButton loginBtn;
        protected DevExpress.XtraEditors.PictureEdit syncPlanLogo;
        protected DevExpress.XtraEditors.TextEdit IdTextEdit;
        protected DevExpress.XtraEditors.CheckEdit saveIdCheckBox;
        protected DevExpress.XtraEditors.CheckEdit autoLoginCheckBox;
        protected DevExpress.XtraEditors.LookUpEdit localeComboBox;
        protected System.Data.DataTable localeDataTable;
        protected System.Data.DataColumn localeCodeDataColumn;
        protected System.Data.DataColumn localeNameDataColumn;
        protected DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider idErrorProvider;
        protected DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider pwErrorProvider;
        protected DevExpress.XtraEditors.LabelControl localeLabel;
        protected DevExpress.XtraEditors.PanelControl panelControl1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.IdTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.PasswordTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.loginBtn = new DevExpress.XtraEditors.SimpleButton();
            this.syncPlanLogo = new DevExpress.XtraEditors.PictureEdit();
            this.saveIdCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.autoLoginCheckBox = new DevExpress.XtraEditors.CheckEdit();
            this.localeComboBox = new DevExpress.XtraEditors.LookUpEdit();
            this.localeDataTable = new System.Data.DataTable();
            this.localeCodeDataColumn = new System.Data.DataColumn();
            this.localeNameDataColumn = new System.Data.DataColumn();
            this.idErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.pwErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.localeLabel = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.IdTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PasswordTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncPlanLogo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveIdCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoLoginCheckBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localeComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.localeDataTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.idErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // IdTextEdit
            // 
            this.IdTextEdit.Location = new System.Drawing.Point(21, 69);
            this.IdTextEdit.Name = "IdTextEdit";
            this.IdTextEdit.Properties.AdvancedModeOptions.Label = "아이디";
            this.IdTextEdit.Properties.ContextImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(global::SyncPlanLite.Properties.Resources.login_user));
            this.IdTextEdit.Properties.ContextImageOptions.SvgImageSize = new System.Drawing.Size(25, 25);
            this.IdTextEdit.Size = new System.Drawing.Size(256, 40);
            this.IdTextEdit.TabIndex = 2;
            // 
            // PasswordTextEdit
            // 
            this.PasswordTextEdit.Location = new System.Drawing.Point(21, 114);
            this.PasswordTextEdit.Name = "PasswordTextEdit";
            this.PasswordTextEdit.Properties.AdvancedModeOptions.Label = "패스워드";
            this.PasswordTextEdit.Properties.ContextImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(global::SyncPlanLite.Properties.Resources.login_key));
            this.PasswordTextEdit.Properties.ContextImageOptions.SvgImageSize = new System.Drawing.Size(25, 25);
            this.PasswordTextEdit.Properties.PasswordChar = '●';
            this.PasswordTextEdit.Size = new System.Drawing.Size(256, 40);
            this.PasswordTextEdit.TabIndex = 4;
            this.PasswordTextEdit.Enter += new System.EventHandler(this.PasswordTextEdit_CapsLockStateChanged);
            this.PasswordTextEdit.Leave += new System.EventHandler(this.PasswordTextEdit_CapsLockStateChanged);
            this.PasswordTextEdit.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PasswordTextEdit_KeyUp);
            // 
            // loginBtn
            // 
            this.loginBtn.Location = new System.Drawing.Point(21, 194);
            this.loginBtn.Name = "loginBtn";
            this.loginBtn.Size = new System.Drawing.Size(256, 37);
            this.loginBtn.TabIndex = 9;
            this.loginBtn.Text = "로그인";
            this.loginBtn.Click += new System.EventHandler(this.LoginBtn_Click);
            // 
            // syncPlanLogo
            // 
            this.syncPlanLogo.EditValue = global::SyncPlanLite.Properties.Resources.logo_with_text_small;
            this.syncPlanLogo.Location = new System.Drawing.Point(-1, 13);
            this.syncPlanLogo.Name = "syncPlanLogo";
            this.syncPlanLogo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.syncPlanLogo.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
            this.syncPlanLogo.Size = new System.Drawing.Size(302, 34);
            this.syncPlanLogo.TabIndex = 0;
            // 
            // saveIdCheckBox
            // 
            this.saveIdCheckBox.EditValue = true;
            this.saveIdCheckBox.Location = new System.Drawing.Point(21, 163);
            this.saveIdCheckBox.Name = "saveIdCheckBox";
            this.saveIdCheckBox.Properties.AutoWidth = true;
            this.saveIdCheckBox.Properties.Caption = "아이디 저장";
            this.saveIdCheckBox.Size = new System.Drawing.Size(90, 20);
            this.saveIdCheckBox.TabIndex = 5;
            // 
            // autoLoginCheckBox
            // 
            this.autoLoginCheckBox.Location = new System.Drawing.Point(21, 188);
            this.autoLoginCheckBox.Name = "autoLoginCheckBox";
            this.autoLoginCheckBox.Properties.AutoWidth = true;
            this.autoLoginCheckBox.Properties.Caption = "자동 로그인";
            this.autoLoginCheckBox.Size = new System.Drawing.Size(120, 20);
            this.autoLoginCheckBox.TabIndex = 6;
            this.autoLoginCheckBox.Visible = false;
            this.autoLoginCheckBox.CheckedChanged += new System.EventHandler(this.AutoLoginCheckBox_CheckedChanged);
            // 
            // localeComboBox
            // 
            this.localeComboBox.Location = new System.Drawing.Point(188, 160);
            this.localeComboBox.Name = "localeComboBox";
            this.localeComboBox.Properties.Appearance.Options.UseTextOptions = true;
            this.localeComboBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.localeComboBox.Properties.DataSource = this.localeDataTable;
            this.localeComboBox.Properties.DisplayMember = "Language";
            this.localeComboBox.Properties.DropDownRows = 3;
            this.localeComboBox.Properties.ValueMember = "Code";
            this.localeComboBox.Size = new System.Drawing.Size(89, 24);
            this.localeComboBox.TabIndex = 8;
            this.localeComboBox.EditValueChanged += new System.EventHandler(this.LocaleComboBox_SelectedIndexChanged);
            // 
            // localeDataTable
            // 
            this.localeDataTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.localeCodeDataColumn,
            this.localeNameDataColumn});
            this.localeDataTable.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.UniqueConstraint("Constraint1", new string[] {
                        "Code"}, true)});
            this.localeDataTable.PrimaryKey = new System.Data.DataColumn[] {
        this.localeCodeDataColumn};
            // 
            // localeCodeDataColumn
            // 
            this.localeCodeDataColumn.AllowDBNull = false;
            this.localeCodeDataColumn.ColumnMapping = System.Data.MappingType.Hidden;
            this.localeCodeDataColumn.ColumnName = "Code";
            // 
            // localeNameDataColumn
            // 
            this.localeNameDataColumn.ColumnName = "Language";
            // 
            // idErrorProvider
            // 
            this.idErrorProvider.ContainerControl = this;
            // 
            // pwErrorProvider
            // 
            this.pwErrorProvider.ContainerControl = this;
            // 
            // localeLabel
            // 
            this.localeLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.localeLabel.Location = new System.Drawing.Point(41, 0);
            this.localeLabel.Name = "localeLabel";
            this.localeLabel.Size = new System.Drawing.Size(24, 15);
            this.localeLabel.TabIndex = 10;
            this.localeLabel.Text = "언어";
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.localeLabel);
            this.panelControl1.Location = new System.Drawing.Point(117, 165);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(65, 15);
            this.panelControl1.TabIndex = 11;
            // 
            // LoginForm
            // 
            this.AcceptButton = this.loginBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(299, 251);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.localeComboBox);
            this.Controls.Add(this.saveIdCheckBox);
            this.Controls.Add(this.autoLoginCheckBox);
            this.Controls.Add(this.syncPlanLogo);
            this.Controls.Add(this.loginBtn);
            this.Controls.Add(this.PasswordTextEdit);
            this.Controls.Add(this.IdTextEdit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.Text = "로그인";
            ((System.ComponentModel.ISupportInitialize)(this.IdTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PasswordTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.syncPlanLogo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveIdCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.autoLoginCheckBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localeComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.localeDataTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.idErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pwErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
