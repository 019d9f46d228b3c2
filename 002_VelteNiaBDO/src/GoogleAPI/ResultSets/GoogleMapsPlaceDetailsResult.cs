using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelteNia.BDO.GoogleAPI.ResultSets
{
    /// <summary>
    /// Root of a deserialized place-details response; lowercase and snake_case property names
    /// match the JSON keys.
    /// </summary>
    [JsonObject]
    public class GoogleMapsPlaceDetailsResult
    {
        [JsonObject]
        public class AddressComponent
        {
            public string long_name { get; set; }
            public string short_name { get; set; }
            public List<string> types { get; set; }
        }

        [JsonObject]
        public class Result
        {
            public List<AddressComponent> address_components { get; set; }
            public string formatted_address { get; set; }
            public GoogleMapsTextSearchResult.Geometry geometry { get; set; }
            public string name { get; set; }
            public List<GoogleMapsTextSearchResult.Photo> photos { get; set; }
            public string place_id { get; set; }
            public List<string> types { get; set; }
            public string url { get; set; }
            public string website { get; set; }
        }

        public List<object> html_attributions { get; set; }
        public Result result { get; set; }
        public string status { get; set; }
    }
}
