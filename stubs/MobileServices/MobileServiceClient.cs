// Stand-in for Microsoft.Azure.Mobile.Client (namespace Microsoft.WindowsAzure.MobileServices), which no
// package registry here serves: the custom-API calls the repositories make, as a real HTTP + JSON client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.WindowsAzure.MobileServices
{
    /// <summary>
    /// Calls the backend's custom APIs at {address}/api/{apiName}: parameters go into the query
    /// string, a body as JSON; a non-success status raises MobileServiceInvalidOperationException.
    /// </summary>
    public class MobileServiceClient
    {
        private readonly HttpClient _httpClient;

        public MobileServiceClient(string mobileAppUri)
        {
            MobileAppUri = new Uri(mobileAppUri.EndsWith("/") ? mobileAppUri : mobileAppUri + "/");
            _httpClient = new HttpClient();
        }

        public Uri MobileAppUri { get; }

        public Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters)
        {
            return SendAsync<T>(apiName, null, method, parameters);
        }

        public Task<U> InvokeApiAsync<T, U>(string apiName, T body, HttpMethod method, IDictionary<string, string> parameters = null)
        {
            return SendAsync<U>(apiName, JsonConvert.SerializeObject(body), method, parameters);
        }

        /// <summary>
        /// The answer never comes back within the call, as over a phone's network (a backend on this
        /// machine can answer before the call returns): the request goes out after the work in hand.
        /// </summary>
        private async Task<T> SendAsync<T>(string apiName, string json, HttpMethod method, IDictionary<string, string> parameters)
        {
            await Task.Yield();
            var address = new Uri(MobileAppUri, "api/" + apiName.TrimStart('/')).ToString();
            if (parameters != null && parameters.Count > 0)
            {
                address += "?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            }

            var request = new HttpRequestMessage(method, address);
            if (json != null)
            {
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            }

            var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
            var content = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new MobileServiceInvalidOperationException(ErrorMessage(response, content), request, response);
            }

            return string.IsNullOrWhiteSpace(content) ? default(T) : JsonConvert.DeserializeObject<T>(content);
        }

        /// <summary>
        /// The "message" of a JSON error body, else the body itself, else the status.
        /// </summary>
        private static string ErrorMessage(HttpResponseMessage response, string content)
        {
            try
            {
                var message = JObject.Parse(content)["message"]?.ToString();
                if (!string.IsNullOrEmpty(message)) return message;
            }
            catch (JsonException)
            {
            }
            return string.IsNullOrWhiteSpace(content) ? $"{(int)response.StatusCode} {response.ReasonPhrase}" : content;
        }
    }

    public class MobileServiceInvalidOperationException : InvalidOperationException
    {
        public MobileServiceInvalidOperationException(string message, HttpRequestMessage request, HttpResponseMessage response)
            : base(message)
        {
            Request = request;
            Response = response;
        }

        public HttpRequestMessage Request { get; }

        public HttpResponseMessage Response { get; }
    }
}
