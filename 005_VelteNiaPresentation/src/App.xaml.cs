/*
 * Configures the application at startup: it initialises the dependency container, builds the
 * shared MSAL client for Azure AD B2C sign-in, and opens the signing-in page. A persisted
 * application property marks the app as disabled; DisableIfCompromised sets or clears it and saves
 * right away, and IsDisabled reads it. Exit runs whatever delegate was registered through Init, so
 * Init must be called first.
 */
using System;
using Microsoft.Identity.Client;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VelteNia.Framework.Configuration;
using VelteNia.Presentation.Configuration;
using VelteNia.Presentation.Pages.Signing;
using VelteNia.Presentation.ViewModels;

namespace VelteNia.Presentation
{
    public partial class App : Application
    {
        private const string AppStatusKey = "AppStatus";

        /// <summary>
        /// Built once in the constructor, then shared by any code that needs to acquire B2C tokens.
        /// </summary>
        public static IPublicClientApplication AuthenticationClient { get; private set; }

        public static object UIParent { get; set; } = null;

        public App()
        {
            var appSetup = new AppSetup();
            InitializeComponent();
            AppContainer.Initialize(appSetup.CreateContainer());
            var b2CClientApplicationBuilder = PublicClientApplicationBuilder.Create(AppConfig.B2CSettings.ClientId)
                .WithB2CAuthority(AppConfig.B2CSettings.AuthoritySignin)
                .WithIosKeychainSecurityGroup(AppConfig.B2CSettings.IosKeychainSecurityGroups)
                .WithRedirectUri($"msal{AppConfig.B2CSettings.ClientId}://auth");

            var parentWindowLocatorService = DependencyService.Get<IParentWindowLocatorService>();

            // The parent window is only attached when a platform registered a locator; otherwise
            // the client is built without one.
            if (parentWindowLocatorService != null)
            {
                b2CClientApplicationBuilder =
                    b2CClientApplicationBuilder.WithParentActivityOrWindow(() => parentWindowLocatorService.GetCurrentParentWindow());
            }
            
            AuthenticationClient = b2CClientApplicationBuilder.Build();
            MainPage = new SigningInPage();
        }

        public static bool IsDisabled
        {
            // Only the key's presence matters; the stored value is not read.
            get { return Application.Current.Properties.ContainsKey(AppStatusKey); }
        }

        static Action ExitAction { get; set; }

        public static void Exit()
        {
            ExitAction();
        }

        public static void Init(Action exitAction)
        {
            ExitAction = exitAction;
        }

        public static void DisableIfCompromised(bool wasCompromised)
        {
            // A true flag persists the marker, and a false flag removes it only if present, so
            // nothing is saved when there is nothing to change.
            if (wasCompromised)
            {
                Application.Current.Properties[AppStatusKey] = "Compromised";
                SaveProp();
            }
            else if (IsDisabled)
            {
                Application.Current.Properties.Remove(AppStatusKey);
                SaveProp();
            }
        }

        static void SaveProp()
        {
            // Blocks for at most two seconds, so the call returns even if saving has not finished.
            Application.Current.SavePropertiesAsync().Wait(2000);
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
