/*
 * Lays out one GanttInfoGridControl per configured grid side by side and links them. A row click
 * in a criterion grid, or a left click on a Gantt node, filters and highlights target grids
 * according to FilterSettings and HighlightSettings. The i-th grid setting is filled from the i-th
 * NativeQueryResult, so the form's model must hold those results before Initialize runs. Controls
 * are found by name, which is the settings key, while clicked grids look up rules by their
 * settings Id, so a rule applies only when key and Id agree. _activeHighlights holds the
 * conditions and criterion values from the latest click, and the RowStyle handlers read them on
 * each repaint.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using NETRONIC.XGantt;
using SmartGanttConfiguration;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.system;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using System.ComponentModel;

namespace SyncPlanLite.view.control
{
    public class GanttInfoGridPanel : System.Windows.Forms.UserControl
    {
        private SmartGanttForm _form;
        private GanttInfoGridConfiguration _config;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Stays true until the first SetSetting completes, so a later Initialize call neither adds
        /// grids nor subscribes handlers again.
        /// </summary>
        private bool _isInit = true;
        /// <summary>
        /// Keyed "criterionGrid|targetGrid". Each key gets exactly one RowStyle handler, and its
        /// list is refilled on every click.
        /// </summary>
        private readonly Dictionary<string, List<(HighlightConditionInfo Info, object? Value)>> _activeHighlights = new Dictionary<string, List<(HighlightConditionInfo Info, object? Value)>>();

        public GanttInfoGridPanel()
        {
            InitializeComponent();
        }

        public virtual void Initialize(SmartGanttForm form)
        {
            this._form = form;
            this._config = form.SystemConfig.GanttInfoGrid;
            if (_isInit)
            {
                this.SetSetting(form);
            }
        }

        private void SetSetting(SmartGanttForm form)
        {
            var gridSettings = form.SystemConfig.GanttInfoGrid.GridSettings;
            var i = 0;
            // Keys are paired with query results by enumeration position; fewer results than
            // settings makes the index fail.
            foreach (var key in gridSettings.Keys)
            {
                var gridControl = new GanttInfoGridControl() { Dock = System.Windows.Forms.DockStyle.Fill };
                // Cast throws if a result element is not an object[].
                gridControl.Initialize(form, form.Model.NativeQueryResult[i++].Cast<object[]>().ToList(), gridSettings[key]);
                // GetGridControl later finds this control by this name.
                gridControl.Name = key;
                this.panelControl1.Controls.Add(gridControl);
                // Every grid gets an equal relative column, so three grids each take 50/150, one
                // third of the width.
                this.tablePanel1.Columns.Add(new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50.0f));
                // A control has a single parent, so this moves the grid out of panelControl1 into
                // tablePanel1, which is the container GetGridControl searches.
                this.tablePanel1.Controls.Add(gridControl);
                this.tablePanel1.SetCell(gridControl, 0, tablePanel1.Columns.Count - 1);
            }

            // Runs after all grids exist, because the handlers resolve target grids by name.
            SetRowClick();
            _isInit = false;
        }

        private void SetRowClick()
        {
            this.SetActivityRowClick();
            this.SetGridRowClick();
        }

        /// <summary>
        /// Groups rules by criterion grid, then by target grid, keeping their order; rules A→B,
        /// A→B, A→C give {A: {B: [r1, r2], C: [r3]}}.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<HighlightConditionInfo>>> MergeColorings(List<HighlightConditionInfo> colorings)
        {
            var result = new Dictionary<string, Dictionary<string, List<HighlightConditionInfo>>>();
            foreach (var coloring in colorings)
            {
                if (!result.ContainsKey(coloring.CriterionGrid))
                {
                    result[coloring.CriterionGrid] = new Dictionary<string, List<HighlightConditionInfo>>();
                }
                if (!result[coloring.CriterionGrid].ContainsKey(coloring.TargetGrid))
                {
                    result[coloring.CriterionGrid][coloring.TargetGrid] = new List<HighlightConditionInfo>();
                }
                result[coloring.CriterionGrid][coloring.TargetGrid].Add(coloring);
            }
            return result;
        }

        private void GridControlOnRowStyle(object sender, EventArgs e, HighlightConditionInfo info, object rowCellValue)
        {
            if (sender is not GridView gridView)
            {
                return;
            }
            if (e is not RowStyleEventArgs args)
            {
                return;
            }
            // Runs for every row painted in the target grid. Rows whose target cell is null keep
            // their style, and a later matching condition overwrites the color set by an earlier
            // one.
            var value = gridView.GetRowCellValue(args.RowHandle, info.TargetColumn);
            if (value == null)
            {
                return;
            }
            if (Comparator.Evaluate(value, info.Operator, rowCellValue))
            {
                args.Appearance.BackColor = info.Color;
                args.Appearance.BackColor2 = System.Drawing.Color.White;
            }
        }

        private void SetGridRowClick()
        {
            // The HashSet merges criterion grids that appear in both rule lists, so each grid gets
            // only one click handler; missing settings count as empty.
            var gridIds = new HashSet<string>((_config?.FilterSettings?.Select(info => info.CriterionGrid) ?? Array.Empty<string>())
                .Concat(_config?.HighlightSettings?.Select(info => info.CriterionGrid) ?? Array.Empty<string>()));
            foreach (var id in gridIds)
            {
                var control = this.GetGridControl(id);
                if (control is not GanttInfoGridControl gridControl)
                {
                    continue;
                }
                gridControl.RowClick += (s, args) =>
                {
                    this.GridControlOnRowClick(s, args, gridControl.GetGridId());
                };
            }
        }

        private void GridControlOnRowClick(object sender, EventArgs e, string gridId, Activity? activity = null)
        {
            if (sender is not GridView gridView)
            {
                return;
            }
            // Filtering runs before highlighting; both use the same clicked row, or the same
            // activity when one is given.
            this.SetFilter(gridId, gridView, activity);
            this.SetHighlight(gridId, gridView, activity);
        }

        private void SetHighlight(string gridId, GridView gridView, Activity? activity)
        {
            var colorings = _config?.HighlightSettings;
            if (colorings == null)
            {
                return;
            }
            // The rule map is rebuilt from the configuration on every click.
            var coloringMap = MergeColorings(colorings);
            coloringMap.TryGetValue(gridId, out var targetGridMap);
            if (targetGridMap == null)
            {
                return;
            }
            foreach (var targetGridId in targetGridMap.Keys.ToList())
            {
                if (this.GetGridControl(targetGridId) is not GanttInfoGridControl gridControl)
                {
                    continue;
                }

                var highlightKey = $"{gridId}|{targetGridId}";
                if (!_activeHighlights.TryGetValue(highlightKey, out var active))
                {
                    active = new List<(HighlightConditionInfo Info, object? Value)>();
                    _activeHighlights[highlightKey] = active;
                    // Registered once per pair and reading the shared list, so later clicks change
                    // the conditions without adding handlers; ToList iterates over a copy of the
                    // list.
                    gridControl.RowStyle += (s, args) =>
                    {
                        foreach (var entry in active.ToList())
                        {
                            this.GridControlOnRowStyle(s, args, entry.Info, entry.Value);
                        }
                    };
                }
                // Drops the previous click's conditions, so only the latest criterion row counts.
                active.Clear();

                foreach (var highlightConditionInfo in targetGridMap[targetGridId])
                {
                    object? rowCellValue;
                    if (activity != null)
                    {
                        var value = activity.GetValue(highlightConditionInfo.CriterionColumn);
                        rowCellValue = value;
                    }
                    else
                    {
                        rowCellValue = gridView.GetFocusedRowCellValue(highlightConditionInfo.CriterionColumn);
                        // A non-empty configured CriterionValue replaces the focused cell value
                        // here, whereas SetFilter falls back to CriterionValue only when the cell
                        // is null.
                        if (!string.IsNullOrEmpty(highlightConditionInfo.CriterionValue))
                        {
                            rowCellValue = highlightConditionInfo.CriterionValue;
                        }
                    }
                    // The criterion value is stored now, so the handler keeps comparing against
                    // the row or activity clicked at this moment.
                    active.Add((highlightConditionInfo, rowCellValue));
                }
            }
        }

        private void SetActivityRowClick()
        {
            if (this._form == null)
            {
                return;
            }
            // Initialize runs SetSetting only once, so this subscribes a single time.
            this._form.NodeLeftClicking += this.NodeLeftClicking;
        }

        private void NodeLeftClicking(object sender, EventArgs eventArgs)
        {
            // Assumes the arguments are VcNodeClickingEventArgs; any other type throws here.
            var node = ((VcNodeClickingEventArgs)eventArgs).Node;
            if (node == null)
            {
                return;
            }
            var activity = this._form?.GetActivity(node);

            if (activity == null)
            {
                return;
            }
            var filters = _config?.FilterSettings;
            if (filters == null)
            {
                return;
            }
            // activity
            if (!this.MergeFilterings(filters).TryGetValue("Activity", out var activityTargets))
            {
                return;
            }
            activityTargets.Keys.ToList().ForEach(key =>
            {
                if (this.GetGridControl(key) is not GanttInfoGridControl gridControl)
                {
                    return;
                }
                // The view is passed only to satisfy the GridView check. Because gridId is
                // "Activity", each call applies every Activity rule to all of its targets.
                this.GridControlOnRowClick(gridControl.GetGridView(), EventArgs.Empty, "Activity", activity);
            });
        }

        /// <summary>
        /// Groups filter rules the same way MergeColorings groups highlight rules.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<FilterConditionInfo>>> MergeFilterings(List<FilterConditionInfo> filtering)
        {
            var result = new Dictionary<string, Dictionary<string, List<FilterConditionInfo>>>();
            foreach (var filterCondition in filtering)
            {
                if (!result.ContainsKey(filterCondition.CriterionGrid))
                {
                    result[filterCondition.CriterionGrid] = new Dictionary<string, List<FilterConditionInfo>>();
                }
                if (!result[filterCondition.CriterionGrid].ContainsKey(filterCondition.TargetGrid))
                {
                    result[filterCondition.CriterionGrid][filterCondition.TargetGrid] = new List<FilterConditionInfo>();
                }
                result[filterCondition.CriterionGrid][filterCondition.TargetGrid].Add(filterCondition);
            }
            return result;
        }

        private void SetFilter(string gridId, GridView gridView, Activity? activity = null)
        {
            var filters = _config?.FilterSettings;
            if (filters == null)
            {
                return;
            }
            var filterMap = MergeFilterings(filters);
            filterMap.TryGetValue(gridId, out var targetGridMap);
            if (targetGridMap == null)
            {
                return;
            }
            foreach (var targetGridId in targetGridMap.Keys.ToList())
            {
                if (this.GetGridControl(targetGridId) is not GanttInfoGridControl gridControl)
                {
                    continue;
                }

                var filterConditions = targetGridMap[targetGridId];
                var filterParameters = new List<GanttInfoGridControl.FilterParameter>();
                foreach (var filterConditionInfo in filterConditions)
                {
                    object? value;
                    if (activity != null)
                    {
                        value = activity.GetValue(filterConditionInfo.CriterionColumn);
                    }
                    else
                    {
                        // When the focused cell is null, the configured CriterionValue is used
                        // instead.
                        value = gridView.GetFocusedRowCellValue(filterConditionInfo.CriterionColumn);
                        if (value == null)
                        {
                            value = filterConditionInfo.CriterionValue;
                        }
                    }
                    // The value is always quoted and single quotes are doubled: column Status,
                    // operator "=" and value O'Neil give "[Status] = 'O''Neil'". A null value
                    // becomes ''.
                    filterParameters.Add(new GanttInfoGridControl.FilterParameter("[" + filterConditionInfo.TargetColumn + "]", $"[{filterConditionInfo.TargetColumn}] {filterConditionInfo.Operator} '{value?.ToString()?.Replace("'", "''")}'", value?.ToString() ?? string.Empty));
                }
                // Replaces the target grid's whole filter with the AND of this criterion grid's
                // conditions for that target.
                gridControl.SetFilter(filterParameters);
            }
        }

        private System.Windows.Forms.Control? GetGridControl(string name)
        {
            // Searches nested controls recursively and returns the first control with that name,
            // or null.
            var control = this.tablePanel1.Controls.Find(name, true);
            if (control.Length == 0)
            {
                return null;
            }
            return control[0];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a panel holding a table panel with one row; SetSetting adds one column per grid.
        /// </summary>
        private void InitializeComponent()
        {
            panelControl1 = new PanelControl();
            tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            ((ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((ISupportInitialize)tablePanel1).BeginInit();
            SuspendLayout();
            // 
            // panelControl1
            // 
            panelControl1.Controls.Add(tablePanel1);
            panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            panelControl1.Location = new System.Drawing.Point(0, 0);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new System.Drawing.Size(2682, 801);
            panelControl1.TabIndex = 0;
            // 
            // tablePanel1
            // 
            tablePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tablePanel1.Location = new System.Drawing.Point(2, 2);
            tablePanel1.Name = "tablePanel1";
            tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[]
            {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26f)
            });
            tablePanel1.Size = new System.Drawing.Size(2678, 797);
            tablePanel1.TabIndex = 0;
            // 
            // GanttInfoGridPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panelControl1);
            Name = "GanttInfoGridPanel";
            Size = new System.Drawing.Size(2682, 801);
            ((ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            ((ISupportInitialize)tablePanel1).EndInit();
            ResumeLayout(false);
        }

        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
    }
}
