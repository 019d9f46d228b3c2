namespace VelteNia.Data
{
    /// <summary>
    /// Query parameter names of the gig and performance-type routes.
    /// </summary>
    public static class Constants
    {
        public const string CAENumberParameter = "caeNumber";
        public const string GigYearParameter = "year";
        public const string StartParameter = "start";
        public const string CountParameter = "count";
        public const string GigPerformanceTypeIdParameter = "id";
        public const string TypeCodeParameter = "typeCode";
    }
}
