using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json.Linq;
using VelteNia.Business.Contracts;
using VelteNia.Droid;
using VelteNia.Presentation;
using VelteNia.Presentation.Configuration;
using VelteNia.Presentation.Pages;
using VelteNia.Presentation.Pages.Gigs;
using VelteNia.Presentation.Pages.Menu;
using VelteNia.Presentation.Pages.Signing;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;
using static VelteNia.Screens.Tests.AppDriver;

namespace VelteNia.SignIn.Tests
{
    [Collection("app")]
    public class SignInScreensTests
    {
        static string Backend => Environment.GetEnvironmentVariable("VELTENIA_BACKENDURL");

        static IAuthenticationService Auth => AppContainer.Container.Resolve<IAuthenticationService>();

        /// <summary>
        /// Every menu loads the list of its CAE numbers page as it is built; as CAECell's strings are
        /// hidden, no row can be built, so the load ends in this alert, which the user dismisses.
        /// </summary>
        static readonly object Dismisser = new object();

        static SignInScreensTests() => MessagingCenter.Subscribe<Page, AlertArguments>(Dismisser, Page.AlertSignalName, (page, args) =>
        {
            if (args.Title == "The CAE numbers could not be loaded") args.SetResult(false);
        });

        [Fact]
        public Task SignInShowsTheMenuWithTheHomePageTitledWithTheUsersName() => OnMain(async () =>
        {
            var (_, home) = await SignIn("ann.murphy");

            Assert.IsType<MenuPage>(Application.Current.MainPage);
            Assert.Equal("Ann Murphy", home.Title);
            Assert.Contains(home.Descendants().OfType<Label>(), label => label.Text == "Ann Murphy");
            var saved = await Auth.GetCredentials();
            Assert.Equal(("ann.murphy", "00512345671"), (saved.Username, saved.CAENumber));
        });

        [Fact]
        public Task AFailedSignInShowsItsErrorStaysAndASecondTapWhileBusyDoesNothing() => OnMain(async () =>
        {
            var (activity, page) = await AtSignIn("nobody");
            using var console = new ConsoleCapture();
            var button = page.FindByName<Button>("SignInButton");
            Click(button);
            Click(button);

            var error = page.FindByName<Label>("SignInErrorLabel");
            await WaitFor(() => error.Text?.Contains("No account for nobody"), "the error on the page");
            await Task.Delay(300);
            Assert.True(error.IsVisible && button.IsEnabled);
            Assert.Same(page, activity.ShownPages.Last());
            Assert.Single(console.Lines, line => line.StartsWith("[Exception] ApiException") && line.Contains("No account for nobody"));
            Assert.Empty(await App.AuthenticationClient.GetAccountsAsync());
        });

        [Fact]
        public Task StartingAgainSignedInGoesThroughSigningInStraightToTheMenu() => OnMain(async () =>
        {
            await SignIn("ann.murphy");

            var activity = Start();
            await AtHome(activity);
            Assert.Equal(new[] { typeof(SigningInPage), typeof(ContentPage), typeof(HomePage) }, activity.ShownPages.Select(p => p.GetType()));
        });

        [Fact]
        public Task SignInWithGoogleOpensTheBrowser() => OnMain(async () =>
        {
            var (_, page) = await AtSignIn("ann.murphy");
            using var console = new ConsoleCapture();

            Tap(page.FindByName<View>("GoogleSignInButton"));
            await WaitFor(() => console.Lines.Contains($"Browser: open {Backend}signin/google"), "the browser");
        });

