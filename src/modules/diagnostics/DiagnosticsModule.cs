/*
 * Gathers the application's diagnostics work behind one host object: it asks for error-report
 * consent, prunes old files in the logs folder, shows error toasts, and sends crash reports,
 * performance logs and log files to a log server. Everything it reads or changes lives on the
 * IDiagnosticsHost, so the class keeps only the host reference. That includes configuration, the
 * pending-upload queue and the cached deployed version. Uploads that fail are snapshotted into the
 * pending queue, and StartupLogServerSync retries that queue on a background task at a later
 * start. Some paths call back through the host rather than into this class directly, so the host
 * decides which implementation runs.
 */
using DevExpress.XtraBars;
using Newtonsoft.Json.Linq;
using NLog;
using RestSharp;
using SmartGanttConfiguration;
using SmartGanttConfiguration.reader;
using SyncPlanLite.model;
using SyncPlanLite.util.crash;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Font = System.Drawing.Font;

namespace SyncPlanLite.modules.diagnostics;

/// <summary>
/// 진단·로그 전송 책임 모듈.
/// 오류 보고, 로그 파일 정리, 오류 알림, 로그 서버 전송, 성능 로그 전송을 담당한다.
/// </summary>
internal sealed class DiagnosticsModule
{
    /// <summary>
    /// Uses the form's type name as the logger name, so these entries appear under the same logger
    /// as the main form.
    /// </summary>
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
    private readonly IDiagnosticsHost _host;

    public DiagnosticsModule(IDiagnosticsHost host) { _host = host; }

    /// <summary>
    /// 오류 보고 동의 여부에 대한 다이얼로그 표시.
    /// </summary>
    public void ShowErrorReportingDialog()
    {
        // Returns without asking whenever IsFirstErrorReportConsent reports false, so the dialog
        // appears only in that first-consent state.
        if (!_host.UserConfig.IsFirstErrorReportConsent())
        {
            return;
        }

        // The box offers only an OK button, and permission is true exactly when the box returns
        // OK.
        bool permission = _host.TextExtender.ShowMessageBox("ErrorReportConsent", "Info", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk)
            == System.Windows.Forms.DialogResult.OK;

        _host.UserConfig.SetErrorConfig(permission);
        // Writes the user configuration right away so the stored choice survives a restart.
        _host.ExportUserConfiguration();
    }

    /// <summary>
    /// 로그 파일 삭제 (1주일 이전).
    /// </summary>
    public void DeleteLogFiles()
    {
        // The logs folder is resolved under the current working directory, not the executable's
        // folder, so the result depends on where the process was started.
        System.IO.DirectoryInfo oDir = new System.IO.DirectoryInfo(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "logs"));

        if (!oDir.Exists)
        {
            return;
        }

        // Every file in the folder is considered, whatever its name or extension.
        System.IO.FileInfo[] oFiles = oDir.GetFiles();
        // Dates are compared as yyyy-MM-dd strings, whose character order matches calendar order.
        // A file last written seven or more days before today compares less than or equal and is
        // deleted, while one written six days ago is kept.
        var sPrevDate = DateTime.Today.AddDays(-7d).ToString("yyyy-MM-dd");

