using System;
using System.Threading.Tasks;
using Synchro.TripGenerationData.Helpers;
using Synchro.TripGenerationData.Models;
using Synchro.TripGenerationData.Models.Requests;

namespace Synchro.TripGenerationData.Services.Interfaces
{
    /// <summary>
    /// The trip-generation web service: sign-in, the lists that lead to a land use's studies, and its trips.
    /// </summary>
    public interface ITripGenService
    {
        Task<TokenModel> GetToken(TokenRequest request);

        Task<ShortTokenModel> GetShortToken(string token);

        Task<AsyncObservableCollection<Edition>> GetEditionData(string token);

        Task<AsyncObservableCollection<Group>> GetGroupData(string token, string editionId);

        Task<AsyncObservableCollection<LandUses>> GetLandUseData(string token, string editionId, string groupId);

        /// <summary>The land use with its studies, or null when the edition has no land use of that code.</summary>
        Task<Landuse> GetLandUseDetailData(string token, string editionId, string landUseId);

        Task<Trip> GetTripData(string token, TripRequest request);

        /// <summary>The address of the page that shows the rates and the fitted curve of a request (opened in a browser).</summary>
        Uri GetPrintPreviewUri(string token, TripRequest request);
    }
}
