/*
 * Backs a form that adds, edits or repeats a gig. The constructor deep-copies any given gig's set
 * list, starts loading performance types, wires the commands and fills the form according to the
 * page mode. Venue entry goes through Google place predictions: text changes fetch predictions
 * into PlacePredictions, whose changes drive ShowPlacePredictions, and the public
 * SetGooglePlaceDetail loads a place detail by id into the gig's venue, which the clear command
 * undoes. Country is set by type code through the country service, falling back to GB. Submit
 * checks the form in a fixed order and stops at the first failure with an alert, then settles the
 * venue, date and time, performance type and set list before pushing the display page.
 */
using VelteNia.BDO.Countries;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.GoogleAPI;
using VelteNia.BDO.SetLists;
using VelteNia.BDO.Works;
using VelteNia.Business.Contracts;
using VelteNia.Framework.Enums;
using VelteNia.Presentation.Controls;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Factories;
using VelteNia.Presentation.Pages.Countries;
using VelteNia.Presentation.Pages.Gigs;
using VelteNia.Presentation.Resources;
using NControl.Controls;
using Newtonsoft.Json;
using Reactive.Bindings;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using TypeCode = VelteNia.BDO.Countries.TypeCode;

namespace VelteNia.Presentation.ViewModels
{
    /// <summary>
    /// Relies on BaseViewModel for IsBusy, PushAsync and PopAsync, which drive the delete guard and
    /// all navigation here.
    /// </summary>
    public class GigFormPageViewModel : BaseViewModel
    {
        #region Context
        private readonly IAddCoversPageViewModelFactory addCoversPageViewModelFactory;
        private readonly IAddSongsPageViewModelFactory addSongsPageViewModelFactory;
        private readonly ICountryService countryService;
        private readonly IGigPerformanceTypeService gigPerformanceTypeService;
        private readonly IService<Gig> gigService;
        private readonly IGoogleAPIService googleApiService;
        /// <summary>
        /// Fixed at construction, Mode picks the setup branch, makes IsSetListChanged report every
        /// New set list as changed, and is passed on to the display page.
        /// </summary>
        public readonly PageMode Mode;
        /// <summary>
        /// Starts true, so a new gig counts as an intray product. A given gig's own flag replaces
        /// it, and Submit restores that flag when the set list is unchanged.
        /// </summary>
        private readonly bool gigIntrayProduct = true;
        /// <summary>
        /// Holds a deep copy of the given gig's set list, taken before any editing. It is the
        /// baseline for IsSetListChanged and the value Submit restores. It stays an empty SetList
        /// when no gig is given.
        /// </summary>
        private readonly SetList gigSetList = new SetList();
        #endregion

        #region Properties
        /* Common */
        private readonly ReactiveProperty<string> pageTitle = new ReactiveProperty<string>();
        private readonly ReactiveProperty<Gig> gig = new ReactiveProperty<Gig>();
        private readonly ReactiveCollection<Work> works = new ReactiveCollection<Work>();
        /// <summary>
        /// Venue search text: GoogleApiPredict reads it as the query, and the place detail methods
        /// overwrite it with the chosen address or the venue name.
        /// </summary>
        private readonly ReactiveProperty<string> venueFinder = new ReactiveProperty<string>();
        /// <summary>
        /// Defaults to 20:00 (20 hours, 0 minutes). Edit mode replaces it with the gig's time of
        /// day, New and Repeat keep the default, and Submit adds it to the performance date.
        /// </summary>
        private readonly ReactiveProperty<TimeSpan> time = new ReactiveProperty<TimeSpan>(new TimeSpan(20, 0, 0));
        #endregion

