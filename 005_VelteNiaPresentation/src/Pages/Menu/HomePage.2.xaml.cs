/*
 * Counts down to a deadline and handles two menu buttons. When the page appears, it fetches the
 * deadline from the view model and then, every second while `_count` stays true, writes the
 * remaining days, hours and minutes into three labels. Any exception shows a server-problem alert.
 * Each button handler sets its button to half opacity and runs a view-model command.
 */
using VelteNia.BDO.Other;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Resx = VelteNia.Resources.Localization;

namespace VelteNia.Presentation.Pages.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ViewPage<HomePageViewModel>
    {
        /// <summary>
        /// Cached after the first fetch, so later appearances reuse it without asking the view
        /// model again.
        /// </summary>
        private Deadline _deadline;
        /// <summary>
        /// Controls the refresh loop and is set to true on each appearance.
        /// </summary>
        private bool _count;

        #region OVERRIDE

        protected override async void OnAppearing()
        {
            try {
                _count = true;
                if(_deadline == null)
                {
                    _deadline = await ViewModel.GetDeadline();
                }
				TimeSpan span = _deadline.MovingTimeSpan();
				DeadlineClock dClock = new DeadlineClock(span);
				agt.Text = dClock.Days;
				agu.Text = dClock.Hours;
				agv.Text = dClock.Min;
                while (_count)
                {
					// Awaiting the delay frees the UI thread between refreshes.
					await Task.Delay(1000);
					span = _deadline.MovingTimeSpan();
					dClock = new DeadlineClock(span);
					agt.Text = dClock.Days;
					agu.Text = dClock.Hours;
					agv.Text = dClock.Min;
				}
            } catch (Exception ex) {
                await ex.DisplayAlert(Resx.Error, Resx.ServerProblem);
            }
        }

        #endregion OVERRIDE

        #region EVENTS

        void BtnMyGigs(object e, EventArgs ea)
        {
            agx.Opacity = 0.5;
            ViewModel.MyGigsCommand.Execute();
        }

        void BtnNewGig(object e, EventArgs ea)
        {
            aha.Opacity = 0.5;
            ViewModel.NewGigCommand.Execute();
        }

        #endregion EVENTS
    }
}
