#region using


#endregion using

namespace VelteNia.Presentation.Contracts
{
    /// <summary>
    /// Each platform supplies its own check; callers see only the boolean result.
    /// </summary>
    public interface IRootCheck
    {
        /// <summary>
        /// Checks whether the device is rooted.
        /// </summary>
        /// <returns><c>true</c> if the device is rooted, <c>false</c> otherwise.</returns>
        bool Check();
    }
}
