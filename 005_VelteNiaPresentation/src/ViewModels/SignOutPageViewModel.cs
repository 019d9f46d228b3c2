/*
 * Signs the user out when the log-out command fires, then sends them back to the sign-in screen.
 * The command is wired to OnLogOut in the constructor. OnLogOut awaits SignOut, which removes
 * every cached account from App.AuthenticationClient and then replaces the application's root
 * page. A failure along the way is shown to the user as an alert, and the sign-in page is still
 * shown afterwards.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VelteNia.Business.Contracts;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Pages.Signing;
using VelteNia.Presentation.Resources;
using VelteNia.Presentation.Themes;
using Microsoft.ApplicationInsights;
using Reactive.Bindings;
using Xamarin.Forms;

namespace VelteNia.Presentation.ViewModels
{
    /// <summary>
    /// SignOutPageViewModel
    /// </summary>
    public class SignOutPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Created with the field, so the command exists before the constructor subscribes to it.
        /// </summary>
        private readonly AsyncReactiveCommand _logOutCommand = new AsyncReactiveCommand();
        private readonly IAuthenticationService _authenticationService;

        /// <summary>
        /// SignOutPageViewModel constructor
        /// </summary>
        public SignOutPageViewModel(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;

            // Binding LogOutCommand in the view ends up calling OnLogOut, and through it SignOut.
            LogOutCommand.Subscribe(OnLogOut);
        }

        /// <summary>
        /// LogOutCommand - Log out command
        /// </summary>
        /// <returns>LogOutCommand</returns>
        public AsyncReactiveCommand LogOutCommand
        {
            get { return _logOutCommand; }
        }

        /// <summary>
        /// ToSignIn
        /// </summary>
        private static void ToSignIn()
        {
            // Setting MainPage replaces the whole navigation stack, so the user cannot navigate
            // back into signed-in pages.
            Application.Current.MainPage = new NavigationPage(new SignInPage());
        }

        /// <summary>
        /// SignOut
        /// </summary>
        /// <returns>Task</returns>
        private async Task SignOut()
        {
            try
            {
                var accounts = await App.AuthenticationClient.GetAccountsAsync();

                // The account list is fetched again after each removal, so the loop stops only
                // when the client reports none left. For example, with two accounts it removes
                // one, fetches one, removes it, fetches zero and exits; with zero accounts it
                // never runs.
                while (accounts.Any())
                {
                    await App.AuthenticationClient.RemoveAsync(accounts.First());
                    accounts = await App.AuthenticationClient.GetAccountsAsync();
                }

                ToSignIn();
            }
            catch (Exception ex)
            {
                // An error from fetching or removing accounts is shown as an alert instead of
                // being rethrown to the command.
                await ex.DisplayAlert(AppResources.SignOutPageError, AppResources.CommonOK);
            }
            finally
            {
                // Because this runs in finally, the user lands on the sign-in page even if
                // removing the accounts failed.
                ToSignIn();
            }
        }

        /// <summary>
        /// OnLogOut
        /// </summary>
        /// <returns>Task</returns>
        private async Task OnLogOut(object parameter)
        {
            await SignOut();
        }
    }
}
