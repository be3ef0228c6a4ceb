#nullable enable
using System.Windows;

using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using SyncPlanLite.command;
using SyncPlanLite.view;


namespace SyncPlanLite.application;

/// <summary>
/// リボンコントロールの有効無効を更新する際のリクエストを表します。
/// </summary>
public sealed record RibbonUpdated(Permission Permission, ControlUseType UseType);
