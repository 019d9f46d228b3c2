/*
 * Holds one place's details and builds display strings from its address components. The address
 * properties join component names with ", " in list order. Each one uses either short or long
 * names, may drop components tagged as country, and may put the place Name in front. Json.NET
 * writes the plain data plus FaviconUrl, but leaves out Website, PhotoReference and every derived
 * address string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using VelteNia.BDO.GoogleAPI.ResultSets;

namespace VelteNia.BDO.GoogleAPI
{
    [JsonObject]
    public class GooglePlaceDetail
    {
        public string PlaceId { get; set; }

        public string Name { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string Url { get; set; }

        [JsonIgnore]
        public string Website { get; set; }

        [JsonIgnore]
        public string PhotoReference { get; set; }

        /// <summary>
        /// Appends Website to the favicon query without encoding it; a null Website leaves the
        /// query value empty.
        /// </summary>
        public string FaviconUrl => "http://www.google.com/s2/favicons?domain=" + Website;

        public IList<GoogleMapsPlaceDetailsResult.AddressComponent> AddressComponents { get; set; }

        [JsonIgnore]
        public string AddressShortString => string.Join(", ", AddressComponents.Where(address => { return !address.types.Contains(AddressComponentType.country.ToString()); }).Select(address => { return address.short_name; }).ToArray());

        [JsonIgnore]
        public string AddressLongString => string.Join(", ", AddressComponents.Where(address => { return !address.types.Contains(AddressComponentType.country.ToString()); }).Select(address => { return address.long_name; }).ToArray());

        [JsonIgnore]
        public string AddressShortStringWithCountry => string.Join(", ", AddressComponents.Select(address => { return address.short_name; }).ToArray());

        [JsonIgnore]
        public string AddressLongStringWithCountry => string.Join(", ", AddressComponents.Select(address => { return address.long_name; }).ToArray());

        [JsonIgnore]
        public string AddressShortStringWithName => this.Name + ", " + AddressShortString;

        [JsonIgnore]
        public string AddressLongStringWithName => this.Name + ", " + AddressLongString;

        [JsonIgnore]
        public string AddressShortStringWithNameAndCountry => this.Name + ", " + AddressShortStringWithCountry;

        [JsonIgnore]
        public string AddressLongStringWithNameAndCountry => this.Name + ", " + AddressLongStringWithCountry;

    }
}
