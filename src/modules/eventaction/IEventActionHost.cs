/*
 * Lets event actions show a message or run SQL through the host, with the model and text extender.
 */
using SmartGanttConfiguration.info;
using SyncPlanLite.entity;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;
using System;

namespace SyncPlanLite.modules.eventaction;

internal interface IEventActionHost
{
    /// <summary>
    /// Activity and Resource are nullable, so an action may run with either one or both absent.
    /// </summary>
    bool ExecuteEventActionShowMessage(ShowMessageArg showMessage, EventArgs e, Activity? activity, Resource? resource);
    bool ExecuteEventActionSql(ExecuteSqlArg executeSql, EventArgs e, Activity? activity, Resource? resource);
    GanttModel Model { get; }
    ControlTextExtender TextExtender { get; }
}
