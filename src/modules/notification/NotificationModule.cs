using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.ToastNotifications;
using NLog;
using SyncPlanLite.view.form;

namespace SyncPlanLite.modules.notification;

/// <summary>
/// 알림 모듈 — 토스트 알림·상태줄·오류 보고.
///
/// <para><b>소유하는 책임</b></para>
/// <code>
/// | 메서드                               | 역할                                   |
/// | ------------------------------------ | -------------------------------------- |
/// | PopupInformationNotification         | Info 토스트 (같은 ID 가 있으면 재사용) |
/// | PopupWarningNotification             | Warning 토스트 (같은 ID 가 있으면 재사용)|
/// | PopupRefreshCompletedNotification    | 새로고침 완료 토스트                   |
/// | PopupSaveCompletedNotification       | 저장 완료 토스트                       |
/// | SetStatusMsg                          | 상태 메시지 표시                       |
/// | ToastNotificationsManagerOnActivated | 토스트 클릭 → 성능 로그 해제/로드 실패 상세 |
/// | PerformanceNotifier_Click            | 성능 로깅 해제 후 설정 반영            |
/// | ShowFailLoadData                      | 로드 실패 상세 + 오류 보고             |
/// </code>
///
/// <para><b>방해 금지 · 정지시키면 안 되는 동작</b></para>
/// <code>
/// | 대상                                    | 의미                                               |
/// | --------------------------------------- | -------------------------------------------------- |
/// | PopupInformationNotification            | "Information" 문자열 리소스 — ID 로 기존 토스트 재사용 |
/// | PopupWarningNotification                | "Warning" 문자열 리소스 — contentText/body2 순서 유지|
/// | PopupRefreshCompletedNotification/Save..| ID 체크 후 Remove/Add 후 ShowNotification 순서 유지|
/// | ToastNotificationsManagerOnActivated    | "PerformanceLogMsg" → 성능 로그 끄기 + 설정 반영    |
/// | ShowFailLoadData                        | GetLoadSpecifics null/whitespace → return 유지     |
/// </code>
/// <para><b>암묵적 계약</b></para>
/// • SetStatusMsg 는 상태바 진행 바와는 별개 — 여기는 토스트/상태 문구만 담당.
/// </summary>
internal sealed class NotificationModule
{
    private readonly INotificationHost _host;

    public NotificationModule(INotificationHost host)
    {
        _host = host;
    }

