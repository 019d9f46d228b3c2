using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Builder;
using Microsoft.WindowsAzure.MobileServices;
using VelteNia.Backend;
using VelteNia.BDO.Authentication;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.Other;
using VelteNia.BDO.SetLists;
using VelteNia.BDO.Users;
using VelteNia.BDO.Works;
using VelteNia.Business.Authentication;
using VelteNia.Business.Countries;
using VelteNia.Business.Dynamics365;
using VelteNia.Business.Gigs;
using VelteNia.Business.GoogleAPI;
using VelteNia.Business.SetLists;
using VelteNia.Business.Works;
using VelteNia.Data;
using VelteNia.Data.Authentication;
using VelteNia.Data.Configuration;
using VelteNia.Data.Countries;
using VelteNia.Data.Deadline;
using VelteNia.Data.Gigs;
using VelteNia.Data.GoogleAPI;
using VelteNia.Data.SetLists;
using VelteNia.Data.Works;
using VelteNia.Framework.Configuration;
using VelteNia.Framework.Logging;
using Xunit;

namespace VelteNia.Tests
{
    /// <summary>
    /// Starts the backend and Places stand-in on a free loopback port and points the settings at it.
    /// </summary>
    public sealed class BackendFixture : IDisposable
    {
        public readonly WebApplication App = BackendServer.Start("http://127.0.0.1:0");
        public readonly MobileServiceClient Client;
        public readonly ConsoleLogger Logger = new ConsoleLogger();
        public readonly GoogleAPIService Places;

        public BackendFixture()
        {
            var address = new Uri(App.Urls.First());
            Environment.SetEnvironmentVariable("VELTENIA_BACKENDURL", address.ToString());
            Environment.SetEnvironmentVariable("VELTENIA_GOOGLEPLACESHOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("VELTENIA_GOOGLEPLACESPORT", address.Port.ToString());
            Environment.SetEnvironmentVariable("VELTENIA_USESECUREGOOGLEAPICALLS", "false");
            Client = new MobileServiceClient(AppConfig.BackendUrl);
            var mapper = new MapperConfiguration(c => c.AddProfile<DataProfile>()).CreateMapper();
            Places = new GoogleAPIService(new GoogleApiRepository(new HttpClient { Timeout = TimeSpan.FromSeconds(30) }, mapper, Logger));
        }

        public void Dispose() => App.DisposeAsync().AsTask().Wait(TimeSpan.FromSeconds(30));
    }

    public class BackendTests : IClassFixture<BackendFixture>
    {
        private const string Ann = "00512345671";
        private readonly BackendFixture f;
        private readonly AuthenticationService auth;
        private readonly GigService gigs;
        private readonly SetListService setLists;
        private readonly WorkRepository works;

        public BackendTests(BackendFixture fixture)
        {
            f = fixture;
            auth = new AuthenticationService(new AuthenticationRepository(f.Client, f.Logger));
            gigs = new GigService(new GigRepository(f.Client, f.Logger));
            setLists = new SetListService(new SetListRepository(f.Client, f.Logger), new IxvarelUser { CAENumber = Ann });
            works = new WorkRepository(f.Client, f.Logger);
        }

        [Fact]
        public async Task CountriesAreListedAndFoundByCodeOrId()
        {
            var service = new CountryService(new CountryRepository(f.Client, f.Logger));
            Assert.Superset(new[] { "IE", "UK", "US" }.ToHashSet(), (await service.GetCountries()).Select(c => c.TypeCode).ToHashSet());
            Assert.Equal("United Kingdom", (await service.GetCountry("uk")).Name);
            Assert.Equal("US", (await new CountryRepository(f.Client, f.Logger).Get(3)).TypeCode);
        }

        [Fact]
        public async Task DeadlineIsTheNextQuarterEndInIrishTime()
        {
            var deadline = await new DeadlineService(new DeadlineRepository(f.Client, f.Logger)).GetDeadline();
            Assert.InRange(deadline.ServerTimeStamp, BritishSummerTime.Now().AddMinutes(-1), BritishSummerTime.Now().AddMinutes(1));
            Assert.InRange(deadline.TimeSpan, TimeSpan.Zero, TimeSpan.FromDays(92));
            Assert.Equal(1, deadline.Value.AddMinutes(1).Day);
        }

        [Fact]
        public async Task PerformanceTypesAreListedAndFoundByIdOrCode()
        {
            var service = new GigPerformanceTypeService(new GigPerformanceTypeRepository(f.Client, f.Logger));
            Assert.Equal(5, (await service.List()).Count());
            Assert.Equal("PUB", (await service.Get(2)).TypeCode);
            Assert.Equal(3, (await service.Get("FES")).TypeNo);
        }

        [Fact]
        public async Task GigIsAddedListedInPagesOfTenUpdatedAndDeleted()
        {
            await auth.GetUserAsync(new Login("ann.murphy", Ann, null));
            var gig = await gigs.Add(new Gig
            {
                PerfDate = DateTime.Today.AddDays(1), PerformingAs = "Ann Murphy", PerformanceTypeTypeNo = 1,
                Venue = { Name = "The Lantern Rooms", GooglePlaceId = "stub-place-001", CountryId = 1 },
                SetList = new SetList { MainTitle = "Tomorrow", Works = { new Work { Title = "Molly Malone", IXVARELWorkNumber = "W1001" } } }
            });
            Assert.Equal((GigStatus.Pending, "Concert", "Ireland"), (gig.Status, gig.PerformanceType.Type, gig.Venue.Country.Name));

            var pages = new[] { await gigs.List(Ann, 0, 10), await gigs.List(Ann, 10, 10), await gigs.List(Ann, 20, 10) };
            Assert.Equal(new[] { 10, 2, 0 }, pages.Select(p => p.Count()));
            Assert.Equal(gig.Id, pages[0].First().Id);

            gig.SetList = await setLists.Get(gig.IXVARELSetListNumber);
            Assert.Equal("Molly Malone", gig.SetList.Works.Single().Title);
            gig.PerformingAs = "Ann Murphy Trio";
            await gigs.Update(gig);
            Assert.Equal("Ann Murphy Trio", (await gigs.List(Ann, 0, 1)).Single().PerformingAs);

            await gigs.Delete(gig);
            Assert.DoesNotContain(gig.Id, (await gigs.List(Ann, 0, 10)).Select(g => g.Id));
        }

