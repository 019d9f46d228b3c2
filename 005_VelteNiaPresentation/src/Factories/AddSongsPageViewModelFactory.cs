using System;
using VelteNia.BDO.Users;
using VelteNia.Business.Contracts;
using VelteNia.Presentation.ViewModels;

namespace VelteNia.Presentation.Factories
{
    public class AddSongsPageViewModelFactory : IAddSongsPageViewModelFactory
    {
        private readonly Func<IUser> _user;
        private readonly IWorkService _workService;

        /// <summary>
        /// The user is taken when a page is made, so the works are always the signed-in user's.
        /// </summary>
        public AddSongsPageViewModelFactory(Func<IUser> user, IWorkService workService)
        {
            _user = user;
            _workService = workService;
        }

        public AddSongsPageViewModel Pass(GigFormPageViewModel parentViewModel) =>
            new AddSongsPageViewModel(_user(), _workService, parentViewModel);
    }
}
