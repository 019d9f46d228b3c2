/*
 * Registers AutoMapper maps that turn three Google Maps API result shapes (autocomplete
 * predictions, place details and text-search results) into the program's own place types. Each map
 * copies snake_case source fields into named destination members and flattens nested geometry into
 * flat coordinates.
 */
using AutoMapper;
using VelteNia.BDO.GoogleAPI;
using static VelteNia.BDO.GoogleAPI.ResultSets.GoogleMapsAutoCompletePredictions;

namespace VelteNia.Data.Configuration
{
    public class DataProfile : Profile
    {
        /// <summary>
        /// The maps apply once this profile is added to an AutoMapper configuration; destination
        /// members not named here fall back to AutoMapper's name matching.
        /// </summary>
        public DataProfile()
        {
            // Name takes the prediction's structured main text, while the full description goes to
            // Description.
            CreateMap<Prediction, GooglePlacePrediction>()
               .ForMember(d => d.PlaceId, o => o.MapFrom(x => x.place_id))
               .ForMember(d => d.Name, o => o.MapFrom(x => x.structured_formatting.main_text))
               .ForMember(d => d.Description, o => o.MapFrom(x => x.description))
               .ForMember(d => d.Types, o => o.MapFrom(x => x.types));

            // Only the first photo's reference is kept, so any later photos are dropped.
            CreateMap<VelteNia.BDO.GoogleAPI.ResultSets.GoogleMapsPlaceDetailsResult.Result, GooglePlaceDetail>()
                .ForMember(d => d.PlaceId, o => o.MapFrom(x => x.place_id))
                .ForMember(d => d.Name, o => o.MapFrom(x => x.name))
                .ForMember(d => d.Latitude, o => o.MapFrom(x => x.geometry.location.lat))
                .ForMember(d => d.Longitude, o => o.MapFrom(x => x.geometry.location.lng))
                .ForMember(d => d.Url, o => o.MapFrom(x => x.url))
                .ForMember(d => d.Website, o => o.MapFrom(x => x.website))
                .ForMember(d => d.PhotoReference, o => o.MapFrom(x => x.photos[0].photo_reference))
                .ForMember(d => d.AddressComponents, o => o.MapFrom(x => x.address_components));

            // Text-search results share id, name and coordinates with details but carry the
            // formatted address instead of URL, website, photo and address components.
            CreateMap<VelteNia.BDO.GoogleAPI.ResultSets.GoogleMapsTextSearchResult.Result, GooglePlaceTextSearch>()
                .ForMember(d => d.PlaceId, o => o.MapFrom(x => x.place_id))
                .ForMember(d => d.Name, o => o.MapFrom(x => x.name))
                .ForMember(d => d.Latitude, o => o.MapFrom(x => x.geometry.location.lat))
                .ForMember(d => d.Longitude, o => o.MapFrom(x => x.geometry.location.lng))
                .ForMember(d => d.Address, o => o.MapFrom(x => x.formatted_address));
        }
    }
}
