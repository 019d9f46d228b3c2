/*
 * Builds the app's side menu. The constructor puts a navigation page in the detail area, rooted at
 * a home page titled with the user's full name. It then fills the menu list and attaches a tap
 * handler to a link image. Choosing a menu entry either opens a portal page in the system browser
 * through a single sign-on call, or pushes an in-app page onto the detail navigation stack.
 * Tapping the link image offers an update and, if accepted, opens the platform's app store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelteNia.BDO.Users;
using VelteNia.Business.Contracts;
using VelteNia.Framework.Logging.Contracts;
using VelteNia.Presentation.Configuration;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Resources;
using VelteNia.Presentation.Pages.Signing;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using Microsoft.ApplicationInsights.DataContracts;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : MasterDetailPage
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ILogger _logger;
        /// <summary>
        /// Created once in the constructor and used for every portal selection.
        /// </summary>
        private readonly SingleSignIn _singleSignIn;

        public MenuPage(IAuthenticationService authenticationService, IUser user, ILogger logger)
        {
            // A failure anywhere in construction is logged, shown as an alert and rethrown, so the
            // caller never receives a half-built page.
            try
            {
                _authenticationService = authenticationService;
                _logger = logger;
                _singleSignIn = new SingleSignIn();

                // Must run before MenuPageLoad, which uses ListView and LinkImage, the elements
                // declared in the XAML.
                InitializeComponent();

                var homePage = new HomePage(null);
                // A null name part concatenates as empty, so a first name of "Ana" with a null
                // last name gives the title "Ana ".
                homePage.Title = user.FirstName + " " + user.LastName;

                var navigationPage = new NavigationPage(homePage)
                {
                    BarBackgroundColor = IxvarelColors.BluePrimary,
                    BarTextColor = Color.White,
                };

                // On Android the page background also takes the primary blue, so it matches the
                // bar.
                if (Device.RuntimePlatform == Device.Android)
                    navigationPage.BackgroundColor = IxvarelColors.BluePrimary;

                Detail = navigationPage;

                MenuPageLoad();
            }
            catch (Exception exception)
            {
                // The null-conditional stops a null logger argument from throwing a second
                // exception here.
                _logger?.LogException(exception);
                exception.DisplayAlertResult(MenuStrings.Error, MenuStrings.SomethingWentWrong);
                throw;
            }
        }

        private void MenuPageLoad()
        {
            // Each item sets either Page for an in-app screen or PortalPage for a web portal
            // screen. ListView_ItemSelected chooses its branch from that. In-app pages are built
            // once here and reused on every selection.
            ListView.ItemsSource = new List<MasterPageItem>()
            {
                new MasterPageItem
                {
                    Page = new CAENumberPage(new CAENumberPageViewModel(_authenticationService)),
                    Title = MenuStrings.Caes,
                    Icon = "ic_caenumber.png"
                },
                new MasterPageItem
                {
                    PortalPage = PortalPage.Dashboard,
                    Title = MenuStrings.Dashboard,
                    Icon = "dashboard_icon.png"
                },
                new MasterPageItem
                {
                    PortalPage = PortalPage.DashboardGuide,
                    Title = MenuStrings.DashboardGuide,
                    Icon = "ic_dashboard_guide.png"
                },
                new MasterPageItem
                {
                    PortalPage = PortalPage.TransactionHistory,
                    Title = MenuStrings.TransactionHistory,
                    Icon = "history_icon.png"
                },
                new MasterPageItem
                {
                    Page = new WebViewPage(MenuStrings.ImroguidN3, Constants.Endpoints.IxvarelGuideN3Link),
                    Title = MenuStrings.ImroguidN3,
                    Icon = "ic_language.png"
                },
                new MasterPageItem
                {
                    Page = new InformationPage(),
                    Title = MenuStrings.Information,
                    Icon = "info_icon.png",
                },
                new MasterPageItem
                {
                    Page = new SignOutPage(),
                    Title = MenuStrings.SignOut,
                    Icon = "sign_out_icon.png",
                }
            };

            // Called only once, from the constructor. Each call adds another recognizer, so a
            // repeat would run TapLink twice per tap.
            SetImageRecognizer();
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // Clearing SelectedItem lets the same entry be chosen again. The nested
                // ItemSelected event this raises carries null, fails the pattern match and does
                // nothing.
                if (e.SelectedItem is MasterPageItem masterPageItem)
                {
                    ((ListView)sender).SelectedItem = null;
                    IsPresented = false;

                    if (masterPageItem.IsPortalPage)
                    {
                        _logger.LogTrace(MenuStrings.Transactions, masterPageItem.PortalPage, SeverityLevel.Information);
                        // GoToPage is awaited first to produce the address that the browser then
                        // opens.
                        await Browser.OpenAsync(await _singleSignIn.GoToPage(masterPageItem.PortalPage), BrowserLaunchMode.SystemPreferred);
                    }

                    else if (masterPageItem.IsPage)
                    {
                        IsPresented = false;
                        // Each menu item holds one page instance created in MenuPageLoad, so a
                        // page already on the stack is not pushed again.
                        if (!Detail.Navigation.NavigationStack.Contains(masterPageItem.Page))
                            await Detail.Navigation.PushAsync(masterPageItem.Page);
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are shown here and not rethrown, because an exception leaving an async
                // void handler cannot be caught by any caller.
                await exception.DisplayAlert(MenuStrings.Error, MenuStrings.SomethingWentWrong);
            }
        }

        void SetImageRecognizer()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += TapLink;
            LinkImage.GestureRecognizers.Add(tapGestureRecognizer);
        }

        private async void TapLink(object sender, EventArgs e)
        {
            // Any platform other than Android gets the Apple store link.
            var uri = Device.RuntimePlatform == Device.Android ? new Uri(Constants.Endpoints.AndroidStore) : new Uri(Constants.Endpoints.AppleStore);

            // DisplayAlert returns true for the accept button, UpdateNow, which opens the store.
            bool answer = await DisplayAlert(MenuStrings.NewUpdate, MenuStrings.NewUpdateDescription, MenuStrings.UpdateNow, MenuStrings.CloseApp);
            if (answer)
                await Launcher.OpenAsync(uri);
        }
    }
}
