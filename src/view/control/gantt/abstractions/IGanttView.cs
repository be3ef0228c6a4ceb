/*
 * Defines what a Gantt chart view offers the rest of the program: time-scale and zoom control,
 * scrolling to dates, node selection by activity id, pointer, panning and link modes, layout
 * sizes, and precedence display. The selection is read back as an ordered list of string ids, so
 * the first and last selected nodes can be asked for separately. Nothing is implemented here;
 * behaviour depends on the implementing class.
 */
using System;
using System.Collections.Generic;

namespace SyncPlanLite.view.control.gantt.abstractions
{
    public interface IGanttView
    {
        event EventHandler GanttLoad;

        void SuspendUpdate(bool suspend);
        void EndLoading();
        void SetTimeScale(DateTime start, DateTime end);
        bool MoveDate(DateTime date);
        void SyncHorizontalScroll(DateTime date);
        void SetActiveTimeScale(string timeScaleName, short sectionIdx, int unitWidth);
        void SetActiveTimeScaleUnitWidth(short sectionIdx, int unitWidth);
        void SetZoomFactor(short zoomFactor);
        string GetActiveTimeScaleName();
        /// <summary>
        /// The default sectionIdx of 0 is compiled into each call site, so changing it here needs
        /// callers rebuilt.
        /// </summary>
        int GetActiveTimeScaleUnitWidth(short sectionIdx = 0);
        (DateTime left, DateTime right) GetCurrentViewDates();
        IReadOnlyList<string> GetSelectNodeIds();
        bool IsEmptySelectNodeIds();
        void ClearSelectNodeIds(bool marked = true);
        void AddSelectNode(string activityId);
        void UnselectNode(string activityId);
        bool ExistSelectNodeIds(string activityId);
        void MarkingNode(string activityId);
        string GetFirstSelectNodeId();
        string GetLastSelectNodeId();
        void SetPointerMode();
        void SetPanningMode();
        void SetLinkMode();
        int GetHeight();
        void SetLeftTableDiagramWidthRatioEx(double ratio);
        void SetLeftTableColumnWidth(short index, int width);
        void SetRowHeight(int delta);
        void DeleteNode(string activityId);
        int ZoomInTimeScale();
        int ZoomOutTimeScale();
        void SetHorizontalCenterAlign();
        void SetNodeStartEndLine(DateTime start, DateTime end, bool visible);
        void ClearNodeDateLine();
        void ShowPrecedence(string activityId);
        void HidePrecedences();
        void UpdatePrecedence(string activityId);
    }
}
