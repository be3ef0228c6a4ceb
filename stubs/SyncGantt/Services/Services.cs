// Stand-in for the SyncGantt chart library (no registry serves it): SyncGantt.Services, the chart's
// services: the task selection (ordered, with a current task, raising SelectionChanged), the
// parking of unassigned tasks and the service that fills it, the keyboard commands (Delete, F2)
// and the dependency chain builder contract of the order strip. Written from the program's callers.
using SyncGantt.Models;
using SyncGantt.Models.Events;

namespace SyncGantt.Services;

/// <summary>The selected tasks in selection order; <see cref="CurrentTask"/> is the one clicked or
/// set last.</summary>
public sealed class TaskSelectionService
{
    private readonly List<GanttTask> _selected = new List<GanttTask>();

    public event EventHandler<TaskSelectionChangedEventArgs> SelectionChanged;

    public IReadOnlyList<GanttTask> SelectedTasks => _selected;

    public GanttTask CurrentTask { get; private set; }

    public bool IsSelected(int taskId) => _selected.Any(t => t.Id == taskId);

    /// <summary>Adds the task, or removes it when it is selected already.</summary>
    public void ToggleSelect(GanttTask task)
    {
        if (task == null)
        {
            return;
        }
        var index = _selected.FindIndex(t => t.Id == task.Id);
        if (index >= 0)
        {
            _selected.RemoveAt(index);
            if (CurrentTask?.Id == task.Id)
            {
                CurrentTask = _selected.LastOrDefault();
            }
        }
        else
        {
            _selected.Add(task);
            CurrentTask = task;
        }
        Raise();
    }

    public void SetSelection(IEnumerable<GanttTask> tasks)
    {
        _selected.Clear();
        foreach (var task in tasks ?? Enumerable.Empty<GanttTask>())
        {
            if (task != null && !_selected.Any(t => t.Id == task.Id))
            {
                _selected.Add(task);
            }
        }
        CurrentTask = _selected.LastOrDefault();
        Raise();
    }

    public void ClearSelection()
    {
        if (_selected.Count == 0 && CurrentTask == null)
        {
            return;
        }
        _selected.Clear();
        CurrentTask = null;
        Raise();
    }

    /// <summary>Drops tasks that left the chart and swaps in the chart's current objects for the
    /// rest; raises SelectionChanged only when a task was dropped.</summary>
    internal void Retain(Func<int, GanttTask> lookup)
    {
        var before = _selected.Count;
        var kept = _selected.Select(t => lookup(t.Id)).Where(t => t != null).ToList();
        _selected.Clear();
        _selected.AddRange(kept);
        CurrentTask = CurrentTask == null ? null : lookup(CurrentTask.Id) ?? _selected.LastOrDefault();
        if (_selected.Count != before)
        {
            Raise();
        }
    }

    private void Raise() => SelectionChanged?.Invoke(this, new TaskSelectionChangedEventArgs(CurrentTask, _selected.ToList()));
}

/// <summary>The tasks held in the unassigned strip.</summary>
public sealed class UnassignedParking
{
    private readonly List<ParkedTask> _tasks = new List<ParkedTask>();

    public IReadOnlyList<ParkedTask> Tasks => _tasks;

    public int Count => _tasks.Count;

    internal event EventHandler Changed;

    internal GanttTask Find(int taskId) => _tasks.FirstOrDefault(p => p.Task.Id == taskId)?.Task;

    internal void Replace(IEnumerable<ParkedTask> tasks)
    {
        _tasks.Clear();
        _tasks.AddRange(tasks.Where(p => p?.Task != null));
        Changed?.Invoke(this, EventArgs.Empty);
    }

    internal void Add(GanttTask task)
    {
        Remove(task.Id);
        _tasks.Add(new ParkedTask { Task = task });
        Changed?.Invoke(this, EventArgs.Empty);
    }

    internal bool Remove(int taskId)
    {
        var removed = _tasks.RemoveAll(p => p.Task.Id == taskId) > 0;
        if (removed)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
        return removed;
    }
}

/// <summary>Fills the unassigned strip.</summary>
public sealed class UnassignedTaskService
{
    private readonly UnassignedParking _parking;

    internal UnassignedTaskService(UnassignedParking parking) => _parking = parking;

    /// <summary>Replaces the parked tasks with these.</summary>
    public void Hydrate(IEnumerable<ParkedTask> parkedTasks) => _parking.Replace(parkedTasks ?? Enumerable.Empty<ParkedTask>());
}

/// <summary>Turns command keys pressed on the chart into commands: Delete and F2.</summary>
public sealed class GanttKeyboardHandler
{
    public event EventHandler<KeyboardCommandEventArgs> CommandRequested;

    internal bool Handle(Keys keyData)
    {
        KeyboardCommandType command;
        switch (keyData)
        {
            case Keys.Delete:
                command = KeyboardCommandType.Delete;
                break;
            case Keys.F2:
                command = KeyboardCommandType.Edit;
                break;
            default:
                return false;
        }
        var handler = CommandRequested;
        handler?.Invoke(this, new KeyboardCommandEventArgs(command));
        return handler != null;
    }
}

/// <summary>Finds the tasks shown in the order strip for a selected task. Without one the strip
/// follows the task's dependency links both ways.</summary>
public interface IDependencyChainBuilder
{
    IReadOnlyList<GanttTask> BuildChain(GanttTask task, IReadOnlyCollection<GanttTask> tasks);
}
