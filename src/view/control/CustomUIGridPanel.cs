/*
 * Hosts a set of configured data grids inside DevExpress dock panels, keeps their docking
 * arrangement persisted, and links grids to each other and to clicks on Gantt nodes. Initialize
 * clears earlier state, restores the dock layout from the shared layout store (or the configured
 * default), then creates one grid control per GridSettings entry, places it in the dock panel
 * whose ID equals the entry's PanelGuid, and injects header buttons whose clicks go through one
 * CustomButtonClick dispatcher per panel and the _refreshActions map. Row clicks, focus changes
 * and activity selections turn FilterSettings and HighlightSettings into filter strings and
 * RowStyle handlers on target grids. Dock moves and resizes are saved after a 500 ms debounce.
 */
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraLayout;
using Microsoft.EntityFrameworkCore;
using NLog;
using NETRONIC.XGantt;
using SmartGanttConfiguration;
using SmartGanttConfiguration.system;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using SyncPlanLite.entity;
using SyncPlanLite.Properties;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;
using Timer = System.Threading.Timer;

namespace SyncPlanLite.view.control;

public partial class CustomUIGridPanel : XtraUserControl
{
    /// <summary>
    /// Set by Initialize; until then it is null and the button, save, refresh and activity paths
    /// return early.
    /// </summary>
    private SmartGanttForm _form;
    /// <summary>
    /// The CustomUIGrid section of the form's system configuration; while null, every lookup by
    /// grid id yields null.
    /// </summary>
    private CustomUIGridConfiguration _config;
    /// <summary>
    /// Replaced on every dock change, so only the timer created by the last change within the delay
    /// ever fires; Dispose also releases it.
    /// </summary>
    private Timer _saveDockLayoutTimer; // 도킹 레이아웃 저장 디바운스
    /// <summary>
    /// Example: a drag ending at 0 ms and a resize ending at 300 ms produce a single save at about
    /// 800 ms.
    /// </summary>
    private const int SaveDockLayoutDelayMs = 500; // 도킹 레이아웃 저장 지연 시간 (밀리초)
    /// <summary>
    /// Created once per control, but attached to the floating forms again at the end of each
    /// Initialize.
    /// </summary>
    private FloatPanelMaximizer _floatPanelMaximizer;

    // Log 인스턴스
    protected static readonly Logger _log = LogManager.GetCurrentClassLogger();

    // Dock panel header inline action button images.
    private static readonly SvgImage SaveSvgImage = LoadSvg("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 16 16\">\r\n  <path fill=\"#3F5172\" d=\"M2 2 L12 2 L14 4 L14 14 L2 14 Z\"/>\r\n  <rect x=\"4\" y=\"2\" width=\"7\" height=\"4\" fill=\"#FFFFFF\"/>\r\n  <rect x=\"9\" y=\"3\" width=\"1\" height=\"3\" fill=\"#3F5172\"/>\r\n  <rect x=\"4\" y=\"9\" width=\"8\" height=\"5\" fill=\"#FFFFFF\"/>\r\n  <rect x=\"5\" y=\"10\" width=\"6\" height=\"1\" fill=\"#3F5172\"/>\r\n  <rect x=\"5\" y=\"12\" width=\"6\" height=\"1\" fill=\"#3F5172\"/>\r\n</svg>");
    private static readonly SvgImage AddSvgImage = LoadSvg("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 16 16\">\r\n  <rect x=\"7\" y=\"3\" width=\"2\" height=\"10\" fill=\"#2E8B57\"/>\r\n  <rect x=\"3\" y=\"7\" width=\"10\" height=\"2\" fill=\"#2E8B57\"/>\r\n</svg>");
    private static readonly SvgImage DuplicateSvgImage = LoadSvg("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 16 16\">\r\n  <rect x=\"2.5\" y=\"2.5\" width=\"8\" height=\"8\" fill=\"#FFFFFF\" stroke=\"#3F5172\" stroke-width=\"1.2\"/>\r\n  <rect x=\"5.5\" y=\"5.5\" width=\"8\" height=\"8\" fill=\"#FFFFFF\" stroke=\"#3F5172\" stroke-width=\"1.2\"/>\r\n</svg>");
    private static readonly SvgImage DeleteSvgImage = LoadSvg("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 16 16\">\r\n  <rect x=\"6\" y=\"2\" width=\"4\" height=\"2\" fill=\"#C0392B\"/>\r\n  <rect x=\"3\" y=\"3\" width=\"10\" height=\"2\" fill=\"#C0392B\"/>\r\n  <rect x=\"4\" y=\"5\" width=\"8\" height=\"9\" fill=\"#C0392B\"/>\r\n  <rect x=\"6\" y=\"7\" width=\"1\" height=\"5\" fill=\"#FFFFFF\"/>\r\n  <rect x=\"9\" y=\"7\" width=\"1\" height=\"5\" fill=\"#FFFFFF\"/>\r\n</svg>");

