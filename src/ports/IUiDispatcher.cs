/*
 * Reports whether code runs on the UI thread and hands actions to it.
 */
using System;

namespace SyncPlanLite.ports
{
    /// <summary>UI スレッドへ処理を渡す port。</summary>
    public interface IUiDispatcher
    {
        bool IsUiThread { get; }
        void Invoke(Action action);
        void Post(Action action);
    }
}
