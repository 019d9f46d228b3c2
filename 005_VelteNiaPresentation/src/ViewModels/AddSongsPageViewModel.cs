/*
 * A view model for choosing which non-cover works go into a gig's set list. The constructor seeds
 * the selection with the set list's current non-cover works, sets the covers aside, and starts a
 * refresh. The refresh loads the user's works from the work service, wraps the new ones in
 * ReactiveWork and shows them sorted by title, with the selected ones marked. A tap adds or
 * removes a work from the selection and re-marks the shown items, and a search filters the shown
 * items by title. Save puts the selection and the set-aside covers back into the gig, sorted by
 * title, and pops the page.
 */
using VelteNia.BDO;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.Users;
using VelteNia.BDO.Works;
using VelteNia.Business;
using VelteNia.Business.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using VelteNia.Presentation.Extensions;
using Xamarin.Forms;
using System.Threading.Tasks;
using Microsoft.ApplicationInsights;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using VelteNia.Presentation.Models;

namespace VelteNia.Presentation.ViewModels
{
    public class AddSongsPageViewModel : BaseViewModel
    {
        #region Fields

        private readonly GigFormPageViewModel _gigFormPageViewModel;
        private readonly IUser _user;
        private readonly IWorkService _workService;

        /// <summary>
        /// Cover works taken from the gig's set list in the constructor. They are never offered for
        /// selection and are added back on save, so this page cannot remove them.
        /// </summary>
        private readonly List<Work> _aoSetListCoverSongs;

        /// <summary>
        /// This is an alias of _allWorks, not a copy. Both names refer to the one selection list
        /// that becomes the non-cover part of the set list.
        /// </summary>
        private List<Work> SelectedWorks => _allWorks;

        /// <summary>
        /// Every ReactiveWork loaded so far. It is the unfiltered source that Search filters and
        /// that AllWorks is rebuilt from.
        /// </summary>
        private readonly List<ReactiveWork> _allReactiveWorks = new List<ReactiveWork>();

        private readonly List<Work> _allWorks = new List<Work>();

        private readonly ReactiveCommand<string> _searchCommand = new ReactiveCommand<string>();

        private readonly AsyncReactiveCommand _refreshCommand = new AsyncReactiveCommand();

        private readonly AsyncReactiveCommand _saveCommand = new AsyncReactiveCommand();

        /// <summary>
        /// The collection the page binds to. It changes with search and refresh, while
        /// _allReactiveWorks keeps everything loaded.
        /// </summary>
        private readonly ReactiveCollection<ReactiveWork> _works = new ReactiveCollection<ReactiveWork>(Scheduler.Default);

        private ReactiveProperty<bool> _isWorkListEmpty = new ReactiveProperty<bool>();

        private readonly ReactiveCommand<ReactiveWork> _itemTappedCommand = new ReactiveCommand<ReactiveWork>();

        #endregion

        #region Constructors

        public AddSongsPageViewModel(IUser user, IWorkService workService, GigFormPageViewModel gigFormPageViewModel)
        {
            try
            {
                _user = user;
                _workService = workService;
                _gigFormPageViewModel = gigFormPageViewModel;

                // The subscriptions are wired before RefreshCommand.Execute below, so the first
                // execute reaches OnRefreshAsync.
                RefreshCommand.Subscribe(OnRefreshAsync);
                SaveCommand.Subscribe(OnSaveAsync);
                SearchWorksCommand.Subscribe(Search);
                ItemTappedCommand.Subscribe(ItemTapped);

                // Example: with set list works A (a cover), B and C, the selection starts as B and
                // C, and A is kept in _aoSetListCoverSongs.
                SelectedWorks.AddRange(gigFormPageViewModel.Gig.Value.SetList.Works.Where(x => x.IsCover == false));
                _aoSetListCoverSongs = gigFormPageViewModel.Gig.Value.SetList.Works.Where(x => x.IsCover == true).ToList();
                // Execute starts the asynchronous refresh without awaiting it, so the constructor
                // returns while the works are still loading.
                RefreshCommand.Execute();
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult("GigFormPageViewModel:GigFormPageViewModel", "OK");
            }


        }

        #endregion

        #region Binding Properties


        public ReactiveCommand<string> SearchWorksCommand => _searchCommand;

        public AsyncReactiveCommand RefreshCommand => _refreshCommand;

        public AsyncReactiveCommand SaveCommand => _saveCommand;

        public ReactiveCollection<ReactiveWork> AllWorks => _works;

        public ReactiveProperty<bool> NoWorks { get { return _isWorkListEmpty; } set { _isWorkListEmpty = value; } }

        public ReactiveCommand<ReactiveWork> ItemTappedCommand => _itemTappedCommand;
        #endregion


