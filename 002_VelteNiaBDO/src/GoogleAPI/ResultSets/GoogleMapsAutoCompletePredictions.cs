using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelteNia.BDO.GoogleAPI.ResultSets
{
    /// <summary>
    /// Root of a deserialized place-autocomplete response; lowercase and snake_case property names
    /// match the JSON keys.
    /// </summary>
    [JsonObject]
    public class GoogleMapsAutoCompletePredictions
    {
        [JsonObject]
        public class StructuredFormatting
        {
            public string main_text { get; set; }
            public string secondary_text { get; set; }
        }

        [JsonObject]
        public class Prediction
        {
            public string description { get; set; }
            public string place_id { get; set; }
            public StructuredFormatting structured_formatting { get; set; }
            public List<string> types { get; set; }
        }

        public List<Prediction> predictions { get; set; }
        public string status { get; set; }
    }
}
