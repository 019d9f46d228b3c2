/*
 * Shows a sign-in page that, on Android, passes a root check result to App before testing
 * App.IsDisabled; a disabled app hides the page, shows an alert and calls App.Exit, otherwise the
 * view model's appearing logic runs.
 */
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Signing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SigningInPage : ViewPage<SigningInPageViewModel>
    {
        public SigningInPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            // Runs before App.IsDisabled is read, so that test sees this check's result.
            CheckRoot();

            if (App.IsDisabled)
            {
                // Hides the page content while the alert is shown.
                IsVisible = false;
                await DisplayAlert("Detected!", "Your device is Compromised.", "ok");
                App.Exit();
            }
            
            await ViewModel.OnAppearing();
        }

        private void CheckRoot()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // Only Android asks the IRootCheck dependency service; other platforms skip the
                // call entirely.
                App.DisableIfCompromised(DependencyService.Get<Contracts.IRootCheck>().Check());
            }
        }
    }
}
