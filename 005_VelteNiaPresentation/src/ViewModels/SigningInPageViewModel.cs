/*
 * Chooses the app's starting page: it tries a silent token refresh with the first cached account,
 * loads stored credentials, resolves the user and shows the menu or a sign-in page. The
 * user-update callback gets each resolved user, even null, before the page is chosen.
 */
using VelteNia.Business.Contracts;
using VelteNia.Framework.Configuration;
using VelteNia.Framework.Logging.Contracts;
using VelteNia.Presentation.Pages.Menu;
using VelteNia.Presentation.Pages.Signing;
using VelteNia.Presentation.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using VelteNia.Presentation.Extensions;

namespace VelteNia.Presentation.ViewModels
{
    public class SigningInPageViewModel : BaseViewModel
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly Action<BDO.Users.IUser> _userUpdate;
        private readonly ILogger _logger;

        public SigningInPageViewModel(IAuthenticationService authenticationService, Action<BDO.Users.IUser> userUpdate, ILogger logger)
        {
            _authenticationService = authenticationService;
            _userUpdate = userUpdate;
            _logger = logger;
        }

        public async Task OnAppearing()
        {
            try
            {
                var accounts = await App.AuthenticationClient.GetAccountsAsync();

                await App.AuthenticationClient.AcquireTokenSilent(AppConfig.B2CSettings.Scopes, accounts.FirstOrDefault())
                    .ExecuteAsync();
            }
            catch
            {
                // A failed silent refresh clears credentials and shows sign-in, but the method
                // still runs the credential check below, which may replace that page.
                SignInPage();
            }

            try
            {
                var login = await _authenticationService.GetCredentials();

                // Missing or incomplete credentials show a white sign-in page, and unlike
                // SignInPage() this branch keeps stored credentials.
                if (login == null || login.HasMissingValues())
                {
                    Application.Current.MainPage = new NavigationPage(new SignInPage
                    {
                        BackgroundColor = Color.White
                    });
                }
                else
                {
                    var user = await _authenticationService.GetUserAsync(login);

                    _userUpdate(user);

                    if (user == null)
                    {
                        SignInPage();
                        // The return keeps the menu from being built with a null user.
                        return; 
                    }
                    Application.Current.MainPage = new MenuPage(_authenticationService, user, _logger);
                }
            }
            catch (Exception ex)
            {
                // The alert is awaited before credentials are cleared and the page changes.
                await ex.DisplayAlert(Strings.MessageLoginError, Strings.MessageErrorLogin);
                SignInPage();
            }

            
        }

        /// <summary>
        /// Deletes stored credentials and makes a new sign-in page, inside a navigation page, the
        /// app's root page.
        /// </summary>
        void SignInPage()
        {
            _authenticationService.DeleteCredentials();
            Application.Current.MainPage = new NavigationPage(new SignInPage());
        }
    }
}
