using VelteNia.Presentation.ViewModels;
using VelteNia.Framework;

namespace VelteNia.Presentation.Factories
{
    /// <summary>
    /// The covers page is built from the gig form's view model rather than a gig, so it works on
    /// the form's current state.
    /// </summary>
    public interface IAddCoversPageViewModelFactory
    {
        /// <summary>
        /// Creates a Add Covers Page View Model with a Gig
        /// </summary>
        ///  <param name="parentViewModel">The Gig For Add Covers Page View Model to be based off </param>
        /// <returns>The new Add Covers Page View Model</returns>
        AddCoversPageViewModel Pass(GigFormPageViewModel parentViewModel);
    }
}
