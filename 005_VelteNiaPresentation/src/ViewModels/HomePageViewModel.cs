/*
 * Backs the home screen with two commands and a deadline fetch: one command pushes the gig list
 * and the other pushes a form for a new gig. GetDeadline asks the deadline service for the
 * deadline and sets HasDeadline once the attempt ends. The commands are subscribed in the
 * constructor, so they work as soon as the view model exists.
 */
using System;
using System.Threading.Tasks;
using VelteNia.Business.Contracts;
using VelteNia.Presentation.Contracts;
using VelteNia.Presentation.Extensions;
using VelteNia.Presentation.Factories;
using VelteNia.Presentation.Pages.Gigs;
using Reactive.Bindings;

namespace VelteNia.Presentation.ViewModels
{
	public class HomePageViewModel : BaseViewModel
	{
		private readonly IDeadlineService _deadlineService;
		private readonly IGigFormPageViewModelFactory _gigDetailFactory;
		private readonly AsyncReactiveCommand _myGigsCommand = new AsyncReactiveCommand();
		private readonly AsyncReactiveCommand _newGigCommand = new AsyncReactiveCommand();
		/// <summary>
		/// Starts false and becomes true in GetDeadline's finally block, so it means a fetch has
		/// finished, not that a real deadline was found.
		/// </summary>
		private readonly ReactiveProperty<bool> _hasDeadline = new ReactiveProperty<bool>(false, ReactivePropertyMode.Default);

		public HomePageViewModel(IGigFormPageViewModelFactory gigDetailFactory,
			IDeadlineService deadlineService)
		{
			_gigDetailFactory = gigDetailFactory;
            _deadlineService = deadlineService;
			MyGigsCommand.Subscribe(async _ => await MyGigsCommandLogic());
            NewGigCommand.Subscribe(async _ => await NewGigCommandLogic());
		}

		public AsyncReactiveCommand MyGigsCommand => _myGigsCommand;

		public AsyncReactiveCommand NewGigCommand => _newGigCommand;

        public ReactiveProperty<bool> HasDeadline => _hasDeadline;

        private async Task MyGigsCommandLogic()
		{
			await PushAsync(new GigListPage());
		}

		private async Task NewGigCommandLogic()
		{
			// The factory supplies the form's view model for a blank gig, and a new page is built
			// on every execution.
			await PushAsync(new GigFormPage(_gigDetailFactory.CreateNewGig()));
		}

        public async Task<BDO.Other.Deadline> GetDeadline()
        {
            try
            {
                var deadline = await _deadlineService.GetDeadline();
                // A null result is replaced by a placeholder whose timestamps are both
                // DateTime.MinValue, so callers never receive null.
                return deadline ?? new BDO.Other.Deadline() { ServerTimeStamp = DateTime.MinValue, Value = DateTime.MinValue};
            }
            catch (Exception e)
            {
                // Any exception shows an error alert and then returns the same MinValue
                // placeholder instead of rethrowing.
                await e.DisplayAlert(LanguageExtensions.Error, LanguageExtensions.ServerDown);
                return new BDO.Other.Deadline() { ServerTimeStamp = DateTime.MinValue, Value = DateTime.MinValue};
            }
            finally
            {
                HasDeadline.Value = true;
            }

        }
    }
}
