using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VelteNia.BDO;
using VelteNia.BDO.GoogleAPI;
using VelteNia.Framework.Enums;
using VelteNia.Presentation.ViewModels;
using VelteNia.Presentation.Controls;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Resources;
using NControl.Controls;

namespace VelteNia.Presentation.Pages.Gigs
{
    public partial class GigFormPage : BackButtonContentPage
    {
        #region Constructor
        private const string PostalCode = "Post Code";

        readonly MapControl _mapControl;
        bool _launchingMap = false;

        public GigFormPage(GigFormPageViewModel vm)
        {
            try
            {
                // The binding context is set before InitializeComponent so XAML bindings resolve
                // against the view model when the page is built.
                BindingContext = vm;

                InitializeComponent();
                WorksListView.ItemTemplate = CreateWorkCellTemplate();
                LocationPredictionsList.ItemTemplate = CreateDetailTextCellTemplate(nameof(GooglePlacePrediction.Name), nameof(GooglePlacePrediction.Description), "SecondaryTextColor");

                // Remove text for back button on next page
                NavigationPage.SetBackButtonTitle(this, AppResources.back);

                // Set a custom function for the back button action
                if (EnableBackButtonOverride)
                {
                    // The custom action is attached only when the override is enabled; otherwise
                    // the default back navigation runs without the save-or-discard prompt.
                    CustomBackButtonAction = HandleBackButtonAction;
                }

                // Focus the venue name entry when adding a new Gig (or building a copy of one)
                if (vm.Mode == PageMode.New)
                {
                    VenueName.Focus();
                }

                // Initialize/Reset the PlaceTime to properly behave within the UI
                if (vm.Mode != PageMode.Edit)
                {
                    // Edit mode keeps the Gig's stored date; new and copied Gigs get their date
                    // reset here.
                    PlaceTime.SetDate();
                }
                // Today is the latest selectable date, so a Gig cannot be recorded in the future.
                PlaceTime.MaximumDate = DateTime.Now.Date;

                // The map control is created last, so an exception in any earlier step leaves it
                // null.
                _mapControl = new MapControl(VenueMap);
            }
            catch (Exception ex)
            {
                // Construction errors are shown to the user instead of being thrown, so the page
                // can still open partly initialised.
                ex.DisplayAlertResult(AppResources.ErrorAlert_Title, AppResources.OK);
            }
        }
        #endregion

        #region Back Button Handling
        /// <summary>
        /// Checks for values in the Gig; if anything was entered, asks the user if they want to
        /// Save or Discard their changes. Otherwise navigates them back.
        /// </summary>
        private async void HandleBackButtonAction()
        {
            try
            {
                // Only prompt the user if there was something entered in the form and they were editing Gig
                if (HasEnteredValues())
                {
                    // The message says "editing" or "adding" from the current mode; the primary
                    // button saves and any other result counts as discard.
                    bool result = await DisplayAlert(
                        AppResources.ConfirmDialog_Title,
                        string.Format(AppResources.GigForm_ConfirmNavigationTo,
                                        ViewModel.Mode == PageMode.Edit ? AppResources.editing : AppResources.adding),
                        AppResources.save,
                        AppResources.discard);

                    // If they choose to save the Gig, fire the SubmitCommand
                    if (result)
                    {
                        // Saving does not navigate from here; the method falls through without
                        // popping the page, so leaving the page after a save depends on the
                        // command itself.
                        ViewModel.SubmitCommand.Execute(PlaceTime);
                    }
                    
                    // If they decide to discard don't save the Gig
                    else
                    {
                        // Reset values if in edit mode
                        if (ViewModel.Mode == PageMode.Edit)
                        {
                            // In edit mode the Gig's changes are undone first and the set list is
                            // then rebuilt from the restored Gig, so the set list matches the
                            // reverted values.
                            ViewModel.Gig.Value.ResetChanges();
                            ViewModel.Works.Clear();
                            ViewModel.Works.AddRange(ViewModel.Gig.Value.SetList.Works);
                        }
                        // if in new mode, pop the entered values off the Stack in the viewmodel
                        else
                        {
                            // In new mode the snapshot pushed for this form is popped whether the
                            // user saves nothing or discards, so no entered values are left on the
                            // stack after leaving.
                            ViewModel.Gig.Value.PopSnapshot();
                        }

                        // Navigate back to former page
                        await ViewModel.NavigationService.PopAsync();
                        return;
                    }
                }

                // Otherwise, navigate back to former page
                else
                {
                    // if in new mode, pop the entered values off the Stack in the viewmodel
                    if (ViewModel.Mode == PageMode.New)
                    {
                        // With no entered values, new mode still pops its snapshot before leaving,
                        // so the stack stays balanced on both paths.
                        ViewModel.Gig.Value.PopSnapshot();
                    }
                    await ViewModel.NavigationService.PopAsync();
                    return;
                }
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.ErrorAlert_Title, AppResources.OK);
            }
        }
        #endregion

