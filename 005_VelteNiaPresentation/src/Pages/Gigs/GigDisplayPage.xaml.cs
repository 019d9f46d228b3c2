/*
 * Shows one gig from a view model passed to the constructor, which becomes the binding context
 * that every other member reads. The constructor sizes the bottom sheet by page mode, attaches a
 * tap handler to it, and sets the list's item template and selection handler. Each time the page
 * appears, it colors the navigation bar and builds the venue map, dimming and disabling the map
 * when setup reports failure. Tapping the sheet opens the gig's promoter link in the system
 * browser.
 */
using VelteNia.Framework.Enums;
using VelteNia.Presentation.Controls;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.ViewModels;
using System;
using System.CodeDom.Compiler;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Gigs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GigDisplayPage : ContentPage
    {
        public GigDisplayPage(GigDisplayPageViewModel vm)
        {
            // Set before the helpers below run, because MarkItExtended reads ViewModel, which is
            // only this context cast back.
            BindingContext = vm;
            InitializeComponent();
            MarkItExtended();
            ListIt();
            ListView.ItemTemplate = CreateWorkCellTemplate();
            ListView.ItemSelected += ListViewItemSelected;
        }

        private GigDisplayPageViewModel ViewModel
        {
            // The as cast yields null when the context is of another type.
            get { return BindingContext as GigDisplayPageViewModel; }
        }

        private void ListIt()
        {
            var tappedEvent = new TapGestureRecognizer();
            tappedEvent.Tapped += TappedBottomSheet;
            ExtendedBottomSheet.GestureRecognizers.Add(tappedEvent);
        }

        protected override void OnAppearing()
        {
            this.ColorNavigationBar(Themes.IxvarelColors.BluePrimary, Themes.IxvarelColors.BlueSecondary);
            base.OnAppearing();
            MapIt();
        }

        private void MarkItExtended()
        {
            // Admin mode collapses both rows to zero height, hiding the sheet, and skips the iOS
            // adjustment.
            if (ViewModel.Mode == PageMode.Admin)
            {
                BottomSheetRow.Height = 0;
                FakeSpaceToAttractBottomSheet.Height = 0;
                return;
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                // A height under 50 is raised to 50 (30 becomes 50), while any other height
                // becomes Auto (80 becomes Auto).
                FakeSpaceToAttractBottomSheet.Height = FakeSpaceToAttractBottomSheet.Height.Value < 50 ? 50 : GridLength.Auto;
            }
        }

        private void MapIt()
        {
            try
            {
                var mapControl = new MapControl(amazinGigMap);
                var gig = ViewModel.Gig.Value;
                var result = mapControl.SetupMap(gig.Venue.GooglePlaceDetail);
                // On failure the map is centred on Ireland, faded to a quarter opacity, made
                // non-interactive, and a notice is shown.
                if (result == false)
                {
                    mapControl.FocusOnIreland();
                    amazinGigMap.Opacity = .25;
                    amazinGigMap.IsEnabled = false;
                    MapUnavailable.IsVisible = true;
                }
            }
            catch (Exception error)
            {
                // Any setup error is shown as an alert, so the page still appears.
                error.DisplayAlertResult(Framework.CommonStringsEncapsulated.Oops(), Framework.CommonStringsEncapsulated.UnableToMap());
            }
        }

        private void TappedBottomSheet(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns at once.
            TappedSheetAsync();
        }

        private async void TappedSheetAsync()
        {
            // Disabling the sheet while the browser opens keeps repeated taps from opening the
            // page twice. Being async void, it shows its own failure (no promoter link, say).
            ExtendedBottomSheet.IsEnabled = false;
            try
            {
                await Browser.OpenAsync(ViewModel.Gig.Value.PromotorEventUri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception error)
            {
                error.DisplayAlertResult(Framework.CommonStringsEncapsulated.Oops());
            }
            // Reached after success or a caught error, so the sheet always becomes tappable again.
            ExtendedBottomSheet.IsEnabled = true;
        }
    }
}
