/*
 * Search ribbon commands that do no work themselves and only send a SearchPlan to the command
 * dispatcher. The dispatcher is fetched from a factory each time a command runs.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyncPlanLite.application;

namespace SyncPlanLite.presentation;

/// <summary>
/// リボンの検索グループを画面非依存にするビューモデル。検索・シナリオ選択は
/// SearchPlan をコマンドディスパッチャへ送るだけの薄い層。
/// </summary>
public sealed partial class SearchRibbonViewModel : ObservableObject
{
    private readonly System.Func<ICommandDispatcher> _dispatcher;

    public SearchRibbonViewModel(System.Func<ICommandDispatcher> dispatcher)
    {
        _dispatcher = dispatcher;
    }

    [RelayCommand]
    private async Task SearchAsync()
    {
        // The only difference between search and scenario selection is the flag passed to
        // SearchPlan: false here and true in SelectScenarioAsync.
        await _dispatcher().SendAsync(new SearchPlan(false));
    }

    [RelayCommand]
    private async Task SelectScenarioAsync()
    {
        await _dispatcher().SendAsync(new SearchPlan(true));
    }
}
