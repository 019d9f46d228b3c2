namespace VelteNia.Framework.Enums
{
    public enum ReleaseMode
    {
        DEBUG,
        TEST,
        UAT,
        BETA
    }
}
