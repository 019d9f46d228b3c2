using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VelteNia.BDO.Authentication;
using VelteNia.BDO.Contracts;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.GoogleAPI;
using VelteNia.BDO.Other;
using VelteNia.BDO.SetLists;
using VelteNia.Business.Gigs;
using VelteNia.Resources;
using Xunit;

namespace VelteNia.Tests
{
    public class EntityRuleTests
    {
        [Fact]
        public void DateFilterTakesAnOfferedLabelAndRefusesAnUnknownOne()
        {
            var filter = new DateFilter();
            Assert.False(filter.SelectedValue.IsFilter);

            filter.SetSelectedValue(filter.LastWeek.Text);
            Assert.Same(filter.LastWeek, filter.SelectedValue);
            Assert.Equal(DateTime.Now.Date.AddDays(-7), filter.SelectedValue.Value());

            var error = Assert.Throws<Exception>(() => filter.SetSelectedValue("Next week"));
            Assert.Equal(Localized.ErrorInvalidDateFilter(), error.Message);
        }

        [Fact]
        public void DeadlineClockRoundsUpToTheMinuteAndShowsNothingPastTheDeadline()
        {
            var clock = new DeadlineClock(new TimeSpan(12, 1, 59, 30));
            Assert.Equal(("12", "02", "00"), (clock.Days, clock.Hours, clock.Min));

            var past = new DeadlineClock(TimeSpan.FromHours(-3));
            Assert.Equal(("00", "00", "00"), (past.Days, past.Hours, past.Min));
        }

        [Fact]
        public void VenueAddressDropsBlankLinesAndIsHiddenForAListedPlace()
        {
            var venue = new Venue { AddressLine1 = "1 Main St", AddressLine2 = " ", TownCity = "Cork", Postcode = "T12" };
            Assert.Equal(string.Join(Environment.NewLine, "1 Main St", "Cork", "T12"), venue.FullAddressString);
            Assert.True(venue.HasAddress);

            venue.GooglePlaceId = "place-1";
            Assert.False(venue.HasAddress);
        }

        [Fact]
        public void StatusDictionaryHoldsAllEventsThenEachStatus()
        {
            var statuses = GigStatusExtensions.Dictionary();

            Assert.Equal((8, Localized.AllEvents(), Localized.StatusPending()), (statuses.Count, statuses[0], statuses[(int)GigStatus.Pending]));
        }

        [Fact]
        public void PredictionDescriptionWithoutCountryDropsTheLastPart()
        {
            var prediction = new GooglePlacePrediction { Description = "Vicar Street, Thomas Street, Dublin, Ireland" };

            Assert.Equal(("Vicar Street, Thomas Street, Dublin", "Ireland"), (prediction.DescriptionWithoutCountry, prediction.Country));
        }

        [Fact]
        public void LoginMissesValuesWithoutUsernameOrCaeNumber()
        {
            Assert.True(new Login("user1", "pw").HasMissingValues());
            Assert.True(new Login(" ", "CAE1", "token").HasMissingValues());
            Assert.False(new Login("user1", "CAE1", null).HasMissingValues());
        }

        [Fact]
        public async Task GigServiceMarksOnlyAnUnsavedSetListNew()
        {
            var repository = new RecordingGigRepository();
            var service = new GigService(repository);

            await service.Add(new Gig { SetList = new SetList() });
            Assert.True(repository.Sent.SetList.IsNew);

            await service.Update(new Gig { SetList = new SetList { Id = 7 } });
            Assert.False(repository.Sent.SetList.IsNew);
        }

        private class RecordingGigRepository : IGigRepository
        {
            public Gig Sent;
            public Task<IEnumerable<Gig>> List(string caeNumber, short start, short count) => throw new NotSupportedException();
            public Task<Gig> Get(string id) => throw new NotSupportedException();
            public Task<Gig> Add(Gig gig) => Task.FromResult(Sent = gig);
            public Task<Gig> Update(Gig gig) => Task.FromResult(Sent = gig);
            public Task Delete(Gig gig) => throw new NotSupportedException();
        }
    }
}
