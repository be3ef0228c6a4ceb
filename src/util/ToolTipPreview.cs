/*
 * Produces the preview text for a tooltip template by passing it to GetToolTipText on one fixed
 * sample Activity, then normalising line breaks. The sample is built once, when the class is first
 * used, and every Render call shares it.
 */
using System;
using SyncPlanLite.entity;

namespace SyncPlanLite.util
{
    // ToolTip 양식 에디터의 예시 행 — 실제 툴팁의 결과값을 보여준다.
    // 치환은 Activity.GetToolTipText가 수행하므로 예시 행도 이를 그대로 재사용한다.
    public static class ToolTipPreview
    {
        public static string Render(string template)
        {
            // A null, empty or whitespace template yields an empty string without touching the
            // sample.
            if (string.IsNullOrWhiteSpace(template)) return string.Empty;
            // The result is collapsed to LF before being expanded to CRLF, so existing CRLF pairs
            // do not become CR CR LF.
            var text = _sample.GetToolTipText(template, null);
            // 줄바꿈을 CRLF로 통일한다.
            return text.Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        // 예시 결과를 만들기 위한 더미 작업 데이터.
        private static readonly Activity _sample = CreateSample();

        private static Activity CreateSample()
        {
            // The phase times run on from one another and match the durations: PrepareTime 30 and
            // TeardownTime 30 each equal a half-hour span, and ProcessTime 540 equals the nine
            // hours from StartTime to EndTime.
            var sample = new Activity
            {
                MoCode = "MO-001",
                MfgNo = "MFG-001",
                SoCode = "SO-001",
                CampaignId = "CAMP-01",
                ItemCode = "ITEM-01",
                ItemName = "샘플제품",
                OperationCode = "OP-10",
                OperationName = "조립",
                ResourceCode = "RES-01",
                DivisionCode = "DIV-01",
                Description = "샘플 작업유의사항",
                PrepareStartTime = new DateTime(2026, 8, 13, 8, 0, 0),
                PrepareEndTime = new DateTime(2026, 8, 13, 8, 30, 0),
                StartTime = new DateTime(2026, 8, 13, 8, 30, 0),
                EndTime = new DateTime(2026, 8, 13, 17, 30, 0),
                TeardownStartTime = new DateTime(2026, 8, 13, 17, 30, 0),
                TeardownEndTime = new DateTime(2026, 8, 13, 18, 0, 0),
                SetupTime = 10,
                PrepareTime = 30,
                ProcessTime = 540,
                TeardownTime = 30,
                OriginQuantity = 100
            };
            sample.AddMfgOrder(new DateTime(2026, 8, 20, 18, 0, 0), new DateTime(2026, 8, 10, 9, 0, 0),
                new DateTime(2026, 8, 13, 8, 0, 0), decimal.Zero, true, 0,
                1, "DEM-01", "CUST-01", 100);
            return sample;
        }
    }
}
