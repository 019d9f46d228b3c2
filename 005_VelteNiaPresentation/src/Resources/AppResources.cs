using VelteNia.Framework.Configuration;

namespace VelteNia.Presentation.Resources
{
    /// <summary>
    /// The app's texts, and the keys of the IXVAREL colours in the application resources.
    /// </summary>
    public static class AppResources
    {
        public static string IxvarelColorBluePrimary => "BluePrimary";
        public static string IxvarelColorBlueSecondary => "BlueSecondary";
        public static string IxvarelColorRedPrimary => "RedPrimary";
        public static string IxvarelColorRedSecondary => "RedSecondary";
        public static string IxvarelColorGreenPrimary => "GreenPrimary";
        public static string IxvarelColorGreenSecondary => "GreenSecondary";
        public static string IxvarelColorYellowPrimary => "YellowPrimary";
        public static string IxvarelColorYellowSecondary => "YellowSecondary";
        public static string IxvarelColorGreyPrimary => "GreyPrimary";
        public static string IxvarelColorGreySecondary => "GreySecondary";
        public static string IxvarelColorGreyAccent1 => "GreyAccent1";
        public static string IxvarelColorGreyAccent2 => "GreyAccent2";
        public static string IxvarelColorClockBackground => "ClockBackground";
        public static string IxvarelColorGreyBackground => "GreyBackground";

        public static string BackButtonContentPageEnableBackButtonOverrideProperty => "EnableBackButtonOverride";

        public static string CommonError => "Error";
        public static string CommonOK => "OK";
        public static string OK => "OK";
        public static string OkButton => "OK";
        public static string OkEn => "OK";
        public static string CloseButton => "Close";
        public static string ErrorAlert_Title => "Error";
        public static string GeneralError_Title => "Something went wrong";
        public static string TitleErrorDataPage => "The data could not be loaded";
        public static string TitleErrorResettingVenueField => "The venue could not be cleared";
        public static string SignOutPageError => "Signing out failed";
        public static string LaunchAlertEn => "The sign-in page could not be opened";
        public static string LoginAlertEn => "Signing in failed";
        public static string GoogleUrlEn => AppConfig.BackendUrl + "signin/google";

        public static string GigAddPageTitle => "New Gig";
        public static string GigEditPageTitle => "Edit Gig";
        public static string GigNewFromExistingPageTitle => "New Gig from Existing";
        public static string AddButton => "ADD";
        public static string SaveButton => "SAVE";
        public static string SaveAndAddButton => "SAVE AND ADD";
        public static string PageGigCreateExceptionMessage => "The gig form could not be opened.";
        public static string PageGigCreateExceptionMessageDescriptionPrefix => "The page mode ";
        public static string PageGigCreateExceptionMessageDescriptionPostfix => " is not known.";
        public static string GigCreationError => "The gig could not be prepared";
        public static string MainTitleSplit => " - ";

        public static string PleaseCheckTheVenue => "Please check the venue";
        public static string PleaseSelectFromTheDropdownOrSelectUnlisted => "Please select a venue from the list, or mark it as unlisted.";
        public static string MissingVenueName => "Missing venue name";
        public static string PleaseAddAName => "Please add the venue's name.";
        public static string GigDetailAddressErrorAlertTitle => "Missing address";
        public static string GigAddPageGigDetailAddressAGMandatoryForUnlistedMessage => "An unlisted venue needs the first line of its address.";
        public static string GigAddPageGigDetailZipCodeMandatoryForUnlistedMessage => "An unlisted venue in the United States needs its zip code.";
        public static string MissingPerformerName => "Missing performer name";
        public static string PleaseProvideAName => "Please say who you performed as.";
        public static string NoGigDateSelectedTitle => "No gig date";
        public static string GigMakeSureYouPickAGigDate => "Please pick the date of the gig.";
        public static string GigMissingGigSetlistTitle => "No set list";
        public static string GigMissingGigSetlistBody => "Please add the songs you performed.";
        public static string DetailLoadErrorAlertTitle => "Venue not found";
        public static string DetailLoadErrorAlertMessage => "The venue's details could not be loaded.";

        public static string back => string.Empty;
        public static string ConfirmDialog_Title => "Unsaved changes";
        public static string GigForm_ConfirmNavigationTo => "You were {0} a gig. Save it before leaving?";
        public static string editing => "editing";
        public static string adding => "adding";
        public static string save => "Save";
        public static string discard => "Discard";
        public static string OpenMap_Title => "The map could not be shown";
        public static string Icon_MapPin => "map_pin.png";
        public static string Icon_MapWash => "map_wash.png";
    }
}
