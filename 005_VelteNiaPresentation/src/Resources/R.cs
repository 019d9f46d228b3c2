namespace VelteNia.Presentation.Resources
{
    /// <summary>
    /// Texts of the CAE numbers page.
    /// </summary>
    public static class R
    {
        public static class String
        {
            public static string VelteNia_ConstantStr_OK => "OK";
            public static string VelteNia_ConstantStr_NO => "NO";
            public static string VelteNia_PresentationCAENumberPageViewModelInitializationFailed => "The CAE numbers page could not be opened";
            public static string VelteNia_PresentationUpdateCAENumbersListAsyncFailedToLoadCaeNumbers => "The CAE numbers could not be loaded";
            public static string VelteNia_PresentationConfirmChangingCaeNumberAsyncErQSureToChangeToTheCaeNumber => "Are you sure you want to change to the CAE number of ";
            public static string VelteNia_PresentationConfirmChangingCaeNumberAsyncQMark => "?";
            public static string VelteNia_PresentationConfirmChangingCaeNumberAsyncYesAllCaps => "YES";
            public static string VelteNia_PresentationConfirmChangingCaeNumberAsyncFailedToChangeCaeNumber => "The CAE number could not be changed";
        }
    }
}
