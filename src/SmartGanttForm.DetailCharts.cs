/*
 * Keeps the Gantt's resource break calendars, inventory histogram curves and human-resource chart
 * curves in step with the model. Daily worktime edits and deletes are raised from calendar menu
 * clicks as command objects run by ExecuteCommand. Each change then rewrites the resource's breaks
 * in the model, redraws that resource's calendar, re-places the earliest activity touching the
 * changed day and refreshes the nodes. AssignInventory and CancelInventory add signed quantity
 * changes to the model's inventory trend. The histogram methods rebuild and fill curves from model
 * data, using the shared _selectedItems and _selectedCurves lists.
 */
using DevExpress.XtraEditors;
using NETRONIC.XGantt;
using RestSharp;
using SyncPlanLite.command;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.view.control;
using SyncPlanLite.view.control.gantt;
using SyncPlanLite.view.control.ribbon;
using SyncPlanLite.view.eventArgs;
using SyncPlanLite.view.form;
using System.Drawing.Drawing2D;

namespace SyncPlanLite;

public partial class SmartGanttForm : XtraUserControl
{
    #region Master Data

    #region Calendar

    /// <summary>
    /// For each known resource code, applies a list of break intervals to the window from
    /// modificationStartTime to modificationEndTime. Unknown codes are skipped. Calendar and
    /// activity refresh go through ResourceModule once per resource, after all of its intervals are
    /// applied.
    /// </summary>
    protected virtual void UpdateResourceNonWorkingIntervals(List<string> resourceCodes,
        DateTime modificationStartTime, DateTime modificationEndTime, List<ResourceBreak> modificationIntervals)
    {
        foreach (var code in resourceCodes)
        {
            var res = Model.GetResource(code);
            if (res == null)
                continue;
            // The window is given back to work time first, and only then are the breaks written
            // into it.
            res.AddWorkTime(modificationStartTime, modificationEndTime);
            // resBreaks is a deferred LINQ query. Each FirstOrDefault below, including those
            // inside UpdateResInterval, re-reads res.NonWorkingIntervals as it stands at that
            // moment.
            var resBreaks = res.NonWorkingIntervals
                .Where(i => TimePeriodUtil.Overlap(modificationStartTime, modificationEndTime, i));
            foreach (var interval in modificationIntervals)
            {
                // An existing break with the same period is revived by clearing Removed.
                // UpdateResInterval still runs for it afterward.
                var sameInterval = resBreaks.FirstOrDefault(n => TimePeriodUtil.IsSame(n, interval));
                if (sameInterval != null)
                {
                    sameInterval.Removed = false;
                }

                UpdateResInterval(modificationStartTime, modificationEndTime, resBreaks, interval, res);
            }

            ResourceModule.RefreshBreakCalendar(code);
            ResourceModule.UpdateActivityInResourceBreak(code, modificationStartTime);
        }
    }

    /// <summary>
    /// Writes one interval into a resource's breaks. An existing break with the same start time
    /// takes the new end time, and the method returns. Otherwise a new "Rest" break with id -1 is
    /// added, but only if the interval lies inside the window or an existing break ends exactly
    /// where it starts. Example: an existing break from 12:00 to 13:00 and a new interval from
    /// 13:00 to 13:30 add a second break, while the 12:00 break is left unchanged. An interval that
    /// meets neither condition is dropped.
    /// </summary>
    protected static void UpdateResInterval(DateTime modificationStartTime, DateTime modificationEndTime,
        IEnumerable<ResourceBreak> resIntervals, ResourceBreak interval, Resource res)
    {
        var mergBreak = resIntervals.FirstOrDefault(i => i.StartTime == interval.StartTime);
        if (mergBreak != null)
        {
            mergBreak.EndTime = interval.EndTime;
            mergBreak.Updated = true;
            mergBreak.Removed = false;
            res.Updated = true;
            return;
        }

        mergBreak = resIntervals.FirstOrDefault(i => i.EndTime == interval.StartTime);
        if (TimePeriodUtil.HasInside(modificationStartTime, modificationEndTime, interval) || mergBreak != null)
        {
            res.AddNonWorkingInterval(-1, interval.StartTime, interval.EndTime, "Rest", true);
            res.Updated = true;
        }
    }

