using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json;
using VelteNia.Backend;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.SetLists;
using VelteNia.BDO.Works;
using VelteNia.Business.Authentication;
using VelteNia.Business.Contracts;
using VelteNia.Droid;
using VelteNia.Framework.Enums;
using VelteNia.Presentation.Configuration;
using VelteNia.Presentation.Controls;
using VelteNia.Presentation.Pages.Gigs;
using VelteNia.Presentation.Pages.Menu;
using VelteNia.Presentation.Pages.Signing;
using VelteNia.Presentation.Resources;
using VelteNia.Presentation.ViewModels;
using VelteNia.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Xunit;
using static VelteNia.Screens.Tests.AppDriver;

namespace VelteNia.Screens.Tests
{
    [Collection("app")]
    public class GigListTests
    {
        private const string Ann = "00512345671";
        private readonly HttpClient _backend;

        public GigListTests(BackendFixture fixture)
        {
            _backend = new HttpClient { BaseAddress = new Uri(fixture.Backend.Urls.First()) };
        }

        [Fact]
        public Task MyGigsListsEveryGigHeldWithItsPlace() => OnMain(async () =>
        {
            var (_, page, vm) = await OpenMyGigs(await SignIn());
            var held = await Held();

            Assert.True(held.Count > 10);
            Assert.Equal(Ids(held), Ids(vm.Gigs));
            Assert.All(vm.Gigs.Where(g => g.Venue.HasGooglePlaceId), g => Assert.Equal(g.Venue.GooglePlaceId, g.Venue.GooglePlaceDetail.PlaceId));
            Assert.True(GigsView(page).IsVisible);
        });

        [Fact]
        public Task ACaeNumberWithoutGigsShowsNoGigs() => OnMain(async () =>
        {
            var (_, page, vm) = await OpenMyGigs(await SignIn("siobhan.kelly"));

            Assert.Empty(vm.Gigs);
            Assert.False(GigsView(page).IsVisible);
            Assert.Contains(Texts(page), t => t == "No gigs found");
        });

        [Fact]
        public Task ALoadThatFailsIsShownWithNoGigs() => OnMain(async () =>
        {
            await using var lost = BackendServer.Start("http://127.0.0.1:0");
            var backendUrl = Environment.GetEnvironmentVariable("VELTENIA_BACKENDURL");
            Environment.SetEnvironmentVariable("VELTENIA_BACKENDURL", lost.Urls.First());
            (MainActivity, HomePage) home;
            try { home = await SignIn(); }
            finally { Environment.SetEnvironmentVariable("VELTENIA_BACKENDURL", backendUrl); }
            await lost.StopAsync();

            // The menu's and home page's own loads from the stopped backend show alerts too.
            var asked = AnswerNextAlert(true, AppText.LoadGigsFailed);
            var (_, page, vm) = await OpenMyGigs(home);

            Assert.StartsWith(AppText.LoadGigsFailed, (await asked).Title);
            Assert.True(vm.NoGigs.Value);
            Assert.False(GigsView(page).IsVisible);
        });

        [Fact]
        public Task SearchKeepsTheGigsWhoseVenueNameHoldsTheText() => OnMain(async () =>
        {
            var (_, page, vm) = await OpenMyGigs(await SignIn());
            var held = await Held();
            var searchButton = (IMenuItemController)page.ToolbarItems[1];
            var searchBar = page.FindByName<SearchBar>("SearchBarGigs");

            searchButton.Activate();
            searchBar.Text = "sALT hOUSE";
            Assert.Equal(Ids(held.Where(g => g.Venue.Name == "The Salt House")), Ids(vm.Gigs));

            searchButton.Activate();
            Assert.False(searchBar.IsVisible);
            Assert.Equal(Ids(held), Ids(vm.Gigs));
        });

