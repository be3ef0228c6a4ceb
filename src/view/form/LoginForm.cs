/*
 * Runs the login dialog. It fills the locale lookup from the configured locale list and shows
 * localized captions. On the login button, or Enter since that button is the AcceptButton, it
 * checks that both fields are non-blank and then calls the model's Login. On success it records
 * the chosen locale, the save-id choice and the user, sets DialogResult to OK, and saves or clears
 * the stored credential; on failure or an exception it shows a localized error box and logs it. An
 * auto-login checkbox, shown only when system configuration enables it, forces save-id on while
 * checked.
 */
using System;
using System.Data;
using DevExpress.XtraEditors;
using SyncPlanLite.util;
using NLog;
using SyncPlanLite.model;
using SyncPlanLite.viewmodel;
using SyncPlanLite.entity;
using System.ComponentModel;
using DevExpress.XtraBars;
using SmartGanttConfiguration;

namespace SyncPlanLite.view.form
{
    public partial class LoginForm : EscForm
    {
        public bool IsSaveLoginId { get; set; }
        public User? LoginUser { get; protected set; }
        /// <summary>
        /// Stays "detect" unless a successful login finds a selected locale row, whose Code then
        /// replaces it.
        /// </summary>
        public string Locale { get; set; } = "detect";

        protected GanttModel _model;
        protected readonly CredentialStore _credentialStore;
        /// <summary>
        /// Holds the save-id state to restore when auto-login is unchecked, because ApplySaveIdLock
        /// forces save-id to true while auto-login is checked.
        /// </summary>
        private bool _saveIdCheckedBeforeAutoLogin;

        public LoginForm(ControlTextExtender extender, GanttModel model, UserConfiguration config,
            SystemConfiguration systemConfig, CredentialStore credentialStore) : base(typeof(LoginForm))
        {
            // A null or empty configured locale becomes "detect" further down.
            var locale = config.Locale ?? "";
            var loginId = config.LoginId;

            // Must run first because everything after it touches the controls it creates;
            // _credentialStore is assigned before InitializeAutoLogin, which calls Exists on it.
            InitializeComponent();
            _credentialStore = credentialStore;
            InitializeAutoLogin(systemConfig.Login.AutoLoginEnabled);

            // Each locale becomes a row of Code and localized name; the table's primary key on
            // Code makes a duplicate code throw here.
            foreach (var localeInfo in ComboConstants.GetLocaleInfos())
            {
                localeDataTable.Rows.Add(localeInfo.Code, extender.GetString(localeInfo.Name));
            }

            // 초기 로그인상태 설정
            if (string.IsNullOrEmpty(locale))
            {
                locale = "detect";
            }

            syncPlanLogo.BackColor = this.BackColor;
            IdTextEdit.Text = loginId;
            localeComboBox.EditValue = locale;
            // Sizes the drop-down to the row count so every locale shows without scrolling.
            localeComboBox.Properties.DropDownRows = localeDataTable.Rows.Count;

            _textExtender = extender;
            _textExtender.SetLocale(locale);
            _textExtender.UpdateControl(this, ["Login"]);
            _textExtender.UpdateControl(loginBtn, ["Login"]);
            IdTextEdit.Properties.AdvancedModeOptions.Label = _textExtender.GetString("LoginId");
            PasswordTextEdit.Properties.AdvancedModeOptions.Label = _textExtender.GetString("Password");
            _textExtender.UpdateControl(saveIdCheckBox, ["SaveId"]);
            _textExtender.UpdateControl(autoLoginCheckBox, ["AutoLogin"]);
            _textExtender.UpdateControl(localeLabel, ["Language"]);


            _model = model;
        }

        private void InitializeAutoLogin(bool autoLoginEnabled)
        {
            if (!autoLoginEnabled)
            {
                autoLoginCheckBox.Visible = false;
                return;
            }

            // Revealing the checkbox grows the form: the login button keeps its
            // gap below the checkboxes and the form keeps its bottom margin below
            // the button.
            autoLoginCheckBox.Visible = true;
            // With the designer values, before any scaling: gap is 194 - 183 = 11 and bottomMargin
            // is 251 - 231 = 20, so the button moves to 208 + 11 = 219 and the client height
            // becomes 256 + 20 = 276.
            var gap = loginBtn.Top - saveIdCheckBox.Bottom;
            var bottomMargin = ClientSize.Height - loginBtn.Bottom;
            loginBtn.Top = autoLoginCheckBox.Bottom + gap;
            ClientSize = new System.Drawing.Size(ClientSize.Width, loginBtn.Bottom + bottomMargin);

            _saveIdCheckedBeforeAutoLogin = saveIdCheckBox.Checked;
            // Auto-login starts checked exactly when a credential is already stored; setting
            // Checked may raise CheckedChanged, which also calls ApplySaveIdLock.
            autoLoginCheckBox.Checked = _credentialStore.Exists();
            ApplySaveIdLock();
        }


