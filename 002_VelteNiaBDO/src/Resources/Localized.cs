namespace VelteNia.Resources
{
    /// <summary>
    /// Texts and status colours of the entities, read through methods.
    /// </summary>
    public static class Localized
    {
        public static string Last30Days() => "Last 30 days";
        public static string Last3Years() => "Last 3 years";
        public static string Last7Days() => "Last 7 days";
        public static string Last365Days() => "Last 365 days";
        public static string Today() => "Today";
        public static string Yesterday() => "Yesterday";
        public static string NoFilter() => "No filter";
        public static string ErrorInvalidDateFilter() => "Invalid date filter";
        public static string DateFormat() => "dd MMM yyyy";
        public static string StatusSeparator() => " - ";
        public static string AllEvents() => "All events";

        public static string StatusPending() => "Pending";
        public static string StatusInProgress() => "In progress";
        public static string StatusNonRepublicOfIrelandEvent() => "Non Republic of Ireland event";
        public static string StatusRejected() => "Rejected";
        public static string StatusInvoiceLiveEvent() => "Invoiced live event";
        public static string StatusPaid() => "Paid";
        public static string StatusProcessed() => "Processed";

        public static string Color_NoFilter() => "#9E9E9E";
        public static string Color_Pending() => "#FF9800";
        public static string Color_InProgress() => "#2196F3";
        public static string Color_NonRepublicOfIrelandEvent() => "#795548";
        public static string Color_Rejected() => "#F44336";
        public static string Color_InvoicedLiveEvent() => "#9C27B0";
        public static string Color_Paid() => "#4CAF50";
        public static string Color_Processed() => "#009688";
    }
}