        [Fact]
        public async Task SetListIsAddedAndReadBackByItsNumber()
        {
            var added = await setLists.Add(new SetList { MainTitle = "Session", Works = { new Work { Title = "Carrickfergus", Duration = 240 } } });
            var read = await setLists.Get(added.IXVARELProductNumber);
            Assert.Equal((added.Id, "Session", 240), (read.Id, read.MainTitle, read.Duration));
            Assert.Contains(added.Id, (await setLists.List(Ann, 0, 100)).Select(s => s.Id));
        }

        [Theory]
        [InlineData("the w", SearchType.BeginsWith, "The Wild Rover")]
        [InlineData("THE FOGGY DEW", SearchType.ExactMatch, "The Foggy Dew")]
        [InlineData("wild rovr", SearchType.Fuzzy, "The Wild Rover")]
        public async Task WorksAreSearchedByTitle(string title, SearchType searchType, string found)
        {
            var service = new WorkService(works);
            Assert.Equal(new[] { found }, (await service.SearchWorks(null, title, searchType)).Select(w => w.Title));
        }

        [Fact]
        public async Task CoverGetsAWorkCodeOfItsOwn()
        {
            var all = await new WorkService(works).GetAll(null);
            var cover = await works.AddCover(new Work { Title = "MY OWN SONG", IXVARELWorkNumber = "X1", Duration = 1, IntrayWork = true });
            Assert.True(cover.IsCover);
            Assert.True(cover.WorkCode > all.Max(w => w.WorkCode));
        }

        [Fact]
        public async Task SignedInUserHasItsCaeNumbersWithTheChosenOneActive()
        {
            Assert.Equal(Ann, (await auth.LoginAsync(new Login("ann.murphy", null, "token"))).CAENumber);
            var trio = await auth.GetUserAsync(new Login("ann.murphy", "00512345672", "token"));
            Assert.Equal("The Murphy Trio", ((IxvarelUser)trio).FullName);
            var numbers = (await auth.GetCAENumbers()).ToList();
            Assert.Equal(new[] { Ann, "00512345672" }, numbers.Select(u => u.CAENumber));
            Assert.Equal("00512345672", numbers.Single(u => u.IsActive).CAENumber);

            await auth.LogoutAsync();
            await Assert.ThrowsAsync<ApiException>(() => auth.GetCAENumbers());
        }

        [Fact]
        public async Task PlacesArePredictedDetailedSearchedAndPictured()
        {
            var prediction = (await f.Places.AutoCompletePredictions("lantern")).Single();
            Assert.Equal(("stub-place-001", "The Lantern Rooms", "Ireland"), (prediction.PlaceId, prediction.Name, prediction.Country));
            var detail = await f.Places.GetPlaceDetail("stub-place-001");
            Assert.Equal((53.3349, "photo-001", "IE"), (detail.Latitude, detail.PhotoReference, detail.AddressComponents.Single(a => a.types.Contains("country")).short_name));
            Assert.Equal("stub-place-003", (await f.Places.TextSearch("salt house galway")).PlaceId);
            Assert.Contains("width=\"300\" height=\"200\"", await f.Places.GetPlacePhoto("photo-001", 300));
            Assert.Equal(new[] { "Cork" }, (await f.Places.AutoCompletePlaceDetails("cork")).Select(d => d.AddressComponents.Single(a => a.types.Contains("locality")).long_name));
        }

        [Fact]
        public async Task ServerErrorsReachTheCallerAsEachRepositorySays()
        {
            var typeError = await Assert.ThrowsAsync<ApiException>(() => new GigPerformanceTypeRepository(f.Client, f.Logger).Get(99));
            Assert.Equal("GET /api/GigPerformanceType Performance type 99 not found", typeError.Message);
            await Assert.ThrowsAsync<MobileServiceInvalidOperationException>(() => new CountryService(new CountryRepository(f.Client, f.Logger)).GetCountry("XX"));
            await Assert.ThrowsAsync<ApiException>(() => setLists.Get("SL999999"));
            await Assert.ThrowsAsync<ApiException>(() => new WorkService(works).SearchWorks(null, "dew", 0));
            await auth.GetUserAsync(new Login("ann.murphy", Ann, null));
            var invalid = await Assert.ThrowsAsync<ApiException>(() => gigs.Add(new Gig { SetList = new SetList { MainTitle = "No performer" } }));
            Assert.IsType<MobileServiceInvalidOperationException>(invalid.InnerException);
            await Assert.ThrowsAsync<ApiException>(() => gigs.Update(new Gig { Id = 999, PerformingAs = "Nobody", SetList = new SetList { Id = 1 } }));
        }

        [Fact]
        public async Task PlacesFailuresGiveNullOrEmpty()
        {
            Assert.Null(await f.Places.GetPlaceDetail("no-such-place"));
            Assert.Null(await f.Places.TextSearch("nowhere at all"));
            Assert.Null(await f.Places.GetPlacePhoto("no-such-photo", 100));
            Assert.Empty(await f.Places.AutoCompletePlaceDetails("nowhere"));
        }
    }
}
