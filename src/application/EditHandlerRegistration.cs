/*
 * Registers one factory per edit request type under ICommandHandler<TRequest>, and each factory
 * builds its handler from ports resolved out of the service provider. TryAddSingleton keeps any
 * handler already registered for the same request type and skips this one. As a result, calling
 * AddEditHandlers twice adds nothing new. Factories run lazily: the editors and the session are
 * resolved only when a handler is first requested, and that instance is reused for the provider's
 * lifetime.
 */
namespace SyncPlanLite.application;

using System;
using ports;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

/// <summary>DI registration of the user-edit handlers (see EditCommands.cs) as singletons, resolved via the shared
/// <c>IActivityEditor</c> / <c>IResourceEditor</c> / <c>IPlanSession</c> ports.</summary>
public static class EditHandlerRegistration
{
    /// <summary>
    /// Returns the same collection so calls can be chained. IActivityEditor, IResourceEditor and
    /// IPlanSession must be registered, though not necessarily before this call, since they are
    /// looked up only when a handler is built.
    /// </summary>
    public static IServiceCollection AddEditHandlers(this IServiceCollection services)
    {
        // Only the move and resize handlers also take the session, which they need to build the
        // operation reason.
        Add<MoveActivity>(services, sp => new MoveActivityHandler(Activity(sp), Session(sp)));
        Add<ResizeActivityRightX>(services, sp => new ResizeActivityRightXHandler(Activity(sp), Session(sp)));
        Add<MoveReadOnlyActivity>(services, sp => new MoveReadOnlyActivityHandler(Activity(sp)));
        Add<ResizeReadOnlyActivityRightX>(services, sp => new ResizeReadOnlyActivityRightXHandler(Activity(sp)));
        Add<DivideActivities>(services, sp => new DivideActivitiesHandler(Activity(sp)));
        Add<DivideReadOnlyActivities>(services, sp => new DivideReadOnlyActivitiesHandler(Activity(sp)));
        Add<CropActivityAt>(services, sp => new CropActivityAtHandler(Activity(sp)));
        Add<CropReadOnlyActivityAt>(services, sp => new CropReadOnlyActivityAtHandler(Activity(sp)));
        Add<DeleteActivities>(services, sp => new DeleteActivitiesHandler(Activity(sp)));
        Add<EditActivity>(services, sp => new EditActivityHandler(Activity(sp)));
        Add<FixActivities>(services, sp => new FixActivitiesHandler(Activity(sp)));
        Add<ShiftStartToFixed>(services, sp => new ShiftStartToFixedHandler(Activity(sp)));
        Add<ShiftStart>(services, sp => new ShiftStartHandler(Activity(sp)));
        Add<ShiftAllStarts>(services, sp => new ShiftAllStartsHandler(Activity(sp)));
        Add<MergeActivities>(services, sp => new MergeActivitiesHandler(Activity(sp)));
        Add<EditActivityProperty>(services, sp => new EditActivityPropertyHandler(Activity(sp)));
        Add<SortViolatingActivities>(services, sp => new SortViolatingActivitiesHandler(Activity(sp)));
        Add<SwitchActivities>(services, sp => new SwitchActivitiesHandler(Activity(sp)));
        Add<UnassignActivities>(services, sp => new UnassignActivitiesHandler(Activity(sp)));
        Add<MoveQuantity>(services, sp => new MoveQuantityHandler(Activity(sp)));
        Add<ChangeApprovalStatus>(services, sp => new ChangeApprovalStatusHandler(Activity(sp)));
        Add<ChangeItemCode>(services, sp => new ChangeItemCodeHandler(Activity(sp)));
        Add<ChangeBomCoItem>(services, sp => new ChangeBomCoItemHandler(Activity(sp)));
        // From here down, every handler is built on the resource editor.
        Add<AddResourceBreakAt>(services, sp => new AddResourceBreakAtHandler(Resource(sp)));
        Add<EditResourceQuantity>(services, sp => new EditResourceQuantityHandler(Resource(sp)));
        Add<EditResourceNoAutoPlan>(services, sp => new EditResourceNoAutoPlanHandler(Resource(sp)));
        Add<ChangeDailyWorktime>(services, sp => new ChangeDailyWorktimeHandler(Resource(sp)));
        Add<RemoveDailyWorktime>(services, sp => new RemoveDailyWorktimeHandler(Resource(sp)));
        return services;
    }

    /// <summary>
    /// GetRequiredService throws InvalidOperationException when the port is not registered. A gap
    /// in registration therefore surfaces when a handler needing that port is first resolved.
    /// </summary>
    private static IActivityEditor Activity(IServiceProvider services) => services.GetRequiredService<IActivityEditor>();
    private static IResourceEditor Resource(IServiceProvider services) => services.GetRequiredService<IResourceEditor>();
    private static IPlanSession Session(IServiceProvider services) => services.GetRequiredService<IPlanSession>();

    /// <summary>
    /// The service type is ICommandHandler&lt;TRequest&gt;, inferred from the factory's return
    /// type, so a second factory for the same TRequest is ignored. The IRequest constraint limits
    /// TRequest to request types.
    /// </summary>
    private static void Add<TRequest>(IServiceCollection services, Func<IServiceProvider, ICommandHandler<TRequest>> create) where TRequest : IRequest
        => services.TryAddSingleton(create);
}
