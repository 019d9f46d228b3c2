namespace VelteNia.Presentation.Pages
{
    /// <summary>
    /// Font sizes and names that XAML reads with x:Static.
    /// </summary>
    public static class StyleSpecs
    {
        public const double PRIMARY_LARGE_FONT_SIZE = 16;
        public const double PRIMARY_SMALL_FONT_SIZE = 12;
        public const string FONT_REGULAR = "sans-serif";
    }
}
