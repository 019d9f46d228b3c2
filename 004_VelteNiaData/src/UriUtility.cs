namespace VelteNia.Data
{
    /// <summary>
    /// Paths and query pieces of the Places web service. The query pieces have no leading '?':
    /// UriBuilder adds it.
    /// </summary>
    public static class UriUtility
    {
        public const string URI_SCHEME_HTTP = "http";
        public const string URI_SCHEME_HTTPS = "https";

        public const string API_GOOGLE_PLACES_AUTOCOMPLETE_RESOURCE = "maps/api/place/autocomplete/json";
        public const string API_GOOGLE_PLACES_DETAILS_RESOURCE = "maps/api/place/details/json";
        public const string API_GOOGLE_PLACES_QUERY_SEARCH_RESORUCE = "maps/api/place/textsearch/json";
        public const string API_GOOGLE_PLACES_PHOTO_RESOURCE = "maps/api/place/photo";

        public const string API_GOOGLE_PLACES_AUTOCOMPLETE = "key=";
        public const string API_GOOGLE_PALCES_DETAILS = "key=";
        public const string API_GOOGLE_PLACES_QUERY_SEARCH = "key=";
        public const string API_GOOGLE_PLACES_PHOTO = "key=";

        public const string PARAM_SEARCH = "&input=";
        public const string PARAM_TYPES = "&types=establishment";
        public const string PARAM_PLACE_ID = "&placeid=";
        public const string PARAM_QUERY_SEARCH = "&query=";
        public const string PARAM_PHOTO_MAX_WIDTH = "&maxwidth={0}";
        public const string PARAM_PHOTO_MAX_HEIGHT = "&maxheight={0}";
        public const string PARAM_PHOTO_PHOTO_REFERNECE = "&photoreference=";
    }
}
