/*
 * Observable state for the main shell: the editing, saving and recovery flags, plus the permission
 * and use type that RibbonPermission checks to enable ribbon buttons. The properties are generated
 * by CommunityToolkit, so bound views are notified when a value changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SyncPlanLite.entity;

namespace SyncPlanLite.presentation;

/// <summary>
/// メイン画面の薄いシェルを表すビューモデル。編集・保存・リカバリの状態と、
/// リボンの活性判定に使う権限・使用区分を持つ。
/// </summary>
public sealed partial class ShellViewModel : ObservableObject
{
    /// <summary>編集可能かどうか。</summary>
    [ObservableProperty]
    private bool _isEditable;

    /// <summary>監視モード。</summary>
    [ObservableProperty]
    private bool _monitoringMode;

    /// <summary>修正中かどうか。</summary>
    [ObservableProperty]
    private bool _isModified;

    /// <summary>保存実行中かどうか。</summary>
    [ObservableProperty]
    private bool _isSaving;

    /// <summary>リカバリ実行中かどうか。</summary>
    [ObservableProperty]
    private bool _isRecovering;

    /// <summary>権限。リボンの活性判定に使う。</summary>
    [ObservableProperty]
    private Permission _permission;

    /// <summary>
    /// Use type compared with each button's minimum use type when ribbon buttons are enabled.
    /// </summary>
    [ObservableProperty]
    private ControlUseType _useType;

    /// <summary>
    /// 権限・使用区分を反映する。
    /// </summary>
    public void ApplyRibbonPermission(Permission permission, ControlUseType useType)
    {
        // Both values are set through the generated properties, so each one raises a change
        // notification only when its value actually changes.
        Permission = permission;
        UseType = useType;
    }
}