        [Fact]
        public Task TheFilterButtonFiltersByStatusOrDateAndClearsOnTheNextTap() => OnMain(async () =>
        {
            var (_, page, vm) = await OpenMyGigs(await SignIn());
            var held = await Held();
            var filterButton = (IMenuItemController)page.ToolbarItems[0];

            var asked = Answer(Strings.GigListPage_ShowFilterActionSheet_StatusFilterText, GigStatus.Pending.ToFriendlyString());
            filterButton.Activate();
            await asked;
            Assert.Equal(Ids(held.Where(g => g.Status == GigStatus.Pending)), Ids(vm.Gigs));
            filterButton.Activate();
            Assert.Equal(Ids(held), Ids(vm.Gigs));

            var filter = new DateFilter();
            asked = Answer(Strings.GigListPage_ShowFilterActionSheet_DateFilterText, filter.LastYear.Text, true);
            filterButton.Activate();
            await asked;
            Assert.Equal(Ids(held.Where(g => g.PerfDate > DateTime.Today.AddDays(-365))), Ids(vm.Gigs));
            filterButton.Activate();
            Assert.Equal(Ids(held), Ids(vm.Gigs));

            await AddGig("Refresh Hall");
            held = await Held();
            ((IListViewController)GigsView(page)).SendRefreshing();
            await WaitFor(() => !vm.IsLoading.Value && Ids(vm.Gigs).SequenceEqual(Ids(held)), "the list reloaded");
        });

        [Fact]
        public Task EachRowShowsItsGigAndHandsItToTheRowCommands() => OnMain(async () =>
        {
            var (activity, page, vm) = await OpenMyGigs(await SignIn());
            page.FindByName<SearchBar>("SearchBarGigs").Text = "salt house";

            foreach (var gig in vm.Gigs.ToList())
            {
                var cell = Row(page, gig.Id);
                Assert.Subset(Texts(cell.View).ToHashSet(), new HashSet<string> { gig.Venue.Name, gig.PerfDateString, gig.StatusAndRejectReasonString });
                Assert.Equal(new[] { gig.IsEditable, true, gig.IsEditable }, Buttons(cell).Select(b => b.IsVisible));
                Assert.Equal(gig.IsEditable ? new[] { "Edit", "Copy", "Delete" } : new[] { "Copy" }, cell.ContextActions.Select(m => m.Text));
                Assert.All(cell.ContextActions, m => Assert.Same(gig, m.CommandParameter));

                var form = await Next<GigFormPage>(activity, () => Buttons(Row(page, gig.Id))[1].SendClicked());
                Assert.Equal((PageMode.Repeat, gig.Venue.Name), (Form(form).Mode, Form(form).Gig.Value.Venue.Name));
                await form.Navigation.PopAsync();
                if (!gig.IsEditable) continue;

                form = await Next<GigFormPage>(activity, () => Buttons(Row(page, gig.Id))[0].SendClicked());
                Assert.Equal((PageMode.Edit, gig.Id), (Form(form).Mode, Form(form).Gig.Value.Id));
                await form.Navigation.PopAsync();
                var asked = Answer(AppText.No);
                Buttons(Row(page, gig.Id))[2].SendClicked();
                Assert.Contains(gig.Venue.Name, (await asked).Single());
            }

            // A recycled row rebound to another gig offers that gig's items only.
            var recycled = Row(page, vm.Gigs.First(g => g.IsEditable).Id);
            recycled.BindingContext = vm.Gigs.First(g => !g.IsEditable);
            Assert.Equal(new[] { "Copy" }, recycled.ContextActions.Select(m => m.Text));
        });

