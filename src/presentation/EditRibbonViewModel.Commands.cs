using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SyncPlanLite.application;

namespace SyncPlanLite.presentation;

/// <summary>
/// 앱 리본의 편집 그룹(저장·Undo·Redo) 뷰모델.
/// 저장 가용성은 삼상(null = 아직 정해지지 않음)으로 두고, Undo·Redo 가용성은
/// <see cref="UndoStackChanged"/> 수신으로 맞춘다.
/// </summary>
public sealed partial class EditRibbonViewModel : IRecipient<UndoStackChanged>, IRecipient<ActivityPropertyInputPending>
{
    private readonly Func<ICommandDispatcher> _dispatcher;
    private readonly Func<UndoHistory> _undo;
    /// <summary>
    /// Null means not yet decided; Seed fills only these, so values set before seeding are kept.
    /// </summary>
    private bool? _saveAvailable;
    private bool? _canUndo;
    private bool? _canRedo;

    public EditRibbonViewModel(Func<ICommandDispatcher> dispatcher, Func<UndoHistory> undo)
    {
        _dispatcher = dispatcher;
        _undo = undo;
    }

    /// <summary>저장 가용성 — null은 아직 정해지지 않음(초기).</summary>
    public bool? SaveAvailable
    {
        get => _saveAvailable;
    }

    /// <summary>저장 명령의 CanExecute — 미정이면 true.</summary>
    public bool CanSave => _saveAvailable ?? true;

    /// <summary>Undo 명령의 CanExecute — 미정이면 false.</summary>
    public bool CanUndo => _canUndo ?? false;

    /// <summary>Redo 명령의 CanExecute — 미정이면 false.</summary>
    public bool CanRedo => _canRedo ?? false;

    /// <summary>저장 가용성을 쓰고 저장 명령의 CanExecute를 재평가한다.</summary>
    public void SetSaveAvailable(bool available)
    {
        _saveAvailable = available;
        OnPropertyChanged(nameof(SaveAvailable));
        // Notify the command so buttons re-query CanSave after the field changes.
        SaveCommand.NotifyCanExecuteChanged();
    }

    public void Receive(ActivityPropertyInputPending message)
    {
        // Pending property input always makes saving available again.
        SetSaveAvailable(true);
    }

    /// <summary>초기 가용성 시드 — 아직 정해지지 않은 값만 채운다.</summary>
    public void Seed(bool saveEnabled, bool undoEnabled, bool redoEnabled)
    {
        // ??= keeps any value already set by SetSaveAvailable or UndoStackChanged, so a late seed
        // never overwrites live state.
        _saveAvailable ??= saveEnabled;
        _canUndo ??= undoEnabled;
        _canRedo ??= redoEnabled;

        SaveCommand.NotifyCanExecuteChanged();
        UndoCommand.NotifyCanExecuteChanged();
        RedoCommand.NotifyCanExecuteChanged();
    }

    /// <summary>이력 변경 수신 → Undo·Redo 명령의 CanExecute 재평가.</summary>
    public void Receive(UndoStackChanged message)
    {
        // History changes overwrite Undo and Redo state even after seeding.
        _canUndo = message.CanUndo;
        _canRedo = message.CanRedo;

        UndoCommand.NotifyCanExecuteChanged();
        RedoCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand(CanExecute = nameof(CanSave))]
    private async Task SaveAsync()
    {
        // The dispatcher is resolved at call time, not captured in the constructor.
        await _dispatcher().SendAsync(new SavePlan());
    }

    [RelayCommand(CanExecute = nameof(CanUndo))]
    private void Undo()
    {
        _undo().Undo();
    }

    [RelayCommand(CanExecute = nameof(CanRedo))]
    private void Redo()
    {
        _undo().Redo();
    }
}
