/*
 * Maps each trip-generation call to a path under the helper's base address and turns the helper's
 * empty answers into usable values. Sign-in, the short token and trips fall back to new models,
 * with a Trip filled with "Not Available". The list calls fall back to empty collections, and only
 * the land use detail passes null through. Every id put into a path or query is escaped, with null
 * sent as an empty string. Sign-in sends no token, and every other call passes on the caller's
 * token.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Synchro.TripGenerationData.Helpers;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Models.Requests;
using Synchro.TripGenerationData.Services.Interfaces;

namespace Synchro.TripGenerationData.Services
{
    public class TripGenService : ITripGenService
    {
        private readonly IHttpClientHelper _httpClientHelper;

        public TripGenService(IHttpClientHelper httpClientHelper)
        {
            _httpClientHelper = httpClientHelper;
        }

        public async Task<TokenModel> GetToken(TokenRequest request)
        {
            // A refused sign-in gives a model whose Login is null, never a null model.
            return await _httpClientHelper.PostAsync<TokenModel>("token", request, null).ConfigureAwait(false)
                   ?? new TokenModel();
        }

        public async Task<ShortTokenModel> GetShortToken(string token)
        {
            return await _httpClientHelper.GetAsync<ShortTokenModel>("shorttoken", token).ConfigureAwait(false)
                   ?? new ShortTokenModel();
        }

        public async Task<AsyncObservableCollection<Edition>> GetEditionData(string token)
        {
            return ToCollection(await _httpClientHelper.GetAsync<List<Edition>>("editions", token).ConfigureAwait(false));
        }

        public async Task<AsyncObservableCollection<Group>> GetGroupData(string token, string editionId)
        {
            return ToCollection(await _httpClientHelper
                .GetAsync<List<Group>>($"editions/{Escape(editionId)}/groups", token).ConfigureAwait(false));
        }

        public async Task<AsyncObservableCollection<LandUses>> GetLandUseData(string token, string editionId, string groupId)
        {
            return ToCollection(await _httpClientHelper
                .GetAsync<List<LandUses>>($"editions/{Escape(editionId)}/groups/{Escape(groupId)}/landuses", token)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// There is no fallback here: a 404 for an unknown code reaches the caller as null, as the
        /// interface documents.
        /// </summary>
        public Task<Landuse> GetLandUseDetailData(string token, string editionId, string landUseId)
        {
            return _httpClientHelper.GetAsync<Landuse>($"editions/{Escape(editionId)}/landuses/{Escape(landUseId)}", token);
        }

        public async Task<Trip> GetTripData(string token, TripRequest request)
        {
            // The fallback leaves both distributions null; only the rate, type and trip fields
            // read "Not Available".
            return await _httpClientHelper.PostAsync<Trip>("trips", request, token).ConfigureAwait(false)
                   ?? new Trip
                   {
                       AverageRate = Trip.NotAvailable, AverageTrips = Trip.NotAvailable,
                       AverageEntryTrips = Trip.NotAvailable, AverageExitTrips = Trip.NotAvailable,
                       FittedType = Trip.NotAvailable, FittedTrips = Trip.NotAvailable,
                       FittedEntryTrips = Trip.NotAvailable, FittedExitTrips = Trip.NotAvailable
                   };
        }

        public Uri GetPrintPreviewUri(string token, TripRequest request)
        {
            // The token travels in the query because the page is opened in a browser, which sends
            // no header; the request's own token wins over the argument when it is set.
            string query = string.Join("&",
                "edition_id=" + Escape(request.edition_id),
                "landuse_id=" + Escape(request.landuse_id),
                "subcategory_id=" + Escape(request.subcategory_id),
                "setting_id=" + Escape(request.setting_id),
                "iv_id=" + Escape(request.iv_id),
                "period_id=" + Escape(request.period_id),
                "type_id=" + Escape(request.type_id),
                "size=" + Escape(request.size),
                "token=" + Escape(string.IsNullOrEmpty(request.token) ? token : request.token));
            return new Uri(_httpClientHelper.BaseAddress, "printpreview?" + query);
        }

        private static AsyncObservableCollection<T> ToCollection<T>(List<T> items)
        {
            // A 401 or 404 yields an empty collection, so callers always get a collection rather
            // than null.
            return items == null ? new AsyncObservableCollection<T>() : new AsyncObservableCollection<T>(items);
        }

        /// <summary>
        /// For example, "a b/c" becomes "a%20b%2Fc", so a slash in an id cannot add a path segment.
        /// </summary>
        private static string Escape(string value) => Uri.EscapeDataString(value ?? string.Empty);
    }
}
