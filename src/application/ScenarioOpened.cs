#nullable enable

using SyncPlanLite;
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using SyncPlanLite.command;
using SyncPlanLite.view;

namespace SyncPlanLite.application;

/// <summary>
/// 表示しているシナリオに変更があった場合に発生します。
/// </summary>
public sealed record ScenarioOpened(Scenario? Scenario);
