/*
 * Calls the Work custom API on the mobile service backend to search, list and add works, and
 * returns the deserialized responses. Each method follows the same pattern: on a
 * MobileServiceInvalidOperationException it logs the exception with its arguments and then
 * rethrows it as ApiException. Other exception types pass through unwrapped.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Users;
using VelteNia.BDO.Works;
using VelteNia.Framework.Logging.Contracts;
using Microsoft.WindowsAzure.MobileServices;

namespace VelteNia.Data.Works
{
    public class WorkRepository : IWorkRepository
    {
        private const string ControllerName = "Work";

        private readonly MobileServiceClient client;
        private readonly ILogger logger;

        public WorkRepository(MobileServiceClient client, ILogger logger)
        {
            this.client = client;
            this.logger = logger;
        }

        public async Task<IEnumerable<Work>> Search(
            IUser user,
            string title,
            SearchType searchType)
        {
            // searchType is sent by its enum member name through ToString, not by its numeric
            // value. The user is not sent and appears only in the failure log.
            var parameters = new Dictionary<string, string>
            {
                { ServiceParameters.TitleParameter, title },
                { ServiceParameters.SearchTypeParameter, searchType.ToString() },
            };

            try
            {
                return await this.client.InvokeApiAsync<IEnumerable<Work>>(ControllerName, System.Net.Http.HttpMethod.Get, parameters).ConfigureAwait(false);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                this.logger.LogException(ex, user, title, searchType);
                throw new ApiException(ex);
            }
        }

        public async Task<IEnumerable<Work>> GetAll(IUser user)
        {
            try
            {
                // The empty parameter dictionary makes this a plain GET to the Work API, without
                // the title and search-type parameters that Search adds.
                return await this.client.InvokeApiAsync<IEnumerable<Work>>(ControllerName, HttpMethod.Get, new Dictionary<string, string>()).ConfigureAwait(false);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                this.logger.LogException(ex, user);
                throw new ApiException(ex);
            }
        }

        public async Task<Work> AddCover(Work work)
        {
            try
            {
                // The work is posted as the request body, and the Work the backend returns is
                // handed back to the caller.
                return await this.client.InvokeApiAsync<Work, Work>(ControllerName, work, HttpMethod.Post).ConfigureAwait(false);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                this.logger.LogException(ex, work);
                throw new ApiException(ex);
            }
        }
    }
}