        [Fact]
        public Task HomeCountsDownToTheBackendsDeadlineAndItsTilesOpenTheGigListAndANewGig() => OnMain(async () =>
        {
            var (activity, home) = await SignIn("ann.murphy");
            var deadline = JObject.Parse(await new HttpClient().GetStringAsync(Backend + "api/DeadLine"));
            var fetched = DateTime.UtcNow;
            var counts = home.Descendants().OfType<Label>().Where(label => label.FontAttributes == FontAttributes.Bold).ToList();

            string[] Expected()
            {
                // Rounded up to the next minute.
                var left = deadline.Value<DateTime>("Value") - deadline.Value<DateTime>("ServerTimeStamp") - (DateTime.UtcNow - fetched) + TimeSpan.FromMinutes(1);
                return new[] { left.Days, left.Hours, left.Minutes }.Select(n => n.ToString("00")).ToArray();
            }
            await WaitFor(() => counts.Select(label => label.Text).SequenceEqual(Expected()), "days, hours and minutes left");
            counts[2].Text = "--";
            await WaitFor(() => counts[2].Text == Expected()[2], "the countdown to move on");

            var tiles = home.Descendants().OfType<RelativeLayout>().Where(layout => layout.GestureRecognizers.Count > 0).ToList();
            Tap(tiles[0]);
            await WaitForPage<GigListPage>(activity);
            await home.Navigation.PopAsync();
            Tap(tiles[1]);
            await WaitForPage<GigFormPage>(activity);
        });

        [Fact]
        public Task EachMenuItemDoesWhatItSaysAndTheFooterAsksBeforeOpeningTheStore() => OnMain(async () =>
        {
            var (activity, _) = await SignIn("ann.murphy");
            var menu = (MenuPage)Application.Current.MainPage;
            var account = (await App.AuthenticationClient.GetAccountsAsync()).Single();
            var token = Uri.EscapeDataString((await App.AuthenticationClient.AcquireTokenSilent(new string[0], account).ExecuteAsync()).AccessToken);
            using var console = new ConsoleCapture();

            // The platform cannot show this page's rows (CAECell's strings are hidden), but it is pushed.
            Choose("CAE Numbers");
            await WaitFor(() => menu.Detail.Navigation.NavigationStack.Last() as CAENumberPage, "the CAE numbers page");
            await menu.Detail.Navigation.PopAsync();
            foreach (var (item, path) in new[] { ("Dashboard", "dashboard"), ("Dashboard Guide", "dashboard-guide"), ("Transaction History", "transaction-history") })
            {
                Choose(item);
                await WaitFor(() => console.Lines.Contains($"Browser: open {Backend}portal/{path}?token={token}"), item);
            }
            foreach (var (item, type) in new[] { ("Guide", typeof(WebViewPage)), ("Information", typeof(InformationPage)) })
            {
                Choose(item);
                Assert.Equal(item, (await WaitFor(() => activity.ShownPages.Last().GetType() == type ? activity.ShownPages.Last() : null, item)).Title);
                // Chosen again while it is shown, the page just stays.
                Choose(item);
                await menu.Detail.Navigation.PopAsync();
            }
            Assert.DoesNotContain(console.Lines, line => line.StartsWith("Alert: Error"));

            var asked = AnswerNextAlert(true, "New version available");
            Tap(menu.FindByName<Label>("LinkImage"));
            Assert.Equal(("Update now", "Close"), ((await asked).Accept, (await asked).Cancel));
            await WaitFor(() => console.Lines.Contains($"Launcher: open {Backend}store/android"), "the store");

            Choose("Sign Out");
            await SignedOut(activity);
        });

