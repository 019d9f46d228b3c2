/*
 * Async Google place lookups: autocomplete predictions, autocomplete details, single place details
 * and text search take one string each. GetPlacePhoto takes a photo reference and a maximum
 * dimension and returns a string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.GoogleAPI;

namespace VelteNia.BDO.Contracts
{
    public interface IGoogleAPIRepository
    {
        Task<IEnumerable<GooglePlacePrediction>> AutoCompletePredictions(string query);
        Task<IEnumerable<GooglePlaceDetail>> AutoCompletePlaceDetails(string searchTerm);
        Task<GooglePlaceDetail> GetPlaceDetails(string query);
        Task<GooglePlaceTextSearch> TextSearch(string searchTerm);

        Task<string> GetPlacePhoto(string photoReference, int maxDimension);
    }
}
