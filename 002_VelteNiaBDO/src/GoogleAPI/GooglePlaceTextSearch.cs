/*
 * Carries one text-search hit: place identifier, name, coordinates and address, serialized by
 * Json.NET.
 */
using Newtonsoft.Json;

namespace VelteNia.BDO.GoogleAPI
{
    [JsonObject]
    public class GooglePlaceTextSearch
    {
        public string PlaceId { get; set; }

        public string Name { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Address { get; set; }
    }
}
