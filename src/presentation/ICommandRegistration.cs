/*
 * Lets a module add its commands to a given CommandRegistry.
 */
namespace SyncPlanLite.presentation
{
    /// <summary>
    /// コマンド登録モジュール。
    /// </summary>
    public interface ICommandRegistration
    {
        void Register(CommandRegistry registry);
    }
}
