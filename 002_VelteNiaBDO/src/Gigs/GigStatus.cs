/*
 * Values are explicit, 0 to 7; NoFilter is 0, so default(GigStatus) equals NoFilter.
 */
namespace VelteNia.BDO.Gigs
{
    public enum GigStatus
    {
        NoFilter = 0,
        Pending = 1,
        InProgress = 2,
        NonRepublicOfIrelandEvent = 3,
        Rejected = 4,
        InvoicedLiveEvent = 5,
        Paid = 6,
        Processed= 7
    }

}
