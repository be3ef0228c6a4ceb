/*
 * Handles sign-in and sign-out for the host form. Login needs valid DB settings, tries a silent
 * sign-in from stored credentials, and shows LoginForm only if that fails; both paths end in
 * ApplyLoginSuccess. ApplyLoginSuccess checks the licence behind an overlay, then sets the user,
 * locale, ribbon permissions and property panels, and recovers the autosave. ConfirmLicense stores
 * the licence in the host's ApsLicense, and NoticeLicense, GetLicenseTitle and GetLicenseLimit
 * read it from there. Logout undoes the session state, and the logout button clears the stored
 * credentials before calling it.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.form;
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace SyncPlanLite.modules.login
{
    /// <summary>
    /// 로그인 관련 로직을 SmartGanttForm 본체에서 분리.
    /// 본문은 기존 partial 그대로다.
    /// </summary>
    internal sealed class LoginModule
    {
        /// <summary>
        /// The logger takes SmartGanttForm's full type name, so this module's entries go to that
        /// form's logger.
        /// </summary>
        private static readonly NLog.Logger _log = NLog.LogManager.GetLogger(typeof(SmartGanttForm).FullName);

        private readonly ILoginHost _host;

        public LoginModule(ILoginHost host)
        {
            _host = host;
        }

        public void Login()
        {
            if (!_host.SystemConfig.DB.IsValid())
            {
                _host.TextExtender.ShowErrorMessageBox("SetLoginAfterDbSetting");
                return;
            }

            // Auto sign-in runs first; the dialog is shown only when it returns false, whatever
            // the reason.
            // A plan the log-in recovered stays as recovered, unsaved: no search loads over it.
            if (TryAutoLogin())
            {
                if (_host.SystemConfig.ScenarioForm.ShowScenarioFormAfterLogin && !_host.Model.Dirty)
                {
                    _host.StartSearch(true);
                }
                return;
            }

            // result is declared outside the using block so it can still be checked after the
            // dialog is disposed; Cancel, a null user or a failed ApplyLoginSuccess all skip the
            // search.
            DialogResult result;
            using (var loginForm = new LoginForm(_host.TextExtender, _host.Model, _host.UserConfig, _host.SystemConfig, _host.CredentialStore))
            {
                result = loginForm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // An OK result without a LoginUser counts as a failed sign-in.
                    if (loginForm.LoginUser == null)
                    {
                        _host.TextExtender.ShowErrorMessageBox("LoginFailed");
                        return;
                    }
                    if (!ApplyLoginSuccess(loginForm.LoginUser, loginForm.Locale, loginForm.IsSaveLoginId)) return;
                }
            }

            if (result == DialogResult.OK && _host.SystemConfig.ScenarioForm.ShowScenarioFormAfterLogin && !_host.Model.Dirty)
            {
                _host.StartSearch(true);
            }
        }

        public bool ApplyLoginSuccess(User loginUser, string locale, bool saveLoginId)
        {
            // The overlay handle is kept on the host, and both the licence-refusal branch and the
            // success path close it before returning.
            _host.SplashScreenHandler = SplashScreenManager.ShowOverlayForm(_host.Form);
            // The licence is checked only while the model reports an API connection; otherwise
            // sign-in goes on with whatever ApsLicense already holds.
            if (_host.Model.IsApiConnected() && !ConfirmLicense(loginUser))
            {
                SplashScreenManager.CloseOverlayForm(_host.SplashScreenHandler);
                // A refused licence ends the API session the log-in opened; the ribbon is as at log-out.
                _host.Model.Logout();
                _host.UpdateRibbon(Permission.Disable, ControlUseType.None);
                _host.TextExtender.ShowErrorMessageBox("LicenseFail");
                return false;
            }
            // The saved login id is rewritten only when saving is requested and the id differs
            // from the stored one.
            if (saveLoginId && !_host.UserConfig.LoginId.Equals(loginUser.LoginId))
            {
                _host.UserConfig.LoginId = loginUser.LoginId;
            }
            _host.Model.SetLoginUser(loginUser);
            // The pending-log session user becomes the new login id, or an empty string if the
            // model has no user.
            _host.LogPending.UpdateSessionUser(_host.CrashReport.GetLogPath(), _host.Model.LoginUser?.LoginId ?? "");
            if (_host.ConnectHybridView())
            {
                _host.SetHybridViewPermission();
            }
            _host.UpdateLocale(locale);
            // Ribbon permission comes from the user's SmartGantt role permission and falls back to
            // Disable when no user is set.
            _host.UpdateRibbon(_host.Model.LoginUser?.RolePermission.SmartGantt ?? Permission.Disable, ControlUseType.Login);
            _host.InitActivityProperty();
            _host.InitResourceProperty();
            _host.RecoverAutoSave();
            SplashScreenManager.CloseOverlayForm(_host.SplashScreenHandler);
            return true;
        }

        /// <summary>
        /// 시작 시 저장된 자격 증명으로 자동 로그인 시도.
        /// 환경설정 OFF 또는 저장된 자격 증명이 없으면 false(아키텍처: 실패해도 수동 로그인 폴백).
        /// 네트워크 오류는 자격 증명 유지, 인증/계정 오류는 폐기 유도([util.AutoLoginPolicy]).
        /// </summary>
        public bool TryAutoLogin()
        {
            if (!_host.SystemConfig.Login.AutoLoginEnabled)
            {
                return false;
            }
            SavedCredential credential = _host.CredentialStore.Load(_host.SystemConfig.Login.AutoLoginRetentionDays);
            if (credential == null)
            {
                return false;
            }

            model.RequestArgs res;
            try
            {
                // An exception here is logged and ends the attempt without reaching
                // HandleAutoLoginFailure, so the saved credential is kept.
                res = _host.Model.Login(credential.LoginId, credential.Password);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "자동 로그인 실패");
                return false;
            }

            // Success needs both IsSuccess and a User result; when no locale is saved, "detect" is
            // passed, and the login id is always saved on this path.
            if (res.IsSuccess && res.ResultObject is User loginUser)
            {
                // 화면을 띄우지 않고 로그인 성공 절차를 재사용한다.
                return ApplyLoginSuccess(loginUser, _host.UserConfig.Locale ?? "detect", true);
            }

            HandleAutoLoginFailure(res.ErrorCode);
            return false;
        }

        /// <summary>실패 코드에 따라 자격 증명을 유지/폐기하고 수동 로그인 폴백을 알린다.</summary>
        public void HandleAutoLoginFailure(string errorCode)
        {
            _log.Warn($"자동 로그인 실패 : {errorCode}");
            // A connection failure keeps the credential so the next start can try again; every
            // other class clears it and tells the user.
            if (AutoLoginPolicy.Classify(errorCode) == AutoLoginFailure.ConnectionFailed)
            {
                return;
            }
            _host.CredentialStore.Clear();
            _host.TextExtender.ShowErrorMessageBox("SavedLoginExpired");
        }

        public bool ConfirmLicense(User user)
        {
            model.RequestArgs response = _host.Model.GetLicense(user);
            if (!response.IsSuccess)
            {
                _log.Error("GetLicense Error " + response.DetailErrorMessage);
                return false;
            }
            License license = (License)response.ResultObject;
            // A licence equal, by License.Equals, to a freshly constructed License is treated as
            // empty.
            if (license == null || license.Equals(new License()))
            {
                _log.Error("License file is abnormal");
                return false;
            }

            // A licence that blocks sign-in shows its own notification text, and ApsLicense is
            // left unchanged.
            if (license.IsLoginNotPossible())
            {
                string msg = license.GetNotificationMessage(_host.TextExtender);
                _host.TextExtender.ShowErrorMessageBox(msg);
                _log.Error("License Invalid");
                return false;
            }

            // The licence is stored before NoticeLicense because that method reads it from the
            // host.
            _host.ApsLicense = license;
            NoticeLicense();
            return true;
        }

        public void NoticeLicense()
        {
            if (_host.ApsLicense == null)
            {
                return;
            }
            // The two checks are independent, so one licence can both raise LicenseLoad and show
            // the information box.
            if (_host.ApsLicense.IsDisplayExpiration())
            {
                _host.LicenseLoad?.Invoke(_host.Form, EventArgs.Empty);
            }
            if (_host.ApsLicense.IsNotifyExpiration())
            {
                string msg = _host.ApsLicense.GetNotificationMessage(_host.TextExtender);
                _host.TextExtender.ShowMessageBox(msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public void Logout()
        {
            // When nobody is logged in this returns at once, so a second call does nothing.
            if (!_host.Model.LoggedIn())
            {
                return;
            }
            _host.Model.Logout();
            _host.LogPending.UpdateSessionUser(_host.CrashReport.GetLogPath(), "");
            _host.ClearAllData(true);
            _host.SetModifyMode(false);
            _host.UpdateRibbon(Permission.Disable, ControlUseType.None);
            if (_host.ConnectHybridView())
            {
                _host.ClearHybridView();
            }
            _host.CloseDetailViews();
            _host.DeleteAutoSave();
        }

        public void UpdateLoginText()
        {
            // When logged in, the label shows the user's Name; otherwise it shows the localized
            // LoginUser text.
            _host.LoginIdLabel.Caption = _host.Model.LoggedIn() ? _host.Model.LoginUser?.Name : _host.TextExtender.GetString("LoginUser");
        }

        public void LogoutBtn_ItemClickBody(object sender, ItemClickEventArgs e)
        {
            // 명시 로그아웃 시 저장된 자격 증명도 폐기.
            _host.CredentialStore.Clear();
            // Logout goes through the host, not this module's own method directly.
            _host.Logout();
        }

        public void LoginBtn_ItemClickBody(object sender, ItemClickEventArgs e)
        {
            Login();
        }

        public string GetLicenseTitle()
        {
            // Placeholders are filled in order: version, build date, then expiry date, which is
            // null when no licence is loaded.
            return string.Format(_host.TextExtender.GetString("TitleWithLicense"), VersionText.GetVersion(_host.FormVersion), VersionText.GetBuildDate(_host.BuildDate), _host.ApsLicense?.GetStringExpireDate());
        }

        public int GetLicenseLimit()
        {
            if (_host.ApsLicense == null)
            {
                // With no licence loaded, the limit falls back to 100.
                return 100;
            }
            return _host.ApsLicense.GetLicenseLimit();
        }
    }
}
