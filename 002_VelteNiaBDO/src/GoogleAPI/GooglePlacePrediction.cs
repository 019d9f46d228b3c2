using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace VelteNia.BDO.GoogleAPI
{
    /// <summary>
    /// API docs - https://developers.google.com/places/web-service/autocomplete
    /// </summary>
    [JsonObject]
    public class GooglePlacePrediction
    {
        /// <summary>
        /// contains a unique identifier for a place. Note: It may take up to 1 week for a newly-created place ID to be propagated to the Google Places API server. Requests for Place Details using this ID in the meantime will generate an INVALID_REQUEST response.
        /// </summary>
        public string PlaceId
        {
            get;
            set;
        }

        /// <summary>
        /// contains the name of the predicted location.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// contains the full name and address of the predicted location.
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Removes ", " plus the last comma segment wherever that text occurs, so a repeated
        /// segment is also stripped. Throws when Description is null.
        /// </summary>
        public string DescriptionWithoutCountry => this.Description.Replace(", " + this.Description.Split(',').Last().Trim(),string.Empty); 

        /// <summary>
        /// Country: all chars after the last ',' symbol of <see cref="Description"/>.
        /// </summary>
        public string Country => this.Description.Split(',').Last().Trim();

        /// <summary>
        /// Place types as reported by the autocomplete response.
        /// </summary>
        public List<string> Types
        {   
            get;
            set;
        }

        /// <summary>
        /// Joins Types with ", "; throws when Types is null.
        /// </summary>
        public string TypeString => string.Join(", ", this.Types.Select(type => { return type; }).ToArray());
    }
}