    /// <summary>
    /// Looks at activities on this resource whose prepare-to-teardown span overlaps the 24 hours
    /// from breakStart. It takes the one with the smallest PrepareStartTime and updates only that
    /// node, with false as the second argument. The method does nothing when no activity overlaps.
    /// </summary>
    public virtual void UpdateActivityInResourceBreak(string resourceCode, DateTime breakStart)
    {
        var lastActivity = Model.GetActivities(a =>
                a.ResourceCode == resourceCode &&
                TimePeriodUtil.Overlap(breakStart, breakStart.AddDays(1), a.PrepareStartTime, a.TeardownEndTime))
            .OrderBy(a => a.PrepareStartTime).FirstOrDefault();
        if (lastActivity == null)
            return;
        var node = mainGantt.GetNodeByID(lastActivity.Id);
        UpdateActivity(node, false);
    }

    /// <summary>
    /// Pushes the resource's current non-working intervals to the main Gantt calendar. An unknown
    /// code is a no-op.
    /// </summary>
    public virtual void RefreshBreakCalendar(string resourceCode)
    {
        var res = Model.GetResource(resourceCode);
        if (res == null)
            return;

        var resBreaks = res.GetNonWorkingInterval();
        mainGantt.RefreshCalendar(resourceCode, resBreaks);
    }

    /// <summary>
    /// The edit is routed through ExecuteCommand as a command object built from the clicked group
    /// name and time.
    /// </summary>
    public virtual void MainGantt_DailyWorktimeMenuClick(object sender, BreakCalendarEditMenuEventArgs e)
    {
        ExecuteCommand(new DailyWorktimeEditCommand(this, e.GroupName, e.StartTime));
    }

    /// <summary>
    /// Opens the daily worktime dialog for the day that contains pointDate. It returns true when
    /// the dialog is accepted or cancelled. It returns false only after an exception, which is
    /// shown to the user and logged.
    /// </summary>
    public virtual bool EditDailyWorktime(string resourceCode, DateTime pointDate)
    {
        try
        {
            // The day window runs for exactly one day from the start time derived from pointDate.
            var startTime = GetStartTimeAddDayStartTime(pointDate);
            var endTime = startTime.AddDays(1);

            var selectedResource = Model.GetResource(resourceCode);
            // The "unassigned" resource is never offered in the dialog's resource list.
            var resources = Model.GetResources().Where(r => r.ResourceCode != "unassigned").ToList();
            using var form = new DailyWorktimeForm(TextExtender, startTime);
            form.InitializeResourceGrid(Model.DivisionNameDictionary, selectedResource, resources);
            form.InitializeWorktimeGrid(Model.DailyWorktimes);

            if (form.ShowDialog() == DialogResult.OK)
            {
                // Only worktime rows of the pattern picked in the dialog are applied, and the same
                // rows go to every selected resource.
                var dailyWorktimes = Model.DailyWorktimes.Where(d => d.PatternName == form.DailyWorktimePatternName)
                    .ToList();
                var resourceCodes = form.ResourceCodes;
                var updateRes = Model.GetResources().Where(r => resourceCodes.Contains(r.ResourceCode)).ToList();
                if (updateRes == null)
                    return true;
                SetModifyMode(true);
                // Each resource gets the same three steps as a delete: model breaks, then its
                // calendar, then the earliest overlapping activity.
                updateRes.ForEach(r =>
                {
                    Model.UpdateResourceBreakByDailyWorktime(r, dailyWorktimes, startTime, endTime);
                    RefreshBreakCalendar(r.ResourceCode);
                    UpdateActivityInResourceBreak(r.ResourceCode, startTime);
                });
                RefreshNodes();
                // GANTT update 기다리지 않고 calender 바로 업데이트 하기 위해 RefreshNodes 후에 호출
                Model.UpdateWorkCalendars(updateRes, form.DailyWorktimePatternName, startTime);
            }

            return true;
        }
        catch (Exception ex)
        {
            TextExtender.ShowErrorMessageBox("", ex.Message, "Error");
            _log.Error($"EditDailyWorktime Exception  : {ex}");
        }

        return false;
    }

