namespace VelteNia.Presentation.Pages.Templates
{
    /// <summary>
    /// Texts of the gig display page.
    /// </summary>
    public static class TextTemplates
    {
        public static string SubmitComment => "Submit gig";
        public static string SubmitConfirmation => "Send this gig to IXVAREL HQ?";
        public static string SubmitStatement => "I confirm that this gig took place as shown.";
    }
}