        [Fact]
        public Task ChoosingAnotherCaeNumberAsksAndOnYesSignsInAgainUnderIt() => OnMain(async () =>
        {
            var (activity, _) = await SignIn("ann.murphy");
            // The page binds this view model; it cannot show its rows here (CAECell's strings are hidden).
            var caeNumbers = new CAENumberPageViewModel(Auth);
            await WaitFor(() => caeNumbers.AllCaeNumbers.Count == 2, "the CAE numbers");
            var trio = caeNumbers.AllCaeNumbers.Single(user => !user.IsActive);
            Assert.Equal("The Murphy Trio", trio.FullName);

            var no = AnswerSheet("NO");
            caeNumbers.ItemTappedCommand.Execute(trio);
            Assert.StartsWith("Are you sure you want to change to the CAE number of The Murphy Trio", (await no).Title);
            await Task.Delay(300);
            Assert.Equal("00512345671", (await Auth.GetCredentials()).CAENumber);
            Assert.IsType<HomePage>(activity.ShownPages.Last());

            var yes = AnswerSheet("YES");
            caeNumbers.ItemTappedCommand.Execute(trio);
            await yes;
            var home = await AtHome(activity);
            Assert.Equal("The Murphy Trio", home.Title);
            var saved = await Auth.GetCredentials();
            Assert.Equal(("ann.murphy", "00512345672"), (saved.Username, saved.CAENumber));
            Tap(home.Descendants().OfType<RelativeLayout>().First(layout => layout.GestureRecognizers.Count > 0));
            var gigList = (await WaitForPage<GigListPage>(activity)).FindByName<ListView>("ListViewGigs");
            var gigs = await WaitFor(() => gigList.ItemsSource?.Cast<BDO.Gigs.Gig>().ToList() is { Count: > 0 } shown ? shown : null, "the gigs");
            Assert.All(gigs, gig => Assert.Equal("The Murphy Trio", gig.PerformingAs));

            caeNumbers.SignOutTappedCommand.Execute();
            await SignedOut(activity);
        });

        [Fact]
        public Task CaeNumbersAreListedByName() => OnMain(async () =>
        {
            await SignIn("siobhan.kelly");
            var caeNumbers = new CAENumberPageViewModel(Auth);
            await WaitFor(() => caeNumbers.AllCaeNumbers.Count == 3, "the CAE numbers");
            Assert.Equal(new[] { "Kelly Quartet", "Siobhan Kelly", "Siobhan Kelly Band" }, caeNumbers.AllCaeNumbers.Select(user => user.FullName));
        });

        [Fact]
        public Task InformationListsItsItemsOpensPagesAndOpensLinksOnlyOnAccept() => OnMain(async () =>
        {
            var (activity, _) = await SignIn("ann.murphy");
            Choose("Information");
            var list = (await WaitForPage<InformationPage>(activity)).FindByName<ListView>("InfoListView");
            var items = list.ItemsSource.Cast<InfoItem>().ToList();
            // The version is the one in the Android manifest; this run is a beta.
            Assert.Equal(new[] { "Terms of Use", "Privacy Policy", "Legal Notice", "Imprint", "Accessibility", "Complaint Procedure", "Version 1.0 Beta", $"© {DateTime.Now.Year} VelteNia" },
                items.Select(item => item.Text));
            using var console = new ConsoleCapture();

            list.NotifyRowTapped(0, null);
            Assert.Equal("Terms of Use", (await WaitForPage<WebViewPage>(activity)).Title);
            await list.Navigation.PopAsync();

            var declined = AnswerNextAlert(false, "Open link");
            list.NotifyRowTapped(4, null);
            Assert.Contains($"{Backend}accessibility", (await declined).Message);
            var accepted = AnswerNextAlert(true, "Open link");
            list.NotifyRowTapped(4, null);
            await accepted;
            await WaitFor(() => console.Lines.Contains($"Launcher: open {Backend}accessibility"), "the link opened");
            Assert.Single(console.Lines, line => line.StartsWith("Launcher:"));
        });