    public virtual void MainGantt_DailyWorktimeDeleteMenuClick(object sender, BreakCalendarEditMenuEventArgs e)
    {
        ExecuteCommand(new DailyWorktimeDeleteCommand(this, e.GroupName, e.StartTime));
    }

    /// <summary>
    /// Removes the resource's work calendar for the day of pointDate after the user confirms. It
    /// returns false for an unknown resource or when no calendar exists for that day, and shows an
    /// information box in the second case. It returns true whether the user confirms or cancels.
    /// </summary>
    public virtual bool DeleteDailyWorktime(string resourceCode, DateTime pointDate)
    {
        var res = Model.GetResource(resourceCode);
        if (res == null)
            return false;

        var workCalendarOfResource = Model.LoadWorkCalendar(resourceCode ?? "", pointDate);
        if (workCalendarOfResource == null)
        {
            TextExtender.ShowMessageBox("DailyWorktimeNoDelete", "Information", MessageBoxButtons.OK,
                MessageBoxIcon.Information);
            return false;
        }

        // The parent pattern becomes the fallback worktime once the day's own calendar is removed.
        // A non-empty patternKey adds a second line to the prompt that names this fallback.
        var (patternKey, parentPattern) = Model.LoadParentDailyWorkPattern(res, pointDate);

        var message = string.Format(TextExtender.GetString("DailyWorktimeDeleteMsg"), res.ResourceName,
            workCalendarOfResource.DailyWorkPattern);
        if (!string.IsNullOrEmpty(patternKey))
            message += "\r\n" + string.Format(TextExtender.GetString("DailyWorktimeDeleteMsg2"),
                pointDate.Date.ToString("yyyy-MM-dd"), TextExtender.GetString(patternKey), parentPattern);

        if (TextExtender.ShowMessageBox(message, "DailyWorktimeDeleteMenu", MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question) == DialogResult.OK)
        {
            Model.RemoveWorkCalendar(workCalendarOfResource);
            var dailyWorktimes = Model.DailyWorktimes.Where(d => d.PatternName == parentPattern).ToList();
            // When there is no pattern key, or the parent pattern has no rows, a single "W" row is
            // used instead. Its start and end both equal the day start time.
            if (string.IsNullOrEmpty(patternKey) || dailyWorktimes.Count == 0)
                dailyWorktimes.Add(new DailyWorktime
                {
                    PlantCode = res.PlantCode,
                    PatternName = parentPattern,
                    StartTime = Model.GetDayStartTime(),
                    EndTime = Model.GetDayStartTime(),
                    PeriodType = 'W'.ToString()
                });

            // After removal, the same break, calendar, activity and node refresh as an edit runs
            // over the one-day window.
            var startTime = GetStartTimeAddDayStartTime(pointDate);
            var endTime = startTime.AddDays(1);
            Model.UpdateResourceBreakByDailyWorktime(res, dailyWorktimes, startTime, endTime);
            RefreshBreakCalendar(res.ResourceCode);
            UpdateActivityInResourceBreak(res.ResourceCode, startTime);
            RefreshNodes();
        }

        return true;
    }

    #endregion

    #endregion

    /// <summary>
    /// Rebuilds the order Gantt for a node, or resets it when node is null. It does nothing while
    /// the panel is hidden or no order Gantt exists.
    /// </summary>
    public virtual void ShowOrderGanttNode(VcNode node)
    {
        if (!orderGanttPanel.Visible || OrderGantt == null)
            return;
        OrderGantt.Reset(SystemConfig, node == null);
        DateTime from = default;
        DateTime to = default;
        // The order Gantt scrolls to the start of the main Gantt's visible range, so both charts
        // show the same dates.
        mainGantt.GetCurrentViewDates(ref from, ref to);
        OrderGantt.SyncHorizontalScroll(from);

        SetDateLine(node);
        if (node != null)
        {
            // Predecessors and successors are both explored before EndLoading, which is reached
            // only when a node is given.
            ExploreLinkDependencies(node, LinkDirection.Predecessor);
            ExploreLinkDependencies(node, LinkDirection.Successor);
            OrderGantt.EndLoading();
        }
    }

