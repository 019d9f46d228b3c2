namespace VelteNia.Presentation
{
    /// <summary>
    /// Returns object rather than a platform type, so each platform can hand back its own window
    /// class.
    /// </summary>
    public interface IParentWindowLocatorService
    {
        /// <summary>
        /// Gets the current parent window.
        /// </summary>
        /// <returns>The current parent window.</returns>
        object GetCurrentParentWindow();
    }
}
