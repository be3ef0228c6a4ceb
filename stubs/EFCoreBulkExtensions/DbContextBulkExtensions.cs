// Stand-in for EFCore.BulkExtensions (not served for EF Core 5 here). Covers BulkInsertAsync on
// a DbContext: the rows are added to the context and saved in one SaveChangesAsync, inside the
// caller's transaction when there is one. No provider-specific bulk copy.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace EFCore.BulkExtensions
{
    public static class DbContextBulkExtensions
    {
        public static async Task BulkInsertAsync<T>(this DbContext context, IList<T> entities,
            CancellationToken cancellationToken = default) where T : class
        {
            if (entities == null || entities.Count == 0)
            {
                return;
            }
            var set = context.Set<T>();
            var tracking = context.ChangeTracker.AutoDetectChangesEnabled;
            context.ChangeTracker.AutoDetectChangesEnabled = false;
            try
            {
                await set.AddRangeAsync(entities, cancellationToken).ConfigureAwait(false);
                await context.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                // The inserted rows are not kept in the context, as with a real bulk copy.
                foreach (var entity in entities)
                {
                    context.Entry(entity).State = EntityState.Detached;
                }
                context.ChangeTracker.AutoDetectChangesEnabled = tracking;
            }
        }
    }
}
