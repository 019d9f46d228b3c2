// Stands in for the class a.er that CAECell reads its strings through. Those strings are the
// project's own and stay hidden: each member CAECell calls is here and returns no text.
namespace a
{
    internal static class er
    {
        internal static string awm() => string.Empty;
        internal static string axx() => string.Empty;
        internal static string ayg() => string.Empty;
        internal static string ayh() => string.Empty;
        internal static string aym() => string.Empty;
        internal static string ayr() => string.Empty;
        internal static string beb() => string.Empty;
        internal static string bfq() => string.Empty;
        internal static string bfr() => string.Empty;
        internal static string bhk() => string.Empty;
        internal static string bhq() => string.Empty;
        internal static string bhr() => string.Empty;
        internal static string bhs() => string.Empty;
        internal static string bht() => string.Empty;
        internal static string bhu() => string.Empty;
        internal static string bhv() => string.Empty;
    }
}