        [Fact]
        public Task TappingAGigShowsItsSetListMapAndPromotersPage() => OnMain(async () =>
        {
            var (activity, page, vm) = await OpenMyGigs(await SignIn());
            var list = GigsView(page);
            var placed = vm.Gigs.First(g => g.Venue.HasGooglePlaceId && g.PromotorEventUri != null);

            var display = await Next<GigDisplayPage>(activity, () => list.NotifyRowTapped(vm.Gigs.IndexOf(placed), null));
            var setList = JsonConvert.DeserializeObject<SetList>(await _backend.GetStringAsync("api/SetList?ixvarelProductNumber=" + placed.IXVARELSetListNumber));
            var works = display.FindByName<ListView>("ListView");
            Assert.Equal(setList.Works.Select(w => w.Title), ((ITemplatedItemsView<Cell>)works).TemplatedItems.Select(c => Texts(((ViewCell)c).View).First()));
            var pin = display.FindByName<Map>("amazinGigMap").Pins.Single();
            Assert.Equal((placed.Venue.GooglePlaceDetail.Latitude, placed.Venue.GooglePlaceDetail.Longitude), (pin.Position.Latitude, pin.Position.Longitude));
            Assert.False(display.FindByName<Label>("MapUnavailable").IsVisible);
            var sheet = display.FindByName<StackLayout>("ExtendedBottomSheet");
            Assert.NotEmpty(sheet.Children.OfType<Label>().Single().Text);
            Assert.Contains("Browser: open " + placed.PromotorEventUri, Printed(() => ((TapGestureRecognizer)sheet.GestureRecognizers.Last()).SendTapped(sheet)));

            await display.Navigation.PopAsync();
            var unplaced = vm.Gigs.First(g => !g.Venue.HasGooglePlaceId && g.PromotorEventUri == null);
            display = await Next<GigDisplayPage>(activity, () => list.NotifyRowTapped(vm.Gigs.IndexOf(unplaced), null));
            Assert.True(display.FindByName<Label>("MapUnavailable").IsVisible);
            Assert.NotEmpty(display.FindByName<Label>("MapUnavailable").Text);
            Assert.False(display.FindByName<Map>("amazinGigMap").IsEnabled);

            // With no promoter's page to open, the sheet says so and can be tapped again.
            sheet = display.FindByName<StackLayout>("ExtendedBottomSheet");
            var oops = AnswerNextAlert(true, "Oops");
            ((TapGestureRecognizer)sheet.GestureRecognizers.Last()).SendTapped(sheet);
            await oops;
            Assert.True(sheet.IsEnabled);
        });

        [Fact]
        public Task ACopySubmittedFromTheDisplayPageIsAdded() => OnMain(async () =>
        {
            var home = await SignIn();
            var copied = await AddGig("Copy Hall");
            var (activity, page, _) = await OpenMyGigs(home);

            var display = await ThroughForm(activity, () => Buttons(Row(page, copied.Id))[1].SendClicked(),
                form => form.FindByName<NullableDatePicker>("PlaceTime").Date = DateTime.Today.AddDays(-1));
            var asked = await Submit(display, true, true);

            Assert.Equal(new[] { "Submit gig | Send this gig to IXVAREL HQ?", "IXVAREL HQ Itinerary | Action Successful!" }, asked);
            await WaitFor(() => activity.ShownPages.Last() is HomePage, "the root page");
            var added = (await Held()).Single(g => g.Venue.Name == "Copy Hall" && g.Id != copied.Id);
            Assert.Equal(DateTime.Today.AddDays(-1), added.PerfDate.Date);
        });

        [Fact]
        public Task AnEditSubmittedFromTheDisplayPageUpdatesTheGig() => OnMain(async () =>
        {
            var home = await SignIn();
            var edited = await AddGig("Edit Hall");
            var (activity, page, _) = await OpenMyGigs(home);

            var display = await ThroughForm(activity, () => Buttons(Row(page, edited.Id))[0].SendClicked(), form => Form(form).Gig.Value.Venue.Stage = "Back room");
            await Submit(display, true, true);

            await WaitFor(() => activity.ShownPages.Last() is HomePage, "the root page");
            Assert.Equal("Back room", (await Held()).Single(g => g.Id == edited.Id).Venue.Stage);
        });

        [Fact]
        public Task ASubmitThatFailsShowsTheErrorAndKeepsThePage() => OnMain(async () =>
        {
            var home = await SignIn();
            var edited = await AddGig("Gone Hall");
            var (activity, page, _) = await OpenMyGigs(home);
            var display = await ThroughForm(activity, () => Buttons(Row(page, edited.Id))[0].SendClicked());
            await DeleteOnBackend(edited);

            var asked = await Submit(display, true, true);

            Assert.Contains("Gig " + edited.Id + " not found", asked[1]);
            Assert.Same(display, activity.ShownPages.Last());
        });

