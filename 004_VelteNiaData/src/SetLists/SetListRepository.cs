/*
 * Wraps the SetList custom API of a mobile service backend. Each method builds query parameters or
 * a request body, calls InvokeApiAsync on the injected MobileServiceClient, and returns the
 * deserialized response. A MobileServiceInvalidOperationException is logged with the method's
 * arguments and then rethrown as ApiException, whose message carries the HTTP method, request path
 * and backend message. Any other exception type propagates unchanged. The class holds no state
 * beyond the client and logger, so its methods need no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.SetLists;
using VelteNia.Framework.Logging.Contracts;
using Microsoft.WindowsAzure.MobileServices;

namespace VelteNia.Data.SetLists
{
    public class SetListRepository : ISetlistRepository
    {
        /// <summary>
        /// Every method targets this one API name, and the HTTP verb and parameters select the
        /// operation.
        /// </summary>
        private const string ControllerName = "SetList";

        private readonly MobileServiceClient client;
        private readonly ILogger logger;

        public SetListRepository(MobileServiceClient client, ILogger logger)
        {
            this.client = client;
            this.logger = logger;
        }

        public async Task<IEnumerable<SetList>> List(string caeNumber, short start, short count)
        {
            // start and count are sent as decimal strings, so start 20 and count 10 become "20"
            // and "10". caeNumber is not added to the request and only reaches the logger.
            var parameters = new Dictionary<string, string>
            {
                { ServiceParameters.StartParameter, start.ToString() },
                { ServiceParameters.CountParameter, count.ToString() },
            };

            try
            {
                return await this.client.InvokeApiAsync<IEnumerable<SetList>>(
                    ControllerName,
                    System.Net.Http.HttpMethod.Get,
                    parameters).ConfigureAwait(false);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                // Logging comes before the wrap so the log keeps the original exception together
                // with the call's arguments.
                this.logger.LogException(ex, caeNumber, start, count);
                throw new ApiException(ex);
            }
        }

        public async Task<SetList> Get(string caeNumber, string ixvarelProductNumber)
        {
            // Only the product number is sent, and caeNumber is used only in the failure log.
            var parameters = new Dictionary<string, string>
            {
                { ServiceParameters.IxvarelProductNumberParameter, ixvarelProductNumber },
            };

            try
            {
                return await this.client.InvokeApiAsync<SetList>(
                    ControllerName,
                    System.Net.Http.HttpMethod.Get,
                    parameters).ConfigureAwait(false);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                this.logger.LogException(ex, caeNumber, ixvarelProductNumber);
                throw new ApiException(ex);
            }
        }

        public async Task<SetList> Add(SetList setlist)
        {
            try
            {
                // The set list is sent as the request body, and the SetList the backend returns is
                // handed back to the caller.
                return await this.client.InvokeApiAsync<SetList, SetList>(ControllerName, setlist, HttpMethod.Post).ConfigureAwait(false);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                this.logger.LogException(ex, setlist);
                throw new ApiException(ex);
            }
        }

        ///<inheritdoc/>
        public async Task<SetList> Update(SetList setlist)
        {
            try
            {
                return await this.client.InvokeApiAsync<SetList, SetList>(ControllerName, setlist, HttpMethod.Put).ConfigureAwait(false);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                this.logger.LogException(ex, setlist);
                throw new ApiException(ex);
            }
        }

        ///<inheritdoc/>
        public async Task Delete(SetList setlist)
        {
            try
            {
                // The response is deserialized as a SetList but then discarded, so callers only
                // learn whether the call succeeded or failed.
                await this.client.InvokeApiAsync<SetList, SetList>(ControllerName, setlist, HttpMethod.Delete).ConfigureAwait(false);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                this.logger.LogException(ex, setlist);
                throw new ApiException(ex);
            }
        }
    }
}
