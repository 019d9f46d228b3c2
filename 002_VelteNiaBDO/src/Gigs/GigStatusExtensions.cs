/*
 * Turns GigStatus values into localized display text and builds a lookup from each status's
 * numeric value to that text. The lookup is headed by an all-events entry at key 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelteNia.Resources;

namespace VelteNia.BDO.Gigs
{
    public static class GigStatusExtensions
    {

        /// <summary>
        /// A status with no case here, such as NoFilter, falls back to its enum member name.
        /// </summary>
        public static string ToFriendlyString(this GigStatus gigStatus)
        {
            switch (gigStatus)
            {
                case GigStatus.Pending:
                    return Localized.StatusPending();
                
                case GigStatus.InProgress:
                    return Localized.StatusInProgress();
                
                case GigStatus.NonRepublicOfIrelandEvent:
                    return Localized.StatusNonRepublicOfIrelandEvent();

                case GigStatus.Rejected:
                    return Localized.StatusRejected();

                case GigStatus.InvoicedLiveEvent:
                    return Localized.StatusInvoiceLiveEvent();

                case GigStatus.Paid:
                    return Localized.StatusPaid();

                case GigStatus.Processed:
                    return Localized.StatusProcessed();
                
                default:
                    return gigStatus.ToString();
            }
        }

        public static Dictionary<int, string> Dictionary()
        {
            // NoFilter is 0, the key the all-events entry already holds, so it is left out.
            var gigStatuses = Enum.GetValues(typeof(GigStatus)).Cast<GigStatus>().Where(gigStatus => gigStatus != GigStatus.NoFilter);
            // The lookup is seeded with key 0 before the loop. A status sharing the value 0 would
            // make Add throw, which is why the filter above removes NoFilter.
            var dict = new Dictionary<int, string> {
                {0, Localized.AllEvents()} //This is the "all" option
            };
            foreach (var gigStatus in gigStatuses)
                dict.Add((int) gigStatus, gigStatus.ToFriendlyString());
            return dict;
        }
    }
}