        #region Commands
        /* Common */
        private readonly AsyncReactiveCommand deleteCommand = new AsyncReactiveCommand();
        private readonly AsyncReactiveCommand addWorksCommand = new AsyncReactiveCommand();
        private readonly AsyncReactiveCommand addCoversCommand = new AsyncReactiveCommand();
        /// <summary>
        /// The command parameter is the date picker itself, so Submit can check whether a date was
        /// picked at all.
        /// </summary>
        private readonly AsyncReactiveCommand<NullableDatePicker> submitCommand = new AsyncReactiveCommand<NullableDatePicker>();
        private readonly ReactiveProperty<string> submitButtonText = new ReactiveProperty<string>();
        #endregion

        #region Venue
        /* Properties */
        private readonly AsyncReactiveCommand selectCountryCommand = new AsyncReactiveCommand();
        private readonly AsyncReactiveCommand<string> setCountryCommand = new AsyncReactiveCommand<string>();
        private readonly ReactiveProperty<string> countryName = new ReactiveProperty<string>();
        private readonly AsyncReactiveCommand googleApiPredictCommand = new AsyncReactiveCommand();
        /// <summary>
        /// Add and Clear raise their changes on the calling thread, the UI thread once the awaits
        /// that fill this collection and the performance types come back; Scheduler.Default only
        /// serves the OnScheduler methods, which nothing here calls.
        /// </summary>
        private readonly ReactiveCollection<GooglePlacePrediction> placePredictions = new ReactiveCollection<GooglePlacePrediction>(Scheduler.Default);
        private readonly ReactiveProperty<bool> showPlacePredictions = new ReactiveProperty<bool>();
        private readonly ReactiveCommand clearButtonCommand = new ReactiveCommand();
        /// <summary>
        /// With these modes a subscriber receives the current value at once and afterwards only
        /// real changes; setting the same value again raises nothing.
        /// </summary>
        private readonly ReactiveProperty<bool> hasGooglePlaceDetail = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        private readonly ReactiveProperty<bool> showClearButton = new ReactiveProperty<bool>(true, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        private readonly ReactiveProperty<bool> isUnlistedVenue = new ReactiveProperty<bool>(false, mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe);
        #endregion

        #region Performance Type
        private readonly ReactiveCollection<GigPerformanceType> gigPerformanceTypes = new ReactiveCollection<GigPerformanceType>(Scheduler.Default);
        private readonly ReactiveProperty<GigPerformanceType> selectedGigPerformanceType = new ReactiveProperty<GigPerformanceType>();
        #endregion

        #region Constructor
        public GigFormPageViewModel(
            IService<Gig> gigService,
            IGigPerformanceTypeService gigPerformanceTypeService,
            ICountryService countryService,
            IAddSongsPageViewModelFactory addSongsPageViewModelFactory,
            IAddCoversPageViewModelFactory addCoversPageViewModelFactory,
            IGoogleAPIService googleApiService,
            PageMode pageMode,
            Gig gig = null)
        {
            try
            {
                /* Context */
                this.gigService = gigService;
                this.gigPerformanceTypeService = gigPerformanceTypeService;
                this.countryService = countryService;
                this.addSongsPageViewModelFactory = addSongsPageViewModelFactory;
                this.addCoversPageViewModelFactory = addCoversPageViewModelFactory;
                this.googleApiService = googleApiService;
                Mode = pageMode;

                #region Copy Page Context
                // Only a given gig is copied from; in New mode the field defaults above stay.
                if (gig != null)
                {
                    gigIntrayProduct = gig.IntrayProduct;

                    // Serializing the set list and reading it back through JSON yields a separate
                    // object graph. Later edits to gig.SetList on this form or its sub-pages
                    // therefore leave the baseline untouched.
                    var serializedSetList = JsonConvert.SerializeObject(gig.SetList);
                    gigSetList = JsonConvert.DeserializeObject<SetList>(serializedSetList);
                }
                #endregion

                /* Bindings */
                #region GigPerformanceTypes
                GetGigPerformanceTypes();
                #endregion

                #region Commands
                /* Common */
                DeleteCommand.Subscribe(async _ => await DeleteGig());
                // Each async handler returns a Task that the command awaits. While that task runs,
                // an AsyncReactiveCommand reports that it cannot execute, so a bound button stays
                // disabled until the navigation or submit finishes.
                AddWorksCommand.Subscribe(async _ => await AddWorks());
                AddCoversCommand.Subscribe(async _ => await AddCovers());
                SubmitCommand.Subscribe(async _ => await Submit(_));
                // ResetGooglePlaceDetail awaits nothing, so this plain ReactiveCommand runs it
                // synchronously.
                ClearButtonCommand.Subscribe(_ => ResetGooglePlaceDetail());

                #region Country commands
                SelectCountryCommand.Subscribe(async _ => await LaunchCountryPage());
                SetCountryCommand.Subscribe(async _ => await UpdateCountry(_));
                #endregion

                #region GoogleApi commands
                GoogleApiPredictCommand.Subscribe(async _ => await GoogleApiPredict());
                #endregion
                #endregion

                #region Collection changed handlers
                /* Places update changes to ShowPlacePredictions */
                placePredictions.CollectionChanged += UpdatePredictions;
                #endregion

                #region PropertyChanged handlers
                // Copies every selection change into the gig's PerformanceType and
                // PerformanceTypeTypeNo. This includes the selection GetGigPerformanceTypes makes
                // once the types arrive.
                selectedGigPerformanceType.PropertyChanged += (_, __) =>
                {
                    Gig.Value.PerformanceType = selectedGigPerformanceType.Value;
                    Gig.Value.PerformanceTypeTypeNo = selectedGigPerformanceType.Value.TypeNo;
                };
                #endregion

                /* Setup content */
                switch (pageMode)
                {
                    /* New */
                    case PageMode.New:
                        var newGig = new Gig()
                        {
                            SetList = new SetList()
                        };

                        // Gig.Value must be set before the country command below runs, because
                        // SetCountry writes into Gig.Value.Venue.
                        this.Gig.Value = newGig;
                        this.PageTitle.Value = AppResources.GigAddPageTitle;

                        // Execute starts UpdateCountry without awaiting it, so the country name
                        // may arrive after the constructor has returned.
                        this.SetCountryCommand.Execute(GoogleTypeCode.GB.ToString());

                        this.SubmitButtonText.Value = AppResources.AddButton;
                        break;

                    /* Edit */
                    case PageMode.Edit:
                        this.Gig.Value = gig;
                        this.PageTitle.Value = AppResources.GigEditPageTitle;
                        // The form edits the time apart from the date; Submit later adds it back
                        // onto the date part.
                        this.Time.Value = this.Gig.Value.PerfDate.TimeOfDay;
                        this.SetCountry(this.Gig.Value.Venue.Country);
                        if (this.Gig.Value.Venue.HasGooglePlaceDetail)
                        {
                            // The argument is a GooglePlaceDetail, so this binds to the private
                            // overload. That overload applies the detail already stored on the
                            // venue and does not call Google again.
                            this.SetGooglePlaceDetail(this.Gig.Value.Venue.GooglePlaceDetail);
                        }

                        this.SubmitButtonText.Value = AppResources.SaveButton;
                        break;

                    /* Repeat */
                    case PageMode.Repeat:
                        // These changes apply to the passed gig object itself, which becomes
                        // Gig.Value. A zero Id and null Concurrency detach the copy from the
                        // source gig's identity.
                        gig.Id = 0;
                        gig.Concurrency = null;
                        this.Gig.Value = gig;
                        this.PageTitle.Value = AppResources.GigNewFromExistingPageTitle;

                        // The date becomes today at midnight. Time is not touched in this branch,
                        // so the repeated gig gets 20:00 on submit unless the user changes it.
                        gig.PerfDate = DateTime.Now.Date;
                        this.SetCountry(this.Gig.Value.Venue.Country);
                        if (this.Gig.Value.Venue.HasGooglePlaceDetail)
                        {
                            this.SetGooglePlaceDetail(this.Gig.Value.Venue.GooglePlaceDetail);
                        }

                        this.SubmitButtonText.Value = AppResources.SaveAndAddButton;
                        break;

                    default:
                        // The exception is built only to carry the message, which names the
                        // unhandled mode, into an alert. It is not thrown, and construction ends
                        // normally.
                        new Exception(AppResources.PageGigCreateExceptionMessage, new Exception($"{AppResources.PageGigCreateExceptionMessageDescriptionPrefix}{Mode.ToString()}{AppResources.PageGigCreateExceptionMessageDescriptionPostfix}")).DisplayAlertResult(AppResources.TitleErrorDataPage, AppResources.CloseButton);
                        break;
                }
            }
            catch (Exception exception)
            {
                // Any failure during setup is shown in an alert instead of escaping the
                // constructor.
                exception.DisplayAlertResult(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region Properties
        public ReactiveProperty<string> PageTitle { get { return this.pageTitle; } }
        public ReactiveProperty<Gig> Gig { get { return this.gig; } }
        public ReactiveCollection<Work> Works { get { return this.works; } }
        public ReactiveProperty<string> VenueFinder { get { return this.venueFinder; } }
        public ReactiveProperty<TimeSpan> Time { get { return this.time; } }
        #endregion

        #region Commands
        public AsyncReactiveCommand DeleteCommand { get { return this.deleteCommand; } }
        public AsyncReactiveCommand AddWorksCommand { get { return this.addWorksCommand; } }
        public AsyncReactiveCommand AddCoversCommand { get { return this.addCoversCommand; } }
        public AsyncReactiveCommand<NullableDatePicker> SubmitCommand { get { return this.submitCommand; } }
        public ReactiveProperty<string> SubmitButtonText { get { return this.submitButtonText; } }
        public AsyncReactiveCommand SelectCountryCommand { get { return this.selectCountryCommand; } }
        public AsyncReactiveCommand<string> SetCountryCommand { get { return this.setCountryCommand; } }
        public ReactiveProperty<string> CountryName { get { return this.countryName; } }
        public AsyncReactiveCommand GoogleApiPredictCommand { get { return this.googleApiPredictCommand; } }
        public ReactiveCollection<GooglePlacePrediction> PlacePredictions { get { return this.placePredictions; } }
        public ReactiveProperty<bool> ShowPlacePredictions { get { return this.showPlacePredictions; } }
        public ReactiveCommand ClearButtonCommand { get { return this.clearButtonCommand; } }
        public ReactiveProperty<bool> HasGooglePlaceDetail { get { return this.hasGooglePlaceDetail; } }
        public ReactiveProperty<bool> ShowClearButton { get { return this.showClearButton; } }
        public ReactiveProperty<bool> IsUnlistedVenue { get { return this.isUnlistedVenue; } }
        public ReactiveCollection<GigPerformanceType> GigPerformanceTypes { get { return this.gigPerformanceTypes; } }
        public ReactiveProperty<GigPerformanceType> SelectedGigPerformanceType { get { return this.selectedGigPerformanceType; } }
        #endregion

        #region Methods
        #region Filtered collections getters
        /// <summary>
        /// Being async void lets the constructor start the load without awaiting it. Errors are
        /// caught here because no caller can observe them.
        /// </summary>
        private async void GetGigPerformanceTypes()
        {
            try
            {
                var gigPerformanceTypeCollection = await this.gigPerformanceTypeService.List();
                var gigPerformanceTypes = gigPerformanceTypeCollection.ToArray();
                this.GigPerformanceTypes.AddRange(gigPerformanceTypes);

                // Picks the listed type whose TypeNo matches the gig's stored number;
                // FirstOrDefault gives null when none matches. Setting the value fires the
                // PropertyChanged handler wired in the constructor.
                this.SelectedGigPerformanceType.Value = gigPerformanceTypes.FirstOrDefault(e => e.TypeNo == this.Gig.Value.PerformanceTypeTypeNo);
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region GoogleApi Methods
        #region Predict VenueFinder field value
        /// <summary>
        /// Takes the venue field and the args of one of its property changes. It does nothing once
        /// the venue has a Google place id, so a venue with a chosen place is not queried again.
        /// </summary>
        public async void GetLocationPredictions(FloatingLabelControl venueField, PropertyChangedEventArgs e)
        {
            try
            {
                if (this.Gig.Value.Venue.HasGooglePlaceId == false)
                {
                    // hasText holds true when the field is blank. The clear button therefore shows
                    // only for non-blank text.
                    var hasText = String.IsNullOrWhiteSpace(venueField.Text);
                    ShowClearButton.Value = !hasText;
                    this.ShowPlacePredictions.Value = true;

                    // Predictions are fetched only when the field is enabled, non-blank and the
                    // change was to Text. A change to another property of an enabled, non-blank
                    // field fetches nothing and keeps the current list, while a disabled or blank
                    // field clears it.
                    if (venueField.IsEnabled == true && hasText == false)
                    {
                        if (e.PropertyName == nameof(FloatingLabelControl.Text))
                        {
                            await GoogleApiPredict();
                        }
                    }
                    else
                    {
                        this.PlacePredictions.Clear();
                    }
                }
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region Google Api Predict
        private async Task GoogleApiPredict()
        {
            try
            {
                var venueFinderText = this.VenueFinder.Value;
                // Clearing first removes stale results even when the query turns out empty, and
                // its change event sets ShowPlacePredictions to false.
                this.PlacePredictions.Clear();

                // Only null or empty text stops here; whitespace-only text is still sent to the
                // service.
                if (String.IsNullOrEmpty(venueFinderText))
                {
                    return;
                }

                var predictionCollection = await this.googleApiService.AutoCompletePredictions(venueFinderText);
                var predictions = predictionCollection.ToArray();
                // AddRange also raises CollectionChanged, so UpdatePredictions sets the same value
                // again. With zero predictions the list stays hidden.
                this.ShowPlacePredictions.Value = predictions.Any();
                this.PlacePredictions.AddRange(predictions);
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region Update Predictions
        /// <summary>
        /// Sets ShowPlacePredictions from whether the collection holds any items after each Clear,
        /// Add or AddRange. GetLocationPredictions can still set it to true directly.
        /// </summary>
        private void UpdatePredictions(object _, NotifyCollectionChangedEventArgs __) => this.ShowPlacePredictions.Value = this.PlacePredictions.Any();
        #endregion

        #region Set GooglePlaceDetail
        /// <summary>
        /// Fetches the detail for a place id and applies it through the private overload. On an
        /// exception it shows an alert and returns an empty GooglePlaceDetail that was never
        /// applied to the venue. A null detail from the service takes the overload's load-error
        /// path and is returned as null.
        /// </summary>
        public async Task<GooglePlaceDetail> SetGooglePlaceDetail(string googlePlaceId)
        {
            try
            {
                var googlePlaceDetail = await this.googleApiService.GetPlaceDetail(googlePlaceId);
                SetGooglePlaceDetail(googlePlaceDetail);

                return googlePlaceDetail;
            }
            catch (Exception e)
            {
                await e.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }

            return new GooglePlaceDetail();
        }

        private void SetGooglePlaceDetail(GooglePlaceDetail googlePlaceDetail)
        {
            try
            {
                if (googlePlaceDetail != null)
                {
                    // Stores the place id and detail on the venue and marks the form as having a
                    // detail. Clearing the predictions then hides the list through
                    // UpdatePredictions.
                    this.Gig.Value.Venue.GooglePlaceId = googlePlaceDetail.PlaceId;
                    this.Gig.Value.Venue.GooglePlaceDetail = googlePlaceDetail;
                    this.ShowClearButton.Value = true;
                    this.HasGooglePlaceDetail.Value = true;
                    this.VenueFinder.Value = googlePlaceDetail.AddressShortStringWithNameAndCountry;
                    PlacePredictions.Clear();
                }
                else
                {
                    // The alert is not awaited, so the venue is reset below while it is still
                    // showing.
                    Application.Current.MainPage.DisplayAlert(AppResources.DetailLoadErrorAlertTitle, AppResources.DetailLoadErrorAlertMessage, AppResources.OkButton);

                    // Here the id becomes an empty string, whereas ResetGooglePlaceDetail sets it
                    // to null. The search text falls back to the venue name.
                    this.Gig.Value.Venue.GooglePlaceId = string.Empty;
                    this.ShowClearButton.Value = true;
                    this.HasGooglePlaceDetail.Value = false;
                    this.VenueFinder.Value = this.Gig.Value.Venue.Name;
                }
            }
            catch (Exception exception)
            {
                exception.DisplayAlertResult(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region Reset GooglePlaceDetail
        /// <summary>
        /// Undoes a chosen place: the search text, the venue's place id and its detail are cleared,
        /// and the clear button is hidden. Because GetLocationPredictions acts only when the venue
        /// has no place id, typing can then fetch predictions again.
        /// </summary>
        private void ResetGooglePlaceDetail()
        {
            try
            {
                VenueFinder.Value = string.Empty;
                this.Gig.Value.Venue.GooglePlaceId = null;
                this.Gig.Value.Venue.GooglePlaceDetail = null;
                HasGooglePlaceDetail.Value = false;
                this.ShowClearButton.Value = false;
            }
            catch (Exception e)
            {
                e.DisplayAlertResult(AppResources.TitleErrorResettingVenueField, AppResources.CloseButton);
            }
        }
        #endregion
        #endregion

        #region Add Track
        private async Task AddWorks()
        {
            try
            {
                // Pass(this) gives the factory this view model for the new songs page's view
                // model; AddCovers does the same for covers.
                await PushAsync(new AddSongsPage(this.addSongsPageViewModelFactory.Pass(this)));
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region Add Cover
        private async Task AddCovers()
        {
            try
            {
                await PushAsync(new AddCoversPage(this.addCoversPageViewModelFactory.Pass(this)));
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region Country Methods
        #region Launch Country Page
        private async Task LaunchCountryPage()
        {
            try
            {
                // The country list view model receives this view model along with the country
                // service.
                await PushAsync(new CountryListPage(new CountryListPageViewModel(this, this.countryService)));
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region Update Country
        private async Task UpdateCountry(string typeCode)
        {
            try
            {
                // Looks the country up by its type code string, for example "GB" from
                // GoogleTypeCode.GB.ToString(), then hands the result to SetCountry.
                var country = await this.countryService.GetCountry(typeCode);

                this.SetCountry(country);
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion

        #region Set Country
        /// <summary>
        /// A found country is written to the venue and its name to CountryName. A null country
        /// falls back to a GB lookup through the command, which returns here with that result.
        /// </summary>
        public void SetCountry(Country country)
        {
            try
            {
                if (country != null)
                {
                    this.Gig.Value.Venue.Country = country;
                    // A null country Id is stored as 0.
                    this.Gig.Value.Venue.CountryId = country.Id ?? 0;
                    this.CountryName.Value = country.Name;
                }
                else
                {
                    this.SetCountryCommand.Execute(GoogleTypeCode.GB.ToString());
                }
            }
            catch (Exception exception)
            {
                exception.DisplayAlertResult(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
        }
        #endregion
        #endregion

        #region Delete
        private async Task DeleteGig()
        {
            // IsBusy stops a second delete from starting while one is in progress; the finally
            // block clears it on success or failure.
            if (this.IsBusy.Value)
            {
                return;
            }

            this.IsBusy.Value = true;

            try
            {
                // A copy's Id is reset to 0, so it counts as never saved too.
                if (Gig.Value.Id > 0)
                {
                    await this.gigService.Delete(Gig.Value);
                }
                // The page is popped whether or not anything was deleted, so a gig that was never
                // saved is simply discarded.
                await this.PopAsync();
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.TitleErrorDataPage, AppResources.CloseButton);
            }
            finally
            {
                this.IsBusy.Value = false;
            }
        }
        #endregion

        #region Submit
        /// <summary>
        /// The checks run in the order venue, performer name, date, set list. The first failure
        /// shows an alert and returns before Gig.Value is changed, and only a form that passes
        /// every check is then adjusted and handed on.
        /// </summary>
        private async Task Submit(NullableDatePicker nullableDatePicker)
        {
            try
            {
                #region Value checks
                #region Venue
                // A venue that is not marked unlisted must carry a Google place detail; without
                // one, IsUnlistedVenue has to be set.
                if (!this.IsUnlistedVenue.Value && Gig.Value.Venue.HasGooglePlaceDetail == false)
                {
                    var message = AppResources.PleaseSelectFromTheDropdownOrSelectUnlisted;
                    await Application.Current.MainPage.DisplayAlert(AppResources.PleaseCheckTheVenue, message, AppResources.OkButton);
                    return;
                }

                if (this.IsUnlistedVenue.Value)
                {
                    if (String.IsNullOrWhiteSpace(Gig.Value.Venue.Name))
                    {
                        await Application.Current.MainPage.DisplayAlert(AppResources.MissingVenueName, AppResources.PleaseAddAName, AppResources.OkButton);
                        return;
                    }

                    if (String.IsNullOrWhiteSpace(Gig.Value.Venue.AddressLine1))
                    {
                        var message = AppResources.GigAddPageGigDetailAddressAGMandatoryForUnlistedMessage;
                        await Application.Current.MainPage.DisplayAlert(AppResources.GigDetailAddressErrorAlertTitle, message, AppResources.OkButton);
                        return;
                    }

                    // For an unlisted venue the postcode is required only when the country type
                    // code is US; an unlisted GB venue, for example, may leave it blank.
                    if (String.IsNullOrWhiteSpace(Gig.Value.Venue.Postcode) && Gig.Value.Venue.Country.TypeCode == TypeCode.US.ToString())
                    {
                        var message = AppResources.GigAddPageGigDetailZipCodeMandatoryForUnlistedMessage;
                        await Application.Current.MainPage.DisplayAlert(AppResources.GigDetailAddressErrorAlertTitle, message, AppResources.OkButton);
                        return;
                    }
                }
                #endregion

                #region Performing As
                if (String.IsNullOrWhiteSpace(Gig.Value.PerformingAs))
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.MissingPerformerName, AppResources.PleaseProvideAName, AppResources.OkButton);
                    return;
                }
                #endregion

                #region Date Selector
                // Only the picker's HasValue is checked here; the date used below is
                // Gig.Value.PerfDate.
                if (!nullableDatePicker.HasValue)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.NoGigDateSelectedTitle, AppResources.GigMakeSureYouPickAGigDate, AppResources.OkButton);
                    return;
                }
                #endregion

                #region Setlist
                if (!Gig.Value.SetList.Works.Any())
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.GigMissingGigSetlistTitle, AppResources.GigMissingGigSetlistBody, AppResources.OkButton);
                    return;
                }
                #endregion
                #endregion
                
                #region Unlisted Venue
                // With a place detail, the venue is replaced by the result of
                // AssignGooglePlaceDetail. Without one, both ids are set to 0, so an unlisted
                // venue keeps no id from a venue it replaced.
                if (this.Gig.Value.Venue.HasGooglePlaceDetail)
                {
                    var venue = this.Gig.Value.Venue;
                    this.Gig.Value.Venue = await venue.AssignGooglePlaceDetail(countryService);
                }
                else
                {
                    this.Gig.Value.Venue.Id = 0;
                    this.Gig.Value.VenueId = 0;
                }
                #endregion
                
                #region Time
                // Keeps only the date part and adds the form's time. For example, a date at 09:30
                // with Time at 20:00 becomes 20:00 on the same day.
                Gig.Value.PerfDate = Gig.Value.PerfDate.Date.Add(Time.Value);
                #endregion

                #region Performance Type
                // A gig with no performance type gets type number 0.
                Gig.Value.PerformanceTypeTypeNo = Gig.Value.PerformanceType?.TypeNo ?? 0;
                #endregion

                #region WorkList
                // A changed set list is sent as a fresh record. Its Id, Concurrency and
                // IXVARELProductNumber are cleared, and its title, performer and release date are
                // rebuilt from this form. An unchanged list gets back the deep copy taken at
                // construction, along with the original IntrayProduct flag. This undoes any edits
                // made to the shared list while on the sub-pages.
                if (this.IsSetListChanged())
                {
                    this.Gig.Value.IntrayProduct = true;

                    this.Gig.Value.SetList.Id = 0;
                    this.Gig.Value.SetList.Concurrency = null;
                    this.Gig.Value.SetList.IXVARELProductNumber = null;
                    this.Gig.Value.SetList.Performer = this.Gig.Value.PerformingAs;
                    this.Gig.Value.SetList.Released = this.Gig.Value.PerfDate;
                    // Joins performer, venue name and date string with MainTitleSplit between
                    // each. For example, parts "A", "B" and "C" give "A", split, "B", split, "C".
                    this.Gig.Value.SetList.MainTitle = this.Gig.Value.PerformingAs + AppResources.MainTitleSplit + this.Gig.Value.Venue.Name + AppResources.MainTitleSplit + this.Gig.Value.PerfDateString;
                }
                else
                {
                    this.Gig.Value.IntrayProduct = gigIntrayProduct;
                    // A second JSON copy is assigned, so gigSetList stays a separate baseline if
                    // Submit runs again after returning from the display page.
                    this.Gig.Value.SetList = JsonConvert.DeserializeObject<SetList>(JsonConvert.SerializeObject(this.gigSetList));
                }
                #endregion

                // Nothing is saved here; the gig service, the prepared gig and the mode go to the
                // display page.
                await PushAsync(new GigDisplayPage(new GigDisplayPageViewModel(this.gigService, this.Gig.Value, this.Mode)));
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert(AppResources.GigCreationError, AppResources.CloseButton);
            }
        }

        /// <summary>
        /// New mode always counts as changed. Otherwise a change is any IntrayWork, a different
        /// number of works, or a different set of work codes. Order does not count: original [B, A]
        /// and current [A, B] both sort to [A, B], so moving works around alone leaves the list
        /// unchanged.
        /// </summary>
        private bool IsSetListChanged()
        {
            if (this.Mode == PageMode.New)
            {
                return true;
            }

            // This local snapshot of the current works shadows the works field.
            var works = this.Gig.Value.SetList.Works.ToList();

            if (this.Gig.Value.SetList.Works.Any(_ => _.IntrayWork))
            {
                return true;
            }

            // Equal counts are what let the loop below index both sorted lists with the same i.
            if (this.gigSetList.Works.Count != works.Count)
            {
                return true;
            }

            // Sorting both code lists compares them as multisets, so duplicate codes must also
            // match in number. For example, [A, A, B] against [A, B, B] differs at index 1.
            var originalWorkIds = this.gigSetList.Works.Select(_ => _.WorkCode).OrderBy(_ => _).ToList();
            var currentWorkIds = works.Select(_ => _.WorkCode).OrderBy(_ => _).ToList();
            for (int i = 0; i < originalWorkIds.Count; i++)
            {
                if (originalWorkIds[i] != currentWorkIds[i])
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
        #endregion
    }
}