    #region Histogram

    /// <summary>
    /// Rebuilds the active histogram's curves for an activity. Curves for the activity's BOM items,
    /// filter-selected items and baselines are kept but emptied, and every other curve is removed
    /// along with its negative curve. New curves are then added only for items that have inventory
    /// trend rows, and all values are refilled by DrawInventoryChartCurve.
    /// </summary>
    public virtual void AddInventoryChartCurve(Activity activity)
    {
        if (activity == null)
            return;

        var bomList = activity.Boms;
        var hist = mainGantt.GetActiveHistogram();
        var curveCltn = hist.CurveCollection;
        var curve = curveCltn.FirstCurve();
        var removeRefCurveNames = new List<string>();

        while (curve != null)
        {
            // activity의 bom과 filter 설정된 bom은 삭제하지 않는다.
            if (bomList.Find(b => b.ItemCode == curve.Name) != null ||
                _selectedItems.Contains(curve.Name) ||
                curve.Name.Contains("BaseLine"))
                curve.Clear();
            else
                removeRefCurveNames.Add(curve.Name);

            curve = curveCltn.NextCurve();
        }

        // Removal waits until the FirstCurve/NextCurve walk has finished, so that walk runs over
        // an unchanged collection. Each negative curve's FillReference2Name is cleared before both
        // curves are removed.
        removeRefCurveNames.ForEach(c =>
        {
            var reverseCurveName = mainGantt.GetNegativeCurveName(c);
            curve = curveCltn.CurveByName(reverseCurveName);
            if (curve != null)
                curve.FillReference2Name = "";
            curveCltn.Remove(c);
            curveCltn.Remove(reverseCurveName);
        });

        // Thickness 2 marks the activity's own BOM and co-product items, and thickness 1 marks
        // filter-only items. Distinct compares both fields, so an item that is both BOM and
        // selected appears twice. Such an item keeps the larger thickness in the dictionary below.
        var activityNewBomList = activity.BomCoproducts.Select(c => new { c.ItemCode, Thickness = (short)2 });
        var selectedNewBomList = _selectedItems.Select(i => new { ItemCode = i, Thickness = (short)1 });
        var newBomList = bomList.Select(b => new { b.ItemCode, Thickness = (short)2 })
            .Concat(selectedNewBomList)
            .Concat(activityNewBomList).Distinct().ToList();
        var newBomDic = new Dictionary<string, short>();
        // Items that already have a curve (the kept ones) and items without trend rows get no new
        // curve.
        foreach (var newBom in newBomList)
            if (Model.GetInventoryTrend(newBom.ItemCode)?.Count > 0 && curveCltn.CurveByName(newBom.ItemCode) == null)
                newBomDic[newBom.ItemCode] = newBomDic.TryGetValue(newBom.ItemCode, out var thickness) &&
                                             thickness > newBom.Thickness ? thickness : newBom.Thickness;

        // Only thickness-2 items, which are BOM and co-product items, get a negative curve, and
        // these are added before the main curves.
        foreach (var bom in newBomDic.Where(a => a.Value > 1))
            mainGantt.AddNegativeCurve(curveCltn, bom.Key);

        foreach (var bom in newBomDic)
            mainGantt.AddHistogramCurve("InventoryChart", bom.Key, bom.Value);

        DrawInventoryChartCurve();
    }