        [Fact]
        public Task TheWebViewPageLoadsItsAddressWithTheSpinnerWhileNavigating() => OnMain(async () =>
        {
            var (activity, _) = await SignIn("ann.murphy");
            Choose("Guide");
            var page = await WaitForPage<WebViewPage>(activity);
            var webView = page.FindByName<WebView>("WebView");
            var spinner = page.FindByName<ActivityIndicator>("Spinner");

            var url = ((UrlWebViewSource)webView.Source).Url;
            Assert.Equal($"{Backend}guide/n3", url);
            ((IWebViewController)webView).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, webView.Source, url));
            Assert.Equal((true, false), (spinner.IsVisible, webView.IsVisible));
            ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, webView.Source, url, WebNavigationResult.Success));
            Assert.Equal((false, true), (spinner.IsVisible, webView.IsVisible));
        });

        [Fact]
        public Task SignOutRemovesEveryAccountAndReturnsToSignIn() => OnMain(async () =>
        {
            var (activity, _) = await SignIn("ann.murphy");
            Environment.SetEnvironmentVariable("VELTENIA_SIGNINUSER", "liam.byrne");
            await App.AuthenticationClient.AcquireTokenInteractive(new string[0]).ExecuteAsync();

            Choose("Sign Out");
            await SignedOut(activity);
            Assert.Empty(await App.AuthenticationClient.GetAccountsAsync());
        });

        /// <summary>
        /// A fresh start with nobody signed in to the sign-in service, the setting naming user.
        /// </summary>
        static async Task<(MainActivity, SignInPage)> AtSignIn(string user)
        {
            Environment.SetEnvironmentVariable("VELTENIA_SIGNINUSER", user);
            foreach (var account in App.AuthenticationClient == null ? new Microsoft.Identity.Client.IAccount[0] : (await App.AuthenticationClient.GetAccountsAsync()).ToArray())
            {
                await App.AuthenticationClient.RemoveAsync(account);
            }
            var activity = Start();
            return (activity, await WaitForPage<SignInPage>(activity));
        }

        static async Task<(MainActivity, HomePage)> SignIn(string user)
        {
            var (activity, page) = await AtSignIn(user);
            Click(page.FindByName<Button>("SignInButton"));
            return (activity, await AtHome(activity));
        }

        /// <summary>
        /// The home page, once the menu has loaded the list of its CAE numbers page, so that no load
        /// outlives the test.
        /// </summary>
        static async Task<HomePage> AtHome(MainActivity activity)
        {
            var home = await WaitFor(() => activity.ShownPages.LastOrDefault() as HomePage, "the home page");
            var caeNumbers = (CAENumberPageViewModel)((MenuPage)home.Parent.Parent).FindByName<ListView>("ListView").ItemsSource.Cast<MasterPageItem>().First().Page.BindingContext;
            await WaitFor(() => !caeNumbers.IsBusy.Value, "the menu's CAE numbers loaded");
            return home;
        }

        /// <summary>
        /// The sign-out page shows, then sign-in (after which sign-out is done with this app).
        /// </summary>
        static Task<SignInPage> SignedOut(MainActivity activity) =>
            WaitFor(() => activity.ShownPages.SkipWhile(page => !(page is SignOutPage)).OfType<SignInPage>().LastOrDefault(), "sign-in after sign-out");

        static void Click(Button button) => ((IButtonController)button).SendClicked();

        static void Tap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(view);

        static void Choose(string menuItem)
        {
            var list = ((MenuPage)Application.Current.MainPage).FindByName<ListView>("ListView");
            list.NotifyRowTapped(list.ItemsSource.Cast<MasterPageItem>().ToList().FindIndex(item => item.Title == menuItem), null);
        }

        static Task<ActionSheetArguments> AnswerSheet(string button)
        {
            var asked = new TaskCompletionSource<ActionSheetArguments>(TaskCreationOptions.RunContinuationsAsynchronously);
            var subscriber = new object();
            Subscribe<ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, args) =>
            {
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
                args.SetResult(button);
                asked.TrySetResult(args);
            });
            return asked.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// What the app prints (pages, alerts, addresses opened) while it lives.
        /// </summary>
        sealed class ConsoleCapture : IDisposable
        {
            readonly TextWriter _console = Console.Out;
            readonly StringWriter _text = new StringWriter();
            readonly TextWriter _writer;

            public ConsoleCapture() => Console.SetOut(_writer = TextWriter.Synchronized(_text));

            public string[] Lines { get { lock (_writer) return _text.ToString().Split(Environment.NewLine); } }

            public void Dispose() => Console.SetOut(_console);
        }
    }
}
