/*
 * Handles login, logout, user lookup and CAE number lookup by passing each call to the injected
 * repository, and keeps one saved login on the device. Saving checks the login, removes any
 * earlier entry, and writes the username, CAE number and token to SecureStorage as a
 * JSON-serialized Xamarin.Auth Account. Reading does the reverse and returns null when nothing is
 * stored or any step fails.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Authentication;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Users;
using VelteNia.Business.Contracts;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace VelteNia.Business.Authentication
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly IAuthenticationRepository authenticationRepository;

        /// <summary>
        /// Used as the only SecureStorage key, so there is at most one saved login at a time.
        /// </summary>
        private const string serviceId = "Ixvarel";
        /// <summary>
        /// The save and read paths both use these property keys, so renaming one makes stored
        /// entries unreadable.
        /// </summary>
        private const string caeNumberProperty = "caeNumber";
        private const string authenticationTokenProperty = "authenticationToken";

        public AuthenticationService(IAuthenticationRepository authenticationRepository)
        {
            this.authenticationRepository = authenticationRepository;
        }

        public async Task<IUser> LoginAsync(Login login)
        {
            var user = await authenticationRepository.Login(login);
            return user;
        }

        public async Task LogoutAsync()
        {
            await authenticationRepository.Logout();
        }

        public async Task<IEnumerable<IxvarelUser>> GetCAENumbers()
        {
            var users = await authenticationRepository.GetCAENumbers();
            return users;
        }

        public async Task SaveCredentialsAsync(Login login)
        {
            if (login is null)
            {
                throw new ArgumentNullException(nameof(login));
            }

            // Only the username and CAE number are required; the token is not checked and may be
            // stored as null.
            if (!login.HasUsername)
            {
                throw new ArgumentNullException(nameof(login.Username));
            }

            if (!login.HasCAENumber)
            {
                throw new ArgumentNullException(nameof(login.CAENumber));
            }

            DeleteCredentials();

            string _account = JsonConvert.SerializeObject(new Account(login.Username) {
                    Properties = { { caeNumberProperty, login.CAENumber }, { authenticationTokenProperty, login.AuthenticationToken } }
                });

            await SecureStorage.SetAsync(serviceId, _account);
        }

        public async Task<Login> GetCredentials()
        {
            try
            {
                var serializedAccount = await SecureStorage.GetAsync(serviceId);

                if (string.IsNullOrEmpty(serializedAccount))
                {
                    return null;
                }

                Account _account = JsonConvert.DeserializeObject<Account>(serializedAccount);
                // The Properties indexer throws if a key is missing, and the catch below turns
                // that into null.
                return _account == null ? null : new Login(_account.Username, _account.Properties[caeNumberProperty], _account.Properties[authenticationTokenProperty]);
            }
            catch
            {
                return null;
            }
        }

        public void DeleteCredentials()
        {
            SecureStorage.Remove(serviceId);
        }

        public async Task<IUser> GetUserAsync(Login login)
        {
            var user = await authenticationRepository.GetUser(login);
            return user;
        }
    }
}