        GigFormPageViewModel ViewModel => BindingContext as GigFormPageViewModel;

        #region Private Methods

        /// <summary>
        /// Checks whether there are any values in the Gig that was being worked with
        /// </summary>
        private bool HasEnteredValues()
        {
            try
            {
                var gig = ViewModel.Gig.Value;

                // Check for values on the GigDetail that's always on the page
                if (gig.Venue.HasGooglePlaceId ||
                    !string.IsNullOrWhiteSpace(gig.Venue.Name) ||
                    !string.IsNullOrWhiteSpace(gig.PerformingAs) ||
                    !string.IsNullOrWhiteSpace(gig.Venue.Stage) ||
                    gig.Venue.HasAddress ||
                    gig.SetList.Works.Any())
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.ErrorAlert_Title, AppResources.OK);
                // On failure the form is treated as empty, so the user is sent back without a
                // prompt.
                return false;
            }
        }

        /// <summary>
        /// Called to invoke the LocationPredictions method in the viewmodel, which
        /// reaches out to Google Places API for a list of addresses. 
        /// </summary>
        private void VenueName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Since the property watcher could be on the venue name or just state this will ensure
                // the method gets invoked only for venue name changes
                if (e.PropertyName == nameof(VenueName.Text))
                {
                    // If the venue name was updated & not from a Google Places selection (which
                    // updates the same property) then grab new location predicitions
                    if (!ViewModel.Gig.Value.Venue.HasGooglePlaceDetail)
                    {
                        // Predictions are requested only while no place detail is attached, so
                        // typing after a place is chosen brings no new suggestions until the map
                        // is cleared.
                        ViewModel.GetLocationPredictions(VenueName, e);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.ErrorAlert_Title, AppResources.OK);
            }
        }

        /// <summary>
        /// Called after the venue name or venue state gets updated
        /// Will reset the availability of the Google Maps button
        /// as well as the Venue map icon as well
        /// </summary>
        private void ResetVenueMapArea(bool reset)
        {
            try
            {
                // Always reset if venue name isn't provided
                if (string.IsNullOrEmpty(ViewModel.Gig.Value.Venue.Name))
                {
                    // An empty venue name always forces the reset state, whatever the caller
                    // passed, so the Google Maps button is never shown without a venue name.
                    reset = true;
                }

                // Set opacity so map appears to be disabled when being used
                VenueMap.Opacity = reset ? 1 : 0.25;

                // Hide the "Show in Google Maps" button if it's enabled
                OpenMapButton.IsVisible = !reset;
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.GeneralError_Title, AppResources.OK);
            }
        }
        
        /// <summary>
        /// Fires when the user selects a predicition from the ListView
        /// 
        /// Wires up the SetUpMap method to configure map and other view elements;
        /// Clear the results list after executing
        /// </summary>
        private async void LocationPredictionsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (e.Item is GooglePlacePrediction selectedItem)
                {
                    // Retrieve selected location detail and assign it to the Gig
                    var locationDetail = await ViewModel.SetGooglePlaceDetail(selectedItem.PlaceId);
                    // The place detail is stored on the venue before the map is set up, so the
                    // venue counts as chosen from Google Places even if map setup then fails.
                    ViewModel.Gig.Value.Venue.GooglePlaceDetail = locationDetail;

                    // Configure map for the selected location
                    SetupMap(locationDetail);

                    // Clear the prediction list after data has been retrieved
                    ViewModel.PlacePredictions.Clear();
                }
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.GeneralError_Title, AppResources.OK);
            }
        }

        /// <summary>
        /// Sets up the map UI and ViewModel for a selected Google Location
        /// </summary>
        private void SetupMap(GooglePlaceDetail locationDetail)
        {
            try
            {
                // Set UI elements
                WashButton.ImageSource = AppResources.Icon_MapWash;
                // Passing true here hides the Google Maps button and leaves the map at full
                // opacity for the chosen place.
                ResetVenueMapArea(true);

                // Focus the map on the selection
                _mapControl.SetupMap(locationDetail);
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.OpenMap_Title, AppResources.OK);
            }
        }

        /// <summary>
        /// Locates the map back to the island of Ireland and resets the Gig's GooglePlace data
        /// </summary>
        private void WashButton_Clicked(object sender, System.EventArgs e)
        {
            ClearMap();
        }

        /// <summary>
        /// Shared action for clearing the location from the Venue Map Control
        /// </summary>
        private void ClearMap()
        {
            try
            {
                // The command clears the Gig's place data first; the icon switches back to the pin
                // and the map refocuses on Ireland afterwards.
                ViewModel.ClearButtonCommand.Execute();
                WashButton.ImageSource = AppResources.Icon_MapPin;
                // The null check covers a click arriving when the constructor failed before the
                // map control was created.
                _mapControl?.FocusOnIreland();
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.GeneralError_Title, AppResources.OK);
            }
        }

        #region TOGGLE CLIENT OR CUSTOM VENUE SELECTION

        /// <summary>
        /// Fires when the user toggles their Gig as a Regular of Irish Music gig,
        /// or that they are providing a custom venue
        /// </summary>
        private void IsHostGig_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                // Display/hide venue selection fields
                VenueSelection.IsVisible = e.Value;

                Venue_Label.TextColor = e.Value ? alt : als;
                Venue_Label.FontAttributes = e.Value ? FontAttributes.Bold : FontAttributes.None;

                // Display/hide Custom Venue entry if in "Host Venue" Mode
                VenueName.Text = string.Empty;
                VenueName.IsVisible = !e.Value;
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.ErrorAlert_Title, AppResources.OK);
            }
        }
        #endregion

        #region Country & Region/State

        // Chenage Venue labels to blue text on focus
        private void CustomVenueName_Focused(object sender, FocusEventArgs e)
        {
            CustomVenue_Label.TextColor = e.IsFocused ? alt : als;
        }

        // Change State/Region label to blue text on focus
        private void HostVenueState_Focused(object sender, FocusEventArgs e)
        {
            HostVenueState_Label.TextColor = e.IsFocused ? alt : als;
        }

        // Open Country page inside a Picker
        private void PickACountry_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Navigate to Country page
                ViewModel.SelectCountryCommand.Execute();
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppResources.ErrorAlert_Title, AppResources.OK);
            }
        }
        #endregion

        /// <summary>
        /// Remove selected item from the ListView
        /// </summary>
        private void LocationPredictionsList_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            LocationPredictionsList.SelectedItem = null;
        }

        /// <summary>
        /// Remove selected item from the ListView
        /// </summary>
        private void ClientsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ClientsList.SelectedItem = null;
        }
        #endregion
    }
}
