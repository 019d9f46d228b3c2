/*
 * Creates, reads, updates, deletes and lists gigs in pages against the "Gig" custom API. All
 * operations share one route, and the HTTP verb chooses the operation. Writes send the gig as the
 * request body, and reads pass their keys as query parameters. Each method logs a
 * MobileServiceInvalidOperationException with its inputs and rethrows it as ApiException.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Gigs;
using VelteNia.Framework.Logging.Contracts;
using Microsoft.WindowsAzure.MobileServices;

namespace VelteNia.Data.Gigs {
    public class GigRepository : IGigRepository {
        #region Fields

        const string _gigRoute = "Gig";

        readonly MobileServiceClient _client;
        readonly ILogger _logger;

        #endregion

        #region Constructors

        public GigRepository(MobileServiceClient client, ILogger logger) {
            _client = client;
            _logger = logger;
        }

        #endregion

        #region Public Methods

        public async Task<Gig> Add(Gig gig) {
            try {
                // Returns the deserialized response body rather than the gig passed in, so callers
                // see whatever the service sends back.
                return await _client.InvokeApiAsync<Gig, Gig>(_gigRoute, gig, HttpMethod.Post, null);
            }
            catch (MobileServiceInvalidOperationException ex) {
                _logger.LogException(ex, gig);
                throw new ApiException(ex);
            }
        }

        public async Task Delete(Gig gig) {
            try {
                // The whole gig goes in the body of the DELETE request. The typed response is
                // awaited only so that failures surface, and its value is discarded.
                await _client.InvokeApiAsync<Gig, Gig>(_gigRoute, gig, HttpMethod.Delete, null);
            }
            catch (MobileServiceInvalidOperationException ex) {
                _logger.LogException(ex, gig);
                throw new ApiException(ex);
            }
        }

        /// <summary>
        /// Paging values are sent as text query parameters alongside the CAE number. For example,
        /// start 20 and count 10 are sent as "20" and "10".
        /// </summary>
        public async Task<IEnumerable<Gig>> List(string caeNumber, short start, short count) {
            try {
                var parameters = new Dictionary<string, string> {
                    {Constants.CAENumberParameter, caeNumber},
                    {Constants.StartParameter, start.ToString()},
                    {Constants.CountParameter, count.ToString()}
                };

                return await _client.InvokeApiAsync<IEnumerable<Gig>>(_gigRoute, HttpMethod.Get, parameters);
            }
            catch (MobileServiceInvalidOperationException ex) {
                _logger.LogException(ex, caeNumber, start, count);
                throw new ApiException(ex);
            }
        }

        public async Task<Gig> Get(string id) {
            try {
                // Unlike the other lookups, the key here is the literal "id" rather than a
                // Constants entry.
                var parameters = new Dictionary<string, string> {
                    {"id", id}
                };

                return await _client.InvokeApiAsync<Gig>(_gigRoute, HttpMethod.Get, parameters);
            }
            catch (MobileServiceInvalidOperationException ex) {
                _logger.LogException(ex, id);
                throw new ApiException(ex);
            }
        }

        public async Task<Gig> Update(Gig gig) {
            try {
                // Handles the body and return value the same way as Add; the only difference is
                // that it uses PUT.
                return await _client.InvokeApiAsync<Gig, Gig>(_gigRoute, gig, HttpMethod.Put, null);
            }
            catch (MobileServiceInvalidOperationException ex) {
                _logger.LogException(ex, gig);
                throw new ApiException(ex);
            }
        }

        #endregion
    }
}
