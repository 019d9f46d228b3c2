using System;
using VelteNia.Framework.Enums;

namespace VelteNia.Framework.Configuration
{
    /// <summary>
    /// Every setting of the app with its default. Each may be overridden by an environment
    /// variable named VELTENIA_ and the setting's name in capitals, for example
    /// VELTENIA_BACKENDURL or VELTENIA_B2CCLIENTID.
    /// </summary>
    public static class AppConfig
    {
        public static string BackendUrl => Get(nameof(BackendUrl), "http://127.0.0.1:5080/");

        public static string GooglePlacesHost => Get(nameof(GooglePlacesHost), "maps.googleapis.com");

        /// <summary>
        /// -1 takes the scheme's own port.
        /// </summary>
        public static int GooglePlacesPort => int.Parse(Get(nameof(GooglePlacesPort), "-1"));

        public static bool UseSecureGoogleApiCalls => bool.Parse(Get(nameof(UseSecureGoogleApiCalls), "true"));

        public static string GoogleApiKey => Get(nameof(GoogleApiKey), string.Empty);

        public static ReleaseMode GetAppReleaseMode() => (ReleaseMode)Enum.Parse(typeof(ReleaseMode), Get(nameof(ReleaseMode), nameof(ReleaseMode.BETA)), true);

        public static class B2CSettings
        {
            public static string ClientId => Get("B2C" + nameof(ClientId), "00000000-0000-0000-0000-000000000000");

            public static string AuthoritySignin => Get("B2C" + nameof(AuthoritySignin), "https://login.microsoftonline.com/tfp/veltenia.onmicrosoft.com/B2C_1_signin");

            public static string IosKeychainSecurityGroups => Get("B2C" + nameof(IosKeychainSecurityGroups), "com.microsoft.adalcache");

            public static string[] Scopes => Get("B2C" + nameof(Scopes), "openid offline_access").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string Get(string setting, string defaultValue)
        {
            var value = Environment.GetEnvironmentVariable("VELTENIA_" + setting.ToUpperInvariant());
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }
}
