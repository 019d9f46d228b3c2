namespace VelteNia.Framework
{
    public static class CommonStringsEncapsulated
    {
        public static string Oops() => "Oops";

        public static string UnableToMap() => "The map could not be shown.";
    }
}
