using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Users;
using VelteNia.Framework.Logging.Contracts;
using Microsoft.WindowsAzure.MobileServices;

namespace VelteNia.Data.Authentication
{
    /// <summary>
    /// Wraps the "Authentication" custom API. The login of the last Login or GetUser call is kept,
    /// so GetCAENumbers and Logout act for that user.
    /// </summary>
    public class AuthenticationRepository : IAuthenticationRepository
    {
        const string _authenticationRoute = "Authentication";

        readonly MobileServiceClient _client;
        readonly ILogger _logger;
        BDO.Authentication.Login _login;

        public AuthenticationRepository(MobileServiceClient client, ILogger logger)
        {
            _client = client;
            _logger = logger;
        }

        public async Task<IUser> Login(BDO.Authentication.Login login)
        {
            try
            {
                var user = await _client.InvokeApiAsync<BDO.Authentication.Login, IxvarelUser>(_authenticationRoute + "/Login", login, HttpMethod.Post, null);
                _login = new BDO.Authentication.Login(login.Username, user.CAENumber, login.AuthenticationToken);
                return user;
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                _logger.LogException(ex, login.Username);
                throw new ApiException(ex);
            }
        }

        public async Task Logout()
        {
            try
            {
                if (_login != null)
                {
                    await _client.InvokeApiAsync<BDO.Authentication.Login, object>(_authenticationRoute + "/Logout", _login, HttpMethod.Post, null);
                }
                _login = null;
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                _logger.LogException(ex, _login?.Username);
                throw new ApiException(ex);
            }
        }

        public async Task<IEnumerable<IxvarelUser>> GetCAENumbers()
        {
            try
            {
                var parameters = new Dictionary<string, string> {
                    {"username", _login?.Username},
                    {Constants.CAENumberParameter, _login?.CAENumber}
                };
                return await _client.InvokeApiAsync<IEnumerable<IxvarelUser>>(_authenticationRoute + "/CAENumbers", HttpMethod.Get, parameters);
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                _logger.LogException(ex, _login?.Username);
                throw new ApiException(ex);
            }
        }

        public async Task<IUser> GetUser(BDO.Authentication.Login login)
        {
            try
            {
                var parameters = new Dictionary<string, string> {
                    {"username", login.Username},
                    {Constants.CAENumberParameter, login.CAENumber}
                };
                var user = await _client.InvokeApiAsync<IxvarelUser>(_authenticationRoute + "/User", HttpMethod.Get, parameters);
                _login = login;
                return user;
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                _logger.LogException(ex, login.Username, login.CAENumber);
                throw new ApiException(ex);
            }
        }
    }
}
