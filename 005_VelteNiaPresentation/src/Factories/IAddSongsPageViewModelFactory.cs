using VelteNia.Presentation.ViewModels;
using VelteNia.Framework;

namespace VelteNia.Presentation.Factories
{
    /// <summary>
    /// Like the covers factory, this takes the parent gig form view model instead of a gig.
    /// </summary>
    public interface IAddSongsPageViewModelFactory
    {
        /// <summary>
        /// Creates a Add Songs Page View Model with a Gig
        /// </summary>
        ///  <param name="parentViewModel">The Gig For Add Songs Page View Model to be based off </param>
        /// <returns>The new Add Songs Page View Model</returns>
        AddSongsPageViewModel Pass(GigFormPageViewModel parentViewModel);
    }
}
