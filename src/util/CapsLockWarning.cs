using System.Windows.Forms;

namespace SyncPlanLite.util
{
    /// <summary>
    /// 비밀번호 입력란 포커스 시 CapsLock 경고 판정.
    /// 핵심 판정은 인자 기반 순수 메서드로 분리해 winforms 없이 테스트한다.
    /// </summary>
    public static class CapsLockWarning
    {
        /// <summary>
        /// Pure check kept separate from keyboard state so it can be tested without a form.
        /// </summary>
        public static bool ShouldWarn(bool capsLockOn, bool passwordFocused)
        {
            return capsLockOn && passwordFocused;
        }

        public static bool IsCapsLockOn()
        {
            return Control.IsKeyLocked(Keys.CapsLock);
        }
    }
}
