using VelteNia.Framework.Configuration;

namespace VelteNia.Presentation.Constants
{
    /// <summary>
    /// Web addresses the app opens, all on the backend's host.
    /// </summary>
    public static class Endpoints
    {
        public static string Portal => AppConfig.BackendUrl + "portal/";

        public static string IxvarelGuideN3Link => AppConfig.BackendUrl + "guide/n3";

        public static string AndroidStore => AppConfig.BackendUrl + "store/android";

        public static string AppleStore => AppConfig.BackendUrl + "store/ios";
    }
}
