/*
 * Builds a sign-in screen whose only shown action opens a Google sign-in URL in the system
 * browser. The constructor hides the navigation bar, tints the status bar grey, loads the XAML and
 * then attaches a tap handler to the Google button. Each time the page appears, it recolours the
 * main page's navigation bar depending on the platform. A tap runs LaunchGoogleAuth, which uses
 * the view model's busy flag to ignore taps while a launch is pending.
 */
using System;
using System.Threading.Tasks;
using VelteNia.Business.Contracts;
using VelteNia.Framework;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Resources;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using NControl.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Signing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInPage : ViewPage<SignInPageViewModel>
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly SignInPageViewModel _viewModel;

        public SignInPage()
        {
            
            _viewModel = ViewModel;
            try
            {
                NavigationPage.SetHasNavigationBar(this, false);
                StatusBarEffect.SetBackgroundColor(IxvarelColors.GreyBackground);
                Effects.Add(new StatusBarEffect());
                // Must run before GoogleSignInCommand, because GoogleSignInButton only exists once
                // the XAML has been loaded.
                InitializeComponent();
                GoogleSignInCommand();
            }
            catch (Exception e)
            {
                e.DisplayAlertResult(AppResources.LaunchAlertEn , AppResources.OkEn);
            }


        }


        protected override void OnAppearing()
        {
            // On iOS the bar becomes BluePrimary; on any other platform it becomes GreyBackground.
            var barColor = Device.RuntimePlatform == Device.iOS ? IxvarelColors.BluePrimary : IxvarelColors.GreyBackground;
            
            // The colours go on Application.Current.MainPage, not on this page, so they apply to
            // whatever page is the current root.
            Application.Current.MainPage.SetValue(NavigationPage.BarBackgroundColorProperty, barColor);
            Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);

            // Replaces the StatusBarEffect added in the constructor or at the last appearance.
            this.ColorStatusBar(IxvarelColors.GreyBackground);
            base.OnAppearing();
        }

        private void GoogleSignInCommand()
        {
            try
            {
                // The URL is read once, when the handler is wired, and the tap lambda keeps that
                // value.
                var url = AppResources.GoogleUrlEn;


                GoogleSignInButton.GestureRecognizers.Add(
                    new TapGestureRecognizer
                    {
                        Command = new Command(async () => { await LaunchGoogleAuth(url); })
                    });
            }
            catch (Exception e)
            {
                ViewModel.LogException(e);
                e.DisplayAlertResult(AppResources.LoginAlertEn , AppResources.OkEn);
            }



        }
        private async Task LaunchGoogleAuth(string url)
        {
            // A busy view model skips the browser and leaves the busy flag to whoever set it.
            if (ViewModel.IsBusy.Value)
            {
                return;
            }
            ViewModel.IsBusy.Value = true;
            // The local copy lets the finally block hide the same element that was shown here.
            var tappedImage = TappedImage;
            tappedImage.IsVisible = true;

            try
            {
                // Only the browser launch is awaited, not the sign-in itself, so the busy flag
                // clears once the browser has opened.
                await Browser.OpenAsync(url,BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception e)
            {
                ViewModel.LogException(e);

              await  e.DisplayAlertResult(AppResources.LoginAlertEn , AppResources.OkEn);
            }
            finally
            {
                    ViewModel.IsBusy.Value = false;
                    // The label shows only while the browser launch is awaited; it is hidden again
                    // whether the launch succeeds or fails.
                    tappedImage.IsVisible = false;
            }
        }

        /// <summary>
        /// Shows TappedImage on touch; nothing in this method hides it again.
        /// </summary>
        private void OnTapped(object sender, System.Collections.Generic.IEnumerable<NGraphics.Point> points)
        {
            TappedImage.IsVisible = true;
        }
    }
}
