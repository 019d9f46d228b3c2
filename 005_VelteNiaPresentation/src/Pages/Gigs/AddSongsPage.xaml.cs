/*
 * Code-behind for a page listing works that forwards row taps and search-bar text to its view
 * model's commands, with a button that shows or hides the search bar and a reset that hides it
 * whenever the page disappears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VelteNia.Presentation.Converters;
using VelteNia.Presentation.Cells;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using System;
using Xamarin.Forms.PlatformConfiguration;
using VelteNia.Presentation.Models;
using VelteNia.Presentation.Extensions;

namespace VelteNia.Presentation.Pages.Gigs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddSongsPage : ContentPage
    {
        public AddSongsPage(AddSongsPageViewModel vm)
        {
            try
            {
                BindingContext = vm;
                InitializeComponent();
                
                // Clearing the selection at once keeps no row highlighted, so the same row can be
                // tapped again; taps themselves go through WorkListView_ItemTapped.
                WorkListView.ItemSelected += (e, a) => ((ListView)e).SelectedItem = null;
            }
            catch (Exception exc)
            {
                // Setup errors are shown as an alert instead of being thrown.
                exc.DisplayAlertResult();
            }
        }

        /// <summary>
        /// Null when the binding context is not an AddSongsPageViewModel.
        /// </summary>
        private AddSongsPageViewModel vm => BindingContext as AddSongsPageViewModel;

        protected override void OnAppearing()
        {
            this.ColorNavigationBar(IxvarelColors.YellowPrimary,IxvarelColors.YellowSecondary);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            SearchBar.IsVisible = false;
            base.OnDisappearing();
        }

        private void WorkListView_ItemTapped(object e, ItemTappedEventArgs a)
        {
            // Items that are not ReactiveWork reach the command as null.
            var item = a.Item as ReactiveWork;
            vm.ItemTappedCommand.Execute(item);
        }

        private void SearchBar_TextChanged(object e, TextChangedEventArgs a)
        {
            string value = SearchBar.Text;
            vm.SearchWorksCommand.Execute(value);
        }

        private void SearchWorksButton_Clicked(object e, EventArgs a)
        {
            SearchBar.IsVisible = !SearchBar.IsVisible;
            if (SearchBar.IsVisible)
            {
                SearchBar.Focus();
            }
            else
            {
                SearchBar.Unfocus();
            }
            // When the bar held text, clearing it raises TextChanged and reruns the search with an
            // empty string.
            SearchBar.Text = string.Empty;
        }
    }
}
