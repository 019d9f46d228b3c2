using VelteNia.Presentation.Contracts;

namespace VelteNia.Droid.PlatformSpecific
{
    public partial class RootCheck : IRootCheck
    {
    }
}
