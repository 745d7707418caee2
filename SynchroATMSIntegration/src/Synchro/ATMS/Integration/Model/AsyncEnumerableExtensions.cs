/*
 * Collects an async sequence into a list in enumeration order. The cancellation token is passed to
 * the enumerator through WithCancellation, and each await resumes without the captured
 * synchronization context.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Synchro.ATMS.Integration.Model
{
    public static class AsyncEnumerableExtensions
    {
        public static async Task<List<T>> ToListAsync<T>(this IAsyncEnumerable<T> items, CancellationToken cancellationToken = default)
        {
            var results = new List<T>();

            await foreach (var item in items.WithCancellation(cancellationToken).ConfigureAwait(false))
            {
                results.Add(item);
            }

            return results;
        }
    }
}
