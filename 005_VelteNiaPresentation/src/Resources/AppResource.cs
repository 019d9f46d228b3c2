namespace VelteNia.Presentation.Resources
{
    /// <summary>
    /// Texts of the covers page.
    /// </summary>
    public static class AppResource
    {
        public static string EditAction => "Remove";
        public static string EditActionMessage => "What would you like to do with {0}?";
        public static string CancelAction => "Cancel";
    }
}
