/*
 * Holds a gig venue as a JSON entity: name, stage, address parts, country and Google place data.
 * Several JsonIgnore properties derive flags from the stored values. FullAddressString joins the
 * address parts through GetAddressString, and HasAddress builds on it. GooglePlaceDetail is never
 * serialized, so after a JSON round trip it is null and only GooglePlaceId survives.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using VelteNia.BDO.GoogleAPI;
using VelteNia.BDO.Countries;

namespace VelteNia.BDO.Gigs
{
    [JsonObject]
    public class Venue : EntityBase
    {
        #region EntityOverrides

        /// <summary>
        /// Id and Concurrency override EntityBase members with plain field storage.
        /// </summary>
        private int? id;
        public override int? Id
        {
            get { return id; }
            set { id = value; }
        }


        private byte[] concurrency;
        public override byte[] Concurrency
        {
            get { return concurrency; }
            set { concurrency = value; }
        }

        #endregion

        /// <summary>
        /// Code starts empty rather than null; every other string property starts null.
        /// </summary>
        public Venue()
        {
            Code = String.Empty;
        }

        #region Members

        private string code;
        /// <summary>
        /// Venues are stored along with the Gigs in EDRS; we can store the GoogleAPI.GooglePlaceID
        /// </summary>
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string stage;
        public string Stage
        {
            get { return stage; }
            set { stage = value; }
        }
        [JsonIgnore]
        public bool HasStage
        {
            get { return !String.IsNullOrWhiteSpace(Stage); }
        }

        private string addressLine1;
        public string AddressLine1
        {
            get { return addressLine1; }
            set { addressLine1 = value; }
        }

        private string addressLine2;
        public string AddressLine2
        {
            get { return addressLine2; }
            set { addressLine2 = value; }
        }

        private string sourceMinor;
        /// <summary>
        /// This is the No.4 in the Gig document id.  It indicates the submission method.
        /// </summary>
        public string SourceMinor
        {
            get { return sourceMinor; }
            set { sourceMinor = value; }
        }
        
        
        private int status;
        public int Status
        {
            get { return status; }
            set { status = value; }
        }


        private string townCity;
        public string TownCity
        {
            get { return townCity; }
            set { townCity = value; }
        }

        private string countyRegion;
        public string CountyRegion
        {
            get { return countyRegion; }
            set { countyRegion = value; }
        }

        private string postcode;
        public string Postcode
        {
            get { return postcode; }
            set { postcode = value; }
        }

        /// <summary>
        /// CountryId and Country are stored separately; setting one does not change the other.
        /// </summary>
        private int countryId;
        public int CountryId
        {
            get { return countryId; }
            set { countryId = value; }
        }


        private Country country;
        public Country Country
        {
            get { return country; }
            set { country = value; }
        }


        private string googlePlaceId;
        public string GooglePlaceId
        { 
            get { return googlePlaceId; }
            set { googlePlaceId = value; }
        }


        private GooglePlaceDetail googlePlaceDetail;
        [JsonIgnore]
        public GooglePlaceDetail GooglePlaceDetail
        {
            get { return googlePlaceDetail; }
            set { googlePlaceDetail = value; }
        }


        /// <summary>
        /// Checks only the id string; the detail object may still be null.
        /// </summary>
        [JsonIgnore]
        public bool HasGooglePlaceId
        {
            get { return !String.IsNullOrWhiteSpace(this.GooglePlaceId); }
        }

        [JsonIgnore]
        public bool HasGooglePlaceDetail
        {
            get { return GooglePlaceDetail != null; }
        }

        /// <summary>
        /// Exact inverse of HasGooglePlaceDetail. It looks only at the detail object, not at
        /// GooglePlaceId, so a venue with an id but no loaded detail counts as unlisted.
        /// </summary>
        [JsonIgnore]
        public bool IsUnlisted
        {
            get { return GooglePlaceDetail == null; }
        }

        [JsonIgnore]
        public char Initial
        {
            get
            {
                // Returns '\0' when Name is blank; otherwise the first character upper-cased, so
                // "abbey" gives 'A' and " abbey" gives a space.
                if (String.IsNullOrWhiteSpace(this.Name)) return '\0';
                return Char.ToUpper(this.Name.ToCharArray().FirstOrDefault());
            }
        }
        #endregion

        [JsonIgnore]
        public bool HasAddress
        {
            // True only when at least one address part is non-blank and GooglePlaceId is blank, so
            // a venue with a place id reports no address even when its lines are filled.
            get { return !String.IsNullOrWhiteSpace(this.FullAddressString) && !this.HasGooglePlaceId; }
        }

        [JsonIgnore]
        public bool HasCountry
        {
            get { return this.Country != null; }
        }

        [JsonIgnore]
        public string FullAddressString
        {
            get { return this.GetAddressString(AddressLine1, AddressLine2, TownCity, CountyRegion, Postcode); }
        }



        /// <summary>
        /// Drops null, empty and whitespace parts and joins the rest with Environment.NewLine.
        /// Example: ("1 Main St", null, "Cork", " ", "T12") gives three lines; all-blank parts give
        /// an empty string.
        /// </summary>
        private string GetAddressString(params string[] addressLines)
        {
            return String.Join(Environment.NewLine, addressLines.ToList().Where(addressLine => !String.IsNullOrWhiteSpace(addressLine)).Select(addressLine => addressLine).ToArray());
        }

    }
}
