/*
 * Decides from the configured snap mode and the held modifier keys whether a right-edge resize
 * should snap to time.
 */
using System.Windows.Forms;

namespace SmartGanttConfiguration.system
{
    public static class ActivityRightXResizeConfigurationExtensions
    {
        private const Keys KeyInput = Keys.Control;

        /// <summary>
        /// 오른쪽 크기 조절 중 시간 맞춤을 적용할지 정한다.
        /// </summary>
        public static bool IsTimeSnap(this ActivityRightXResizeConfiguration config, Keys modifierKeys)
        {
            // Masking keeps the test true when Shift or Alt is held along with Control;
            // unrecognised modes never snap.
            return config.TimeSnapMode switch
            {
                TimeSnapModeCriteria.KeyInput => (modifierKeys & KeyInput) == KeyInput,
                TimeSnapModeCriteria.Always => true,
                _ => false
            };
        }
    }
}
