/*
 * Sign-out screen: when shown, it hides the navigation bar, tints the status bar grey, waits 500
 * ms, then runs the view model's logout command.
 */
namespace VelteNia.Presentation.Pages.Signing
{
    using System;
    using System.Threading.Tasks;

    using VelteNia.Presentation.Extensions;
    using VelteNia.Presentation.Themes;
    using VelteNia.Presentation.ViewModels;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignOutPage : ViewPage<SignOutPageViewModel>
    {
        public SignOutPage()
        {
            this.InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            this.ColorStatusBar(IxvarelColors.GreyBackground);

            base.OnAppearing();

            // Awaiting frees the UI thread for half a second, so logout starts only after the page
            // has been shown.
            await Task.Delay(500);

            ViewModel.LogOutCommand.Execute();
        }
    }
}
