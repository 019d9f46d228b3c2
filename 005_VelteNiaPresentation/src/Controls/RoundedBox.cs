using Xamarin.Forms;

namespace VelteNia.Presentation.Controls
{
    /// <summary>
    /// A box the platform draws with fully rounded corners in its background colour.
    /// </summary>
    public class RoundedBox : BoxView
    {
    }
}
