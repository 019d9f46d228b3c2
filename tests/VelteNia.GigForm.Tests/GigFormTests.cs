using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NControl.Controls;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.Works;
using VelteNia.Droid;
using VelteNia.Presentation.Controls;
using VelteNia.Presentation.Pages.Countries;
using VelteNia.Presentation.Pages.Gigs;
using VelteNia.Presentation.Pages.Menu;
using VelteNia.Presentation.Pages.Signing;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Xunit;
using static VelteNia.Screens.Tests.AppDriver;

namespace VelteNia.GigForm.Tests
{
    [Collection("app")]
    public class GigFormTests
    {
        // Signs ann.murphy in (or finds her still signed in) and gives the home page.
        static async Task<(MainActivity, HomePage)> SignIn()
        {
            var activity = Start();
            var first = await WaitFor(() => (Page)activity.ShownPages.OfType<HomePage>().LastOrDefault() ?? activity.ShownPages.OfType<SignInPage>().LastOrDefault(), "sign-in or home");
            if (first is SignInPage signIn) ((SignInPageViewModel)signIn.BindingContext).SignInCommand.Execute();
            return (activity, await WaitForPage<HomePage>(activity));
        }

        static async Task<(MainActivity, GigFormPage, GigFormPageViewModel)> NewGig()
        {
            var (activity, home) = await SignIn();
            ((HomePageViewModel)home.BindingContext).NewGigCommand.Execute();
            var form = await WaitForPage<GigFormPage>(activity);
            var vm = (GigFormPageViewModel)form.BindingContext;
            await WaitFor(() => vm.CountryName.Value != null && vm.GigPerformanceTypes.Count > 0, "the form loaded");
            return (activity, form, vm);
        }

        // Opens the gig list and runs its edit (or copy) command on a Pending gig with a place.
        static async Task<(MainActivity, GigFormPage, GigFormPageViewModel, Gig)> FromList(bool copy)
        {
            var (activity, home) = await SignIn();
            ((HomePageViewModel)home.BindingContext).MyGigsCommand.Execute();
            var list = (GigListPageViewModel)(await WaitForPage<GigListPage>(activity)).BindingContext;
            var gig = await WaitFor(() => list.Gigs.FirstOrDefault(g => g.IsEditable && g.Venue.HasGooglePlaceId), "a Pending gig");
            (copy ? list.CopyGigCommand : list.UpdateGigCommand).Execute(gig);
            var form = await WaitForPage<GigFormPage>(activity);
            var vm = (GigFormPageViewModel)form.BindingContext;
            await WaitFor(() => form.FindByName<Map>("VenueMap").Pins.Any() && vm.CountryName.Value != null, "the pin and country");
            return (activity, form, vm, gig);
        }

        static T One<T>(Element root, Func<T, bool> which = null) where T : Element =>
            All(root).OfType<T>().Single(e => which == null || which(e));

