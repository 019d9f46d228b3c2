/*
 * Reads gig performance types from the "GigPerformanceType" custom API by GET. It can return the
 * whole list, or a single type looked up by numeric id or by type code. All three methods share
 * the client, route and logger given to the constructor. They handle errors the same way: a
 * MobileServiceInvalidOperationException is logged with the lookup key and rethrown as
 * ApiException.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Gigs;
using VelteNia.Framework.Logging.Contracts;
using Microsoft.WindowsAzure.MobileServices;

namespace VelteNia.Data.Gigs {
    public class GigPerformanceTypeRepository : IGigPerformanceTypeRepository {
        #region Fields

        const string _gigPerformanceTypeRoute = "GigPerformanceType";

        readonly MobileServiceClient _client;
        readonly ILogger _logger;

        #endregion

        #region Constructors

        public GigPerformanceTypeRepository(MobileServiceClient client, ILogger logger) {
            _client = client;
            _logger = logger;
        }

        #endregion

        #region Public Methods

        public async Task<IEnumerable<GigPerformanceType>> List() {
            try {
                return await _client.InvokeApiAsync<IEnumerable<GigPerformanceType>>(_gigPerformanceTypeRoute, HttpMethod.Get, null);
            }
            catch (MobileServiceInvalidOperationException ex) {
                _logger.LogException(ex);
                throw new ApiException(ex);
            }
        }

        public async Task<GigPerformanceType> Get(int id) {
            try {
                // The dictionary becomes the query string. For example, id 42 is sent as "42"
                // under the key held in Constants.GigPerformanceTypeIdParameter.
                var parameters = new Dictionary<string, string> {
                    {Constants.GigPerformanceTypeIdParameter, id.ToString()}
                };

                return await _client.InvokeApiAsync<GigPerformanceType>(_gigPerformanceTypeRoute, HttpMethod.Get, parameters);
            }
            catch (MobileServiceInvalidOperationException ex) {
                _logger.LogException(ex, id);
                throw new ApiException(ex);
            }
        }

        /// <summary>
        /// Uses the same route and verb as Get(int). The two lookups differ only in which query key
        /// is sent.
        /// </summary>
        public async Task<GigPerformanceType> Get(string typeCode) {
            try {
                var parameters = new Dictionary<string, string> {
                    {Constants.TypeCodeParameter, typeCode}
                };

                return await _client.InvokeApiAsync<GigPerformanceType>(_gigPerformanceTypeRoute, HttpMethod.Get, parameters);
            }
            catch (MobileServiceInvalidOperationException ex) {
                // The type code is logged with the exception so the failed lookup can be
                // identified.
                _logger.LogException(ex, typeCode);
                throw new ApiException(ex);
            }
        }

        #endregion
    }
}
