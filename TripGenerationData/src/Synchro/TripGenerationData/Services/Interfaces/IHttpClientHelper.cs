using System;
using System.Threading.Tasks;

namespace Synchro.TripGenerationData.Services.Interfaces
{
    /// <summary>
    /// Sends the JSON requests of the trip-generation service and reads its JSON answers.
    /// </summary>
    public interface IHttpClientHelper
    {
        /// <summary>The service's address (ends with a slash); request paths are relative to it.</summary>
        Uri BaseAddress { get; }

        /// <summary>GET path; the answer read as T, or default(T) when the service answers 401 or 404.</summary>
        Task<T> GetAsync<T>(string path, string token);

        /// <summary>POST content as JSON to path; the answer read as T, or default(T) when the service answers 401 or 404.</summary>
        Task<T> PostAsync<T>(string path, object content, string token);
    }
}
