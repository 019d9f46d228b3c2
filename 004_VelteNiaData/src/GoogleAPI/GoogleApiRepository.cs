using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using AutoMapper;
using Newtonsoft.Json;
using VelteNia.BDO.GoogleAPI.ResultSets;
using VelteNia.BDO.GoogleAPI;
using VelteNia.Framework.Configuration;
using VelteNia.Framework.Logging.Contracts;
using System.Linq;

namespace VelteNia.Data.GoogleAPI
{
    public class GoogleApiRepository : IGoogleAPIRepository
    {
        #region Private Fields

        private const string url = "maps.googleapis.com";
        private readonly HttpClient client;
        private readonly string apiKey;
        private readonly IMapper mapper;
        private readonly ILogger logger;

        #endregion

        public GoogleApiRepository(HttpClient client, IMapper mapper, ILogger logger)
        {
            this.client = client;
            this.mapper = mapper;
            // The key is read once here, so later changes to the configuration do not reach an
            // existing instance.
            this.apiKey = AppConfig.GoogleApiKey;
            this.logger = logger;
        }

        #region Public Methods

        /// <summary>
        /// Returns an empty list, never null, when the lookup fails. The exception is logged
        /// together with the search term.
        /// </summary>
        public async Task<IEnumerable<GooglePlaceDetail>> AutoCompletePlaceDetails(string searchTerm)
        {
            try
            {
                // AutoCompletePredictions catches its own failures and returns an empty list. In
                // that case no detail requests are made and the result is empty rather than an
                // exception.
                var predictions = await AutoCompletePredictions(searchTerm);
                var placeDetailsList = new List<GooglePlaceDetail>();

                // Details are fetched one at a time, one request per prediction. With five
                // predictions that is six round trips in sequence. GetPlaceDetails returns null
                // when it fails, so the list may contain null entries.
                foreach (var prediction in predictions)
                {
                    var placeDetail = await GetPlaceDetails(prediction.PlaceId);
                    placeDetailsList.Add(placeDetail);
                }

                return placeDetailsList;
            }
            catch (Exception ex)
            {
                logger.LogException(ex, searchTerm);
                return new List<GooglePlaceDetail>();
            }
        }

        public async Task<IEnumerable<GooglePlacePrediction>> AutoCompletePredictions(string searchTerm)
        {
            try
            {
                // The search term is appended as it is, with no escaping. Characters such as '&'
                // or '#' in user input would change the query string.
                var address = UriUtility.API_GOOGLE_PLACES_AUTOCOMPLETE
                    + apiKey
                    + UriUtility.PARAM_SEARCH
                    + searchTerm
                    + UriUtility.PARAM_TYPES;
                var url = GetRequestUrl(UriUtility.API_GOOGLE_PLACES_AUTOCOMPLETE_RESOURCE, address);

                using (var response = await client.GetAsync(url))
                {
                    // throw exception if unsuccessful
                    response.EnsureSuccessStatusCode();

                    // read content and deserialize
                    var json = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<GoogleMapsAutoCompletePredictions>(json);

                    return mapper.Map<IEnumerable<GooglePlacePrediction>>(result.predictions);
                }
            }
            catch (Exception ex)
            {
                logger.LogException(ex, searchTerm);
                return new List<GooglePlacePrediction>();
            }
        }

        public async Task<GooglePlaceTextSearch> TextSearch(string searchTerm)
        {
            try
            {
                var address = UriUtility.API_GOOGLE_PLACES_QUERY_SEARCH
                    + apiKey
                    + UriUtility.PARAM_QUERY_SEARCH
                    + searchTerm;
                var url = GetRequestUrl(UriUtility.API_GOOGLE_PLACES_QUERY_SEARCH_RESORUCE, address);

                using (var response = await client.GetAsync(url))
                {
                    // throw exception if unsuccessful
                    response.EnsureSuccessStatusCode();

                    // read content and deserialize
                    var json = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<GoogleMapsTextSearchResult>(json);

                    // Only the first result is mapped, taken as the best match. An empty result
                    // set gives null, the same value returned on failure. If "results" is missing
                    // from the JSON, Any() throws and the catch also returns null.
                    if(!result.results.Any())
                    {
                        return null;
                    }

                    return mapper.Map<GooglePlaceTextSearch>(result.results[0]);
                }
            }
            catch (Exception ex)
            {
                logger.LogException(ex, searchTerm);
                return null;
            }
        }

        public async Task<GooglePlaceDetail> GetPlaceDetails(string placeId)
        {
            try
            {
                string path = UriUtility.API_GOOGLE_PALCES_DETAILS + apiKey + UriUtility.PARAM_PLACE_ID + placeId;
                var url = GetRequestUrl(UriUtility.API_GOOGLE_PLACES_DETAILS_RESOURCE, path);

                using (var response = await client.GetAsync(url))
                {
                    // throw exception if unsuccessful
                    response.EnsureSuccessStatusCode();

                    // read and deserialize content
                    var stringRslt = await response.Content.ReadAsStringAsync();
                    var result = JsonConvert.DeserializeObject<GoogleMapsPlaceDetailsResult>(stringRslt);

                    // If the response has no "result" object, the value passed to the mapper is
                    // null.
                    return mapper.Map<GooglePlaceDetail>(result.result);
                }
            }
            catch (Exception ex)
            {
                logger.LogException(ex, placeId);
                return null;
            }
        }

        public async Task<string> GetPlacePhoto(string photoReference, int maxDimension)
        {
            try
            {
                // The same maxDimension is used for both width and height, so the photo fits
                // inside a square of that size.
                var address = UriUtility.API_GOOGLE_PLACES_PHOTO
                    + apiKey
                    + string.Format(UriUtility.PARAM_PHOTO_MAX_WIDTH, maxDimension)
                    + string.Format(UriUtility.PARAM_PHOTO_MAX_HEIGHT, maxDimension)
                    + UriUtility.PARAM_PHOTO_PHOTO_REFERNECE
                    + photoReference;

                var url = GetRequestUrl(UriUtility.API_GOOGLE_PLACES_PHOTO_RESOURCE, address);

                using (var response = await client.GetAsync(url))
                {
                    // throw exception if unsuccessul
                    response.EnsureSuccessStatusCode();

                    // read response
                    var stringRslt = await response.Content.ReadAsStringAsync();
                    // The response body is returned as text. Binary image data read this way is
                    // decoded as a string, not kept as raw bytes.
                    return stringRslt;
                }
            }
            catch (Exception ex)
            {
                logger.LogException(ex, photoReference, maxDimension);
                return null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the request URI from the configured host and port, a resource path and a prebuilt
        /// query string.
        /// The scheme comes from configuration on every call, so changing
        /// AppConfig.UseSecureGoogleApiCalls applies to the next request. UriBuilder adds the
        /// leading '?' itself, so the query constants must not start with one.
        /// </summary>
        private Uri GetRequestUrl(string resource, string query)
        {
            var isSecure = AppConfig.UseSecureGoogleApiCalls;
            var scheme = (isSecure)
                ? UriUtility.URI_SCHEME_HTTPS
                : UriUtility.URI_SCHEME_HTTP;

            var builder = new UriBuilder();
            builder.Scheme = scheme;
            builder.Host = AppConfig.GooglePlacesHost;
            builder.Port = AppConfig.GooglePlacesPort;
            builder.Path = resource;
            builder.Query = query;

            return builder.Uri;
        }

        #endregion
    }
}