        static IEnumerable<Element> All(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        static Entry Entry(Page page, string placeholder) => One<Entry>(page, e => e.Placeholder == placeholder);

        static void Tap(Button button) => ((IButtonController)button).SendClicked();

        static void Tap(Page page, string text) => Tap(One<Button>(page, b => b.Text == text));

        // Answers the next alerts or action sheets in turn and gives them back.
        static Task<T[]> Answer<T>(string signal, params Action<T>[] answers)
        {
            var asked = new List<T>();
            var done = new TaskCompletionSource<T[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            var subscriber = new object();
            Subscribe<T>(subscriber, signal, (page, args) =>
            {
                asked.Add(args);
                if (asked.Count == answers.Length) MessagingCenter.Unsubscribe<Page, T>(subscriber, signal);
                answers[asked.Count - 1](args);
                if (asked.Count == answers.Length) done.TrySetResult(asked.ToArray());
            });
            return done.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }

        static Task<AlertArguments[]> AnswerAlerts(params bool[] answers) =>
            Answer(Page.AlertSignalName, answers.Select(a => (Action<AlertArguments>)(args => args.SetResult(a))).ToArray());

        // Submits and gives the title of the alert the form answers with.
        static async Task<string> SubmitAlert(GigFormPage form, GigFormPageViewModel vm)
        {
            var alert = AnswerNextAlert(true);
            Tap(form, vm.SubmitButtonText.Value);
            return (await alert).Title;
        }

        // Agrees to the statement, then submits.
        static async Task Submit(GigDisplayPage display)
        {
            var statement = One<Label>(display, l => l.GestureRecognizers.Any());
            ((TapGestureRecognizer)statement.GestureRecognizers.Single()).SendTapped(statement);
            Tap(await WaitFor(() => One<Button>(display, b => b.IsEnabled), "Submit enabled"));
        }

        static async Task PickPlace(GigFormPage form, GigFormPageViewModel vm)
        {
            form.FindByName<FloatingLabelControl>("VenueName").Text = "Lantern";
            var predictions = form.FindByName<ListView>("LocationPredictionsList");
            await WaitFor(() => predictions.IsVisible && vm.PlacePredictions.Any(), "predictions");
            Assert.Equal("The Lantern Rooms", ((TextCell)predictions.TemplatedItems.Single()).Text);
            predictions.NotifyRowTapped(0, null);
            await WaitFor(() => form.FindByName<Map>("VenueMap").Pins.Any(), "the pin");
        }

        static async Task PickCountry(MainActivity activity, GigFormPage form, string name)
        {
            Tap(form.FindByName<Button>("CountryButton"));
            var page = await WaitForPage<CountryListPage>(activity);
            var vm = (CountryListPageViewModel)page.BindingContext;
            await WaitFor(() => vm.Countries.Count > 0, "countries");
            ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == "Search")).Activate();
            page.FindByName<SearchBar>("SearchBar").Text = name.Substring(0, 4);
            page.FindByName<ListView>("CountryListView").NotifyRowTapped(vm.Countries.ToList().FindIndex(c => c.Name == name), null);
            await WaitFor(() => activity.ShownPages.Last() == form, "the form again");
        }

