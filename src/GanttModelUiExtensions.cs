using SyncPlanLite.adapters;
using SyncPlanLite.util;
using SyncPlanLite.viewmodel;

namespace SyncPlanLite
{
    public static class GanttModelUiExtensions
    {
        /// <summary>
        /// 텍스트 확장기를 텍스트 서비스와 대화상자 서비스로 감싸 모델에 넘긴다.
        /// </summary>
        public static void SetTextExtender(this GanttModel model, ControlTextExtender textExtender)
        {
            // Both services get a factory that returns the same textExtender instance, so text and
            // dialogs share one extender.
            model.SetTextExtender(new TextExtenderTextService(() => textExtender));
            model.SetDialogService(new TextExtenderDialogService(() => textExtender));
        }
    }
}