    /// <summary>
    /// Refills every non-baseline curve of the inventory histogram from the model's trend rows and
    /// then sets or clears the numeric scale. Curve counts here include baseline and negative
    /// curves.
    /// </summary>
    public virtual void DrawInventoryChartCurve()
    {
        var hist = mainGantt.GetHistogramByName("InventoryChart");
        var curveCollection = hist.CurveCollection;
        var allInventories = new List<InventoryTrend>();
        foreach (VcCurve curve in curveCollection)
        {
            if (curve.Name.Contains("BaseLine"))
                continue;
            curve.Clear();
            var inventoryTrends = Model.GetInventoryTrend(curve.Name);
            if (inventoryTrends == null || inventoryTrends.Count == 0)
                continue;
            allInventories.AddRange(inventoryTrends);
            // Items with no trend rows are skipped above, so Max always has values here.
            var maxValue = Math.Abs(inventoryTrends.Max(l => l.Quantity));
            decimal minValue = -1;
            // && binds tighter than ||. With the toggle off, a scale offset is used only when
            // there are at least two curves and maxValue is over 10. Example: maxValue 90 gives
            // minValue -10. maxValue 5 with the toggle off keeps -1.
            if (curveCollection.Count >= 2 && maxValue > 10 || invRealValueToggleSwitchItem.Checked)
                minValue = Math.Round(maxValue / 9, 0) * -1;
            inventoryTrends?.ForEach(it =>
            {
                string inventory;
                // Real quantities are written when the toggle is on or exactly two curves exist.
                // Otherwise the power-scaled quantity is written.
                if (invRealValueToggleSwitchItem.Checked || curveCollection.Count == 2)
                    inventory = it.GetQuantity(minValue);
                else
                    inventory = it.GetPowQuantity();
                curve.SetValues(it.StartTime, inventory);
            });
        }

        // A numeric scale is shown only in the same cases that write real quantities. In every
        // other case the scale is cleared.
        if (curveCollection.Count != 2 && !invRealValueToggleSwitchItem.Checked)
        {
            mainGantt.ClearHistogramNumericScale();
            return;
        }

        // The scale is one above the absolute value of the largest quantity across all drawn
        // items. With no rows, DefaultIfEmpty gives 0, so the scale is 1.
        decimal histogramMax = Math.Abs(allInventories.Select(i => i.Quantity).DefaultIfEmpty().Max()) + 1;
        mainGantt.SetActiveHistogramNumericScale(histogramMax);
    }

    /// <summary>
    /// Adds the activity's effect to the inventory trend: produced items as positive amounts at the
    /// node end and consumed items as negative amounts at the node start. Items without a BOM row
    /// are skipped. Example: Quantity 10 with a produce factor of 0.5 adds +5 at the end time.
    /// </summary>
    public virtual void AssignInventory(VcNode node)
    {
        var activity = GetActivity(node);
        if (activity == null)
            return;

        foreach (var p in activity.Produce)
        {
            var bom = activity.Boms.Find(b => b.ItemCode == p.Key);
            if (bom == null)
                continue;

            var assignVal = activity.Quantity * p.Value;
            var inv = new InventoryTrend(bom.PlantCode, p.Key, bom.ItemName, bom.ItemType,
                mainGantt.GetEndTime(node), assignVal);
            Model.AddInventoryTrend(inv);
        }

        foreach (var c in activity.Consume)
        {
            var bom = activity.Boms.Find(b => b.ItemCode == c.Key);
            if (bom == null)
                continue;

            var assignVal = -(activity.Quantity * c.Value);
            var inv = new InventoryTrend(bom.PlantCode, c.Key, bom.ItemName, bom.ItemType,
                mainGantt.GetStartTime(node), assignVal);
            Model.AddInventoryTrend(inv);
        }
    }

