/*
 * Shows a web page whose address is given at construction, loads it each time the page appears,
 * and restyles the app's navigation and status bars. Navigation handlers hide the web view behind
 * a spinner until loading finishes. Every handler logs exceptions through the view model and then
 * shows them as an alert instead of letting them propagate.
 */
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ViewPage<WebViewPageViewModel>
    {
        private readonly string _url;

        #region Build

        public WebViewPage(string title, string url)
        {
            Title = title;
            InitializeComponent();

            // The address is only stored here; the web view receives it in OnAppearing.
            _url = url;
        }

        #endregion Build

        #region Events

        protected override void OnAppearing()
        {
            try
            {
                WebView.Source = _url;

                // Top bar blue + white text (solid color)
                Application.Current.MainPage.SetValue(NavigationPage.BarBackgroundColorProperty, IxvarelColors.BluePrimary);
                Application.Current.MainPage.SetValue(NavigationPage.BarTextColorProperty, Color.White);

                // Set status bar color
                this.ColorStatusBar(IxvarelColors.BlueSecondary);

                // This is reached only if the source and bar colours were set without throwing.
                base.OnAppearing();
            }
            catch (System.Exception ex)
            {
                ViewModel.LogException(ex);
                ex.DisplayAlertResult();
            }
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                // The web view stays hidden until the navigated handler below shows it again.
                WebView.IsVisible = false;
                Spinner.IsVisible = true;
            }
            catch (System.Exception ex)
            {
                ViewModel.LogException(ex);
                ex.DisplayAlertResult();
            }
        }

        public void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                // Reverses the navigating handler's swap once navigation ends.
                WebView.IsVisible = true;
                Spinner.IsVisible = false;
            }
            catch (System.Exception ex)
            {
                ViewModel.LogException(ex);
                ex.DisplayAlertResult();
            }
        }

        #endregion Events
    }
}
