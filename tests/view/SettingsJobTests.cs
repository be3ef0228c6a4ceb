/*
 * Drives the main window, started on demo data, through its settings, access, ribbon, font, dock
 * and DM-mode items the way a user would. Each test checks both the live form and what ends up in
 * the stored settings. Modal dialogs are handled through InDialog, which arms a timer before
 * running the action that opens the dialog, because that action blocks until the dialog closes.
 * Tests that change Config.yml run inside KeepingUserSettings so the file's text is put back
 * afterwards, and the alpha-version tests also put the launcher's settings file back. Each test
 * starts its own window and disposes of it through using.
 */
using System.Reflection;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using SmartGanttConfiguration.reader;
using SyncPlanLite.Tests.data;
using SyncPlanLite.Tests.servers;
using SyncPlanLite.view.form;
using Xunit;
using static SyncPlanLite.Tests.view.Window;

namespace SyncPlanLite.Tests.view;

/// <summary>
/// "Settings and access" and the shell's DM mode: the settings dialog (and its label tab),
/// the access views, the ribbon's layout, the font, the dock layout and the DM items, run from the
/// items and keys the window wires.
/// </summary>
[Collection(PlanDatabaseCollection.Name)]
public class SettingsJobTests : IClassFixture<ServerProcess>
{
    /// <summary>
    /// The settings readers find Config.yml, its dist file and the launcher settings under this
    /// folder, which is the test host's base directory.
    /// </summary>
    private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// The shared server fixture is used only by the alpha-version test, which puts a tag folder
    /// under its data folder.
    /// </summary>
    private readonly ServerProcess _server;

    public SettingsJobTests(ServerProcess server) => _server = server;

