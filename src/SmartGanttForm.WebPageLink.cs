/*
 * Shows or hides a toolbar item that links to a configured web page, and opens that page in an
 * external process, passing the logged-in user's refresh token. Both UpdateWebPageLink and
 * OpenWebPage rebuild the link from SystemConfig.Web on every call, so the item tracks
 * configuration changes without cached link state. A launch failure is logged and surfaced to the
 * user rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using NLog;
using SmartGanttConfiguration.reader;
using SyncPlanLite.util;

#nullable disable
namespace SyncPlanLite
{
	public partial class SmartGanttForm : DevExpress.XtraEditors.XtraUserControl
	{
		[NonSerialized]
		protected static readonly Logger _log = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Resolved once, when the type is first initialized, from the application's base
		/// directory.
		/// </summary>
		protected static readonly string ConfigurationPath = JsonConfigurationReader.GetPathWithConfigurationDirectory(AppDomain.CurrentDomain.BaseDirectory);

		// 웹 서비스 링크 바의 캡션, 풍선 도움말, 표시 상태 동기화
		protected virtual void UpdateWebPageLink()
		{
			var link = GetWebPageLink();
			if (link == null)
			{
				webPageLinkItem.Visibility = BarItemVisibility.Never;
				return; // 설정이 없으면 바 아이템도 UI에서 제거한다.
			}

			var caption = TextExtender.GetString("WebPageLinkCaption");
			webPageLinkItem.Caption = caption;
			// The flag is true only for a non-blank token and selects the auto-login tooltip text
			// over the plain one.
			webPageLinkItem.SuperTip = CreateWebPageLinkTip(caption, link.DisplayText,
				!string.IsNullOrWhiteSpace(GetWebLoginToken()));
			webPageLinkItem.Visibility = BarItemVisibility.Always;
			webPageLinkItem.Enabled = true;
		}

		protected virtual void WebPageLinkItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			OpenWebPage();
		}

		public virtual void OpenWebPage()
		{
			var link = GetWebPageLink();
			if (link == null)
			{
				return; // 설정이 없으면 열지 않는다.
			}

			var loginToken = GetWebLoginToken();
			try
			{
				// Process.Start can return null when no new process is created; the
				// null-conditional disposes a returned handle without waiting for the browser.
				Process.Start(link.CreateStartInfo(loginToken))?.Dispose();
			}
			catch (Exception ex)
			{
				// 로그인 토큰은 평문으로 로그에 남기지 않는다.
				_log.Error("OpenWebPage Exception " + link.DisplayText + " : "
					+ WebPageLink.Redact(ex.ToString(), loginToken));
				ShowWebPageOpenFailed(link); // 열지 못하면 사용자에게 알리고 주소는 복사해 둔다.
			}
		}

		private WebPageLink GetWebPageLink()
		{
			return WebPageLink.Create(SystemConfig.Web);
		}

		private string GetWebLoginToken()
		{
			// Null when no user is logged in.
			return Model.LoginUser?.RefreshToken;
		}

		private SuperToolTip CreateWebPageLinkTip(string caption, string address, bool autoLogin)
		{
			var setupArgs = new SuperToolTipSetupArgs();
			setupArgs.Title.Text = caption;
			setupArgs.Contents.Text = address + Environment.NewLine
				+ TextExtender.GetString(autoLogin ? "WebPageLinkToolTipAutoLogin" : "WebPageLinkToolTip");
			var tip = new SuperToolTip();
			tip.Setup(setupArgs);
			return tip;
		}

		private void ShowWebPageOpenFailed(WebPageLink link)
		{
			// The same absolute address is copied and also passed to the message box, so the user
			// sees it even when copying fails.
			var copied = TryCopyToClipboard(link.Uri.AbsoluteUri);
			var messageKey = copied ? "WebPageLinkOpenFailedCopied" : "WebPageLinkOpenFailedNotCopied";
			TextExtender.ShowMessageBox(messageKey, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information,
				false, link.Uri.AbsoluteUri);
		}

		private static bool TryCopyToClipboard(string text)
		{
			try
			{
				// Any exception here becomes false, so the failure path in OpenWebPage never
				// throws a second time.
				System.Windows.Forms.Clipboard.SetText(text);
				return true;
			}
			catch (Exception ex)
			{
				// 클립보드는 다른 프로세스가 잠시 점유할 수 있음(COMException).
				_log.Warn("OpenWebPage clipboard copy failed : " + ex.Message);
				return false;
			}
		}

		private void RemoveActivityById(long id)
		{
			RemoveActivity(id);
		}
	}

}
