using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyncPlanLite.ports;

namespace SyncPlanLite.presentation;

/// <summary>
/// 간트차트 모드 그룹(기본 모드·팬닝 모드·편집 모드) 상호 배제의 소유자 뷰모델.
/// 모드 가능 여부와 편집 모드 설정은 생성자에서 받은 콜백으로 묻고 쓴다.
/// </summary>
public sealed partial class GanttModeViewModel : ObservableObject
{
    private readonly Func<IGanttViewport> _viewport;
    private readonly Func<bool> _canUsePanning;
    private readonly Func<bool> _canUseEdit;
    private readonly Func<bool> _isMonitoring;
    private readonly Func<bool> _isEditable;
    private readonly Action<bool> _setEditMode;

    public GanttModeViewModel(
        Func<IGanttViewport> viewport,
        Func<bool> canUsePanning,
        Func<bool> canUseEdit,
        Func<bool> isMonitoring,
        Func<bool> isEditable,
        Action<bool> setEditMode)
    {
        _viewport = viewport;
        _canUsePanning = canUsePanning;
        _canUseEdit = canUseEdit;
        _isMonitoring = isMonitoring;
        _isEditable = isEditable;
        _setEditMode = setEditMode;
    }

    [ObservableProperty]
    private bool _pointerChecked;

    [ObservableProperty]
    private bool _panningChecked;

    [ObservableProperty]
    private bool _editChecked;

    /// <summary>기본 모드 클릭.</summary>
    [RelayCommand]
    private void PointerClicked()
    {
        // Clicking an already checked pointer button applies the full pointer mode; otherwise it
        // only checks the button.
        if (PointerChecked)
        {
            SetPointerMode();
            return;
        }
        else
        {
            PointerChecked = true;
            return;
        }
    }

    /// <summary>팬닝 모드 클릭. 쓸 수 없으면 기본 모드로 돌아간다.</summary>
    [RelayCommand]
    private void PanningClicked()
    {
        // If panning is unavailable, the check is cleared so the else branch falls back to the
        // pointer mode.
        if (!_canUsePanning())
        {
            PanningChecked = false;
        }

        if (PanningChecked)
        {
            SetPanningMode();
            return;
        }
        else
        {
            PointerChecked = true;
            return;
        }
    }

    /// <summary>편집 모드 클릭.</summary>
    [RelayCommand]
    private void EditClicked()
    {
        // Edit is forced off when unavailable or while monitoring, and the result is then passed
        // to the edit-mode setter.
        if (!_canUseEdit() || _isMonitoring())
        {
            EditChecked = false;
        }

        _setEditMode(EditChecked);

        // If the plan is not editable and no mode remains checked, pointer is checked so some mode
        // stays selected.
        if (!_isEditable() && !PointerChecked && !PanningChecked)
        {
            PointerChecked = true;
        }
    }

    /// <summary>기본 모드 지정 — 편집 모드도 끈다.</summary>
    public void SetPointerMode()
    {
        PointerChecked = true;
        PanningChecked = false;
        EditChecked = false;

        _viewport().SetPointerMode();
        // Edit mode is turned off through the callback as well as the check, keeping the two
        // consistent.
        _setEditMode(false);
    }

    /// <summary>팬닝 모드 지정 — 팬닝을 쓸 수 없으면 아무것도 하지 않는다.</summary>
    public void SetPanningMode()
    {
        // If panning is unavailable, the checks and viewport are left untouched.
        if (!_canUsePanning.Invoke())
        {
            return;
        }

        PointerChecked = false;
        PanningChecked = true;
        EditChecked = false;
        _viewport().SetPanningMode();
    }

    /// <summary>링크 모드 진입.</summary>
    public void SetLinkMode()
    {
        // Edit check is left as it was; only pointer and panning are cleared.
        PointerChecked = false;
        PanningChecked = false;
        _viewport().SetLinkMode();
    }

    /// <summary>편집 모드 표출.</summary>
    public void ShowEditing()
    {
        // Only the checks change; the viewport and edit-mode callback are not called.
        PointerChecked = false;
        PanningChecked = false;
        EditChecked = true;
    }
}
