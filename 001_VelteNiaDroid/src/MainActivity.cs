using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using VelteNia.Droid.PlatformSpecific;
using VelteNia.Droid.Renderers;
using VelteNia.Presentation;
using VelteNia.Presentation.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("VelteNia")]
[assembly: ExportEffect(typeof(ColorStatusBar), "StatusBarEffect")]
namespace VelteNia.Droid
{
    [Activity(Label = "VelteNia", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            Globals.Window = Window;
            DependencyService.Register<RootCheck>();
            DependencyService.Register<Version>();
            App.Init(Finish);
            LoadApplication(new App());
        }

        /// <summary>
        /// A page that asks for it handles the back button itself; otherwise Android's default runs.
        /// </summary>
        public override void OnBackPressed()
        {
            var mainPage = Xamarin.Forms.Application.Current.MainPage;
            var page = mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage;
            while (page is NavigationPage || page is FlyoutPage)
            {
                page = page is NavigationPage navigationPage ? navigationPage.CurrentPage : ((FlyoutPage)page).Detail;
            }

            if (page is BackButtonContentPage backButtonPage && backButtonPage.EnableBackButtonOverride)
            {
                backButtonPage.CustomBackButtonAction?.Invoke();
                return;
            }
            base.OnBackPressed();
        }
    }
}
