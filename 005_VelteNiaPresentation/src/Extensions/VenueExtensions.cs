using System.Linq;
using System.Threading.Tasks;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.GoogleAPI;
using VelteNia.Business.Contracts;
using AddressComponent = VelteNia.BDO.GoogleAPI.ResultSets.GoogleMapsPlaceDetailsResult.AddressComponent;

namespace VelteNia.Presentation.Extensions
{
    public static class VenueExtensions
    {
        /// <summary>
        /// Fills the venue's place id, name, address and country from its Google place detail. The
        /// country is looked up by the short code of the detail's country part; it stays as it was
        /// when the detail has no country part or the lookup finds nothing.
        /// </summary>
        public static async Task<Venue> AssignGooglePlaceDetail(this Venue venue, ICountryService countryService)
        {
            var detail = venue.GooglePlaceDetail;

            venue.GooglePlaceId = detail.PlaceId;
            venue.Name = detail.Name;
            venue.AddressLine1 = string.Join(" ", new[] { Part(detail, AddressComponentType.street_number)?.long_name, Part(detail, AddressComponentType.route)?.long_name }
                .Where(line => !string.IsNullOrWhiteSpace(line)));
            venue.TownCity = (Part(detail, AddressComponentType.postal_town) ?? Part(detail, AddressComponentType.locality))?.long_name;
            venue.CountyRegion = Part(detail, AddressComponentType.administrative_area_level_1)?.long_name;
            venue.Postcode = Part(detail, AddressComponentType.postal_code)?.long_name;

            var countryCode = Part(detail, AddressComponentType.country)?.short_name;
            var country = string.IsNullOrEmpty(countryCode) ? null : await countryService.GetCountry(countryCode);
            if (country != null)
            {
                venue.Country = country;
                venue.CountryId = country.Id ?? 0;
            }

            return venue;
        }

        private static AddressComponent Part(GooglePlaceDetail detail, AddressComponentType type) =>
            detail.AddressComponents?.FirstOrDefault(part => part.types != null && part.types.Contains(type.ToString()));
    }
}
