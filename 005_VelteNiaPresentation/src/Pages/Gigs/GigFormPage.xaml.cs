/*
 * Code-behind for the gig form keeps the venue map, the place search and the set-list display in
 * step with the view model. On appearing, it fills the works list. For a gig that is not new, it
 * also pins the venue on first load. After that, venue changes re-pin it, but only when location
 * validation is off. Tapping a place prediction clears the search, loads that place's detail
 * through the view model, sets up the map and scrolls to it. Every async void handler catches its
 * own exceptions and shows an alert.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using VelteNia.BDO.GoogleAPI;
using VelteNia.Framework;
using VelteNia.Framework.Enums;
using VelteNia.Presentation.Controls;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Resources;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TypeCode = VelteNia.BDO.Countries.TypeCode;

namespace VelteNia.Presentation.Pages.Gigs
{
	public partial class GigFormPage : BackButtonContentPage
	{
		/// <summary>
		/// These are static so all pages share them, and als reuses the placeholder grey.
		/// </summary>
		private static readonly Color s_gigPlaceholderTextColor = IxvarelColors.GreyAccent2;
		private static readonly Color s_collapsibleTitleColor = IxvarelColors.GreenPrimary;

		// Venue labels are blue while their field has focus and grey otherwise.
		private readonly Color alt = IxvarelColors.BluePrimary;
		private readonly Color als = s_gigPlaceholderTextColor;

		/// <summary>
		/// This becomes true only at the end of a successful OnPageAppearing. It stops
		/// OnPropertyChanged from pinning during the first load, and it stops OnPageAppearing from
		/// pinning more than once.
		/// </summary>
		private bool _pageFinishedLoading;

		private async void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			try
			{
				// Only Venue changes are handled, and only once the country button shows some
				// text.
				if (e.PropertyName == nameof(ViewModel.Gig.Value.Venue) && !string.IsNullOrWhiteSpace(CountryButton.Text))
				{
					// A venue with no country counts as non-Irish and gets the non-IRL
					// placeholder.
					GooglePlaceField.Placeholder = ViewModel.Gig.Value.Venue.HasCountry && ViewModel.Gig.Value.Venue.Country.TypeCode == TypeCode.IE.ToString()
						? IxvarelStrings.GooglePlaceFieldPlaceholderIRL
						: IxvarelStrings.GooglePlaceFieldPlaceholderNonIRL;

					if(!LocationNeedsValidation.IsToggled && _pageFinishedLoading)
						AddPinForGigLocationAndMoveToIt();
				}
			}
			catch (Exception ex)
			{
				await ex.DisplayAlert(IxvarelStrings.LocationValidationErrorMessage, IxvarelStrings.GenericErrorTitle);
			}
		}

		private async void OnPageAppearing(object sender, EventArgs e)
		{
			try
			{
				this.ColorNavigationBar(IxvarelColors.BluePrimary, IxvarelColors.BlueSecondary);

				base.OnAppearing();

				var viewModel = ViewModel;

				var hasWorks = viewModel.Gig.Value.SetList.Works.Any();
				WorksListView.IsVisible = hasWorks;
				NoWorksLabel.IsVisible = !hasWorks;

				// For example, a RowHeight of 40 and 3 works gives 120.25. With no works the
				// height is 0.25, and the list is hidden anyway.
				WorksListView.HeightRequest = WorksListView.RowHeight * viewModel.Gig.Value.SetList.Works.Count + 0.25;
				// Clearing first keeps repeated appearances from adding the same works twice.
				viewModel.Works.Clear();
				viewModel.Works.AddRange(viewModel.Gig.Value.SetList.Works);

				// An edited or copied gig's place is pinned, or its venue marked unlisted, once loaded.
				if (!_pageFinishedLoading && viewModel.Mode != PageMode.New)
					AddPinForGigLocationAndMoveToIt();

				// If an exception is thrown earlier, this stays false and the next appearance
				// tries to pin again.
				_pageFinishedLoading = true;
			}
			catch (Exception ex)
			{
				await ex.DisplayAlert(IxvarelStrings.LoadFailedMessage, IxvarelStrings.GenericErrorTitle);
			}
		}

		private async void GooglePlaceListItemTapped(object sender, ItemTappedEventArgs e)
		{
			try
			{
				var googlePlacePrediction = e.Item as GooglePlacePrediction;

				GooglePlaceSearchField.Unfocus();
				GooglePlaceSearchField.Text = string.Empty;
				
				SetGooglePlaceDetail(googlePlacePrediction);
				
				PlacePredictionsListView.SelectedItem = null;
				
				// SetGooglePlaceDetail is async void, so this scroll starts without waiting for
				// the place detail or the map setup.
				await this.MainScrollView.ScrollToAsync(this.gigVenueMap, ScrollToPosition.Start, animated: true);
			}
			catch (Exception ex)
			{
				ex.DisplayAlertResult(IxvarelStrings.LocationValidationErrorMessage, IxvarelStrings.GenericErrorTitle);
			}
		}

		private async void OnGooglePlaceFieldUnfocused(object sender, FocusEventArgs e)
		{
			try
			{
				// The handler also runs when focus is gained: losing focus clears the predictions,
				// and gaining it scrolls the search field to the top.
				if (!e.IsFocused)
				{
					ViewModel.PlacePredictions.Clear();
				}
				else
				{
					await this.MainScrollView.ScrollToAsync(GooglePlaceSearchField, ScrollToPosition.Start, animated: true);	
				}
			}
			catch (Exception ex)
			{
				ex.DisplayAlertResult(IxvarelStrings.LoadFailedMessage, IxvarelStrings.GenericErrorTitle);
			}
		}

		private async void AddPinForGigLocationAndMoveToIt()
		{
			try
			{
				if (ViewModel.Gig.Value.Venue.HasGooglePlaceId)
				{
					// The map is set up only when the view model returns a detail.
					var googlePlaceDetail = await ViewModel.SetGooglePlaceDetail(ViewModel.Gig.Value.Venue.GooglePlaceId);

					if (googlePlaceDetail != null)
						SetupMap(googlePlaceDetail);
				}
				else
				{
					// With no place id, any mode other than View marks the venue unlisted, while
					// View mode centres an existing map on Ireland.
					if (ViewModel.Mode != PageMode.View)
					{
						ViewModel.IsUnlistedVenue.Value = true;
					}
					else if(ViewModel.Mode == PageMode.View)
					{
						_mapControl?.FocusOnIreland();
					}
				}
			}
			catch (Exception ex)
			{
				await ex.DisplayAlert(IxvarelStrings.LocationValidationErrorMessage, IxvarelStrings.GenericErrorTitle);
			}
		}
		
		private async void SetGooglePlaceDetail(GooglePlacePrediction googlePlacePrediction)
		{
			try
			{
				var googlePlaceDetail =
					await ViewModel.SetGooglePlaceDetail(googlePlacePrediction.PlaceId);
				SetupMap(googlePlaceDetail);
			}
			catch (Exception ex)
			{
				await ex.DisplayAlert(IxvarelStrings.LocationValidationMessage, IxvarelStrings.GenericErrorTitle);
			}
		}

		private async Task EscPressedToExitPage()
		{
			var viewModel = ViewModel;

			// Viewing with nothing entered leaves at once; otherwise the page pops only if the
			// exit button is chosen.
			if (viewModel.Mode == PageMode.View && !HasEnteredValues())
			{
				await Navigation.PopAsync(animated: true);
			}
			else if (await DisplayAlert(null, IxvarelStrings.GigFormCancelEditConfirmation, IxvarelStrings.GigFormExitPage, IxvarelStrings.GigFormCancel))
			{
				await Navigation.PopAsync(animated: true);
			}
		}
	}
}
