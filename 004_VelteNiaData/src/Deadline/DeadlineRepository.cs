/*
 * Fetches the single deadline record from the mobile service's custom API with a GET. A
 * MobileServiceInvalidOperationException from the service is logged and rethrown wrapped in
 * ApiException. Any other exception passes through unchanged.
 */
using System.Net.Http;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Other;
using VelteNia.Framework.Logging.Contracts;
using Microsoft.WindowsAzure.MobileServices;

namespace VelteNia.Data.Deadline {
    public class DeadlineRepository : IDeadlineRepository {
        #region Fields

        /// <summary>
        /// Custom API name used for the call. The client treats it as relative to its own service
        /// address.
        /// </summary>
        const string _deadlineRoute = "DeadLine";

        readonly MobileServiceClient _client;
        readonly ILogger _logger;

        #endregion

        #region Constructors

        public DeadlineRepository(MobileServiceClient client, ILogger logger) {
            _client = client;
            _logger = logger;
        }

        #endregion

        #region Public Methods

        public async Task<BDO.Other.Deadline> GetDeadline() {
            try {
                // No query parameters are sent, so every call requests the same resource.
                return await _client.InvokeApiAsync<BDO.Other.Deadline>(_deadlineRoute, HttpMethod.Get, null);
            }
            catch (MobileServiceInvalidOperationException ex) {
                _logger.LogException(ex);
                throw new ApiException(ex);
            }
        }

        #endregion
    }
}
