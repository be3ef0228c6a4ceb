/*
 * Defines hooks that run around a command at a given stage. AfterCommandBehavior's Before always
 * returns true, so subclasses only implement After.
 */
namespace SyncPlanLite.application;

public interface ICommandBehavior
{
    CommandStage Stage { get; }
    bool Before(IRequest request);
    void After(IRequest request, CommandResult result);
    public void Started(IRequest request) { }
}

public abstract class AfterCommandBehavior : ICommandBehavior
{
    public abstract CommandStage Stage { get; }
    public bool Before(IRequest request) { return true; }
    public abstract void After(IRequest request, CommandResult result);
    public virtual void Started(IRequest request) { }
}
