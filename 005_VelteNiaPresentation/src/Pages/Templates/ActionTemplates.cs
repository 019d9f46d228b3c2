namespace VelteNia.Presentation.Pages.Templates
{
    /// <summary>
    /// Button and title texts of alerts.
    /// </summary>
    public static class ActionTemplates
    {
        public static string Positive => "Submit";
        public static string Dismiss => "Cancel";
        public static string Uh => "Something went wrong";
        public static string Ok => "OK";
    }
}
