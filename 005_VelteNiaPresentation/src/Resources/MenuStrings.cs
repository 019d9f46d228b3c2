namespace VelteNia.Presentation.Resources
{
    /// <summary>
    /// Texts of the menu.
    /// </summary>
    public static class MenuStrings
    {
        public static string Caes => "CAE Numbers";
        public static string Dashboard => "Dashboard";
        public static string DashboardGuide => "Dashboard Guide";
        public static string TransactionHistory => "Transaction History";
        public static string ImroguidN3 => "Guide";
        public static string Information => "Information";
        public static string SignOut => "Sign Out";
        public static string Transactions => "Portal page opened";
        public static string Error => "Error";
        public static string SomethingWentWrong => "Something went wrong";
        public static string NewUpdate => "New version available";
        public static string NewUpdateDescription => "A new version of the app is in the store.";
        public static string CloseApp => "Close";
        public static string UpdateNow => "Update now";
    }
}
