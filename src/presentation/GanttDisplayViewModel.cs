/*
 * Mirrors Gantt display settings as bindable properties whose generated change hooks apply each
 * new value. Three hooks also write it into the session's user configuration. The new value is
 * then pushed to the viewport, the plan model or the coloring service. Services are obtained by
 * invoking factory delegates at each use rather than being held directly. Colour criterion changes
 * go through ChangeColorCriterion, since that property has no change hook.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using SyncPlanLite.entity;
using SyncPlanLite.ports;

namespace SyncPlanLite.presentation;

/// <summary>
/// 간트차트 디스플레이 그룹(비근무시간 숨김·숨김 경계선 표시·연관관계 무시·강조·색상 기준)의 뷰모델.
/// 바뀐 값은 사용자 설정에 쓰고 간트 뷰포트·색칠에 적용한다.
/// </summary>
public sealed partial class GanttDisplayViewModel : ObservableObject
{
    private readonly Func<IPlanSession> _session;
    private readonly Func<IGanttViewport> _viewport;
    private readonly Func<IGanttColoring> _coloring;
    private readonly Func<IGanttTaskSelection> _selection;

    public GanttDisplayViewModel(Func<IPlanSession> session, Func<IGanttViewport> viewport, Func<IGanttColoring> coloring, Func<IGanttTaskSelection> selection)
    {
        _session = session;
        _viewport = viewport;
        _coloring = coloring;
        _selection = selection;
    }

    [ObservableProperty]
    private bool _hideNonWorking;

    [ObservableProperty]
    private bool _showHiddenSeams;

    [ObservableProperty]
    private bool _ignoreTaskRelation;

    [ObservableProperty]
    private bool _highlight;

    /// <summary>색상 기준 코드.</summary>
    [ObservableProperty]
    private string _colorCriterion;

    partial void OnHideNonWorkingChanged(bool value)
    {
        IPlanSession session = _session();
        session.UserConfig.Gantt.HideNonWorking = value;

        _viewport().SetHideNonWorking(value);
    }

    partial void OnShowHiddenSeamsChanged(bool value)
    {
        IPlanSession session = _session();
        session.UserConfig.Gantt.ShowHiddenSeams = value;

        _viewport().SetShowHiddenSeams(value);
    }

    partial void OnIgnoreTaskRelationChanged(bool value)
    {
        IPlanSession session = _session();
        session.UserConfig.IgnoreTaskRelation = value.ToString();
        // The user setting is a string, so the bool is stored as "True" or "False" via ToString.
        // The model flag is on when that value is "True" or the system configuration forces it:
        // user false with system true still ignores relations.
        session.Model.SetIgnoreTaskRelation(session.UserConfig.IgnoreTaskRelation == "True" || session.SystemConfig.IgnoreTaskRelation);
    }

    partial void OnHighlightChanged(bool value)
    {
        if (value)
        {
            Activity selected = _selection().SelectedActivity;
            // With nothing selected, turning highlight on repaints nothing, yet the Highlight
            // property stays true.
            if (selected is null)
            {
                return;
            }

            _coloring().Highlight(selected, "");
        }
        else
        {
            // 강조를 끄면 현재 색상 기준으로 다시 칠한다.
            _coloring().ApplyColorCriterion(ColorCriterion);
        }
    }

    /// <summary>색상 기준을 적용한다.</summary>
    public void ChangeColorCriterion(string code)
    {
        // This method never assigns ColorCriterion, so the re-highlight below runs only when the
        // code already equals the stored criterion.
        _coloring().ApplyColorCriterion(code);

        // 강조가 켜져 있고 현재 기준과 같으면 선택된 활동을 새 기준으로 다시 강조한다.
        if (Highlight && ColorCriterion == code && _selection().SelectedActivity is Activity selected)
        {
            _coloring().Highlight(selected, code);
        }
    }
}
