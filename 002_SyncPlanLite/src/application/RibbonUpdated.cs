#nullable enable
using System.Windows;

using SyncPlanLite.usecase;
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using SyncPlanLite.command;
using SyncPlanLite.view;

using SmartWpfGantt.Core.Interaction;
using SmartWpfGantt.Contracts.Interaction;

namespace SyncPlanLite.application;

/// <summary>
/// リボンコントロールの有効無効を更新する際のリクエストを表します。
/// </summary>
public sealed record RibbonUpdated(Permission Permission, ControlUseType UseType);
