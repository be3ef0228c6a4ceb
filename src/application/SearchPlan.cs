#nullable enable
using System.Windows;

using SyncPlanLite;
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using SyncPlanLite.command;
using SyncPlanLite.view;
using SyncPlanLite.ports;

namespace SyncPlanLite.application;

/// <summary>
/// 予定検索のリクエストを表します。
/// </summary>
public sealed record SearchPlan(bool IsSelectPlan) : IRequest;