    /// <summary>Works the next modal dialog the action opens, as the user does, once it has shown.</summary>
    private static void InDialog(Action<Form> work, Action action)
    {
        // The timer ticks every 100 ms on the UI thread. It has to be started before action,
        // because action runs the dialog's modal loop and only returns once the dialog is closed;
        // the ticks are what reach the dialog in the meantime.
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            // ToList takes a snapshot of the open forms, because work may close the dialog and
            // change Application.OpenForms. The timer is stopped before work runs so that the same
            // dialog is not worked again on a later tick.
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                timer.Stop();
                work(box);
            }
        };
        timer.Start();
        action();
    }

    /// <summary>Runs the test with the user settings file (Config.yml) put back as it was after.</summary>
    private static void KeepingUserSettings(Action test)
    {
        var file = YamlConfigurationReader.GetConfigFilePath(BaseDir);
        // The whole text is read before the test so the finally block can write it back, even if
        // the test throws or the window saves new settings when it closes.
        var before = File.ReadAllText(file);
        try { test(); }
        finally { File.WriteAllText(file, before); }
    }

    [Fact]
    public void The_settings_dialog_takes_the_calendar_and_division_colours_and_writes_them_to_the_user_settings() => KeepingUserSettings(() =>
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        // The bars are coloured by division, picked in the combo (the chart takes colours in panning mode only).
        form.panningModeBtn.PerformClick();
        // The combo is found as the editor whose Properties are the form's colorComboLookUpEdit,
        // and its value is set to the column name DivisionName.
        Descendants(form).OfType<DevExpress.XtraEditors.BaseEdit>().First(e => e.Properties == form.colorComboLookUpEdit).EditValue = "DivisionName";

        InDialog(box =>
        {
            var dialog = Assert.IsType<SettingForm>(box);
            // The break-calendar colour is typed as a hex string; after the dialog closes it is
            // read back both from the configuration and from the file.
            Descendants(dialog).Single(c => c.Name == "breakCalendarTextEdit").Text = "#FF0000";
            // The division colours list Machining, then Assembly: Machining is given blue.
            var table = Descendants(dialog).Single(c => c.Name == "divisionColorGridControl").Controls.OfType<DataGridView>().Single();
            // Cell 1 of the first row is the colour cell. BeginEdit must succeed before
            // EditingControl exists, and EndEdit commits the typed text to the row.
            table.CurrentCell = table.Rows[0].Cells[1];
            Assert.True(table.BeginEdit(true));
            table.EditingControl.Text = "#0000FF";
            Assert.True(table.EndEdit());
            ((IButtonControl)dialog.AcceptButton).PerformClick();
        }, () => form.settingBtn.PerformClick());

        // Accepting the dialog has to update UserConfig in memory and also write Config.yml, so
        // both are checked.
        Assert.Equal("#FF0000", form.UserConfig.Gantt.BreakCalendar);
        Assert.Contains("BreakCalendar: '#FF0000'", File.ReadAllText(YamlConfigurationReader.GetConfigFilePath(BaseDir)));
        // Machining's three bars (M1, M2) are blue, Assembly's two (A1) keep no colour.
        Assert.Equal(new[] { ("#ff0000ff", 3), ("#ffffffff", 2) },
            Chart(form).GetTasks().GroupBy(t => t.BarColor.ToString()).Select(g => (g.Key, g.Count())).OrderBy(g => g.Key));
    });

    [Fact]
    public void The_label_button_opens_the_label_tab_and_its_format_relabels_the_activities() => KeepingUserSettings(() =>
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        InDialog(box =>
        {
            var dialog = Assert.IsType<SettingForm>(box);
            // The label button opens the settings dialog on its third tab, index 2, and this is
            // checked before the label is edited.
            Assert.Equal(2, ((DevExpress.XtraBars.Navigation.TabPane)Descendants(dialog).Single(c => c.Name == "settingTabPane")).SelectedPageIndex);
            ((DevExpress.XtraEditors.CheckEdit)Descendants(dialog).Single(c => c.Name == "useSystemLabelTextCheckEdit")).Checked = false;
            // With the system label unchecked, the memo's format {MoCode} is the one used, so each
            // activity's label should become its MoCode.
            Descendants(dialog).Single(c => c.Name == "activityLabelMemoEdit").Text = "{MoCode}";
            ((IButtonControl)dialog.AcceptButton).PerformClick();
        }, () => form.activityHelpBtn.PerformClick());

        Assert.Equal(("{MoCode}", false), (form.UserConfig.Gantt.LabelText, form.UserConfig.Gantt.UseSystemLabelText));
        // The shown chart's bars carry the new labels.
        var tryGetTask = typeof(SyncPlanLite.view.control.gantt.sync.SyncGanttView).GetMethod("TryGetTask", BindingFlags.Instance | BindingFlags.NonPublic);
        // Unassigned activities are left out of the check. For every other activity, TryGetTask is
        // called through reflection.
        foreach (var activity in form.Model.Activities.Where(a => !a.IsUnassigned()))
        {
            Assert.Equal(activity.MoCode, activity.DisplayLabel);
            // The args array is the id as a string, 0, and a slot for the out value. After Invoke,
            // args[2] holds the GanttTask found for that id, and its Name is the bar's label.
            var args = new object[] { activity.Id.ToString(), 0, null };
            Assert.True((bool)tryGetTask.Invoke(form.SyncGanttView, args));
            Assert.Equal(activity.MoCode, ((SyncGantt.Models.GanttTask)args[2]).Name);
        }
    });

    [Fact]
    public void The_access_rights_button_shows_the_planners_rights()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        form.dataAccessRightBtn.PerformClick();

        // The button shows the access form without blocking, so the form can be found in OpenForms
        // right after the click; using disposes of it at the end.
        using var shown = Application.OpenForms.OfType<AccessRightForm>().Single();
        Assert.True(shown.Visible);
        // The grid is read from the private accessRightGrid field. A non-empty DataSource shows
        // that the planners' rights were loaded.
        var grid = (SyncPlanLite.view.control.ActivityDataGrid)typeof(AccessRightForm).GetField("accessRightGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shown);
        Assert.NotEqual(0, grid.DataSource.Rows.Count);
    }

    [Fact]
    public void The_connected_users_button_stops_at_the_API_call_with_its_error_toast()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        form.accessUserListBtn.PerformClick();

        // The list comes only from the API server, which the demo settings do not use.
        Assert.Contains(form.ToastNotificationsManager.Notifications, n => n.ID.ToString() == "FailAccessList");
    }

    [Fact]
    public void The_ribbon_menu_switches_layout_and_auto_hide_into_the_user_settings()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        // Checking the simplified item alone must switch the ribbon, write the user configuration
        // and uncheck the classic item; each of these is asserted in turn.
        form.ribbonSimplifiedBarCheckItem.Checked = true;
        Assert.Equal(CommandLayout.Simplified, form.Ribbon.CommandLayout);
        Assert.Equal(SmartGanttConfiguration.user.RibbonConfiguration.RibbonLayout.Simplified, form.UserConfig.Ribbon.CommandLayout);
        Assert.False(form.ribbonClassicBarCheckItem.Checked);

        // The auto-hide item works the same way: it minimises the ribbon, stores Minimized and
        // unchecks the show item.
        form.ribbonAutoHideBarCheckItem.Checked = true;
        Assert.True(form.Ribbon.Minimized);
        Assert.True(form.UserConfig.Ribbon.Minimized);
        Assert.False(form.ribbonShowBarCheckItem.Checked);
    }

    [Fact]
    public void The_font_items_set_the_charts_table_font_and_the_user_font() => KeepingUserSettings(() =>
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        // _tableFontSize is the chart's private font size for its left table. It is read through
        // reflection to see whether the size reached the chart.
        var tableFontSize = typeof(SyncPlanLite.view.control.gantt.sync.SyncGanttView).GetField("_tableFontSize", BindingFlags.Instance | BindingFlags.NonPublic);
        // Setting the size item to 14 must put 14 into the user font string and into the chart.
        form.fontSizeBarEditItem.EditValue = 14f;
        Assert.Contains("14", form.UserConfig.UserFont);
        Assert.Equal(14f, (float)tableFontSize.GetValue(form.SyncGanttView));

        // The reset item brings the system subtitle font's size back to the size item and to the
        // chart, and removes 14 from the user font.
        form.initFontBarButtonItem.PerformClick();
        var system = form.SystemConfig.GanttLeftTable.GetSubtitleFont();
        Assert.Equal(system.Size, Convert.ToSingle(form.fontSizeBarEditItem.EditValue));
        Assert.DoesNotContain("14", form.UserConfig.UserFont);
        Assert.Equal(system.Size, (float)tableFontSize.GetValue(form.SyncGanttView));

        // The user font is kept when the shown window closes, and the next start's font items show it.
        Window.Show(main);
        // The size is set again after Show, so that closing a shown window is what stores it;
        // Start then builds a fresh window, whose size item must read 14.
        form.fontSizeBarEditItem.EditValue = 14f;
        main.Close();
        using var next = Start().Main;
        Assert.Equal(14f, Convert.ToSingle(next.SmartGantt.fontSizeBarEditItem.EditValue));
    });

    [Fact]
    public void The_charts_resource_name_column_is_as_wide_in_pixels_as_the_settings_say()
    {
        // The left table's widths are pixels at 96 DPI, as the legacy chart takes them.
        var (main, _) = Window.StartWithDemo();
        using var __ = main;
        var form = main.SmartGantt;
        var grid = Window.Chart(form).GetGanttGridView();
        // The graphics object supplies the grid's DPI, which scales the 96-DPI setting. For
        // example, a width of 150 at 144 DPI gives 150 * 144 / 96 = 225 pixels, and the int cast
        // drops any fraction.
        using var graphics = grid.CreateGraphics();

        var name = grid.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "Name");
        Assert.Equal((int)(form.SystemConfig.GanttLeftTable.ResourceColumnWidth * graphics.DpiX / 96), name.Width);
    }

    [Fact]
    public void Hiding_a_panel_saves_the_dock_layout_and_showing_it_loads_it_back()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        // Checking the grid item shows the panel. Unchecking it hides the panel and serialises the
        // dock layout into DockLayoutStream, where the height appears as the XML text
        // Height="222".
        form.gridViewBtn.Checked = true;
        Assert.Equal(DockVisibility.Visible, form.GridDockPanel.Visibility);
        form.GridDockPanel.Height = 222;
        form.gridViewBtn.Checked = false;
        Assert.Equal(DockVisibility.Hidden, form.GridDockPanel.Visibility);
        Assert.Contains("Height=\"222\"", System.Text.Encoding.UTF8.GetString(form.UserConfig.DockLayoutStream));

        // The height is changed to 100 while the panel is hidden, so that showing it again can be
        // seen to load the stored layout and bring back 222.
        form.GridDockPanel.Height = 100;
        form.gridViewBtn.Checked = true;
        Assert.Equal(222, form.GridDockPanel.Height);
        Assert.Equal(DockVisibility.Visible, form.GridDockPanel.Visibility);
    }

    [Fact]
    public void Ctrl_Shift_F10_turns_DM_mode_on_and_its_local_settings_item_reloads_the_system_settings() => KeepingUserSettings(() =>
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        Assert.False(form.Model.DM);

        // The shortcut has to be taken by the form and must turn on both the model's DM flag and
        // the DM ribbon page.
        Assert.True(Key(form, Keys.Control | Keys.Shift | Keys.F10));
        Assert.True(form.Model.DM);
        Assert.True(form.DmRibbonPage.Visible);
        // Reading Config.yml again through a new reader shows that DM mode was written to disk,
        // not just set in memory.
        var saved = (SmartGanttConfiguration.UserConfiguration)new YamlConfigurationReader(YamlConfigurationReader.GetConfigFilePath(BaseDir),
            YamlConfigurationReader.GetConfigDistFilePath(BaseDir), typeof(SmartGanttConfiguration.UserConfiguration)).Import();
        Assert.True(saved.IsDM());

        // The dialog lists the configuration folder's files: the planner picks the shipped one.
        var old = form.SystemConfig;
        InDialog(box =>
        {
            var dialog = Assert.IsType<DMSelectLocalConfigForm>(box);
            var list = (DevExpress.XtraEditors.ListBoxControl)Descendants(dialog).Single(c => c.Name == "configListBox");
            // The index is looked up by the item's text, so the order the files are listed in does
            // not matter.
            list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "SystemConfiguration");
            ((IButtonControl)dialog.AcceptButton).PerformClick();
        }, () => form.loadLocalConfigButton.PerformClick());
        // Loading a local configuration logs the model out. The message loop is run until a task
        // that polls every 20 ms sees LoggedIn turn false.
        Assert.True(loop.Run(Task.Run(async () => { while (form.Model.LoggedIn()) await Task.Delay(20); return true; })));

        // The user settings keep the chosen name with .json added. A new SystemConfig instance,
        // whose DB is connected, replaces the old one, and the status label is made visible.
        Assert.Equal("SystemConfiguration.json", form.UserConfig.LocalSystemConfigurationFileName);
        Assert.NotSame(old, form.SystemConfig);
        Assert.True(form.SystemConfig.DB.IsConnected());
        Assert.Equal(DevExpress.XtraBars.BarItemVisibility.Always, form.LoadLocalConfigStaticLabel.Visibility);
    });

    [Fact]
    public void The_alpha_version_item_asks_the_update_server_for_its_tags_and_says_when_there_are_none() => KeepingUserSettings(() =>
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;
        Assert.True(Key(form, Keys.Control | Keys.Shift | Keys.F10));

        // The update server comes from the launcher's settings: here they name a port on this machine
        // where nothing answers.
        var launcher = JsonConfigurationReader.GetLauncherConfigFullPath(BaseDir);
        // A null value records that the launcher file did not exist, so the finally block deletes
        // the written file instead of restoring text.
        var shipped = File.Exists(launcher) ? File.ReadAllText(launcher) : null;
        File.WriteAllText(launcher, "{ \"UpdateServer\": \"http://127.0.0.1:1\" }");
        try
        {
            var shown = new List<string>();
            InDialog(box =>
            {
                // All the texts in the dialog are joined into one string so the message can be
                // searched for; setting OK closes the dialog.
                shown.Add(string.Join(" ", Descendants(box).Select(c => c.Text)));
                box.DialogResult = DialogResult.OK;
            }, () => form.selectAlphaVersionButton.PerformClick());

            // Exactly one dialog must appear, carrying the message that there are no tags, and no
            // alpha version is stored.
            Assert.Contains("알파 테스트 목록이 없습니다.", Assert.Single(shown));
            Assert.Equal("", form.UserConfig.AlphaVersionName);
        }
        finally
        {
            if (shipped == null) File.Delete(launcher);
            else File.WriteAllText(launcher, shipped);
        }
    });

    [Fact]
    public void An_alpha_version_picked_in_DM_mode_is_kept_in_the_user_settings_and_the_program_closes_for_the_launcher() => KeepingUserSettings(() =>
    {
        // The update server lists tag a1; the launcher's settings name it.
        Directory.CreateDirectory(Path.Combine(_server.DataFolder, "alpha", "a1"));
        var launcher = JsonConfigurationReader.GetLauncherConfigFullPath(BaseDir);
        Keeping(launcher, () =>
        {
            // The launcher settings point UpdateServer at the test server's Url, whose data folder
            // now holds alpha/a1.
            File.WriteAllText(launcher, $"{{ \"UpdateServer\": \"{ServerProcess.Url}\" }}");
            var (main, _) = ShownOnTestDatabase();
            var form = main.SmartGantt;
            Assert.True(Key(form, Keys.Control | Keys.Shift | Keys.F10));

            var told = new List<string>();
            // The launcher is started from the program's folder (Application.StartupPath): the test
            // host's holds none, so starting it fails here, after the program has closed.
            Assert.Throws<System.ComponentModel.Win32Exception>(() => Window.InDialog(box =>
            {
                // This InDialog overload takes a work function that returns bool. The picker form
                // gets a1 selected and accepted; any other dialog has its texts recorded and is
                // closed with OK.
                if (box is DMSelectAlphaVersionForm)
                {
                    var list = (DevExpress.XtraEditors.ListBoxControl)Descendants(box).Single(c => c.Name == "versionListBox");
                    list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "a1");
                    ((IButtonControl)box.AcceptButton).PerformClick();
                    return false;
                }
                told.Add(Texts(box));
                box.DialogResult = DialogResult.OK;
                return false;
            }, () => form.selectAlphaVersionButton.PerformClick()));

            // Exactly one other dialog must appear, naming version a1, and the window must already
            // be disposed when the launcher start throws.
            Assert.Contains("알파 버전 [a1]", Assert.Single(told));
            Assert.True(main.IsDisposed);
        });
        // Config.yml is read after the window has gone, which shows the pick was saved before the
        // program closed.
        var saved = (SmartGanttConfiguration.UserConfiguration)new YamlConfigurationReader(YamlConfigurationReader.GetConfigFilePath(BaseDir),
            YamlConfigurationReader.GetConfigDistFilePath(BaseDir), typeof(SmartGanttConfiguration.UserConfiguration)).Import();
        Assert.Equal("a1", saved.AlphaVersionName);
    });

    [Fact]
    public void Closing_a_panel_with_its_close_button_saves_the_dock_layout()
    {
        var (main, loop) = Window.StartWithDemo();
        using var _ = main;
        var form = main.SmartGantt;

        form.gridViewBtn.Checked = true;
        form.GridDockPanel.Height = 233;
        // The panel's close button is found by its × text and clicked. The layout is stored later
        // than the click, so Until runs the loop until Height="233" appears instead of checking
        // straight away.
        Click(Descendants(form.GridDockPanel).OfType<Button>().Single(b => b.Text == "×"));
        Assert.Equal(DockVisibility.Hidden, form.GridDockPanel.Visibility);
        Until(loop, () => System.Text.Encoding.UTF8.GetString(form.UserConfig.DockLayoutStream).Contains("Height=\"233\""));
    }

    [Fact]
    public void A_skin_and_a_palette_picked_in_the_ribbons_galleries_are_kept_at_close_and_restored_at_the_next_start() => KeepingUserSettings(() =>
    {
        var look = DevExpress.LookAndFeel.UserLookAndFeel.Default;
        var theme = SyncPlanLite.Properties.Settings.Default;
        // The process-wide skin and palette, and the saved theme settings, are captured first,
        // because picking in the galleries changes both. The finally block puts all four back and
        // saves them.
        var (skin, palette, savedSkin, savedPalette) = (look.SkinName, look.ActiveSvgPaletteName, theme.SkinName, theme.Palette);
        try
        {
            var (main, _, form) = ShownWithChartData();
            void Pick(string item, string name)
            {
                // Each gallery appears as a ToolStripDropDownButton whose Tag is the BarItemLink
                // of the named ribbon item. Its drop-down is opened before an entry is clicked,
                // just as a user would open it.
                var gallery = Descendants(form.Ribbon).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripDropDownButton>())
                    .Single(b => (b.Tag as DevExpress.XtraBars.BarItemLink)?.Item == form.Ribbon.Items[item]);
                gallery.ShowDropDown();
                gallery.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == name).PerformClick();
            }
            Pick("skinRibbonGalleryBarItem", "The Bezier");
            Pick("skinPaletteRibbonGalleryBarItem", "Dark");
            Assert.Equal(("The Bezier", "Dark"), (look.SkinName, look.ActiveSvgPaletteName));
            // The overlay the gallery's handler shows closes when the style has changed.
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => Descendants(f).Any(c => c.Text == "Loading..."));
            main.Close();

            // The look is reset to Basic before the next start, so the skin seen afterwards must
            // come from what was kept at close rather than from the look still being set.
            look.SetSkinStyle("Basic", "DefaultSkinPalette");
            using var next = Start().Main;
            Assert.Equal(("The Bezier", "Dark"), (look.SkinName, look.ActiveSvgPaletteName));
        }
        finally
        {
            (look.SkinName, look.ActiveSvgPaletteName, theme.SkinName, theme.Palette) = (skin, palette, savedSkin, savedPalette);
            theme.Save();
        }
    });

    [Fact]
    public void A_group_unchecked_in_the_ribbons_customisation_form_is_hidden_and_stays_hidden_at_the_next_start()
    {
        var (main, _) = Window.StartWithDemo();
        var form = main.SmartGantt;
        var view = form.viewRibbonPageGroup.Text;
        // A group counts as shown when the ribbon holds a GroupBox with that group's text.
        bool Shown(SmartGanttForm f, string group) => Descendants(f.Ribbon).OfType<GroupBox>().Any(b => b.Text == group);
        try
        {
            using (main)
            {
                Assert.True(Shown(form, view));
                InDialog(box =>
                {
                    // The customisation form's tree holds the pages at the top level and their
                    // groups one level below; the view group is unchecked there and the form is
                    // accepted.
                    var groups = Descendants(box).OfType<TreeView>().Single().Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>());
                    groups.Single(n => n.Text == view).Checked = false;
                    ((IButtonControl)box.AcceptButton).PerformClick();
                }, () => Descendants(form.Ribbon).OfType<TabControl>().Single().ContextMenuStrip.Items[0].PerformClick());
                Assert.False(Shown(form, view));
            }

            // The next start reads the saved ribbon settings, so the view group must still be
            // hidden while the scenario group still shows.
            using var next = Window.Start().Main;
            Assert.False(Shown(next.SmartGantt, view));
            Assert.True(Shown(next.SmartGantt, form.scenarioRibbonPageGroup.Text));
        }
        finally
        {
            // The ribbon settings file is deleted so that the hidden group does not carry over
            // into later starts.
            File.Delete(form.RibbonSettingXml);
        }
    }
}