        [Fact]
        public Task TheDeleteModeRemovesTheGigAsItsButtonSays() => OnMain(async () =>
        {
            var (activity, home) = await SignIn();
            var gig = await AddGig("Removed Hall");
            gig.SetList = new SetList();
            var display = await Next<GigDisplayPage>(activity, () => home.Navigation.PushAsync(
                new GigDisplayPage(new GigDisplayPageViewModel(AppContainer.Container.Resolve<IService<Gig>>(), gig, PageMode.Delete))));

            Assert.Equal("REMOVE FROM IXVAREL HQ ITINERARY", display.FindByName<StackLayout>("ExtendedBottomSheet").Children.OfType<Button>().Single().Text);
            await Submit(display, true, true);

            Assert.DoesNotContain(gig.Id, Ids(await Held()));
        });

        [Fact]
        public Task DeleteAsksAndRemovesTheGigOnlyOnYes() => OnMain(async () =>
        {
            var home = await SignIn();
            var gig = await AddGig("Delete Hall");
            var (_, page, vm) = await OpenMyGigs(home);

            var asked = Answer(AppText.No);
            Buttons(Row(page, gig.Id))[2].SendClicked();
            Assert.StartsWith(AppText.AreYouSure, (await asked).Single());
            Assert.Contains(gig.Id, Ids(vm.Gigs));
            Assert.Contains(gig.Id, Ids(await Held()));

            asked = Answer(AppText.Yes);
            Buttons(Row(page, gig.Id))[2].SendClicked();
            await asked;
            await WaitFor(() => vm.Gigs.All(g => g.Id != gig.Id), "the gig gone from the list");
            Assert.DoesNotContain(gig.Id, Ids(await Held()));
        });

        [Fact]
        public Task ADeleteThatFailsIsShownAndKeepsTheGig() => OnMain(async () =>
        {
            var home = await SignIn();
            var gig = await AddGig("Deleted Elsewhere Hall");
            var (_, page, vm) = await OpenMyGigs(home);
            await DeleteOnBackend(gig);

            var asked = Answer(AppText.Yes, true);
            Buttons(Row(page, gig.Id))[2].SendClicked();

            Assert.StartsWith(AppText.DeleteGigFailed, (await asked)[1]);
            Assert.Contains(gig.Id, Ids(vm.Gigs));
        });

        /// <summary>Signs user in on the sign-in page and gives the home page.</summary>
        private static async Task<(MainActivity, HomePage)> SignIn(string user = "ann.murphy")
        {
            Environment.SetEnvironmentVariable("VELTENIA_SIGNINUSER", user);
            new AuthenticationService(null).DeleteCredentials();
            var activity = Start();
            ((SignInPageViewModel)(await WaitForPage<SignInPage>(activity)).BindingContext).SignInCommand.Execute();
            return (activity, await WaitForPage<HomePage>(activity));
        }

        /// <summary>Taps the home page's "My gigs" tile and waits for the list to load.</summary>
        private static async Task<(MainActivity, GigListPage, GigListPageViewModel)> OpenMyGigs((MainActivity, HomePage) home)
        {
            var tile = ((Grid)home.Item2.Content).Children.First(v => Grid.GetRow(v) == 3);
            ((TapGestureRecognizer)tile.GestureRecognizers[0]).SendTapped(tile);
            var page = await WaitForPage<GigListPage>(home.Item1);
            var vm = (GigListPageViewModel)page.BindingContext;
            await WaitFor(() => !vm.IsLoading.Value, "the gigs loaded");
            return (home.Item1, page, vm);
        }

        /// <summary>The gigs the backend holds for Ann's CAE number, as it lists them.</summary>
        private async Task<List<Gig>> Held()
            => JsonConvert.DeserializeObject<List<Gig>>(await _backend.GetStringAsync($"api/Gig?caeNumber={Ann}&start=0&count=1000"));

        /// <summary>A pending gig of today with a set list, added on the backend for the user signed in.</summary>
        private async Task<Gig> AddGig(string venue)
        {
            var gig = new Gig
            {
                PerformingAs = "Ann Murphy", PerformanceTypeTypeNo = 1,
                Venue = new Venue { Name = venue, AddressLine1 = "1 Quay Street", TownCity = "Dublin", CountryId = 1 },
                SetList = new SetList { MainTitle = venue, Works = { new Work { IXVARELWorkNumber = "W1001", WorkCode = 1001, Title = "Molly Malone", Duration = 185 } } }
            };
            var response = await _backend.PostAsync("api/Gig", Json(gig));
            return JsonConvert.DeserializeObject<Gig>(await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync());
        }

