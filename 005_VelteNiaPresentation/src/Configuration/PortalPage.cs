namespace VelteNia.Presentation.Configuration
{
    /// <summary>
    /// The portal's pages the menu opens, as their paths under the portal's address.
    /// </summary>
    public static class PortalPage
    {
        public const string Dashboard = "dashboard";

        public const string DashboardGuide = "dashboard-guide";

        public const string TransactionHistory = "transaction-history";
    }
}
