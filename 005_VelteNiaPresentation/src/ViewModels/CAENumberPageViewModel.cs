/*
 * Backs a page that lists the CAE numbers held by the authentication service and lets the user
 * switch to one of them or sign out. The constructor wires three commands to private async
 * handlers, then runs the refresh at once so the list loads as soon as the view model is built.
 * Refresh reloads the collection sorted by full name and updates HasCaeNumbers. A tap asks for
 * confirmation, saves new credentials that keep the stored username but carry the tapped CAE
 * number, then makes the signing-in page the main page. IsBusy, inherited from BaseViewModel,
 * stops refreshes from overlapping.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Behavior = Xamarin.Forms.Behavior;

namespace VelteNia.Presentation.ViewModels
{
    using System.Linq;
    using System.Reactive.Concurrency;
    using BDO.Authentication;
    using BDO.Users;
    using Business.Contracts;
    using Extensions;
    using Pages.Signing;
    using Resources;
    using Reactive.Bindings;
    using Xamarin.Forms;

    public class CAENumberPageViewModel : BaseViewModel
    {
        ///<summary>
        /// Service used to manage the authentication procedure of the user
        ///</summary>
        readonly IAuthenticationService _authenticationService;

        ///<summary>
        /// Command to refresh the list of CAE numbers
        ///</summary>
        readonly AsyncReactiveCommand _refreshCommand = new AsyncReactiveCommand();

        ///<summary>
        /// CAE Numbers listed 
        ///</summary>
        readonly ReactiveCollection<IxvarelUser> _caeNumbersList =
            new ReactiveCollection<IxvarelUser>(Scheduler.Default);

        ///<summary>
        /// True if there are any cae numbers saved in the device, otherwise false
        ///</summary>
        ReactiveProperty<bool> _hasCaeNumbers = new ReactiveProperty<bool>(false);

        ///<summary>
        /// Command to execute when an item is tapped.
        ///</summary>
        readonly ReactiveCommand<IxvarelUser> _itemTappedCommand =
            new ReactiveCommand<IxvarelUser>();

        ///<summary>
        /// Command to execute when the sign out button is tapped.
        ///</summary>
        readonly ReactiveCommand _signOutTappedCommand =
            new ReactiveCommand();

        #region Constructor

        /// <summary>
        /// Constructor accepts IAuthenticationService. It prepares initial state.
        /// </summary>
        /// <param name="authenticationService">IAuthenticationService injected by DI.</param>
        public CAENumberPageViewModel(
            IAuthenticationService authenticationService)
        {
            try
            {
                _authenticationService = authenticationService;

                // The lambda ignores its argument, and each execution awaits a full reload. The
                // handlers are subscribed before Execute on the last step, so the first refresh
                // already has a handler.
                RefreshCommand.Subscribe(async (ex) => await UpdateCAENumbersListAsync());

                ItemTappedCommand.Subscribe(async (selectedCaeNumber) => await ChangeCaeNumberAsync(selectedCaeNumber));

                SignOutTappedCommand.Subscribe(async (ex) => await SignOutAsync());

                RefreshCommand.Execute();
            }
            catch (Exception exception)
            {
                // Catches exceptions thrown while wiring the commands or starting the first
                // refresh. Errors inside the reload itself are handled in
                // UpdateCAENumbersListAsync.
                exception.DisplayAlertResult(R.String.VelteNia_PresentationCAENumberPageViewModelInitializationFailed,
                    R.String.VelteNia_ConstantStr_OK);
            }
        }

        #endregion

        #region Properties

        public AsyncReactiveCommand RefreshCommand
        {
            get
            {
                return _refreshCommand;
            }
        }

        public ReactiveCollection<IxvarelUser> AllCaeNumbers
        {
            get
            {
                return _caeNumbersList;
            }
        }

        public ReactiveProperty<bool> HasCaeNumbers
        {
            get => _hasCaeNumbers;
            set => _hasCaeNumbers = value;
        }

        public ReactiveCommand<IxvarelUser> ItemTappedCommand
        {
            get
            {
                return _itemTappedCommand;
            }
        }

        public ReactiveCommand SignOutTappedCommand
        {
            get
            {
                return _signOutTappedCommand;
            }
        }

        #endregion

        #region Commands Implementation

        async Task UpdateCAENumbersListAsync()
        {
            // If a refresh is already running, a second request returns at once instead of
            // queueing, so two loads never interleave their Clear and AddRange.
            if (IsBusy.Value.Equals(true))
            {
                return;
            }

            IsBusy.Value = true;

            try
            {
                // The list is cleared before the service call, so it is empty while loading and
                // stays empty if the call throws.
                _caeNumbersList.Clear();

                var storedUsers = await _authenticationService.GetCAENumbers();

                // Sorted ascending by FullName: users named Zed and Ann are listed as Ann, then
                // Zed.
                _caeNumbersList.AddRange(storedUsers.ToArray().OrderBy(user => user.FullName));
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(R.String.VelteNia_PresentationUpdateCAENumbersListAsyncFailedToLoadCaeNumbers,
                    R.String.VelteNia_ConstantStr_OK);
            }

            finally
            {
                // Runs on success and on failure. Because the list was cleared first, a failed
                // load leaves HasCaeNumbers false. IsBusy is released last, which opens the guard
                // again.
                HasCaeNumbers.Value = _caeNumbersList.Any();

                IsBusy.Value = false;
            }
        }

        async Task ChangeCaeNumberAsync(IxvarelUser selectedCaeNumber)
        {
            try
            {
                // The prompt joins a prefix text, the tapped user's full name and a question-mark
                // text. The no text is the cancel button and the all-caps yes text is the only
                // other choice.
                string answer = await Application.Current.MainPage.DisplayActionSheet(
                    R.String.VelteNia_PresentationConfirmChangingCaeNumberAsyncErQSureToChangeToTheCaeNumber + selectedCaeNumber.FullName + R.String.VelteNia_PresentationConfirmChangingCaeNumberAsyncQMark,
                    R.String.VelteNia_ConstantStr_NO, R.String.VelteNia_PresentationConfirmChangingCaeNumberAsyncYesAllCaps);

                // A null answer leaves the credentials untouched, the same as choosing No.
                if (answer == null || answer == R.String.VelteNia_ConstantStr_NO)
                {
                    return;
                }

                // The current credentials are read before they are deleted, so the username can be
                // carried into the new login.
                var storedCredentials = await _authenticationService.GetCredentials();

                _authenticationService.DeleteCredentials();

                await _authenticationService.SaveCredentialsAsync(new Login
                {
                    Username = storedCredentials.Username,
                    CAENumber = selectedCaeNumber.CAENumber
                });

                // Setting MainPage instead of pushing replaces the whole navigation stack, so
                // sign-in starts over with the new CAE number.
                Application.Current.MainPage = new SigningInPage();
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(R.String.VelteNia_PresentationConfirmChangingCaeNumberAsyncFailedToChangeCaeNumber,
                    R.String.VelteNia_ConstantStr_OK);
                // Any failure, including one after the credentials were deleted, falls back to a
                // new sign-in page wrapped in a navigation page.
                Application.Current.MainPage = new NavigationPage(new SignInPage());
            }
        }

        async Task SignOutAsync()
        {
            // Sign-out only pushes SignOutPage onto the navigation stack; this view model does
            // nothing else to sign the user out.
            await PushAsync(new SignOutPage());
        }

        #endregion
    }
}
