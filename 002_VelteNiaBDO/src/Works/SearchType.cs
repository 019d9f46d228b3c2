/*
 * Values start at 1, so default(SearchType) is 0, which names no member.
 */
namespace VelteNia.BDO.Works
{
    public enum SearchType
    {
        BeginsWith = 1,
        ExactMatch = 2,
        Fuzzy = 3
    }
}
