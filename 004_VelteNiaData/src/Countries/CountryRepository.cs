/*
 * Fetches countries from the mobile service's custom API named Country with HTTP GET, reading the
 * JSON reply into Country objects. The three lookups differ only in their query parameters: a
 * numeric id, an uppercased name, or none for the full list. Service errors of type
 * MobileServiceInvalidOperationException are logged and then rethrown, so callers still see them;
 * other exceptions pass through without being logged.
 */
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Countries;
using VelteNia.Framework.Logging.Contracts;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace VelteNia.Data.Countries
{
    /// <summary>
    /// Country Repository.
    /// </summary>
    public class CountryRepository : ICountryRepository
    {
        private const string CACHENAME = "Country";
        private readonly MobileServiceClient _client;
        private readonly ILogger _logger = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CountryRepository"/> class.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="logger"></param>
        public CountryRepository(MobileServiceClient client, ILogger logger)
        {
            _client = client;
            _logger = logger;
        }

        /// <summary>
        /// Method to get Country
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Country</returns>
        public async Task<Country> Get(int id)
        {
            try
            {
                // The id travels as a string query parameter, so id 7 is sent as id=7.
                var parameters = new Dictionary<string, string>
                            {
                                { "id", id.ToString() }
                            };
                return await _client.InvokeApiAsync<Country>($"Country", HttpMethod.Get, parameters);
            }
            catch (MobileServiceInvalidOperationException moe)
            {
                _logger.LogException(moe);
                // A bare throw keeps the original stack trace after the error is logged.
                throw;
            }
        }

        public async Task<Country> Get(string typeCode)
        {
            try
            {
                // The code is uppercased before sending, so "fr" and "FR" send the same name
                // parameter; a null typeCode throws NullReferenceException here, which the catch
                // below does not handle.
                var parameters = new Dictionary<string, string>
                            {
                                { "name", typeCode.ToUpper() }
                            };
                return await _client.InvokeApiAsync<Country>($"Country", HttpMethod.Get, parameters);
            }
            catch (MobileServiceInvalidOperationException moe)
            {
                _logger.LogException(moe);
                throw;
            }
        }

        /// <summary>
        /// Method to list Countries
        /// </summary>
        /// <returns>Countries</returns>
        public async Task<IEnumerable<Country>> List()
        {
            try
            {
                // Passing null parameters sends no query string, and the reply is read as a JSON
                // array of countries.
                return await _client.InvokeApiAsync<IEnumerable<Country>>($"Country", HttpMethod.Get, null);

            }
            catch (MobileServiceInvalidOperationException moe)
            {
                _logger.LogException(moe);
                throw;
            }
        }
    }
}
