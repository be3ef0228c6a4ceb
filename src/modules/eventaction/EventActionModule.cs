/*
 * Runs the actions attached to an event and reports whether the event should go ahead. An action
 * either asks the user through a message box or runs SQL built from a template, and both templates
 * are filled from the activity and resource. ExecuteEventActions walks the actions in order
 * through the host and stops at the first one that returns false. ExecuteEventActionSql shows its
 * result through the host's message handler.
 */
using NLog;
using SmartGanttConfiguration.info;
using SmartGanttConfiguration.util;
using SyncPlanLite.entity;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SyncPlanLite.modules.eventaction;

/// <summary>
/// 이벤트 액션 처리 모듈 (메시지 표시 / SQL 실행).
/// </summary>
internal sealed class EventActionModule
{
    private static readonly Logger _log = LogManager.GetLogger(typeof(SmartGanttForm).FullName);
    private readonly IEventActionHost _host;
    public EventActionModule(IEventActionHost host) { _host = host; }

    public bool ExecuteEventActions(EventAction[] eventActions, System.EventArgs e, Activity activity, Resource resource)
    {
        // A null array counts as approval, and so does an empty one, since the loop then never
        // runs.
        if (eventActions == null)
        {
            return true;
        }

        bool result = true;
        foreach (EventAction eventAction in eventActions)
        {
            // Type names other than these two leave result unchanged, so they neither run anything
            // nor stop the chain.
            switch (eventAction.Type)
            {
                // 메시지 보여주기
                case "ShowMessage":
                    result = _host.ExecuteEventActionShowMessage(eventAction.GetShowMessageArg(), e, activity, resource);
                    break;

                // sql 실행
                case "ExecuteSql":
                    result = _host.ExecuteEventActionSql(eventAction.GetExecuteSqlArg(), e, activity, resource);
                    break;
            }

            // The first false result ends the method, so later actions never run.
            if (!result)
            {
                return result;
            }
        }

        return result;
    }

    public bool ExecuteEventActionShowMessage(ShowMessageArg showMessage, System.EventArgs e, Activity activity, Resource resource)
    {
        // Buttons is matched against MessageBoxButtons field names such as YesNo; an unknown name
        // gives null, and the box falls back to OKCancel.
        System.Reflection.FieldInfo fieldInfo = typeof(System.Windows.Forms.MessageBoxButtons).GetField(showMessage.Buttons);
        string messageTemplate = showMessage.Message;
        var paramObjects = new List<object> { activity, resource };
        // Passes empty strings as the last two arguments, whereas the SQL path passes single
        // quotes.
        var message = GeneralRegex.EntityColumnMessage(messageTemplate, paramObjects, "", "");

        switch (_host.TextExtender.ShowMessageBox(message, "Question", (System.Windows.Forms.MessageBoxButtons?)fieldInfo?.GetValue(null) ?? System.Windows.Forms.MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
        {
            case DialogResult.OK:
            case DialogResult.Yes:
                return true;

            case DialogResult.Cancel:
            case DialogResult.No:
                return false;
        }

        // Any other result, such as Abort or Retry, also counts as refusal.
        return false;
    }

    public bool ExecuteEventActionSql(ExecuteSqlArg executeSql, System.EventArgs e, Activity activity, Resource resource)
    {
        string sqlTemplate = executeSql.Sql;
        var paramObjects = new List<object> { activity, resource };
        var sql = GeneralRegex.EntityColumnMessage(sqlTemplate, paramObjects, "'", "'");
        bool result;

        // The SQL runs before any message is shown, and its outcome alone decides the return
        // value.
        result = _host.Model.ExecuteSql(sql);

        if (executeSql.DisplayMessage)
        {
            if (result)
            {
                // The message uses only an OK button, and its dialog result is ignored, so it
                // cannot change the outcome.
                var showMessageArg = new ShowMessageArg(executeSql.SuccessMessage, "OK");
                _host.ExecuteEventActionShowMessage(showMessageArg, e, activity, resource);
                return true;
            }
            else
            {
                var showMessageArg = new ShowMessageArg(executeSql.FailureMessage, "OK");
                _host.ExecuteEventActionShowMessage(showMessageArg, e, activity, resource);
                return false;
            }
        }

        return result;
    }
}