        public bool Login(string id, string password)
        {
            // The checks read the editors' own text, not the parameters; a blank editor gets its
            // error text and the model is never called.
            if (!ValidatingTextEdit(IdTextEdit) || !ValidatingTextEdit(PasswordTextEdit) || _model == null) return false;
            try
            {
                var requestArgs = _model.Login(id, password);
                if (requestArgs.IsSuccess)
                {
                    IsSaveLoginId = saveIdCheckBox.Checked;
                    // LoginUser becomes null if ResultObject is not a User.
                    LoginUser = requestArgs.ResultObject as User;
                    DialogResult = DialogResult.OK;
                    if (localeComboBox.GetSelectedDataRow() is DataRowView drv)
                    {
                        // With no selected row, Locale keeps its previous value.
                        Locale = drv["Code"].ToString() ?? "detect";
                    }

                    UpdateSavedCredential(id, password);
                }
                else
                {
                    // A missing error code falls back to the "Error" key; the detail message
                    // follows after one space.
                    var message = _textExtender?.GetString(requestArgs.ErrorCode ?? "Error") + " " + requestArgs.DetailErrorMessage;
                    ReportErrorMessage(message);
                }
                return requestArgs.IsSuccess;
            }
            catch (Exception e)
            {
                _log.Error(e);
                // The inner exception's message, if any, is appended with no separator.
                ReportErrorMessage(e.Message + e.InnerException?.Message);
                return false;
            }
        }

        private void UpdateSavedCredential(string id, string password)
        {
            // Every successful login either saves or clears, so when auto-login is disabled in
            // configuration the next successful login removes any stored credential.
            if (autoLoginCheckBox.Visible && autoLoginCheckBox.Checked)
            {
                _credentialStore.Save(id, password);
            }
            else
            {
                _credentialStore.Clear();
            }
        }

        private void ApplySaveIdLock()
        {
            // Unchecking restores the snapshot in _saveIdCheckedBeforeAutoLogin instead of leaving
            // save-id forced on.
            var autoLogin = autoLoginCheckBox.Checked;
            if (autoLogin)
            {
                saveIdCheckBox.Checked = true;
                saveIdCheckBox.Enabled = false;
            }
            else
            {
                saveIdCheckBox.Enabled = true;
                saveIdCheckBox.Checked = _saveIdCheckedBeforeAutoLogin;
            }
        }

        private void AutoLoginCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (autoLoginCheckBox.Checked)
            {
                // The snapshot is taken before ApplySaveIdLock forces save-id to true.
                _saveIdCheckedBeforeAutoLogin = saveIdCheckBox.Checked;
            }

            ApplySaveIdLock();
        }

        private void UpdateCapsLockWarning()
        {
            var showWarning = CapsLockWarning.ShouldWarn(
                CapsLockWarning.IsCapsLockOn(),
                PasswordTextEdit.Focused);
            // An empty message clears the warning icon, so losing focus or turning caps lock off
            // removes it.
            pwErrorProvider.SetError(
                PasswordTextEdit,
                showWarning ? _textExtender?.GetString("CapsLockOn") ?? string.Empty : string.Empty,
                DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
        }

        private void PasswordTextEdit_CapsLockStateChanged(object sender, EventArgs e)
        {
            UpdateCapsLockWarning();
        }

        private void PasswordTextEdit_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            UpdateCapsLockWarning();
        }

        private void ReportErrorMessage(string message)
        {
            _textExtender?.ShowErrorMessageBox("LoginFailed", message, "Error", false);
            // Only the localized title is logged, not the message shown to the user.
            _log.Error(_textExtender?.GetString("LoginFailed") ?? "LoginFailed");
        }

        private void LoginBtn_Click(object sender, EventArgs e)
        {
            Login(IdTextEdit.Text, PasswordTextEdit.Text);
        }

        private void LocaleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_textExtender != null)
            {
                if (localeComboBox.GetSelectedDataRow() is DataRowView drv)
                {
                    // Only the two field labels are relabelled here; other captions keep the
                    // language set in the constructor.
                    _textExtender.SetLocale(drv["Code"].ToString() ?? "detect");
                    IdTextEdit.Properties.AdvancedModeOptions.Label = _textExtender.GetString("LoginId");
                    PasswordTextEdit.Properties.AdvancedModeOptions.Label = _textExtender.GetString("Password");
                }
            }
        }

        private bool ValidatingTextEdit(TextEdit textEdit)
        {
            // "IdTextEdit" gives "Id" and the key "EnterId"; "PasswordTextEdit" gives
            // "EnterPassword".
            var name = textEdit.Name.Replace("TextEdit", "");
            if (string.IsNullOrWhiteSpace(textEdit.Text))
            {
                textEdit.ErrorText = _textExtender?.GetString("Enter" + name);
                return false;
            }
            return true;
        }

        private void TextEdit_Validating(object sender, CancelEventArgs e)
        {
            // Cancelling the event keeps focus in the blank editor.
            if (!ValidatingTextEdit((TextEdit)sender)) e.Cancel = true;
        }
    }
}