        private async Task DeleteOnBackend(Gig gig)
            => (await _backend.SendAsync(new HttpRequestMessage(HttpMethod.Delete, "api/Gig") { Content = Json(gig) })).EnsureSuccessStatusCode();

        private static StringContent Json(object body) => new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

        /// <summary>Opens the form with open, lets change fill it in and saves it: the display page.</summary>
        private static async Task<GigDisplayPage> ThroughForm(MainActivity activity, Action open, Action<GigFormPage> change = null)
        {
            var form = await Next<GigFormPage>(activity, open);
            var vm = Form(form);
            await WaitFor(() => vm.IsUnlistedVenue.Value || vm.Gig.Value.Venue.HasGooglePlaceDetail, "the form ready");
            change?.Invoke(form);
            return await Next<GigDisplayPage>(activity, () => vm.SubmitCommand.Execute(form.FindByName<NullableDatePicker>("PlaceTime")));
        }

        /// <summary>Ticks the display page's statement, presses its button and answers what is asked.</summary>
        private static async Task<List<string>> Submit(GigDisplayPage display, params object[] answers)
        {
            var sheet = display.FindByName<StackLayout>("ExtendedBottomSheet");
            var statement = sheet.Children.OfType<Label>().Single();
            ((TapGestureRecognizer)statement.GestureRecognizers.Single()).SendTapped(statement);
            var button = await WaitFor(() => sheet.Children.OfType<Button>().SingleOrDefault(b => b.IsEnabled), "Submit enabled");
            var asked = Answer(answers);
            button.SendClicked();
            return await asked;
        }

        /// <summary>Answers the next alerts (a bool each) and action sheets (a string each); gives what they asked.</summary>
        private static Task<List<string>> Answer(params object[] answers)
        {
            var queue = new Queue<object>(answers);
            var asked = new List<string>();
            var done = new TaskCompletionSource<List<string>>(TaskCreationOptions.RunContinuationsAsynchronously);
            var subscriber = new object();
            void Next<T>(string question, Action<T> answer)
            {
                lock (queue)
                {
                    if (queue.Count == 0 || !(queue.Peek() is T)) return;
                    asked.Add(question);
                }
                answer((T)queue.Dequeue());
                if (queue.Count == 0)
                {
                    MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
                    MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
                    done.TrySetResult(asked);
                }
            }
            Subscribe<AlertArguments>(subscriber, Page.AlertSignalName, (p, a) => Next<bool>(a.Title + " | " + a.Message, a.SetResult));
            Subscribe<ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) => Next<string>(a.Title, a.SetResult));
            return done.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>What act prints.</summary>
        private static string Printed(Action act)
        {
            var (console, printed) = (Console.Out, new StringWriter());
            Console.SetOut(printed);
            try { act(); }
            finally { Console.SetOut(console); }
            return printed.ToString();
        }

        private static IEnumerable<int?> Ids(IEnumerable<Gig> gigs) => gigs.Select(g => g.Id).ToList();

        private static GigFormPageViewModel Form(GigFormPage form) => (GigFormPageViewModel)form.BindingContext;

        /// <summary>The list's row of a gig.</summary>
        private static ViewCell Row(GigListPage page, int? gigId)
            => ((ITemplatedItemsView<Cell>)GigsView(page)).TemplatedItems.Cast<ViewCell>().First(c => ((Gig)c.BindingContext).Id == gigId);

        private static ListView GigsView(GigListPage page) => page.FindByName<ListView>("ListViewGigs");

        /// <summary>A row's edit, copy and delete buttons.</summary>
        private static List<Button> Buttons(ViewCell row) => Descendants(row.View).OfType<Button>().ToList();

        private static IEnumerable<string> Texts(Element element) => Descendants(element).OfType<Label>().Select(l => l.Text);

        private static IEnumerable<Element> Descendants(Element element)
            => ((IElementController)element).LogicalChildren.SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
