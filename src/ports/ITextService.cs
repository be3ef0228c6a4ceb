/*
 * Looks up text by key, with a variant that formats arguments into it.
 */
namespace SyncPlanLite.ports
{
    public interface ITextService
    {
        string Get(string key);
        string Format(string key, params object[] args);
    }
}
