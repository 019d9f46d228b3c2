namespace VelteNia.Resources
{
    /// <summary>
    /// Texts of the gig list's alerts.
    /// </summary>
    public static class AppText
    {
        public static string ActionCannotBeUndo => "This action cannot be undone.";
        public static string AreYouSure => "Are you sure you want to delete '";
        public static string DeleteGigFailed => "The gig could not be deleted.";
        public static string LoadGigsFailed => "The gigs could not be loaded.";
        public static string OpenGigFailed => "The gig could not be opened.";
        public static string PullRefreshFailedGigs => "The gigs could not be refreshed.";
        public static string RefreshSetlistFailed => "The set list could not be refreshed.";
        public static string TryAgain => "Please try again.";
        public static string Oops => "Oops";
        public static string Yes => "Yes";
        public static string No => "No";
    }
}
