/*
 * Shows a list of information entries and, when one is tapped, either pushes its page or asks
 * before opening its link in the browser. The list height is set once, when the page is built.
 */
using System;
using System.Net.Http;
using VelteNia.Framework;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Pages;
using VelteNia.Presentation.Resources;
using VelteNia.Presentation.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformationPage : ViewPage<InformationPageViewModel>
    {
        public InformationPage()
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetBackButtonTitle(this, Strings.InfoPageTitle);
                // Sizes the list to fit every row plus most of one more, so with a row height of
                // 40 and 5 items the request is 40 × 5.9 = 236.
                InfoListView.HeightRequest = InfoListView.RowHeight * (ViewModel.InfoItems.Count + 0.9);
            }
            catch (Exception e)
            {
                // Setup failures show an alert instead of escaping the constructor.
                e.DisplayAlertResult(Strings.InformationPage_InitialLoadErrorTitle, Strings.InformationPage_InitialLoadErrorMessage);
            }
        }

        async void InfoListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null, and this return ends
            // that second call.
            if (e.SelectedItem == null)
                return;

            var item = (InfoItem)e.SelectedItem;

            ((ListView)sender).SelectedItem = null;

            // A page takes precedence over a link, and an item with neither does nothing.
            if (item.IsPage)
                await Navigation.PushAsync(item.Page);
            else if (item.HasLink)
            {
                var result = await DisplayAlert(Strings.InformationPage_ClickLink_Type, Strings.InformationPage_ClickLink_Message + item.VisualLinkAddress + Strings.InformationPage_ClickLink_Message2, Strings.InformationPage_ClickLink_OpenInBrowser, Strings.InformationPage_ClickLink_Cancel);
                if(result)
                {
                    // The browser opens Link only after the user confirms, not the
                    // VisualLinkAddress shown in the prompt.
                    await Launcher.OpenAsync(new Uri(item.Link));
                }
            }
            
        }
    }
}
