namespace VelteNia.Presentation.Resources
{
    /// <summary>
    /// Texts of the gig form.
    /// </summary>
    public static class IxvarelStrings
    {
        public static string GooglePlaceFieldPlaceholderIRL => "Search for a venue or an Eircode";
        public static string GooglePlaceFieldPlaceholderNonIRL => "Search for a venue";
        public static string GenericErrorTitle => "Error";
        public static string LoadFailedMessage => "The gig could not be shown";
        public static string LocationValidationErrorMessage => "The venue could not be checked";
        public static string LocationValidationMessage => "The venue could not be found";
        public static string GigFormCancelEditConfirmation => "Leave the gig without saving?";
        public static string GigFormExitPage => "Leave";
        public static string GigFormCancel => "Stay";
    }
}
