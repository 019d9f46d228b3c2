namespace VelteNia.Framework.Enums
{
    public enum PageMode
    {
        Default,
        New,
        Edit,
        Repeat,
        View,
        Display,
        Create,
        Update,
        Delete,
        Admin
    }
}
