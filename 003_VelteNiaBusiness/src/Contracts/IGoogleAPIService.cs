/*
 * Async place queries: predictions and details for a search term, one detail by place id, a text
 * search, and a photo lookup that returns a string for a reference and a maximum dimension.
 */
using VelteNia.BDO.GoogleAPI;
using System.Threading.Tasks;

namespace VelteNia.Business.Contracts
{
    public interface IGoogleAPIService
    {
        Task<System.Collections.Generic.IEnumerable<GooglePlacePrediction>> AutoCompletePredictions(string searchTerm);

        Task<System.Collections.Generic.IEnumerable<GooglePlaceDetail>> AutoCompletePlaceDetails(string searchTerm);

        Task<GooglePlaceDetail> GetPlaceDetail(string placeId);

        Task<GooglePlaceTextSearch> TextSearch(string searchTerm);

        Task<string> GetPlacePhoto(string photoReference, int maxDimension);
    }
}
