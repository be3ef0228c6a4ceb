/*
 * Checks that GanttModeViewModel keeps the pointer, panning and edit modes exclusive and falls
 * back to the pointer when a mode cannot be taken. The flags the view model reads are locals
 * captured by the constructor's delegates, so the test flips them between steps. A recording
 * viewport shows which mode calls actually reached the chart.
 */
using SyncPlanLite.ports;
using SyncPlanLite.presentation;
using Xunit;

namespace SyncPlanLite.Tests.presentation;

public class GanttModeViewModelTests
{
    /// <summary>Records the mode calls the view model makes on the chart.</summary>
    private sealed class Viewport : IGanttViewport
    {
        /// <summary>
        /// Only the three mode setters append here; every other member returns a fixed value or
        /// does nothing.
        /// </summary>
        public readonly List<string> Calls = new();
        public DateTime VisibleStart => DateTime.Today;
        public string FirstVisibleResourceCode => "R1";
        public bool MoveDate(DateTime date) => true;
        public bool ScrollToResourceRow(string resourceCode) => true;
        public void ZoomInTimeScale() { }
        public void ZoomOutTimeScale() { }
        public int ZoomInFactor() => 0;
        public int ZoomOutFactor() => 0;
        public int ResetZoomFactor() => 0;
        public void ChangeRowHeight(int delta) { }
        public void FitDateRangeIntoView(DateTime start, DateTime end, TimeSpan margin) { }
        public bool IsTaskInView(string activityId) => true;
        public void MarkTask(string activityId) { }
        public void SetPointerMode() => Calls.Add("pointer");
        public void SetPanningMode() => Calls.Add("panning");
        public void SetLinkMode() => Calls.Add("link");
        public void SetHideNonWorking(bool hide) { }
        public void SetShowHiddenSeams(bool show) { }
    }

    [Fact]
    public void Modes_exclude_each_other_and_fall_back_to_the_pointer()
    {
        var viewport = new Viewport();
        var panning = true;
        var monitoring = false;
        var editMode = new List<bool>();
        // Each delegate reads its local when it is called, so later changes to panning and
        // monitoring are seen. editMode.Add records every edit-mode value passed out.
        var vm = new GanttModeViewModel(() => viewport, () => panning, () => true, () => monitoring, () => false, editMode.Add);

        vm.SetPanningMode();
        Assert.True(vm.PanningChecked);
        Assert.False(vm.PointerChecked);

        vm.ShowEditing();
        monitoring = true;
        // With monitoring now true, the edit click ends unchecked and reports edit mode off
        // exactly once.
        vm.EditClickedCommand.Execute(null);
        Assert.False(vm.EditChecked);
        Assert.True(vm.PointerChecked); // the plan is not editable and no mode was left checked
        Assert.Equal(new[] { false }, editMode);

        panning = false;
        vm.PanningChecked = true;
        vm.PointerChecked = false;
        // The check states are forced by hand first. With panning false, the click leaves the
        // pointer as the only checked mode.
        vm.PanningClickedCommand.Execute(null);
        Assert.False(vm.PanningChecked);
        Assert.True(vm.PointerChecked);
        // Only the first SetPanningMode reached the viewport; both fallbacks changed the check
        // states without a viewport call.
        Assert.Equal(new[] { "panning" }, viewport.Calls);
    }
}
