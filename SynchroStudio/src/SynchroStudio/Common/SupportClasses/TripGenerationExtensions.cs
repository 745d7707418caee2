using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace SynchroStudio.Common.SupportClasses
{
    // Adding and removing several items of the observable lists that the overlay and the land-use dialog fill
    // (the trip-generation view models call it).
    public static class ObservableCollectionExtensions
    {
        public static void AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }

        public static void RemoveAll<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items.ToList())
            {
                collection.Remove(item);
            }
        }
    }

    // The page of the trip-generation service's land-use chart (its print preview address), read as text for
    // TIAITEDatabase.ReadHtmlSourceFromLandUseChart.
    public class BrowserRequest
    {
        private static readonly HttpClient Client = new HttpClient();

        public async Task<string> BrowserRequestAsync(string url)
        {
            using (HttpResponseMessage response = await Client.GetAsync(url).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}
