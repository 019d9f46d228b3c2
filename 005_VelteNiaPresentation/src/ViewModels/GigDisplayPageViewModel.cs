/*
 * View model for a page that shows one gig and, depending on the page mode, lets the user add,
 * update or delete it through the injected gig service. The constructor picks the title and the
 * submit button's text, visibility and row height from the mode. It then wires the two commands
 * and a handler that recolours the statement whenever the submit button's enabled state changes.
 * Submitting calls the service for the stored Mode, shows a success alert and pops to the root
 * page; the busy flags block repeat submits and are reset in a finally block. Cancel pops one
 * page.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using VelteNia.BDO.Gigs;
using VelteNia.Business.Contracts;
using VelteNia.Framework.Enums;

using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Themes;

using Reactive.Bindings;

using Xamarin.Forms;

namespace VelteNia.Presentation.ViewModels
{
    public class GigDisplayPageViewModel : BaseViewModel
    {
        #region Private fields.

        private readonly IService<Gig> _gigService;

        private readonly ReactiveProperty<Gig> _gig = new ReactiveProperty<Gig>();

        private readonly ReactiveProperty<string> _pageTitle = new ReactiveProperty<string>();

        private readonly ReactiveProperty<string> _submitButtonText = new ReactiveProperty<string>();
        /// <summary>
        /// Starts disabled. The code shown sets it back to true in the finally block of
        /// OnSubmitCommand.
        /// </summary>
        private readonly ReactiveProperty<bool> _submitButtonEnabled = new ReactiveProperty<bool>(false);

        private readonly ReactiveProperty<bool> _formIsBusy = new ReactiveProperty<bool>(false);

        private readonly ReactiveProperty<bool> _submitButtonIsVisible = new ReactiveProperty<bool>();
        private readonly ReactiveProperty<double> _submitButtonRowHeight = new ReactiveProperty<double>();

        private readonly AsyncReactiveCommand _submitCommand = new AsyncReactiveCommand();
        private readonly AsyncReactiveCommand _cancelCommand = new AsyncReactiveCommand();

        /// <summary>
        /// Starts at YellowPrimary, the same colour the handler picks when the button is disabled.
        /// </summary>
        private readonly ReactiveProperty<Color> _statementColor = new ReactiveProperty<Color>(IxvarelColors.YellowPrimary);

        /// <summary>
        /// Set once in the constructor from the argument, before any set-list check, and read by
        /// OnSubmitCommand to choose the service call.
        /// </summary>
        public readonly PageMode Mode;

        #endregion

        #region ViewModel Constructor.

        public GigDisplayPageViewModel(IService<Gig> gigService, Gig gig, PageMode pageMode)
        {
            try
            {
                _gigService = gigService;
                Mode        = pageMode;

                Gig.Value = gig;
                // Compares the original mode, so the title is chosen before any override for a
                // missing set list.
                PageTitle.Value = pageMode == PageMode.Display ? gig.Venue.Name : "IXVAREL HQ";

                // The cast throws if the resource is missing or is not a double; the catch below
                // turns that into an alert.
                var buttonRowHeight = (double)Application.Current.Resources["ButtonRowHeight"];

                if (Gig.Value.SetList == null)
                {
                    Application.Current.MainPage.DisplayAlert("No set list to submit", "Your itinerary has " + Gig.Value.IXVARELSetListNumber + " IXVAREL Set Lists. You must provide a set list to submit an itinerary.", "Dismiss");
                    // Only the local is overridden, so the switch below takes the default branch
                    // and hides the button, while Mode keeps the value passed in.
                    pageMode = PageMode.Display;
                }

                switch (pageMode)
                {
                    case PageMode.New:
                    case PageMode.Repeat:
                    case PageMode.Create:

                        SubmitButtonIsVisible.Value    = true;
                        SubmitButtonText.Value         = "ADD TO IXVAREL HQ";
                        SubmitButtonRowHeight.Value    = buttonRowHeight;
                        break;

                    case PageMode.Edit:
                    case PageMode.Update:

                        SubmitButtonIsVisible.Value    = true;
                        SubmitButtonText.Value         = "UPDATE IXVAREL HQ ITINERARY";
                        SubmitButtonRowHeight.Value    = buttonRowHeight;
                        break;

                    case PageMode.Delete:

                        SubmitButtonIsVisible.Value    = true;
                        SubmitButtonText.Value         = "REMOVE FROM IXVAREL HQ ITINERARY";
                        SubmitButtonRowHeight.Value    = buttonRowHeight;
                        break;

                    // Display, or any mode not listed, hides the button and collapses its row to
                    // zero height.
                    default:

                        SubmitButtonIsVisible.Value    = false;
                        SubmitButtonRowHeight.Value    = 0;
                        break;
                }

                // Bind commands.
                SubmitCommand.Subscribe(OnSubmitCommand);
                CancelCommand.Subscribe(OnCancelCommand);

                // Bind submit button state.
                SubmitButtonEnabled.PropertyChanged += OnSubmitButtonEnabledValueChanged;
            }
            catch (Exception exception)
            {
                // Errors are shown as an alert instead of thrown, so construction finishes and any
                // step after the failing one is left unset.
                exception.DisplayAlertResult("GigDisplayPageViewModel Constructor", "Error");
            }
        }

        #endregion

        #region Properties.

        public ReactiveProperty<Gig>    Gig                  => _gig;

        public ReactiveProperty<string> PageTitle            => _pageTitle;

        public ReactiveProperty<string> SubmitButtonText     => _submitButtonText;
        public ReactiveProperty<bool>   SubmitButtonEnabled  => _submitButtonEnabled;

        public ReactiveProperty<bool>   FormIsBusy           => _formIsBusy;

        public ReactiveProperty<bool>   SubmitButtonIsVisible=> _submitButtonIsVisible;
        public ReactiveProperty<double> SubmitButtonRowHeight=> _submitButtonRowHeight;

        public AsyncReactiveCommand  SubmitCommand           => _submitCommand;
        public AsyncReactiveCommand  CancelCommand           => _cancelCommand;

        public ReactiveProperty<Color> StatementColor        => _statementColor;

        #endregion

        #region Events.

        private void OnSubmitButtonEnabledValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reads the current value on every PropertyChanged raised by the reactive property:
            // the hex colour when enabled, YellowPrimary when disabled.
            StatementColor.Value =
                SubmitButtonEnabled.Value ? Color.FromHex("#F5C637") : IxvarelColors.YellowPrimary;
        }

        #endregion

        #region Functions.

        private async Task OnSubmitCommand(object _)
        {
            // Don't allow multiple submits.
            if (IsBusy.Value) return;

            IsBusy.Value     = true;
            FormIsBusy.Value = true;

            // Disabling also fires the colour handler, so the statement reverts to YellowPrimary
            // during the call.
            SubmitButtonEnabled.Value = false;

            try
            {
                Gig gig = null;

                switch (Mode)
                {
                    case PageMode.New:
                    case PageMode.Repeat:
                    case PageMode.Create :

                        gig = await _gigService.Add(Gig.Value);
                        break;

                    case PageMode.Edit:
                    case PageMode.Update:

                        gig = await _gigService.Update(Gig.Value);
                        break;

                    case PageMode.Delete:

                        // The delete result is not used, so the current gig is assigned to let the
                        // null check below pass.
                        await _gigService.Delete(Gig.Value);
                        gig = Gig.Value;
                        break;

                    default:

                        // After this alert gig stays null, so the throw below raises a second
                        // alert through the catch.
                        await new Exception("Error: Invalid IXVAREL HQ Itinerary submission mode. Submission mode received: " + Mode + "." ).DisplayAlert("GigDisplayPageViewModel Constructor", "Error");
                        break;
                }

                if (gig == null)
                {
                    throw new Exception("Error: IXVAREL HQ Itinerary submission is unsuccessful.");
                }

                await Application.Current.MainPage.DisplayAlert("IXVAREL HQ Itinerary", "Action Successful!", "Dismiss");

                FormIsBusy.Value = false;

                // Runs only after the success alert is dismissed; the finally block still resets
                // the busy flags afterwards.
                await PopToRootAsync();
            }
            catch (Exception exception)
            {
                await exception.DisplayAlert("Error: IXVAREL HQ Itinerary submission is unsuccessful.", "Error");
            }
            finally
            {
                // Runs on success and on failure, so the flags and the button are always restored.
                IsBusy.Value = false;
                FormIsBusy.Value = false;

                SubmitButtonEnabled.Value = true;
            }
        }
        /// <summary>
        /// Leaves the page one level back without calling the service.
        /// </summary>
        private async Task OnCancelCommand(object _)
        {
            await PopAsync();
        }

        #endregion
    }
}
