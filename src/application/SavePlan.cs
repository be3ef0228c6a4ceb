/*
 * Declares saving the plan as a request carrying no data.
 */
namespace SyncPlanLite.application;

public sealed record SavePlan : IRequest;
