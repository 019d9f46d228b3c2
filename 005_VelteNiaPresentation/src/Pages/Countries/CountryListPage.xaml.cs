/*
 * Xamarin.Forms page that shows a country list, passes tapped items and search text to its view
 * model's commands, and shows or hides a search bar from a button.
 */
using System;
using VelteNia.BDO.Countries;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Countries
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CountryListPage : ContentPage
	{
		public CountryListPage(CountryListPageViewModel vm)
		{
			// Set before InitializeComponent so the bindings it creates already have the view
			// model as their source.
			BindingContext = vm;

			InitializeComponent();

			// Clearing the selection keeps rows from staying highlighted; taps reach the view
			// model through ItemTapped instead.
			CountryListView.ItemSelected += (e,s) =>((ListView)e).SelectedItem = null;
		}

		CountryListPageViewModel getViewModel() => BindingContext as CountryListPageViewModel;

		protected override void OnAppearing()
		{
			// Design-wise, the navbar should adhere to the IxvarelColors theme.
			this.ColorNavigationBar(
				Themes.IxvarelColors.GreenPrimary,
				Themes.IxvarelColors.GreenSecondary
			);

			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			SearchBar.IsVisible = false;

			base.OnDisappearing();
		}

		void CountryListView_OnItemTapped(object e, ItemTappedEventArgs args)
		{
			// A non-Country item becomes null and is still passed to the command.
			var item = args.Item as Country;

			getViewModel().ItemTappedCommand.Execute(item);
		}

		void SearchBar_OnTextChanged(object e, TextChangedEventArgs args)
		{
			var query = SearchBar.Text;

			getViewModel().SearchCountriesCommand.Execute(query);
		}

		void SearchBarButton_OnClicked(object e, EventArgs args)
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

			// Clearing the text raises TextChanged, so the search reruns with an empty query on
			// both open and close.
			SearchBar.Text = String.Empty;
		}
	}
}
