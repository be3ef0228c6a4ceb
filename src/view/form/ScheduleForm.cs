using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SchedulingEngine;
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite.view.form
{
    /// <summary>
    /// Runs the scheduling engine on the active scenario version in a background worker. Shown
    /// (Show) it lets the user pick a strategy, set its parameters and start the run; Reschedule
    /// runs the first strategy without showing the form. EngineWorkerRunWorkerCompleted is raised
    /// when the worker completes, after Result is set.
    /// </summary>
    public partial class ScheduleForm : EscForm
    {
        protected readonly SmartGanttForm _form;
        protected readonly bool _writeLog;
        protected List<Parameter> _parameters = new List<Parameter>();

        /// <summary>
        /// True when the last engine run completed successfully.
        /// </summary>
        public bool Result { get; private set; }

        public event RunWorkerCompletedEventHandler EngineWorkerRunWorkerCompleted;

        protected GanttModel Model => _form.Model;

        /// <summary>
        /// writeLog: the engine's steps are written to the form's log and to the program log.
        /// </summary>
        public ScheduleForm(SmartGanttForm form, bool writeLog) : base(typeof(ScheduleForm))
        {
            InitializeComponent();
            _form = form;
            _writeLog = writeLog;
            _textExtender = form.TextExtender;

            _textExtender?.UpdateControl(this, "Schedule");
            _textExtender?.UpdateControl(scenarioItem, "Scenario");
            _textExtender?.UpdateControl(strategyItem, "Strategy");
            _textExtender?.UpdateControl(parameterGroup, "Parameter");
            _textExtender?.UpdateControl(logGroup, "Log");
            _textExtender?.UpdateControl(paramCodeColumn, "ParamCode");
            _textExtender?.UpdateControl(paramValueColumn, "ParamValue");
            _textExtender?.UpdateControl(applyColumn, "Apply");
            _textExtender?.UpdateControl(buttonPanel, "Schedule", "Close", "Option", "Save");

            scenarioTextEdit.EditValue = Model.ActiveScenario.GetLabel();
            LoadStrategies();
        }

        /// <summary>
        /// Strategies of the active scenario's module and segment; the first is selected.
        /// </summary>
        protected virtual void LoadStrategies()
        {
            var names = Model.LoadStrategyNames() ?? Array.Empty<string>();
            strategyComboBoxEdit.Properties.Items.Clear();
            strategyComboBoxEdit.Properties.Items.AddRange(names);
            strategyComboBoxEdit.SelectedIndex = names.Length > 0 ? 0 : -1;
            LoadParameters();
        }

        protected virtual void LoadParameters()
        {
            var strategyName = strategyComboBoxEdit.SelectedItem?.ToString();
            _parameters = string.IsNullOrEmpty(strategyName)
                ? new List<Parameter>()
                : Model.LoadStrategyParameters(strategyName) ?? new List<Parameter>();
            parameterGridControl.DataSource = _parameters;
        }

        private void StrategyComboBoxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadParameters();
        }

        /// <summary>
        /// Runs the engine without showing the form, with the first strategy. False when no run was
        /// started (no scenario loaded or a run is in progress); the completed event is then not
        /// raised.
        /// </summary>
        public bool Reschedule()
        {
            if (!Model.Loaded())
            {
                _textExtender?.ShowMessageBox("NoScenarioSelect", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return StartEngine();
        }

        protected virtual bool StartEngine()
        {
            if (engineWorker.IsBusy)
            {
                return false;
            }

            gridView.CloseEditor();
            var scenario = Model.ActiveScenario;
            var run = new EngineRun
            {
                ScenarioName = scenario.Name,
                ScenarioVersion = scenario.Version,
                StrategyName = strategyComboBoxEdit.SelectedItem?.ToString() ?? string.Empty,
                // Only the applied parameters go to the engine; a code given twice keeps its last value.
                Parameters = _parameters.Where(p => p.Apply)
                    .GroupBy(p => p.ParamCode)
                    .ToDictionary(g => g.Key, g => g.Last().ParamValue)
            };

            Result = false;
            progressBar.Position = 0;
            buttonPanel.EnabledOkButton = false;
            strategyComboBoxEdit.Enabled = false;
            WriteLog($"{_textExtender?.GetString("ScheduleStart") ?? "ScheduleStart"} : {scenario.GetLabel()} {run.StrategyName}");
            engineWorker.RunWorkerAsync(run);
            return true;
        }

        private void EngineWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var run = (EngineRun)e.Argument;
            var worker = (BackgroundWorker)sender;
            var engine = new ScheduleEngine();
            engine.Progress += (s, args) => worker.ReportProgress(args.Percent, args.Message);
            e.Result = engine.Run(run.ScenarioName, run.ScenarioVersion, run.StrategyName, run.Parameters);
        }

        private void EngineWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Position = e.ProgressPercentage;
            WriteLog(e.UserState?.ToString());
        }

        private void EngineWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            var result = e.Error == null && !e.Cancelled ? e.Result as EngineResult : null;
            Result = result?.Success == true;

            buttonPanel.EnabledOkButton = true;
            strategyComboBoxEdit.Enabled = true;
            if (Result)
            {
                WriteLog(result.Message);
            }
            else
            {
                var message = e.Error?.Message ?? result?.Message ?? "";
                _log.Error($"Schedule failed : {e.Error?.ToString() ?? message}");
                _textExtender?.ShowErrorMessageBox("ScheduleFailed", message, "Error");
            }

            EngineWorkerRunWorkerCompleted?.Invoke(sender, e);

            // A form that ran without being shown (Reschedule) is done after its run.
            if (!Visible)
            {
                Dispose();
            }
        }

        protected void WriteLog(string message)
        {
            if (!_writeLog || message == null)
            {
                return;
            }

            _log.Info(message);
            logMemoEdit.MaskBox.AppendText($"{DateTime.Now:HH:mm:ss} {message}{Environment.NewLine}");
        }

        private void ButtonPanel_OkClick(object sender, EventArgs e)
        {
            // The run button carries DialogResult.OK; None keeps the form open.
            DialogResult = DialogResult.None;
            if (!Model.Loaded())
            {
                _textExtender?.ShowMessageBox("NoScenarioSelect", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            StartEngine();
        }

        private void ButtonPanel_CancelClick(object sender, EventArgs e)
        {
            Close();
        }

        private void ScheduleForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The worker reports back to this form, so it stays open until the run ends.
            if (engineWorker.IsBusy)
            {
                e.Cancel = true;
                _textExtender?.ShowMessageBox("ScheduleRunning", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// What the worker hands to the engine, read on the UI thread before the run.
        /// </summary>
        protected sealed class EngineRun
        {
            public string ScenarioName { get; set; }
            public string ScenarioVersion { get; set; }
            public string StrategyName { get; set; }
            public Dictionary<string, string> Parameters { get; set; }
        }
    }
}