    /// <summary>
    /// Encodes the markup as UTF-8 and parses it; the stream is disposed as soon as FromStream
    /// returns, so parsing has to finish inside the call.
    /// </summary>
    private static SvgImage LoadSvg(string svg)
    {
        using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(svg)))
        {
            return SvgImage.FromStream(ms);
        }
    }

    // Layout store shared by the dock layout and the grid controls.
    private readonly CustomUILayoutStore _layoutStore = new CustomUILayoutStore();

    // Grids currently refreshing (guard against duplicate refreshes).
    private readonly HashSet<string> _refreshingGridIds = new HashSet<string>();

    /// <summary>
    /// InitializeComponent must run first because the maximizer is bound to dockManager1, which it
    /// creates.
    /// </summary>
    public CustomUIGridPanel()
    {
        InitializeComponent();
        _floatPanelMaximizer = new FloatPanelMaximizer(dockManager1);
    }

    /// <summary>
    /// Panels that already carry the shared click dispatcher; without it a panel with several
    /// injected buttons would run each action once per subscription.
    /// </summary>
    private readonly HashSet<DockPanel> _wiredPanels = new HashSet<DockPanel>();

    // Maps injected header buttons to their action.
    private readonly Dictionary<WindowsUIButton, Action> _refreshActions = new Dictionary<WindowsUIButton, Action>();

    // Cross-grid highlight RowStyle handlers injected per (source gridId, target gridId) pair.
    // Cached so a repeated selection can remove the previous handler before adding a new one,
    // which prevents subscriptions from accumulating.
    private readonly Dictionary<string, EventHandler> _crossGridRowStyleHandlers = new Dictionary<string, EventHandler>();

    /// <summary>
    /// Can run more than once (RestoreDefaultLayout calls it again), so every per-build cache is
    /// emptied before panels and grids are recreated.
    /// </summary>
    public virtual void Initialize(SmartGanttForm form)
    {
        _form = form;
        _config = form.SystemConfig.CustomUIGrid;

        // Removes all existing panels; the restored layout recreates them, and without a layout
        // stream no panels exist and no grid is placed.
        dockManager1.Clear();
        _refreshingGridIds.Clear();
        _wiredPanels.Clear();
        _refreshActions.Clear();
        _crossGridRowStyleHandlers.Clear();

        // Batches the layout restore and grid insertion so the manager applies them together when
        // EndUpdate runs, even after an exception.
        dockManager1.BeginUpdate();
        try
        {
            LoadDockLayout();
            SetSetting(form);
        }
        finally
        {
            dockManager1.EndUpdate();
        }

        // EndDocking/EndSizing 이벤트 연결 (디바운스 저장)
        dockManager1.EndDocking -= OnDockLayoutChanged;
        dockManager1.EndSizing -= OnDockLayoutChanged;
        dockManager1.EndDocking += OnDockLayoutChanged;
        dockManager1.EndSizing += OnDockLayoutChanged;

        // 플로팅 패널 최대화 지원 연결
        _floatPanelMaximizer?.AttachToFloatForms();
        // Called only after the layout and all grids have been built.
        _layoutStore.MarkRebuilt();
    }

    private void OnDockLayoutChanged(object sender, EventArgs e)
    {
        SaveDockLayoutDebounced();
    }

    // Requests a layout restore from the store and rebuilds the docking UI.
    public virtual void RestoreDefaultLayout()
    {
        // The request goes to the store even when the panel has never been initialized; the
        // rebuild itself only runs once _form and _config are set.
        _layoutStore.RequestRestore();
        if (_form == null || _config == null) return;
        try
        {
            Initialize(_form);
        }
        catch (Exception ex)
        {
            // The failure is logged and swallowed, so the caller sees no exception; because
            // Initialize clears the dock manager first, the panel may be left with fewer grids.
            _log.Error($"Failed to rebuild custom UI after layout restore: {ex.Message}");
        }
    }

    /// <summary>
    /// Leaves the dock manager empty when neither a saved nor a configured layout exists.
    /// </summary>
    private void LoadDockLayout()
    {
        MemoryStream layoutStream = GetDockLayoutStream();
        if (layoutStream != null)
        {
            dockManager1.RestoreLayoutFromStream(layoutStream);
        }
    }

    /// <summary>
    /// Precedence: the base64 layout saved in the store, then the configured LayoutStream bytes,
    /// then null; a stored string that is not valid base64 is logged and skipped so the configured
    /// default is used instead.
    /// </summary>
    private MemoryStream GetDockLayoutStream()
    {
        string base64 = _layoutStore.GetDockLayout();
        if (!string.IsNullOrEmpty(base64))
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(base64);
                return new MemoryStream(bytes);
            }
            catch (Exception ex)
            {
                _log.Warn($"Failed to load saved dock layout, using default: {ex.Message}");
            }
        }

        // Also null when _config is null, which makes the method return null.
        byte[] layoutStreamBytes = _config?.LayoutStream;
        if (layoutStreamBytes != null)
        {
            return new MemoryStream(layoutStreamBytes);
        }

        return null;
    }

    // Debounced dock layout save
    private void SaveDockLayoutDebounced()
    {
        // Disposing the previous timer cancels its pending callback, which is what collapses a
        // burst of changes into one save.
        _saveDockLayoutTimer?.Dispose();
        // Due time SaveDockLayoutDelayMs with period Infinite makes the timer fire once; the
        // callback runs on a thread-pool thread.
        _saveDockLayoutTimer = new Timer(_ =>
        {
            try
            {
                // Skip if the control was disposed before the timer fired.
                if (IsDisposed || Disposing) return;

                // The dock manager belongs to the UI thread, so the save is marshalled there with
                // a blocking Invoke.
                if (InvokeRequired)
                    Invoke(new Action(SaveDockLayout));
                else
                    SaveDockLayout();
            }
            catch (ObjectDisposedException)
            {
                // The control can be disposed between the check above and Invoke; that race
                // surfaces here and is only logged.
                _log.Debug("Control already disposed, skipping dock layout save");
            }
            catch (Exception ex)
            {
                _log.Error($"Error in SaveDockLayoutDebounced: {ex.Message}");
            }
        }, null, SaveDockLayoutDelayMs, Timeout.Infinite);
    }

    // 도킹 레이아웃을 레이아웃 저장소에 저장
    private void SaveDockLayout()
    {
        try
        {
            // The layout is stored as base64 text, the same form GetDockLayoutStream decodes on
            // the next load.
            using (MemoryStream ms = new MemoryStream())
            {
                dockManager1.SaveLayoutToStream(ms);
                _layoutStore.SaveDockLayout(Convert.ToBase64String(ms.ToArray()));
            }
        }
        catch (Exception ex)
        {
            _log.Error($"Failed to save dock manager layout: {ex.Message}");
        }
    }

    /// <summary>
    /// Pairs each GridSettings entry with form.Model.NativeQueryResult by position in the
    /// dictionary's enumeration order, so that list must hold at least one result per entry and
    /// follow the same order.
    /// </summary>
    private void SetSetting(SmartGanttForm form)
    {
        Dictionary<string, GridSettings> gridSettings = form.SystemConfig.CustomUIGrid.GridSettings;

        int index = 0;
        foreach (string key in gridSettings.Keys)
        {
            var gridControl = new CustomUIGridControl
            {
                Dock = DockStyle.Fill,
                LayoutStore = _layoutStore,
            };
            // index advances even for entries whose panel is missing, keeping later grids aligned
            // with their query results.
            gridControl.Initialize(form, form.Model.NativeQueryResult[index++], gridSettings[key]);

            gridControl.Name = key;
            // When no panel matches PanelGuid the grid is never shown and gets no buttons or dirty
            // handling.
            DockPanel dockPanel = AddControlByGuid(gridControl, gridSettings[key]);
            if (dockPanel != null)
            {
                // Falls back to the dictionary key when the configured name is empty.
                dockPanel.Text = string.IsNullOrEmpty(gridSettings[key].Name) ? key : gridSettings[key].Name;
                // Editable grids receive a save button first, then every grid a refresh button,
                // then editable grids the delete, duplicate and add buttons.
                if (gridSettings[key].Editable)
                    AddSaveHeaderButton(gridControl, gridSettings[key], dockPanel);
                AddRefreshHeaderButton(gridControl, gridSettings[key], dockPanel);
                if (gridSettings[key].Editable)
                {
                    AddEditActionButtons(gridControl, gridSettings[key], dockPanel);
                    // Capture locals so each closure saves its own grid.
                    var gs = gridSettings[key];
                    var dp = dockPanel;
                    // A save raised by the grid takes the same SaveGrid path as the header button,
                    // including the permission check.
                    gridControl.SaveRequested += (_, _) => SaveGrid(gridControl, gs);
                    // Keeps the panel title's unsaved marker in step with the grid's dirty state.
                    gridControl.DirtyChanged += (_, _) => UpdateDockPanelDirty(dp, gridControl, gs);
                }
            }
        }

        // 그리드 간 행 클릭 이벤트 등록
        SetRowClick();

        // 컬럼 비교 강조 설정
        SetColumnCompareHighlight();
    }

    /// <summary>
    /// Returns null when the restored layout has no panel with this ID; otherwise the grid becomes
    /// a child of that panel.
    /// </summary>
    private DockPanel AddControlByGuid(CustomUIGridControl gridControl, GridSettings gridSetting)
    {
        DockPanel dockPanel = FindDockPanel(gridSetting.PanelGuid);
        if (dockPanel == null)
            return null;

        dockPanel.Controls.Add(gridControl);
        return dockPanel;
    }

    private DockPanel FindDockPanel(Guid panelGuid)
    {
        // Matches on the panel's persisted ID, so it only works for panels that came from a layout
        // with matching GUIDs; the first match wins.
        return dockManager1.Panels.FirstOrDefault(p => p.ID == panelGuid);
    }

    /// <summary>
    /// The refresh button's Tag is the bare grid id, while the other buttons use "save:", "del:",
    /// "dup:" and "add:" prefixes so the duplicate checks never confuse them.
    /// </summary>
    private void AddRefreshHeaderButton(CustomUIGridControl gridControl, GridSettings gridSetting, DockPanel dockPanel)
    {
        if (_form == null)
            return;

        // Skip injection if a button with same Tag already exists.
        if (dockPanel.CustomHeaderButtons.OfType<WindowsUIButton>().Any(b => b.Tag is string t && t == gridSetting.Id))
            return;

        var refreshButton = new WindowsUIButton
        {
            Caption = "조회",
            Tag = gridSetting.Id,
            Style = ButtonStyle.PushButton,
            ToolTip = _form.TextExtender.GetString("Refresh")
        };
        refreshButton.ImageOptions.SvgImage = Resources.actions_refresh;

        dockPanel.CustomHeaderButtons.Add(refreshButton);
        // Keyed by the button instance; the shared dispatcher looks the clicked button up here.
        _refreshActions[refreshButton] = () => RefreshGridDataByGridIdAsync(gridControl, gridSetting);

        // Wire once per panel (multiple header buttons share CustomButtonClick).
        if (_wiredPanels.Add(dockPanel))
        {
            // This single handler also serves the save and edit buttons; clicked buttons with no
            // entry in the map do nothing.
            dockPanel.CustomButtonClick += (_, args) =>
            {
                if (args.Button is WindowsUIButton wb && _refreshActions.TryGetValue(wb, out var act))
                    act();
            };
        }
    }

    private void AddSaveHeaderButton(CustomUIGridControl gridControl, GridSettings gridSetting, DockPanel dockPanel)
    {
        if (_form == null)
            return;

        // Skip injection if a button with same Tag already exists.
        string tag = $"save:{gridSetting.Id}";
        // Skips injection when the panel already has a button with this tag, e.g. from a layout
        // that was restored with its header buttons.
        if (dockPanel.CustomHeaderButtons.OfType<WindowsUIButton>().Any(b => (b.Tag as string) == tag))
            return;

        var saveButton = new WindowsUIButton
        {
            Caption = "저장",
            Tag = tag,
            Style = ButtonStyle.PushButton,
            ToolTip = _form.TextExtender.GetString("SaveToolTip")
        };
        saveButton.ImageOptions.SvgImage = SaveSvgImage;

        dockPanel.CustomHeaderButtons.Add(saveButton);
        _refreshActions[saveButton] = () => SaveGrid(gridControl, gridSetting);

        // The click is dispatched by the panel's CustomButtonClick handler wired in AddRefreshHeaderButton.
    }

    /// <summary>
    /// Adds delete, duplicate and add buttons in that order, tagged "del:", "dup:" and "add:" plus
    /// the grid id.
    /// </summary>
    private void AddEditActionButtons(CustomUIGridControl gridControl, GridSettings gridSetting, DockPanel dockPanel)
    {
        if (_form == null)
            return;

        AddActionButton(dockPanel, $"del:{gridSetting.Id}", "삭제", DeleteSvgImage, () => DeleteGridRows(gridControl));
        AddActionButton(dockPanel, $"dup:{gridSetting.Id}", "복제", DuplicateSvgImage, () => DuplicateGridRows(gridControl));
        AddActionButton(dockPanel, $"add:{gridSetting.Id}", "추가", AddSvgImage, () => AddGridRow(gridControl));
    }

    /// <summary>
    /// Same tag-based deduplication as the save button; these buttons have no tooltip and rely on
    /// the refresh button's dispatcher.
    /// </summary>
    private void AddActionButton(DockPanel dockPanel, string tag, string caption, SvgImage icon, Action action)
    {
        if (dockPanel.CustomHeaderButtons.OfType<WindowsUIButton>().Any(b => (b.Tag as string) == tag))
            return;

        var actionButton = new WindowsUIButton
        {
            Caption = caption,
            Tag = tag,
            Style = ButtonStyle.PushButton
        };
        actionButton.ImageOptions.SvgImage = icon;

        dockPanel.CustomHeaderButtons.Add(actionButton);
        _refreshActions[actionButton] = action;
    }

    /// <summary>
    /// Returns false silently without a form; otherwise the scenario access value, taken as an
    /// integer, must be at least 2, or a warning dialog is shown and false returned.
    /// </summary>
    private bool EnsureWritable()
    {
        if (_form == null)
            return false;
        // Writes require scenario access level 2 or higher.
        if ((int)_form.Model.GetScenarioAccess() >= 2)
            return true;
        ControlTextExtender textExtender = _form.TextExtender;
        XtraMessageBox.Show(textExtender.GetString("NoSmartGanttPermission"), textExtender.GetString("Save"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
    }

    private void AddGridRow(CustomUIGridControl gridControl)
    {
        if (!EnsureWritable())
            return;
        // Case-insensitive keys let the grid match these defaults against columns regardless of
        // letter case; without an active scenario the new row gets no defaults.
        var defaults = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var scenario = _form?.Model.ActiveScenario;
        if (scenario != null)
        {
            defaults["scenario_name"] = scenario.Name;
            defaults["scenario_version"] = scenario.Version;
        }
        gridControl.AddEditRow(defaults);
    }

    /// <summary>
    /// Does nothing, without a message, when no row is selected.
    /// </summary>
    private void DuplicateGridRows(CustomUIGridControl gridControl)
    {
        if (!EnsureWritable())
            return;
        if (!gridControl.HasSelectedRows())
            return;
        gridControl.DuplicateSelectedRows();
    }

    /// <summary>
    /// Same guards as duplication: write permission first, then a silent no-op without a selection.
    /// </summary>
    private void DeleteGridRows(CustomUIGridControl gridControl)
    {
        if (!EnsureWritable())
            return;
        if (!gridControl.HasSelectedRows())
            return;
        gridControl.DeleteSelectedRows();
    }

    /// <summary>
    /// Example: a grid named "Orders" shows "Orders *" while dirty and "Orders" after saving; a
    /// disposed panel is skipped because the event can still arrive during teardown.
    /// </summary>
    private static void UpdateDockPanelDirty(DockPanel dockPanel, CustomUIGridControl gridControl,
        GridSettings gridSetting)
    {
        if (dockPanel.IsDisposed)
            return;
        string baseTitle = string.IsNullOrEmpty(gridSetting.Name) ? gridSetting.Id : gridSetting.Name;
        dockPanel.Text = gridControl.IsDirty ? baseTitle + " *" : baseTitle;
    }

    /// <summary>
    /// Returns without a message when nothing is pending; on success the edits are accepted, a
    /// notification shows the affected row count, and the grid reloads silently.
    /// </summary>
    private void SaveGrid(CustomUIGridControl gridControl, GridSettings gridSetting)
    {
        if (_form == null)
            return;
        if (!EnsureWritable())
            return;
        ControlTextExtender textExtender = _form.TextExtender;
        if (!gridControl.HasUnsavedChanges())
            return;

        try
        {
            gridControl.UseWaitCursor = true;
            int affected = _form.Model.SaveGridEdits(gridSetting, gridControl.GetEditTable());
            // Accepting before the reload means the follow-up refresh finds no pending changes and
            // does not ask to save again.
            gridControl.AcceptEdits();
            _log.Info($"Grid '{gridSetting.Id}' edits saved. affected={affected}");
            string gridTitle = string.IsNullOrEmpty(gridSetting.Name) ? gridSetting.Id : gridSetting.Name;
            _form.PopupSaveCompletedNotification(gridSetting.Id, gridTitle, affected);
            // The refresh task is started and not awaited, so SaveGrid returns before the data is
            // reloaded.
            RefreshGridDataByGridIdAsync(gridControl, gridSetting, silent: true);
        }
        catch (DbUpdateConcurrencyException ex)
        {
            // On a concurrency conflict the edits are not accepted, and a non-silent refresh is
            // started to bring the grid back to database values.
            _log.Warn(ex, $"Concurrency conflict saving grid '{gridSetting.Id}'");
            XtraMessageBox.Show(textExtender.GetString("SaveError"), textExtender.GetString("Save"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            RefreshGridDataByGridIdAsync(gridControl, gridSetting);
        }
        catch (Exception ex)
        {
            _log.Error(ex, $"Failed to save grid '{gridSetting.Id}': {ex.Message}");
            XtraMessageBox.Show(textExtender.GetString("SaveError") + "\n" + ex.Message, textExtender.GetString("Save"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // The grid can be disposed while the save or its dialogs are running.
            if (!gridControl.IsDisposed)
                gridControl.UseWaitCursor = false;
        }
    }

    // 그리드 데이터 재조회 (GridId 기반)
    private async Task RefreshGridDataByGridIdAsync(CustomUIGridControl gridControl, GridSettings gridSetting, bool silent = false)
    {
        // A grid id stays in _refreshingGridIds from here until the finally block, so a second
        // click during a refresh is ignored; every early return after the Add below must remove
        // the id again or the grid could never refresh again.
        if (_form == null)
            return;

        if (!_refreshingGridIds.Add(gridSetting.Id))
        {
            _log.Debug($"Refresh already in progress for grid '{gridSetting.Id}', ignoring duplicate click");
            return;
        }

        if (gridControl.HasUnsavedChanges())
        {
            ControlTextExtender textExtender = _form.TextExtender;
            // Cancel keeps the edits and aborts; Yes saves first; No falls through and the reload
            // overwrites the pending edits.
            DialogResult dr = XtraMessageBox.Show(textExtender.GetString("SaveQuestion"), textExtender.GetString("Save"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (dr == DialogResult.Cancel)
            {
                _refreshingGridIds.Remove(gridSetting.Id);
                return;
            }
            if (dr == DialogResult.Yes)
            {
                // SaveGrid starts its own silent refresh, but that nested call finds this id
                // already registered and returns at once, so only this call reloads the grid.
                SaveGrid(gridControl, gridSetting);
                // A save that failed or was refused leaves the edits pending; keep them.
                if (gridControl.HasUnsavedChanges())
                {
                    _refreshingGridIds.Remove(gridSetting.Id);
                    return;
                }
            }
        }

        SystemConfiguration systemConfig = _form.SystemConfig;
        GanttModel model = _form.Model;
        try
        {
            gridControl.UseWaitCursor = true;

            // Run the query off the UI thread, then apply the result.
            var result = await Task.Run(() => model.LoadDataNativeQueryByGridId(systemConfig, gridSetting.Id));

            // The panel, grid or form may have been closed while the query ran; then the result is
            // dropped.
            if (IsDisposed || gridControl.IsDisposed || _form.IsDisposed)
                return;

            gridControl.RefreshGridData(result);

            if (!silent)
            {
                string gridTitle = string.IsNullOrEmpty(gridSetting.Name) ? gridSetting.Id : gridSetting.Name;
                // The notification reports the number of items in the returned result.
                _form.PopupRefreshCompletedNotification(gridSetting.Id, gridTitle, result.Count);
            }
        }
        catch (Exception ex)
        {
            _log.Error(ex, $"Failed to refresh grid '{gridSetting.Id}': {ex.Message}");
            ControlTextExtender textExtender = _form.TextExtender;
            XtraMessageBox.Show(
                textExtender.GetString("RefreshError") + "\n" + ex.Message,
                textExtender.GetString("Refresh"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
        finally
        {
            if (!gridControl.IsDisposed)
                gridControl.UseWaitCursor = false;
            // Runs on every exit after the checks above, including the disposed-control return,
            // freeing the id for later refreshes.
            _refreshingGridIds.Remove(gridSetting.Id);
        }
    }

    /// <summary>
    /// Gantt node clicks are wired before the grid-to-grid row clicks.
    /// </summary>
    private void SetRowClick()
    {
        SetActivityRowClick();
        SetGridRowClick();
    }

    /// <summary>
    /// Groups highlight conditions by criterion grid and then by target grid; example: (A→B),
    /// (A→B), (A→C) become {A: {B: two entries, C: one entry}}.
    /// </summary>
    private Dictionary<string, Dictionary<string, List<HighlightConditionInfo>>> MergeColorings(List<HighlightConditionInfo> colorings)
    {
        Dictionary<string, Dictionary<string, List<HighlightConditionInfo>>> ret = new Dictionary<string, Dictionary<string, List<HighlightConditionInfo>>>();
        foreach (HighlightConditionInfo coloring in colorings)
        {
            if (!ret.ContainsKey(coloring.CriterionGrid))
                ret[coloring.CriterionGrid] = new Dictionary<string, List<HighlightConditionInfo>>();
            if (!ret[coloring.CriterionGrid].ContainsKey(coloring.TargetGrid))
                ret[coloring.CriterionGrid][coloring.TargetGrid] = new List<HighlightConditionInfo>();
            ret[coloring.CriterionGrid][coloring.TargetGrid].Add(coloring);
        }
        return ret;
    }

    /// <summary>
    /// Collects criterion grids from all filter settings and from cross-grid highlight settings,
    /// drops empty ids, and the set keeps each grid to one subscription per call.
    /// </summary>
    private void SetGridRowClick()
    {
        // 행 클릭 시 필터 및 강조 적용
        var gridIdSet = new HashSet<string>(
            (_config?.FilterSettings.Select(info => info.CriterionGrid) ?? Array.Empty<string>())
            .Concat(_config?.HighlightSettings
                .Where(info => info.CriterionGrid != info.TargetGrid)
                .Select(info => info.CriterionGrid) ?? Array.Empty<string>())
            .Where(g => !string.IsNullOrEmpty(g)));

        foreach (string gridId in gridIdSet)
        {
            Control control = GetGridControl(gridId);
            if (control is not CustomUIGridControl gridControl)
                continue;
            // Both a row click and a focus change apply filters and highlights; the grid id is
            // read from the control when the event fires.
            gridControl.RowClick += (s, e) => GridControlOnRowClick(s, e, gridControl.GetGridId());
            gridControl.FocusedRowChanged += (s, e) => GridControlOnRowClick(s, e, gridControl.GetGridId());
        }
    }

    /// <summary>
    /// Events whose sender is not a GridView are ignored; ApplySelectedActivity passes the target
    /// grid's own view with the "Activity" id so this check passes.
    /// </summary>
    private void GridControlOnRowClick(object sender, EventArgs e, string gridId, Activity activity = null)
    {
        if (sender is not GridView gridView)
            return;

        SetFilter(gridId, gridView, activity);
        SetHighlight(gridId, gridView, activity);
    }

    // Resolves a resource by code for activity criterion lookups.
    protected virtual SyncPlanLite.entity.Resource FindResource(string resourceCode)
    {
        // Virtual so derived panels can change how activity criteria resolve resources.
        return _form?.Model.GetResource(resourceCode);
    }

    /// <summary>
    /// Handles only cross-grid highlights (criterion grid differs from target grid); same-grid
    /// rules are set once by SetColumnCompareHighlight.
    /// </summary>
    private void SetHighlight(string gridId, GridView gridView, Activity activity)
    {
        List<HighlightConditionInfo> ColorSettings = _config?.HighlightSettings.Where(h => h.CriterionGrid != h.TargetGrid).ToList();
        if (ColorSettings == null)
            return;

        Dictionary<string, List<HighlightConditionInfo>> filterSettings;
        MergeColorings(ColorSettings).TryGetValue(gridId, out filterSettings);
        if (filterSettings == null)
            return;

        foreach (string key in filterSettings.Keys.ToList())
        {
            if (GetGridControl(key) is not CustomUIGridControl gridControl)
                continue;

            // Remove prior cross-grid handler so repeated selection does not stack duplicate subscribers.
            string handlerKey = $"{gridId}|{key}";
            // One handler per source/target pair is kept, so reselecting replaces the highlight
            // instead of layering another one.
            if (_crossGridRowStyleHandlers.TryGetValue(handlerKey, out var existing) && existing != null)
                gridControl.RowStyle -= existing;

            // Resolve criterion values now; the handler only applies them.
            var pairs = new List<(HighlightConditionInfo Condition, object CriterionValue)>();
            foreach (HighlightConditionInfo info in filterSettings[key])
            {
                // With an Activity, the criterion column is resolved from the activity;
                // otherwise the focused grid row value is used.
                object criterionValue = activity != null
                    ? ActivityCriterionValue.Resolve(activity, info.CriterionColumn, FindResource)
                    : gridView.GetFocusedRowCellValue(info.CriterionColumn);
                // Criterion values are captured at selection time; later repaints reuse them
                // without reading the source row again.
                pairs.Add((info, HighlightCriterion.Resolve(info.CriterionValue, criterionValue)));
            }

            EventHandler handler = (s, e) =>
            {
                if (s is not GridView view || e is not RowStyleEventArgs args)
                    return;
                foreach ((HighlightConditionInfo condition, object criterionValue) in pairs)
                    CrossGridHighlight.Apply(view, args, condition, criterionValue);
            };
            gridControl.RowStyle += handler;
            _crossGridRowStyleHandlers[handlerKey] = handler;
            // Re-evaluates row styles so the new highlight shows immediately.
            gridControl.GetGridView().RefreshData();
        }
    }

    /// <summary>
    /// Same-grid comparisons are rules whose criterion and target grid are the same non-empty id;
    /// they are grouped per grid and given one RowStyle handler that checks every rule of that
    /// grid.
    /// </summary>
    private void SetColumnCompareHighlight()
    {
        IEnumerable<IGrouping<string, HighlightConditionInfo>> ColorSettings = _config?.HighlightSettings.Where(h => !string.IsNullOrEmpty(h.CriterionGrid) && h.CriterionGrid == h.TargetGrid).GroupBy(h => h.TargetGrid);
        if (ColorSettings == null)
            return;

        foreach (IGrouping<string, HighlightConditionInfo> info in ColorSettings)
        {
            if (GetGridControl(info.Key) is not CustomUIGridControl gridControl)
                continue;

            List<HighlightConditionInfo> conditions = info.ToList();
            gridControl.RowStyle += (s, e) =>
            {
                if (s is not GridView grid || e is not RowStyleEventArgs args)
                    return;

                foreach (HighlightConditionInfo condition in conditions)
                    SameGridHighlight.Apply(grid, args, condition);
            };
        }
    }

    /// <summary>
    /// Removing before adding keeps a single subscription across repeated Initialize calls.
    /// </summary>
    private void SetActivityRowClick()
    {
        if (_form == null)
            return;
        _form.NodeLeftClicking -= NodeLeftClicking;
        _form.NodeLeftClicking += NodeLeftClicking;
    }

    private void NodeLeftClicking(object sender, EventArgs eventArgs)
    {
        // The event args are cast directly to the node-click type; a click without a node does
        // nothing.
        VcNode node = ((VcNodeClickingEventArgs)eventArgs).Node;
        if (node == null)
            return;

        ApplySelectedActivity(_form?.GetActivity(node));
    }

    /// <summary>선택된 Activity 를 그리드 패널의 필터와 그리드에 적용합니다.</summary>
    public virtual void ApplySelectedActivity(Activity activity)
    {
        // Uses "Activity" as the criterion-grid id in FilterSettings: each of its target grids is
        // filtered and highlighted from the activity, then every configured grid receives the
        // activity through SetActivity.
        if (activity == null)
            return;

        List<FilterConditionInfo> activityFilterSettings = _config?.FilterSettings;
        if (activityFilterSettings == null)
            return;

        if (MergeFilterings(activityFilterSettings).TryGetValue("Activity", out var filterSettings))
        {
            filterSettings.Keys.ToList().ForEach(key =>
            {
                if (GetGridControl(key) is not CustomUIGridControl gridControl)
                    return;
                GridControlOnRowClick(gridControl.GetGridView(), EventArgs.Empty, "Activity", activity);
            });
        }

        // This runs even when no filter rule names "Activity" as its criterion grid.
        Dictionary<string, GridSettings>.KeyCollection gridControls = _config?.GridSettings.Keys;
        if (gridControls == null)
            return;

        foreach (Control gridSetting in gridControls.Select(GetGridControl))
        {
            if (gridSetting is not CustomUIGridControl gridControl)
                continue;
            gridControl.SetActivity(activity);
        }
    }

    /// <summary>
    /// Same criterion-grid, then target-grid grouping as MergeColorings, applied to filter
    /// conditions.
    /// </summary>
    private Dictionary<string, Dictionary<string, List<FilterConditionInfo>>> MergeFilterings(List<FilterConditionInfo> filtering)
    {
        Dictionary<string, Dictionary<string, List<FilterConditionInfo>>> ret = new Dictionary<string, Dictionary<string, List<FilterConditionInfo>>>();
        foreach (FilterConditionInfo filter in filtering)
        {
            if (!ret.ContainsKey(filter.CriterionGrid))
                ret[filter.CriterionGrid] = new Dictionary<string, List<FilterConditionInfo>>();
            if (!ret[filter.CriterionGrid].ContainsKey(filter.TargetGrid))
                ret[filter.CriterionGrid][filter.TargetGrid] = new List<FilterConditionInfo>();
            ret[filter.CriterionGrid][filter.TargetGrid].Add(filter);
        }
        return ret;
    }

    /// <summary>
    /// Builds one filter parameter per condition for each target of the given criterion grid and
    /// hands the whole list to that target in one SetFilter call.
    /// </summary>
    private void SetFilter(string gridId, GridView gridView, Activity activity = null)
    {
        List<FilterConditionInfo> FilterSetting = _config?.FilterSettings;
        if (FilterSetting == null)
            return;

        Dictionary<string, List<FilterConditionInfo>> filterSettings;
        MergeFilterings(FilterSetting).TryGetValue(gridId, out filterSettings);
        if (filterSettings == null)
            return;

        foreach (string key in filterSettings.Keys.ToList())
        {
            if (GetGridControl(key) is not CustomUIGridControl gridControl)
                continue;

            List<FilterConditionInfo> filterInfos = filterSettings[key];
            List<CustomUIGridControl.FilterParameter> filterParameters = new List<CustomUIGridControl.FilterParameter>();
            foreach (FilterConditionInfo info in filterInfos)
            {
                object criterionValue;
                if (activity != null)
                {
                    // A null property becomes a new object instead of null, so the value is never
                    // null on the activity path.
                    criterionValue = FieldUtil.GetPropValue(activity, info.CriterionColumn) ?? new object();
                }
                else
                {
                    // Without an activity the focused row of the source grid supplies the value,
                    // and the configured CriterionValue is used when that cell is null.
                    criterionValue = gridView.GetFocusedRowCellValue(info.CriterionColumn);
                    if (criterionValue == null)
                        criterionValue = info.CriterionValue;
                }

                string filterCriteria;
                // Example: value "A, B", column Code, operator IN gives "[Code] IN ('A', 'B')"; a
                // null value gives "[Code] IN ()".
                if (info.Operator.Equals("IN", StringComparison.OrdinalIgnoreCase) ||
                    info.Operator.Equals("NOT IN", StringComparison.OrdinalIgnoreCase))
                {
                    IEnumerable<string> list = criterionValue?.ToString()?.Split(',').Select(v => "'" + v.Trim() + "'");
                    string ignoreSelectCriteriaValue = string.Join(", ", list ?? Array.Empty<string>());
                    filterCriteria = $"[{info.TargetColumn}] {info.Operator} ({ignoreSelectCriteriaValue})";
                }
                else
                {
                    // Example: operator "=" with value X on column Code gives "[Code] = 'X'".
                    filterCriteria = $"[{info.TargetColumn}] {info.Operator} '{criterionValue}'";
                }

                // Passes the bracketed target column, the criteria string and the raw value as
                // text.
                filterParameters.Add(new CustomUIGridControl.FilterParameter(
                    "[" + info.TargetColumn + "]",
                    filterCriteria,
                    criterionValue?.ToString()));
            }
            gridControl.SetFilter(filterParameters);
        }
    }

    /// <summary>
    /// Resolves grid id to settings, settings to dock panel by PanelGuid, then panel to its nested
    /// grid; a missing step at any point returns null.
    /// </summary>
    private Control GetGridControl(string gridId)
    {
        if (_config == null)
            return null;

        if (!_config.GridSettings.TryGetValue(gridId, out GridSettings gridSetting))
            return null;

        DockPanel dockPanel = FindDockPanel(gridSetting.PanelGuid);
        if (dockPanel == null)
            return null;

        return FindCustomUIGridControl(dockPanel);
    }

    /// <summary>
    /// Depth-first search returning the first CustomUIGridControl found, checking each child before
    /// its descendants.
    /// </summary>
    private CustomUIGridControl FindCustomUIGridControl(Control parent)
    {
        foreach (Control control in parent.Controls)
        {
            if (control is CustomUIGridControl gridControl)
                return gridControl;

            if (control.HasChildren)
            {
                CustomUIGridControl childResult = FindCustomUIGridControl(control);
                if (childResult != null)
                    return childResult;
            }
        }

        return null;
    }

    /// <summary>
    /// Does nothing while the panel is hidden; otherwise clears the activity on every grid, then
    /// clears filters only on targets of "Activity" filter rules.
    /// </summary>
    public void ClearActivityFilter()
    {
        if (!Visible)
            return;

        Dictionary<string, GridSettings>.KeyCollection gridControls = _config?.GridSettings.Keys;
        if (gridControls == null)
            return;
        foreach (Control gridSetting in gridControls.Select(GetGridControl))
        {
            if (gridSetting is not CustomUIGridControl gridControl)
                continue;
            gridControl.SetActivity(null);
        }

        List<FilterConditionInfo> FilterSetting = _config?.FilterSettings;
        if (FilterSetting == null)
            return;

        if (!MergeFilterings(FilterSetting).TryGetValue("Activity", out var filterSettings))
            return;

        filterSettings.Keys.ToList().ForEach(key =>
        {
            if (GetGridControl(key) is not CustomUIGridControl gridControl)
                return;
            gridControl.ClearFilter();
        });
    }

    // 각 그리드의 레이아웃 저장
    public void SaveLayout()
    {
        // Each grid saves its own layout under the id it reports.
        Dictionary<string, GridSettings>.KeyCollection gridControls = _config?.GridSettings.Keys;
        if (gridControls == null)
            return;
        foreach (Control gridSetting in gridControls.Select(GetGridControl))
        {
            if (gridSetting is CustomUIGridControl gridControl)
                gridControl.SaveLayout(gridControl.GetGridId());
        }
    }
}
