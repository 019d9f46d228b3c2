/*
 * Code-behind for a page that lists gigs and lets the user search them, filter them by date or
 * status, and act on single gigs through cell context menus and taps. The constructor wires up the
 * list and starts loading through the view model, and every later action sets view-model values
 * and then calls SearchBarGigs_SearchButtonPressed so the list is searched again. The toolbar
 * filter button switches between two roles, tracked by ViewModel.FilterIsActive. When no filter is
 * active it opens a filter choice; when a filter is active it clears the filters. EnableFilter
 * keeps that flag and the button icon in step. Most handlers catch their own exceptions and show
 * them as an alert.
 */
using System;
using VelteNia.BDO.Gigs;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Resources;
using VelteNia.Presentation.Themes;
using VelteNia.Presentation.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VelteNia.Presentation.Pages.Gigs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GigListPage : ViewPage<GigListPageViewModel>
    {
        public GigListPage()
        {
            try
            {
                InitializeComponent();

                // Clearing the selection at once means no row stays highlighted and the same row
                // can be chosen again. Taps are handled through ListViewGigs_ItemTapped, not
                // through selection.
                ListViewGigs.ItemSelected += (e, args) => ((ListView) e).SelectedItem = null;

                // Loading is started without waiting for it, so the constructor returns before the
                // gigs have arrived.
                LoadGigs();
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_ErrorPageTitle, Strings.Global_OkText);
            }
        }

        /// <summary>
        /// Runs each time a cell's binding context changes, and cells can be rebound to a new item,
        /// so the menu items are built again for the cell's gig.
        /// </summary>
        private void ListViewGigsCells(object e, EventArgs args)
        {
            // Menu items are cleared before any check, so a cell rebound to a null or non-Gig
            // context ends up with no menu. Only the page's own BindingContext is tested before
            // the cell is touched.
            OnBindingContextChanged();

            if (BindingContext == null)
                return;

            var cell = (ViewCell) e;
            cell.ContextActions.Clear();
            if (!(cell.BindingContext is Gig gig))
                return;

            // Edit and Delete are offered only for Pending gigs, while Copy is offered for every
            // status. For example, a Paid gig gets just Copy.
            if (gig.Status == GigStatus.Pending)
                cell.ContextActions.Add(new MenuItem
                {
                    Text = Strings.GigListPage_CellMenuItem_EditText,
                    CommandParameter = gig,
                    Command = ViewModel.UpdateGigCommand
                });

            cell.ContextActions.Add(new MenuItem
            {
                Text = Strings.GigListPage_CellMenuItem_CopyText,
                CommandParameter = gig,
                Command = ViewModel.CopyGigCommand
            });

            if (gig.Status == GigStatus.Pending)
                cell.ContextActions.Add(new MenuItem
                {
                    Text = Strings.GigListPage_CellMenuItem_DeleteText,
                    CommandParameter = gig,
                    Command = ViewModel.DeleteGigCommand,
                    IsDestructive = true
                });
        }

        protected override void OnAppearing()
        {
            try
            {
                // The navigation bar is coloured before base.OnAppearing runs.
                this.ColorNavigationBar(IxvarelColors.BluePrimary, IxvarelColors.BlueSecondary);
                base.OnAppearing();
                
                // Show the search bar again if a search was done previously
                if (!string.IsNullOrWhiteSpace(SearchBarGigs.Text))
                    ToolBarItemSearch_OnClicked(null, null);
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }

        private async void LoadGigs()
        {
            await ViewModel.LoadAllGigs();
        }

        protected override void OnDisappearing()
        {
            try
            {
                // Only the bar's visibility is reset here and its text is kept. For example, if
                // the user searched "abc" and then navigated away, OnAppearing finds the text is
                // not blank and toggles the bar back into view.
                SearchBarGigs.IsVisible = false;
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }

        private void ToolBarItemStatusFilter_OnClicked(object e, EventArgs args)
        {
            try
            {
                // The event handler hands off to the parameterless async overload, which does the
                // real work.
                ToolBarItemStatusFilter_OnClicked();
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }
        private async void ToolBarItemStatusFilter_OnClicked()
        {
            try
            {
                // If the filter is already active clear it
                if (ViewModel.FilterIsActive.Value)
                {
                    ViewModel.ClearFilters();
                    EnableFilter(false);
                    // The search runs again with the current search text, so the list drops the
                    // cleared filters.
                    SearchBarGigs_SearchButtonPressed();
                    return;
                }

                // DisplayActionSheet returns the text of the button that was pressed, so the
                // choice is found by comparing strings. A null result from a dismissed sheet
                // matches no branch and does nothing.
                var response = await DisplayActionSheet(
                    Strings.GigListPage_ShowFilterActionSheet_Title,
                    Strings.Global_CancelText,
                    null,
                    new[]
                    {
                        Strings.GigListPage_ShowFilterActionSheet_DateFilterText,
                        Strings.GigListPage_ShowFilterActionSheet_StatusFilterText
                    });

                if (response == Strings.Global_CancelText)
                    return;
                
                if (response == Strings.GigListPage_ShowFilterActionSheet_DateFilterText)
                    ShowDateFilter();

                if (response == Strings.GigListPage_ShowFilterActionSheet_StatusFilterText)
                    ShowStatusFilter();
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }

        private async void ShowDateFilter()
        {
            try
            {
                // A new DateFilter is made on each call, and the texts of its options become the
                // sheet's buttons.
                var dateFilter = new DateFilter();

                var response = await DisplayActionSheet(
                    Strings.GigListPage_ShowDateFilterActionSheet_Title,
                    Strings.Global_CancelText,
                    null,
                    new[]
                    {
                        dateFilter.Today.Text,
                        dateFilter.Yesterday.Text,
                        dateFilter.LastWeek.Text,
                        dateFilter.LastMonth.Text,
                        dateFilter.LastYear.Text,
                        dateFilter.LastThreeYears.Text
                    });

                // A dismissed sheet gives null rather than the cancel text.
                if (response == null || response == Strings.Global_CancelText)
                    return;

                // The chosen button text is mapped back to a selection before the filter is stored
                // on the view model.
                dateFilter.SetSelectedValue(response);
                ViewModel.DateFilterFilter.Value = dateFilter;

                // The selected date is shown in the long date pattern "D". Because this is
                // awaited, the filter is only marked active, and the search only runs again, after
                // the alert is closed.
                await DisplayAlert(Strings.Global_SuccessText,
                    dateFilter.SelectedValue.Value().ToString("D"),
                    Strings.Global_OkText);

                EnableFilter();

                SearchBarGigs_SearchButtonPressed();
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }

        private async void ShowStatusFilter()
        {
            try
            {
                // The friendly strings are built once and used both as the button texts and for
                // matching the reply, so the match depends on those exact strings. If two statuses
                // gave the same text, the first branch below would win.
                var unVerified = GigStatus.Pending.ToFriendlyString();
                var approved = GigStatus.InProgress.ToFriendlyString();
                var finalized = GigStatus.Processed.ToFriendlyString();
                var invoiced = GigStatus.InvoicedLiveEvent.ToFriendlyString();
                var archived = GigStatus.Paid.ToFriendlyString();
                var rejected = GigStatus.Rejected.ToFriendlyString();
                var unknown = GigStatus.NonRepublicOfIrelandEvent.ToFriendlyString();

                var response = await DisplayActionSheet(
                    Strings.GigListPage_ShowStatusFilterActionSheet_Title,
                    Strings.Global_CancelText,
                    null,
                    new[]
                    {
                        unVerified,
                        approved,
                        finalized,
                        invoiced,
                        archived,
                        rejected,
                        unknown
                    });

                // A dismissed sheet gives null rather than the cancel text.
                if (response == null || response == Strings.Global_CancelText)
                    return;

                if(response == unVerified)
                    ViewModel.GigStatusFilter.Value = GigStatus.Pending;
                else if (response == approved)
                    ViewModel.GigStatusFilter.Value = GigStatus.InProgress;
                else if (response == finalized)
                    ViewModel.GigStatusFilter.Value = GigStatus.Processed;
                else if (response == invoiced)
                    ViewModel.GigStatusFilter.Value = GigStatus.InvoicedLiveEvent;
                else if (response == archived)
                    ViewModel.GigStatusFilter.Value = GigStatus.Paid;
                else if (response == rejected)
                    ViewModel.GigStatusFilter.Value = GigStatus.Rejected;
                else if (response == unknown)
                    ViewModel.GigStatusFilter.Value = GigStatus.NonRepublicOfIrelandEvent;

                // This point is reached for any non-cancel reply, and the toolbar button then
                // switches to its clear-filter role.
                EnableFilter();

                SearchBarGigs_SearchButtonPressed();
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }

        /// <summary>
        /// With the default of true, the icon becomes the cancel image and the next toolbar click
        /// goes down the clearing path. Passing false restores the plain filter icon.
        /// </summary>
        private void EnableFilter(bool enabled = true)
        {
            try
            {
                ViewModel.FilterIsActive.Value = enabled;
                ToolBarItemStatusFilter.IconImageSource = enabled ? FilterCancelImage : FilterImage;
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }

        const string CancelText = "Cancel";
        const string FilterImage = "filter";
        const string FilterCancelImage = "filter_cancel";

        private void SearchBarGigs_SearchButtonPressed()
        {
            try
            {
                // A null search bar text is stored as an empty string, so SearchValue is never
                // null.
                ViewModel.SearchValue.Value = SearchBarGigs.Text ?? string.Empty;
                // Text made only of whitespace counts as no search. For example, "  " is stored as
                // the value but the flag is set to false.
                ViewModel.SearchFilterIsActive.Value = !string.IsNullOrWhiteSpace(ViewModel.SearchValue.Value);

                // SearchGigs is called only after both the search value and its flag have been
                // set.
                ViewModel.SearchGigs();
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }

        private void SearchBarGigs_TextChanged(object e, TextChangedEventArgs args)
        {
            try
            {
                // Each change to the text runs the search again, including changes made from code.
                SearchBarGigs_SearchButtonPressed();
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }
        
        private void ToolBarItemSearch_OnClicked(object e, EventArgs args)
        {
            try
            {
                // The toolbar button shows and hides the bar. It is also called from OnAppearing
                // with null arguments, which it does not use.
                SearchBarGigs.IsVisible = !SearchBarGigs.IsVisible;

                if (SearchBarGigs.IsVisible)
                {
                    SearchBarGigs.Focus();
                }
                else
                {
                    SearchBarGigs.Unfocus();
                    // Clearing the text raises TextChanged, which runs the search again with no
                    // search text, so hiding the bar also removes the search from the list.
                    SearchBarGigs.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }

        private void ListViewGigs_ItemTapped(object e, ItemTappedEventArgs args)
        {
            try
            {
                // An item that is not a Gig becomes null, and that null is what the command
                // receives.
                var gig = args.Item as Gig;

                ViewModel.ViewGigCommand.Execute(gig);
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(Strings.Global_GoodLuckText, Strings.Global_OkText);
            }
        }
    }
}
