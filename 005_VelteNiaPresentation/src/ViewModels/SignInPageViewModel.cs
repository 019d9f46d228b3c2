using System;
using System.Threading.Tasks;
using VelteNia.BDO.Authentication;
using VelteNia.Business.Contracts;
using VelteNia.Framework.Configuration;
using VelteNia.Framework.Logging.Contracts;
using VelteNia.Presentation.Pages.Signing;
using Microsoft.Identity.Client;
using Reactive.Bindings;
using Xamarin.Forms;

namespace VelteNia.Presentation.ViewModels
{
    /// <summary>
    /// Signs the user in through the sign-in service, saves the account's credentials with its CAE
    /// number and hands over to the signing-in page, which loads the user.
    /// </summary>
    public class SignInPageViewModel : BaseViewModel
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ILogger _logger;

        public SignInPageViewModel(IAuthenticationService authenticationService, ILogger logger)
        {
            _authenticationService = authenticationService;
            _logger = logger;

            SignInCommand.Subscribe(async _ => await SignIn());
        }

        public AsyncReactiveCommand SignInCommand { get; } = new AsyncReactiveCommand();

        public ReactiveProperty<string> ErrorMessage { get; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> StatusMessage { get; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> InfoMessage { get; } = new ReactiveProperty<string>();

        public void LogException(Exception exception)
        {
            _logger.LogException(exception);
        }

        /// <summary>
        /// A failed or cancelled sign-in stays on this page with the reason in ErrorMessage.
        /// </summary>
        private async Task SignIn()
        {
            IsBusy.Value = true;
            ErrorMessage.Value = string.Empty;
            IAccount account = null;
            try
            {
                var result = await App.AuthenticationClient.AcquireTokenInteractive(AppConfig.B2CSettings.Scopes)
                    .WithParentActivityOrWindow(App.UIParent)
                    .ExecuteAsync();
                account = result.Account;

                var user = await _authenticationService.LoginAsync(new Login(result.Account.Username, null, result.AccessToken));
                await _authenticationService.SaveCredentialsAsync(new Login(result.Account.Username, user.CAENumber, result.AccessToken));

                Application.Current.MainPage = new SigningInPage();
            }
            catch (Exception exception)
            {
                LogException(exception);
                // An account the backend refused is not kept for the portal pages or the next start.
                if (account != null)
                {
                    await App.AuthenticationClient.RemoveAsync(account);
                }
                ErrorMessage.Value = exception.Message;
            }
            finally
            {
                IsBusy.Value = false;
            }
        }
    }
}
