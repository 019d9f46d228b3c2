namespace VelteNia.Resources
{
    /// <summary>
    /// Texts of the home page's alerts.
    /// </summary>
    public static class Localization
    {
        public static string Error => "Error";
        public static string ServerProblem => "There is a problem with the server. Please try again later.";
    }
}