        foreach (var item in oFiles)
        {
            if (sPrevDate.CompareTo(item.LastWriteTime.ToString("yyyy-MM-dd")) >= 0 == true)
            {
                // A file that cannot be deleted throws out of the method, and the remaining files
                // are not examined.
                System.IO.File.Delete(item.FullName);
            }
        }

    }

    /// <summary>
    /// 오류 추적 설정
    /// </summary>
    public void SetErrorTracking()
    {
        // Raises the host's handler only if one is attached, with the form as sender and the
        // stored error-tracking flag as the checked state.
        _host.ErrorTrackingCheckedChanged?.Invoke(_host.Form, new CheckedChangedEventArgs(_host.UserConfig.IsErrorTracking()));
    }

    /// <summary>
    /// 오류 알림 팝업.
    /// </summary>
    public void PopupErrorNotification(string contentText)
    {
        System.Drawing.Image oImage = SmartGanttForm.GetImage(MessageBoxIcon.Error);

        // The content key doubles as the notification ID, so a repeated error with the same key
        // reuses the notification already held by the manager instead of building a new one.
        DevExpress.XtraBars.ToastNotifications.IToastNotificationProperties oProperties = _host.ToastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == contentText);

        if (oProperties == null)
        {
            // The same key is looked up as localized text for the body, while the header always
            // uses the Error text.
            oProperties = new DevExpress.XtraBars.ToastNotifications.ToastNotification()
            {
                ID = contentText,
                AppLogoImage = oImage,
                Image = oImage,
                Header = _host.TextExtender.GetString("Error"),
                Body = _host.TextExtender.GetString(contentText),
                Template = DevExpress.XtraBars.ToastNotifications.ToastNotificationTemplate.Text03,
            };
        }

        _host.ToastNotificationsManager.Notifications.Add(oProperties);
        _host.ToastNotificationsManager.ShowNotification(oProperties);
    }

    /// <summary>
    /// 오류 보고서 보내기
    /// </summary>
    /// <param name="recoverFileSaved">복구 파일 저장 여부</param>
    /// <param name="showErrorReportMessage">오류 보고 확인 메시지 상자 표시 여부</param>
    /// <returns>전송 성공 여부</returns>
    public bool SendErrorReport(bool recoverFileSaved = false, bool showErrorReportMessage = true)
    {
        // A null UserConfig skips this check and continues toward sending; only an explicit
        // opt-out shows the plain error box and returns false.
        if (_host.UserConfig != null && !_host.UserConfig.IsErrorReporting())
        {
            _host.ShowErrorMessageBox(recoverFileSaved);
            return false;
        }

        // With showErrorReportMessage false the user is not asked and the report goes ahead.
        if (showErrorReportMessage && _host.ShowErrorReportMessageBox(recoverFileSaved) != DialogResult.Yes)
        {
            return false;
        }

        if (!_host.Model.ActiveScenario.IsEmpty())
        {
            // Records the open scenario's label and segment in the log before sending, so they are
            // part of what the report carries.
            _log.Error("SearchGantt SelectScenario: {0} (Segment: {1})", _host.Model.ActiveScenario.GetLabel(), _host.Model.ActiveScenario.Segment);
        }

        if (_host.Model.LoginUser != null)
        {
            // The report is tagged with a login ID only when a user is signed in.
            _host.CrashReport.SetUserId(_host.Model.LoginUser.LoginId);
        }

        if (_host.SystemConfig != null)
        {
            // SetEncrypt runs before the export and SetDecrypt in the inner finally, so the object
            // is switched back even when Export throws.
            string configPath = JsonConfigurationReader.GetSystemConfigFullPath(AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                _host.SystemConfig.SetEncrypt();
                try
                {
                    JsonConfigurationReader.Export<SystemConfiguration>(configPath, _host.SystemConfig);
                }
                finally
                {
                    _host.SystemConfig.SetDecrypt();
                }
            }
            catch (Exception ex)
            {
                // A failure while saving the configuration is only logged; the crash report is
                // still sent.
                _log.Error(ex.Message, ex);
            }
        }

        bool sent = _host.CrashReport.SendErrorReport();
        if (sent)
        {
            // The completion toast appears only on success; a failed send just returns false.
            _host.PopupInformationNotification("ErrorReportingCompleted");
        }

        return sent;
    }

    /// <summary>
    /// 오류 메시지 상자 표시
    /// </summary>
    public void ShowErrorMessageBox(bool recoverFileSaved = false)
    {
        // The recovery note is appended only when a recovery file was saved;
        // ShowErrorReportMessageBox builds the same text and then adds the question.
        string message = _host.TextExtender.GetString("UnhandledError");
        if (recoverFileSaved)
        {
            message += _host.TextExtender.GetString("RecoverFileSaved");
        }

        _host.TextExtender.ShowMessageBox(message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// 오류 보고 여부 확인 메시지 상자 표시
    /// </summary>
    public DialogResult ShowErrorReportMessageBox(bool recoverFileSaved = false)
    {
        string message = _host.TextExtender.GetString("UnhandledError");
        if (recoverFileSaved)
        {
            message += _host.TextExtender.GetString("RecoverFileSaved");
        }

        message += _host.TextExtender.GetString("ErrorReportingQuestion");
        // Returns the Yes/No choice, and SendErrorReport proceeds only on Yes.
        return _host.TextExtender.ShowMessageBox(message, "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
    }

    /// <summary>
    /// 로그 서버로 로그 전송. 실패 시 재전송 대기열에 등록.
    /// </summary>
    public bool SendLogToServer(bool fetchVersion = true)
    {
        // Returns false without queuing anything, so nothing from this call is retried later.
        if (!_host.IsLogCollectEnabled)
        {
            _log.Info("SendLogToServer: 로그 수집 비활성화 상태 → 전송 스킵");
            return false;
        }

        string logPath = "";
        try
        {
            logPath = _host.CrashReport.GetLogPath();
            try
            {
                // Flushes NLog for up to two seconds so buffered entries reach the file before it
                // is uploaded; a flush failure is ignored and the upload still runs.
                LogManager.Flush(TimeSpan.FromSeconds(2));
            }
            catch
            {
            }

            string baseUrl = _host.SystemConfig?.LogServerUrl ?? "";
            string companyCode = _host.SystemConfig?.LogServerCompanyCode ?? "";
            string userId = _host.Model?.LoginUser?.LoginId ?? "";
            string clientIp = _host.GetClientIpAddress();
            // With fetchVersion false only an already cached version is used, avoiding a network
            // request; before any fetch this is an empty string.
            string version = fetchVersion ? GetLatestDeployedVersion() : GetCachedLatestVersionOrEmpty();
            var uploader = new LogServerUploader(baseUrl, companyCode, "");
            // The same timestamp is sent in round-trip format and stored with a queued snapshot,
            // so a later retry reports the original time.
            DateTime occurredAt = DateTime.Now;
            bool uploaded = uploader.Upload(logPath, occurredAt.ToString("o"), userId, clientIp, version, 10);
            if (!uploaded)
            {
                // A failed upload queues a snapshot of the log so StartupLogServerSync can resend
                // it at a later start.
                _host.LogPending.SnapshotAndEnqueue(logPath, occurredAt, userId);
            }

            return uploaded;
        }
        catch (Exception ex)
        {
            _log.Error($"SendLogToServer error: {ex}");
            // A snapshot is queued only if the log path was obtained before the exception; if
            // GetLogPath itself threw, nothing is queued.
            if (!string.IsNullOrWhiteSpace(logPath))
            {
                _host.LogPending.SnapshotAndEnqueue(logPath, DateTime.Now, _host.Model?.LoginUser?.LoginId ?? "");
            }

            return false;
        }
    }

    /// <summary>
    /// 시작 시 로그 서버 동기화 (대기 중인 로그 재전송).
    /// </summary>
    public void StartupLogServerSync()
    {
        string baseUrl;
        string companyCode;
        try
        {
            if (!_host.IsLogCollectEnabled)
            {
                _log.Info("StartupLogServerSync: 로그 수집 비활성화 상태 → 스킵");
                return;
            }

            string logPath = _host.CrashReport.GetLogPath();
            string userId = _host.Model?.LoginUser?.LoginId ?? "";
            // OnSessionStart runs before the server URL is checked, so it happens even when no log
            // server is configured.
            _host.LogPending.OnSessionStart(logPath, userId);
            baseUrl = _host.SystemConfig?.LogServerUrl ?? "";
            companyCode = _host.SystemConfig?.LogServerCompanyCode ?? "";
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                // Without a server URL the queue is left untouched for a later start.
                return;
            }

            // The retry runs on a thread-pool task so startup does not wait on network calls. The
            // outer catch only covers code before this point, so errors inside the task are
            // handled by the task's own catch.
            Task.Run(() =>
            {
                try
                {
                    // This fetch fills the host's version cache, which later calls with
                    // fetchVersion false reuse.
                    string version = GetLatestDeployedVersion();
                    string clientIp = _host.GetClientIpAddress();
                    _host.LogPending.CleanupOldSnapshots(30);
                    List<LogPendingEntry> pending = _host.LogPending.ReadPending();
                    if (pending.Count == 0)
                    {
                        return;
                    }

                    var uploader = new LogServerUploader(baseUrl, companyCode, "");
                    var sentPaths = new List<string>();
                    foreach (LogPendingEntry entry in pending)
                    {
                        // Each entry keeps its own occurrence time and user ID, while the IP
                        // address and version are the current ones.
                        if (uploader.Upload(entry.Path, entry.OccurredAt, entry.UserId, clientIp, version, 10))
                        {
                            sentPaths.Add(entry.Path);
                        }
                    }

                    // Only uploaded paths are removed, and failed entries stay queued. For
                    // example, with five pending and three sent, two remain and the log shows 3/5.
                    _host.LogPending.RemoveSent(sentPaths);
                    _log.Info($"StartupLogServerSync: 재전송 {sentPaths.Count}/{pending.Count} 성공");
                }
                catch (Exception ex)
                {
                    _log.Error($"StartupLogServerSync upload error: {ex}");
                }
            });
        }
        catch (Exception ex)
        {
            _log.Error($"StartupLogServerSync error: {ex}");
        }
    }

    /// <summary>
    /// 비정상 종료 로그 전송
    /// </summary>
    public void SendCrashLogToServer()
    {
        // Goes through the host with fetchVersion false, so no version request is made during a
        // crash. The session marker is cleared whether or not the upload worked.
        _host.SendLogToServer(false);
        _host.LogPending.ClearSessionMarker();
    }

    /// <summary>
    /// 정상 종료 표시
    /// </summary>
    public void MarkLogServerCleanShutdown()
    {
        // The same marker clearing as SendCrashLogToServer, without any upload.
        _host.LogPending.ClearSessionMarker();
    }

    /// <summary>
    /// 최신 배포 버전 조회 (1회 조회 후 캐시).
    /// </summary>
    public string GetLatestDeployedVersion()
    {
        // The flag is set even when the fetch returned an empty string, so a failed lookup is not
        // repeated during this run.
        if (_host.LatestVersionFetched)
        {
            return _host.CachedLatestVersion;
        }

        _host.CachedLatestVersion = FetchLatestDeployedVersion();
        _host.LatestVersionFetched = true;
        return _host.CachedLatestVersion;
    }

    /// <summary>
    /// 캐시된 최신 버전 (미조회 시 빈 문자열).
    /// </summary>
    public string GetCachedLatestVersionOrEmpty()
    {
        // Never triggers a fetch; it stays empty until GetLatestDeployedVersion has run once.
        if (!_host.LatestVersionFetched)
        {
            return "";
        }

        return _host.CachedLatestVersion;
    }

    /// <summary>
    /// 업데이트 서버에서 최신 배포 버전 조회.
    /// </summary>
    public string FetchLatestDeployedVersion()
    {
        try
        {
            // Reads the launcher configuration from the configuration directory under the
            // executable's folder.
            LauncherConfiguration launcherConfig = JsonConfigurationReader.Import<LauncherConfiguration>(JsonConfigurationReader.GetPathWithConfigurationDirectory(AppDomain.CurrentDomain.BaseDirectory), true);
            // The LatestVersion entry is a format string whose {0} receives the update server
            // value; requests give up after three seconds.
            var options = new RestClientOptions(string.Format(launcherConfig.Apis.LatestVersion, launcherConfig.UpdateServer))
            {
                Timeout = TimeSpan.FromSeconds(3),
            };

            using (var client = new RestClient(options))
            {
                RestResponse response = client.Execute(new RestRequest { Method = Method.Get });
                // A failed status or a timeout yields an empty version rather than an exception.
                if (!response.IsSuccessful)
                {
                    return "";
                }

                // Reads the top-level version property, and a missing property gives an empty
                // string. Empty or unparsable content throws and is caught below, also giving an
                // empty string.
                return JObject.Parse(response.Content ?? "")["version"]?.ToString() ?? "";
            }
        }
        catch (Exception ex)
        {
            _log.Error($"FetchLatestDeployedVersion error: {ex}");
            return "";
        }
    }

    /// <summary>
    /// 성능 로그 보내기
    /// </summary>
    public void SendPerformanceLog()
    {
        // A null UserConfig means the performance log is sent; only an explicit opt-out stops it.
        if (_host.UserConfig != null)
        {
            if (!_host.UserConfig.IsPerformanceReporting())
            {
                return;
            }
        }

        if (_host.Model.LoginUser != null)
        {
            _host.CrashReport.SetUserId(_host.Model.LoginUser.LoginId);
        }

        _host.CrashReport.SendPerformanceLog();
    }

    /// <summary>
    /// 로그 전송 버튼 클릭.
    /// </summary>
    public void logSendBtn_ItemClickBody(object sender, ItemClickEventArgs e)
    {
        // Unlike the automatic paths, the button tells the user why nothing was sent.
        if (!_host.IsLogCollectEnabled)
        {
            _host.TextExtender.ShowMessageBox("로그 수집 기능이 비활성화되어 있습니다.\n설정에서 활성화한 후 다시 시도해 주세요.", "로그 전송", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        if (_host.TextExtender.ShowMessageBox("로그를 전송하시겠습니까?", "로그 전송", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
        {
            return;
        }

        try
        {
            // The wait cursor covers the synchronous upload, including a possible version request,
            // and the finally restores it even if something throws.
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            // Passes true so the latest deployed version is requested if it is not cached yet.
            bool sent = SendLogToServer(true);
            _host.TextExtender.ShowMessageBox(sent ? "로그 전송이 완료되었습니다." : "로그 전송에 실패했습니다.", "로그 전송", MessageBoxButtons.OK, sent ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }
        finally
        {
            System.Windows.Forms.Cursor.Current = Cursors.Default;
        }
    }
}
