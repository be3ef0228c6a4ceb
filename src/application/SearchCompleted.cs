#nullable enable
using System.Windows;

using SyncPlanLite;
using SyncPlanLite.entity;
using SyncPlanLite.viewmodel;
using SyncPlanLite.command;
using SyncPlanLite.view;

namespace SyncPlanLite.application;

/// <summary>
/// 予定検索が完了した際に発生します。
/// </summary>
public sealed record SearchCompleted(bool Succeeded);
