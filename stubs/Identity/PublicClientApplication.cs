// Stand-in for Microsoft.Identity.Client (MSAL), as the B2C sign-in service and its browser. The served
// MSAL builds and answers silent calls on this runtime, but its interactive sign-in refuses the app's
// msal{clientId}://auth redirect here and needs a system browser, so it cannot sign anyone in. This
// stand-in signs in the user that a setting names (environment variable VELTENIA_SIGNINUSER, default
// "ann.murphy"; an empty value or "none" means the user cancels), and holds the signed-in accounts and
// their tokens in memory for the process, per client id, so a second App in the same process sees them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public interface IAccount
    {
        string Username { get; }
    }

    public interface IPublicClientApplication
    {
        Task<IEnumerable<IAccount>> GetAccountsAsync();

        Task RemoveAsync(IAccount account);

        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);

        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
    }

    public sealed class PublicClientApplicationBuilder
    {
        private readonly string _clientId;

        private PublicClientApplicationBuilder(string clientId)
        {
            _clientId = clientId;
        }

        public static PublicClientApplicationBuilder Create(string clientId)
        {
            return new PublicClientApplicationBuilder(clientId);
        }

        /// <summary>
        /// The stand-in is the sign-in service itself, so it calls no authority.
        /// </summary>
        public PublicClientApplicationBuilder WithB2CAuthority(string authorityUri)
        {
            return this;
        }

        /// <summary>
        /// Keychain groups are iOS only; the stand-in keeps its accounts in memory.
        /// </summary>
        public PublicClientApplicationBuilder WithIosKeychainSecurityGroup(string keychainSecurityGroup)
        {
            return this;
        }

        /// <summary>
        /// No browser hands the result back, so the stand-in needs no redirect.
        /// </summary>
        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri)
        {
            return this;
        }

        /// <summary>
        /// The stand-in's sign-in opens no browser, so it needs no parent window.
        /// </summary>
        public PublicClientApplicationBuilder WithParentActivityOrWindow(Func<object> parentActivityOrWindowFunc)
        {
            return this;
        }

        public IPublicClientApplication Build()
        {
            if (string.IsNullOrEmpty(_clientId))
            {
                throw new MsalClientException("no_client_id", "No client id was given to PublicClientApplicationBuilder.Create.");
            }
            return new PublicClientApplication(_clientId);
        }
    }

    internal sealed class PublicClientApplication : IPublicClientApplication
    {
        internal const string SignInUserVariable = "VELTENIA_SIGNINUSER";
        internal const string DefaultSignInUser = "ann.murphy";

        // Accounts signed in during this process, per client id.
        private static readonly Dictionary<string, List<AuthenticationResult>> s_signedIn =
            new Dictionary<string, List<AuthenticationResult>>();

        private readonly string _clientId;

        internal PublicClientApplication(string clientId)
        {
            _clientId = clientId;
        }

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            lock (s_signedIn)
            {
                IEnumerable<IAccount> accounts = SignedIn().Select(result => result.Account).ToList();
                return Task.FromResult(accounts);
            }
        }

        public Task RemoveAsync(IAccount account)
        {
            lock (s_signedIn)
            {
                SignedIn().RemoveAll(result => SameUser(result.Account, account));
            }
            return Task.CompletedTask;
        }

        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
        {
            return new AcquireTokenSilentParameterBuilder(this, account);
        }

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder(this);
        }

        internal AuthenticationResult Silent(IAccount account)
        {
            if (account == null)
            {
                throw new MsalUiRequiredException("user_null", "No account was passed to AcquireTokenSilent; sign in interactively.");
            }
            lock (s_signedIn)
            {
                var result = SignedIn().FirstOrDefault(signedIn => SameUser(signedIn.Account, account));
                if (result == null)
                {
                    throw new MsalUiRequiredException("no_tokens_found", $"No tokens are held for {account.Username}; sign in interactively.");
                }
                return result;
            }
        }

        /// <summary>
        /// Signs in the user the setting names, replacing any earlier sign-in of that user.
        /// </summary>
        internal AuthenticationResult Interactive()
        {
            var username = Environment.GetEnvironmentVariable(SignInUserVariable) ?? DefaultSignInUser;
            if (string.IsNullOrWhiteSpace(username) || string.Equals(username.Trim(), "none", StringComparison.OrdinalIgnoreCase))
            {
                throw new MsalClientException("authentication_canceled", "User canceled authentication.");
            }

            var account = new Account(username.Trim());
            var uniqueId = ObjectIdFor(account.Username);
            var result = new AuthenticationResult(
                NewToken(uniqueId), NewToken(uniqueId), account, uniqueId.ToString());
            lock (s_signedIn)
            {
                var signedIn = SignedIn();
                signedIn.RemoveAll(earlier => SameUser(earlier.Account, account));
                signedIn.Add(result);
            }
            return result;
        }

        private List<AuthenticationResult> SignedIn()
        {
            if (!s_signedIn.TryGetValue(_clientId, out var signedIn))
            {
                signedIn = new List<AuthenticationResult>();
                s_signedIn[_clientId] = signedIn;
            }
            return signedIn;
        }

        private static bool SameUser(IAccount a, IAccount b)
        {
            return b != null && string.Equals(a.Username, b.Username, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The same user name always gets the same object id, as the directory would give it.
        /// </summary>
        private static Guid ObjectIdFor(string username)
        {
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(username.ToLowerInvariant())));
            }
        }

        private static string NewToken(Guid uniqueId)
        {
            return uniqueId.ToString("N") + "." + Guid.NewGuid().ToString("N");
        }

        private sealed class Account : IAccount
        {
            public Account(string username)
            {
                Username = username;
            }

            public string Username { get; }
        }
    }

    public sealed class AcquireTokenSilentParameterBuilder
    {
        private readonly PublicClientApplication _application;
        private readonly IAccount _account;

        internal AcquireTokenSilentParameterBuilder(PublicClientApplication application, IAccount account)
        {
            _application = application;
            _account = account;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.Run(() => _application.Silent(_account));
        }
    }

    public sealed class AcquireTokenInteractiveParameterBuilder
    {
        private readonly PublicClientApplication _application;

        internal AcquireTokenInteractiveParameterBuilder(PublicClientApplication application)
        {
            _application = application;
        }

        /// <summary>
        /// The stand-in's sign-in opens no browser, so it needs no parent window.
        /// </summary>
        public AcquireTokenInteractiveParameterBuilder WithParentActivityOrWindow(object parent)
        {
            return this;
        }

        /// <summary>
        /// The prompt tells the browser what to show; the stand-in shows nothing and always signs in
        /// the user the setting names.
        /// </summary>
        public AcquireTokenInteractiveParameterBuilder WithPrompt(Prompt prompt)
        {
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.Run(() => _application.Interactive());
        }
    }

    public struct Prompt
    {
        private readonly string _value;

        private Prompt(string value)
        {
            _value = value;
        }

        public static readonly Prompt SelectAccount = new Prompt("select_account");

        public static readonly Prompt ForceLogin = new Prompt("login");

        public override string ToString() => _value;
    }

    public class AuthenticationResult
    {
        public AuthenticationResult(string accessToken, string idToken, IAccount account, string uniqueId)
        {
            AccessToken = accessToken;
            IdToken = idToken;
            Account = account;
            UniqueId = uniqueId;
        }

        public string AccessToken { get; }

        public string IdToken { get; }

        public IAccount Account { get; }

        public string UniqueId { get; }
    }

    public class MsalException : Exception
    {
        public MsalException(string errorCode, string errorMessage)
            : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }

    public class MsalClientException : MsalException
    {
        public MsalClientException(string errorCode, string errorMessage)
            : base(errorCode, errorMessage)
        {
        }
    }

    public class MsalUiRequiredException : MsalException
    {
        public MsalUiRequiredException(string errorCode, string errorMessage)
            : base(errorCode, errorMessage)
        {
        }
    }
}
