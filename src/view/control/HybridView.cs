/*
 * Hosts a web page in a WebView2 browser control and keeps it in step with the hosting form's
 * ribbon page of hybrid-view check buttons. The constructor starts browser setup in the
 * background, and InitHybridView supplies the base URL, refresh token and active scenario.
 * SetWebViewSource then navigates to a URI built from those values and, in monitor mode, reopens
 * every remembered view. Tabs are opened by changing the source to a view route and closed by
 * running script that clicks the page's close icon. Messages posted by the page uncheck ribbon
 * buttons or close other tabs. Crash flags set by exceptions or ProcessFailed lead
 * HandleWebViewReinitialization to rebuild the control on the UI thread and reload the source.
 */
using System.Runtime.InteropServices;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using NLog;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.view.control;

public sealed class HybridView : XtraUserControl
{
    private string _url;
    private string _token;
    /// <summary>
    /// Nothing in this class assigns this field again, so every URI composed by GetUriString
    /// carries the simpleMode query.
    /// </summary>
    private bool _simpleMode = true;
    private Scenario _scenario;
    private string _viewName;
    private static readonly Logger _log = LogManager.GetCurrentClassLogger();
    private SmartGanttForm _smartGanttForm;
    /// <summary>
    /// Views opened through OpenTab, removed again by CloseTab; being a set, a view opened twice is
    /// stored once, and SetWebViewSource replays it in monitor mode.
    /// </summary>
    private readonly HashSet<string> _viewNames = [];
    /// <summary>
    /// Taken from the form only when InitHybridView sees a new scenario, so it can lag behind the
    /// form's current setting.
    /// </summary>
    private bool _monitorMode;

    private System.ComponentModel.IContainer components = null;
    private WebView2 webView21;

    // Static handler registration for observing stray background exceptions
    private static readonly bool UnobservedHandlerRegistered;
    /// <summary>
    /// Runs once per type, so one process-wide handler logs faulted tasks whose exceptions nobody
    /// read, and SetObserved marks them as handled.
    /// </summary>
    static HybridView()
    {
        if (UnobservedHandlerRegistered == false)
        {
            TaskScheduler.UnobservedTaskException += (_, e) =>
            {
                _log.Error($"[UnobservedTaskException] {e.Exception.Flatten()}");
                e.SetObserved();
            };
            UnobservedHandlerRegistered = true;
        }
    }

    #region Initialization
    /// <summary>
    /// InitializeComponent must run first because InitializeBrowser uses webView21. The
    /// continuation runs on a pool thread, so it posts SetWebViewSource to the UI thread. It
    /// navigates only if InitHybridView already stored a scenario while the browser was still
    /// starting; that earlier SetWebViewSource call returned early because the view was not yet
    /// valid.
    /// </summary>
    public HybridView()
    {
        Dock = DockStyle.Fill;
        InitializeComponent();
        InitializeBrowser().ContinueWith(t =>
        {
            if (t.Exception != null)
            {
                _log.Error($"Unobserved exception in InitializeBrowser: {t.Exception.Flatten()}");
            }
            else if (_isWebViewValid && _scenario != null)
            {
                BeginInvoke(new Action(SetWebViewSource));
            }
        }, TaskScheduler.Default);
    }

    /// <summary>
    /// Once set by a COM or general failure, InitializeBrowser returns at its first check, so later
    /// reinitialization attempts do nothing.
    /// </summary>
    private bool _webViewInitFailed;
    private bool _isWebViewValid;
    private bool _isWebViewCrashed;

