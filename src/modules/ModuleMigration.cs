namespace SyncPlanLite.modules;

/// <summary>
/// 모듈로 옮긴 기능의 안내 문구.
/// </summary>
internal static class ModuleMigration
{
    /// <summary>
    /// Shown where a feature now lives in a module.
    /// </summary>
    public const string Message =
        "SP-4332 5단계: 이 기능은 모듈로 옮겼습니다. 바꾸는 방법은 docs/refactoring/module-customer-migration.md를 보세요.";
}
