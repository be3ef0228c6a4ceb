/*
 * Korean captions for the logged-in user and scenario selection.
 */
namespace SyncPlanLite
{
    public static class MessageConstants
    {
        public const string LoginUser = "로그인 사용자";
        public const string SelectScenario = "시나리오 선택";
    }
}
