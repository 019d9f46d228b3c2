/*
 * Lets the user add and remove cover works on the set list of the gig held by the parent gig form
 * view model, and shows those covers sorted by title. Commands for adding and tapping covers edit
 * the set list's Works directly and then call LoadData. LoadData rebuilds the bound Covers
 * collection from the works flagged as covers. Collection and validity change events keep
 * AnyCovers and the button colour in step with that state. The parent view model's Gig must
 * already hold a set list, since every action reads through it.
 */
using VelteNia.BDO.Works;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Themes;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VelteNia.Presentation.ViewModels
{
    /// <summary>
    /// Represents interaction logic for <see cref="AddCoversPageViewModel"/>.
    /// </summary>
    public class AddCoversPageViewModel : BaseViewModel
    {
        private readonly GigFormPageViewModel _gigFormPageViewModel;

        /// <summary>
        /// Only a filtered, sorted view of the set list; edits go to the set list and are copied
        /// here by LoadData.
        /// </summary>
        private readonly ReactiveCollection<Work> _covers = new ReactiveCollection<Work>(Scheduler.Default);

        private readonly AsyncReactiveCommand _addCoverCommand = new AsyncReactiveCommand();

        private readonly ReactiveCommand<Work> _itemTappedCommand = new ReactiveCommand<Work>();

        private readonly ReactiveProperty<string> _title = new ReactiveProperty<string>();

        private readonly ReactiveProperty<string> _composers = new ReactiveProperty<string>();

        private readonly ReactiveProperty<string> _performers = new ReactiveProperty<string>();

        private readonly ReactiveProperty<bool> _formIsValid = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);
        
        private readonly ReactiveProperty<bool> _anyCovers = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);

        private readonly ReactiveProperty<Color> _buttonColor = new ReactiveProperty<Color>(IxvarelColors.GreyAccent2, ReactivePropertyMode.Default);
        
        public AddCoversPageViewModel(GigFormPageViewModel gigFormPageViewModel)
        {
            _gigFormPageViewModel = gigFormPageViewModel;

            AddCoverCommand.Subscribe(async _ => await AddCoverAction());
            ItemTappedCommand.Subscribe(DeleteCoverAction);

            FormIsValid.PropertyChanged += OnFormIsValidPropertyChanged; ;

            Covers.CollectionChanged += OnCoversCollectionChanged;

            LoadData();
        }

        /// <summary>
        /// ReactiveProperty raises PropertyChanged for several names, so only changes to Value
        /// recolour the button.
        /// </summary>
        private void OnFormIsValidPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(FormIsValid.Value))
                return;

            ButtonColor.Value = FormIsValid.Value ? IxvarelColors.RedPrimary : IxvarelColors.GreyAccent2;
        }

        private void OnCoversCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Recomputed on every change, so clearing and refilling in LoadData briefly sets it
            // false before it becomes true again.
            AnyCovers.Value = Covers.Any();
        }

        public ReactiveCollection<Work> Covers => _covers;
        
        public AsyncReactiveCommand AddCoverCommand => _addCoverCommand;

        public ReactiveCommand<Work> ItemTappedCommand => _itemTappedCommand;
       
        [Required(ErrorMessage = "Title is required")]
        public ReactiveProperty<string> Title => _title;

        [Required(ErrorMessage = "Composers are required")]
        public ReactiveProperty<string> Composers => _composers;

        [Required(ErrorMessage = "Performers are required")]
        public ReactiveProperty<string> Performers => _performers;

        public ReactiveProperty<bool> FormIsValid => _formIsValid;

        public ReactiveProperty<Color> ButtonColor => _buttonColor;

        public ReactiveProperty<bool> AnyCovers => _anyCovers;

        /// <summary>
        /// Adds the cover action.
        /// </summary>
        private async Task AddCoverAction()
        {
            try
            {
                // Title is trimmed without a null check, so a null title throws and is reported by
                // the catch block, while missing composers or performers become empty strings.
                var work = new Work
                {
                    Title = Title.Value.Trim().ToUpper(),
                    Composers = Composers.Value?.Trim().ToUpper() ?? string.Empty,
                    Performers = Performers.Value?.Trim().ToUpper() ?? string.Empty,
                    ProductId = _gigFormPageViewModel.Gig.Value.SetList.ProductId,
                    IntrayWork = true,
                    Duration = 1
                };

                // The alert only informs; the cover is still added once it is dismissed.
                if (string.IsNullOrWhiteSpace(work.Composers) && string.IsNullOrWhiteSpace(work.Performers))
                    await Application.Current.MainPage.DisplayAlert("Unknown Composer/Arranger/Performer", "If you are unsure of the pieces you performed we ask that you still list the set, indicating who the composer/arranger/performer is if you know. Please select 'I know the pieces' to continue.", "OK");
                
                var works = _gigFormPageViewModel.Gig.Value.SetList.Works;

                works.Add(work);
                
                // The full set list, not just covers, is kept in title order; adding ZEBRA to
                // ALPHA and MOON gives ALPHA, MOON, ZEBRA.
                var orderedList = works.OrderBy(w => w.Title).ToArray();

                // The sorted copy is taken before clearing, because the query over works would
                // otherwise read the emptied list.
                works.Clear();
                works.AddRange(orderedList);

                // Clearing the fields lets the next cover be entered from scratch.
                Title.Value = string.Empty;
                Composers.Value = string.Empty;
                Performers.Value = string.Empty;

                LoadData();
            }
            catch (Exception ex)
            {
                await ex.DisplayAlert("Could not add cover", "Tap \"OK\" to try again or dismiss this message by tapping \"Cancel\" to complete at a later time.");
            }
        }

        private void DeleteCoverAction(Work work)
        {
            // Removes the tapped cover from the set list itself, then refreshes the displayed
            // collection from it.
            _gigFormPageViewModel.Gig.Value.SetList.Works.Remove(work);

            LoadData();
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Works not marked as covers stay in the set list but are left out of this view.
                var covers = _gigFormPageViewModel.Gig.Value.SetList.Works.Where(w => w.IntrayWork).OrderBy(w => w.Title).ToArray();

                // Clear then AddRange makes the displayed list match the set list exactly,
                // dropping entries that were deleted there.
                _covers.Clear();
                _covers.AddRange(covers);
            }
            catch (Exception ex)
            {
                ex.DisplayAlertResult("Could not load covers", "Tap \"OK\" to try again or dismiss this message by tapping \"Cancel\" to complete at a later time.");
            }
        }
    }
}
