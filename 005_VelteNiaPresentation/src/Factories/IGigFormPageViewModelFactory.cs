using VelteNia.BDO.Gigs;
using VelteNia.Framework;
using VelteNia.Presentation.ViewModels;

namespace VelteNia.Presentation.Factories
{
    /// <summary>
    /// Three entry points separate a blank form, editing a stored gig, and starting a new gig
    /// prefilled from an existing one.
    /// </summary>
    public interface IGigFormPageViewModelFactory
    {
        /// <summary>
        /// Creates an empty gig page view model
        /// </summary>
        GigFormPageViewModel CreateNewGig();

        /// <summary>
        /// Creates a gig form page view model using a 
        /// pre-existing gig from database
        /// </summary>
        /// <param name="gig">The gig to be updated</param>
        GigFormPageViewModel UpdateExistingGig(Gig gig);

        /// <summary>
        /// Creates a new gig form page view model using 
        /// a pre-existing gig as a template
        /// </summary>
        /// <param name="gig">The gig to be copied</param>
        GigFormPageViewModel CopyForNewGig(Gig gig);
    }
}