    /// <summary>
    /// Mirrors AssignInventory with opposite signs. It cancels an earlier assignment exactly only
    /// if the node's start and end times are unchanged since then.
    /// </summary>
    public virtual void CancelInventory(VcNode node)
    {
        var activity = GetActivity(node);
        if (activity == null)
            return;
        foreach (var p in activity.Produce)
        {
            var bom = activity.Boms.Find(b => b.ItemCode == p.Key);
            if (bom == null)
                continue;

            var assignVal = -(activity.Quantity * p.Value);
            var inv = new InventoryTrend(bom.PlantCode, p.Key, bom.ItemName, bom.ItemType,
                mainGantt.GetEndTime(node), assignVal);
            Model.AddInventoryTrend(inv);
        }

        foreach (var c in activity.Consume)
        {
            var bom = activity.Boms.Find(b => b.ItemCode == c.Key);
            if (bom == null)
                continue;

            var assignVal = activity.Quantity * c.Value;
            var inv = new InventoryTrend(bom.PlantCode, c.Key, bom.ItemName, bom.ItemType,
                mainGantt.GetStartTime(node), assignVal);
            Model.AddInventoryTrend(inv);
        }
    }

    #endregion

    #region Human Chart

    /// <summary>
    /// Clears every HumanChart curve and _selectedCurves before rebuilding, so an empty name list
    /// leaves the chart empty. When names exist, the FixedQuantity curve is added after them.
    /// Exceptions are logged and shown, not rethrown.
    /// </summary>
    protected virtual void AddHumanChart(Activity activity = null)
    {
        try
        {
            mainGantt.RemoveAllHistogramCurve("HumanChart");
            _selectedCurves.Clear();
            var curveNames = GetHumanChartCurveNames(activity);
            if (curveNames == null || curveNames.Count == 0)
                return;
            foreach (var curveName in curveNames)
            {
                _selectedCurves.Add(curveName);
                mainGantt.AddHistogramCurve("HumanChart", curveName);
            }

            mainGantt.AddHistogramCurve("HumanChart", "FixedQuantity");
        }
        catch (Exception ex)
        {
            _log.Error($"AddHumanChart Exception {ex}");
            TextExtender.ShowErrorMessageBox("ErrorMsg", ex.Message, "Error");
        }
    }

    /// <summary>
    /// With an activity, returns curve names for its BOH rows on its own resource only. With null,
    /// returns one name per human resource key in the model.
    /// </summary>
    protected List<string> GetHumanChartCurveNames(Activity activity)
    {
        List<string> curveNames;
        if (activity != null)
        {
            curveNames = activity.Bohs.Where(b => b.ResourceCode == activity.ResourceCode)
                .Select(b => b.GetCurveName()).ToList();
        }
        else
        {
            curveNames = Model.HumanResources.Select(hr => Boh.GetCurveName(hr.Key)).ToList();
        }

        return curveNames;
    }

