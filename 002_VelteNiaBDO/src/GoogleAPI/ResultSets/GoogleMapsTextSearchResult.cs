/*
 * Maps the JSON reply of the Google Maps Places text search as nested classes. The lowercase,
 * underscored property names match the reply's keys, so Newtonsoft binds them by name without
 * attributes. The root holds the status string, the attributions and a list of results; each
 * result carries an address, a geometry (a point plus a viewport's two corners), opening hours,
 * photos, a rating and its place types.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelteNia.BDO.GoogleAPI.ResultSets
{
    [JsonObject]
    public class GoogleMapsTextSearchResult
    {
        [JsonObject]
        public class Location
        {
            /// <summary>
            /// Latitude and longitude are in degrees; a key missing from the reply leaves 0.
            /// </summary>
            public double lat { get; set; }
            public double lng { get; set; }
        }

        /// <summary>
        /// Northeast and Southwest have the same shape as Location but are separate types, one for
        /// each viewport corner.
        /// </summary>
        [JsonObject]
        public class Northeast
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        [JsonObject]
        public class Southwest
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        [JsonObject]
        public class Viewport
        {
            public Northeast northeast { get; set; }
            public Southwest southwest { get; set; }
        }

        [JsonObject]
        public class Geometry
        {
            public Location location { get; set; }
            public Viewport viewport { get; set; }
        }

        [JsonObject]
        public class OpeningHours
        {
            /// <summary>
            /// Missing from the reply, this reads as false rather than unknown.
            /// </summary>
            public bool open_now { get; set; }
            /// <summary>
            /// The element type is object, so whatever values the reply holds are read without a
            /// type check.
            /// </summary>
            public List<object> weekday_text { get; set; }
        }

        [JsonObject]
        public class Photo
        {
            /// <summary>
            /// A photo without size keys reads as 0 by 0.
            /// </summary>
            public int height { get; set; }
            public List<string> html_attributions { get; set; }
            public string photo_reference { get; set; }
            public int width { get; set; }
        }

        [JsonObject]
        public class Result
        {
            public string formatted_address { get; set; }
            public Geometry geometry { get; set; }
            public string icon { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public OpeningHours opening_hours { get; set; }
            public List<Photo> photos { get; set; }
            public string place_id { get; set; }
            /// <summary>
            /// A non-nullable double, so a place without a rating reads as 0.
            /// </summary>
            public double rating { get; set; }
            public string reference { get; set; }
            public List<string> types { get; set; }
        }

        public List<object> html_attributions { get; set; }
        public List<Result> results { get; set; }
        /// <summary>
        /// The status is kept as the raw string from the reply and is not checked here.
        /// </summary>
        public string status { get; set; }
    }
}
