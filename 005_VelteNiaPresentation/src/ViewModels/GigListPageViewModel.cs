/*
 * Loads the current user's gigs from the gig service ten at a time into a full in-memory list and
 * exposes a filtered copy, Gigs, for the page to bind to. Search text, a status filter and a date
 * filter are applied to that full list by FilteredGigs whenever SearchGigs runs or a filter flag
 * changes. The view, add, update, copy and delete commands share the IsBusy flag, so a command
 * started while another is running returns at once. IsBusy and IsLoading are merged into
 * IsBusyOrLoading, and NoGigs turns true only when loading has ended and nothing is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.GoogleAPI;
using VelteNia.BDO.SetLists;
using VelteNia.BDO.Users;
using VelteNia.Business.Contracts;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Factories;
using VelteNia.Presentation.Pages.Gigs;
using VelteNia.Resources;
using Newtonsoft.Json;
using Reactive.Bindings;
using Xamarin.Forms;

namespace VelteNia.Presentation.ViewModels
{
    public class GigListPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Unfiltered master list holding every gig loaded so far; Gigs is always rebuilt from it,
        /// and a deletion must remove the gig from both lists.
        /// </summary>
        private readonly List<Gig> _allGigs = new List<Gig>();

        private ReactiveProperty<bool> _isBusyOrLoading = new ReactiveProperty<bool>();
        private ReactiveProperty<bool> _isLoading = new ReactiveProperty<bool>();
        private ReactiveCollection<Gig> _filteredGigs = new ReactiveCollection<Gig>(Scheduler.Default);
        private ReactiveProperty<bool> _noGigs = new ReactiveProperty<bool>();
        private IGigFormPageViewModelFactory _gigFormPageViewModelFactory;
        private IService<Gig> _gigService;
        private IGoogleAPIService _googleAPIService;
        /// <summary>
        /// Loop flag for LoadAllGigs; the add, update and copy commands clear it, which stops a
        /// running load after its current page.
        /// </summary>
        private bool _hasMoreGigs;
        private IService<SetList> _setListService;
        private readonly AsyncReactiveCommand _refreshCommand = new AsyncReactiveCommand();
        private readonly AsyncReactiveCommand<Gig> _viewGigCommand = new AsyncReactiveCommand<Gig>();
        private readonly AsyncReactiveCommand _addNewGigCommand = new AsyncReactiveCommand();
        private readonly AsyncReactiveCommand<Gig> _updateGigCommand = new AsyncReactiveCommand<Gig>();
        private readonly AsyncReactiveCommand<Gig> _copyGigCommand = new AsyncReactiveCommand<Gig>();
        private readonly AsyncReactiveCommand<Gig> _deleteGigCommand = new AsyncReactiveCommand<Gig>();

        /// <summary>
        /// NoFilter means FilteredGigs skips the status check entirely.
        /// </summary>
        private ReactiveProperty<GigStatus> _gigStatusFilter = new ReactiveProperty<GigStatus>(GigStatus.NoFilter);
        /// <summary>
        /// A freshly constructed DateFilter is the "no date filter" state; ClearFilters resets to
        /// it the same way.
        /// </summary>
        private ReactiveProperty<DateFilter> _dateFilterFilter = new ReactiveProperty<DateFilter>(new DateFilter());
        private ReactiveProperty<bool> _filterIsActive = new ReactiveProperty<bool>();
        private ReactiveProperty<bool> _searchFilterIsActive = new ReactiveProperty<bool>();
        private ReactiveProperty<string> _searchValue = new ReactiveProperty<string>();
        private readonly IUser _user;

        /// <summary>
        /// Wires every command to its handler and hooks the change events; any exception is shown
        /// as an alert instead of being thrown, so construction always completes.
        /// </summary>
        public GigListPageViewModel(IUser user, IService<Gig> gigService, IGigFormPageViewModelFactory gigDetailFactory,
            IService<SetList> setListService, IGoogleAPIService googleApiService)
        {
            try
            {
                _user = user;
                _gigService = gigService;
                _gigFormPageViewModelFactory = gigDetailFactory;
                _setListService = setListService;
                _googleAPIService = googleApiService;

                ViewGigCommand.Subscribe(ViewGig);
                // Refresh reloads every page from the service and then re-applies the current
                // search and filters to the full list.
                RefreshCommand.Subscribe(async obj => await LoadAllGigsAndSearch());
                AddNewGigCommand.Subscribe(AddNewGig);
                UpdateGigCommand.Subscribe(UpdateGig);
                CopyGigCommand.Subscribe(CopyGig);
                DeleteGigCommand.Subscribe(DeleteGig);

                // Either flag changing recomputes the combined busy state.
                IsBusy.PropertyChanged += UpdateBusyState;
                IsLoading.PropertyChanged += UpdateBusyState;
                FilterIsActive.PropertyChanged += OnFilterPropertyChanged;
                SearchFilterIsActive.PropertyChanged += OnFilterPropertyChanged;
                // Every change to the visible list re-evaluates the empty-state flag.
                Gigs.CollectionChanged += OnGigsChanged;
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult(AppText.Oops, AppText.TryAgain);
            }
        }

        public ReactiveProperty<bool> IsBusyOrLoading
        {
            get => _isBusyOrLoading;
            set => _isBusyOrLoading = value;
        }

        public ReactiveProperty<bool> IsLoading
        {
            get => _isLoading;
            set => _isLoading = value;
        }

        public ReactiveCollection<Gig> Gigs
        {
            get => _filteredGigs;
            set => _filteredGigs = value;
        }

        public ReactiveProperty<bool> NoGigs
        {
            get => _noGigs;
            set => _noGigs = value;
        }

        public AsyncReactiveCommand RefreshCommand => _refreshCommand;
        public AsyncReactiveCommand<Gig> ViewGigCommand => _viewGigCommand;
        public AsyncReactiveCommand AddNewGigCommand => _addNewGigCommand;
        public AsyncReactiveCommand<Gig> UpdateGigCommand => _updateGigCommand;
        public AsyncReactiveCommand<Gig> CopyGigCommand => _copyGigCommand;
        public AsyncReactiveCommand<Gig> DeleteGigCommand => _deleteGigCommand;

        public ReactiveProperty<GigStatus> GigStatusFilter
        {
            get => _gigStatusFilter;
            set => _gigStatusFilter = value;
        }

        public ReactiveProperty<DateFilter> DateFilterFilter
        {
            get => _dateFilterFilter;
            set => _dateFilterFilter = value;
        }

        public ReactiveProperty<bool> FilterIsActive
        {
            get => _filterIsActive;
            set => _filterIsActive = value;
        }

        public ReactiveProperty<bool> SearchFilterIsActive
        {
            get => _searchFilterIsActive;
            set => _searchFilterIsActive = value;
        }

        public ReactiveProperty<string> SearchValue
        {
            get => _searchValue;
            set => _searchValue = value;
        }

        /// <summary>
        /// Checking IsLoading keeps the empty state hidden while Gigs is cleared and refilled
        /// during a load; LoadAllGigs calls this once more after loading ends so the final state is
        /// correct. A null sender and event args are accepted because neither is read.
        /// </summary>
        private void OnGigsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NoGigs.Value = !Gigs.Any() && !IsLoading.Value;
        }

        /// <summary>
        /// Rebuilds the visible list only while at least one filter flag is on; when both are off,
        /// Gigs is left as it is.
        /// </summary>
        private void OnFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (FilterIsActive.Value || SearchFilterIsActive.Value)
            {
                Gigs.Clear();
                Gigs.AddRange(FilteredGigs(SearchValue.Value, _allGigs));
            }
        }

        private void UpdateBusyState(object sender, PropertyChangedEventArgs e)
        {
            IsBusyOrLoading.Value = IsBusy.Value || IsLoading.Value;
        }

        /// <summary>
        /// Any failure in loading or searching is reported with the pull-to-refresh message rather
        /// than propagated to the command.
        /// </summary>
        private async Task LoadAllGigsAndSearch()
        {
            try
            {
                await LoadAllGigs();
                SearchGigs();
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(AppText.PullRefreshFailedGigs, AppText.TryAgain);
            }
        }

        /// <summary>
        /// The gig's set list is fetched by number and attached before the display page is built;
        /// IsBusy is reset in finally so a failed fetch or push does not lock the other commands.
        /// </summary>
        private async Task ViewGig(Gig gig)
        {
            if (IsBusy.Value)
            {
                return;
            }

            IsBusy.Value = true;
            try
            {
                gig.SetList = await _setListService.Get(gig.IXVARELSetListNumber);
                var gigDetailsPage = new GigDisplayPage(new GigDisplayPageViewModel(_gigService, gig, Framework.Enums.PageMode.Default));
                await PushAsync(gigDetailsPage);
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(AppText.OpenGigFailed, AppText.TryAgain);
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        /// <summary>
        /// Clearing _hasMoreGigs ends a load that is still paging in the background once its
        /// current page finishes.
        /// </summary>
        private async Task AddNewGig(object obj)
        {
            if (IsBusy.Value)
            {
                return;
            }

            IsBusy.Value = true;
            try
            {
                _hasMoreGigs = false;
                var gigDetailPage = new GigFormPage(_gigFormPageViewModelFactory.CreateNewGig());
                await PushAsync(gigDetailPage);
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(AppText.OpenGigFailed, AppText.TryAgain);
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        /// <summary>
        /// The form receives a JSON clone, so edits made there do not change the instance shown in
        /// the list; the set list is fetched with the original gig's number.
        /// </summary>
        private async Task UpdateGig(Gig gig)
        {
            if (IsBusy.Value)
            {
                return;
            }

            IsBusy.Value = true;
            try
            {
                _hasMoreGigs = false;
                var updateGig = CloneGig(gig);
                updateGig.SetList = await _setListService.Get(gig.IXVARELSetListNumber);
                var gigDetailPage = new GigFormPage(_gigFormPageViewModelFactory.UpdateExistingGig(updateGig));
                await PushAsync(gigDetailPage);
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(AppText.OpenGigFailed, AppText.TryAgain);
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        /// <summary>
        /// Same flow as UpdateGig, but the clone is passed to the factory's copy method so the form
        /// treats it as a new gig.
        /// </summary>
        private async Task CopyGig(Gig gig)
        {
            if (IsBusy.Value)
            {
                return;
            }

            IsBusy.Value = true;
            try
            {  
                _hasMoreGigs = false;
                var copiedGig = CloneGig(gig);
                copiedGig.SetList = await _setListService.Get(copiedGig.IXVARELSetListNumber);
                var gigDetailPage = new GigFormPage(_gigFormPageViewModelFactory.CopyForNewGig(copiedGig));
                await PushAsync(gigDetailPage);
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(AppText.OpenGigFailed, AppText.TryAgain);
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        /// <summary>
        /// Removal from the lists happens only after the service call returns, so if Delete throws,
        /// both lists keep the gig and the failure is shown as an alert.
        /// </summary>
        private async Task DeleteGig(Gig gig)
        {
            if (IsBusy.Value)
            {
                return;
            }

            IsBusy.Value = true;
            try
            {
                string answer = await
                    Xamarin.Forms.Application.Current.MainPage.DisplayActionSheet(
                        AppText.AreYouSure + gig.Venue.Name + "'?\n\n" + AppText.ActionCannotBeUndo,
                        AppText.No, AppText.Yes);
                // Only an exact match with the Yes text deletes; cancelling or dismissing the
                // sheet returns another value and nothing is removed.
                if (AppText.Yes.Equals(answer))
                {
                    await _gigService.Delete(gig);
                    _allGigs.Remove(gig);
                    Gigs.Remove(gig);
                }

                // On Android the visible list is refilled from the full list whatever the answer
                // was, which also drops any active search or filter from the display.
                if (Device.RuntimePlatform == Device.Android)
                {
                    Gigs.Clear();
                    Gigs.AddRange(_allGigs);
                }
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert(AppText.DeleteGigFailed, AppText.TryAgain);
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        /// <summary>
        /// Skipped while a load is running, because LoadAllGigs fills Gigs itself page by page.
        /// </summary>
        public void SearchGigs()
        {
            if (IsLoading.Value)
            {
                return;
            }

            Gigs.Clear();
            Gigs.AddRange(FilteredGigs(SearchValue.Value, _allGigs));
        }

        /// <summary>
        /// Builds a lazy query. The Where lambdas run only when the caller enumerates the result,
        /// for example in AddRange or ToList, and that happens after this method has returned. The
        /// try therefore covers reading the filter values, not the per-gig checks.
        /// </summary>
        private IEnumerable<Gig> FilteredGigs(string searchValue, List<Gig> allGigs)
        {
            try
            {
                var gigStatusFilter = GigStatusFilter.Value;
                var dateFilterFilter = DateFilterFilter.Value;
                IEnumerable<Gig> filteredGigs = allGigs;
                // The search is a case-insensitive substring match on the venue name; for example,
                // "hall" matches a venue named "Town Hall".
                if (!string.IsNullOrWhiteSpace(searchValue))
                {
                    filteredGigs =
                        filteredGigs.Where(
                            x => x.Venue.Name.ToLowerInvariant().Contains(searchValue.ToLowerInvariant()));
                }

                if (gigStatusFilter != GigStatus.NoFilter)
                {
                    filteredGigs = filteredGigs.Where(x => x.Status == gigStatusFilter);
                }

                // The date filter keeps only gigs strictly after the selected date;
                // SelectedValue.Value() is called again for each gig during enumeration.
                if (dateFilterFilter.SelectedValue.IsFilter)
                {
                    filteredGigs = filteredGigs.Where(x => x.PerfDate > dateFilterFilter.SelectedValue.Value());
                }

                return filteredGigs;
            }
            catch
            {
                return allGigs;
            }
        }
        
        /// <summary>
        /// Resets both filters without rebuilding Gigs; SearchGigs has to run afterwards for the
        /// list to reflect the change.
        /// </summary>
        public void ClearFilters()
        {
            GigStatusFilter.Value = GigStatus.NoFilter;
            DateFilterFilter.Value = new DateFilter();
        }

        /// <summary>
        /// A second call made while a load is running returns immediately. Otherwise both lists are
        /// emptied and the loop requests pages until one comes back empty.
        /// </summary>
        public async Task LoadAllGigs()
        {
            if (IsLoading.Value)
            {
                return;
            }

            IsLoading.Value = true;

            try
            {
                Gigs.Clear();
                _allGigs.Clear();

                _hasMoreGigs = true;

                while (_hasMoreGigs)
                {
                    // The offset is the number of gigs already loaded, cast to short. For example,
                    // after two pages of 10 and one page of 3, the next request starts at 23; if
                    // that page is empty, the loop ends.
                    var nextGigsListRequest =
                        await _gigService.List(_user.CAENumber, (short) _allGigs.Count, 10);

                    var nextGigsList = nextGigsListRequest.ToList();
                    // Place details are fetched one at a time, only for venues that have a place
                    // id, and stored on each venue before the page is added.
                    foreach (var gig in nextGigsList.Where(gig => gig.Venue.HasGooglePlaceId))
                    {
                        var venue = gig.Venue;
                        venue.GooglePlaceDetail =
                            await _googleAPIService.GetPlaceDetail(gig.Venue.GooglePlaceId);
                    }

                    _allGigs.AddRange(nextGigsList);
                    var receivedGigs = nextGigsList.Any();

                    // The full list keeps every gig, while only the visible list is narrowed when
                    // a filter flag is on.
                    if (FilterIsActive.Value || SearchFilterIsActive.Value)
                    {
                        nextGigsList = FilteredGigs(SearchValue.Value, nextGigsList).ToList();
                    }

                    Gigs.AddRange(nextGigsList);

                    // This guard keeps a false value set by a command during one of the awaits
                    // above from being overwritten when the page was not empty.
                    if (_hasMoreGigs)
                    {
                        _hasMoreGigs = receivedGigs;
                    }
                }
            }
            catch (Exception e)
            {
                await e.DisplayAlert(AppText.LoadGigsFailed, AppText.TryAgain);
            }
            finally
            {
                // Clearing IsLoading before calling OnGigsChanged lets NoGigs turn true when the
                // finished load produced no visible gigs.
                IsLoading.Value = false;
                OnGigsChanged(null, null);
            }
        }

        /// <summary>
        /// Makes a deep copy by round-tripping the gig through JSON, so only serialized members are
        /// carried over; on failure it shows an alert and returns null.
        /// </summary>
        private static Gig CloneGig(Gig gig)
        {
            try
            {
                return JsonConvert.DeserializeObject<Gig>(JsonConvert.SerializeObject(gig,
                    Formatting.None));
            }
            catch (Exception e)
            {
                e.DisplayAlertResult(AppText.RefreshSetlistFailed, AppText.TryAgain);
                return null;
            }
        }
    }
}