    /// <summary>
    /// Fills each HumanChart curve except "Capacity" with man counts. The curve name is decoded
    /// into a division and skill key to look up the model rows. Curves with no rows keep only their
    /// cleared state. The scale starts at the largest man count over all human resources and is set
    /// again for each curve.
    /// </summary>
    protected virtual void DrawHumanCurveData()
    {
        try
        {
            var curveCollection = mainGantt.GetHistogramByName("HumanChart").CurveCollection;
            if (Model.HumanResources == null || Model.HumanResources.Count == 0)
            {
                return;
            }

            var histogramMax = Model.HumanResources.Values.SelectMany(hr => hr).Select(hr => hr.ManCnt)
                .DefaultIfEmpty().Max();

            foreach (VcCurve curve in curveCollection)
            {
                if (curve.Name == "Capacity")
                    continue;

                InitHumanCurve(curve);
                var division = Boh.GetDivisionCodeByCurveName(curve.Name);
                var skill = Boh.GetSkillCodeByCurveName(curve.Name);
                var key = new KeyValuePair<string, string>(division, skill);
                Model.HumanResources.TryGetValue(key, out var humanResources);
                if (humanResources == null)
                    continue;

                // Single-curve mode also shows the Capacity and FixedQuantity curves. The scale
                // can then grow to cover the largest capacity or fixed quantity for this key.
                bool isSingleCurve = mainGantt.IsSingleCurveExceptBaseCurve("HumanChart");

                var fixedQttyCurve = curveCollection.CurveByName("FixedQuantity");
                if (fixedQttyCurve != null)
                    fixedQttyCurve.Visible = isSingleCurve;

                if (isSingleCurve)
                {
                    var capaCurve = GetCapaCurve(curveCollection);
                    Model.HumanResourceCapacities.TryGetValue(key, out var resourceCapacities);
                    var fixHRKey = resourceCapacities?.FirstOrDefault()?.GetKey() ?? "";
                    Model.FixedHumanResources.TryGetValue(fixHRKey, out var fixedCapacity);
                    histogramMax = Math.Max(histogramMax, Math.Max(resourceCapacities?.Max(hr => hr.Quantity) ?? 0,
                        fixedCapacity?.FixedQuantity ?? 0));
                    mainGantt.SetActiveHistogramNumericScale(histogramMax + 1);

                    resourceCapacities?.ForEach(hr => { capaCurve.SetValues(hr.StartTime, hr.Quantity.ToString()); });

                    // The fixed quantity is written as one point at the active scenario start,
                    // with "0" when none is found.
                    fixedQttyCurve?.SetValues(Model.ActiveScenario.StartTime, fixedCapacity?.FixedQuantity.ToString()??"0");
                }
                else
                {
                    mainGantt.SetActiveHistogramNumericScale(histogramMax + 1);
                }

                foreach (var hr in humanResources)
                {
                    curve.SetValues(hr.StartTime, hr.ManCnt.ToString());
                }
            }
        }
        catch (Exception ex)
        {
            _log.Error($"DrawHumanCurveData Exception {ex}");
            TextExtender.ShowErrorMessageBox("ErrorMsg", ex.Message, "Error");
        }
    }

    /// <summary>
    /// Only when the chart holds a single non-base curve, this curve is filled light against the
    /// axis and hatched red against the Capacity curve.
    /// </summary>
    protected void InitHumanCurve(VcCurve curve)
    {
        if (mainGantt.IsSingleCurveExceptBaseCurve("HumanChart") && !mainGantt.IsBaseCurve(curve.Name))
        {
            curve.FillReference1Name = "VC_AXIS";
            curve.FillReference1BackgroundColor = ControlPaint.LightLight(curve.LineColor);
            curve.FillReference2Name = "Capacity";
            curve.FillReference2Pattern = VcFillPattern.VC_PATTERN_REVERSE_DIAGONALHATCH;
            curve.FillReference2BackgroundColor = GanttColors.Red;
        }
    }

    /// <summary>
    /// Returns the named curve, which defaults to "Capacity", creating it when it is absent.
    /// Created curves are red and user-defined, with non-equidistant points so values can be set at
    /// arbitrary times.
    /// </summary>
    protected static VcCurve GetCapaCurve(VcCurveCollection curveCollection, string name = "")
    {
        if (string.IsNullOrEmpty(name))
            name = "Capacity";
        var capaCurve = curveCollection.CurveByName(name);
        if (capaCurve != null)
            return capaCurve;
        capaCurve = curveCollection.Add(name);
        capaCurve.LineColor = GanttColors.Red;
        capaCurve.Source = VcCurveSource.VC_USER_DEFINED;
        capaCurve.PointsEquidistant = false;
        capaCurve.LineThickness = 1;
        return capaCurve;
    }

    #endregion


    /// <summary>
    /// The model is recalculated even when the node has no activity. The chart is rebuilt and
    /// redrawn only when it has one.
    /// </summary>
    protected virtual void RecalcHumanResource(VcNode node)
    {
        Model.RecalcHumanResources();
        var activity = GetActivity(node);
        if (activity == null)
            return;

        AddHumanChart(activity);
        DrawHumanCurveData();
    }

    /// <summary>
    /// A node without an activity passes a null division to DrawHistogramCurve.
    /// </summary>
    protected virtual void RecalcHistogram(VcNode node)
    {
        Model.RecalcHistogram();
        var division = GetActivity(node)?.DivisionCode;
        DrawHistogramCurve(division);
    }
}
