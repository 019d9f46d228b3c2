using Xamarin.Forms;

namespace VelteNia.Presentation.Controls
{
    /// <summary>
    /// A flat button; the platform styles it once, when it is created.
    /// </summary>
    public class WashButton : Button
    {
    }
}
