namespace VelteNia.BDO.Countries
{
    /// <summary>
    /// Country codes from the place lookup. The United Kingdom is GB here but UK in TypeCode.
    /// </summary>
    public enum GoogleTypeCode
    {
        /// <summary>
        /// United Kingdom
        /// </summary>
        GB
    }
}
