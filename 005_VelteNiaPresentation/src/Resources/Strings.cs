namespace VelteNia.Presentation.Resources
{
    /// <summary>
    /// Texts of the sign-in, gig list and information pages.
    /// </summary>
    public static class Strings
    {
        public static string Global_ErrorPageTitle => "Error";
        public static string Global_GoodLuckText => "Something went wrong";
        public static string Global_OkText => "OK";
        public static string Global_CancelText => "Cancel";
        public static string Global_SuccessText => "Filter set";

        public static string MessageLoginError => "Signing in failed";
        public static string MessageErrorLogin => "Login error";

        public static string GigListPage_CellMenuItem_EditText => "Edit";
        public static string GigListPage_CellMenuItem_CopyText => "Copy";
        public static string GigListPage_CellMenuItem_DeleteText => "Delete";
        public static string GigListPage_ShowFilterActionSheet_Title => "Filter gigs by";
        public static string GigListPage_ShowFilterActionSheet_DateFilterText => "Date";
        public static string GigListPage_ShowFilterActionSheet_StatusFilterText => "Status";
        public static string GigListPage_ShowDateFilterActionSheet_Title => "Show gigs from";
        public static string GigListPage_ShowStatusFilterActionSheet_Title => "Show gigs with status";

        public static string Page_InformationPage_Title => "Information";
        public static string InfoPageTitle => "Information";
        public static string InformationPage_InitialLoadErrorTitle => "Information could not be shown";
        public static string InformationPage_InitialLoadErrorMessage => "Loading failed";
        public static string InformationPage_ClickLink_Type => "Open link";
        public static string InformationPage_ClickLink_Message => "Open ";
        public static string InformationPage_ClickLink_Message2 => " in the browser?";
        public static string InformationPage_ClickLink_OpenInBrowser => "Open";
        public static string InformationPage_ClickLink_Cancel => "Cancel";
    }
}
