// Stand-in for the scheduling engine: the outside planning engine that the schedule form
// (SyncPlanLite.view.form.ScheduleForm) runs in a background worker on the active scenario version,
// with a strategy and its parameters, and whose result the program reloads from the database. The
// engine is not part of the sources and no registry serves it. This stand-in checks its input,
// reports its steps through Progress and returns a result; it plans nothing and changes no data,
// so a reload after a run shows the plan as it was.
using System;
using System.Collections.Generic;

namespace SchedulingEngine
{
    /// <summary>One step of a run: how far the run is (0 to 100) and what it does.</summary>
    public sealed class EngineProgressEventArgs : EventArgs
    {
        public EngineProgressEventArgs(int percent, string message)
        {
            Percent = percent;
            Message = message;
        }

        public int Percent { get; }
        public string Message { get; }
    }

    /// <summary>The outcome of a run.</summary>
    public sealed class EngineResult
    {
        public EngineResult(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; }
        public string Message { get; }
    }

    /// <summary>Runs a schedule of one scenario version; Run blocks until the run ends.</summary>
    public class ScheduleEngine
    {
        public event EventHandler<EngineProgressEventArgs> Progress;

        /// <summary>
        /// The strategy may be empty (the engine's defaults); parameters are the applied
        /// parameter codes with their values.
        /// </summary>
        public virtual EngineResult Run(string scenarioName, string scenarioVersion, string strategyName,
            IDictionary<string, string> parameters)
        {
            if (string.IsNullOrWhiteSpace(scenarioName) || string.IsNullOrWhiteSpace(scenarioVersion))
            {
                return new EngineResult(false, "No scenario version given");
            }

            var count = parameters?.Count ?? 0;
            OnProgress(0, $"Schedule {scenarioName} / {scenarioVersion}, strategy '{strategyName}', {count} parameter(s)");
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    OnProgress(0, $"  {parameter.Key} = {parameter.Value}");
                }
            }

            OnProgress(50, "Stand-in engine: no plan is computed, the scenario is left as it is");
            OnProgress(100, "Schedule finished");
            return new EngineResult(true, "Schedule finished");
        }

        protected void OnProgress(int percent, string message)
        {
            Progress?.Invoke(this, new EngineProgressEventArgs(percent, message));
        }
    }
}
