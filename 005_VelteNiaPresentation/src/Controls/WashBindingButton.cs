using Xamarin.Forms;

namespace VelteNia.Presentation.Controls
{
    /// <summary>
    /// A flat button whose colour follows its bindings; the platform styles it again on every
    /// property change.
    /// </summary>
    public class WashBindingButton : Button
    {
    }
}
