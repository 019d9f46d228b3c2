using System;
using System.Linq;
using System.Threading.Tasks;
using VelteNia.Framework.Configuration;
using VelteNia.Presentation.Constants;

namespace VelteNia.Presentation.Configuration
{
    /// <summary>
    /// Opens portal pages already signed in: the address carries the signed-in account's token,
    /// taken silently from the sign-in client.
    /// </summary>
    public class SingleSignIn
    {
        public async Task<string> GoToPage(string portalPage)
        {
            var accounts = await App.AuthenticationClient.GetAccountsAsync();
            var result = await App.AuthenticationClient.AcquireTokenSilent(AppConfig.B2CSettings.Scopes, accounts.FirstOrDefault()).ExecuteAsync();
            return $"{Endpoints.Portal}{portalPage}?token={Uri.EscapeDataString(result.AccessToken)}";
        }
    }
}
