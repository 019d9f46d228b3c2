/*
 * Holds short string codes for set list sources. Being const, each value is compiled into the
 * assemblies that use it, so changing one requires those callers to be rebuilt.
 */
namespace VelteNia.BDO.SetLists
{
    public static class SetListSource
    {
        /// <summary>
        /// Codes range from two to five characters, so storage or comparisons must not assume a
        /// fixed width.
        /// </summary>
        public const string AudioVisualIndex = "AVI";
        public const string AudioVisualRequest = "AVR";
        public const string AudioVisualForeignCUESheet = "FC";
        public const string AdLogs = "AD";
        public const string Notifications = "NOT";
        public const string ConsignmentNotes = "CN";
        public const string MCPSSynch = "MCPSS";
        public const string ToursAndResidencies = "TNR";
        public const string InvoicedLiveEvents = "ILE";
        public const string MCPS = "MCPS";
        public const string iTunesDatabase = "ITUN";
        public const string Albums = "ALB";
        public const string ChartResearch = "CHR";
        public const string Heritage = "HER";
        public const string TG4 = "TG4";
        public const string Channel6 = "CH6";
        public const string CityChannel = "CTY";
        public const string RTE = "RTE";
        public const string TV3 = "TV£";
        public const string _3e = "3e";
        public const string AudioVisualDomesticCUESheet = "AVDC";
        public const string SetantaCues = "SETC";
        public const string RadioNonEphemerals = "RNE";
        public const string UTV = "UTV";
    }
}
