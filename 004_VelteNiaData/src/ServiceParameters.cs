namespace VelteNia.Data
{
    /// <summary>
    /// Query parameter names of the set-list and work routes.
    /// </summary>
    public static class ServiceParameters
    {
        public const string StartParameter = "start";
        public const string CountParameter = "count";
        public const string IxvarelProductNumberParameter = "ixvarelProductNumber";
        public const string TitleParameter = "title";
        public const string SearchTypeParameter = "searchType";
    }
}
