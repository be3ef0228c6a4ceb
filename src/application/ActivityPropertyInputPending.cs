#nullable enable
using System.Windows;

using SyncPlanLite;
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using SyncPlanLite.command;

namespace SyncPlanLite.application;

/// <summary>
/// ActivityPropertyインスペクター表示中のリクエストを表します。
/// </summary>
public sealed record ActivityPropertyInputPending;