        /// <summary>
        /// Handle item taps.
        /// </summary>
        /// <param name="reactiveWork"></param>
        private void ItemTapped(ReactiveWork reactiveWork)
        {
            // A tap that arrives during a refresh or another tap is ignored, not queued.
            if (IsBusy.Value)
                return;
            IsBusy.Value = true;
            try
            {
                // Toggle by IXVARELWorkNumber: a work already in the selection is removed,
                // otherwise it is added.
                if (_allWorks.Any(x => x.IXVARELWorkNumber.Equals(reactiveWork.Work.IXVARELWorkNumber)))
                {
                    var work = _allWorks.First(x => x.IXVARELWorkNumber.Equals(reactiveWork.Work.IXVARELWorkNumber));
                    _allWorks.Remove(work);
                }
                else
                {
                    _allWorks.Add(reactiveWork.Work);
                }
                // Recomputes IsSelected for every shown item from the updated selection.
                UpdateWorks();
                // Keeps the selection in title order. Reordering does not change membership, so it
                // can run after UpdateWorks.
                var ao = _allWorks.OrderBy(x => x.Title).ToArray();
                _allWorks.Clear();
                _allWorks.AddRange(ao);
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult("SendGigsPageViewModel:BindAsync", "OK");
            }
            finally
            {
                IsBusy.Value = false;
            }

        }

        /// <summary>
        /// Method to handle save the changes to Gig Model
        /// </summary>
        /// <returns></returns>
        private async Task SaveAsync()
        {
            // A copy of the selection, so adding the covers leaves _allWorks unchanged.
            var song = _allWorks.ToList();
            song.AddRange(_aoSetListCoverSongs);
            song = song.OrderBy(x => x.Title).ToList();
            // The gig's existing list is cleared and refilled in place. Example: a selection of C
            // and B plus the cover A is stored as A, B, C.
            _gigFormPageViewModel.Gig.Value.SetList.Works.Clear();
            _gigFormPageViewModel.Gig.Value.SetList.Works.AddRange(song);
            await PopAsync();
        }

        /// <summary>
        /// Method to handle the search functionailtiy
        /// Serach by Work Title
        /// </summary>
        /// <param name="searchText"></param>
        private void Search(string searchText)
        {
            try
            {
                // Null or empty text restores every loaded work, in the order it was loaded rather
                // than sorted by title.
                if (string.IsNullOrEmpty(searchText))
                {
                    AllWorks.Clear();
                    AllWorks.AddRange(_allReactiveWorks);
                }
                else
                {
                    AllWorks.Clear();
                    // Both sides are lowercased and Contains matches anywhere in the title.
                    // Example: "love" matches both "Love Song" and "Glove".
                    var ao = _allReactiveWorks.Where(x => x.Work.Title.ToLowerInvariant().Contains(searchText.ToLowerInvariant())).ToList();
                    AllWorks.AddRange(ao);
                }

                // NoWorks becomes true only when no title matches.
                NoWorks.Value = !AllWorks.Any();
            }
            catch
            {
                // If filtering throws, for example on a work with a null title, the full list is
                // shown and NoWorks keeps its earlier value.
                AllWorks.Clear();
                AllWorks.AddRange(_allReactiveWorks);
            }
        }

        /// <summary>
        /// Method to refresh the list of works
        /// </summary>
        /// <returns></returns>
        private async Task RefreshAsync()
        {
            if (IsBusy.Value)
                return;
            IsBusy.Value = true;
            try
            {
                // The full list of works for the stored user is fetched on every refresh.
                var works = await _workService.GetAll(_user);

                foreach (var item in works)
                {
                    // Only works whose IXVARELWorkNumber is not already loaded are added, so
                    // repeated refreshes do not duplicate entries and existing ReactiveWork
                    // instances are kept.
                    if (_allReactiveWorks.All(x => x.Work.IXVARELWorkNumber != item.IXVARELWorkNumber))
                    {
                        _allReactiveWorks.Add(new ReactiveWork(item));
                    }
                }

                // The shown list is rebuilt from every loaded work sorted by title, which also
                // clears any search filter.
                AllWorks.Clear();
                AllWorks.AddRange(_allReactiveWorks.OrderBy(x => x.Work.Title));
            }
            catch (Exception except)
            {
                await except.DisplayAlert("AddSongsPageViewModel:BindAsync", "OK");
            }
            finally
            {
                // This runs even after a failure, so NoWorks, IsBusy and the selection marks match
                // whatever AllWorks holds at that point.
                NoWorks.Value = !AllWorks.Any();
                IsBusy.Value = false;
                UpdateWorks();
            }
        }

        /// <summary>
        /// Update Selected Works
        /// </summary>
        private void UpdateWorks()
        {
            // Only items currently in AllWorks are updated, so when a search filter is active only
            // the matching items are re-marked.
            AllWorks.ForEach(this.UpdateIsSelected);
        }

        /// <summary>
        /// Handle the refresh command
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private async Task OnRefreshAsync(object parameter)
        {
            // The command parameter is ignored; RefreshAsync uses the user given to the
            // constructor.
            await RefreshAsync();
        }

        /// <summary>
        /// Handle the save command
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private async Task OnSaveAsync(object parameter)
        {
            // The command parameter is ignored; SaveAsync works only from the current selection
            // and the stored covers.
            await SaveAsync();
        }

        /// <summary>
        /// Update the selected work list
        /// </summary>
        /// <param name="reactiveWork"></param>
        private void UpdateIsSelected(ReactiveWork reactiveWork)
        {
            // Selection is matched on IXVARELWorkNumber, as tapping toggles it.
            reactiveWork.IsSelected.Value = _allWorks.Any(x => x.IXVARELWorkNumber == reactiveWork.Work.IXVARELWorkNumber);
        }

    }
}
