using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SmartGanttConfiguration;
using SyncPlanLite.entity;
using SyncPlanLite.util;

namespace SyncPlanLite.view.form
{
    /// <summary>
    /// Edits the breaks of one resource over one plan day (startTime to startTime + 1 day): the
    /// breaks overlapping the day are listed, and can be changed, added and deleted. OK writes the
    /// changes into the resource given (the caller's clone) and returns the other resources ticked
    /// in the resource list, to which the caller copies the day's breaks.
    /// </summary>
    public partial class ResourceBreakEditForm : EscForm
    {
        /// <summary>One listed break; Break is null for a break added in this form.</summary>
        public sealed class BreakRow
        {
            public ResourceBreak Break { get; set; }
            public DateTime StartTime { get; set; }
            public DateTime EndTime { get; set; }
            public string BreakType { get; set; }
        }

        protected readonly DateTime _limitStart;
        protected readonly DateTime _limitEnd;
        protected readonly DateTime _startTime;
        protected readonly DateTime _endTime;
        protected readonly Resource _resource;
        protected readonly SystemConfiguration _systemConfig;
        protected readonly BindingList<BreakRow> _rows = new BindingList<BreakRow>();
        protected readonly List<ResourceBreak> _deletedBreaks = new List<ResourceBreak>();

        /// <summary>
        /// Codes of the other resources ticked on OK; null when none is ticked.
        /// </summary>
        public List<string> UpdateResources { get; private set; }

        /// <summary>
        /// limitTimes holds the first and last time a break may have (the scenario's start and
        /// end); editResource is changed only on OK.
        /// </summary>
        public ResourceBreakEditForm(ControlTextExtender textExtender, DateTime[] limitTimes, DateTime startTime,
            Resource editResource, Dictionary<string, string> divisions, List<Resource> resources,
            SystemConfiguration systemConfig) : base(typeof(ResourceBreakEditForm))
        {
            InitializeComponent();
            _textExtender = textExtender;
            _limitStart = limitTimes[0];
            _limitEnd = limitTimes[1];
            _startTime = startTime;
            _endTime = startTime.AddDays(1);
            _resource = editResource;
            _systemConfig = systemConfig;

            AcceptButton = buttonPanel.OkButton;
            CancelButton = buttonPanel.CancelButton;

            _textExtender?.UpdateControl(this, "BreakCalendarEdit");
            _textExtender?.UpdateControl(breakGroup, "BreakTime");
            _textExtender?.UpdateControl(resourceGroup, "SelectResourceApply");
            _textExtender?.UpdateControl(startTimeColumn, "BreakStartTime");
            _textExtender?.UpdateControl(endTimeColumn, "BreakEndTime");
            _textExtender?.UpdateControl(breakTypeColumn, "BreakType");
            _textExtender?.UpdateControl(addButton, "Add");
            _textExtender?.UpdateControl(deleteButton, "Delete");
            _textExtender?.UpdateControl(buttonPanel, "Ok", "Cancel", "Option", "Save");
            // For example "Break edit [RES01 05/02]".
            Text = $"{Text} [{_resource.ResourceCode} {_startTime:MM/dd}]";

            foreach (var interval in GetEditNonWorkIntervals(_resource.NonWorkingIntervals).OrderBy(i => i.StartTime))
            {
                _rows.Add(new BreakRow
                {
                    Break = interval,
                    StartTime = interval.StartTime,
                    EndTime = interval.EndTime,
                    BreakType = interval.BreakType
                });
            }
            breakGridControl.DataSource = _rows;

            // The edited resource is not offered as a target of its own breaks.
            resourceGrid.Initialize(_textExtender, divisions,
                (resources ?? new List<Resource>()).Where(r => r.ResourceCode != _resource.ResourceCode).ToList());
        }

        /// <summary>
        /// The breaks among intervals that are not deleted and overlap the edited day.
        /// </summary>
        public List<ResourceBreak> GetEditNonWorkIntervals(List<ResourceBreak> intervals)
        {
            return intervals.Where(i => !i.Removed && TimePeriodUtil.Overlap(_startTime, _endTime, i)).ToList();
        }

        /// <summary>
        /// Adds a break of the configured default length after the last listed one, or at the day
        /// start when none is listed or the last one ends after the day (not before the scenario's
        /// start).
        /// </summary>
        private void AddButton_Click(object sender, EventArgs e)
        {
            breakGridView.CloseEditor();
            var lastEnd = _rows.Count > 0 ? _rows.Max(r => r.EndTime) : _startTime;
            var start = lastEnd < _endTime ? lastEnd : _startTime;
            // Breaks lie within the scenario's period.
            if (start < _limitStart) start = _limitStart;
            _rows.Add(new BreakRow
            {
                StartTime = start,
                EndTime = start.AddMinutes(_systemConfig?.BreakAddForm.DefaultBreakDuration ?? 60),
                BreakType = "Rest"
            });
            breakGridView.FocusedRowHandle = breakGridView.GetRowHandle(_rows.Count - 1);
        }

        private void DeleteButton_Click(object sender, EventArgs e)
        {
            breakGridView.CloseEditor();
            if (breakGridView.GetFocusedRow() is not BreakRow row)
            {
                return;
            }

            if (row.Break != null)
            {
                _deletedBreaks.Add(row.Break);
            }
            _rows.Remove(row);
        }

        private void ButtonPanel_OkClick(object sender, EventArgs e)
        {
            breakGridView.CloseEditor();
            for (var i = 0; i < _rows.Count; i++)
            {
                var row = _rows[i];
                string error = null;
                if (row.StartTime >= row.EndTime)
                {
                    error = "BreakEndTimeBeforeStartTime";
                }
                else if (row.StartTime < _limitStart || row.EndTime > _limitEnd)
                {
                    error = "BreakOutOfScenarioPeriod";
                }

                if (error != null)
                {
                    breakGridView.FocusedRowHandle = breakGridView.GetRowHandle(i);
                    _textExtender?.ShowMessageBox(error, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // None keeps the dialog open to correct the break.
                    DialogResult = DialogResult.None;
                    return;
                }
            }

            ApplyBreaks();

            var codes = resourceGrid.GetSelectResourceCodes();
            UpdateResources = codes.Count > 0 ? codes : null;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Writes the listed breaks into the resource: deleted breaks are marked removed, changed
        /// ones updated and new ones added (a removed break with the same times is revived).
        /// </summary>
        protected virtual void ApplyBreaks()
        {
            foreach (var deleted in _deletedBreaks)
            {
                deleted.Removed = true;
            }

            foreach (var row in _rows)
            {
                if (row.Break == null)
                {
                    var same = _resource.NonWorkingIntervals.FirstOrDefault(i => i.StartTime == row.StartTime && i.EndTime == row.EndTime);
                    if (same != null)
                    {
                        same.Removed = false;
                    }
                    else
                    {
                        _resource.AddNonWorkingInterval(-1, row.StartTime, row.EndTime, row.BreakType, true);
                    }
                    continue;
                }

                if (row.Break.StartTime != row.StartTime)
                {
                    row.Break.UpdateStartTime(row.StartTime);
                }
                if (row.Break.EndTime != row.EndTime)
                {
                    row.Break.UpdateEndTime(row.EndTime);
                }
            }

            _resource.Updated = true;
        }
    }
}