        // Opens the works, searches each title (which must narrow the list to it), taps it, then Done.
        static async Task AddSongs(MainActivity activity, GigFormPage form, params string[] titles)
        {
            Tap(form, "Add songs");
            var page = await WaitForPage<AddSongsPage>(activity);
            var vm = (AddSongsPageViewModel)page.BindingContext;
            await WaitFor(() => vm.AllWorks.Count == 12 && !vm.IsBusy.Value, "the works");
            ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == "Search")).Activate();
            foreach (var title in titles)
            {
                page.FindByName<SearchBar>("SearchBar").Text = title.ToUpper();
                Assert.Equal(title, vm.AllWorks.Single().Title);
                page.FindByName<ListView>("WorkListView").NotifyRowTapped(0, null);
            }
            ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == "Done")).Activate();
            await WaitFor(() => activity.ShownPages.Last() == form, "the form again");
        }

        static async Task<Gig> BackendGig(Func<Gig, bool> which)
        {
            using var client = new HttpClient();
            var gigs = JsonConvert.DeserializeObject<List<Gig>>(await client.GetStringAsync(
                Environment.GetEnvironmentVariable("VELTENIA_BACKENDURL") + "api/Gig?caeNumber=00512345671&count=1000"));
            return gigs.SingleOrDefault(which);
        }

        [Fact]
        public Task NewGigOpensForAddingWithDefaultsAndADateToPick() => OnMain(async () =>
        {
            var (_, form, vm) = await NewGig();

            var date = form.FindByName<NullableDatePicker>("PlaceTime");
            Assert.Equal(("New Gig", "United Kingdom", 5), (form.Title, form.FindByName<Button>("CountryButton").Text, One<Picker>(form).Items.Count));
            Assert.Equal((false, DateTime.Today), (date.HasValue, date.MaximumDate));
        });

        [Fact]
        public Task AVenueIsFoundPinnedAndClearedOrTypedUnlisted() => OnMain(async () =>
        {
            var (_, form, vm) = await NewGig();
            var map = form.FindByName<Map>("VenueMap");
            var clear = form.FindByName<WashButton>("WashButton");

            await PickPlace(form, vm);
            Assert.Equal(("The Lantern Rooms", "stub-place-001", true), (map.Pins.Single().Label, vm.Gig.Value.Venue.GooglePlaceId, clear.IsVisible));
            await WaitFor(() => form.FindByName<FloatingLabelControl>("VenueName").Text.StartsWith("The Lantern Rooms, "), "the place's name in the finder");

            Tap(clear);
            await WaitFor(() => !clear.IsVisible, "the venue cleared");
            Assert.Equal((0, 53.4, null, false), (map.Pins.Count, map.VisibleRegion.Center.Latitude, vm.Gig.Value.Venue.GooglePlaceDetail, clear.IsVisible));

            form.FindByName<Switch>("UnlistedVenueSwitch").IsToggled = true;
            form.FindByName<Entry>("UnlistedVenueName").Text = "The Back Room";
            Entry(form, "Address line 1").Text = "1 Main Street";
            Assert.Equal((true, false, "The Back Room", "1 Main Street"), (vm.IsUnlistedVenue.Value, form.FindByName<FloatingLabelControl>("VenueName").IsVisible, vm.Gig.Value.Venue.Name, vm.Gig.Value.Venue.AddressLine1));
        });

        [Fact]
        public Task ACountryIsSearchedAndPicked() => OnMain(async () =>
        {
            var (activity, form, vm) = await NewGig();

            await PickCountry(activity, form, "United States");
            await WaitFor(() => form.FindByName<Button>("CountryButton").Text == "United States", "the country shown");

            var countries = (CountryListPageViewModel)activity.ShownPages.OfType<CountryListPage>().Last().BindingContext;
            Assert.Equal(new[] { "United Kingdom", "United States" }, countries.Countries.Select(c => c.Name));
            Assert.Equal(("United States", 3), (form.FindByName<Button>("CountryButton").Text, vm.Gig.Value.Venue.CountryId));
        });

        [Fact]
        public Task APerformanceTypeIsSetOnTheGig() => OnMain(async () =>
        {
            var (_, form, vm) = await NewGig();

            One<Picker>(form).SelectedIndex = 2;
            await WaitFor(() => vm.Gig.Value.PerformanceType, "the type set");

            Assert.Equal(("Festival", 3), (vm.Gig.Value.PerformanceType.Type, vm.Gig.Value.PerformanceTypeTypeNo));
        });

        [Fact]
        public Task SongsAreSearchedToggledAndPutInTheSetListWithTheCovers() => OnMain(async () =>
        {
            var (activity, form, vm) = await NewGig();
            vm.Gig.Value.SetList.Works.Add(new Work { Title = "A COVER", IntrayWork = true });
            await AddSongs(activity, form, "The Rocky Road to Dublin", "Danny Boy", "Molly Malone", "Danny Boy");

            Assert.Equal(new[] { "A COVER", "Molly Malone", "The Rocky Road to Dublin" }, vm.Works.Select(w => w.Title));
            Assert.Equal((true, false), (form.FindByName<ListView>("WorksListView").IsVisible, form.FindByName<Label>("NoWorksLabel").IsVisible));
        });

        [Fact]
        public Task CoversAreAddedUpperCasedAndRemovedOnlyWhenConfirmed() => OnMain(async () =>
        {
            var (activity, form, vm) = await NewGig();
            Tap(form, "Add covers");
            var page = await WaitForPage<AddCoversPage>(activity);
            var covers = (AddCoversPageViewModel)page.BindingContext;
            var add = One<Button>(page, b => b.Text == "Add Cover");

            page.FindByName<FloatingLabelControl>("_songTitleEntry").Text = "  raglan road ";
            await Task.Delay(100);
            Assert.False(add.IsEnabled);
            page.FindByName<FloatingLabelControl>("_composerCaeEntry").Text = "00598765432";
            await WaitFor(() => add.IsEnabled && add.BackgroundColor == IxvarelColors.RedPrimary, "Add Cover enabled and red");
            Tap(add);
            Assert.Equal("RAGLAN ROAD", covers.Covers.Single().Title);
            Assert.Equal("RAGLAN ROAD", vm.Gig.Value.SetList.Works.Single().Title);
            await WaitFor(() => add.BackgroundColor == IxvarelColors.GreyAccent2, "Add Cover grey once the form is cleared");

            var cell = (ViewCell)page.FindByName<ListView>("_coversListView").TemplatedItems[0];
            var asked = Answer<ActionSheetArguments>(Page.ActionSheetSignalName, a => a.SetResult(a.Cancel));
            Tap(One<WashButton>(cell.View));
            Assert.Equal("What would you like to do with RAGLAN ROAD?", (await asked)[0].Title);
            Assert.Single(covers.Covers);
            asked = Answer<ActionSheetArguments>(Page.ActionSheetSignalName, a => a.SetResult(a.Destruction));
            ((IMenuItemController)cell.ContextActions.Single()).Activate();
            await asked;
            await WaitFor(() => covers.Covers.Count == 0 && vm.Gig.Value.SetList.Works.Count == 0, "the cover removed");
        });

        [Fact]
        public Task SubmitChecksEachFieldInTurn() => OnMain(async () =>
        {
            var (activity, form, vm) = await NewGig();

            Assert.Equal("Please check the venue", await SubmitAlert(form, vm));
            form.FindByName<Switch>("UnlistedVenueSwitch").IsToggled = true;
            Assert.Equal("Missing venue name", await SubmitAlert(form, vm));
            form.FindByName<Entry>("UnlistedVenueName").Text = "The Back Room";
            Assert.Equal("Missing address", await SubmitAlert(form, vm));
            Entry(form, "Address line 1").Text = "1 Main Street";
            await PickCountry(activity, form, "United States");
            var alert = AnswerNextAlert(true);
            Tap(form, vm.SubmitButtonText.Value);
            Assert.Equal("An unlisted venue in the United States needs its zip code.", (await alert).Message);
            Entry(form, "Postcode").Text = "02134";
            Assert.Equal("Missing performer name", await SubmitAlert(form, vm));
            Entry(form, "Performing as").Text = "Ann Murphy";
            Assert.Equal("No gig date", await SubmitAlert(form, vm));
            form.FindByName<NullableDatePicker>("PlaceTime").Date = DateTime.Today.AddDays(-1);
            Assert.Equal("No set list", await SubmitAlert(form, vm));
        });

        [Fact]
        public Task AValidNewGigIsShownThenAddedOnTheBackend() => OnMain(async () =>
        {
            var (activity, form, vm) = await NewGig();
            await PickPlace(form, vm);
            Entry(form, "Performing as").Text = "Form Test Trio";
            One<Picker>(form).SelectedIndex = 0;
            var day = DateTime.Today.AddDays(-3);
            form.FindByName<NullableDatePicker>("PlaceTime").Date = day;
            One<TimePicker>(form).Time = new TimeSpan(21, 30, 0);
            await AddSongs(activity, form, "Molly Malone", "Danny Boy");

            Tap(form, vm.SubmitButtonText.Value);

            var display = await WaitForPage<GigDisplayPage>(activity);
            var gig = ((GigDisplayPageViewModel)display.BindingContext).Gig.Value;
            Assert.Equal((day.AddHours(21.5), 1, "The Lantern Rooms", "Ireland"), (gig.PerfDate, gig.PerformanceTypeTypeNo, gig.Venue.Name, gig.Venue.Country.Name));
            Assert.Equal((0, "Form Test Trio - The Lantern Rooms - " + gig.PerfDateString), (gig.SetList.Id, gig.SetList.MainTitle));
            Assert.Equal(new[] { "Danny Boy", "Molly Malone" }, gig.SetList.Works.Select(w => w.Title));

            var alerts = AnswerAlerts(true, true);
            await Submit(display);
            Assert.Equal("IXVAREL HQ Itinerary", (await alerts)[1].Title);
            var stored = await BackendGig(g => g.PerformingAs == "Form Test Trio");
            Assert.Equal((day.AddHours(21.5), "stub-place-001", GigStatus.Pending), (stored.PerfDate, stored.Venue.GooglePlaceId, stored.Status));
        });

        [Fact]
        public Task EditOpensWithTheGigsValuesAndSavesOnTheBackend() => OnMain(async () =>
        {
            var (activity, form, vm, gig) = await FromList(copy: false);

            var performingAs = Entry(form, "Performing as");
            Assert.Equal(("Edit Gig", gig.PerformingAs, gig.Venue.Country.Name), (form.Title, performingAs.Text, form.FindByName<Button>("CountryButton").Text));
            Assert.Equal(gig.Venue.GooglePlaceId, vm.Gig.Value.Venue.GooglePlaceDetail.PlaceId);
            performingAs.Text = "Form Test Edited";

            Tap(form, vm.SubmitButtonText.Value);
            var display = await WaitForPage<GigDisplayPage>(activity);
            var alerts = AnswerAlerts(true, true);
            await Submit(display);
            Assert.Equal("IXVAREL HQ Itinerary", (await alerts)[1].Title);
            Assert.Equal(gig.Id, (await BackendGig(g => g.PerformingAs == "Form Test Edited")).Id);
        });

        [Fact]
        public Task CopyOpensAsANewGigFromTheOldOne() => OnMain(async () =>
        {
            var (_, form, vm, gig) = await FromList(copy: true);

            Assert.Equal(("New Gig from Existing", 0, DateTime.Today), (form.Title, vm.Gig.Value.Id, vm.Gig.Value.PerfDate));
            Assert.Equal((gig.PerformingAs, false), (Entry(form, "Performing as").Text, form.FindByName<NullableDatePicker>("PlaceTime").HasValue));
        });

        [Fact]
        public Task TheFormOpensAgainAndAgainWithNoAlertAndAnEditedGigsTypePicked() => OnMain(async () =>
        {
            var (activity, home) = await SignIn();
            var alerts = new List<string>();
            Subscribe<AlertArguments>(alerts, Page.AlertSignalName, (page, args) =>
            {
                // The menu's CAE numbers page cannot build its rows (CAECell's strings are hidden).
                if (args.Title != "The CAE numbers could not be loaded") alerts.Add(args.Title + " | " + args.Message);
            });
            async Task<GigFormPage> Open(Action open)
            {
                var form = await Next<GigFormPage>(activity, open);
                await WaitFor(() => ((GigFormPageViewModel)form.BindingContext).GigPerformanceTypes.Count > 0, "the performance types");
                return form;
            }

            for (var i = 0; i < 30; i++)
            {
                await (await Open(() => ((HomePageViewModel)home.BindingContext).NewGigCommand.Execute())).Navigation.PopAsync();
            }
            ((HomePageViewModel)home.BindingContext).MyGigsCommand.Execute();
            var list = (GigListPageViewModel)(await WaitForPage<GigListPage>(activity)).BindingContext;
            var gig = await WaitFor(() => list.Gigs.FirstOrDefault(g => g.IsEditable), "a Pending gig");
            for (var i = 0; i < 30; i++)
            {
                var form = await Open(() => list.UpdateGigCommand.Execute(gig));
                await WaitFor(() => (One<Picker>(form).SelectedItem as GigPerformanceType)?.TypeNo == gig.PerformanceTypeTypeNo, "the gig's type picked");
                await form.Navigation.PopAsync();
            }
            MessagingCenter.Unsubscribe<Page, AlertArguments>(alerts, Page.AlertSignalName);
            Assert.Empty(alerts);
        });

        [Fact]
        public Task BackWithNothingEnteredJustGoesBack() => OnMain(async () =>
        {
            var (activity, form, _) = await NewGig();

            activity.OnBackPressed();

            await WaitFor(() => activity.ShownPages.Last() is HomePage, "the home page");
        });

        [Fact]
        public Task BackWithValuesAsksThenSavesOrDiscards() => OnMain(async () =>
        {
            var (activity, form, vm) = await NewGig();
            Entry(form, "Performing as").Text = "Someone";

            var alerts = AnswerAlerts(true, true);
            activity.OnBackPressed();
            var (prompt, submitted) = ((await alerts)[0], (await alerts)[1]);
            Assert.Equal(("Unsaved changes", "You were adding a gig. Save it before leaving?"), (prompt.Title, prompt.Message));
            Assert.Equal("Please check the venue", submitted.Title);

            var asked = AnswerNextAlert(false);
            activity.OnBackPressed();
            await asked;
            await WaitFor(() => activity.ShownPages.Last() is HomePage, "the home page");
        });

        [Fact]
        public Task DiscardInEditModeRestoresTheGig() => OnMain(async () =>
        {
            var (activity, form, vm, gig) = await FromList(copy: false);
            Entry(form, "Performing as").Text = "Changed";

            var asked = AnswerNextAlert(false);
            activity.OnBackPressed();
            Assert.Equal("You were editing a gig. Save it before leaving?", (await asked).Message);

            await WaitFor(() => activity.ShownPages.Last() is GigListPage, "the gig list");
            Assert.Equal(gig.PerformingAs, vm.Gig.Value.PerformingAs);
        });
    }
}