    public void PopupInformationNotification(string contentText)
    {
        var icon = SmartGanttForm.GetImage(MessageBoxIcon.Information);
        // The message key is also the toast ID, so repeating a message reuses the same toast
        // instead of stacking copies.
        var toast = _host.ToastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == contentText);
        if (toast == null)
        {
            toast = new ToastNotification
            {
                ID = contentText,
                AppLogoImage = icon,
                Image = icon,
                Header = _host.TextExtender.GetString("Information"),
                Body = _host.TextExtender.GetString(contentText),
                Template = ToastNotificationTemplate.ImageAndText03
            };
        }
        // The toast is added to the collection even when it was found there, so a reused toast is
        // added again.
        _host.ToastNotificationsManager.Notifications.Add(toast);
        _host.ToastNotificationsManager.ShowNotification(toast);
    }

    public void PopupWarningNotification(string contentText, string body2 = "")
    {
        var icon = SmartGanttForm.GetImage(MessageBoxIcon.Warning);
        var toast = _host.ToastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == contentText);
        if (toast == null)
        {
            toast = new ToastNotification
            {
                ID = contentText,
                AppLogoImage = icon,
                Image = icon,
                Header = _host.TextExtender.GetString("Warning"),
                Body = _host.TextExtender.GetString(contentText),
                Body2 = _host.TextExtender.GetString(body2),
                Template = ToastNotificationTemplate.ImageAndText04
            };
        }
        _host.ToastNotificationsManager.Notifications.Add(toast);
        _host.ToastNotificationsManager.ShowNotification(toast);
    }

    public void PopupRefreshCompletedNotification(string gridId, string gridName, int rowCount)
    {
        var icon = SmartGanttForm.GetImage(MessageBoxIcon.Information);
        // A per-grid ID keeps one refresh toast per grid; the old one is hidden and removed before
        // the new text is shown.
        var toastId = "GridRefresh_" + gridId;
        var existing = _host.ToastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == toastId);
        if (existing != null)
        {
            _host.ToastNotificationsManager.HideNotification(existing);
            _host.ToastNotificationsManager.Notifications.Remove(existing);
        }
        var toast = new ToastNotification
        {
            ID = toastId,
            AppLogoImage = icon,
            Image = icon,
            Header = _host.TextExtender.GetString("RefreshCompleted"),
            Body = string.Format(_host.TextExtender.GetString("RefreshCompletedBody"), gridName, rowCount),
            Template = ToastNotificationTemplate.ImageAndText03
        };
        _host.ToastNotificationsManager.Notifications.Add(toast);
        _host.ToastNotificationsManager.ShowNotification(toast);
    }

    public void PopupSaveCompletedNotification(string gridId, string gridName, int affected)
    {
        var icon = SmartGanttForm.GetImage(MessageBoxIcon.Information);
        // A separate prefix keeps save toasts apart from refresh toasts for the same grid.
        var toastId = "GridSave_" + gridId;
        var existing = _host.ToastNotificationsManager.Notifications.FirstOrDefault(a => a.ID.ToString() == toastId);
        if (existing != null)
        {
            _host.ToastNotificationsManager.HideNotification(existing);
            _host.ToastNotificationsManager.Notifications.Remove(existing);
        }
        var toast = new ToastNotification
        {
            ID = toastId,
            AppLogoImage = icon,
            Image = icon,
            Header = _host.TextExtender.GetString("SaveCompleted"),
            Body = string.Format(_host.TextExtender.GetString("SaveCompletedBody"), gridName, affected),
            Template = ToastNotificationTemplate.ImageAndText03
        };
        _host.ToastNotificationsManager.Notifications.Add(toast);
        _host.ToastNotificationsManager.ShowNotification(toast);
    }

    public void SetStatusMsg(string text)
    {
        _host.StatusMsg.Caption = _host.TextExtender.GetString(text);
    }

    public void ToastNotificationsManagerOnActivated(object sender, ToastNotificationEventArgs e)
    {
        // These IDs must match the contentText used when the toast was created, since the ID is
        // the message key.
        var id = e.NotificationID.ToString();
        if (id == "PerformanceLogMsg")
        {
            _host.PerformanceNotifier_Click();
        }
        else if (id == "FailLoadData")
        {
            ShowFailLoadData();
        }
    }

    /// <summary>성능 로깅을 해제한다 — 설정을 False 로 바꾼 뒤 반영한다.</summary>
    public void PerformanceNotifier_Click()
    {
        // The setting is changed before SetPerformanceConfig so that the applied configuration
        // already has reporting off.
        _host.UserConfig.Gantt.PerformanceReporting = false;
        _host.SetPerformanceConfig();
    }

    /// <summary>
    /// 로드 실패 시 상세 내용을 담은 창을 띄운다 — 확인 버튼으로 오류 보고를 보내고,
    /// 보고가 성공하면 창을 닫는다.
    /// </summary>
    public void ShowFailLoadData()
    {
        var loadSpecifics = _host.Model.GetLoadSpecifics();
        // Without load details there is nothing to report, so no window opens.
        if (string.IsNullOrWhiteSpace(loadSpecifics)) return;
        var message = _host.TextExtender.GetString("FailLoadDataDetail") + Environment.NewLine + Environment.NewLine +
                      loadSpecifics + Environment.NewLine + Environment.NewLine;
        using var form = new MessageForm(message, MessageForm.Warning, "오류보고", "닫기", null, null);
        // The window stays open when sending the report fails, so the user can try again or close
        // it.
        form.SetOkClickEvent((_, _) => { if (_host.SendErrorReport(false, false)) form.Close(); });
        form.ShowDialog();
    }

    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
}