    /// <summary>
    /// Recreates the control if it is flagged or probed as crashed, then attaches a CoreWebView2
    /// built on a persistent user data folder. A crash detected during setup recreates the control
    /// and retries by calling itself again. Other failures latch the failed flag.
    /// </summary>
    private async Task InitializeBrowser()
    {
        if (_webViewInitFailed)
        {
            return;
        }

        try
        {
            // First check if WebView2 has crashed
            if (_isWebViewCrashed)
            {
                await RecreateWebView2Control();
            }

            // Probes the live instance even when the flag is clear, because a crash can happen
            // without ProcessFailed having set the flag.
            if (IsWebViewCrashed())
            {
                _log.Warn("WebView2 is in crashed state, recreating control...");
                await RecreateWebView2Control();
            }

            // The browser profile (cookies, cache, storage) is kept in a fixed subfolder of the
            // user's roaming application data folder, so it survives restarts.
            var folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "SmartGantt");
            var env = await CoreWebView2Environment.CreateAsync(null, folderPath);
            await webView21.EnsureCoreWebView2Async(env);

            _isWebViewValid = true;
            _webViewInitFailed = false;
            _isWebViewCrashed = false;
        }
        catch (InvalidOperationException ex) when (ex.Message.Contains("The instance of CoreWebView2 is no longer valid"))
        {
            // Crashes are recognised only by the text of the exception message.
            _log.Error($"WebView2 crashed state detected in InitializeBrowser: {ex}");
            _isWebViewCrashed = true;
            _isWebViewValid = false;
            await RecreateWebView2Control();
            // Retry initialization
            await InitializeBrowser();
        }
        catch (COMException ex)
        {
            // Marks the failure as permanent for this control instance.
            _webViewInitFailed = true;
            _isWebViewValid = false;
            _log.Error($"COMException in InitializeBrowser: {ex}");
        }
        catch (Exception ex)
        {
            _webViewInitFailed = true;
            _isWebViewValid = false;
            _log.Error($"Error in InitializeBrowser: {ex}");
        }
    }

    /// <summary>
    /// Reading DocumentTitle throws on a dead instance. Only the known crash message counts as
    /// crashed; a null control, a null CoreWebView2 or any other exception yields false.
    /// </summary>
    private bool IsWebViewCrashed()
    {
        try
        {
            // Try to access a simple property that would fail if crashed
            if (webView21?.CoreWebView2 != null)
            {
                var _ = webView21.CoreWebView2.DocumentTitle; // This will throw if crashed
            }
            return false;
        }
        catch (InvalidOperationException ex) when (ex.Message.Contains("The instance of CoreWebView2 is no longer valid"))
        {
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Controls must be created and replaced on the thread that owns this control, so a call from
    /// another thread re-enters itself through Invoke.
    /// </summary>
    private async Task RecreateWebView2Control()
    {
        if (InvokeRequired)
        {
            await Task.Run(() => Invoke(new Action(async () => await RecreateWebView2Control())));
            return;
        }

        try
        {
            _log.Info("Recreating WebView2 control due to crash...");

            // Clean up old control and event handlers
            if (webView21 != null)
            {
                // Unsubscribe from events
                webView21.CoreWebView2InitializationCompleted -= WebView21_CoreWebView2InitializationCompleted;
                // Handlers are detached so the disposed control cannot call back into this view.
                webView21.NavigationStarting -= WebView21_NavigationStarting;
                webView21.NavigationCompleted -= WebView21_NavigationCompleted;
                webView21.WebMessageReceived -= WebView21_WebMessageReceived;

                try
                {
                    // Touching CoreWebView2 on a crashed instance can throw, so the failure is
                    // logged and teardown continues.
                    if (webView21.CoreWebView2 != null)
                    {
                        webView21.CoreWebView2.ProcessFailed -= WebView21_ProcessFailed;
                    }
                }
                catch (InvalidOperationException ex)
                {
                    _log.Warn($"Could not detach ProcessFailed from old WebView2: {ex.Message}");
                }

                // Remove from controls collection
                Controls.Remove(webView21);
                webView21.Dispose();
            }

            // The new control has no CoreWebView2 yet; the EnsureCoreWebView2Async call in
            // InitializeBrowser creates it.
            webView21 = new WebView2
            {
                Dock = DockStyle.Fill
            };

            // Re-attach event handlers
            webView21.CoreWebView2InitializationCompleted += WebView21_CoreWebView2InitializationCompleted;
            // The same four handlers as in InitializeComponent; InitializationCompleted is the one
            // that reapplies the settings and ProcessFailed on the new instance.
            webView21.NavigationStarting += WebView21_NavigationStarting;
            webView21.NavigationCompleted += WebView21_NavigationCompleted;
            webView21.WebMessageReceived += WebView21_WebMessageReceived;

            // Add to controls
            Controls.Add(webView21);

            _log.Info("WebView2 control recreated successfully");
        }
        catch (Exception ex)
        {
            _log.Error($"Error recreating WebView2 control: {ex}");
            // Rethrown so the calling InitializeBrowser either latches the failure or lets the
            // exception reach its continuation.
            throw;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// The URL and token are refreshed on every call, but navigation only happens when the active
    /// scenario differs by Equals. For example, a stored scenario followed by a null one is treated
    /// as a change and navigates without scenario parameters.
    /// </summary>
    public void InitHybridView(SmartGanttForm smartGanttForm)
    {
        try
        {
            _smartGanttForm = smartGanttForm;
            _url = smartGanttForm.SystemConfig.Web.Url;
            _token = smartGanttForm.Model.LoginUser?.RefreshToken;

            var scenario = _smartGanttForm.Model.ActiveScenario;
            if (IsSameScenario(scenario))
            {
                return;
            }

            _scenario = scenario;
            _monitorMode = _smartGanttForm.MonitoringMode;

            SetWebViewSource();
        }
        catch (InvalidOperationException ex) when (ex.Message.Contains("The instance of CoreWebView2 is no longer valid"))
        {
            _log.Error($"WebView2 instance invalid in InitHybridView: {ex}");
            _isWebViewValid = false;
            // Try to reinitialize instead of just crashing the app
            HandleWebViewReinitialization();
        }
        catch (Exception ex)
        {
            _log.Error($"Error in InitHybridView: {ex}");
            // Log but don't re-throw to prevent application termination
        }
    }

    /// <summary>
    /// False while no scenario has been stored, so the first call always navigates.
    /// </summary>
    private bool IsSameScenario(Scenario scenario)
    {
        return _scenario != null && _scenario.Equals(scenario);
    }

    /// <summary>
    /// With view "A" the source becomes &lt;url&gt;/view#/A. This navigates without checking that
    /// the browser is valid.
    /// </summary>
    public void OpenTab(string viewName)
    {
        _viewName = viewName;
        webView21.Source = GetView();
        _viewNames.Add(viewName);
    }

    /// <summary>
    /// Off the UI thread it only posts itself and returns at once, so the caller's await finishes
    /// before the refresh runs. On the UI thread the script clicks the enclosing button of every
    /// element marked RefreshIcon.
    /// </summary>
    public async Task TimerCallbackAsync()
    {
        if (webView21.InvokeRequired)
        {
            webView21.BeginInvoke(new Action(Action));
            return;
        }
        try
        {
            // Check if WebView2 is valid before using it
            if (!_isWebViewValid || webView21?.CoreWebView2 == null)
            {
                return;
            }

            await webView21.CoreWebView2
                .ExecuteScriptAsync("document.querySelectorAll('[data-testid=RefreshIcon]').forEach(function(elem) { elem.closest('button').click(); })");
        }
        catch (InvalidOperationException ex) when (ex.Message.Contains("The instance of CoreWebView2 is no longer valid"))
        {
            _log.Error($"WebView2 instance invalid in TimerCallbackAsync: {ex}");
            _isWebViewValid = false;
            HandleWebViewReinitialization();
        }
        catch (Exception ex)
        {
            _log.Error($"Error in TimerCallbackAsync: {ex}");
        }
    }

    /// <summary>
    /// async void wrapper so TimerCallbackAsync fits the void delegate BeginInvoke takes; its own
    /// catches handle failures.
    /// </summary>
    private async void Action()
    {
        await TimerCallbackAsync();
    }

    public void CloseTab(string viewName)
    {
        try
        {
            _viewName = viewName;
            // Check if WebView2 is valid before using it
            if (_isWebViewValid && webView21?.CoreWebView2 != null)
            {
                // JsonConvert.ToString yields a quoted, escaped JavaScript string literal, for
                // example "/-/A" for view A. The script clicks the close icon of the first rc-tabs
                // tab whose id ends with it. The returned task is not awaited.
                var jsonData = JsonConvert.ToString("/-/" + viewName);
                webView21.CoreWebView2.ExecuteScriptAsync("(function(){var s=" + jsonData + ";var tabs=document.querySelectorAll('[id^=\"rc-tabs-\"][id*=\"-tab-\"]');for(var i=0;i<tabs.length;i++){if(tabs[i].id.endsWith(s)){var c=tabs[i].getElementsByClassName('tabHeader__close-icon-span')[0];if(c)c.click();break;}}})()");
            }
            // Runs even when the browser is invalid, so the view is no longer replayed by
            // SetWebViewSource.
            _viewNames.Remove(viewName);
        }
        catch (InvalidOperationException ex) when (ex.Message.Contains("The instance of CoreWebView2 is no longer valid"))
        {
            _log.Error($"WebView2 instance invalid in CloseTab: {ex}");
            _isWebViewValid = false;
            HandleWebViewReinitialization();
        }
        catch (Exception ex)
        {
            _log.Error($"Error in CloseTab: {ex}");
        }
    }
    #endregion

    #region Other methods
    /// <summary>
    /// When monitor mode is off, only the scenario page is shown and the remembered views stay in
    /// the set without being opened.
    /// </summary>
    private void SetWebViewSource()
    {
        if (!_isWebViewValid)
        {
            _log.Warn("WebView2 is not valid, skipping SetWebViewSource");
            return;
        }
        
        webView21.Source = GetUri();
        if (!_monitorMode)
        {
            return;
        }

        foreach (var viewName in _viewNames)
        {
            OpenTab(viewName);
        }
    }

    /// <summary>
    /// Appends, in order, simpleMode=true when requested, the refresh token, a non-empty scenario
    /// name and a non-empty version, then "#/". A null url starts from empty, and a null scenario
    /// returns before "#/" is added. bool.ToString gives "True", so it is lowercased.
    /// </summary>
    internal static string ComposeUriString(string url, bool simpleMode, string token, Scenario scenario)
    {
        var result = url ?? string.Empty;
        if (simpleMode)
        {
            result = WebPageLink.AppendQuery(result, "simpleMode", simpleMode.ToString().ToLower());
        }

        result = WebPageLink.AppendRefreshToken(result, token);

        if (scenario == null)
        {
            return result;
        }

        if (!string.IsNullOrEmpty(scenario.Name))
        {
            result = WebPageLink.AppendQuery(result, "scenario-name", scenario.Name);
        }

        if (!string.IsNullOrEmpty(scenario.Version))
        {
            result = WebPageLink.AppendQuery(result, "scenario-version", scenario.Version);
        }

        return result + "#/";
    }

    /// <summary>
    /// UriKind.Absolute makes the constructor throw UriFormatException when _url is empty or
    /// relative.
    /// </summary>
    private Uri GetView()
    {
        return new Uri(_url + "/view#/" + _viewName, UriKind.Absolute);
    }

    private Uri GetUri()
    {
        return new Uri(GetUriString(), UriKind.Absolute);
    }

    private string GetUriString()
    {
        return ComposeUriString(_url, _simpleMode, _token, _scenario);
    }

    /// <summary>
    /// Failures in parsing or handling, including malformed JSON, are logged rather than thrown
    /// back into the browser event.
    /// </summary>
    private void WebView21_WebMessageReceived(object sender, CoreWebView2WebMessageReceivedEventArgs e)
    {
        try
        {
            var webData = ParseWebDataFromEventArgs(e);
            if (webData == null)
            {
                return;
            }

            HandleWebData(webData);
        }
        catch (Exception ex)
        {
            _log.Error($"Error in HandleWebMessageReceived : {ex}");
        }
    }

    /// <summary>
    /// Only the two close messages are handled by name; every other message goes to
    /// HandleDefaultCase.
    /// </summary>
    private void HandleWebData(WebData webData)
    {
        switch (webData.Message)
        {
            case "onClickCloseOtherTabs":
                HandleCloseOtherTabs(webData.GetViewName());
                break;
            case "onClickCloseAll":
                HandleCloseAllTabs();
                break;
            default:
                HandleDefaultCase(webData);
                break;
        }
    }

    private static WebData ParseWebDataFromEventArgs(CoreWebView2WebMessageReceivedEventArgs e)
    {
        var jsonData = e.TryGetWebMessageAsString();
        // An empty message is skipped; a JSON null also deserializes to null and is skipped by the
        // caller.
        return string.IsNullOrEmpty(jsonData) ? null : JsonConvert.DeserializeObject<WebData>(jsonData);
    }

    /// <summary>
    /// An empty name is ignored so that close-others never turns into close-all.
    /// </summary>
    private void HandleCloseOtherTabs(string viewName)
    {
        if (string.IsNullOrEmpty(viewName))
            return;

        CloseTabs(viewName);
    }

    private void HandleCloseAllTabs()
    {
        CloseTabs();
    }

    /// <summary>
    /// The matching ribbon button is checked only for onModalCancel and unchecked for every other
    /// message.
    /// </summary>
    private void HandleDefaultCase(WebData webData)
    {
        var item = FindHybridViewBtnByName(webData.GetViewName());
        if (item == null)
        {
            return;
        }

        item.Checked = webData.GetChecked();
        _smartGanttForm?.HideHybridView();
    }

    /// <summary>
    /// Closes the tab of every checked ribbon button, using the item Name as the view name. The
    /// kept name is removed by exact match: keeping "Gantt" with "Gantt" and "Load" checked closes
    /// only "Load".
    /// </summary>
    private void CloseTabs(string viewName = null)
    {
        var viewNames = GetCheckedHybridViewBtn();
        if (!string.IsNullOrEmpty(viewName)) viewNames.Remove(viewName);
        foreach (var name in viewNames)
        {
            CloseTab(name);
        }
    }

    private BarCheckItem FindHybridViewBtnByName(string viewName)
    {
        var ribbonPage = GetHybridRibbonPage();
        if (ribbonPage == null || string.IsNullOrEmpty(viewName))
        {
            return null;
        }

        foreach (RibbonPageGroup group in ribbonPage.Groups)
        {
            // Takes the first link whose item Name contains the view name as a substring. If that
            // item is not a BarCheckItem, this group yields nothing and the search moves on to the
            // next group.
            if (group.ItemLinks.FirstOrDefault(a => a.Item.Name.Contains(viewName))?.Item is BarCheckItem barCheckItem)
            {
                return barCheckItem;
            }
        }

        return null;
    }

    private RibbonPage GetHybridRibbonPage()
    {
        return _smartGanttForm?.HybridRibbonPage;
    }

    private List<string> GetCheckedHybridViewBtn()
    {
        var ribbonPage = GetHybridRibbonPage();
        if (ribbonPage == null)
        {
            return [];
        }
        return ribbonPage.Groups
            .SelectMany(group => group.ItemLinks)
            .Where(itemLink => itemLink.Item is BarCheckItem { Checked: true })
            .Select(a => a.Item.Name).ToList();
    }

    /// <summary>
    /// Every item on the page, not only check buttons, is disabled while a navigation is in
    /// progress and enabled again when it completes.
    /// </summary>
    private void HybridViewBtnEnabled(bool enabled)
    {
        var ribbonPage = GetHybridRibbonPage();
        if (ribbonPage == null)
        {
            return;
        }

        foreach (RibbonPageGroup group in ribbonPage.Groups)
        {
            foreach (BarItemLink link in group.ItemLinks)
            {
                link.Item.Enabled = enabled;
            }
        }
    }

    public void HybridViewBtnChecked(bool @checked)
    {
        var ribbonPage = GetHybridRibbonPage();
        if (ribbonPage == null)
        {
            return;
        }
        foreach (RibbonPageGroup group in ribbonPage.Groups)
        {
            foreach (BarItemLink link in group.ItemLinks)
            {
                if (link.Item is BarCheckItem item)
                {
                    item.Checked = @checked;
                }
            }
        }
    }

    /// <summary>
    /// Shows the bare view route with no scenario or token parameters.
    /// </summary>
    public void ResetView()
    {
        webView21.Source = new Uri(_url + "/view#", UriKind.Absolute);
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Runs for each new control, so the settings and the ProcessFailed hook are reapplied after
    /// every recreation. A success with a null CoreWebView2 leaves the flags unchanged.
    /// </summary>
    private void WebView21_CoreWebView2InitializationCompleted(object sender,
        CoreWebView2InitializationCompletedEventArgs e)
    {
        if (e.IsSuccess)
        {
            if (webView21?.CoreWebView2 != null)
            {
                webView21.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                webView21.CoreWebView2.Settings.AreDevToolsEnabled = false;
                webView21.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;

                // Add handler for crash detection
                webView21.CoreWebView2.ProcessFailed += WebView21_ProcessFailed;

                _isWebViewValid = true;
                _log.Info("WebView2 initialization completed successfully");
            }
        }
        else
        {
            _isWebViewValid = false;
            _log.Error($"WebView2 initialization failed: {e.InitializationException}");
        }
    }

    private void WebView21_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
    {
        HybridViewBtnEnabled(false);
    }

    private void WebView21_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
    {
        HybridViewBtnEnabled(true);
    }

    /// <summary>
    /// Every failure kind sets the crash flag, so the next InitializeBrowser recreates the control.
    /// Only the three exit or hang kinds start that recovery at once.
    /// </summary>
    private void WebView21_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
    {
        _log.Error($"WebView21_ProcessFailed: {e.ProcessFailedKind} {e.ProcessDescription}");

        // Mark WebView as potentially crashed
        _isWebViewValid = false;
        _isWebViewCrashed = true;

        // Handle critical crashes that require recreation
        switch (e.ProcessFailedKind)
        {
            case CoreWebView2ProcessFailedKind.BrowserProcessExited:
            case CoreWebView2ProcessFailedKind.RenderProcessExited:
            case CoreWebView2ProcessFailedKind.RenderProcessUnresponsive:
                _log.Warn($"Critical WebView2 process failure: {e.ProcessFailedKind}");
                
                // Force WebView2 recreation on UI thread to prevent threading issues
                HandleWebViewReinitialization();
                break;
            default:
                _log.Info($"Non-critical WebView2 process failure: {e.ProcessFailedKind}");
                break;
        }
    }
    #endregion

    #region Recovery Methods
    /// <summary>
    /// Re-posts itself to the UI thread when needed. The continuation runs on a pool thread and
    /// uses Invoke to navigate. Most failures are caught inside InitializeBrowser and only clear
    /// _isWebViewValid, so the success branch still checks that flag before navigating.
    /// </summary>
    private void HandleWebViewReinitialization()
    {
        _log.Info("Attempting to reinitialize WebView2...");
        
        // First, ensure we're on the UI thread
        if (InvokeRequired)
        {
            BeginInvoke(new Action(HandleWebViewReinitialization));
            return;
        }
        
        // Start recovery without clearing existing content first
        InitializeBrowser().ContinueWith(t =>
        {
            if (t.Exception != null)
            {
                _log.Error($"Failed to reinitialize WebView2: {t.Exception.Flatten()}");
                _isWebViewValid = false;
            }
            else
            {
                _log.Info("WebView2 reinitialization completed");
                // Only re-set the source after reinit is complete and valid
                if (_isWebViewValid && _scenario != null)
                {
                    Invoke(new Action(() => SetWebViewSource()));
                }
            }
        }, TaskScheduler.Default);
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// base.Dispose disposes child controls, which includes the current webView21 because it sits
    /// in Controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        webView21 = new WebView2();
        ((System.ComponentModel.ISupportInitialize)webView21).BeginInit();
        SuspendLayout();
        // 
        // webView21
        // 
        webView21.AllowExternalDrop = true;
        webView21.CreationProperties = null;
        webView21.DefaultBackgroundColor = System.Drawing.Color.White;
        webView21.Dock = DockStyle.Fill;
        webView21.Location = new System.Drawing.Point(0, 0);
        webView21.Name = "webView21";
        webView21.Size = new System.Drawing.Size(749, 183);
        webView21.TabIndex = 0;
        webView21.ZoomFactor = 1D;
        webView21.CoreWebView2InitializationCompleted += WebView21_CoreWebView2InitializationCompleted;
        webView21.NavigationStarting += WebView21_NavigationStarting;
        webView21.NavigationCompleted += WebView21_NavigationCompleted;
        webView21.WebMessageReceived += WebView21_WebMessageReceived;
        // 
        // HybridView
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(webView21);
        Name = "HybridView";
        Size = new System.Drawing.Size(749, 183);
        ((System.ComponentModel.ISupportInitialize)webView21).EndInit();
        ResumeLayout(false);
    }
    #endregion
}

/// <summary>
/// Message sent by the page as JSON; Json.NET matches its property names to these properties
/// without regard to case.
/// </summary>
public class WebData
{
    public string Message { get; set; }

    public string ViewName { get; set; }

    public string GetViewName()
    {
        // Keeps the text after the last '/', so "x/y/Gantt" gives "Gantt"; a name with no slash is
        // returned whole, and null stays null.
        var splitStrings = ViewName?.Split('/');
        return splitStrings?[^1];
    }

    public bool GetChecked()
    {
        return Message == "onModalCancel";
    }
}
